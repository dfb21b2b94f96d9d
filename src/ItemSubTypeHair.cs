/*
 * Unlike its siblings this starts at 0 with All, so NumHair equals 4.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeHair
	{
		All = 0,
		Short,
		Medium,
		Long,

        NumHair
	}
}
