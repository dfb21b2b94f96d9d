/*
 * Orders showcase expectation grades from Poor at 0 to Perfect at 4.
 */
namespace Fashionista.Game.Showcase
{
	public enum ShowcaseEventExpectation
	{
		Poor,
		Good,
		Great,
        Super,
        Perfect
	}
}
