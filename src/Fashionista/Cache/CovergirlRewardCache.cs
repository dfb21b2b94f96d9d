using System;
using System.Collections.ObjectModel;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Helpers;

namespace Fashionista.Cache
{
	/// <summary>
	/// Cache that stores data from the user prefetch result related to the need to collect covergirl rewards. This gets updated each time we
	/// get new covergirl reward data from a prefetch and we save it to a file.
	/// </summary>
	public static class CovergirlRewardCache
	{
		/// <summary>
		/// Both arrays start empty rather than null, so the counts and the ReadOnlyCollection
		/// wrappers work before any load or prefetch. ReadOnlyCollection throws on a null list.
		/// </summary>
		public class Data : IJsonSerializable
		{
			public CovergirlRewardEntryInfo[] FashionRewards;
			public CovergirlRewardEntryInfo[] BeautyRewards;

			public Data()
			{
				FashionRewards = new CovergirlRewardEntryInfo[0];
				BeautyRewards = new CovergirlRewardEntryInfo[0];
			}

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteObject("fashionRewards", FashionRewards);
				serializer.WriteObject("beautyRewards", BeautyRewards);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				// For backwards compatibility, if fashionRewards doesn't exist, fall back to rewards
				if(!jsonObject.TrySetArray("fashionRewards", ref FashionRewards, false))
				{
					jsonObject.TrySetArray("rewards", ref FashionRewards, false);
				}

				jsonObject.TrySetArray("beautyRewards", ref BeautyRewards, false);
			}
		}

		static CovergirlRewardCache()
		{
			CachedData = new Data();
		}

		private static Data CachedData { get; set; }

		/// <summary>
		/// Resets the contents of the cache
		/// </summary>
		public static void Reset()
		{
			CachedData = new Data();
		}

		/// <summary>
		/// Loads the cache from the data file
		/// </summary>
		/// <param name="save">The save manager to use</param>
		public static void Load(ISaveManager save)
		{
			Data data = null;
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_COVERGIRL_REWARD, out data))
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
			cacheDataFile.AddObject(JsonFields.CACHE_COVERGIRL_REWARD, CachedData);
		}

		/// <summary>
		/// Sets the callback on data changed
		/// </summary>
		/// <param name="onDataChangedCallback">The callback for data changed</param>
		public static void SetDataChangedCallback(Action onDataChangedCallback)
		{
			onDataChanged = onDataChangedCallback;
		}

		public static void OnDataReceived(UserPrefetchResultData.CovergirlRewardData fashionReward, UserPrefetchResultData.CovergirlRewardData beautyReward)
		{   
			// Both calls run before the results are combined, so each list is always updated.
			// Folding them into one || expression would skip the beauty list whenever the fashion
			// list changed.
			var fashionRewardsChanged = ProcessRewards(fashionReward, ref CachedData.FashionRewards);
			var beautyRewardsChanged  = ProcessRewards(beautyReward,  ref CachedData.BeautyRewards);

			// Raises the callback at most once per prefetch, even when both lists were replaced.
			if(fashionRewardsChanged || beautyRewardsChanged)
			{
				OnDataChanged();
			}
		}

		public static int NumFashionRewards
		{
			get
			{
				return CachedData.FashionRewards.Length;
			}
		}

		public static int NumBeautyRewards
		{
			get
			{
				return CachedData.BeautyRewards.Length;
			}
		}
		
		/// <summary>
		/// The returned collection wraps the array cached at the time of the call. Updates and the
		/// Displayed methods assign a new array, so a collection obtained earlier keeps showing the
		/// old entries.
		/// </summary>
		public static ReadOnlyCollection<CovergirlRewardEntryInfo> FashionRewards()
		{
			return new ReadOnlyCollection<CovergirlRewardEntryInfo>(CachedData.FashionRewards);
		}

		public static ReadOnlyCollection<CovergirlRewardEntryInfo> BeautyRewards()
		{
			return new ReadOnlyCollection<CovergirlRewardEntryInfo>(CachedData.BeautyRewards);
		}

		/// <summary>
		/// Called after the rewards have been shown. It empties the list and notifies only if there
		/// was something to clear.
		/// </summary>
		public static void FashionRewardsDisplayed()
		{
			if(NumFashionRewards != 0)
			{
				CachedData.FashionRewards = new CovergirlRewardEntryInfo[0];

				OnDataChanged();
			}
		}

		public static void BeautyRewardsDisplayed()
		{
			if(NumBeautyRewards != 0)
			{
				CachedData.BeautyRewards = new CovergirlRewardEntryInfo[0];

				OnDataChanged();
			}
		}

		private static Action onDataChanged;
		private static void OnDataChanged()
		{
			if(onDataChanged != null)
			{
				onDataChanged();
			}
		}

		/// <summary>
		/// Returns true only when rewardCache was replaced. An empty incoming list leaves the
		/// cached rewards untouched. Each entry is copied into a new CovergirlRewardEntryInfo, and
		/// the cache is assigned only once the whole array is built.
		/// </summary>
		private static bool ProcessRewards(UserPrefetchResultData.CovergirlRewardData rewardData, ref CovergirlRewardEntryInfo[] rewardCache)
		{
			var numRewards = rewardData.Rewards.Length;
			if(numRewards == 0)
			{
				return false;
			}

			var processedRewards = new CovergirlRewardEntryInfo[numRewards];
			for(var i = 0; i < numRewards; ++i)
			{
				var reward = rewardData.Rewards[i];

				processedRewards[i] = new CovergirlRewardEntryInfo(reward.Type, reward.Likes, reward.Gems, reward.Cash, reward.Time);
			}

			rewardCache = processedRewards;
			return true;
		}
	}
}
