/*
 * Tracks friend add and remove requests sent to the backend, updates FriendCache from the replies
 * and reports each user's new FriendStatus through a per-request callback. AddFriend and
 * RemoveFriend record a FriendData entry under a fresh request id and then send the request. The
 * matching reply handler removes that entry, parses the reply and calls CheckComplete. While any
 * entry is outstanding IsBusy is true; when the list empties, the actions gathered by
 * WaitForCallbacks run once and the shared popup, list and callback are reset. CreateFriendPopup
 * picks a confirmation dialog from the cached status and routes its buttons to the request
 * methods.
 */
using UnityEngine;
using System;
using Backend.Requests;
using Fashionista.Helpers;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Cache;
using Backend.Users;
using System.Collections.Generic;
using I2.Loc;

namespace Fashionista.Users {

    /// <summary>
    /// Contains helper functions and data for adding and removing friends
    /// </summary>
    public class FriendHelper
    {
        
		/// <summary>
		/// One in-flight request: the user it targets, the action told of the resulting status, and
		/// the id that ties the server reply back to this entry.
		/// </summary>
		internal class FriendData{
			public Action<FriendStatus> StatusCallback;
			public User User;
			public uint RequestId;
            public FriendData() { }
			public FriendData(User user, Action<FriendStatus> statusCallback, uint requestId){
				StatusCallback = statusCallback;
                this.User = user;
				RequestId = requestId;
			}
		};

		/// <summary>
		/// Shared by every request in a batch; ForceReset removes it through PopupManager.
		/// </summary>
		private static BasicPopup loadingPopup;
		/// <summary>
		/// Accumulated by WaitForCallbacks and invoked by CheckComplete once no requests remain,
		/// then cleared so it fires only once per batch.
		/// </summary>
		private static Action completeCallback;

		/// <summary>
		/// Outstanding requests, with at most one entry per user ID because AddFriend and
		/// RemoveFriend skip users already present.
		/// </summary>
		private static List<FriendData> friendData = new List<FriendData>();
		private static uint requestIdCounter = 0;
        private static BasicPopup cooldownPopup;

		private static uint RequestId
		{
			get{
				// Pre-increments, so the first id handed out is 1 and each read yields a new
				// value.
				requestIdCounter++;
				return requestIdCounter;
			}
		}

		/// <summary>
		/// Forces the reset. should be used if connection to the server is cut
		/// </summary>
		public static void ForceReset(){
			if(loadingPopup)
				PopupManager.Instance.RemovePopup(loadingPopup);

			// Once entries are dropped, replies still on their way find no FriendData and report
			// no status.
			friendData.Clear();
			completeCallback = null;
		}

		private static void CheckComplete(){
			// Runs after every reply. For example, with two requests pending the first reply
			// leaves one entry and does nothing, and the second empties the list and fires
			// completeCallback.
			if(friendData.Count == 0){
				if(completeCallback != null)
					completeCallback();
				ForceReset();
			}
		}

		/// <summary>
		//	Returns true if we are waiting for some callbacks
		/// </summary>
		/// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
		public static bool IsBusy(){
			return (friendData.Count > 0);
		}

		/// <summary>
		/// Convenience function to create a loading screen during batch operations
		/// </summary>
		/// <param name="onCompleteCallback">On complete callback.</param>
		public static void WaitForCallbacks(Action onCompleteCallback){
			// Only one loading popup is created per batch; repeated calls just add more completion
			// actions.
			if(!loadingPopup)
				loadingPopup = LoadingPopup.Create();

			// Completion fires only from CheckComplete inside a reply handler, so calling this
			// with nothing in flight waits for the next batch to finish.
			completeCallback += onCompleteCallback;
		}

		#region Remove friends
		public static void RemoveFriend(User user, Action<FriendStatus> statusCallback){
			// Ignored while any add or remove for the same user is pending, so a second tap
			// neither sends a duplicate nor replaces the first callback.
			if(friendData.Exists( x => x.User.ID == user.ID ))
				return;

			var requestId = RequestId;
			// The entry is stored before sending so the reply handler can find it by requestId.
			friendData.Add(new FriendData(user, statusCallback, requestId));
			RequestBuilder.FriendsRemove(
				new FriendRequestSendData(user.ID), (RequestResult x) => { RemoveFriendCallback(x, requestId); });		
		}	
		#endregion
		
