/*
 * Fills a recycled scroll list with one of three kinds of rows: friends, top-list entries for
 * stylists or models, or hireable models for a showcase. Each Setup overload clears the view,
 * copies its data, records the State, installs the activate and deactivate hooks, and spawns only
 * the pooled buttons still missing. Friend and top-list rows share the FriendButton pools, while
 * showcase rows use HireModelButton pools. Activation moves a button from the inactive queue to
 * the active list, fills it from the data at an index and tags it with that index as SortId;
 * deactivation finds it by SortId and queues it again.
 */
using Fashionista.Cache;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using Foundation.GUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.GUI.Helpers
{
    public class ModelScrollView : ScrollView
    {
        List<EnlistedModel> currentModels = new List<EnlistedModel>();
        List<User> currentUsers = new List<User>();
        List<TopListEntryInfo> currentTopModels = new List<TopListEntryInfo>();
        List<FriendButton> activeFriendButtons = new List<FriendButton>();
        Queue<FriendButton> inactiveFriendButtons = new Queue<FriendButton>();
        List<HireModelButton> activeModelButtons = new List<HireModelButton>();
        Queue<HireModelButton> inactiveModelButtons = new Queue<HireModelButton>();
        /// <summary>
        /// Chooses which data list, pool, spawn method and row setup apply. Each Setup assigns it
        /// before SpawnButtons reads it.
        /// </summary>
        State currentState;
        enum State
        {
            Friend,
            ToplistStylistas,
            ToplistModels,
            Showcase
        }
        Action<User> profileCallback;
        Action<HireModelButton, EnlistedModel> selectModelCallback;
        Action<HireModelButton, User, bool> updateModelCallback;
        /// <summary>
        /// Only the user overload reports the count, and only when a non-null list is given. The
        /// private getter means only this class invokes it.
        /// </summary>
        public Action<int> FriendCountChange { private get; set; }
        /// <summary>
        /// UpdateModelButtons marks a button as selected when an entry here has the same User as
        /// the button's CurrentModel.
        /// </summary>
        public List<EnlistedModel> SelectedModels = new List<EnlistedModel>();
        public void Setup(IEnumerable<EnlistedModel> models, Action<HireModelButton, EnlistedModel> selectCallback, Action<HireModelButton, User, bool> updateCallback, Action<User> profileCallback)
        {
            Clear();
            currentModels.Clear();
            if (models != default(IEnumerable<EnlistedModel>))
                currentModels.AddRange(models);

            currentState = State.Showcase;

            UpdateScrollHandling(currentModels.Count);
            this.profileCallback = profileCallback;
            this.selectModelCallback = selectCallback;
            this.updateModelCallback = updateCallback;
            createButtonCallback = ActivateModelButton;
            destroyButtonCallback = InactiveModelButton;
            // Only the shortfall is spawned. For example, numberOfItemsToShow 8 with 3 pooled and
            // 2 active buttons spawns 3; a surplus spawns nothing.
            var amountOfButtons = numberOfItemsToShow - (inactiveModelButtons.Count + activeModelButtons.Count);

            if (amountOfButtons > 0)
                SpawnButtons(amountOfButtons);
        }

        public void Setup(IEnumerable<User> users, Action<User> callback)
        {
            Clear();

            currentUsers.Clear();
            if (users != default(IEnumerable<User>))
            {
                currentUsers.AddRange(users);
                if (FriendCountChange != default(Action<int>))
                    FriendCountChange.Invoke(currentUsers.Count);
            }
            currentState = State.Friend;

            UpdateScrollHandling(currentUsers.Count);

            profileCallback = callback;
            createButtonCallback = ActivateFriendButton;
            destroyButtonCallback = InactiveFriendButton;

            var amountOfButtons = numberOfItemsToShow - (inactiveFriendButtons.Count + activeFriendButtons.Count);

            if (amountOfButtons > 0)
                SpawnButtons(amountOfButtons);
        }

        public void Setup(IEnumerable<TopListEntryInfo> entries, bool stylistaState, Action<User> callback, RectTransform objectOffset = null)
        {
            Clear();

            currentTopModels.Clear();
            if (entries != default(IEnumerable<TopListEntryInfo>))
                currentTopModels.AddRange(entries);

            // stylistaState only picks the State, which later tells each row whether it shows a
            // stylist list.
            currentState = stylistaState ? State.ToplistStylistas : State.ToplistModels;

            UpdateScrollHandling(currentTopModels.Count, false, objectOffset);
            profileCallback = callback;
            createButtonCallback = ActivateFriendButton;
            destroyButtonCallback = InactiveFriendButton;

            var amountOfButtons = numberOfItemsToShow - (inactiveFriendButtons.Count + activeFriendButtons.Count);

            if (amountOfButtons > 0)
                SpawnButtons(amountOfButtons);
        }

        private void Awake()
        {
            // Registers InternalSetup as the base setup-complete hook, which logs an error when
            // numberOfItemsToShow is still 0.
            setupCompleteCallback = InternalSetup;
        }

        private void InternalSetup()
        {
            if(numberOfItemsToShow == 0)
            {
                Debug.LogError("[ModelScrollView:InternalSetup] SetupScrollViewHandling hasn't been run or the scrollview has been incorrectly setup");
            }
        }
        private void SpawnButtons(int numberOfItemsToShow)
        {
            // Friend and top-list rows fill the same FriendButton queue but from different
            // prefabs, via SpawnFriendButton or SpawnTopListButton.
            if(currentState == State.Showcase)
                ScrollViewHelper.SpawnItems(inactiveModelButtons, numberOfItemsToShow, GUIManager.Instance.SpawnShowcaseModelButton, InactiveContainer);
            else
            {
                Func<FriendButton> spawnMethod;
                if(currentState == State.Friend)
                    spawnMethod = GUIManager.Instance.SpawnFriendButton;
                else
                    spawnMethod = GUIManager.Instance.SpawnTopListButton;
                ScrollViewHelper.SpawnItems(inactiveFriendButtons, numberOfItemsToShow, spawnMethod, InactiveContainer);
            }
        }

        private void InactiveFriendButton(int index)
        {
            // Buttons are matched by SortId, the data index they were activated with, not by their
            // position in the active list.
            var activeIndex = activeFriendButtons.FindIndex((x) => { return x.SortId == index; });
            ScrollViewHelper.ResetAndAddToQueue(inactiveFriendButtons, activeFriendButtons, activeIndex, InactiveContainer);
        }

        private void InactiveModelButton(int index)
        {
            var activeIndex = activeModelButtons.FindIndex((x) => { return x.SortId == index; });
            ScrollViewHelper.ResetAndAddToQueue(inactiveModelButtons, activeModelButtons, activeIndex, InactiveContainer);
        }

        private void ActivateFriendButton(int index, bool lastItem)
        {
            var friendButton = ScrollViewHelper.GetAndAddToList(inactiveFriendButtons, activeFriendButtons, currentScrollView.Container);
            SetupFriendButton(index, friendButton);

            friendButton.SortId = index;

            // Sorting once, on the last item of a batch, avoids reordering after every activation.
            if (lastItem)
                SortItems();
        }

        User SetupFriendButton(int index, FriendButton button)
        {
            User user;

            // Friend rows read currentUsers and pass a friend status, using None for users that
            // are not a Friend. Top-list rows read currentTopModels and pass whether the list is
            // for stylists.
            if(currentState == State.Friend)
            {
                user = currentUsers[index];
                var friend = user as Friend;
                // The lambda captures this row's user, so a click reports the user shown at setup.
                button.SetupFriend(user , friend != null ? friend.Status : FriendStatus.None, ()=> { profileCallback.Invoke(user); });
            }
            else
            {
                var info = currentTopModels[index];
                user = info.User;
                button.SetupModel(info, ()=> { profileCallback.Invoke(user); }, currentState == State.ToplistStylistas);
            }

            return user;
        }

        private void ActivateModelButton(int index, bool lastItem)
        {
            var model = currentModels[index];

            var button = ScrollViewHelper.GetAndAddToList(inactiveModelButtons, activeModelButtons, currentScrollView.Container);

            button.SortId = index;
 
            // The closure captures both this button and its model for selectModelCallback.
            button.SetupButton(model.User, () => { selectModelCallback.Invoke(button, model); });

            if (lastItem)
                SortItems();

        }

        void SortItems()
        {
            switch (currentState)
            {
                case State.Friend:
                case State.ToplistStylistas:
                case State.ToplistModels:
                    ScrollViewHelper.SortScrollViewTemplates(activeFriendButtons);
                    break;
                case State.Showcase:
                    ScrollViewHelper.SortScrollViewTemplates(activeModelButtons);
                    break;
                default:
                    break;
            }
        }

        public void UpdateModelButtons(bool reset)
        {
            // Nothing happens until the showcase Setup has set updateModelCallback.
            if (updateModelCallback == default(Action<HireModelButton, User, bool>))
                return;

            if (reset)
                SelectedModels.Clear();

            HireModelButton button;
            for(var i = 0; i < activeModelButtons.Count; i++)
            {
                button = activeModelButtons[i];

                // A reset empties the selection and sends false to every active button. Otherwise
                // a button gets true only when a SelectedModels entry has the same User as its
                // CurrentModel. Pooled inactive buttons are not touched.
                if (reset)
                    updateModelCallback.Invoke(button, button.CurrentModel, false);
                else if (SelectedModels.Exists((x) => { return x.User == button.CurrentModel; }))
                    updateModelCallback.Invoke(button, button.CurrentModel, true);
                else
                    updateModelCallback.Invoke(button, button.CurrentModel, false);
            }
        }

        public override void Clear()
        {
            // Both pools are cleared whatever the current state, then the base clears.
            ScrollViewHelper.ClearTemplates(inactiveFriendButtons, activeFriendButtons, InactiveContainer);
            ScrollViewHelper.ClearTemplates(inactiveModelButtons, activeModelButtons, InactiveContainer);

            base.Clear();
        }

        public override void Reset()
        {
            // With no GUIManager to despawn through, the whole reset is skipped, including the
            // base reset.
            if (GUIManager.Instance == default(GUIManager))
                return;

            ScrollViewHelper.ResetScrollView(inactiveFriendButtons, activeFriendButtons, GUIManager.Instance.DespawnResetable);
            ScrollViewHelper.ResetScrollView(inactiveModelButtons, activeModelButtons, GUIManager.Instance.DespawnResetable);

            currentModels.Clear();
            currentUsers.Clear();
            
            base.Reset();
        }
    }
}
