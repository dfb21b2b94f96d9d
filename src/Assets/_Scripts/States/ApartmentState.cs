/*
 * Runs the apartment screen: it picks an internal mode from the entry parameters, builds the
 * apartment widget and bottom bar, spawns the player's doll and wires buttons that lead to other
 * states. The mode is Normal or one of three onboarding steps, and it decides which room buttons
 * appear, whether the back button works and whether look-slot buttons are shown. Look slots can be
 * switched or bought with gems; a purchase starts a sync and finishes when a LookSlotsSynced event
 * with the matching request id arrives, or at once if no sync was started. OnEnter and
 * SetupApartment subscribe to widget-destruction and look-slot sync events, and OnExit
 * unsubscribes them, despawns the doll, returns the bottom bar and destroys the widgets. The
 * interior upgrade list is opened and closed by swapping the bottom bar's contents.
 */
namespace Fashionista.States
{
    using Foundation.Events;
    using Fashionista.GUI.Widgets;
    using Foundation.States;
    using I2.Loc;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using Fashionista.Assets;
    using Fashionista.Users;
    using Backend.Assets;
    using Fashionista.Collections;
    using Fashionista.Events;
    using Fashionista.GUI.Helpers;
    using Fashionista.GUI.Popups;
    using Fashionista.Syncing;
    using Fashionista.Game;
    using Fashionista.Metrics;
    using Fashionista.Game.Showcase;
    using Fashionista.Leveling;
    using Fashionista.Facebook;
    using Fashionista.GUI;
    using Fashionista.Onboarding;
    using Fashionista.Database;
    using Foundation.GUI;
    using Fashionista.SocialPlatform;
    using UnityEngine.Events;

    public class ApartmentState : LocationState
    {
        /// <summary>
        /// Entry parameters carrying either an internal mode or a runway type; each constructor
        /// sets the other field to its neutral value (RunwayType.None or InternalState.Normal).
        /// </summary>
        public class Params : StateParams
        {
            public InternalState State;

            public RunwayType RunwayState;

            public Params(InternalState state)
            {
                State = state;
                RunwayState = RunwayType.None;
            }

            public Params(RunwayType state)
            {
                RunwayState = state;
                State = InternalState.Normal;
            }
        }

        /// <summary>
        /// The upper-case, Void and Default members share values with the first four, so they
        /// compare equal to them and land in the same switch cases, e.g. FIRSTSTART takes the
        /// OnboardingCompleted path.
        /// </summary>
        public enum InternalState
        {
            Normal,
            OnboardingCustomization,
            OnboardingDressup,
            OnboardingCompleted,
            FIRSTSTART = OnboardingCompleted,
            RANDOM = Normal,
            Void = OnboardingDressup,
            Default = Normal
        }

        public enum RunwayType
        {
            None,
            Fashion,
            Beauty
        }

        private GUIApartmentWidget apartmentWidget;
        private MeshDollAsset activeDoll;
        /// <summary>
        /// Filled through the out parameter of SyncManager.SyncChanges and compared with
        /// LookSlotsSynced.RequestID so that replies to other syncs are ignored.
        /// </summary>
        private int currentSyncRequestId;
        private BasicPopup loadingPopup;
        /// <summary>
        /// Gem cost remembered when a purchase starts; it is deducted only later, in
        /// FinishLookSlotPurchase.
        /// </summary>
        private int lastLookSlotCost;
        /// <summary>
        /// Kept on the instance between OnEnter calls, which matters for the OnboardingCompleted
        /// check in OnEnter.
        /// </summary>
        private InternalState currentState;
        private MessagePopup unlockPopup;
        private RunwayType currentRunway;
        private List<EnterRunwayButton> inactiveButtons = new List<EnterRunwayButton>();
        private BottombarScrollView bottomScrollWidget;