		#region Add Friends
		public static void AddFriend(User user, Action<FriendStatus> statusCallback){
			
			if(friendData.Exists( x => x.User.ID == user.ID ))
				return;
			
			var requestId = RequestId;
			friendData.Add(new FriendData(user, statusCallback, requestId));
			RequestBuilder.FriendsAdd(
				new FriendRequestSendData(user.ID), (RequestResult x) => { FriendRequestCallback(x, requestId); });
		}

		private static void CreateSuccessPopup(FriendStatus status){
			var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
			popup.MainText.text = LocalizationUtility.NonLocalizedText("Request Sent");
		}

		public static void CreateFriendPopup(User user, bool fromShowcase)
		{
			if (user == null)
			{
				return;
			}

			FriendStatus userStatus;
			FriendCache.TryGetFriendStatus(user.ID, out userStatus);

			// From the showcase only users with status None get a dialog; any existing relation
			// returns silently.
			if(userStatus != FriendStatus.None && fromShowcase)
				return;

			string title = string.Empty;
			string text = string.Empty;
			UnityEngine.Events.UnityAction yesCallback;
			UnityEngine.Events.UnityAction noCallback;
            bool showCapCheck = true;
			switch(userStatus)
			{
			// Requested means the other user asked first, so yes accepts via AddFriend and no
			// declines via RemoveFriend.
			case FriendStatus.Requested:
				title = ScriptLocalization.GUIGenericText.gui_t_friendsAccept_title;
				text = string.Format(ScriptLocalization.GUIGenericText.gui_t_friendsAccept_desc, user.Stats.Name);
				yesCallback = () => {AddFriend(user, CreateSuccessPopup);};
				noCallback = () => {RemoveFriend(user, CreateSuccessPopup);};
				break;
			case FriendStatus.Pending:
			// Pending or Friend offer only removal, which cannot raise the friend count, so the
			// cap check is turned off.
			case FriendStatus.Friend:
				title = ScriptLocalization.GUIGenericText.gui_t_friendsRemove_title;
				text = string.Format(ScriptLocalization.GUIGenericText.gui_t_friendsRemove_desc, user.Stats.Name);
				yesCallback = () => {RemoveFriend(user, CreateSuccessPopup);};
				noCallback = null;
                showCapCheck = false;
				break;
			case FriendStatus.None:
				title = ScriptLocalization.GUIGenericText.gui_t_friendsRequest_title;
				text = string.Format(ScriptLocalization.GUIGenericText.gui_t_friendsRequest_desc, user.Stats.Name);
				yesCallback = () => {AddFriend(user, CreateSuccessPopup);};
				noCallback = null;
				break;
			// Any other status shows nothing.
			default:
				return;
			}

            CreateConfirmDialog(title, text, yesCallback, noCallback, user, showCapCheck);	
		}

		public static void CreateConfirmDialog(string titel, string mainText, UnityEngine.Events.UnityAction yesCallback, UnityEngine.Events.UnityAction noCallback, User user, bool add = true)
		{
            // The cap is 100 cached friends. With 99 the dialog opens; with 100, and add true, a
            // cap notice replaces it.
            bool canAddFriend = FriendCache.NumFriends < 100;
		    if(add && !canAddFriend)
            {
                var capPopup = PopupManager.Instance.CreatePopup(PopupType.Prompt) as PromptPopup;
                capPopup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_friendsCap_desc;
                capPopup.Button1Text.text = ScriptLocalization.GUI___Buttons.gui_b_ok;
            }
            else
            {
                // PromptPopup.Create attaches the yes and no actions; only the first button's
                // label is set here.
                var popup = PromptPopup.Create(mainText, yesCallback, noCallback, user);
                popup.Button1Text.text = ScriptLocalization.GUI___Popups.gui_p_yes;
            }
		}
		#endregion

