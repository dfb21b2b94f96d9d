/*
 * Starts at 1; NumAccessories is 7, one above Glasses at 6.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeAccessories
	{
		Belts = 1,
		Gloves,
		Headwear,
		Scarves,
		Ties,
		Glasses,
		NumAccessories
	}
}
