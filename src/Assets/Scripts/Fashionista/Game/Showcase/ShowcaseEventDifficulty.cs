/*
 * Orders showcase event difficulty from Easy at 0 to Impossible at 3.
 */
namespace Fashionista.Game.Showcase
{
	public enum ShowcaseEventDifficulty
	{
		Easy,
		Normal,
		Hard,
		Impossible
	}
}
