/*
 * Answers user-related backend calls locally, with no network. Each method reads the posted JSON
 * only when it needs it, builds a typed result, serializes it into jsonResult and returns a
 * BackendError. UserSync echoes every requested purchase, registration and removal back as
 * succeeded, taking fresh server IDs from FakeRequestDatabase.NextID. UserPrefetch calls the other
 * fake modules, deserializes their JSON and repackages it under one timestamp. UserRestore reads
 * FakeRequestDatabase.Player with SyncManager deactivated. The two static Trigger flags make the
 * next UserPrefetch include covergirl rewards once and are then cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Backend.Serialization;
using Backend.Users;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.PlayerResources;
using Fashionista.Syncing;
using Fashionista.Users;

namespace Backend.Requests.Internal
{
    using CollectionType = UserSyncResultData.PlayerRegistrations.Collection;
    using CollectionOutfitType = UserSyncResultData.PlayerRegistrations.Collection.Outfit;
    using PurchaseApartmentType = UserSyncResultData.PlayerPurchases.Apartment;
    using PurchaseBackgrondType = UserSyncResultData.PlayerPurchases.ApartmentBackground;
    using PurchaseBoosterType = UserSyncResultData.PlayerPurchases.Booster;
    using PurchaseLookSlotType = UserSyncResultData.PlayerPurchases.LookSlot;
    using PurchaseItemType = UserSyncResultData.PlayerPurchases.Item;
    using PurchasePackageType = UserSyncResultData.PlayerPurchases.Package;
    using PurchasePresetType = UserSyncResultData.PlayerPurchases.Preset;
    using PurchaseSlotType = UserSyncResultData.PlayerPurchases.CollectionSlot;
    using RemoveCollectionType = UserSyncResultData.PlayerRemovals.Collection;

    public static class FakeUserRequestModule
    {
        /// <summary>
        /// The item, collection and outfit converters draw fresh server IDs from
        /// FakeRequestDatabase through this delegate.
        /// </summary>
        private static Func<int> NextID = FakeRequestDatabase.NextID;
        /// <summary>
        /// Each converter turns one client-side entry into a result entry marked BackendError.OK
        /// and echoes the client's values back unchanged.
        /// </summary>
        private static Converter<UserSyncSendData.Purchases.Apartment, PurchaseApartmentType> InitApartment = a => new PurchaseApartmentType(BackendError.OK, a.Tier, a.CityID);
        private static Converter<int, PurchaseBackgrondType> InitApartmentBackground = a => new PurchaseBackgrondType(BackendError.OK, a);
        private static Converter<int, PurchaseBoosterType> InitBooster = a => new PurchaseBoosterType(BackendError.OK, a);
        private static Converter<int, PurchaseLookSlotType> InitLookSlot = a => new PurchaseLookSlotType(BackendError.OK, a);
        /// <summary>
        /// Pairs a newly drawn server ID with the item's client ID, so the result says which local
        /// item received which ID.
        /// </summary>
        private static Converter<UserSyncSendData.Purchases.Item, PurchaseItemType> InitItem =
            a => new PurchaseItemType(BackendError.OK, NextID(), a.ClientID);

        private static Converter<int, PurchaseSlotType> InitCollectionSlot = a => new PurchaseSlotType(BackendError.OK, a);
        private static Converter<int, PurchasePresetType> InitPreset = a => new PurchasePresetType(BackendError.OK, a);
        private static Converter<int, PurchasePackageType> InitPackage = a => new PurchasePackageType(BackendError.OK, a);

        /// <summary>
        /// Named arguments are evaluated left to right, so the collection draws its ID before its
        /// outfits. A collection with two outfits uses three IDs: the first for the collection,
        /// then one for each outfit in array order.
        /// </summary>
        private static Converter<UserSyncSendData.Registrations.Collection, CollectionType> InitRegCollection =
            a =>
            {
                return new CollectionType(
                    serverId: NextID(),
                    clientId: a.CollectionClientID,
                    slotId: a.CollectionSlotClientID,
                    outfits: Array.ConvertAll(a.OutfitClientIds, b => new CollectionOutfitType(b, NextID())));
            };

        /// <summary>
        /// Every requested removal comes back as succeeded, keyed by the same ID.
        /// </summary>
        private static Converter<int, RemoveCollectionType> InitRemovedCollection = a =>
        {
            return new RemoveCollectionType(a, BackendError.OK);
        };

        /// <summary>
        /// UserRestore applies this to each restored collection slot so that all of them come back
        /// ready.
        /// </summary>
        private static Action<Fashionista.Collections.PlayerCollectionSlot> SetReadyCollection = a => a.SetReady(true);

        /// <summary>
        /// These flags are static and are read and reset by UserPrefetch, so one set adds rewards
        /// to exactly one later prefetch.
        /// </summary>
        public static bool TriggerCovergirlFashionReward { get; set; } = false;
        public static bool TriggerCovergirlBeautyReward { get; set; } = false;
        
        public static BackendError UserWhoAmI(string postJson, out string jsonResult)
		{
            if (false == true)
            {
                jsonResult = JsonSerializer.SerializeAsString(new UserWhoAmIResultData(1), true);
                return BackendError.OK;
            }

            // The method returns here with ResourceDoesNotExist and an empty JSON string.
            jsonResult = string.Empty;
			return BackendError.ResourceDoesNotExist;
		}

		public static BackendError UserRegisterDevice(string postJson, out string jsonResult)
		{
			jsonResult = JsonSerializer.SerializeAsString(new UserRegisterDeviceResultData(1), true);
			return BackendError.OK;
		}

		public static BackendError UserRegisterUsername(string postJson, out string jsonResult)
		{
			UserRegisterUsernameResultData result = new UserRegisterUsernameResultData(true);

			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		public static BackendError UserReplaceDeviceId(string postJson, out string jsonResult)
		{
			UserReplaceDeviceIdResultData result = new UserReplaceDeviceIdResultData(true);

			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		/// <summary>
		/// With no player in the fake database this falls back to default user data, so it still
		/// returns OK.
		/// </summary>
		public static BackendError UserMe(out string jsonResult)
		{
		    Player player = FakeRequestDatabase.Player;
		    PlayerUserData data = player != null ? player.Data as PlayerUserData : PlayerUserData.CreateDefault();
            UserMeResultData result = new UserMeResultData(data);

			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		/// <summary>
		/// Reports success whatever is posted; the same holds for the Game Center and Google Play
		/// variants below.
		/// </summary>
		public static BackendError ConnectFacebook(string postJson, out string jsonResult)
		{
			bool success = true;
			UserConnectFacebookResultData result = new UserConnectFacebookResultData(success);

			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		public static BackendError ConnectGameCenter(string postJson, out string jsonResult)
		{
			bool success = true;
			UserConnectGameCenterResultData result = new UserConnectGameCenterResultData(success);

			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		public static BackendError ConnectGoolgePlay(string postJson, out string jsonResult)
		{
			bool success = true;
			UserConnectGooglePlayResultData result = new UserConnectGooglePlayResultData(success);

			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		/// <summary>
		/// The response mirrors the request one to one, and no stored state is checked or changed
		/// apart from the IDs drawn for items and collections.
		/// </summary>
		public static BackendError UserSync(string postJson, out string jsonResult)
		{
			UserSyncSendData request = SerializedObject.DeserializeString<UserSyncSendData>(postJson);
			UserSyncResultData result = new UserSyncResultData();

			UserSyncResultData.PlayerPurchases purchases = result.Purchases;
			UserSyncResultData.PlayerRegistrations registration = result.Registrations;
			UserSyncResultData.PlayerRemovals removals = result.Removals;
			UserSyncResultData.PlayerModifications modification = result.Modifications;

            // List.ConvertAll keeps count and order, so each result list lines up with its request
            // list by index, and an empty request list gives an empty result.
            purchases.Apartments = request.PurchaseData.Apartments.ConvertAll(InitApartment);
            purchases.ApartmentBackgrounds = request.PurchaseData.ApartmentBackgrounds.ConvertAll(InitApartmentBackground);
            purchases.Boosters = request.PurchaseData.Boosters.ConvertAll(InitBooster);
            purchases.Items = request.PurchaseData.Items.ConvertAll(InitItem);
            purchases.LookSlots = request.PurchaseData.LookSlots.ConvertAll(InitLookSlot);
            purchases.CollectionSlots = request.PurchaseData.CollectionSlots.ConvertAll(InitCollectionSlot);
            purchases.Presets = request.PurchaseData.Presets.ConvertAll(InitPreset);
            purchases.Packages = request.PurchaseData.Packages.ConvertAll(InitPackage);
            // Registrations and removals go out as arrays, unlike the purchase lists above.
            registration.Collections = request.registrations.Collections.ConvertAll(InitRegCollection).ToArray();
            removals.Collections = request.removals.Collections.ConvertAll(InitRemovedCollection).ToArray();

			// Modifications carry no per-entry data here; each category simply reports OK.
			modification.Collections = BackendError.OK;
            modification.LookSlots = BackendError.OK;
            modification.ApartmentBackground = BackendError.OK;
			// The sync time is stamped in UTC at the moment the response is built.
			result.LastSync = DateTime.UtcNow;

			jsonResult = JsonSerializer.SerializeAsString(result, true);

			return BackendError.OK;
		}

		public static BackendError UserPrefetch(string postJson, out string jsonResult)
		{
		    UserPrefetchResultData result = new UserPrefetchResultData();
		    // Every section of the prefetch is stamped with this single time, so all sections
		    // share one timestamp.
		    DateTime now = DateTime.UtcNow;

		    string friendsGetResult;
		    // Each section follows the same pattern: call a fake module, deserialize its JSON back
		    // into the typed result, then wrap it together with the timestamp.
		    FakeFriendRequestModule.FriendsGet(out friendsGetResult);
		    FriendGetFriendsResultData friendsget =
		        SerializedObject.DeserializeString<FriendGetFriendsResultData>(friendsGetResult);
            result.FriendList = new UserPrefetchResultData.FriendListData(friendsget, now);

            string recommendedFriendsResult;
		    FakeFriendRequestModule.FriendsRecommended(out recommendedFriendsResult);
		    FriendRecommendedUserResultData recommendedFriends =
		        SerializedObject.DeserializeString<FriendRecommendedUserResultData>(recommendedFriendsResult);
		    result.RecommendedFriends = new UserPrefetchResultData.RecommendedFriendsData(recommendedFriends, now);

            // Liked users and enlisted recommended friends are sent as empty sets.
            result.LikedUsers = new UserPrefetchResultData.LikedUserData(new int[0], now);

            string getModelsResult;
		    FakeShowcaseRequestModule.ShowcaseGetAvailableModels(out getModelsResult);
		    ShowcaseGetModelsResultData getmodels =
		        SerializedObject.DeserializeString<ShowcaseGetModelsResultData>(getModelsResult);
            result.EnlistedFriends = new UserPrefetchResultData.EnlistedModelsData(getmodels, now);

            result.EnlistedRecommendedFriends = new UserPrefetchResultData.EnlistedModelsData(new ShowcaseGetModelsResultData(new ShowcaseGetModelsResultData.ModelEntry[0]), now);

		    string getNpcResult;
		    FakeShowcaseRequestModule.ShowcaseGetAvailableNPCs(out getNpcResult);
		    ShowcaseGetModelsResultData npcsget =
		        SerializedObject.DeserializeString<ShowcaseGetModelsResultData>(getNpcResult);
		    result.EnlistedNPCs = new UserPrefetchResultData.EnlistedModelsData(npcsget, now);

            // Copies the database's read-only list into a plain array for the result.
            ReadOnlyCollection<int> expiredEnlistments = FakeRequestDatabase.ExpiredEnlistments;
		    int[] expiredIds = new int[expiredEnlistments.Count];
		    expiredEnlistments.CopyTo(expiredIds,0);
            result.EnlistmentsToCollect = new UserPrefetchResultData.EnlistmentCollectData(expiredIds, now);

		    string stylistasResult;
		    FakeToplistRequestModule.ToplistStylistasTop100(out stylistasResult);
		    ToplistStylistaRankResultData stylistas =
		        SerializedObject.DeserializeString<ToplistStylistaRankResultData>(stylistasResult);

            string modelResult;
            FakeToplistRequestModule.ToplistModelsTop100(out modelResult);
		    ToplistModelRankResultData models =
		        SerializedObject.DeserializeString<ToplistModelRankResultData>(modelResult);

            result.GlobalToplists = new UserPrefetchResultData.ToplistData(stylistas, models, now);


            string stylistasResult2;
            FakeToplistRequestModule.ToplistStylistasSocial(out stylistasResult2);
            ToplistStylistaRankResultData stylistas2 =
                SerializedObject.DeserializeString<ToplistStylistaRankResultData>(stylistasResult2);

            string modelResult2;
            FakeToplistRequestModule.ToplistModelsSocial(out modelResult2);
            ToplistModelRankResultData models2 =
                SerializedObject.DeserializeString<ToplistModelRankResultData>(modelResult2);

            result.SocialToplists = new UserPrefetchResultData.ToplistData(stylistas2, models2, now);

		    // All eight covergirl toplists (four periods each for fashion and beauty) come from
		    // separate calls to the same GetCovergirls source.
		    result.CovergirlToplistFashionDaily = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);
		    result.CovergirlToplistFashionWeekly = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);
		    result.CovergirlToplistFashionMonthly = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);
		    result.CovergirlToplistFashionAlltime = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);

		    result.CovergirlToplistBeautyDaily = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);
		    result.CovergirlToplistBeautyWeekly = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);
            result.CovergirlToplistBeautyMonthly = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);
            result.CovergirlToplistBeautyAlltime = new UserPrefetchResultData.CovergirlToplistData(FakeToplistRequestModule.GetCovergirls(), now);


            // The number of agency ratings to collect is fixed at 10.
            var ratingCount = 10;
            result.AgencyRatingsToCollect = new UserPrefetchResultData.AgencyRatingCollectData(ratingCount, now);


            // Builds four rewards with categories 1 to 4. For example, i = 3 gives 3 % 4 + 1 = 4.
            // Rank comes from Unity's integer Random.Range, which excludes the upper bound, so it
            // falls in 1 to 149999. Likes and fans are constant.
            if (TriggerCovergirlFashionReward)
            {

                var rewards = new UserPrefetchResultData.CovergirlRewardData.CovergirlReward[4];
                for (int i = 0; i < rewards.Length; ++i)
                {
                    var rank = UnityEngine.Random.Range(1, 150000);
                    var likes = 50;
                    var fans = 2500;
                    int category = i % 4 + 1;
                    rewards[i] = new UserPrefetchResultData.CovergirlRewardData.CovergirlReward(category, rank, likes, fans, now);
                }
                result.CovergirlFashionReward = new UserPrefetchResultData.CovergirlRewardData(rewards, now);
                // Clearing the flag here limits the reward to this one prefetch.
                TriggerCovergirlFashionReward = false;
            }

            if (TriggerCovergirlBeautyReward)
            {

                var rewards = new UserPrefetchResultData.CovergirlRewardData.CovergirlReward[4];
                for (int i = 0; i < rewards.Length; ++i)
                {
                    var rank = UnityEngine.Random.Range(1, 150000);
                    var likes = 50;
                    var fans = 2500;
                    // Beauty rewards are shifted by 4 to use categories 5 to 8. For example, i = 3
                    // gives 3 % 4 + 1 + 4 = 8.
                    int category = i % 4 + 1 + 4;
                    rewards[i] = new UserPrefetchResultData.CovergirlRewardData.CovergirlReward(category, rank, likes, fans, now);
                }
                result.CovergirlBeautyReward = new UserPrefetchResultData.CovergirlRewardData(rewards, now);
                TriggerCovergirlBeautyReward = false;
            }


            jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		/// <summary>
		/// Each section of the result stays null unless its flag is set in the request. The data
		/// comes from the fake database's player, read while syncing is switched off.
		/// </summary>
		public static BackendError UserRestore(string postJson, out string jsonResult)
		{
			UserRestoreSendData request = SerializedObject.DeserializeString<UserRestoreSendData>(postJson);

			// Syncing is switched off while player state is read and altered, then switched back
			// on just before the method returns.
			SyncManager.Deactivate();

			// This default player supplies only the launched collections, so restored launches are
			// those of a fresh player.
			Player empty = Player.CreateDefault();
		    Player player = FakeRequestDatabase.Player;

			PlayerUserData userData = null;
			if (request.UserData)
				userData = player.UserData;

			PlayerCollectionSlot[] collectionSlots = null;
			if (request.Collections)
			{
				ReadOnlyCollection<UserCollectionSlot> collections = player.GetCollectionSlots();

				collectionSlots = new PlayerCollectionSlot[collections.Count];
				collections.CopyTo(collectionSlots, 0);
				// Every restored slot is marked ready before it is serialized.
				Array.ForEach(collectionSlots, SetReadyCollection);
			}

			CollectionLaunch[] collectionLaunches = null;
			if (request.LaunchedCollections)
				collectionLaunches = empty.GetLaunchedCollections();

			PlayerLookSlot[] lookSlots = null;
			if (request.LookSlots)
			{
				ReadOnlyCollection<UserLookSlot> looks = player.GetLookSlots();
				lookSlots = new PlayerLookSlot[looks.Count];
				looks.CopyTo(lookSlots, 0);
			}

			Wardrobe wardrobe = null;
			if (request.Wardrobe)
			{
				wardrobe = player.Wardrobe;

				int index;
				// Each pass finds an item whose server ID is still 0 and gives it a fresh ID, so
				// the next search moves past it. The loop ends when the lookup returns -1.
				while ((index = wardrobe.GetWardrobeIdFromServerId(0)) != -1)
				{
					UserItem item = wardrobe.GetItem(index);
					item.ItemData.ServerID = FakeRequestDatabase.NextID();
				}
			}

			EnergyPool energy = null;
			if (request.EnergyPool)
				energy = player.EnergyPool;

			Enlistment enlist = null;
			if (request.Enlistments)
				enlist = player.Enlistment;

			UserRestoreResultData.ShowcaseData showcases = null;
			if (request.Showcases)
			{
				// Showcase events are sent as an empty array; only the IDs of completed static
				// events are restored.
				var showcaseEvents = new UserRestoreResultData.ShowcaseData.ShowcaseEventData[0];

				ReadOnlyCollection<int> showcaseIds = player.Showcases.StaticEventsCompleted();
				int[] showcaseIdArray = new int[showcaseIds.Count];
				showcaseIds.CopyTo(showcaseIdArray,0);

				showcases = new UserRestoreResultData.ShowcaseData(showcaseEvents, showcaseIdArray);
			}

			City[] cities = null;
			if (request.UnlockedCities)
			{
				var unlockedCities = player.GetUnlockedCities();
				cities = new City[unlockedCities.Count];
				unlockedCities.CopyTo(cities,0);
			}

			Fashionista.PlayerResources.Boosters boosters = null;
			if (request.Boosters)
				boosters = player.Boosters;

			int[] apartments = null;
            // The apartment IDs are sent when the request asks for apartment backgrounds.
            if (request.ApartmentBackgrounds)
                apartments = player.Apartments.GetApartmentIds();

			UserRestoreResultData result = new UserRestoreResultData(userData, collectionSlots, collectionLaunches, lookSlots,
				wardrobe, energy, enlist, showcases, cities, boosters, apartments);
			jsonResult = JsonSerializer.SerializeAsString(result, true);

			SyncManager.Activate();
			return BackendError.OK;
		}

		public static BackendError UserAddStat(string postJson, out string jsonResult)
		{
			UserAddStatResultData result = new UserAddStatResultData(true);
			jsonResult = JsonSerializer.SerializeAsString(result, true);
			return BackendError.OK;
		}

		/// <summary>
		/// Returns one OK entry for each requested user ID, in request order, so a repeated ID gets
		/// repeated entries.
		/// </summary>
		public static BackendError UserLikeUser(string postJson, out string jsonResult)
		{
			UserLikeUserSendData request = SerializedObject.DeserializeString<UserLikeUserSendData>(postJson);

		    int[] ids = request.UserIds;
		    var array = new UserLikeUserResultData.LikeResultData[ids.Length];
		    for (int i = 0; i < ids.Length; i++)
		    {
		        array[i] = new UserLikeUserResultData.LikeResultData(ids[i], BackendError.OK);
		    }
            UserLikeUserResultData result = new UserLikeUserResultData(array);

            jsonResult = JsonSerializer.SerializeAsString(result, true);
            return BackendError.OK;
		}

	}

}
