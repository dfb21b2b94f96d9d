/*
 * Shows a covergirl win: the period and category label, the date, the likes, the player's avatar
 * and one resource item for each nonzero cash or gem reward. A background-click counter drives
 * three steps: the first click skips the popup animation to its end, the second starts the
 * rewards' HUD animations, and any later click closes the popup with a pop sound. Update reveals
 * the resource items one after another and advances the counter once all of them are ready.
 * Shutdown clears the avatar, despawns the items and marks fashion or beauty rewards as displayed
 * when no other reward popup remains.
 */
using System.Collections.Generic;
using Fashionista.Cache;
using Fashionista.Events;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
    public class CovergirlRewardPopup : BasicPopup
    {
        public Text Date;
        public Text Likes;
        public ModelAvatar Avatar;
        public RectTransform ResourceHolder;
        /// <summary>
        /// 0 until the enter animation ends, 1 once it has ended or after the first click, and 2 or
        /// more once a click will close the popup. OnBackgroundClick increments it after acting.
        /// </summary>
        private int animationSteps;
        private List<ResourcePopupItem> resourceItems = new List<ResourcePopupItem>();
        private CovergirlType covergirlType;

        // Always start showing the first item, and then show the rest after that when the one before it is finished
        protected override void Update()
        {
            if (resourceItems.Count > 0)
            {
                // Stays true only when every item reports Ready.
                var waitFirst = true;
                for (var i = 0; i < resourceItems.Count; i++)
                {
                    var item = resourceItems[i];
                    // The first item is displayed every frame; each later item is displayed once
                    // the item before it is ready.
                    if (i == 0)
                    {
                        item.Display();
                    }
                    else if (resourceItems[i - 1].Ready())
                    {
                        item.Display();
                    }

                    if (!item.Ready())
                    {
                        waitFirst = false;
                    }
                }

                // Once all items are ready while the counter is 0 or 1, it jumps to 2, so the next
                // click closes the popup instead of starting HUD animations.
                if (animationSteps <= 1 && waitFirst)
                {
                    animationSteps = 2;
                }
            }
        }

        /// <summary>
        /// Reaching the end of the enter animation moves the counter to 1, the same state the first
        /// click produces.
        /// </summary>
        public override void OnAnimationDone()
        {
            if (CurrentAnimation == PopupAnimation.Enter)
            {
                animationSteps = 1;
            }

            base.OnAnimationDone();
        }

        private void OnBackgroundClick()
        {
            // Play reward-animation, so that the player can see it
            if (animationSteps == 0)
            {
                // Replays the current state of layer 0 at normalized time 1, which jumps it to its
                // end.
                PopupAnimator.Play(PopupAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 1);
            }
            // Play the HUD-animation
            else if (animationSteps == 1)
            {
                TriggerRewards();
            }
            // Hide after HUD animation is done
            else
            {
                PopupManager.Instance.RemovePopup(this);
                EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Pop));
            }

            animationSteps++;
        }

        private void TriggerRewards()
        {
            if (resourceItems.Count > 0)
            {
                for (var i = 0; i < resourceItems.Count; i++)
                {
                    var item = resourceItems[i];
                    item.TriggerHudAnimation();
                }
            }
        }

        private void SetupResourceItem(ResourceType type, int amount, RectTransform holder)
        {
            // Zero rewards spawn nothing, so a win of 500 cash and 0 gems shows a single item.
            if (amount == 0)
            {
                return;
            }

            var item = GUIManager.Instance.SpawnResourcePopupItem();
            resourceItems.Add(item);
            // Parented with worldPositionStays false, so the item keeps its local layout under the
            // holder.
            item.transform.SetParent(holder, false);
            item.Setup(type, amount);
        }

        /// <summary>
        /// Triggers each item's HUD animation before returning it to GUIManager, then empties the
        /// list.
        /// </summary>
        private void DespawnItems()
        {
            if (resourceItems.Count == 0)
            {
                return;
            }

            for (var i = 0; i < resourceItems.Count; i++)
            {
                var item = resourceItems[i];
                item.TriggerHudAnimation();
                GUIManager.Instance.DespawnResetable(item);
            }

            resourceItems.Clear();
        }

        public static CovergirlRewardPopup CreateRewardPopup(CovergirlType type, CovergirlRewardEntryInfo data)
        {
            var popup = PopupManager.Instance.CreatePopup(PopupType.CovergirlReward, false) as CovergirlRewardPopup;

            popup.covergirlType = type;
            popup.Title.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_YouWon;
            // Builds a localization key from the type's period; a type that matches none of the
            // branches leaves only the prefix.
            var time = "GUIGenericText/";
            if (type == CovergirlType.BeautyDaily || type == CovergirlType.FashionDaily)
            {
                time += "Daily";
            }
            else if (type == CovergirlType.BeautyWeekly || type == CovergirlType.FashionWeekly)
            {
                time += "Weekly";
            }
            else if (type == CovergirlType.BeautyMonthly || type == CovergirlType.FashionMonthly)
            {
                time += "Monthly";
            }
            else if (type == CovergirlType.BeautyAlltime || type == CovergirlType.FashionAlltime)
            {
                time += "Alltime";
            }

            var covergirl = "GUIGenericText/";
            // Any type that is not one of the beauty types is labeled as fashion.
            if (type == CovergirlType.BeautyDaily ||
                type == CovergirlType.BeautyWeekly ||
                type == CovergirlType.BeautyMonthly ||
                type == CovergirlType.BeautyAlltime)
            {
                covergirl += "gui_t_beauty";
            }
            else
            {
                covergirl += "gui_t_fashion";
            }

            popup.MainText.text = I2.Loc.ScriptLocalization.Get(time) + " - " + I2.Loc.ScriptLocalization.Get(covergirl);
            // The win time is converted to local time and shown as day.month.year.
            popup.Date.text = string.Format("{0:dd.MM.yyyy}", data.Time.ToLocalTime());
            popup.Likes.text = "<quad class=\"like\"> " + data.Likes;
            var holder = popup.ResourceHolder;

            var local = UserManager.LocalPlayer;
            popup.Avatar.SetPicture(local);
            popup.Avatar.SetCovergirlRim(local.Stats);

            popup.SetupResourceItem(ResourceType.Cash, data.Cash, holder);
            popup.SetupResourceItem(ResourceType.Gems, data.Gems, holder);
            // Listeners are replaced so that only the step handler reacts to background taps.
            popup.BackgroundButton.onClick.RemoveAllListeners();
            popup.BackgroundButton.onClick.AddListener(popup.OnBackgroundClick);
            return popup;
        }

        public override void Shutdown()
        {
            base.Shutdown();
            Avatar.Clear();
            DespawnItems();
            // Rewards are marked as displayed only when PopupManager reports no CovergirlReward
            // popup. Types other than the four fashion ones mark beauty rewards.
            if (!PopupManager.Instance.HasPopup(PopupType.CovergirlReward))
            {
                switch (covergirlType)
                {
                    case CovergirlType.FashionDaily:
                    case CovergirlType.FashionWeekly:
                    case CovergirlType.FashionAlltime:
                    case CovergirlType.FashionMonthly:
                        CovergirlRewardCache.FashionRewardsDisplayed();
                        break;
                    default:
                        CovergirlRewardCache.BeautyRewardsDisplayed();
                        break;
                }
            }
        }
    }
}
