/*
 * Starts at 1; NumBags is 5, one above Luggage at 4.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeBags
	{
		ShoulderBags = 1,
		Handbags,
		Clutch,
		Luggage,

        NumBags
	}
}
