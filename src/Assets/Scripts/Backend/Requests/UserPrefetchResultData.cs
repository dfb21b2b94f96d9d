/*
 * Holds a snapshot of user-related sections (friends, recommended friends, liked users, enlisted
 * models, pending collections, toplists and covergirl rankings and rewards) and converts it to and
 * from JSON through IJsonSerializable. The outer class hands each section to a nested data type
 * through WriteObject and TrySetObject, keyed by JsonFields constants. Each nested type then
 * writes its own payload plus a Timestamp. Serialize and Deserialize are kept as mirror images:
 * every key written must be read back into the same field, or a round trip loses that section.
 */
using System;
using Backend.Serialization;
using Backend.Users;
using Fashionista.Collections;
using UnityEngine;

namespace Backend.Requests {
  /// <summary>
  /// Twenty sections, each stored as its own nested object. On a freshly constructed instance every
  /// section field is null until assigned or deserialized.
  /// </summary>
  public class UserPrefetchResultData : IJsonSerializable {
    public FriendListData FriendList;
    public RecommendedFriendsData RecommendedFriends;
    public LikedUserData LikedUsers;
    public EnlistedModelsData EnlistedFriends;
    public EnlistedModelsData EnlistedRecommendedFriends;
    public EnlistedModelsData EnlistedNPCs;
    public EnlistmentCollectData EnlistmentsToCollect;
    public ToplistData GlobalToplists;
    public ToplistData SocialToplists;
    public AgencyRatingCollectData AgencyRatingsToCollect;
    public CovergirlToplistData CovergirlToplistFashionDaily;
    public CovergirlToplistData CovergirlToplistFashionWeekly;
    public CovergirlToplistData CovergirlToplistFashionMonthly;
    public CovergirlToplistData CovergirlToplistFashionAlltime;
    public CovergirlToplistData CovergirlToplistBeautyDaily;
    public CovergirlToplistData CovergirlToplistBeautyWeekly;
    public CovergirlToplistData CovergirlToplistBeautyMonthly;
    public CovergirlToplistData CovergirlToplistBeautyAlltime;
    public CovergirlRewardData CovergirlFashionReward;
    public CovergirlRewardData CovergirlBeautyReward;