		private static void FriendRequestCallback(RequestResult result, uint requestId)
		{
			// The entry is removed before any error check, so every exit path still shrinks the
			// list and lets CheckComplete finish the batch.
			var dataIndex = friendData.FindIndex(x => x.RequestId == requestId);
			FriendData data = null;
			if(dataIndex != -1){
				data = friendData[dataIndex];
				friendData.RemoveAt(dataIndex);
			}		

			// On a transport failure no status callback is invoked for this user.
			if (result.Error != RequestError.None)
			{
				CheckComplete();
				return;
			}
			
			FriendRequestResultData resultData;
			BackendError error = RequestParser.FriendsAdd(result.Json, out resultData);
			if (error != BackendError.None)
			{
				Debug.LogFormat("[GUIFriendsWidget:FriendRequestCallback] Root error {0}", error);
				CheckComplete();
				return;
			}
			
			// A reply can hold results for several users; only the one matching the tracked user
			// triggers its status callback.
			for (int fieldIndex = 0; fieldIndex < resultData.Requests.Length; fieldIndex++)
			{
				var field = resultData.Requests[fieldIndex];
				if (field.Error != BackendError.None)
				{
					var notificationText = string.Empty;
                    // Cap and cooldown errors get a user-facing text; other errors are only
                    // logged.
                    switch(field.Error) 
                    {
                    case BackendError.TooManyFriends:
                            notificationText = ScriptLocalization.GUIGenericText.gui_t_friendsCap_desc;
						break;
                    case BackendError.SourceTooManyFriends:
                            notificationText = ScriptLocalization.GUIGenericText.gui_t_friendsCap_desc;
						break;
                    case BackendError.InCooldown:
                            notificationText = ScriptLocalization.GUI___Notifications.gui_n_friendsTimer;
						break;
					case BackendError.AlreadyFriend:
					case BackendError.FriendRequestCancelled:
					default: 
						break;
					}

					//popup a cooldown notification
					if(!string.IsNullOrEmpty(notificationText)
						&& cooldownPopup == null)
                    {
						// A new alert is created only while cooldownPopup compares equal to null,
						// so several failing results in one reply show a single notice.
						cooldownPopup = PopupManager.Instance.CreatePopup(PopupType.Alert);
						cooldownPopup.MainText.text = notificationText;
					}
                    
					Debug.LogFormat("[GUIFriendsWidget:FriendRequestCallback] UserId: {0} , Error: {1}", field.UserId, field.Error);
				}
				else
				{
					FriendStatus status;
					FriendCache.TryGetFriendStatus(field.UserId, out status);
					// If the cache says this user had requested us, sending a request accepts it
					// and the status becomes Friend. Otherwise the user is added to the cache as
					// an outgoing request and reported as Pending.
					if(status == FriendStatus.Requested){
                        FriendCache.AcceptFriend(field.UserId);
                        if(data != null && data.User.ID == field.UserId)
							data.StatusCallback(FriendStatus.Friend);
					}else{
						if(data != null && data.User.ID == field.UserId){
							FriendCache.AddFriend(data.User);
							data.StatusCallback(FriendStatus.Pending);
						}

                    }
                    
					Debug.LogFormat("[GUIFriendsWidget:FriendRequestCallback] Error {0}", field.Error);
				}
			}
            
			CheckComplete();
		}

        private static void RemoveFriendCallback(RequestResult result, uint requestId)
        {
			
			// Same bookkeeping as FriendRequestCallback: the entry is removed first so
			// CheckComplete still completes the batch on failure.
			var dataIndex = friendData.FindIndex(x => x.RequestId == requestId);
			FriendData data = null;
			if(dataIndex != -1){
				data = friendData[dataIndex];
				friendData.RemoveAt(dataIndex);
			}
            
            if (result.Error != RequestError.None)
            {
                CheckComplete();
                return;
            }
			
            FriendRequestResultData resultData;
            BackendError error = RequestParser.FriendsRemove(result.Json, out resultData);
            if (error != BackendError.None)
            {
                Debug.LogFormat("[GUIFriendsWidget:RemoveFriendCallback] Root error {0}", error);
                CheckComplete();
                return;
            }
            
            for (int fieldIndex = 0; fieldIndex < resultData.Requests.Length; fieldIndex++)
            {
                var field = resultData.Requests[fieldIndex];
                if (field.Error == BackendError.None)
                {
                    // On success the user is cleared from FriendCache and None is reported to the
                    // tracked caller.
                    FriendCache.RemoveFriend(field.UserId);
					if(data != null && data.User.ID == field.UserId)
						data.StatusCallback(FriendStatus.None);
						
                    Debug.LogFormat("[GUIFriendsWidget:RemoveFriendCallback] {0} successful", field.UserId);
                }
                else
                {
                    Debug.LogFormat("[GUIFriendsWidget:RemoveFriendCallback] Error {0}", field.Error);
                }
            }
			
			CheckComplete();
        }
    }
}
