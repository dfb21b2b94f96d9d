/*
 * Names the two slots of the extended bottom bar: main and sub.
 */
namespace Fashionista.GUI.Widgets
{
    public enum ExtendedBottombarSlot
    {
        Main,
        Sub
    }
}
