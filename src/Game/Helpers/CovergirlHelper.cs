/*
 * Maps each covergirl type to its ToplistCache list. It also exposes the fashion and beauty types,
 * each ordered from all-time down to daily. GetFirstCovergirl picks the rank-1 entry from the list
 * for a given type.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Fashionista.Cache;

namespace Fashionista.Helpers
{
	public class CovergirlHelper
	{
		/// <summary>
		/// The properties return these arrays themselves, so a caller that changes an element
		/// changes it for every later reader.
		/// </summary>
		private static CovergirlType[] covergirlTypes = new CovergirlType[]
		{
			CovergirlType.FashionAlltime,
			CovergirlType.FashionMonthly,
			CovergirlType.FashionWeekly,
			CovergirlType.FashionDaily
		};

		private static CovergirlType[] beautyCovergirlTypes = new CovergirlType[]
		{
			CovergirlType.BeautyAlltime,
			CovergirlType.BeautyMonthly,
			CovergirlType.BeautyWeekly,
			CovergirlType.BeautyDaily
		};

		public static ReadOnlyCollection<TopListEntryInfo> GetCovergirls(CovergirlType type)
		{
			switch (type)
			{
			case CovergirlType.FashionAlltime:
				return ToplistCache.CovergirlFashionAlltime();
			case CovergirlType.FashionMonthly:
				return ToplistCache.CovergirlFashionMonthly();
			case CovergirlType.FashionWeekly:
				return ToplistCache.CovergirlFashionWeekly();
			case CovergirlType.FashionDaily:
				return ToplistCache.CovergirlFashionDaily();
			case CovergirlType.BeautyAlltime:
				return ToplistCache.CovergirlBeautyAlltime();
			case CovergirlType.BeautyMonthly:
				return ToplistCache.CovergirlBeautyMonthly();
			case CovergirlType.BeautyWeekly:
				return ToplistCache.CovergirlBeautyWeekly();
			case CovergirlType.BeautyDaily:
				return ToplistCache.CovergirlBeautyDaily();
			}
			// Returns null for None and for any type not listed above.
			return null;
		}

		public static CovergirlType[] CovergirlTypes
		{
			get { return covergirlTypes; }
		}

		public static CovergirlType[] BeautyCovergirlTypes
		{
			get { return beautyCovergirlTypes; }
		}

		public static TopListEntryInfo GetFirstCovergirl(CovergirlType type)
		{
			var list = GetCovergirls(type);
			// The type must be one of the eight mapped types, because FirstOrDefault throws on a
			// null list. The result is null when no entry has Rank 1.
			return list.FirstOrDefault(x => x.Rank == 1);
		}
	}
}
