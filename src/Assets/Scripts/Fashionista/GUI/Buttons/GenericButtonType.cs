/*
 * Lists the generic button kinds, with None as the zero default.
 */
namespace Fashionista.GUI.Buttons
{
    public enum GenericButtonType
	{
        None,
        Dressup,
        Store,
        Tailor,
        Preset
	}
}