        public override void OnEnter(StateParams stateParams)
        {
            EventManager.Instance.Trigger(new ScreenChange(Screens.Apartment));
            // Reset on each entry so a runway choice from an earlier visit does not carry over.
            currentRunway = RunwayType.None;

            var parameters = stateParams as Params;
            if (parameters != null)
            {
                // Once this instance is in OnboardingCompleted, a plain mode parameter does not
                // replace it; only the runway branch below can.
                if (currentState != InternalState.OnboardingCompleted)
                    currentState = parameters.State;

                if (parameters.RunwayState != RunwayType.None)
                {
                    currentRunway = parameters.RunwayState;
                    // A runway request always ends in Normal, because the RunwayType constructor
                    // sets State to Normal.
                    currentState = parameters.State;
                }
            }
            else
            {
                // Entering without parameters, or with parameters of another type, falls back to
                // Normal.
                currentState = InternalState.Normal;
            }

            UnlockManager.Instance.AddPlaceVisited(ButtonType.Apartment, 0);

            apartmentWidget = WidgetManager.CreateWidget("Apartment", 2, false) as GUIApartmentWidget;

            bottomScrollWidget = BottombarScrollView.GetBottombar(gameObject, 2);
            bottomScrollWidget.Initialize(false);
            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_home);

            // Only Normal mode gets back-to-city and profile entries; onboarding modes strip the
            // back button's listeners so the player cannot leave the apartment from here.
            if (currentState == InternalState.Normal)
            {
                bottomScrollWidget.AddBackButtonSoundCallback();
                bottomScrollWidget.BackButton.onClick.AddListener(GoToCity);
                bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Menu.gui_m_profile, () => GoToProfileState(), 1);
            }
            else
                bottomScrollWidget.BackButton.onClick.RemoveAllListeners();

