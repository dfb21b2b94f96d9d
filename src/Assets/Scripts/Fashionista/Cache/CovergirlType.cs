/*
 * Lists covergirl categories with explicit values, where FashionAlltime is 3 and FashionMonthly is
 * 4.
 */
namespace Fashionista.Cache
{
	public enum CovergirlType
	{
		None = 0,
		FashionDaily = 1,
		FashionWeekly = 2,
		FashionMonthly = 4,
		FashionAlltime = 3,
		BeautyDaily = 5,
		BeautyWeekly = 6,
		BeautyMonthly = 7,
		BeautyAlltime = 8,
	}
}
