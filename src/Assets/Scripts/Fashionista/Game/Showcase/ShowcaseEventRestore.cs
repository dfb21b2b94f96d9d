/*
 * Lists showcase event restore sources, None, Backend or Local, valued 0 to 2.
 */
using Fashionista.Game.Showcase;

namespace Fashionista.Game.Showcase
{
	public enum ShowcaseEventRestore
	{
		None,
		Backend,
		Local,
	}
}
