/*
 * Sizes cloth collections from Small at 1 to Large at 3; zero has no name.
 */
namespace Fashionista.Game
{
	public enum ClothCollectionSize
	{
        Small = 1,
        Medium = 2,
        Large = 3
    }
}
