/*
 * Turns raw backend JSON response strings into typed result objects plus a BackendError code. Each
 * public method is a thin wrapper that picks a result type and chooses HandleResultObject, which
 * reads the "result" key, or HandleRootObject, which passes string.Empty as the key. Both funnel
 * into InternalHandleResult. That method first publishes a DataRevisionDataReceived event if an
 * "updates" object is present. It then treats any root "error" field as the outcome, and parses
 * the payload only when that field is absent.
 */
using System;
using Backend.Requests;
using Backend.Serialization;
using Foundation.Events;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Fashionista.Events;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Holds no fields of its own; the only outside state it reads is
	/// RequestSettings.LastUsedAuthType, and it raises events through EventManager.Instance.
	/// </summary>
	public static class RequestParser
	{
		/// <summary>
		/// True only for IncorrectAuthToken while LastUsedAuthType is Facebook; the same error
		/// under any other auth type yields false and no expiry event.
		/// </summary>
		private static bool CheckFacebookAccessTokenExpired (BackendError error)
		{
			return error == BackendError.IncorrectAuthToken && Backend.Requests.RequestSettings.LastUsedAuthType == Backend.Requests.AuthType.Facebook;
		}

		/// <summary>
		/// Runs before error checking, so a revision update under "updates" is published even when
		/// the same response reports an error; if the key is absent nothing is raised.
		/// </summary>
		private static void CheckForDataRevisionUpdate (SerializedObject rootObject)
		{
			DataRevisionResultData dataRevision = null;
			if (rootObject.TrySetObject<DataRevisionResultData>("updates", ref dataRevision)) {
				EventManager.Instance.Trigger (new DataRevisionDataReceived (dataRevision));
			}
		}

		/// <summary>
		/// The presence of a root "error" integer decides the result, not its value: {"error":0}
		/// still returns true with error set to (BackendError)0. When the key is absent, error
		/// becomes BackendError.OK and false is returned. The expiry event fires only when the
		/// caller allows it and CheckFacebookAccessTokenExpired matches.
		/// </summary>
		private static bool CheckRootError (SerializedObject rootObject, out BackendError error, bool canTriggerExpiredTokenEvent = true)
		{
			int errorValue = 0;
			if (rootObject.TrySetValue<int> ("error", ref errorValue)) {
				error = (BackendError)errorValue;

				if (canTriggerExpiredTokenEvent) {
					if (CheckFacebookAccessTokenExpired (error)) {
						EventManager.Instance.Trigger (new FacebookAccessTokenExpired ());
					}
				}

				return true;
			} else {
				error = BackendError.OK;
				return false;
			}
		}

		/// <summary>
		/// Steps run in a fixed order: revision check, root error, then payload. resultData stays
		/// null whenever an error is returned, and a missing or unreadable payload becomes
		/// ParseError.
		/// </summary>
		private static BackendError InternalHandleResult<T> (string objectName, string jsonRequestResult, out T resultData, bool canTriggerExpiredTokenEvent = true) where T : class, IJsonSerializable, new ()
		{
			SerializedObject rootObject = new SerializedObject (jsonRequestResult);
			resultData = null;

			CheckForDataRevisionUpdate (rootObject);

			BackendError error;
			if (CheckRootError (rootObject, out error, canTriggerExpiredTokenEvent)) {
				return error;
			}
			// TrySetObject fills resultData through ref using objectName as the key; failure here
			// is reported as ParseError, not as a server error.
			if (!rootObject.TrySetObject<T> (objectName, ref resultData)) {
				return BackendError.ParseError;
			}
			// Reaching this line means CheckRootError found no error field, so error holds the
			// BackendError.OK it assigned.
			return error;
		}

		/// <summary>
		/// canTriggerExpiredTokenEvent defaults to true, so Facebook token expiry is reported
		/// unless a caller explicitly opts out, as UserMe does.
		/// </summary>
		private static BackendError HandleResultObject<T> (string jsonRequestResult, out T resultData, bool canTriggerExpiredTokenEvent = true) where T : class, IJsonSerializable, new ()
		{
			return InternalHandleResult<T> ("result", jsonRequestResult, out resultData, canTriggerExpiredTokenEvent);
		}

		/// <summary>
		/// Same flow as HandleResultObject but hands string.Empty to TrySetObject as the key, so
		/// the payload is not looked up under "result".
		/// </summary>
		private static BackendError HandleRootObject<T> (string jsonRequestResult, out T resultData, bool canTriggerExpiredTokenEvent = true) where T : class, IJsonSerializable, new ()
		{
			return InternalHandleResult<T> (string.Empty, jsonRequestResult, out resultData, canTriggerExpiredTokenEvent);
		}

		/// <summary>
		/// Every public parser follows this pattern; the out type and the Handle* variant must
		/// match that endpoint's response shape, since swapping variants changes which key is read.
		/// </summary>
		public static BackendError ApplicationVersions (string jsonRequestResult, out ApplicationVersionsResultData resultData)
		{
			return HandleResultObject<ApplicationVersionsResultData> (jsonRequestResult, out resultData);
		}

		/// <summary>
		/// Obsolete with the error flag set to true, so any call to this method is a compile error
		/// rather than a warning.
		/// </summary>
		[Obsolete ("Removed. See User.Prefetch", true)]
		public static BackendError FriendsGet (string jsonRequestResult, out FriendGetFriendsResultData resultData)
		{
			return HandleResultObject<FriendGetFriendsResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Removed. See User.Prefetch", true)]
		public static BackendError FriendsRecommended (string jsonRequestResult, out FriendRecommendedUserResultData resultData)
		{
			return HandleResultObject<FriendRecommendedUserResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError FriendsSearch (string jsonRequestResult, out FriendSearchUserResultData resultData)
		{
			return HandleResultObject<FriendSearchUserResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError FriendsAdd (string jsonRequestResult, out FriendRequestResultData resultData)
		{
			return HandleResultObject<FriendRequestResultData> (jsonRequestResult, out resultData);
		}

		/// <summary>
		/// Reuses FriendsAdd and its FriendRequestResultData type, so any change to FriendsAdd also
		/// changes how removal responses are parsed.
		/// </summary>
		public static BackendError FriendsRemove (string jsonRequestResult, out FriendRequestResultData resultData)
		{
			return FriendsAdd (jsonRequestResult, out resultData);
		}


		/// <summary>
		/// Obsolete without the error flag: calls still compile but produce a warning.
		/// </summary>
		[Obsolete ("Not used anymore")]
		public static BackendError EnlistmentEnlist (string jsonRequestResult, out EnlistResultData resultData)
		{
			return HandleResultObject<EnlistResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Not used anymore")]
		public static BackendError EnlistmentCollect (string jsonRequestResult, out EnlistmentCollectResultData resultData)
		{
			return HandleResultObject<EnlistmentCollectResultData> (jsonRequestResult, out resultData);
		}


		[Obsolete ("Removed. See User.Prefetch", true)]
		public static BackendError ShowcaseGetAvailableModels (string jsonRequestResult, out ShowcaseGetModelsResultData resultData)
		{
			return HandleResultObject<ShowcaseGetModelsResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError ShowcaseStart (string jsonRequestResult, out ShowcaseStartResultData resultData)
		{
			return HandleResultObject<ShowcaseStartResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError ShowcaseCollect (string jsonRequestResult, out ShowcaseCollectResultData resultData)
		{
			return HandleResultObject<ShowcaseCollectResultData> (jsonRequestResult, out resultData);
		}

		/// <summary>
		/// Unlike the other showcase parsers, this one reads its payload through HandleRootObject,
		/// not under the "result" key.
		/// </summary>
		public static BackendError ShowcaseNewEvent (string jsonRequestResult, out ShowcaseNewEventResultData resultData)
		{
			return HandleRootObject<ShowcaseNewEventResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError ShowcaseShareFacebook (string jsonRequestResult, out ShowcaseShareFacebookResultData resultData)
		{
			return HandleResultObject<ShowcaseShareFacebookResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError ShowcaseLikes (string jsonRequestResult, out ShowcaseLikesResultData resultData)
		{
			return HandleResultObject<ShowcaseLikesResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError FeedGetBatch (string jsonRequestResult, out FeedGetBatchResultData resultData)
		{
			return HandleResultObject<FeedGetBatchResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError FeedSubmit (string jsonRequestResult, out FeedSubmitResultData resultData)
		{
			return HandleResultObject<FeedSubmitResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError AgencyGetBatch (string jsonRequestResult, out AgencyGetBatchResultData resultData)
		{
			return HandleResultObject<AgencyGetBatchResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError AgencySubmit (string jsonRequestResult, out AgencySubmitResultData resultData)
		{
			return HandleResultObject<AgencySubmitResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError AgencyGetRated (string jsonRequestResult, out AgencyGetRatedResultData resultData)
		{
			return HandleResultObject<AgencyGetRatedResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError AgencyCollect (string jsonRequestResult, out AgencyCollectResultData resultData)
		{
			return HandleResultObject<AgencyCollectResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserWhoAmI (string jsonRequestResult, out UserWhoAmIResultData resultData)
		{
			return HandleResultObject<UserWhoAmIResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserRegisterDevice (string jsonRequestResult, out UserRegisterDeviceResultData resultData)
		{
			return HandleResultObject<UserRegisterDeviceResultData> (jsonRequestResult, out resultData);
		}

		/// <summary>
		/// Registration, device-id replacement and the three platform connect parsers below all use
		/// HandleRootObject.
		/// </summary>
		public static BackendError UserRegisterUsername (string jsonRequestResult, out UserRegisterUsernameResultData resultData)
		{
			return HandleRootObject<UserRegisterUsernameResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserReplaceDeviceId (string jsonRequestResult, out UserReplaceDeviceIdResultData resultData)
		{
			return HandleRootObject<UserReplaceDeviceIdResultData> (jsonRequestResult, out resultData);
		}

		/// <summary>
		/// Passes false, so an IncorrectAuthToken in this response never raises
		/// FacebookAccessTokenExpired; it is the only parser here that opts out, and the error code
		/// is still returned.
		/// </summary>
		public static BackendError UserMe (string jsonRequestResult, out UserMeResultData resultData)
		{
			return HandleResultObject<UserMeResultData> (jsonRequestResult, out resultData, false);
		}

		public static BackendError UserSync (string jsonRequestResult, out UserSyncResultData resultData)
		{
			return HandleResultObject<UserSyncResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserConnectFacebook (string jsonRequestResult, out UserConnectFacebookResultData resultData)
		{
			return HandleRootObject<UserConnectFacebookResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserConnectGameCenter (string jsonRequestResult, out UserConnectGameCenterResultData resultData)
		{
			return HandleRootObject<UserConnectGameCenterResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserConnectGooglePlay (string jsonRequestResult, out UserConnectGooglePlayResultData resultData)
		{
			return HandleRootObject<UserConnectGooglePlayResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserPrefetch (string jsonRequestResult, out UserPrefetchResultData resultData)
		{
			return HandleResultObject<UserPrefetchResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserRestore (string jsonRequestResult, out UserRestoreResultData resultData)
		{
			return HandleResultObject<UserRestoreResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Not used anymore")]
		public static BackendError UserAddStat (string jsonRequestResult, out UserAddStatResultData resultData)
		{
			return HandleRootObject<UserAddStatResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError UserLikeUser (string jsonRequestResult, out UserLikeUserResultData resultData)
		{
			return HandleResultObject<UserLikeUserResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Not used anymore")]
		public static BackendError CollectionLaunch (string jsonRequestResult, out CollectionLaunchResultData resultData)
		{
			return HandleResultObject<CollectionLaunchResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Not used anymore")]
		public static BackendError CollectionCollect (string jsonRequestResult, out CollectionCollectResultData resultData)
		{
			return HandleResultObject<CollectionCollectResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError ItemRecycle (string jsonRequestResult, out ItemRecycleResultData resultData)
		{
			return HandleResultObject<ItemRecycleResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError ItemUpgrade (string jsonRequestResult, out ItemUpgradeResultData resultData)
		{
			return HandleResultObject<ItemUpgradeResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Not used anymore")]
		public static BackendError EnergyCollect (string jsonRequestResult, out EnergyCollectResultData resultData)
		{
			return HandleResultObject<EnergyCollectResultData> (jsonRequestResult, out resultData);
		}

		[Obsolete ("Not used anymore")]
		public static BackendError EnergyUseRefill (string jsonRequestResult, out EnergyUseRefillResultData resultData)
		{
			return HandleRootObject<EnergyUseRefillResultData> (jsonRequestResult, out resultData);
		}

		/// <summary>
		/// Obsolete with the error flag, so calls to it do not compile.
		/// </summary>
		[Obsolete ("Removed", true)]
		public static BackendError StoryCollect (string jsonRequestResult, out StoryCollectResultData resultData)
		{
			return HandleResultObject<StoryCollectResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError PaymentBuyPackage (string jsonRequestResult, out PaymentBuyPackageResultData resultData)
		{
			return HandleResultObject<PaymentBuyPackageResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError AdPoll (string jsonRequestResult, out AdPollResultData resultData)
		{
			return HandleResultObject<AdPollResultData> (jsonRequestResult, out resultData);
		}

		public static BackendError AdminNews (string jsonRequestResult, out AdminNewsResultData resultData)
		{
			return HandleResultObject<AdminNewsResultData> (jsonRequestResult, out resultData);
		}

	}
}
