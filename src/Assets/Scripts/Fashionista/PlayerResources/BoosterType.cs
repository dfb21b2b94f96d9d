/*
 * Numbers booster kinds from Social at 1 to SpaTreatment at 3.
 */
namespace Fashionista.PlayerResources
{
	public enum BoosterType
	{
		Social = 1,
		Feed,
		SpaTreatment
	}
}
