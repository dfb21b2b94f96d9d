/*
 * Starts at 1; NumLips is 4, one above Glitter at 3.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeLips
	{
		Lipstick = 1,
		Lipliner,
		Glitter,

        NumLips
	}
}
