using System;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Helpers;

namespace Fashionista.Cache
{
	/// <summary>
	/// Cache that stores data from the user prefetch result related to the need to collect agency rating. This gets updated each time we
	/// get new agency rating collect data from a prefetch and we save it to a file.
	/// </summary>
	public static class AgencyCollectCache
	{
		/// <summary>
		/// Persisted shape of the cache: a single count stored under the PREFETCH_SHOWCASES key of
		/// the cache section.
		/// </summary>
		public class Data : IJsonSerializable
		{
			public int NumShowcasesToCollect;

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.PREFETCH_SHOWCASES, NumShowcasesToCollect);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.PREFETCH_SHOWCASES, ref NumShowcasesToCollect);
			}
		}

		static AgencyCollectCache()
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
			// The cached data is replaced only when the load succeeds; otherwise whatever is
			// already cached stays, such as the empty Data from the static constructor or Reset.
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_AGENCY_COLLECT, out data))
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
			cacheDataFile.AddObject(JsonFields.CACHE_AGENCY_COLLECT, CachedData);
		}

		/// <summary>
		/// Sets the callback on data changed
		/// </summary>
		/// <param name="onDataChangedCallback">The callback for data changed</param>
		public static void SetDataChangedCallback(Action onDataChangedCallback)
		{
			onDataChanged = onDataChangedCallback;
		}

		public static void OnDataReceived(UserPrefetchResultData.AgencyRatingCollectData collectData)
		{   
			// Overwrites the count as received and does not raise the data-changed callback,
			// unlike RatingsCollected.
			CachedData.NumShowcasesToCollect = collectData.NumShowcasesToCollect;
		}

		public static int NumShowcasesToCollect
		{
			get
			{
				return CachedData.NumShowcasesToCollect;
			}
		}

		public static void RatingsCollected()
		{
			// Fires the callback only when the count actually drops to zero, so repeated calls
			// after collecting do nothing.
			if(NumShowcasesToCollect != 0)
			{
				CachedData.NumShowcasesToCollect = 0;

				OnDataChanged();
			}
		}

		/// <summary>
		/// Holds at most one listener; each SetDataChangedCallback call replaces the previous one,
		/// and passing null removes it.
		/// </summary>
		private static Action onDataChanged;

		private static void OnDataChanged()
		{
			if(onDataChanged != null)
			{
				onDataChanged();
			}
		}
	}
}
