/*
 * Shows a popup for a granted reward, with one staggered icon per non-zero resource, and for
 * runway showcases adds a posed doll or a beauty avatar. Ad rewards work differently: the popup
 * opens with a spinner, and Update polls the backend until the ad reward is confirmed, fails or
 * times out. On success the backend's absolute balances are turned into gains and applied to the
 * local player, and then the icons appear. CreateRewardPopup or CreateRunwayRewardPopup must be
 * used to build it, since they set the reward type that Update, DespawnItems and OnAnimationDone
 * branch on. Shutdown releases spawned items and assets.
 */
using System.Collections.Generic;
using System;
using Fashionista.Assets;
using Fashionista.Collections;
using Backend;
using Backend.Assets;
using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.Onboarding;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
    /// <summary>
    /// When you receive a reward and want it presented in some form.
    /// </summary>
    public class RewardPopup : BasicPopup
    {
        /// <summary>
        /// One reward line passed to the factory methods; a null entry in the rewards array is
        /// skipped and a zero Amount creates no item.
        /// </summary>
        public class RewardTypeAndAmount
        {
            public ResourceType Type;
            public int Amount;
            public RewardTypeAndAmount(int amount, ResourceType type)
            {
                Amount = amount;
                Type = type;
            }
        }
        /// <summary>
        /// Cast to int for the onboarding event raised in CreateRewardPopup, so the order of the
        /// members matters.
        /// </summary>
        public enum RewardType
        {
            None,
            FeedReward,
            RunwayShowcase,
            EnlistmentReward,
            VoteReward,
            AdReward
        }
        public RewardType TypeOfReward { get; private set; }
        //This is an extra text, that shows incase the reward need an instruction. Example: Watch video to get rewards.
        public Text ExtraText;
        //Ad related data
        public Text RunwayTicketText;
        public Text AdDiamondsText;
        public RectTransform ResourceHolder;
        public RectTransform RunwayResourceHolder;

        //Parents/Instance
        public GameObject NormalRewardParent;
        public GameObject RunwayRewardParent;
        public GameObject BeautyRunwayPolaroidParent;
        public ModelAvatar BeautyAvatar;
        public GameObject AdsParent;
        public GameObject LoadingSpinner;

        public WebpAsset RunwayBackground;
        /// <summary>
        /// Icons in display order; Update reveals them one after another and DespawnItems empties
        /// the list.
        /// </summary>
        private List<ResourcePopupItem> resourceItems = new List<ResourcePopupItem>();
        private MeshDollAsset dollAsset;
        /// <summary>
        /// Number of ad polls sent; the first poll waits 0.5 s and later ones wait 1 s.
        /// </summary>
        private int pollCount;
        /// <summary>
        /// Seconds since the last poll reset; it stops advancing while a response is awaited.
        /// </summary>
        private float pollingTimer;
        /// <summary>
        /// Accumulated polling time, excluding time spent waiting on responses; at 20 s or more a
        /// not-found answer ends the attempt.
        /// </summary>
        private float totalPollingTime;
        /// <summary>
        /// Blocks new polls until AdPollCallback resets it through ResetAdPollTimer.
        /// </summary>
        private bool awaitingResponse;
        /// <summary>
        /// Ad placement name used to choose the reward amount and currency sent with each poll.
        /// </summary>
        private string currentPlacement;
        private static UnityAction als;
        
        protected override void Update()
        {
            // Item 0 is displayed at once and each later item only after the one before it reports
            // Ready, so the icons appear in sequence.
            if (resourceItems.Count > 0)
            {
                for (int i = 0; i < resourceItems.Count; i++)
                {
                    ResourcePopupItem popupItem = resourceItems[i];
                    if (i == 0)
                    {
                        resourceItems[i].Display();
                    }
                    else
                    {
                        if (resourceItems[i - 1].Ready())
                        {
                            resourceItems[i].Display();
                        }
                    }
                }
            }
            if (TypeOfReward == RewardType.AdReward)
            {
                // Returning here keeps both timers frozen during a request, so a slow response
                // neither triggers another poll nor counts toward the 20 s limit.
                if (awaitingResponse)
                {
                    return;
                }
                float deltatime = Time.deltaTime;
                pollingTimer += deltatime;
                totalPollingTime += deltatime;
                // Example: the first poll fires after about 0.5 s, and after each not-found reply
                // the next fires about 1 s later, so roughly twenty retries fit in the 20 s
                // window.
                if ((pollCount == 0 && pollingTimer > 0.5f) || (pollCount > 0 && pollingTimer > 1f))
                {
                    CreateAdPollRequest();
                }
            }
        }
        private void CreateAdPollRequest()
        {
            awaitingResponse = true;
            int gemsReward = 0;
            string gemsCurrency = string.Empty;
            // A placement that matches neither known name sends a reward of 0 with an empty
            // currency.
            if (currentPlacement == AdHelper.DailyPlacementName)
            {
                gemsReward = AdHelper.DailyPlacementReward;
                gemsCurrency = AdHelper.DailyPlacementRewardCurrency;
            }
            else if (currentPlacement == AdHelper.SmallPlacementName)
            {
                gemsReward = AdHelper.SmallPlacementReward;
                gemsCurrency = AdHelper.SmallPlacementRewardCurrency;
            }
            RequestBuilder.AdPoll(new AdPollSendData(gemsReward, gemsCurrency), AdPollCallback);
            // pollCount is raised after sending, so every poll after the first uses the 1 s
            // interval.
            pollCount++;
        }
        private void ResetAdPollTimer()
        {
            pollingTimer = 0;
            awaitingResponse = false;
        }
        private void AdPollCallback(RequestResult result)
        {
            // A transport error closes the popup without raising an AdResult event.
            if (result.Error != RequestError.OK)
            {
                RequestErrorPopups.CreateRequestErrorPopup(result.Error);
                PopupManager.Instance.RemovePopup(this, false);
                return;
            }
            AdPollResultData pollResult;
            BackendError error = RequestParser.AdPoll(result.Json, out pollResult);
            if (error == BackendError.AdsFailed)
            {
                RequestErrorPopups.CreateBackendErrorPopup(error);
                PopupManager.Instance.RemovePopup(this, false);
                EventManager.Instance.Trigger(new AdResult(AdStatus.Failed, 1));
                return;
            }
            // Not-found means the ad reward is not yet registered, so the code retries until the
            // accumulated time reaches 20 s and then gives up with a NoReward result.
            if (error == BackendError.AdsNotFound)
            {
                if (totalPollingTime >= 20)
                {
                    RequestErrorPopups.CreateBackendErrorPopup(error);
                    PopupManager.Instance.RemovePopup(this, false);
                    EventManager.Instance.Trigger(new AdResult(AdStatus.NoReward, 1));
                }
                else
                {
                    Debug.LogFormat("[RewardPopup:AdPollCallback] Attempting poll again in {0} seconds.", 1f);
                    ResetAdPollTimer();
                }
                return;
            }
            if (error != BackendError.Success)
            {
                RequestErrorPopups.CreateBackendErrorPopup(error);
                PopupManager.Instance.RemovePopup(this, false);
                return;
            }
            OnAdPollCallback(pollResult.GemsAbsolute, pollResult.CashAbsolute);
        }
        /// <summary>
        /// The backend returns absolute balances, so each gain is the new total minus the local
        /// value. For example, 150 gems against a local 120 gives a gain of 30.
        /// </summary>
        private void OnAdPollCallback(int gemsAbsolute, int cashAbsolute)
        {
            Player player = UserManager.LocalPlayer;
            int gemsChange = gemsAbsolute - player.Gems;
            int cashChange = cashAbsolute - player.Cash;
            // The presentation queue gets the raw difference, which can be negative; only the gain
            // clamped at zero is added to the player below.
            PresentationManager.Instance.Enqueue(PlayerDataStat.Cash, cashChange);
            PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, gemsChange);
            cashChange = Mathf.Max(0, cashChange);
            gemsChange = Mathf.Max(0, gemsChange);
            player.AddCash(cashChange);
            player.AddGems(gemsChange);
            ActiveGameObjectManager.Instance.SetActive(LoadingSpinner, false);
            ExtraText.text = string.Empty;
            // A zero change creates no icon, so only the currencies that actually grew are shown.
            SetupResourceItem(ResourceType.Gems, gemsChange, ResourceHolder);
            SetupResourceItem(ResourceType.Cash, cashChange, ResourceHolder);
            // Creating an ad popup removes all background listeners, so it can be dismissed only
            // after a successful poll or through the error paths.
            BackgroundButton.onClick.AddListener(() =>
            {
                PopupManager.Instance.RemovePopup(this, false);
            });
            int totalPollingTimeRounded = MathUtility.RoundToInt(totalPollingTime);
            EventManager.Instance.Trigger(new AdResult(AdStatus.Success, totalPollingTimeRounded));
        }
        /// <summary>
        /// Items are parented without keeping world position, so the holder's layout places them.
        /// Adding them to resourceItems makes Update stagger them and DespawnItems release them.
        /// </summary>
        private void SetupResourceItem(ResourceType type, int amount, RectTransform holder)
        {
            if (amount == 0)
            {
                return;
            }
            ResourcePopupItem popupItem = GUIManager.Instance.SpawnResourcePopupItem();
            resourceItems.Add(popupItem);
            //Setup holder
            popupItem.transform.SetParent(holder, false);
            //Setup popupItem
            popupItem.Setup(type, amount);
        }
        private void DespawnItems()
        {
            // Doll and avatar are released only for runway popups, the only type that creates
            // them; the references are nulled so a second call skips them.
            if (TypeOfReward == RewardType.RunwayShowcase)
            {
                if (dollAsset)
                {
                    AssetManager.Instance.DespawnAsset(dollAsset);
                    dollAsset = null;
                }
                if (BeautyAvatar)
                {
                    BeautyAvatar.Clear();
                    BeautyAvatar = null;
                }
            }
            if (resourceItems.Count == 0)
            {
                return;
            }
            for (int i = 0; i < resourceItems.Count; i++)
            {
                ResourcePopupItem popupItem = resourceItems[i];
                // Each icon starts its HUD animation before it is returned, so the reward visibly
                // moves to the HUD as the popup closes.
                popupItem.TriggerHudAnimation();
                GUIManager.Instance.DespawnResetable(popupItem);
            }
            // Clearing the list makes a repeated call a no-op for resource items.
            resourceItems.Clear();
        }
        private void SetupForAd()
        {
            // Nothing is shown unless the daily placement has an ad ready; CreateRewardPopup has
            // already hidden AdsParent.
            if (!AdHelper.IsPlacementReady(AdHelper.DailyPlacementName))
            {
                return;
            }
            ActiveGameObjectManager.Instance.SetActive(AdsParent, true);
            AdDiamondsText.text = string.Format(ScriptLocalization.GUIGenericText.gui_t_getDailyDiamonds, AdHelper.DailyPlacementReward);
            Button1Text.text = ScriptLocalization.GUIGenericText.gui_t_watchAd;
            Button1.onClick.AddListener(ClosePopupAndStartVideo);
        }
        private void ClosePopupAndStartVideo()
        {
            // Unity's overloaded equality makes this false for a destroyed popup. Invoking the
            // background button runs the same listeners as tapping outside, before the video
            // starts.
            if (this != null)
            {
                BackgroundButton.onClick.Invoke();
            }
            AdHelper.SetupAndShowPlacement(AdHelper.DailyPlacementName);
        }
        /// <summary>
        /// Creates the popup for reward type, title text and optional instruction text, then fills
        /// the matching holder with the rewards. The placement is used only for AdReward.
        /// </summary>
        public static RewardPopup CreateRewardPopup(string typeOfReward, string extraText, RewardType type, string placement, params RewardTypeAndAmount[] rewards)
        {
            RewardPopup popup = PopupManager.Instance.CreatePopup(PopupType.Reward) as RewardPopup;
            // The ad offer is hidden by default and shown again only for a feed reward that
            // qualifies for one.
            ActiveGameObjectManager.Instance.SetActive(popup.AdsParent, false);
            popup.TypeOfReward = type;
            popup.Title.text = typeOfReward;
            popup.ExtraText.text = extraText;
            RectTransform resourceHolder;
            if (type != RewardType.RunwayShowcase)
            {
                resourceHolder = popup.ResourceHolder;
                ActiveGameObjectManager.Instance.SetActive(popup.NormalRewardParent, true);
                if (type == RewardType.AdReward)
                {
                    popup.currentPlacement = placement;
                    ActiveGameObjectManager.Instance.SetActive(popup.LoadingSpinner, true);
                    popup.BackgroundButton.onClick.RemoveAllListeners();
                }
                else if (type == RewardType.FeedReward)
                {
                    // A feed reward offers the daily-diamond ad only once the player's fame level
                    // reaches the configured starting level and an ad is ready.
                    if (UserManager.LocalPlayer.Stats.FameLevel >= DynamicGameSettings.Misc.AdsStartingLevel && AdHelper.IsPlacementReady(AdHelper.DailyPlacementName))
                    {
                        ActiveGameObjectManager.Instance.SetActive(popup.AdsParent, true);
                        popup.SetupForAd();
                    }
                }
            }
            else
            {
                resourceHolder = popup.RunwayResourceHolder;
                ActiveGameObjectManager.Instance.SetActive(popup.RunwayRewardParent, true);
            }
            if (rewards != null)
            {
                for (int i = 0; i < rewards.Length; i++)
                {
                    RewardTypeAndAmount rt = rewards[i];
                    if (rt == null)
                    {
                        continue;
                    }
                    popup.SetupResourceItem(rt.Type, rt.Amount, resourceHolder);
                }
            }
            // Ad popups are left without this listener because their background button is cleared
            // above and rearmed only on success.
            if (type != RewardType.AdReward)
            {
                popup.BackgroundButton.onClick.AddListener(() =>
                {
                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Showcase, (int)ButtonSubTypeShowcase.Reward));
                });
            }
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnRewardPopup, (int)popup.TypeOfReward));
            return popup;
        }
        /// <summary>
        /// Builds a runway-showcase reward popup, then adds either a 3D doll, for a Runway event,
        /// or the beauty polaroid avatar, for any other showcase type.
        /// </summary>
        public static RewardPopup CreateRunwayRewardPopup(ShowcaseEvent showcase, int tickets, params RewardTypeAndAmount[] rewards)
        {
            RewardPopup popup = CreateRewardPopup(ScriptLocalization.GUIGenericText.gui_t_runwayReward, string.Empty, RewardType.RunwayShowcase, string.Empty, rewards);
            if (showcase.Type == ShowcaseEventType.Runway)
            {
                UserLookSlot lookSlot = null;
                // Without a model, a mannequin preset is dressed in the first outfit of the
                // showcase's collection taken from the local player.
                if (showcase.Model != null)
                {
                    lookSlot = showcase.Model.ActiveLookSlot as UserLookSlot;
                }
                else
                {
                    lookSlot = AssetPresetsManager.Instance.GetDollPresetAsLookSlot("Mannequin01");
                    UserCollectionSlot collectionSlot = UserManager.LocalPlayer.GetCollectionByServerId(showcase.CollectionId);
                    lookSlot = new UserLookSlot(lookSlot.Data, lookSlot.LookOutfit, collectionSlot.AllOutfits[0]);
                }
                popup.dollAsset = AssetManager.Instance.SpawnDoll("runwayReward" + lookSlot.SlotID, lookSlot, true, false);
                // The doll is scaled 370 on x and z but 1 on y, and raised 150 units inside the
                // popup to sit in the polaroid.
                float polaroidScale = 370f;
                float y = 150f;
                popup.dollAsset.transform.SetParent(popup.transform, false);
                popup.dollAsset.transform.localPosition = new Vector3(0, y, 0);
                popup.dollAsset.transform.localScale = new Vector3(polaroidScale, 1f, polaroidScale);
                popup.dollAsset.PrepareForUI(7);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(popup.BeautyRunwayPolaroidParent, true);
                User user = showcase.Model;
                popup.BeautyAvatar.SetupForCatwalk(user, showcase);
            }
            return popup;
        }

        public override void OnAnimationDone()
        {
            // The pose is applied only after the enter animation finishes, using the pose of the
            // body preset on the doll's look slot, when that preset is found.
            if (CurrentAnimation == PopupAnimation.Enter && TypeOfReward == RewardType.RunwayShowcase)
            {
                if (dollAsset && AssetPresetsManager.Instance.TryGetPresetItem(dollAsset.AssignedLookSlot.PresetData.GetItemPreset(ItemType.Body, 1), out PresetTemplate preset))
                {
                    dollAsset.SetDollPose(preset.Pose);
                }
            }
            base.OnAnimationDone();
        }
        public override void Shutdown()
        {
            // Items are despawned after the base shutdown, so each resource icon triggers its HUD
            // animation as the popup goes away.
            base.Shutdown();
            DespawnItems();
        }
    }
}
