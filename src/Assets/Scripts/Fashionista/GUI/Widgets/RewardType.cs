/*
 * Lists reward sizes, with None as the zero default.
 */
namespace Fashionista.GUI.Widgets
{
	public enum RewardType
	{
        None,
        Small,
		Big
	}
}
