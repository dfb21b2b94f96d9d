namespace Fashionista.GUI.Widgets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Backend.Requests;
    using Cache;
    using Events;
    using Fashionista.Game;
    using Fashionista.Helpers;
    using Fashionista.Onboarding;
    using Fashionista.Users;
    using Foundation.Events;
    using Foundation.GUI;
    using GUI.Helpers;
    using I2.Loc;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Lists friends, recommended users or search results in one scroll view. The view is moved and
    /// resized to make room for the search field when that field is shown.
    /// </summary>
    public class GUIFriendsWidget : GUIWidgetBase
    {
        #region fields

        /// <summary>
        /// Holds a reference to the profile button container.
        /// </summary>
        [SerializeField]
        protected RectTransform ScrollContent;

        /// <summary>
        /// Holds a reference to the profile scroll rect.
        /// </summary>
        [SerializeField]
        protected ScrollRect ScrollRect;

        /// <summary>
        /// Holds a reference to the container of friends.
        /// </summary>
        [SerializeField]
        protected ModelScrollView ModelScrollView;

        /// <summary>
        /// Holds a reference to the cache templateinfo.
        /// </summary>
        [SerializeField]
        protected LayoutElement ButtonLayout;

        /// <summary>
        /// Holds a reference to the text relaying what state the scroll view us in.
        /// </summary>
        [SerializeField]
        protected Text stateInfoText;

        /// <summary>
        /// Holds a reference to the input field for searching friends.
        /// </summary>
        public InputField SearchField;

        #endregion fields

        /// <summary>
        /// A callback required by the model asset.
        /// </summary>
        protected Action<User> profileCallback;

        private RectTransform searchFieldRectTransform;

        private RectTransform scrollRectTransform;

        private Vector2 scrollPosition;

        private float originalYPosition;

        private float originalHeight;

        /// <summary>
        /// Gets the current state of the widget.
        /// </summary>
        public FriendsWidgetState CurrentState { get; private set; }

        /// <summary>
        /// Initialize members, setup the search field and the friend list.
        /// </summary>
        /// <param name="callback">The callback to be called when opening a profile</param>
        /// <param name="previousState">The previous state this widget was in</param>
        public virtual void SetupWidget(Action<User> callback, FriendsWidgetState previousState)
        {
            // Calling this more than once adds another onEndEdit listener. The original position
            // and height are captured before any state change, because RecommendedFriends shrinks
            // them.
            this.SearchField.onEndEdit.AddListener(this.UserSearch);
            this.profileCallback = callback;
            this.ModelScrollView.FriendCountChange = this.UpdateStateInfoText;

            this.searchFieldRectTransform = this.SearchField.transform.parent as RectTransform;
            this.scrollRectTransform = this.ScrollRect.transform as RectTransform;
            this.scrollPosition = this.scrollRectTransform.anchoredPosition;
            this.originalYPosition = this.scrollPosition.y;
            this.originalHeight = this.scrollRectTransform.sizeDelta.y;

            ScrollViewSettings settings = new ScrollViewSettings(this.ScrollContent, this.scrollRectTransform, new Vector2(this.scrollRectTransform.rect.width, this.ButtonLayout.preferredHeight), new Vector2(0f, 0f), 0);
            this.ModelScrollView.SetupScrollViewHandling(this.ScrollRect, settings);

            // If previousState equals CurrentState, the early return in SetWidgetState leaves the
            // list unfilled.
            this.SetWidgetState(previousState);
            // Trigger for the onboarding event system.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, this.WidgetName));
        }

        private void SetSearchListActive(bool active)
        {
            if (active)
            {
                this.SearchField.text = string.Empty;
            }

            ActiveGameObjectManager.Instance.SetActive(this.SearchField.transform.parent.gameObject, active);
        }

        private bool IsSearchFieldActive()
        {
            return this.SearchField.transform.parent.gameObject.activeSelf;
        }

        /// <summary>
        /// Change the widget state to one of the available ones. If the desired state is the same as the previous one, do nothing.
        /// </summary>
        /// <param name="state">The next <see cref="FriendsWidgetState"/></param>
        public void SetWidgetState(FriendsWidgetState state)
        {
            if (FriendHelper.IsBusy())
            {
                // While FriendHelper is busy the change is deferred. The retry goes through the
                // same checks and can defer again.
                FriendHelper.WaitForCallbacks(() => this.SetWidgetState(state));
                return;
            }

            // Requesting the same state does nothing. A second search therefore keeps the old
            // results until the new reply replaces them.
            if (state == this.CurrentState)
            {
                return;
            }

            this.CurrentState = state;

            switch (state)
            {
                case FriendsWidgetState.AllFriends:
                    this.SetSearchListActive(false);
                    this.ModelScrollView.Setup(FriendCache.Friends().ToArray(), this.profileCallback);
                    // AllFriends restores the position and height captured in SetupWidget.
                    this.scrollPosition.y = this.originalYPosition;
                    this.scrollRectTransform.anchoredPosition = this.scrollPosition;
                    this.scrollRectTransform.sizeDelta = new Vector2(this.scrollRectTransform.rect.size.x, this.originalHeight);
                    break;
                case FriendsWidgetState.RecommendedFriends:
                    this.SetSearchListActive(true);
                    this.ModelScrollView.Setup(FriendCache.Recommended(), this.profileCallback);
                    // The scroll view is moved to the search field's lower edge and shrunk by the
                    // field's height. For example, a height of 1200 with a 100-high field gives
                    // 1100.
                    this.scrollPosition.y = this.searchFieldRectTransform.offsetMin.y;
                    this.scrollRectTransform.sizeDelta = new Vector2(this.scrollRectTransform.rect.size.x, this.originalHeight - this.searchFieldRectTransform.rect.size.y);
                    this.scrollRectTransform.anchoredPosition = this.scrollPosition;
                    break;
                case FriendsWidgetState.SearchedFriends:
                    // Only the list is cleared, so the layout stays as the previous state left it.
                    this.ModelScrollView.Clear();
                    break;
                default:
                    break;
            }
        }

        private void UserSearch(string name)
        {
            this.SetWidgetState(FriendsWidgetState.SearchedFriends);

            Debug.LogFormat("[GUIFriendsWidget:UserSearch] Searching for players named {0}", name);

            RequestBuilder.FriendsSearch(new FriendSearchUserSendData(name), this.HandleFriendsSearch);
        }

        private void HandleFriendsSearch(RequestResult result)
        {
            // "this == null" uses Unity's overloaded comparison, which is true once the widget is
            // destroyed, so a late reply is dropped. A reply arriving after leaving the search
            // state is dropped too.
            if (result.Error != RequestError.None || this == null)
            {
                return;
            }

            if (this.CurrentState != FriendsWidgetState.SearchedFriends)
            {
                return;
            }

            FriendSearchUserResultData searchResult;
            BackendError error = RequestParser.FriendsSearch(result.Json, out searchResult);

            if (error != BackendError.None)
            {
                Debug.LogError("Backend error " + error);
                return;
            }

            // Leave the local player out of the search result.
            List<User> sanatizedUserList = new List<User>();
            BasicUserData cachedData;
            int id = UserManager.LocalPlayer.ID;
            for (int i = 0; i < searchResult.BasicUsers.Length; i++)
            {
                cachedData = searchResult.BasicUsers[i];

                // The local player is removed by ID, and the server's ordering of the remaining
                // users is kept.
                if (cachedData.UserData.id != id)
                {
                    sanatizedUserList.Add(new User(cachedData.UserData, cachedData.LookSlot));
                }
            }

            // Fill up the containers with new buttons aligned according to the search result ordering.
            this.ModelScrollView.Setup(sanatizedUserList, this.profileCallback);
        }

        private void UpdateStateInfoText(int userCount)
        {
            string infoText;

            // Only an empty AllFriends list shows the info text; every other state clears it.
            switch (this.CurrentState)
            {
                case FriendsWidgetState.None:
                case FriendsWidgetState.RecommendedFriends:
                case FriendsWidgetState.SearchedFriends:
                default:
                    infoText = string.Empty;
                    break;
                case FriendsWidgetState.AllFriends:
                    infoText = (userCount == 0) ? ScriptLocalization.GUIGenericText.gui_t_friendsList : string.Empty;
                    break;
            }

            this.stateInfoText.text = infoText;
        }

        public override void Shutdown()
        {
            this.ModelScrollView.Reset();

            // Trigger for the onboarding event system.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, this.WidgetName));

            base.Shutdown();
        }
    }
}
