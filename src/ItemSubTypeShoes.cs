/*
 * Starts at 1; NumShoes is 8, one above Flats at 7.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeShoes
	{
		Boots = 1,
		Heels,
		Platforms,
		Sneakers,
		Sandals,
		Loafers,
		Flats,

        NumShoes
	}
}
