/*
 * Keeps a saveable snapshot of three model lists (friends, recommended friends and NPCs) built
 * from showcase model responses. Data is the serializable container, and the static constructor
 * and Reset give it empty arrays rather than null. Load swaps in a container read from the
 * cached-data file under CACHE_MODELS, and Save writes the current one back into a SaveFile under
 * the same key. OnDataReceived turns each response entry into an EnlistedModel, and the read
 * methods wrap or copy the cached arrays.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Fashionista.Game.Showcase;
using Fashionista.Helpers;
using Fashionista.Users;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;

namespace Fashionista.Cache
{
	public static class EnlistedModelCache
	{
		/// <summary>
		/// Payload written to and read from the cache file, with one array per model group.
		/// </summary>
		public class Data : IJsonSerializable
		{
			public EnlistedModel[] Friends;
			public EnlistedModel[] RecommendedFriends;
			public EnlistedModel[] NPCs;

			public Data()
			{
				Friends = new EnlistedModel[0];
				RecommendedFriends = new EnlistedModel[0];
				NPCs = new EnlistedModel[0];
			}

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteObject(JsonFields.PREFETCH_ENLISTED_FRIENDS, Friends);
				serializer.WriteObject(JsonFields.PREFETCH_ENLISTED_RECOMMENDED_FRIENDS, RecommendedFriends);
				serializer.WriteObject(JsonFields.PREFETCH_ENLISTED_NPCS, NPCs);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				// Each array is passed by ref so TrySetArray can replace the field; the
				// constructor's empty array is the starting value.
				jsonObject.TrySetArray(JsonFields.PREFETCH_ENLISTED_FRIENDS, ref Friends);
				jsonObject.TrySetArray(JsonFields.PREFETCH_ENLISTED_RECOMMENDED_FRIENDS, ref RecommendedFriends);
				jsonObject.TrySetArray(JsonFields.PREFETCH_ENLISTED_NPCS, ref NPCs);
			}
		}

		static EnlistedModelCache()
		{
			CachedData = new Data();
		}

		private static Data CachedData
		{
			get;
			set;
		}

		/// <summary>
		/// Swaps in a new container instead of clearing the arrays, so collections handed out
		/// earlier still wrap the old arrays.
		/// </summary>
		public static void Reset()
		{
			CachedData = new Data();
		}

		// === LOAD RESULT FROM CACHE ===
		public static void Load(ISaveManager save)
		{
			Data loadedData = null;
			// CachedData changes only when TryLoadFromFile reports success; otherwise the current
			// data stays.
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_MODELS, out loadedData))
			{
				CachedData = loadedData;
			}
		}

		public static void Save(SaveFile cacheDataFile)
		{
			cacheDataFile.AddObject(JsonFields.CACHE_MODELS, CachedData);
		}

		public static void OnDataReceived(ShowcaseGetModelsResultData friendsData, ShowcaseGetModelsResultData recommendedFriendsData, ShowcaseGetModelsResultData npcsData)
		{
			int friendsLength = friendsData.Users.Length;
			// A group is replaced only when its response has entries; for example, a reply with 0
			// friends keeps the friends from the last load or response.
			if (friendsLength > 0)
			{
				EnlistedModel[] models = new EnlistedModel[friendsLength];
				for (int i = 0; i < friendsLength; ++i)
				{
					ShowcaseGetModelsResultData.ModelEntry curModel = friendsData.Users[i];
					// Index i of the response becomes index i of the new array, built from that
					// entry's EnlistmentID and BasicUser.
					models[i] = new EnlistedModel(curModel.EnlistmentID, curModel.BasicUser);
				}
				// Assigns a fresh array, so ReadOnlyCollections returned earlier keep showing the
				// previous models.
				CachedData.Friends = models;
			}

			int recommendedLength = recommendedFriendsData.Users.Length;
			if (recommendedLength > 0)
			{
				EnlistedModel[] models = new EnlistedModel[recommendedLength];
				for (int i = 0; i < recommendedLength; ++i)
				{
					ShowcaseGetModelsResultData.ModelEntry curModel = recommendedFriendsData.Users[i];
					models[i] = new EnlistedModel(curModel.EnlistmentID, curModel.BasicUser);
				}
				CachedData.RecommendedFriends = models;
			}

			int npcsLength = npcsData.Users.Length;
			if (npcsLength > 0)
			{
				EnlistedModel[] models = new EnlistedModel[npcsLength];
				for (int i = 0; i < npcsLength; ++i)
				{
					ShowcaseGetModelsResultData.ModelEntry curModel = npcsData.Users[i];
					models[i] = new EnlistedModel(curModel.EnlistmentID, curModel.BasicUser);
				}
				CachedData.NPCs = models;
			}
		}

		public static int NumFriends
		{
			get { return CachedData.Friends.Length; }
		}

		public static int NumRecommendedFriends
		{
			get { return CachedData.RecommendedFriends.Length; }
		}

		public static int NumNPCs
		{
			get { return CachedData.NPCs.Length; }
		}

		/// <summary>
		/// Copies friends first and then recommended friends into a new list sized to their total,
		/// and leaves NPCs out. For example, 3 friends and 2 recommended give 5 items, with the
		/// friends at indices 0 to 2. The copy does not follow later changes to the cache.
		/// </summary>
		public static ReadOnlyCollection<EnlistedModel> UserModels()
		{
			List<EnlistedModel> models = new List<EnlistedModel>(NumFriends + NumRecommendedFriends);
			models.AddRange(CachedData.Friends);
			models.AddRange(CachedData.RecommendedFriends);

			return models.AsReadOnly();
		}

		public static ReadOnlyCollection<EnlistedModel> Friends()
		{
			// Wraps the cached array without copying it, so the result reflects that array only
			// until OnDataReceived, Load or Reset assigns a new one.
			return new ReadOnlyCollection<EnlistedModel>(CachedData.Friends);
		}

		public static ReadOnlyCollection<EnlistedModel> RecommendedFriends()
		{
			return new ReadOnlyCollection<EnlistedModel>(CachedData.RecommendedFriends);
		}

		public static ReadOnlyCollection<EnlistedModel> NPCs()
		{
			return new ReadOnlyCollection<EnlistedModel>(CachedData.NPCs);
		}
	}
}
