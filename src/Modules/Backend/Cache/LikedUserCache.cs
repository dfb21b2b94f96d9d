/*
 * Keeps the ids of users the local player has liked, saved under CACHE_LIKED_USERS in the
 * cached-data file. OnDataReceived refills the list in place when prefetch data has ids.
 * AddUserLike appends an id not yet present and then invokes the one callback set by
 * SetDataChangedCallback. Load, Reset and OnDataReceived do not invoke that callback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Fashionista.Helpers;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;

namespace Fashionista.Cache
{
	public static class LikedUserCache
	{
		public class Data : IJsonSerializable
		{
			/// <summary>
			/// The constructor's capacity of 50 only presizes the list; it is not a limit.
			/// </summary>
			public List<int> UserIds;

			public Data()
			{
				UserIds = new List<int>(50);
			}

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.PREFETCH_USERS, UserIds);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetArray(JsonFields.PREFETCH_USERS, ref UserIds);
			}
		}

		private static System.Action onDataChanged;

		static LikedUserCache()
		{
			CachedData = new Data();
		}

		private static Data CachedData
		{
			get;
			set;
		}

		public static void Reset()
		{
			CachedData = new Data();
		}

		// === LOAD RESULT FROM CACHE ===
		public static void Load(ISaveManager save)
		{
			Data loadedData = null;
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_LIKED_USERS, out loadedData))
			{
				CachedData = loadedData;
			}
		}

		public static void Save(SaveFile cacheDataFile)
		{
			cacheDataFile.AddObject(JsonFields.CACHE_LIKED_USERS, CachedData);
		}

		public static void SetDataChangedCallback(System.Action onDataChangedCallback)
		{
			onDataChanged = onDataChangedCallback;
		}

		public static void OnDataReceived(UserPrefetchResultData.LikedUserData likedData)
		{
			// An empty response keeps the current ids.
			if (likedData.UserIds.Length > 0)
			{
				// Refilled in place, so ReadOnlyCollections from UserIds() see the new ids; after
				// Reset or Load they wrap an old list.
				CachedData.UserIds.Clear();
				CachedData.UserIds.AddRange(likedData.UserIds);
			}
		}

		public static int NumUsers
		{
			get { return CachedData.UserIds.Count; }
		}

		public static ReadOnlyCollection<int> UserIds()
		{
			return new ReadOnlyCollection<int>(CachedData.UserIds);
		}

		public static bool HasLikedUser(int userId)
		{
			// Contains scans the list linearly.
			return CachedData.UserIds.Contains(userId);
		}

		public static void AddUserLike(int userId)
		{
			// This method never adds an id twice, and a duplicate causes no callback.
			if (!CachedData.UserIds.Contains(userId))
			{
				CachedData.UserIds.Add(userId);
				OnDataChanged();
			}
		}

		private static void OnDataChanged()
		{
			if (onDataChanged != null)
			{
				onDataChanged();
			}
		}
	}
}
