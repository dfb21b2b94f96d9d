/*
 * Lists spending reasons, with SPENDING_UNSPECIFIED at 0 and the rest numbered from
 * OutOfCash_Upgrade at 1 to OutOfGems_VIP at 12.
 */
namespace Fashionista.Metrics
{
	public enum Spending
	{
		SPENDING_UNSPECIFIED = 0,
		OutOfCash_Upgrade = 1,
		OutOfCash_Item,
		OutOfGems_Item,
		OutOfGems_Preset,
		OutOfGems_Hurry,
		OutOfGems_Color,
		OutOfGems_NewEvent,
		OutOfGems_Runway,
		OutOfGems_Lookslot,
		OutOfGems_NewApartment,
		OutOfGems_CashPack,
		OutOfGems_VIP
	}
}
