/*
 * Numbers showcase event types from Normal at 1 to BeautyRunway at 7.
 */
namespace Fashionista.Game.Showcase
{
	public enum ShowcaseEventType
	{
		Normal = 1,
		Special,
		Story,
		Runway,
		Static,
		Tutorial,
		BeautyRunway
	}
}
