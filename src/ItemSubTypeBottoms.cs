/*
 * Starts at 1; NumBottoms is 6, one above Skirts at 5.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeBottoms
	{
		Jeans = 1,
		Leggings,
		Pants,
		Shorts,
		Skirts,

        NumBottoms
	}
}
