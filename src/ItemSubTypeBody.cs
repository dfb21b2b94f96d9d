/*
 * Starts at 1; numBody is 4, one above UnderwearColor at 3.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeBody
	{
		Poses = 1,
		SkinColor,
		UnderwearColor,
        numBody
	}
}
