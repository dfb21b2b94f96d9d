/*
 * Popup holding inspector references to an image transform and stat widgets, without logic.
 */
namespace Fashionista.GUI.Popups
{
    using UnityEngine;
    using UnityEngine.UI;
    using Helpers;
    using Users;
    using GUI;

    public class StatsPopup : BasicPopup
    {
        public RectTransform ImageTransform;
        public GUIStats Stats;
        public GUIMainStat MainStat;
    }
}
