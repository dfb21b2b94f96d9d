/*
 * Defines the JSON payloads sent and received for user-account requests: identifying the current
 * user, registering a device with starting balances, claiming a username, swapping device ids,
 * fetching the player's own data, linking Facebook, Game Center or Google Play accounts, and
 * sending prefetch timestamps. Every class implements IJsonSerializable. Serialize writes its
 * fields under keys from JsonFields or string literals, and Deserialize reads the same keys back
 * through TrySetValue or TrySetObject with ref arguments. The types share no state and need no
 * call order; the contract each keeps is that it writes and reads identical keys with matching
 * value types.
 */
using System;
using UnityEngine;
using Backend.Serialization;
using Backend.Users;

namespace Backend.Requests
{
	/// <summary>
	/// Request body naming an identity by its AuthType and UniqueID; the parameterless constructor
	/// leaves both at their defaults for Deserialize to fill.
	/// </summary>
	public class UserWhoAmISendData : IJsonSerializable
    {
        public string UniqueID;
        /// <summary>
        /// Travels as its underlying int, so changing the numeric values of AuthType members
        /// changes what is sent and how earlier payloads are read back.
        /// </summary>
        public AuthType AuthType;		

		public UserWhoAmISendData() { }

        public UserWhoAmISendData(AuthType authType, string uniqueID)
        {
            AuthType = authType;
            UniqueID = uniqueID;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
			// The enum is cast to int here and cast back in Deserialize, and the two casts must
			// stay paired; for example a member with value 2 is written as 2 and read back as that
			// same member.
			serializer.WriteValue(JsonFields.AUTH_TYPE, (int)AuthType);
            serializer.WriteValue(JsonFields.UNIQUE_ID, UniqueID);
		}

        public void Deserialize(SerializedObject jsonObject)
        {
            // TrySetValue is given an int local because the value arrives as an int, not as the
            // enum. The cast into AuthType runs only when TrySetValue returns true, so otherwise
            // AuthType keeps whatever it held before the call.
            var setAuthType = 0;
			if (jsonObject.TrySetValue(JsonFields.AUTH_TYPE, ref setAuthType))
				AuthType = (AuthType)setAuthType;
			
            // The return value is ignored here, unlike the AuthType read above.
            jsonObject.TrySetValue(JsonFields.UNIQUE_ID, ref UniqueID);
        }
	}

    /// <summary>
    /// Response body with the numeric user id, read and written under USER_ID.
    /// </summary>
    public class UserWhoAmIResultData : IJsonSerializable
	{
        public int UserId;

        public UserWhoAmIResultData() {}

        public UserWhoAmIResultData(int userId)
        {
            UserId = userId;
        }
		