    /// <summary>
    /// Writes each section under its own key. Because every section becomes a separate nested
    /// object, the nested types can all reuse PREFETCH_USERS and PREFETCH_TIMESTAMP without
    /// clashing. Adding a section means adding a field, a write here and the matching read in
    /// Deserialize.
    /// </summary>
    public void Serialize(IJsonSerializer serializer) {
      serializer.WriteObject(JsonFields.PREFETCH_FRIEND_LIST, FriendList);
      serializer.WriteObject(JsonFields.PREFETCH_RECOMMENDED_FRIENDS, RecommendedFriends);
      serializer.WriteObject(JsonFields.PREFETCH_LIKED_USERS, LikedUsers);
      serializer.WriteObject(JsonFields.PREFETCH_ENLISTED_FRIENDS, EnlistedFriends);
      serializer.WriteObject(JsonFields.PREFETCH_ENLISTED_RECOMMENDED_FRIENDS, EnlistedRecommendedFriends);
      serializer.WriteObject(JsonFields.PREFETCH_ENLISTED_NPCS, EnlistedNPCs);
      serializer.WriteObject(JsonFields.PREFETCH_ENLISTMENTS_TO_COLLECT, EnlistmentsToCollect);
      serializer.WriteObject(JsonFields.PREFETCH_GLOBAL_TOPLISTS, GlobalToplists);
      serializer.WriteObject(JsonFields.PREFETCH_SOCIAL_TOPLISTS, SocialToplists);
      serializer.WriteObject(JsonFields.PREFETCH_AGENCY_RATINGS_TO_COLLECT, AgencyRatingsToCollect);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_DAILY, CovergirlToplistFashionDaily);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_WEEKLY, CovergirlToplistFashionWeekly);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_MONTHLY, CovergirlToplistFashionMonthly);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_ALLTIME, CovergirlToplistFashionAlltime);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_DAILY, CovergirlToplistBeautyDaily);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_WEEKLY, CovergirlToplistBeautyWeekly);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_MONTHLY, CovergirlToplistBeautyMonthly);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_ALLTIME, CovergirlToplistBeautyAlltime);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_FASHION_REWARD, CovergirlFashionReward);
      serializer.WriteObject(JsonFields.PREFETCH_COVERGIRL_BEAUTY_REWARD, CovergirlBeautyReward);
    }

    /// <summary>
    /// Mirror of Serialize: each section is read by the same key it was written with, and passed by
    /// reference so the field itself is assigned. The order and keys must match Serialize line for
    /// line to restore every section.
    /// </summary>
    public void Deserialize(SerializedObject jsonObject) {
      jsonObject.TrySetObject(JsonFields.PREFETCH_FRIEND_LIST, ref FriendList);
      jsonObject.TrySetObject(JsonFields.PREFETCH_RECOMMENDED_FRIENDS, ref RecommendedFriends);
      jsonObject.TrySetObject(JsonFields.PREFETCH_LIKED_USERS, ref LikedUsers);
      jsonObject.TrySetObject(JsonFields.PREFETCH_ENLISTED_FRIENDS, ref EnlistedFriends);
      jsonObject.TrySetObject(JsonFields.PREFETCH_ENLISTED_RECOMMENDED_FRIENDS, ref EnlistedRecommendedFriends);
      jsonObject.TrySetObject(JsonFields.PREFETCH_ENLISTED_NPCS, ref EnlistedNPCs);
      jsonObject.TrySetObject(JsonFields.PREFETCH_ENLISTMENTS_TO_COLLECT, ref EnlistmentsToCollect);
      jsonObject.TrySetObject(JsonFields.PREFETCH_GLOBAL_TOPLISTS, ref GlobalToplists);
      jsonObject.TrySetObject(JsonFields.PREFETCH_SOCIAL_TOPLISTS, ref SocialToplists);
      jsonObject.TrySetObject(JsonFields.PREFETCH_AGENCY_RATINGS_TO_COLLECT, ref AgencyRatingsToCollect);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_DAILY, ref CovergirlToplistFashionDaily);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_WEEKLY, ref CovergirlToplistFashionWeekly);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_MONTHLY, ref CovergirlToplistFashionMonthly);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_ALLTIME, ref CovergirlToplistFashionAlltime);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_DAILY, ref CovergirlToplistBeautyDaily);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_WEEKLY, ref CovergirlToplistBeautyWeekly);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_MONTHLY, ref CovergirlToplistBeautyMonthly);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_ALLTIME, ref CovergirlToplistBeautyAlltime);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_FASHION_REWARD, ref CovergirlFashionReward);
      jsonObject.TrySetObject(JsonFields.PREFETCH_COVERGIRL_BEAUTY_REWARD, ref CovergirlBeautyReward);
    }

    /// <summary>
    /// Keeps only the Friends array of a FriendGetFriendsResultData together with the time the
    /// snapshot was taken.
    /// </summary>
    public class FriendListData : IJsonSerializable {
      public FriendGetFriendsResultData FriendData;
      public DateTime Timestamp;

      /// <summary>
      /// Leaves FriendData null and Timestamp at DateTime.MinValue. Serialize dereferences
      /// FriendData, so it must first be set by the other constructor or by Deserialize.
      /// </summary>
      public FriendListData() {
      }

      public FriendListData(FriendGetFriendsResultData friendData, DateTime timestamp) {
        FriendData = friendData;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        // Only the Friends array is persisted; any other members of FriendData are not written and
        // come back at their defaults after Deserialize.
        serializer.WriteObject(JsonFields.PREFETCH_USERS, FriendData.Friends);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        // A new result object is created on every call so TrySetArray has a field to fill by
        // reference. Any previous FriendData is replaced, not merged.
        FriendData = new FriendGetFriendsResultData();
        jsonObject.TrySetArray(JsonFields.PREFETCH_USERS, ref FriendData.Friends);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// Same shape as FriendListData but for recommended users, keeping only the BasicUsers array.
    /// </summary>
    public class RecommendedFriendsData : IJsonSerializable {
      public FriendRecommendedUserResultData FriendData;
      public DateTime Timestamp;

      /// <summary>
      /// FriendData stays null here, so Serialize must not be called on this instance until
      /// FriendData is assigned.
      /// </summary>
      public RecommendedFriendsData() {
      }

      public RecommendedFriendsData(FriendRecommendedUserResultData friendData, DateTime timestamp) {
        FriendData = friendData;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        serializer.WriteObject(JsonFields.PREFETCH_USERS, FriendData.BasicUsers);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        // Recreates the result object before filling BasicUsers, so FriendData is non-null after
        // this runs.
        FriendData = new FriendRecommendedUserResultData();
        jsonObject.TrySetArray(JsonFields.PREFETCH_USERS, ref FriendData.BasicUsers);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// Stores liked users as bare integer ids rather than user objects.
    /// </summary>
    public class LikedUserData : IJsonSerializable {
      public int[] UserIds;
      public DateTime Timestamp;

      public LikedUserData() {
        // Starts with an empty array instead of null, so a fresh instance means "no liked users".
        UserIds = new int[0];
      }

      public LikedUserData(int[] userIds, DateTime timestamp) {
        UserIds = userIds;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        // The ids go through WriteValue as a plain array, unlike the object arrays in the other
        // sections, which use WriteObject.
        serializer.WriteValue(JsonFields.PREFETCH_USERS, UserIds);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        jsonObject.TrySetArray(JsonFields.PREFETCH_USERS, ref UserIds);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// One type serves three sections: EnlistedFriends, EnlistedRecommendedFriends and
    /// EnlistedNPCs, each keeping only the Users array of a ShowcaseGetModelsResultData.
    /// </summary>
    public class EnlistedModelsData : IJsonSerializable {
      public ShowcaseGetModelsResultData ModelData;
      public DateTime Timestamp;

      /// <summary>
      /// ModelData stays null; Serialize reads ModelData.Users and therefore needs it assigned
      /// first.
      /// </summary>
      public EnlistedModelsData() {
      }

      public EnlistedModelsData(ShowcaseGetModelsResultData modelData, DateTime timestamp) {
        ModelData = modelData;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        serializer.WriteObject(JsonFields.PREFETCH_USERS, ModelData.Users);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        // A fresh result object receives the Users array. Other members of any earlier ModelData
        // are discarded.
        ModelData = new ShowcaseGetModelsResultData();
        jsonObject.TrySetArray(JsonFields.PREFETCH_USERS, ref ModelData.Users);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// Holds only enlistment ids, not the enlistments themselves.
    /// </summary>
    public class EnlistmentCollectData : IJsonSerializable {
      public int[] EnlistmentIds;
      public DateTime Timestamp;

      public EnlistmentCollectData() {
        // An empty array, not null, is the starting state for a fresh instance.
        EnlistmentIds = new int[0];
      }

      public EnlistmentCollectData(int[] enlistmentIds, DateTime timestamp) {
        EnlistmentIds = enlistmentIds;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        serializer.WriteValue(JsonFields.PREFETCH_ENLISTMENT_IDS, EnlistmentIds);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        jsonObject.TrySetArray(JsonFields.PREFETCH_ENLISTMENT_IDS, ref EnlistmentIds);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// Used for both GlobalToplists and SocialToplists. Stylista and model rankings share one
    /// Timestamp, so they are always saved and restored together.
    /// </summary>
    public class ToplistData : IJsonSerializable {
      public ToplistStylistaRankResultData StylistaData;
      public ToplistModelRankResultData ModelData;
      public DateTime Timestamp;

      public ToplistData() {
      }

      /// <summary>
      /// Both result objects should be non-null, because Serialize reads RankedUsers from each.
      /// </summary>
      public ToplistData(ToplistStylistaRankResultData stylistaData, ToplistModelRankResultData modelData,
        DateTime timestamp) {
        StylistaData = stylistaData;
        ModelData = modelData;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        serializer.WriteObject(JsonFields.PREFETCH_TOPLIST_STYLISTAS, StylistaData.RankedUsers);
        serializer.WriteObject(JsonFields.PREFETCH_TOPLIST_MODELS, ModelData.RankedUsers);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        // Each result object is recreated before its RankedUsers array is filled, so after this
        // method both StylistaData and ModelData are non-null.
        StylistaData = new ToplistStylistaRankResultData();
        jsonObject.TrySetArray(JsonFields.PREFETCH_TOPLIST_STYLISTAS, ref StylistaData.RankedUsers);
        ModelData = new ToplistModelRankResultData();
        jsonObject.TrySetArray(JsonFields.PREFETCH_TOPLIST_MODELS, ref ModelData.RankedUsers);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// Stores only a count of showcases to collect, not the showcases; a fresh instance reports 0
    /// with Timestamp at DateTime.MinValue.
    /// </summary>
    public class AgencyRatingCollectData : IJsonSerializable {
      public int NumShowcasesToCollect;
      public DateTime Timestamp;

      public AgencyRatingCollectData() {
      }

      public AgencyRatingCollectData(int numShowcasesToCollect, DateTime timestamp) {
        NumShowcasesToCollect = numShowcasesToCollect;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        // The count is written under PREFETCH_SHOWCASES even though it is a number rather than a
        // list; Deserialize must read the same key.
        serializer.WriteValue(JsonFields.PREFETCH_SHOWCASES, NumShowcasesToCollect);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        jsonObject.TrySetValue(JsonFields.PREFETCH_SHOWCASES, ref NumShowcasesToCollect);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }
    }

    /// <summary>
    /// Used for all eight covergirl toplists: fashion and beauty, each daily, weekly, monthly and
    /// all-time.
    /// </summary>
    public class CovergirlToplistData : IJsonSerializable {
      public CovergirlEntry[] Users;
      public DateTime Timestamp;

      public CovergirlToplistData() {
        // Starts empty so a fresh toplist serializes as having no entries, rather than leaving
        // Users null.
        Users = new CovergirlEntry[0];
      }

      public CovergirlToplistData(CovergirlEntry[] users, DateTime timestamp) {
        Users = users;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        serializer.WriteObject(JsonFields.PREFETCH_USERS, Users);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        jsonObject.TrySetArray(JsonFields.PREFETCH_USERS, ref Users);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }

      /// <summary>
      /// One toplist row: its rank, its like count and the user shown for it.
      /// </summary>
      public class CovergirlEntry : IJsonSerializable {
        public int Rank;
        public int Likes;
        public BasicUserData BasicUser;

        public CovergirlEntry() {
        }

        /// <summary>
        /// Builds the BasicUserData from the full UserData and a look slot, so only that reduced
        /// form is kept in the entry.
        /// </summary>
        public CovergirlEntry(int rank, int likes, UserData userData, UserLookSlot lookSlot) {
          Rank = rank;
          Likes = likes;

          BasicUser = new BasicUserData(userData, lookSlot);
        }

        public void Serialize(IJsonSerializer serializer) {
          serializer.WriteValue(JsonFields.TOPLIST_RANK, Rank);
          serializer.WriteValue(JsonFields.TOPLIST_LIKES, Likes);

          // BasicUser writes through the same serializer, so its fields sit beside rank and likes
          // in one flat JSON object instead of under a nested key. Its keys therefore must not
          // reuse TOPLIST_RANK or TOPLIST_LIKES.
          BasicUser.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject) {
          jsonObject.TrySetValue(JsonFields.TOPLIST_RANK, ref Rank);
          jsonObject.TrySetValue(JsonFields.TOPLIST_LIKES, ref Likes);

          // A new BasicUserData is created first because the parameterless constructor leaves
          // BasicUser null. It then reads its own fields from the same flat object that held rank
          // and likes.
          BasicUser = new BasicUserData();
          BasicUser.Deserialize(jsonObject);
        }
      }
    }

    /// <summary>
    /// Used for the CovergirlFashionReward and CovergirlBeautyReward sections, each a list of
    /// rewards plus a Timestamp.
    /// </summary>
    public class CovergirlRewardData : IJsonSerializable {
      public CovergirlReward[] Rewards;
      public DateTime Timestamp;

      public CovergirlRewardData() {
        // Starts with an empty reward list rather than null.
        Rewards = new CovergirlReward[0];
      }

      public CovergirlRewardData(CovergirlReward[] rewards, DateTime timestamp) {
        Rewards = rewards;
        Timestamp = timestamp;
      }

      public void Serialize(IJsonSerializer serializer) {
        serializer.WriteObject(JsonFields.PREFETCH_REWARDS, Rewards);
        serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
      }

      public void Deserialize(SerializedObject jsonObject) {
        jsonObject.TrySetArray(JsonFields.PREFETCH_REWARDS, ref Rewards);
        jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
      }

      /// <summary>
      /// A single reward: an integer Type, the Likes it relates to, the Gems and Cash amounts, and
      /// the Time it applies to.
      /// </summary>
      public class CovergirlReward : IJsonSerializable {
        public int Type;
        public int Likes;
        public int Gems;
        public int Cash;
        public DateTime Time;

        public CovergirlReward() {
        }

        public CovergirlReward(int type, int likes, int gems, int cash, DateTime time) {
          Type = type;
          Likes = likes;
          Gems = gems;
          Cash = cash;
          Time = time;
        }

        public void Serialize(IJsonSerializer serializer) {
          // Keys here are string literals rather than JsonFields constants, so Serialize and
          // Deserialize must be edited together whenever one of them changes.
          serializer.WriteValue("type", Type);
          serializer.WriteValue("likes", Likes);
          serializer.WriteValue("gems", Gems);
          serializer.WriteValue("cash", Cash);
          serializer.WriteValue("time", Time);
        }

        public void Deserialize(SerializedObject jsonObject) {
          // Each value is read back by the same literal key it was written under, e.g. "gems"
          // fills Gems.
          jsonObject.TrySetValue("type", ref Type);
          jsonObject.TrySetValue("likes", ref Likes);
          jsonObject.TrySetValue("gems", ref Gems);
          jsonObject.TrySetValue("cash", ref Cash);
          jsonObject.TrySetValue("time", ref Time);
        }
      }
    }
  }
}
