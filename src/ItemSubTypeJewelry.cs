/*
 * Starts at 1; NumJewelry is 9, one above Charms at 8.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeJewelry
	{
		Earrings = 1,
		Necklace,
		FaceJewelry,
		Bracelets,
		Watches,
		Rings,
		Brooches,
		Charms,

        NumJewelry
	}
}
