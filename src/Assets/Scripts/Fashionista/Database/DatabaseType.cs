/*
 * Lists the game databases, from game settings to apartments, numbered from zero.
 */
namespace Fashionista.Database
{
	public enum DatabaseType
	{
		GameSettings,
		Items,
		Images,
		Presets,
		Packages,
		Events,
		Levels,
		Slots,
		Cities,
		Apartments
	}
}
