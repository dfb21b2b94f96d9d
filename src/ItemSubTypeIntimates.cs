/*
 * Starts at 1; NumIntimates is 5, one above Socks at 4.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeIntimates
	{
		Swimsuits = 1,
		Tights,
		Bra,
		Socks,

        NumIntimates
	}
}
