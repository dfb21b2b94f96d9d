/*
 * Long is 1 and Short is 2; NumDresses is 3.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeDresses
	{
		Long = 1,
		Short,

        NumDresses
	}
}
