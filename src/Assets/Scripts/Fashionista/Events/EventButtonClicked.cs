/*
 * Event raised for a button press, carrying its ButtonType and an integer subtype that defaults to
 * 0.
 */
using Fashionista.Game;
using Foundation.Events;

namespace Fashionista.Events
{
    public class ButtonClicked : EventBase
    {
        public const string Name = "ButtonClicked";
        public ButtonType ButtonType;
        public int ButtonSubType;

        public ButtonClicked(ButtonType buttonType, int subType = 0) : base("ButtonClicked")
        {
            ButtonType = buttonType;
            ButtonSubType = subType;
        }
    }
}
