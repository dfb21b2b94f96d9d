/*
 * Lists popup animation phases: none, enter, exit or other.
 */
namespace Fashionista.GUI.Popups
{
    public enum PopupAnimation
    {
        None,
        Enter,
        Exit,
        Other
    }
}
