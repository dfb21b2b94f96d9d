/*
 * One list entry serves three modes: a world toplist row, a model toplist row with a rank crown,
 * or a friend row with accept and decline actions. Each Setup method records its mode in
 * currentMode. SetStatus only acts in friend mode, and Reset chooses which listeners or panels to
 * clear from the mode. In friend mode, SetStatus sets the icon button, the request panel and the
 * background colour from the FriendStatus.
 */
using Fashionista.Cache;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;

// Friend button
// And toplist button

namespace Fashionista.GUI.Buttons
{
    /// <summary>
    /// Serialized references used only in friend mode, including the background colour for each
    /// friend status.
    /// </summary>
    [System.Serializable]
    public class FriendObjects
    {
        public GameObject RequestGameObject;
        public Text TextField;
        public Button DeclineButton;
        public Text DeclineButtonText;
        public Button AcceptButton;
        public Text AcceptButtonText;
        public Color Requested;
        public Color Friend;
        public Color Pending;
        public Color None;
        public GUIToplistInfo friendInfo;
        public FriendIconButton IconButton;
    }

    public class FriendButton : MonoBehaviour, IScrollViewTemplate, Fashionista.Helpers.IResetable
    {
        enum ButtonModes
        {
            None,
            ToplistWorld,
            ToplistModel,
            Friend,
        }
        ButtonModes currentMode;

        [SerializeField]
        FriendObjects friendObjects;
        [SerializeField]
        ModelAvatar modelAvatar;
        [SerializeField]
        Image backgroundImage;
        [SerializeField]
        ToplistDirection toplistDirection;
        [SerializeField]
        GUIToplistInfo worldInfo;
        [SerializeField]
        GUIToplistInfo toplistInfo;

        public Image BackgroundImage
        {
            get { return backgroundImage; }
        }

        public User AssignedFriend { get; private set; }
        public FriendStatus Status { get; private set; }
        
        public int SortId { get; set; }

        public ToplistDirection GetTopListDirection
        {
            get { return toplistDirection; }
        }

        public bool IsFriendButton
        {
            get
            {
                // True whenever the friend-mode references object is present.
                return !(friendObjects == null);
            }
        }

        public void SetupPlayer(User user, UnityAction callback, bool immediate = true)
        {
            currentMode = ButtonModes.ToplistWorld;

            AssignedFriend = user;
            ActiveGameObjectManager.Instance.SetActive(worldInfo.gameObject, true);
            // immediate chooses between SetUserInfoImmediate and SetUserInfo for the world info
            // panel.
            if (immediate)
            {
                worldInfo.SetUserInfoImmediate(user);
            }
            else
            {
                worldInfo.SetUserInfo(user, true);
            }

            modelAvatar.SetupForProfile(user, callback, false, false);

            Status = FriendStatus.None;
        }

        public void SetupModel(TopListEntryInfo entryInfo, UnityAction onModelClicked, bool stylista)
        {
            currentMode = ButtonModes.ToplistModel;

            AssignedFriend = entryInfo.User;
            ActiveGameObjectManager.Instance.SetActive(toplistInfo.gameObject, true);
            toplistInfo.SetUserInfo(entryInfo, stylista);

            modelAvatar.SetupForProfile(entryInfo.User, onModelClicked, false, false);

            // Ranks 1 to 3 get their own crown, and any other rank passes 0.
            if (entryInfo.Rank < 4)
            {
                modelAvatar.SetCrown(entryInfo.Rank);
            }
            else
                modelAvatar.SetCrown(0);

            Status = FriendStatus.None;
        }

        public void SetupFriend(User user, FriendStatus status, UnityAction onModelClicked)
        {
            // The mode is set before the null checks, so a failed setup still leaves the entry in
            // friend mode.
            currentMode = ButtonModes.Friend;

            if (user == null)
                return;

            if (friendObjects == null)
            {
                Debug.LogError("[FriendButton:SetupFriend] FriendButton is missing friendcomponents, name: " + base.name);
                return;
            }

            friendObjects.IconButton.SetupFriend(user, status);
            friendObjects.friendInfo.SetUserInfoImmediate(user);

            friendObjects.TextField.text = ScriptLocalization.GUIGenericText.gui_t_acceptFriend;
            friendObjects.AcceptButtonText.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_yes;
            friendObjects.DeclineButtonText.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_no;

            // The add and remove calls report the resulting status back through SetStatus, which
            // updates this row.
            friendObjects.AcceptButton.onClick.AddListener(
                () =>
                {
                    FriendHelper.AddFriend(user, SetStatus);
                }
            );

            friendObjects.DeclineButton.onClick.AddListener(
                () =>
                {
                    FriendHelper.RemoveFriend(user, SetStatus);
                }
            );

            modelAvatar.SetupForProfile(user, onModelClicked, false, false);

            SetStatus(status);
        }

        public void SetStatus(FriendStatus status)
        {
            // Unity's overloaded equality treats a destroyed object as null, so a status callback
            // that arrives after the row is destroyed returns here.
            if (this == null)
            {
                return;
            }

            if (currentMode != ButtonModes.Friend)
                return;

            // Self and Requested hide the status icon button. For Requested, the accept and
            // decline panel is shown below instead.
            if (status != FriendStatus.Self && status != FriendStatus.Requested)
            {
                ActiveGameObjectManager.Instance.SetActive(friendObjects.IconButton.Button.gameObject, true);
                friendObjects.IconButton.SetStatus(status);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(friendObjects.IconButton.Button.gameObject, false);
            }

            Status = status;
            // The request panel is hidden first and turned on again only in the Requested case.
            ActiveGameObjectManager.Instance.SetActive(friendObjects.RequestGameObject, false);
            switch (Status)
            {
                case FriendStatus.Friend:
                    backgroundImage.color = friendObjects.Friend;
                    break;
                case FriendStatus.Requested:
                    ActiveGameObjectManager.Instance.SetActive(friendObjects.RequestGameObject, true);
                    backgroundImage.color = friendObjects.Requested;
                    break;
                case FriendStatus.Pending:
                    backgroundImage.color = friendObjects.Pending;
                    break;
                case FriendStatus.None:
                    backgroundImage.color = friendObjects.None;
                    break;
                // Self has no colour case, so the previous background colour stays.
                default:
                    break;
            }
        }

        public void Reset()
        {
            // An entry that was never set up has nothing to clear.
            if (currentMode == ButtonModes.None)
                return;

            // Only friend mode adds listeners, and the toplist modes only need their info panels
            // hidden.
            if(currentMode == ButtonModes.Friend)
            {
                friendObjects.AcceptButton.onClick.RemoveAllListeners();
                friendObjects.DeclineButton.onClick.RemoveAllListeners();
            }
            else
            {
                if (worldInfo)
                {
                    ActiveGameObjectManager.Instance.SetActive(worldInfo.gameObject, false);
                }
                if (toplistInfo)
                {
                    ActiveGameObjectManager.Instance.SetActive(toplistInfo.gameObject, false);
                }
            }

            modelAvatar.Clear();
        }
        #region Foundation.GUI.IResetable Implementation

        string Fashionista.Helpers.IResetable.Name
        {
            get { return gameObject.name; }
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }
        #endregion

        #region IScrollViewTemplate Implementation

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }
        #endregion
    }
}
