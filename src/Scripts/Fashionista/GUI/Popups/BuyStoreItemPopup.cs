/*
 * Stats popup variant that adds an item level widget and an owned label.
 */
using Fashionista.GUI.Helpers;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
    public class BuyStoreItemPopup : StatsPopup
    {
        public GUIItemLevel levelText;
        public Text OwnedText;
    }
}
