/*
 * Short is 1 and Long is 2, the reverse of ItemSubTypeDresses.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeJumpsuits
	{
		Short = 1,
		Long,

        NumJumpsuits
	}
}
