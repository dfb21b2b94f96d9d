/*
 * Shows one friend-related icon for a user and turns a tap into a friend action. SetupFriend
 * stores the user, rewires the click and calls SetStatus, which shows the icon that matches the
 * status. A tap runs FriendIconCallback. Based on the stored Status, it either withdraws a pending
 * request at once or opens a yes prompt through CreateConfirmDialog. SetStatus is also passed to
 * FriendHelper with each add or remove request.
 */
using Fashionista.Game;
using Fashionista.GUI.Popups;
using Fashionista.Users;
using UnityEngine;

namespace Fashionista.GUI.Buttons
{
    public class FriendIconButton : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.UI.Button button;
        [SerializeField]
        GameObject friendGameObject;
        [SerializeField]
        GameObject addIconGameObject;
        [SerializeField]
        GameObject acceptIconGameObject;
        [SerializeField]
        GameObject pendingIconGameObject;

        /// <summary>
        /// The click listener reads this at the moment of the tap, not at setup time.
        /// </summary>
        public Users.User AssignedFriend { get; private set; }
        /// <summary>
        /// The last status given to SetStatus; FriendIconCallback chooses its action from it.
        /// </summary>
        public FriendStatus Status { get; private set; }
        public UnityEngine.UI.Button Button { get { return button; } }

        public virtual void Reset()
        {
            AssignedFriend = null;
        }

        public void SetupFriend(Users.User friend, FriendStatus status)
        {
            AssignedFriend = friend;

            // Clearing first keeps a reused button from firing earlier listeners on a single tap.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(()=> { FriendIconCallback(AssignedFriend); });

            SetStatus(status);
        }

        public void SetStatus(FriendStatus status)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null. A
            // call that arrives after destruction, such as a FriendHelper callback, therefore
            // returns before touching child objects.
            if (this == null)
            {
                return;
            }
            // All four icons are hidden first so that at most one is visible afterwards; an
            // unlisted status leaves all of them hidden.
            ActiveGameObjectManager.Instance.SetActive(friendGameObject, false);
            ActiveGameObjectManager.Instance.SetActive(acceptIconGameObject, false);
            ActiveGameObjectManager.Instance.SetActive(pendingIconGameObject, false);
            ActiveGameObjectManager.Instance.SetActive(addIconGameObject, false);

            Status = status;

            switch (status)
            {
                case FriendStatus.Friend:
                    ActiveGameObjectManager.Instance.SetActive(friendGameObject, true);
                break;

                case FriendStatus.Requested:
                    ActiveGameObjectManager.Instance.SetActive(acceptIconGameObject, true);
                    break;

                case FriendStatus.Pending:
                    ActiveGameObjectManager.Instance.SetActive(pendingIconGameObject, true);
                    break;

                case FriendStatus.None:
                    ActiveGameObjectManager.Instance.SetActive(addIconGameObject, true);
                    break;

                default:
                break;
            }
        }

        void FriendIconCallback(User friend)
        {
            string title = string.Empty;
            string desc = string.Empty;
            switch (Status)
            {
                // An incoming request: yes accepts it through AddFriend, and tapping the prompt
                // background declines it through RemoveFriend.
                case FriendStatus.Requested:
                    title = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsAccept_title;
                    desc = string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsAccept_desc, friend.Stats.Name);
                    CreateConfirmDialog(title, desc, () => { Users.FriendHelper.AddFriend(friend, SetStatus); }, () => { Users.FriendHelper.RemoveFriend(friend, SetStatus); });
                    break;

                // A request already sent is withdrawn straight away, with no prompt.
                case FriendStatus.Pending:
                    Users.FriendHelper.RemoveFriend(friend, SetStatus);
                    break;

                case FriendStatus.Friend:
                    title = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsRemove_title;
                    desc = string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsRemove_desc, friend.Stats.Name);
                    // add is false here, so removing a friend never runs into the friend cap
                    // check.
                    CreateConfirmDialog(title, desc, () => { Users.FriendHelper.RemoveFriend(friend, SetStatus); }, null, false);
                    break;

                case FriendStatus.None:
                    title = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsRequest_title;
                    desc = string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsRequest_desc, friend.Stats.Name);
                    // Sending a request goes through the cap check in CreateConfirmDialog.
                    CreateConfirmDialog(title, desc, () => { Users.FriendHelper.AddFriend(friend, SetStatus); }, null);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds either a friend-cap notice or a yes prompt carrying mainText; each callback is
        /// attached only when it is non-null.
        /// </summary>
        void CreateConfirmDialog(string titel, string mainText, UnityEngine.Events.UnityAction yesCallback, UnityEngine.Events.UnityAction noCallback, bool add = true)
        {
            // The flag is true while the friend count is below 100, and the cap notice appears
            // only for add requests when the flag is false. With 99 friends the prompt opens; with
            // 100 the notice is shown instead.
            bool limitReached = Cache.FriendCache.NumFriends < 100;
           
            if (add && !limitReached)
            {
                // The notice gets only an OK label and no listener here, so no friend request is
                // sent from it.
                PromptPopup prompt = PopupManager.Instance.CreatePopup(PopupType.Prompt) as PromptPopup;
                prompt.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_friendsCap_desc;
                prompt.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_ok;

            }
            else
            {
                PromptPopup prompt = PromptPopup.Create(mainText);
                prompt.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_yes;
                if (noCallback != null)
                {
                    // The background tap carries the no action, which is used to decline an
                    // incoming request.
                    prompt.BackgroundButton.onClick.AddListener(noCallback);
                }

                if (yesCallback != null)
                {
                    prompt.Button1.onClick.AddListener(yesCallback);
                }
            }
        }
    }
}
