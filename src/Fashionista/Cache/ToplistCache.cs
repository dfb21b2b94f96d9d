/*
 * Holds twelve leaderboard arrays taken from prefetch data: stylista and model lists, each in a
 * global and a social version, and covergirl fashion and beauty lists for daily, weekly, monthly
 * and all-time periods. OnDataReceived turns each incoming list into TopListEntryInfo rows, builds
 * the User objects through UserUtility, and puts the new array into CachedData. An empty incoming
 * list keeps the array that was cached before. The whole Data object is stored under one key of
 * the shared cached-data file. Load reads it through ISaveManager, and Save adds it to a SaveFile
 * supplied by the caller.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Helpers;
using Fashionista.Users;

namespace Fashionista.Cache
{
	/// <summary>
	/// Cache that stores data from the user prefetch result related to toplists. This gets updated each time we get new toplist data
	/// from a prefetch and we save it to a file.
	/// </summary>
	public static class ToplistCache
	{
		/// <summary>
		/// Each list is a plain array indexed in server order; index 0 is the first entry the
		/// prefetch sent.
		/// </summary>
		public class Data : IJsonSerializable
		{
			// Stylista Toplists
			public TopListEntryInfo[] StylistaTop100;
			public TopListEntryInfo[] StylistaSocial;

			// Model Toplists
			public TopListEntryInfo[] ModelTop100;
			public TopListEntryInfo[] ModelSocial;

			// Covergirl Fashion Toplists
			public TopListEntryInfo[] CovergirlFashionDaily;
			public TopListEntryInfo[] CovergirlFashionWeekly;
			public TopListEntryInfo[] CovergirlFashionMonthly;
			public TopListEntryInfo[] CovergirlFashionAlltime;

			// Covergirl Beauty Toplists
			public TopListEntryInfo[] CovergirlBeautyDaily;
			public TopListEntryInfo[] CovergirlBeautyWeekly;
			public TopListEntryInfo[] CovergirlBeautyMonthly;
			public TopListEntryInfo[] CovergirlBeautyAlltime;

			/// <summary>
			/// Every list starts as an empty array, not null. The ReadOnlyCollection accessors need
			/// a non-null array, and Length works before any data arrives.
			/// </summary>
			public Data()
			{
				StylistaTop100 = new TopListEntryInfo[0];
				StylistaSocial = new TopListEntryInfo[0];
				ModelTop100 = new TopListEntryInfo[0];
				ModelSocial = new TopListEntryInfo[0];

				CovergirlFashionDaily = new TopListEntryInfo[0];
				CovergirlFashionWeekly = new TopListEntryInfo[0];
				CovergirlFashionMonthly = new TopListEntryInfo[0];
				CovergirlFashionAlltime = new TopListEntryInfo[0];

				CovergirlBeautyDaily = new TopListEntryInfo[0];
				CovergirlBeautyWeekly = new TopListEntryInfo[0];
				CovergirlBeautyMonthly = new TopListEntryInfo[0];
				CovergirlBeautyAlltime = new TopListEntryInfo[0];
			}

			/// <summary>
			/// Each list needs the same JsonFields constant here and in Deserialize, including
			/// CACHE_TOPLIST_MODEL_SOCAIL. Changing a constant means lists already saved under the
			/// old key are no longer read.
			/// </summary>
			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_STYLISTA_TOP100, StylistaTop100);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_STYLISTA_SOCIAL, StylistaSocial);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_MODEL_TOP100, ModelTop100);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_MODEL_SOCAIL, ModelSocial);

				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_DAILY, CovergirlFashionDaily);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_WEEKLY, CovergirlFashionWeekly);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_MONTHLY, CovergirlFashionMonthly);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_ALLTIME, CovergirlFashionAlltime);

				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_DAILY, CovergirlBeautyDaily);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_WEEKLY, CovergirlBeautyWeekly);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_MONTHLY, CovergirlBeautyMonthly);
				serializer.WriteObject(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_ALLTIME, CovergirlBeautyAlltime);
			}

			/// <summary>
			/// A key missing from the file leaves that list as the constructor set it, an empty
			/// array.
			/// </summary>
			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_STYLISTA_TOP100, ref StylistaTop100, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_STYLISTA_SOCIAL, ref StylistaSocial, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_MODEL_TOP100, ref ModelTop100, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_MODEL_SOCAIL, ref ModelSocial, false);

				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_DAILY, ref CovergirlFashionDaily, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_WEEKLY, ref CovergirlFashionWeekly, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_MONTHLY, ref CovergirlFashionMonthly, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_FASHION_ALLTIME, ref CovergirlFashionAlltime, false);

				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_DAILY, ref CovergirlBeautyDaily, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_WEEKLY, ref CovergirlBeautyWeekly, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_MONTHLY, ref CovergirlBeautyMonthly, false);
				jsonObject.TrySetArray(JsonFields.CACHE_TOPLIST_COVERGIRL_BEAUTY_ALLTIME, ref CovergirlBeautyAlltime, false);
			}
		}

		/// <summary>
		/// Runs before the first member is used, so CachedData is never null when a getter reads
		/// it.
		/// </summary>
		static ToplistCache()
		{
			CachedData = new Data();
		}

		/// <summary>
		/// Reset and Load replace the whole object, while OnDataReceived replaces only single
		/// arrays inside it.
		/// </summary>
		private static Data CachedData { get; set; }

		/// <summary>
		/// Resets the contents of the cache
		/// </summary>
		public static void Reset()
		{
			// Sets all twelve lists back to empty arrays.
			CachedData = new Data();
		}

		/// <summary>
		/// Loads the cache from the data file
		/// </summary>
		/// <param name="save">The save manager to use</param>
		public static void Load(ISaveManager save)
		{
			Data data = null;
			// If the load fails, CachedData stays as it is: empty lists, or whatever arrived from
			// a prefetch before.
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_TOPLISTS, out data))
			{
				CachedData = data;
			}
		}

		/// <summary>
		/// Saves this cache to the data file
		/// </summary>
		/// <param name="cacheDataFile">The save file to save to</param>
		public static void Save(SaveFile cacheDataFile)
		{
			// The caller owns the SaveFile and writes it; this only adds the toplist object under
			// CACHE_TOPLISTS.
			cacheDataFile.AddObject(JsonFields.CACHE_TOPLISTS, CachedData);
		}

		/// <summary>
		/// The global and social arguments each carry both stylista and model ranks, so two
		/// arguments fill four lists. The eight covergirl arguments map one to one. The results of
		/// the Process calls are ignored, and nothing is saved or signalled here, so the new lists
		/// reach the file only on a later Save.
		/// </summary>
		public static void OnDataReceived(
			UserPrefetchResultData.ToplistData global,
			UserPrefetchResultData.ToplistData social,
			UserPrefetchResultData.CovergirlToplistData covergirlFashionDaily,
			UserPrefetchResultData.CovergirlToplistData covergirlFashionWeekly,
			UserPrefetchResultData.CovergirlToplistData covergirlFashionMonthly,
			UserPrefetchResultData.CovergirlToplistData covergirlFashionAlltime,
			UserPrefetchResultData.CovergirlToplistData covergirlBeautyDaily,
			UserPrefetchResultData.CovergirlToplistData covergirlBeautyWeekly,
			UserPrefetchResultData.CovergirlToplistData covergirlBeautyMonthly,
			UserPrefetchResultData.CovergirlToplistData covergirlBeautyAlltime)
		{
			// Passing the field by ref lets the helper swap the array inside CachedData directly.
			ProcessStylistas(global.StylistaData, ref CachedData.StylistaTop100);
			ProcessStylistas(social.StylistaData, ref CachedData.StylistaSocial);

			ProcessModels(global.ModelData, ref CachedData.ModelTop100);
			ProcessModels(social.ModelData, ref CachedData.ModelSocial);

			ProcessCovergirls(covergirlFashionDaily, ref CachedData.CovergirlFashionDaily);
			ProcessCovergirls(covergirlFashionWeekly, ref CachedData.CovergirlFashionWeekly);
			ProcessCovergirls(covergirlFashionMonthly, ref CachedData.CovergirlFashionMonthly);
			ProcessCovergirls(covergirlFashionAlltime, ref CachedData.CovergirlFashionAlltime);

			ProcessCovergirls(covergirlBeautyDaily, ref CachedData.CovergirlBeautyDaily);
			ProcessCovergirls(covergirlBeautyWeekly, ref CachedData.CovergirlBeautyWeekly);
			ProcessCovergirls(covergirlBeautyMonthly, ref CachedData.CovergirlBeautyMonthly);
			ProcessCovergirls(covergirlBeautyAlltime, ref CachedData.CovergirlBeautyAlltime);
		}     
		
		/// <summary>
		/// Wraps the current array. A later OnDataReceived replaces that array, so a collection
		/// taken earlier keeps showing the old entries. The same holds for every accessor below.
		/// </summary>
		public static ReadOnlyCollection<TopListEntryInfo> StylistaTop100()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.StylistaTop100);
		}

		public static ReadOnlyCollection<TopListEntryInfo> StylistaSocial()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.StylistaSocial);
		}

		public static ReadOnlyCollection<TopListEntryInfo> ModelTop100()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.ModelTop100);
		}

		public static ReadOnlyCollection<TopListEntryInfo> ModelSocial()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.ModelSocial);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlFashionDaily()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlFashionDaily);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlFashionWeekly()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlFashionWeekly);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlFashionMonthly()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlFashionMonthly);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlFashionAlltime()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlFashionAlltime);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlBeautyDaily()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlBeautyDaily);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlBeautyWeekly()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlBeautyWeekly);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlBeautyMonthly()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlBeautyMonthly);
		}

		public static ReadOnlyCollection<TopListEntryInfo> CovergirlBeautyAlltime()
		{
			return new ReadOnlyCollection<TopListEntryInfo>(CachedData.CovergirlBeautyAlltime);
		}

		/// <summary>
		/// For stylistas, Value is the fan count. For example, an entry with rank 3 and 1200 fans
		/// becomes TopListEntryInfo(user, 3, 1200, course). If RankedUsers is empty, the method
		/// returns false and leaves the cache as it was, so an empty prefetch never clears a list.
		/// </summary>
		private static bool ProcessStylistas(ToplistStylistaRankResultData stylistaData, ref TopListEntryInfo[] stylistaCache)
		{
			var numEntries = stylistaData.RankedUsers.Length;
			if(numEntries == 0)
			{
				return false;
			}

			// The rows are built in a new array and assigned only at the end, so the cache never
			// holds a half-filled list.
			var processedEntries = new TopListEntryInfo[numEntries];
			for(var i = 0; i < numEntries; ++i)
			{
				var entry = stylistaData.RankedUsers[i];
				var user = UserUtility.CreateUser(entry.BasicUser);

				processedEntries[i] = new TopListEntryInfo(user, entry.Rank, entry.Fans, entry.Course);
			}

			stylistaCache = processedEntries;
			return true;
		}

		/// <summary>
		/// Works like ProcessStylistas, except that Value is TimesUsed, how often the model was
		/// used. For example, rank 1 with 45 uses gives Value 45.
		/// </summary>
		private static bool ProcessModels(ToplistModelRankResultData modelData, ref TopListEntryInfo[] modelCache)
		{
			var numEntries = modelData.RankedUsers.Length;
			if(numEntries == 0)
			{
				return false;
			}

			var processedEntries = new TopListEntryInfo[numEntries];
			for(var i = 0; i < numEntries; ++i)
			{
				var entry = modelData.RankedUsers[i];
				var user = UserUtility.CreateUser(entry.BasicUser);

				processedEntries[i] = new TopListEntryInfo(user, entry.Rank, entry.TimesUsed, entry.Course);
			}

			modelCache = processedEntries;
			return true;
		}

		/// <summary>
		/// Reads from Users rather than RankedUsers and uses the entry's Likes as Value. An empty
		/// list keeps the previous cache, as in the other helpers.
		/// </summary>
		private static bool ProcessCovergirls(UserPrefetchResultData.CovergirlToplistData covergirlData, ref TopListEntryInfo[] covergirlCache)
		{
			var numEntries = covergirlData.Users.Length;
			if(numEntries == 0)
			{
				return false;
			}

			var processedEntries = new TopListEntryInfo[numEntries];
			for(var i = 0; i < numEntries; ++i)
			{
				var entry = covergirlData.Users[i];
				var user = UserUtility.CreateUser(entry.BasicUser);

				var val = entry.Likes;

				// Note: for now, course is always 0
				processedEntries[i] = new TopListEntryInfo(user, entry.Rank, val, 0);
			}

			covergirlCache = processedEntries;
			return true;
		}
	}
}
