/*
 * Caches the local player's friends and recommended users, persisted under CACHE_FRIENDS in the
 * cached-data file. When server data arrives, OnDataReceived first compares the incoming friends
 * with the cached ones to set alert data, raise a FriendsDataChange event and show popups. It then
 * rebuilds both lists, with friends sorted by FriendComparer and the local player dropped from the
 * recommended users. The comparison is skipped for the first response after Reset. Local edits
 * through AddFriend, AcceptFriend and RemoveFriend update the lists and invoke the one callback
 * from SetDataChangedCallback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

using Fashionista.Collections;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Users;
using FashionistaEvent = Fashionista.Events.FriendsDataChange;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Foundation.Events;

namespace Fashionista.Cache
{
	public static class FriendCache
	{
		public class Data : IJsonSerializable
		{
			/// <summary>
			/// Kept sorted by FriendComparer after each rebuild, add and accept; removal leaves the
			/// order intact.
			/// </summary>
			public List<Friend>	FriendList;
			public List<User>	RecommendedFriends;

			public Data()
			{
				FriendList = new List<Friend>(100);
				RecommendedFriends = new List<User>(50);
			}

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteObject(JsonFields.PREFETCH_FRIEND_LIST, FriendList);
				serializer.WriteObject(JsonFields.PREFETCH_RECOMMENDED_FRIENDS, RecommendedFriends);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetArray(JsonFields.PREFETCH_FRIEND_LIST, ref FriendList);
				jsonObject.TrySetArray(JsonFields.PREFETCH_RECOMMENDED_FRIENDS, ref RecommendedFriends);
			}
		}

		private static System.Action onDataChanged;

		static FriendCache()
		{
			CachedData = new Data();
		}

		private static Data CachedData
		{
			get;
			set;
		}

		/// <summary>
		/// Set by Reset and cleared by the next OnDataReceived, so that one response is not
		/// compared against the cache.
		/// </summary>
		private static bool isReset = false;

		public static void Reset()
		{
			isReset = true;
			CachedData = new Data();
		}

		// === LOAD RESULT FROM CACHE ===
		public static void Load(ISaveManager save)
		{
			Data loadedData = null;
			if(save.TryLoadFromFile(FilePaths.CachedDataFilePath(), JsonFields.CACHE_FRIENDS, out loadedData))
			{
				CachedData = loadedData;
			}
		}

		public static void Save(SaveFile cacheDataFile)
		{
			cacheDataFile.AddObject(JsonFields.CACHE_FRIENDS, CachedData);
		}

		public static void SetDataChangedCallback(System.Action onDataChangedCallback)
		{
			onDataChanged = onDataChangedCallback;
		}

		public static void OnDataReceived(FriendGetFriendsResultData friendData, FriendRecommendedUserResultData recommendedFriendData)
		{
			// The comparison must run before the rebuild below, which clears the list it compares
			// against.
			if (CachedData != null && !isReset) 
			{
				OnDataChanged(friendData);
			}
			isReset = false;

			Player localPlayer = UserManager.LocalPlayer;

			BasicUserData basicUserInfo = null;

			int friendsLength = friendData.Friends.Length;
			// Each list is rebuilt only when the response has entries; an empty reply keeps the
			// cached list.
			if (friendsLength > 0)
			{
				int status;
				List<Friend> friendList = CachedData.FriendList;
				// The list is cleared and refilled in place, so ReadOnlyCollections from Friends()
				// see the new contents.
				friendList.Clear();
				for (int i = 0; i < friendsLength; ++i)
				{
					basicUserInfo = friendData.Friends[i].BasicUser;
					status = friendData.Friends[i].Status;
					friendList.Add(new Friend((FriendStatus)status, basicUserInfo.UserData, basicUserInfo.LookSlot));
				}
				friendList.Sort(FriendComparer);
			}

			int recommendedLength = recommendedFriendData.BasicUsers.Length;
			if (recommendedLength > 0)
			{
				List<User> recommendedList = CachedData.RecommendedFriends;
				recommendedList.Clear();
				for (int i = 0; i < recommendedLength; ++i)
				{
					basicUserInfo = recommendedFriendData.BasicUsers[i];
					// The local player is never kept among the recommended users.
					if (basicUserInfo.UserData.id != localPlayer.ID)
					{
						recommendedList.Add(new User(basicUserInfo.UserData, new UserLookSlot[] { basicUserInfo.LookSlot }));
					}
				}
			}
		}

		/// <summary>
		/// Returns early when both cached lists are empty. A change is flagged when the response
		/// has more friends than the cache, or when an entry is new or has a different status.
		/// Example: the cache holds A as Requested, and the reply has A as Friend and B as
		/// Requested. Then 2 &gt; 1 flags a change, A is updated with additions = 1, and B gives
		/// requested = 1.
		/// </summary>
		private static void OnDataChanged(FriendGetFriendsResultData friendData)
		{
			if (CachedData.FriendList.Count == 0 && CachedData.RecommendedFriends.Count == 0) return;

			bool changeOccurred = friendData.Friends.Length > CachedData.FriendList.Count;
			int additions = 0;
			int requested = 0;
			Player localPlayer = UserManager.LocalPlayer;
			BasicUserData user = null;
			FriendStatus dataStatus = FriendStatus.None;
			Friend cacheFriend = null;

			string friendName = null;

			for (int i = 0; i < friendData.Friends.Length; ++i) 
			{
				user = friendData.Friends[i].BasicUser;
				dataStatus = (FriendStatus)friendData.Friends[i].Status;

				// search for friend in cache
				cacheFriend = CachedData.FriendList.Find(x => x.ID == user.UserData.id);
				
				// Friends already cached with the same status are skipped. A changed cached friend
				// takes the new status here, so the rebuild agrees with it.
				if (cacheFriend != null && dataStatus == cacheFriend.Status)
				{
					continue;
				}
				else
				{
					if (cacheFriend != null)
					{
						cacheFriend.SetStatus(dataStatus);
					}
				}

				// set alert data if status was changed
				friendName = user.UserData.name;

				if (dataStatus == FriendStatus.Friend)
				{
					additions++;
				}
				else if (dataStatus == FriendStatus.Requested) 
				{
					requested++;
				}
				changeOccurred = true;
			}

			// send notification to player
			if (changeOccurred)
			{
				localPlayer.AlertData.SetFriendsChanged(true);
				CreateAlertPopup(additions, requested, friendName ?? string.Empty, dataStatus);
			}
		}

		private static void CreateAlertPopup(int additions, int requested, string friendName = null, FriendStatus status = FriendStatus.None)
		{
			// The event fires before the zero check, so listeners hear of a change even when no
			// popup is shown.
			EventManager.Instance.Trigger(new FashionistaEvent());
			if ((additions + requested) == 0) { return; }

			// With exactly one change, the accepted text is used if it was an addition and the
			// request text otherwise. With more changes, each nonzero count gets its own popup;
			// the earlier example shows two popups, each with a count of 1.
			if ((additions + requested) == 1)
			{
				var message = additions > 0 ? string.Format(I2.Loc.ScriptLocalization.GUI___Notifications.gui_n_friendAccepted, friendName) : string.Format(I2.Loc.ScriptLocalization.GUI___Notifications.gui_n_friendRequest, friendName);
				var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
				popup.MainText.text = message;
			} 
			else
			{
				if (additions > 0)
				{
					BasicPopup Popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
					Popup.MainText.text = string.Format(I2.Loc.ScriptLocalization.GUI___Notifications.gui_n_multiAdditions, additions);
				}
				if (requested > 0)
				{
					BasicPopup Popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
					Popup.MainText.text = string.Format(I2.Loc.ScriptLocalization.GUI___Notifications.gui_n_multiRequests, requested);
				}
			}
		}

		public static int NumFriends
		{
			get { return CachedData.FriendList.Count; }
		}

		public static int NumRecommended
		{
			get { return CachedData.RecommendedFriends.Count; }
		}

		/// <summary>
		/// Friends always come before recommended users. Shuffling reorders each group on its own
		/// copy, so the cached order is untouched.
		/// </summary>
		public static ReadOnlyCollection<User> Users(bool shuffle)
		{
			List<User> users = new List<User>(NumFriends + NumRecommended);

			if (shuffle)
			{
				List<Friend> shuffledFriends = new List<Friend>(CachedData.FriendList);
				shuffledFriends.QuickShuffle();

				List<User> shuffledRecommended = new List<User>(CachedData.RecommendedFriends);
				shuffledRecommended.QuickShuffle();

				users.AddRange(shuffledFriends.Cast<User>());
				users.AddRange(shuffledRecommended);
			}
			else
			{
				users.AddRange(CachedData.FriendList.Cast<User>());
				users.AddRange(CachedData.RecommendedFriends);
			}

			return users.AsReadOnly();
		}

		public static ReadOnlyCollection<Friend> Friends()
		{
			return new ReadOnlyCollection<Friend>(CachedData.FriendList);
		}

		public static ReadOnlyCollection<User> Recommended()
		{
			return new ReadOnlyCollection<User>(CachedData.RecommendedFriends);
		}

		public static bool HasFriend(int userId)
		{
			// Matches an entry of any status, Pending included.
			return CachedData.FriendList.FindIndex(a => a.Stats.ID == userId) != -1;
		}

		public static bool TryGetFriendStatus(int userId, out FriendStatus status)
		{
			Player player = UserManager.LocalPlayer;
			// The local player is reported as Self before the list is searched. An unknown id
			// gives None and returns false.
			if (player != null && player.Stats.ID == userId)
			{
				status = FriendStatus.Self;
				return true;
			}

			Friend store = CachedData.FriendList.Find(a => a.Stats.ID == userId);
			status = store != null ? store.Status : FriendStatus.None;
			return (store != null);
		}

		public static void AddFriend(User user)
		{
			if (user == null)
			{
				Debug.LogError("[FriendCache:RequestFriend] Null user");
				return;
			}
			if (HasFriend(user.ID))
			{
				Debug.LogErrorFormat("[FriendCache:RequestFriend] User {0} is already friend", user.ID);
				return;
			}

			// Removing the user from the recommended list may fire the callback by itself, so one
			// add can notify twice.
			TryRemoveRecommendedFriend(user.ID);
			// A new entry starts as Pending and is re-sorted, because status is the primary sort
			// key.
			CachedData.FriendList.Add(new Friend(FriendStatus.Pending, user));
			CachedData.FriendList.Sort(FriendComparer);
			OnDataChanged();
		}

		public static void AcceptFriend(int userId)
		{
			Friend store = CachedData.FriendList.Find(a => a.Stats.ID == userId);
			if (store == null)
			{
				Debug.LogWarningFormat("[FriendCache:AcceptFriend] Failed for user {0}", userId);
				return;
			}

			store.SetStatus(FriendStatus.Friend);
			// Re-sorts because the status change moves the entry to another group.
			CachedData.FriendList.Sort(FriendComparer);
			OnDataChanged();
		}

		public static void RemoveFriend(int userId)
		{
			int index = CachedData.FriendList.FindIndex(a => a.Stats.ID == userId);
			if (index == -1)
			{
				Debug.LogWarningFormat("[FriendCache:RemoveFriend] Failed for user {0}", userId);
				return;
			}

			// RemoveAt keeps the remaining order, so no re-sort is needed.
			CachedData.FriendList.RemoveAt(index);
			OnDataChanged();
		}

		private static void TryRemoveRecommendedFriend(int userId)
		{
			int index = CachedData.RecommendedFriends.FindIndex(a => a.Stats.ID == userId);
			if (index != -1)
			{
				CachedData.RecommendedFriends.RemoveAt(index);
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

		/// <summary>
		/// Orders by the numeric FriendStatus value, then by name ignoring case; for example,
		/// "anna" sorts before "Bob" when both have the same status.
		/// </summary>
		private static int FriendComparer(Friend x, Friend y)
		{
			int diff = x.Status - y.Status;
			if (diff == 0)
			{
				diff = string.Compare(x.Data.name, y.Data.name, true);
			}
			return diff;
		}
	}
}
