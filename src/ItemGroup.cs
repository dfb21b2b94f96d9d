/*
 * Broad item grouping; None is zero, the default value.
 */
namespace Backend.Assets
{
	public enum ItemGroup
	{
		None,
		Avatar,
		Clothing
	}
}
