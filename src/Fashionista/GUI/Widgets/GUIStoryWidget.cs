/*
 * A GUIWidgetBase subclass whose only member, Start, is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Foundation.GUI;

namespace Fashionista.GUI.Widgets
{
    public class GUIStoryWidget
        : GUIWidgetBase
    {
        private void Start()
        {
        }
    }
}