            // SetupApartment reads both apartmentWidget and bottomScrollWidget, so it must run
            // after they are created above.
            SetupApartment();

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));

            // Paired with the Unsubscribe in OnExit.
            EventManager.Instance.Subscribe("WidgetDestruction", OnWidgetDestruction);
        }

        /// <summary>
        /// Acts only on events aimed at "ApartmentState"; closing the "ActiveRunway" widget first
        /// restores the Normal bottom bar through HideUpgrade, then the named widget is destroyed.
        /// The cast assumes every "WidgetDestruction" event is a WidgetDestruction instance.
        /// </summary>
        void OnWidgetDestruction(EventBase eventInstance)
        {
            WidgetDestruction widgetDestructionEvent = eventInstance as WidgetDestruction;
            if (widgetDestructionEvent.StateToDestroyIn == "ApartmentState"){
                if (widgetDestructionEvent.WidgetName == "ActiveRunway"){
                    HideUpgrade();
                }
                WidgetManager.DestroyWidget(widgetDestructionEvent.WidgetName, false);
            }
        }

        private void SetupApartment()
        {
            // Every optional element is switched off first and the mode switch below turns the
            // right ones back on; each particle effect is lit only in its own onboarding step.
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.FBShareLookButton.gameObject, false);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.FirstStartNextButton.gameObject, false);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.DressingRoomButton.gameObject, false);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.AvatarCustomization.gameObject, false);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.MakeupRoomButton.gameObject, false);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.InteriorButton.gameObject, false);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.DressupParticleEffect, currentState == InternalState.OnboardingDressup);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.CustomizationParticleEffect, currentState == InternalState.OnboardingCustomization);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.NextParticleEffect, currentState == InternalState.OnboardingCompleted);
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.GUIApartmentList.gameObject, false);

            var player = UserManager.LocalPlayer;
            // Default doll framing, the same values ZoomOutDoll restores.
            float scale = 440;
            float yPos = 150;

            // The doll is dressed from the active look slot and is despawned in OnExit.
            activeDoll = AssetManager.Instance.SpawnDoll("ApartmentDoll", player.ActiveLookSlot);
            activeDoll.transform.SetParent(apartmentWidget.transform, false);
            activeDoll.transform.localScale = new Vector3(scale, 1, scale);
            activeDoll.transform.localPosition = new Vector3(0, yPos, 0);
            activeDoll.PrepareForUI(1);

            // Normal enables pose cycling, makeup, interior, dressing room and avatar buttons plus
            // the back button. The onboarding cases chain with goto: OnboardingCompleted adds Next
            // and makeup, then dressing room, then avatar; OnboardingDressup shows dressing room
            // and avatar; OnboardingCustomization shows only avatar. All three disable the back
            // button.
            switch (currentState)
            {
                case InternalState.Normal:
                    // Listeners are cleared before adding so repeated setup never stacks duplicate
                    // handlers.
                    apartmentWidget.ModelPoseButton.onClick.RemoveAllListeners();
                    apartmentWidget.ModelPoseButton.onClick.AddListener(OnModelClick);
                    SetupMakeupButton();
                    SetupApartmentButton();
                    ActiveGameObjectManager.Instance.SetActive(apartmentWidget.DressingRoomButton.gameObject, true);
                    ActiveGameObjectManager.Instance.SetActive(apartmentWidget.AvatarCustomization.gameObject, true);
                    bottomScrollWidget.EnableBackButton();
                    EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Home));
                    break;
                case InternalState.OnboardingCompleted:
                    ActiveGameObjectManager.Instance.SetActive(apartmentWidget.FirstStartNextButton.gameObject, true);
                    apartmentWidget.FirstStartNextButton.onClick.AddListener(CreateUsernamePopup);
                    apartmentWidget.FirstStartNextText.text = ScriptLocalization.GUI___Buttons.gui_b_next;
                    SetupMakeupButton();
                    goto case InternalState.OnboardingDressup; // fall-through
                case InternalState.OnboardingDressup:
                    ActiveGameObjectManager.Instance.SetActive(apartmentWidget.DressingRoomButton.gameObject, true);
                    goto case InternalState.OnboardingCustomization; // fall-through
                case InternalState.OnboardingCustomization:
                    ActiveGameObjectManager.Instance.SetActive(apartmentWidget.AvatarCustomization.gameObject, true);
                    bottomScrollWidget.DisableBackButton();
                    break;
            }

            // Added without clearing; in Normal mode UpdateButtons later clears the avatar
            // listeners and adds GoToAvatarCustomization again, leaving one, while the
            // dressing-room listener is added only here.
            apartmentWidget.AvatarCustomization.onClick.AddListener(GoToAvatarCustomization);
            apartmentWidget.DressingRoomButton.onClick.AddListener(GoToDressingRoom);

            //// Check if Runway button is unlocked
            if (UnlockManager.Instance.IsButtonUnlocked(ButtonType.RunwayParticipation))
            {
                ActiveGameObjectManager.Instance.SetActive(apartmentWidget.RunwayButton.gameObject, true);
                apartmentWidget.RunwayButton.onClick.AddListener(GotoFeedState);
            }
            else // turn the button off
            {
                ActiveGameObjectManager.Instance.SetActive(apartmentWidget.RunwayButton.gameObject, false);
            }

            // The background comes from the player's apartment background id, resolved to a
            // template image and then broadcast as an UpdateBackground event.
            int apartmentBackgroundId = player.CurrentApartmentBackgroundId;
            var backgroundTemplate = ApartmentModule.GetApartmentTemplate(apartmentBackgroundId);
            var webPAsset = CityManager.Instance.GetApartmentBackground(backgroundTemplate.Image);
            EventManager.Instance.Trigger(new UpdateBackground(webPAsset, 0));

            // Rebuilds the look-slot buttons whenever a look-slot sync completes; unsubscribed in
            // OnExit.
            EventManager.Instance.Subscribe("LookSlotsSynced", OnLookSlotsSynced);

            // SetupLookSlotButtons already ends with UpdateButtons, so in Normal mode the
            // selection state is refreshed twice here.
            SetupLookSlotButtons();
            UpdateButtons(player);
        }

        /// <summary>
        /// Close-up framing: a much larger scale with the doll moved down; the Y scale stays 1 as
        /// in every doll transform here.
        /// </summary>
        public void ZoomInDoll()
        {
            float scale = 1900;
            float yPos = -1550;
            activeDoll.transform.localScale = new Vector3(scale, 1, scale);
            activeDoll.transform.localPosition = new Vector3(0, yPos, 0);
        }

        public void ZoomOutDoll()
        {
            float scale = 440;
            float yPos = 150;

            activeDoll.transform.localScale = new Vector3(scale, 1, scale);
            activeDoll.transform.localPosition = new Vector3(0, yPos, 0);
        }

        public override void OnEnterTransitionDone()
        {
            base.OnEnterTransitionDone();
            // In the last onboarding step the username popup opens by itself once the enter
            // transition ends, the same popup the Next button opens.
            if (currentState == InternalState.OnboardingCompleted)
                CreateUsernamePopup();
        }

        /// <summary>
        /// Cycles the body preset of layer 1 through the wardrobe's presets and poses the doll to
        /// match. A current value of 0 takes the first preset; otherwise the next entry after the
        /// match is taken, wrapping at the end. With presets [4, 7, 9]: current 7 gives 9, current
        /// 9 gives 4. A current value missing from the list, or an empty list, leaves it unchanged.
        /// </summary>
        private void OnModelClick()
        {
            var player = UserManager.LocalPlayer;
            int bodyPreset = player.ActiveLookSlot.PresetData.GetItemPreset(ItemType.Body, 1);
            var bodyPresets = player.Wardrobe.GetLookPresets(ItemType.Body, 1);
            int newBodyPreset = bodyPreset;
            for (int i = 0; i < bodyPresets.Count; ++i)
            {
                int preset = bodyPresets[i];
                if (bodyPreset == 0)
                {
                    newBodyPreset = preset;
                    break;
                }

                if (preset == bodyPreset)
                {
                    if (i == bodyPresets.Count - 1)
                        newBodyPreset = bodyPresets[0];
                    else
                        newBodyPreset = bodyPresets[i + 1];
                }
            }
            player.ActiveLookSlot.PresetData.SetItemPreset(ItemType.Body, 1, newBodyPreset);
            PresetTemplate template;
            // The pose changes only when a template exists for the new preset; the preset itself
            // is saved either way.
            if (AssetPresetsManager.Instance.TryGetPresetItem(newBodyPreset, out template))
                activeDoll.SetDollPose(template.Pose);
        }

        private void OnFacebookConnectComplete(SocialConnectStatus status, ConnectResult result, int showcaseId)
        {
            ShowcaseManager.Instance.ShareRunewayToFacebook(showcaseId);
        }

        /// <summary>
        /// The makeup button is always made visible; only its look and click action depend on the
        /// unlock. When unlocked it opens the makeup room, highlighted if assigned is true; when
        /// locked it looks disabled, shows the level requirement and a tap shows the locked message
        /// formatted with 1.
        /// </summary>
        private void SetupMakeupButton(bool assigned = false)
        {
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.MakeupRoomButton.gameObject, true);
            if (UnlockManager.Instance.IsButtonUnlocked(ButtonType.Makeup))
            {
                apartmentWidget.MakeupRoomButton.onClick.RemoveAllListeners();
                apartmentWidget.MakeupRoomButton.onClick.AddListener(GoToMakeUpRoom);
                if (assigned)
                    apartmentWidget.MakeupRoomButton.States.SetState(ButtonState.Highlighted);
                else
                    apartmentWidget.MakeupRoomButton.States.SetState(ButtonState.Active);
                ActiveGameObjectManager.Instance.SetActive(apartmentWidget.LevelReqMakeup, false);
            }
            else
            {
                apartmentWidget.MakeupRoomButton.States.SetState(ButtonState.Disabled);
                apartmentWidget.MakeupRoomButton.onClick.RemoveAllListeners();
                apartmentWidget.MakeupRoomButton.onClick.AddListener(() =>
                {
                    MessagePopup.Create(string.Format(ScriptLocalization.GUI___Popups.gui_p_lookSlotLocked_desc, 1), 5, null, true);
                });
                ActiveGameObjectManager.Instance.SetActive(apartmentWidget.LevelReqMakeup, true);

            }
        }

        private void SetupApartmentButton()
        {
            // Returns when the widget is missing or already destroyed, since a Unity object
            // converts to false in both cases.
            if (!apartmentWidget)
                return;

            apartmentWidget.InteriorButton.onClick.RemoveAllListeners();
            apartmentWidget.InteriorButton.onClick.AddListener(() =>
            {
                EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 2));
                ShowUpgrade();
            });

            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.InteriorButton.gameObject, true);
            apartmentWidget.InteriorButton.interactable = true;
        }

        private void HideApartmentButton()
        {
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.InteriorButton.gameObject, false);
            apartmentWidget.InteriorButton.interactable = false;
        }

        public override void OnExit()
        {
            // Tear-down mirrors OnEnter and SetupApartment: doll, look-slot buttons, bottom bar,
            // event subscriptions, then every widget.
            AssetManager.Instance.DespawnAsset(activeDoll);

            for (int i = 0; i < apartmentWidget.LookSlotButtons.Count; ++i)
                apartmentWidget.LookSlotButtons[i].Clear();

            BottombarScrollView.ReturnBottombar(this.gameObject);

            EventManager.Instance.Unsubscribe("LookSlotsSynced", OnLookSlotsSynced);
            EventManager.Instance.Unsubscribe("WidgetDestruction", OnWidgetDestruction);

            WidgetManager.DestroyAllWidgets("");

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }

        private void OnLookSlotsSynced(EventBase args)
        {
            SetupLookSlotButtons();
        }

        private void FinishLookSlotPurchase()
        {
            var player = UserManager.LocalPlayer;
            player.RemoveGems(lastLookSlotCost);

            SetupLookSlotButtons();
        }

        /// <summary>
        /// Unsubscribes itself first so it handles exactly one sync reply per purchase, and removes
        /// the loading popup before any check. A reply with another request id or with an error
        /// returns without deducting gems.
        /// </summary>
        private void OnLookSlotPurchaseSynced(EventBase e)
        {
            EventManager.Instance.Unsubscribe("LookSlotsSynced", OnLookSlotPurchaseSynced);
            if (loadingPopup != null)
                PopupManager.Instance.RemovePopup(loadingPopup, false);

            var sync = e as LookSlotsSynced;
            if (sync.RequestID != currentSyncRequestId)
                return;

            if (sync.HasError)
                return;

            FinishLookSlotPurchase();
        }

        /// <summary>
        /// Outside Normal mode the whole look-slot column (the first button's parent) is hidden.
        /// Otherwise each button up to the smaller of the button and slot counts is cleared, set up
        /// for its slot and given one click action by slot state.
        /// </summary>
        private void SetupLookSlotButtons()
        {
            if (currentState != InternalState.Normal)
            {
                ActiveGameObjectManager.Instance.SetActive(apartmentWidget.LookSlotButtons[0].transform.parent.gameObject, false);
                return;
            }
            (apartmentWidget.LookSlotButtons[0].transform.parent.GetComponent<VerticalLayoutGroup>()).CalculateLayoutInputVertical();
            var player = UserManager.LocalPlayer;
            var lookSlots = player.GetLookSlots();
            PlayerLookSlot prevSlot = null;
            for (int i = 0; i < apartmentWidget.LookSlotButtons.Count && i < lookSlots.Count; ++i)
            {
                var lookSlot = lookSlots[i] as PlayerLookSlot;
                var button = apartmentWidget.LookSlotButtons[i].MainButton;
                int gemCost = lookSlot.GemCost; // local reference used in click action
                apartmentWidget.LookSlotButtons[i].Clear();
                apartmentWidget.LookSlotButtons[i].SetupForApartmentLookSlot("ApprtLookSlot" + i, lookSlot, null, gemCost);

                button.onClick.RemoveAllListeners();
                if (!lookSlot.IsLocked)
                {
                    // The for loop's i is one variable shared by all iterations, so the closure
                    // needs this per-iteration copy; without it every button would select the
                    // index the loop ended on.
                    int lookSlotIndex = i;
                    button.onClick.AddListener(() =>
                    {
                        AssignActiveLookSlot(lookSlotIndex);
                    });
                }
                else if (lookSlot.IsLocked && lookSlot.CanBuy)
                {
                    // A buyable slot is shown if it is the first slot or its predecessor is
                    // unlocked or has a level requirement above 0. With slots [unlocked, buyable,
                    // buyable] and no requirements, the second is shown and the third hidden until
                    // the second is bought.
                    bool active = true;
                    if (prevSlot != null)
                        active = !prevSlot.IsLocked || (prevSlot.LevelRequirement > 0 && prevSlot.IsLocked);
                    button.onClick.AddListener(() =>
                    {
                        BuyLookSlotPopup(lookSlot, gemCost);
                    });
                    ActiveGameObjectManager.Instance.SetActive(button.gameObject, active);
                }
                else if (lookSlot.IsLocked && lookSlot.LevelRequirement > player.Stats.FameLevel)
                {
                    button.onClick.AddListener(() =>
                    {
                        MessagePopup.Create(ScriptLocalization.Onboarding.zoey_07, 5, null, false);
                    });
                }
                // Remembered so the next slot's visibility can depend on this one.
                prevSlot = lookSlot;
            }
            UpdateButtons(player);
        }

        /// <summary>
        /// Shows a confirmation prompt with the gem cost in rich text. Confirming with enough gems
        /// unlocks the slot at once, copies the active look's presets and outfit into it and stores
        /// the cost, while the gems themselves are removed in FinishLookSlotPurchase.
        /// </summary>
        private void BuyLookSlotPopup(PlayerLookSlot lookSlot, int lookSlotGemCost)
        {
            var player = UserManager.LocalPlayer;
            var callback = new UnityAction(() =>
            {
                if (player.HasGems(lookSlotGemCost))
                {
                    EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.UnlockLook));
                    lookSlot.Unlock();
                    lookSlot.SetInheritedData(player.ActiveLookSlot.PresetData, player.ActiveLookSlot.LookOutfit);

                    lastLookSlotCost = lookSlotGemCost;
                    // If a sync started, the purchase waits for its LookSlotsSynced reply behind a
                    // loading popup; otherwise it finishes immediately.
                    if (SyncManager.SyncChanges(out currentSyncRequestId))
                    {
                        loadingPopup = LoadingPopup.Create(false);
                        EventManager.Instance.Subscribe("LookSlotsSynced", OnLookSlotPurchaseSynced);
                    }
                    else
                        FinishLookSlotPurchase();
                }
                else
                {
                    OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Lookslot);
                }
            });
            var message = ScriptLocalization.GUIGenericText.gui_t_unlocklookslot + "\n" + "<size=90>" + lookSlotGemCost + "<quad class=\"gems\"></size>";
            var prompt = PromptPopup.Create(message, callback, closeOnPressButton: true);
            // Clears whatever listeners PromptPopup.Create put on the background button, so
            // tapping it runs none of them.
            prompt.BackgroundButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Switching to another slot re-dresses the doll and moves the selection highlight; tapping
        /// the slot that is already active only sends the "Lookslot" onboarding event.
        /// </summary>
        private void AssignActiveLookSlot(int i)
        {
            var player = UserManager.LocalPlayer;
            if (player.UserData.activeLookSlotIndex != i)
            {
                player.SetActiveLookSlot(i);
                EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.SwitchLook));
                activeDoll.SetupDoll(player.ActiveLookSlot);
                UpdateButtons(player);
                EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 3));
            }
            else
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "Lookslot"));
        }

        private void ShowModelEnlistedPopup()
        {
            PromptPopup.Create(ScriptLocalization.GUIGenericText.gui_t_enlisted, closeOnPressButton: true);
        }

        /// <summary>
        /// Opens the interior list: plays the upgrade animation, locks the four room buttons and
        /// replaces the bottom bar with an interior title whose back button calls HideUpgrade.
        /// </summary>
        private void ShowUpgrade()
        {

            apartmentWidget.StartAnimation("ApartmentUpgradeBackground");
            bottomScrollWidget.Reset();
            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.GUIApartmentList.gameObject, true);
            apartmentWidget.GUIApartmentList.Init();
            SetBottomButtonsInteractable(false);
            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Buttons.gui_b_interior.ToUpper());
            bottomScrollWidget.BackButton.onClick.AddListener(HideUpgrade);

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, "Interior"));
        }

        /// <summary>
        /// Reverses ShowUpgrade, rebuilding the same Normal-mode bottom bar OnEnter builds, and
        /// sends the state-enter onboarding event again as if the state had just been entered.
        /// </summary>
        private void HideUpgrade()
        {
            apartmentWidget.StartAnimation("ApartmentIdle");
            SetBottomButtonsInteractable(true);
            bottomScrollWidget.Reset();
            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_home);
            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Menu.gui_m_profile, () => GoToProfileState(), 1);
            bottomScrollWidget.BackButton.onClick.AddListener(GoToCity);
            apartmentWidget.GUIApartmentList.Shutdown();

            ActiveGameObjectManager.Instance.SetActive(apartmentWidget.GUIApartmentList.gameObject, false);

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, "Interior"));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));
        }




        /// <summary>
        /// Changes only whether the buttons react; their visibility is untouched.
        /// </summary>
        private void SetBottomButtonsInteractable(bool canInteract)
        {
            apartmentWidget.MakeupRoomButton.interactable = canInteract;
            apartmentWidget.AvatarCustomization.interactable = canInteract;
            apartmentWidget.DressingRoomButton.interactable = canInteract;
            apartmentWidget.InteriorButton.interactable = canInteract;
        }

        private void SwitchToFashion()
        {
            ZoomOutDoll();
            currentRunway = RunwayType.Fashion;
        }

        /// <summary>
        /// Normal mode only. Rebuilds the makeup and avatar click actions and marks as selected
        /// only the look-slot button whose index equals the active slot's id.
        /// </summary>
        private void UpdateButtons(Player player)
        {
            if (currentState != InternalState.Normal)
                return;

            int activeLookSlot = player.GetLookSlotID(x => x == player.ActiveLookSlot);

            apartmentWidget.AvatarCustomization.onClick.RemoveAllListeners();
            SetupMakeupButton();
            apartmentWidget.AvatarCustomization.onClick.AddListener(GoToAvatarCustomization);
            apartmentWidget.AvatarCustomization.States.SetState(ButtonState.Active);
            for (int i = 0; i < apartmentWidget.LookSlotButtons.Count; ++i)
                apartmentWidget.LookSlotButtons[i].Selected((i == activeLookSlot) ? true : false);
        }

        private void ShareCurrentLookSlot()
        {
        }

        /// <summary>
        /// Any error is logged and ends the call; a NotLoggedIn error first starts a Facebook
        /// connect that reports to OnFacebookConnected. Success shows an alert with the
        /// sharing-done text.
        /// </summary>
        private void OnFacebookShareCallback(FacebookError error, int id, string postId)
        {
            if (error != FacebookError.NoError)
            {

                if (error == FacebookError.NotLoggedIn)
                {
                    SocialAccounts.Facebook.ConnectHandler.Connect(OnFacebookConnected, ConnectOptions.None);
                }
                Debug.LogErrorFormat("[ApartmentState:OnFacebookShareCallback] Facebook request had a error {0}, showcaseId: {1}", error, id);
                return;
            }

            var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
            popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_sharingDone;
            Debug.LogFormat("[ApartmentState:OnFacebookShareCallback] Lookslot was shared to fb, id: {1}, postId {0}", id, postId);
        }

        /// <summary>
        /// A failed connect shows nothing, an existing connection shows a prompt with the
        /// sharing-another text, and any other status shows an alert with the sharing-failed text.
        /// </summary>
        private void OnFacebookConnected(SocialConnectStatus status, ConnectResult completeCallback)
        {
            if (status == SocialConnectStatus.Failed)
                return;
            if (status == SocialConnectStatus.AlreadyConnected)
            {
                PromptPopup.Create(ScriptLocalization.GUIGenericText.gui_t_sharingAnother, closeOnPressButton: true);
                return;
            }
            var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
            popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_sharingFailed;
        }

        private void GoToCity()
        {
            CreateAndChangeState("WorldState");
        }

        private void GoToNewApartment()
        {
            CreateAndChangeState("NewApartment", new NewApartmentState.Params(NewApartmentState.PreviousState.Apartment));
        }

        private void CreateUsernamePopup()
        {
            InputPopup.Create(GoToStartState);
        }

        /// <summary>
        /// Clears the background with a null asset before handing the entered name to
        /// FirstStartState.
        /// </summary>
        private void GoToStartState(FirstStartState.Params.InternalState state, string name = "")
        {
            EventManager.Instance.Trigger(new UpdateBackground(null, 0));
            CreateAndChangeState("FirstStartState", new FirstStartState.Params(state, name));
        }

        private void GoToMakeUpRoom()
        {
            // The flag passed is true in every onboarding mode, so the makeup room knows it was
            // opened during onboarding.
            CreateAndChangeState("MakeUpState", new MakeUpState.Params(currentState != InternalState.Normal));
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 0));
        }

        private void GoToDressingRoom()
        {
            // Outside Normal mode the dressing room opens in its onboarding variant.
            DressupType type = (currentState == InternalState.Normal) ? DressupType.Dressing : DressupType.Onboarding;
            CreateAndChangeState("DressUpState", new DressUpState.Params(type, null, null, null));
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 2));
        }

        private void GoToAvatarCustomization()
        {
            CreateAndChangeState("AvatarCustomization", new CustomizationState.Params(currentState != InternalState.Normal));
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 1));
        }

        private void GoToProfileState()
        {
            // Marks the bottom bar's first entry before the profile HUD opens; this relies on the
            // parent state being an IngameState.
            bottomScrollWidget.SetFocusLine(0, true);
            var pragentState = this.ParentStateAs<IngameState>();
            pragentState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(UserManager.LocalPlayer, true));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, "Profile"));
        }

        private void GotoFeedState()
        {
            // Opens the player's own shows on the fashion runway, passing this state's name as a
            // string, and records the feed as a visited place.
            CreateAndChangeState("HUDFeedState", new HUDFeedState.Params(HUDFeedState.FeedType.YourShows, HUDFeedState.RunwayType.Fashion, "ApartmentState"));
            UnlockManager.Instance.AddPlaceVisited(ButtonType.Feed, 0);
        }
    }
}
