/*
 * Sends each backend call in two steps: the caller's send-data object is serialized to a JSON
 * string with JsonSerializer, then the request type, endpoint name, body and callback are passed
 * to the shared RequestManager.Instance. GET calls send a null body and POST calls send the JSON.
 * Some calls first wrap their data in the private DataRevisionInjecter, which adds the client's
 * data revision record under the "dr" key in the same JSON object as the request fields. No method
 * here returns a value. The caller's RequestResultCallback is passed to Request as it is.
 */
using System;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Database;
using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Helper methods that handle serialization and actual calling the request manager
	/// </summary>
	public static class RequestBuilder
	{
		#region System

		/// <summary>
		/// Passes false as the fifth Request argument. Only UserWhoAmI and RegisterDevice do the
		/// same, and every other call leaves that argument at RequestManager's default, so any
		/// change to what the flag means affects these three calls.
		/// </summary>
		public static void ApplicationVersions(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "app.versions", null, callback, false);
		}

		#endregion

		#region Friend
		/// <summary>
		/// Because the Obsolete flag is true, any call to this method is a compile error rather
		/// than a warning. The same holds for FriendsRecommended, ShowcaseGetAvailableModels and
		/// StoryCollect, so any remaining callers have to be moved to another call before the build
		/// succeeds.
		/// </summary>
		[Obsolete("Removed. See User.Prefetch", true)]
		public static void FriendsGet(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "friend.get", null, callback);
		}

		[Obsolete("Removed. See User.Prefetch", true)]
		public static void FriendsRecommended(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "friend.recommended", null, callback);
		}

		/// <summary>
		/// FriendsAdd and FriendsRemove take the same FriendRequestSendData type and build the body
		/// the same way; only the endpoint name passed to Request differs.
		/// </summary>
		public static void FriendsAdd(FriendRequestSendData addData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(addData);
			RequestManager.Instance.Request(RequestType.POST, "friend.add", json, callback);
		}

		public static void FriendsRemove(FriendRequestSendData removeData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(removeData);
			RequestManager.Instance.Request(RequestType.POST, "friend.remove", json, callback);
		}

		/// <summary>
		/// The search is sent as a POST with a JSON body, not as a GET, even though it only asks
		/// for data.
		/// </summary>
		public static void FriendsSearch(FriendSearchUserSendData searchData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(searchData);
			RequestManager.Instance.Request(RequestType.POST, "friend.search", json, callback);
		}

		#endregion Friend

		#region Enlistment
		/// <summary>
		/// Obsolete without the error flag gives only a compiler warning. Calls to this method,
		/// EnlistmentCollect, UserAddStat, CollectionLaunch, CollectionCollect, EnergyCollect and
		/// EnergyUseRefill still compile and still send their requests.
		/// </summary>
		[Obsolete("Not used anymore")]
		public static void EnlistmentEnlist(EnlistSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "enlistment.enlist", json, callback);
		}

		[Obsolete("Not used anymore")]
		public static void EnlistmentCollect(EnlistmentCollectSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "enlistment.collect", json, callback);
		}

		#endregion Enlistment

		#region Showcase
		[Obsolete("Removed. See User.Prefetch", true)]
		public static void ShowcaseGetAvailableModels(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "showcase.available_models", null, callback);
		}

		/// <summary>
		/// Wrapping sendData in DataRevisionInjecter makes the body hold the fields of sendData
		/// followed by a "dr" object. The revision snapshot is taken in the wrapper's constructor,
		/// right before it is serialized on the same line.
		/// </summary>
		public static void ShowcaseStart(ShowcaseStartSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(new DataRevisionInjecter(sendData));
			RequestManager.Instance.Request(RequestType.POST, "showcase.start", json, callback);
		}

		public static void ShowcaseCollect(ShowcaseCollectSendData sendData, RequestResultCallback callback)
		{
			// Unlike ShowcaseStart, the collect body is not wrapped, so no "dr" revision record
			// goes with it.
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "showcase.collect", json, callback);
		}

		/// <summary>
		/// A GET with a null body, so neither parameters nor a revision record are sent.
		/// </summary>
		public static void ShowcaseNewEvent(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "showcase.new_event", null, callback);
		}

		public static void ShowcaseShareFacebook(ShowcaseShareFacebookSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "showcase.share_facebook", json, callback);
		}

		public static void ShowcaseLikes(ShowcaseLikesSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "showcase.likes", json, callback);
		}

		#endregion Showcase

		#region Feed
		public static void FeedGetBatch(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "feed.get_batch", null, callback);
		}
		
		/// <summary>
		/// FeedSubmit and FeedSubmitBeauty take the same FeedSubmitSendData type and build the body
		/// the same way. Likewise, FeedGetBatch and FeedGetBatchBeauty are both bodiless GETs, and
		/// only the endpoint name differs in each pair.
		/// </summary>
		public static void FeedSubmit(FeedSubmitSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "feed.submit", json, callback);
		}
		
		public static void FeedSubmitBeauty(FeedSubmitSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "feed.submit_beauty", json, callback);
		}

		public static void FeedGetBatchBeauty(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "feed.get_batch_beauty", null, callback);
		}

		#endregion Feed

		#region Agency
		/// <summary>
		/// The two Agency reads, AgencyGetBatch and AgencyGetRated, are GETs with no body. The two
		/// writes, AgencySubmit and AgencyCollect, POST their serialized send data.
		/// </summary>
		public static void AgencyGetBatch(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "agency.get_batch", null, callback);
		}

		public static void AgencySubmit(AgencySubmitSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "agency.submit", json, callback);
		}

		public static void AgencyGetRated(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "agency.get_rated", null, callback);
		}

		public static void AgencyCollect(AgencyCollectSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "agency.collect", json, callback);
		}

		#endregion Agency

		#region User

		/// <summary>
		/// This is one of the three calls that pass false as the fifth Request argument;
		/// RegisterDevice below is another.
		/// </summary>
		public static void UserWhoAmI(UserWhoAmISendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.who_am_i", json, callback, false);
		}

		public static void RegisterDevice(UserRegisterDeviceSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.register_device", json, callback, false);
		}

		public static void UserRegisterUsername(UserRegisterUsernameSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.register_username", json, callback);
		}

		public static void UserReplaceDeviceId(UserReplaceDeviceIdSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.replace_device_id", json, callback);
		}

		/// <summary>
		/// UserMe takes no send data from the caller. It builds an empty UserMeSendData and wraps
		/// it, so the body is whatever a fresh UserMeSendData writes plus the "dr" revision record.
		/// </summary>
		public static void UserMe(RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(new DataRevisionInjecter(new UserMeSendData()));
			RequestManager.Instance.Request(RequestType.POST, "user.me", json, callback);
		}

		public static void UserFacebookConnect(UserConnectFacebookSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.connect_facebook", json, callback);
		}

		public static void UserConnectGameCenter(UserConnectGameCenterSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.connect_gamecenter", json, callback);
		}

		public static void UserConnectGooglePlay(UserConnectGooglePlaySendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.connect_googleplay", json, callback);
		}

		/// <summary>
		/// UserSync and UserPrefetch both attach the revision record. The removed Friend and
		/// Showcase getters point callers to User.Prefetch.
		/// </summary>
		public static void UserSync(UserSyncSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(new DataRevisionInjecter(sendData));
			RequestManager.Instance.Request(RequestType.POST, "user.sync", json, callback);
		}

		public static void UserPrefetch(UserPrefetchSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(new DataRevisionInjecter(sendData));
			RequestManager.Instance.Request(RequestType.POST, "user.prefetch", json, callback);
		}

		/// <summary>
		/// Restore sends its data unwrapped, so the server gets no "dr" record with it.
		/// </summary>
		public static void UserRestore(UserRestoreSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.restore", json, callback);
		}

		[Obsolete("Not used anymore")]
		public static void UserAddStat(UserAddStatSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.add_stat", json, callback);
		}

		public static void UserLikeUser(UserLikeUserSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "user.like_user", json, callback);
		}

		#endregion User

		#region Collection

		[Obsolete("Not used anymore")]
		public static void CollectionLaunch(CollectionLaunchSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "collection.launch", json, callback);
		}

		[Obsolete("Not used anymore")]
		public static void CollectionCollect(CollectionCollectSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "collection.collect", json, callback);
		}
	
		#endregion Collection

		#region Items

		/// <summary>
		/// ItemRecycle sends its data unwrapped, while ItemUpgrade below wraps it and so also sends
		/// "dr".
		/// </summary>
		public static void ItemRecycle(ItemRecycleSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "item.recycle", json, callback);
		}

		public static void ItemUpgrade(ItemUpgradeSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(new DataRevisionInjecter(sendData));
			RequestManager.Instance.Request(RequestType.POST, "item.upgrade", json, callback);
		}

		#endregion Items

		#region Energy

		[Obsolete("Not used anymore")]
		public static void EnergyCollect(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "energy.collect", null, callback);
		}

		[Obsolete("Not used anymore")]
		public static void EnergyUseRefill(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "energy.use_refill", null, callback);
		}

		#endregion Energy

		#region Story

		[Obsolete("Removed", true)]
		public static void StoryCollect(StoryCollectSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "story.collect", json, callback);
		}

		#endregion Story

		#region Payment

		/// <summary>
		/// The purchase body is wrapped, so the current revision record travels with the package
		/// request.
		/// </summary>
		public static void PaymentBuyPackage(PaymentBuyPackageSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(new DataRevisionInjecter(sendData));
			RequestManager.Instance.Request(RequestType.POST, "payment.buy_package", json, callback);
		}

		/// <summary>
		/// The callback defaults to null, so a caller can report an error without handling the
		/// response. That null is forwarded to Request unchanged.
		/// </summary>
		public static void PaymentReportError(PaymentReportErrorSendData sendData, RequestResultCallback callback = null)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "payment.error", json, callback);
		}

		#endregion Payment

		#region Ad
		
		/// <summary>
		/// Polling is a POST with a serialized body and no revision record.
		/// </summary>
		public static void AdPoll(AdPollSendData sendData, RequestResultCallback callback)
		{
			string json = JsonSerializer.SerializeAsString(sendData);
			RequestManager.Instance.Request(RequestType.POST, "ad.poll", json, callback);
		}

		#endregion Ad

		#region Admin
		
		/// <summary>
		/// The endpoint name is "news.get", not an "admin." name, even though this method sits in
		/// the Admin region.
		/// </summary>
		public static void AdminNews(RequestResultCallback callback)
		{
			RequestManager.Instance.Request(RequestType.GET, "news.get", null, callback);
		}
		
		#endregion Admin

		#region SerializationHelpers
		/// <summary>
		/// Private adapter that implements IJsonSerializable, so JsonSerializer can write any
		/// send-data object and the revision record as one JSON object. The send-data types do not
		/// need their own revision field.
		/// </summary>
		private class DataRevisionInjecter : IJsonSerializable
		{
			// sendData record
			private IJsonSerializable sendData;

			// Data revision record
			private DataRevisionSendData revisions;

			/// <summary>
			/// When DatabaseManager.Instance evaluates false, a new DataRevisionSendData is used
			/// instead. The "dr" key is written in both cases.
			/// </summary>
			public DataRevisionInjecter(IJsonSerializable sendData)
			{
				this.sendData = sendData;
				this.revisions = DatabaseManager.Instance ? DatabaseManager.Instance.CreateSendDataObject() : new DataRevisionSendData();
			}

			/// <summary>
			/// Both writes go to the same serializer, so the send-data fields and "dr" end up at
			/// the same level of one object rather than nested.
			/// </summary>
			public void Serialize(IJsonSerializer serializer)
			{
				// Write send data
				sendData.Serialize(serializer);

				// Write data revision record overriding the one possibly in send data
				serializer.WriteObject("dr", revisions);
			}

			/// <summary>
			/// The wrapper is only for outgoing request bodies. Reading one back always throws
			/// NotSupportedException, so it must never be used as a deserialization target.
			/// </summary>
			public void Deserialize(SerializedObject jsonObject)
			{
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}
