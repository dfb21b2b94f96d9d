/*
 * Starts at 1; NumOutwear is 7, one above Capes at 6.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeOutwear
	{
		Coats = 1,
		Blazers,
		Jackets,
		FauxFur,
		Vests,
		Capes,

        NumOutwear
	}
}
