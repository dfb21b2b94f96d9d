/*
 * Style stats numbered 1 to 4, with None as zero.
 */
namespace Backend.Assets
{
	public enum StatType
	{
		None = 0,
		Casual = 1,
		Chic = 2,
		Alternative = 3,
		Cute = 4
	}
}
