/*
 * Caches the enlistment ids waiting to be collected, read from and saved to the cached-data file
 * under CACHE_ENLISTMENT_COLLECT. OnDataReceived takes the prefetch ids only when there are some.
 * The two removal methods rebuild the array without the collected ids and then invoke the one
 * callback set through SetDataChangedCallback. Load, Reset and OnDataReceived do not invoke that
 * callback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Fashionista.Game.Showcase;
using Fashionista.Helpers;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;

namespace Fashionista.Cache
{
	public static class EnlistmentCollectCache
	{
		public class Data : IJsonSerializable
		{
			public int[] EnlistmentIds;

			public Data()
			{
				EnlistmentIds = new int[0];
			}

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.PREFETCH_ENLISTMENT_IDS, EnlistmentIds);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetArray(JsonFields.PREFETCH_ENLISTMENT_IDS, ref EnlistmentIds);
			}
		}

		/// <summary>
		/// Holds a single listener; SetDataChangedCallback replaces any earlier one instead of
		/// adding to it.
		/// </summary>
		private static System.Action onDataChanged;

		static EnlistmentCollectCache()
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
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_ENLISTMENT_COLLECT, out loadedData))
			{
				CachedData = loadedData;
			}
		}

		public static void Save(SaveFile cacheDataFile)
		{
			cacheDataFile.AddObject(JsonFields.CACHE_ENLISTMENT_COLLECT, CachedData);
		}

		public static void SetDataChangedCallback(System.Action onDataChangedCallback)
		{
			onDataChanged = onDataChangedCallback;
		}

		public static void OnDataReceived(UserPrefetchResultData.EnlistmentCollectData collectData)
		{
			// An empty id array in the response leaves the cached ids unchanged.
			if (collectData.EnlistmentIds.Length > 0)
			{
				// Stores the response's array reference itself, not a copy.
				CachedData.EnlistmentIds = collectData.EnlistmentIds;
			}
		}

		public static int NumEnlistments
		{
			get { return CachedData.EnlistmentIds.Length; }
		}

		/// <summary>
		/// Wraps the current array; removals assign a new array, so a collection returned earlier
		/// keeps the old ids.
		/// </summary>
		public static ReadOnlyCollection<int> EnlistmentIds()
		{
			return new ReadOnlyCollection<int>(CachedData.EnlistmentIds);
		}

		public static void RemoveCollectedIds(IList<int> idsToRemove)
		{
			List<int> currentIds = new List<int>(CachedData.EnlistmentIds);
			// Walks backward so RemoveAt never shifts entries not yet visited. Every occurrence of
			// a listed id goes; for example, [4,7,4,9] with {4} leaves [7,9].
			for (int i = currentIds.Count - 1; i >= 0; --i)
			{
				if (idsToRemove.Contains(currentIds[i]))
				{
					currentIds.RemoveAt(i);
				}
			}
			CachedData.EnlistmentIds = currentIds.ToArray();
			// Notifies even when nothing was removed.
			OnDataChanged();
		}

		public static void RemoveCollectedId(int idToRemove)
		{
			List<int> currentIds = new List<int>(CachedData.EnlistmentIds);
			// List.Remove drops only the first match, so [4,7,4] becomes [7,4]. The callback fires
			// only if something was removed.
			if (currentIds.Remove(idToRemove))
			{
				CachedData.EnlistmentIds = currentIds.ToArray();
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