        public void Serialize(IJsonSerializer serializer)
        {
			serializer.WriteValue(JsonFields.USER_ID, UserId);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.USER_ID, ref UserId);
        }
	}

    /// <summary>
    /// Registration body for a device, with the starting cash, gems and energy sent alongside it.
    /// </summary>
    public class UserRegisterDeviceSendData : IJsonSerializable
    {
        public string DeviceID;
		public int StartingGems;
		public int StartingCash;
		public int StartingEnergy;

        public UserRegisterDeviceSendData() { }

        /// <summary>
        /// Arguments come as device id, cash, gems, energy, which differs from the field order of
        /// gems before cash; callers passing positional numbers must follow this parameter list,
        /// not the field list.
        /// </summary>
        public UserRegisterDeviceSendData(string deviceID, int startingCash, int startingGems, int startingEnergy)
        {
            DeviceID = deviceID;
			StartingGems = startingGems;
			StartingCash = startingCash;
			StartingEnergy = startingEnergy;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
			// Keys are written cash, gems, energy, device id, and Deserialize reads them in the
			// same order; the energy value uses the ENERGY_POOL_ENERGY key rather than a
			// registration-specific one.
			serializer.WriteValue(JsonFields.USER_CASH, StartingCash);
			serializer.WriteValue(JsonFields.USER_GEMS, StartingGems);
			serializer.WriteValue(JsonFields.ENERGY_POOL_ENERGY, StartingEnergy);
            serializer.WriteValue(JsonFields.DEVICE_ID, DeviceID);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.USER_CASH, ref StartingCash);
			jsonObject.TrySetValue(JsonFields.USER_GEMS, ref StartingGems);
			jsonObject.TrySetValue(JsonFields.ENERGY_POOL_ENERGY, ref StartingEnergy);
			jsonObject.TrySetValue(JsonFields.DEVICE_ID, ref DeviceID);
		}
	}

    public class UserRegisterDeviceResultData : IJsonSerializable
	{
        /// <summary>
        /// Uses the same USER_ID key as UserWhoAmIResultData.UserId, so both responses carry the id
        /// under one name.
        /// </summary>
        public int UserID;

        public UserRegisterDeviceResultData() {}

        public UserRegisterDeviceResultData(int userID)
        {
            UserID = userID;
        }
		
        public void Serialize(IJsonSerializer serializer)
        {
			serializer.WriteValue(JsonFields.USER_ID, UserID);
        }

		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.USER_ID, ref UserID);
        }
	}

    public class UserRegisterUsernameSendData : IJsonSerializable
    {
        public string Username;

        public UserRegisterUsernameSendData() { }

        public UserRegisterUsernameSendData(string username)
        {
            Username = username;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.USERNAME, Username);
        }

		public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.USERNAME, ref Username);
        }
	}

    public class UserRegisterUsernameResultData : IJsonSerializable
	{
        /// <summary>
        /// Written under the shared REQUEST_RESULT key, which the replace-device and the three
        /// connect result classes in this file also use for their Success flags.
        /// </summary>
        public bool Success;

        public UserRegisterUsernameResultData() {}

        public UserRegisterUsernameResultData(bool success)
        {
            Success = success;
        }
		
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
		}
	}

    /// <summary>
    /// Request body holding the device id to be replaced and the id that takes its place.
    /// </summary>
    public class UserReplaceDeviceIdSendData : IJsonSerializable
    {
        public string CurrentDeviceId;
        public string NewDeviceId;

        public UserReplaceDeviceIdSendData() { }

        public UserReplaceDeviceIdSendData(string currentDeviceId, string newDeviceId)
        {
            CurrentDeviceId = currentDeviceId;
            NewDeviceId = newDeviceId;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
            // These two keys are string literals instead of JsonFields constants, so renaming a
            // key means editing the literal here and the matching one in Deserialize.
            serializer.WriteValue("currentDeviceId", CurrentDeviceId);
            serializer.WriteValue("newDeviceId", NewDeviceId);
        }

		public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue("currentDeviceId", ref CurrentDeviceId);
            jsonObject.TrySetValue("newDeviceId", ref NewDeviceId);
        }
	}

    public class UserReplaceDeviceIdResultData : IJsonSerializable
	{
        public bool Success;

        public UserReplaceDeviceIdResultData() {}

        public UserReplaceDeviceIdResultData(bool success)
        {
            Success = success;
        }
		
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
        }
	}

    /// <summary>
    /// Request body with a single private flag and no public fields.
    /// </summary>
    public class UserMeSendData : IJsonSerializable
	{
        /// <summary>
        /// No constructor or public member changes this flag, so a newly built instance serializes
        /// true; only Deserialize can overwrite it.
        /// </summary>
        bool sendAllSlotInformation = true;
		
		public UserMeSendData() {}
		
		public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.USER_ALL_SLOTS, sendAllSlotInformation);
		}
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.USER_ALL_SLOTS, ref sendAllSlotInformation);
		}
	}

    public class UserMeResultData : IJsonSerializable
    {
        /// <summary>
        /// Nested object written with WriteObject and read back with TrySetObject, not as a plain
        /// value.
        /// </summary>
        public PlayerUserData UserData;

        public UserMeResultData() { }

        public UserMeResultData(PlayerUserData userData)
        {
            UserData = userData;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.USER_DATA, UserData);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			// Passes allowNull: true, so code reading UserData after Deserialize should be ready
			// for it to be null.
			jsonObject.TrySetObject(JsonFields.USER_DATA, ref UserData, allowNull: true);
        }
	}

    public class UserConnectFacebookSendData : IJsonSerializable
    {
        public string FacebookAccessToken;
        /// <summary>
        /// Held as ulong, unlike the string ids in the Game Center and Google Play request bodies.
        /// </summary>
        public ulong FacebookUserId;

        public UserConnectFacebookSendData() { }

        public UserConnectFacebookSendData(string facebookAccessToken, ulong facebookUserId)
        {
           FacebookAccessToken = facebookAccessToken;
           FacebookUserId = facebookUserId;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
			// The user id is written before the access token; Deserialize reads the same two keys
			// in the same order.
			serializer.WriteValue(JsonFields.FACEBOOK_USER_ID, FacebookUserId);
			serializer.WriteValue(JsonFields.FACEBOOK_ACCESS_TOKEN, FacebookAccessToken);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.FACEBOOK_USER_ID, ref FacebookUserId);
			jsonObject.TrySetValue(JsonFields.FACEBOOK_ACCESS_TOKEN, ref FacebookAccessToken);
		}
	}

    /// <summary>
    /// Same shape as UserConnectGooglePlaySendData, differing only in its JsonFields keys, so each
    /// class must keep its own key names.
    /// </summary>
    public class UserConnectGameCenterSendData : IJsonSerializable
    {
        public string UserId;
        public string AccessToken;

        public UserConnectGameCenterSendData() { }

        public UserConnectGameCenterSendData(string userId, string accssToken)
        {
           UserId = userId;
           AccessToken = accssToken;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
			serializer.WriteValue(JsonFields.GAMECENTER_USER_ID, UserId);
			serializer.WriteValue(JsonFields.GAMECENTER_ACCESS_TOKEN, AccessToken);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.GAMECENTER_USER_ID, ref UserId);
			jsonObject.TrySetValue(JsonFields.GAMECENTER_ACCESS_TOKEN, ref AccessToken);
		}
	}

    /// <summary>
    /// The three connect result classes are identical apart from their names, each writing and
    /// reading Success under REQUEST_RESULT.
    /// </summary>
    public class UserConnectFacebookResultData : IJsonSerializable
    {
        public bool Success;

        public UserConnectFacebookResultData() { }

        public UserConnectFacebookResultData(bool success)
        {
            Success = success;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
		}
	}

    public class UserConnectGameCenterResultData : IJsonSerializable
    {
        public bool Success;

        public UserConnectGameCenterResultData() { }

        public UserConnectGameCenterResultData(bool success)
        {
            Success = success;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
		}
	}

    public class UserConnectGooglePlaySendData : IJsonSerializable
    {
        public string UserId;
        public string AccessToken;

        public UserConnectGooglePlaySendData() { }

        public UserConnectGooglePlaySendData(string userId, string accssToken)
        {
            UserId = userId;
            AccessToken = accssToken;
        }
		
		public void Serialize(IJsonSerializer serializer)
        {
			serializer.WriteValue(JsonFields.GOOGLE_PLAY_USER_ID, UserId);
			serializer.WriteValue(JsonFields.GOOGLE_PLAY_ACCESS_TOKEN, AccessToken);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.GOOGLE_PLAY_USER_ID, ref UserId);
			jsonObject.TrySetValue(JsonFields.GOOGLE_PLAY_ACCESS_TOKEN, ref AccessToken);
		}
	}

    public class UserConnectGooglePlayResultData : IJsonSerializable
    {
        public bool Success;

        public UserConnectGooglePlayResultData() { }

        public UserConnectGooglePlayResultData(bool success)
        {
            Success = success;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
        }
		
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
		}
	}

    /// <summary>
    /// Request body of twenty DateTime fields, each written and read under its own PREFETCH_ key.
    /// No constructor sets them, so callers assign the ones they need and the rest still go out as
    /// default(DateTime).
    /// </summary>
    public class UserPrefetchSendData : IJsonSerializable
    {
        public DateTime FriendList;
        public DateTime RecommendedFriends;
        public DateTime LikedUsers;
        public DateTime EnlistedFriends;
        public DateTime EnlistedRecommendedFriends;
        public DateTime EnlistedNPCs;
        public DateTime EnlistmentsToCollect;
        public DateTime GlobalToplists;
        public DateTime SocialToplists;
        public DateTime AgencyRatingsToCollect;

        /// <summary>
        /// The covergirl fields cover two categories, fashion and beauty, each with daily, weekly,
        /// monthly and all-time toplists plus a reward entry.
        /// </summary>
        public DateTime CovergirlToplistFashionDaily;
        public DateTime CovergirlToplistFashionWeekly;
        public DateTime CovergirlToplistFashionMonthly;
        public DateTime CovergirlToplistFashionAlltime;
        public DateTime CovergirlToplistBeautyDaily;
        public DateTime CovergirlToplistBeautyWeekly;
        public DateTime CovergirlToplistBeautyMonthly;
        public DateTime CovergirlToplistBeautyAlltime;
        public DateTime CovergirlFashionReward;
        public DateTime CovergirlBeautyReward;

        public UserPrefetchSendData() { }

        /// <summary>
        /// Writes all twenty keys unconditionally; how a DateTime becomes JSON is decided by the
        /// serializer's WriteValue.
        /// </summary>
        public void Serialize(IJsonSerializer serializer)
        {
			serializer.WriteValue(JsonFields.PREFETCH_FRIEND_LIST, FriendList);
			serializer.WriteValue(JsonFields.PREFETCH_RECOMMENDED_FRIENDS, RecommendedFriends);
			serializer.WriteValue(JsonFields.PREFETCH_LIKED_USERS, LikedUsers);
			serializer.WriteValue(JsonFields.PREFETCH_ENLISTED_FRIENDS, EnlistedFriends);
			serializer.WriteValue(JsonFields.PREFETCH_ENLISTED_RECOMMENDED_FRIENDS, EnlistedRecommendedFriends);
			serializer.WriteValue(JsonFields.PREFETCH_ENLISTED_NPCS, EnlistedNPCs);
			serializer.WriteValue(JsonFields.PREFETCH_ENLISTMENTS_TO_COLLECT, EnlistmentsToCollect);
			serializer.WriteValue(JsonFields.PREFETCH_GLOBAL_TOPLISTS, GlobalToplists);
			serializer.WriteValue(JsonFields.PREFETCH_SOCIAL_TOPLISTS, SocialToplists);
			serializer.WriteValue(JsonFields.PREFETCH_AGENCY_RATINGS_TO_COLLECT, AgencyRatingsToCollect);

            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_DAILY, CovergirlToplistFashionDaily);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_WEEKLY, CovergirlToplistFashionWeekly);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_MONTHLY, CovergirlToplistFashionMonthly);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_ALLTIME, CovergirlToplistFashionAlltime);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_DAILY, CovergirlToplistBeautyDaily);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_WEEKLY, CovergirlToplistBeautyWeekly);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_MONTHLY, CovergirlToplistBeautyMonthly);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_ALLTIME, CovergirlToplistBeautyAlltime);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_FASHION_REWARD, CovergirlFashionReward);
            serializer.WriteValue(JsonFields.PREFETCH_COVERGIRL_BEAUTY_REWARD, CovergirlBeautyReward);
        }
		
		/// <summary>
		/// Reads the keys in the same order as Serialize; adding a field means adding a JsonFields
		/// key and a matching line in both methods.
		/// </summary>
		public void Deserialize(SerializedObject jsonObject)
        {
			jsonObject.TrySetValue(JsonFields.PREFETCH_FRIEND_LIST, ref FriendList);
			jsonObject.TrySetValue(JsonFields.PREFETCH_RECOMMENDED_FRIENDS, ref RecommendedFriends);
			jsonObject.TrySetValue(JsonFields.PREFETCH_LIKED_USERS, ref LikedUsers);
			jsonObject.TrySetValue(JsonFields.PREFETCH_ENLISTED_FRIENDS, ref EnlistedFriends);
			jsonObject.TrySetValue(JsonFields.PREFETCH_ENLISTED_RECOMMENDED_FRIENDS, ref EnlistedRecommendedFriends);
            jsonObject.TrySetValue(JsonFields.PREFETCH_ENLISTED_NPCS, ref EnlistedNPCs);
			jsonObject.TrySetValue(JsonFields.PREFETCH_ENLISTMENTS_TO_COLLECT, ref EnlistmentsToCollect);
			jsonObject.TrySetValue(JsonFields.PREFETCH_GLOBAL_TOPLISTS, ref GlobalToplists);
			jsonObject.TrySetValue(JsonFields.PREFETCH_SOCIAL_TOPLISTS, ref SocialToplists);
			jsonObject.TrySetValue(JsonFields.PREFETCH_AGENCY_RATINGS_TO_COLLECT, ref AgencyRatingsToCollect);

            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_DAILY, ref CovergirlToplistFashionDaily);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_WEEKLY, ref CovergirlToplistFashionWeekly);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_MONTHLY, ref CovergirlToplistFashionMonthly);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_FASHION_ALLTIME, ref CovergirlToplistFashionAlltime);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_DAILY, ref CovergirlToplistBeautyDaily);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_WEEKLY, ref CovergirlToplistBeautyWeekly);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_MONTHLY, ref CovergirlToplistBeautyMonthly);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_TOPLIST_BEAUTY_ALLTIME, ref CovergirlToplistBeautyAlltime);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_FASHION_REWARD, ref CovergirlFashionReward);
            jsonObject.TrySetValue(JsonFields.PREFETCH_COVERGIRL_BEAUTY_REWARD, ref CovergirlBeautyReward);
		}
	}
}
