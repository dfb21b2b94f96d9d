/*
 * Shows the top list. SetupWidget configures the inherited ModelScrollView with a row size and an
 * empty list, and SetupEntries later fills it. When showing stylistas, SetupEntries picks one
 * entry for the highlighted top slot and removes it from the list. It then toggles which top
 * element and background are visible and passes the remaining entries to the scroll view.
 * Onboarding enter and exit events mark the widget's lifetime.
 */
namespace Fashionista.GUI.Widgets
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Foundation.Events;

    using Fashionista.Cache;
    using Fashionista.Users;
    using Fashionista.Assets;
    using Fashionista.Helpers;
    using Fashionista.Database;
    using Fashionista.Onboarding;
    using Fashionista.GUI.Helpers;
    using Fashionista.GUI.Buttons;
    using Fashionista.GUI.Popups;
    using Fashionista.Collections;

    public class GUITopListWidget : GUIFriendsWidget
    {
        /// <summary>
        /// Serializable so its fields can be assigned in the Inspector. Setup adds a listener
        /// without removing old ones, so a reused button needs Clear first or its callbacks pile
        /// up.
        /// </summary>
        [Serializable]
        public class ToplistTopBarButton
        {
            public Text Text;
            public Button Button;
            public GameObject FocusLine;

            public void Setup(string text, UnityEngine.Events.UnityAction callback)
            {
                Text.text = text;
                Button.onClick.AddListener(callback);
            }

            public void Clear()
            {
                Text.text = string.Empty;
                Button.onClick.RemoveAllListeners();
            }
        }
        
        public ToplistTopBarButton EveryoneButton;
        public ToplistTopBarButton FriendsButton;

        public FriendButton topStylista;
        public GameObject topModel;

        public GameObject StylistBackground;
        public GameObject ModelBackground;

        public override void SetupWidget(Action<User> callback, FriendsWidgetState state = FriendsWidgetState.None)
        {
            profileCallback = callback;
            
            // Each row spans the full width of the scroll rect and is as tall as ButtonLayout's
            // preferred height.
            RectTransform contentRect = ScrollRect.transform as RectTransform;
            var viewSettings = new ScrollViewSettings(ScrollContent, contentRect,
                new Vector2(contentRect.rect.width, ButtonLayout.preferredHeight), Vector2.zero);
            ModelScrollView.SetupScrollViewHandling(ScrollRect, viewSettings);

            // Starts empty; the rows arrive later through SetupEntries.
            ModelScrollView.Setup(null, false, profileCallback);
            
            EventManager.Instance.Trigger(
                new Fashionista.Events.OnboardingEvent(NodeConditionType.OnWidgetEnter, WidgetName));
        }

        public override void Shutdown()
        {
            EventManager.Instance.Trigger(
                new Fashionista.Events.OnboardingEvent(NodeConditionType.OnWidgetExit, WidgetName));

            topStylista.Reset();
            ModelScrollView.Reset();
        }

        public void SetupEntries(List<TopListEntryInfo> entries, bool friendState, bool stylistas)
        {
            // Works on a copy, so removing entries never changes the caller's list.
            List<TopListEntryInfo> sortedEntries = new List<TopListEntryInfo>(entries);

            if(friendState)
            {
                TopListEntryInfo highestRanked = null;

                // Runs backwards so that RemoveAt does not shift entries that are still to be
                // visited.
                for (int i = sortedEntries.Count - 1; i >= 0; --i)
                {
                    var entry = sortedEntries[i];

                    // Remove pending and requested users
                    FriendStatus status;
                    Cache.FriendCache.TryGetFriendStatus(entry.User.ID, out status);

                    // Users whose friendship is still pending or requested are left out of the
                    // friends list.
                    if (status == FriendStatus.Requested || status == FriendStatus.Pending)
                    {
                        sortedEntries.RemoveAt(i);
                    }
                    else if (stylistas)
                    {
                        // Among friends the lowest rank number wins, because a friend need not
                        // hold rank 1 overall. For example, ranks 7, 3 and 12 pick 3.
                        if(highestRanked == null || entry.Rank < highestRanked.Rank)
                        {
                            highestRanked = entry;
                        }
                    }
                }

                if(highestRanked != null)
                {
                    topStylista.SetupModel(highestRanked, () =>
                    {
                        profileCallback(highestRanked.User);
                    }, stylistas);

                    // The chosen entry is removed so it does not appear twice, once in the top
                    // slot and once in the list.
                    sortedEntries.Remove(highestRanked);
                }
            }
            else if(stylistas)
            {
                // For everyone, only an entry with rank 1 moves to the top slot. If there is none,
                // topStylista is not set up again and every entry stays in the list.
                var rankOneIndex = sortedEntries.FindIndex(x => x.Rank == 1);
                if(rankOneIndex != -1)
                {
                    var rankOneModel = sortedEntries[rankOneIndex];
                    sortedEntries.RemoveAt(rankOneIndex);

                    topStylista.SetupModel(rankOneModel, () =>
                    {
                        profileCallback(rankOneModel.User);
                    }, stylistas);
                }
            }

            // Stylista mode and model mode each show their own top element and background, and
            // this turns exactly one pair on.
            Game.ActiveGameObjectManager.Instance.SetActive(topModel, !stylistas);
            Game.ActiveGameObjectManager.Instance.SetActive(ModelBackground, !stylistas);

            Game.ActiveGameObjectManager.Instance.SetActive(topStylista.gameObject, stylistas);
            Game.ActiveGameObjectManager.Instance.SetActive(StylistBackground, stylistas);

            // The parent of whichever top element is visible is passed along with the list.
            ModelScrollView.Setup(sortedEntries, stylistas, profileCallback,
                stylistas ? topStylista.transform.parent as RectTransform : topModel.transform.parent as RectTransform);
        }

        int frameCounter = 0;
        /// <summary>
        /// Sets frameCounter to 2 and decrements it on each check of WaitUntil. The first check
        /// leaves 1 and keeps waiting; the second leaves 0 and lets ForceUpdate run, if the scroll
        /// view still exists.
        /// </summary>
        IEnumerator IOSForceUpdate()
        {
            // Wait for 2 frames first
            frameCounter = 2;
            yield return new WaitUntil(()=> 
            {
                var c = this;
                return --c.frameCounter <= 0;
            });

            if (ModelScrollView != null)
            {
                ModelScrollView.ForceUpdate();
            }
        }
    }
}
