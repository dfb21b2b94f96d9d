/*
 * Lists showcase box colors, purple, blue and gold, valued 0 to 2.
 */
namespace Fashionista.Game.Showcase
{
	public enum ShowcaseBoxType
	{
		Purple,
		Blue,
		Gold
	}
}
