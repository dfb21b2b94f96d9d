/*
 * Starts at 1; NumTops is 7, one above CollaredShirt at 6.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeTops
	{
		TankTops = 1,
		TShirt,
		Blouse,
		Sweater,
		Sweatshirt,
		CollaredShirt,

        NumTops
	}
}
