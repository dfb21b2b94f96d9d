/*
 * Lists button states: active, highlighted or disabled.
 */
namespace Fashionista.GUI.Helpers
{
    public enum ButtonState
    {
        Active,
        Highlighted,
        Disabled
    }
}
