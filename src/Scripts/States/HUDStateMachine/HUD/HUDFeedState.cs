/*
 * Drives the HUD feed screen, where the player votes on fashion and beauty looks and manages their
 * own runway shows. On entry it builds the feed widget and a bottom bar, hands the widget
 * callbacks that point back into this class, requests a fashion batch and a beauty batch, and
 * picks the starting tab from Params. On exit it returns the bar, destroys the widgets and drops
 * its event subscriptions. Votes move through a batch one entry at a time, and a finished batch is
 * submitted for a reward and replaced by a fresh request. currentFeedType and currentRunwayType
 * record which tab and sub-tab are showing, so the Switch methods can skip work when that view is
 * already up.
 */
namespace Fashionista.States
{
    using System.Collections.Generic;
    using Backend.Requests;
    using Fashionista.BeautyFeed;
    using Fashionista.Collections;
    using Fashionista.Events;
    using Fashionista.Feed;
    using Fashionista.Game;
    using Fashionista.Game.Showcase;
    using Fashionista.GUI;
    using Fashionista.GUI.Popups;
    using Fashionista.GUI.Widgets;
    using Fashionista.Helpers;
    using Fashionista.Metrics;
    using Fashionista.Onboarding;
    using Fashionista.SocialPlatform;
    using Fashionista.Syncing;
    using Fashionista.Users;
    using Foundation.Events;
    using Foundation.GUI;
    using UnityEngine;
    using UnityEngine.Events;
    using I2.Loc;
    using Backend.Credentials;
	using Foundation.States;

    /// <summary>
    /// A HUD location state that owns the feed widget and bottom bar from OnEnter until OnExit.
    /// </summary>
    public class HUDFeedState : LocationState
    {
		/// <summary>
		/// The top-level tab. None is the default before the first switch and is set again on exit,
		/// so the first SwitchToVote or SwitchToShowsEx call after entering never hits its early
		/// return.
		/// </summary>
		public enum FeedType
		{
			None,
			Vote,
			YourShows,
		}

		/// <summary>
		/// The sub-tab inside voting and the kind of runway show. Diamonds and Coins have the same
		/// values as Fashion and Beauty, so a comparison against either name gives the same result.
		/// </summary>
		public enum RunwayType
		{
			None,
			Beauty,
			Fashion,
			Diamonds = Fashion,
			Coins = Beauty,
		}

		/// <summary>
		/// Entry arguments for OnEnter. They are optional, and a missing or differently typed
		/// StateParams falls back to the Vote tab with a back button that leads to the city.
		/// </summary>
		public class Params : StateParams
		{
			public string ReturnState;
			public FeedType StartFeedType;
			public RunwayType StartRunwayType;

			public Params(FeedType startFeedType, RunwayType startRunwayType, string returnState = null)
			{
				// A null return state becomes empty, so the string comparison in
				// SetupBottomScrollView always has a value to compare and routes back to the city.
				this.ReturnState = returnState ?? string.Empty;
				this.StartFeedType = startFeedType;
				this.StartRunwayType = startRunwayType;
			}

			/// <summary>
			/// Opens on the fashion voting tab and only chooses where the back button leads.
			/// </summary>
			public Params(string returnState) : this(FeedType.Vote, RunwayType.Fashion, returnState)
			{
			}
		}

        private Fashionista.GUI.Widgets.GUIFeedWidget feedWidget;
        /// <summary>
        /// Null while a fashion batch request is pending. GetNewBatch checks for null, so a vote
        /// that arrives before the response triggers a submit and a new request.
        /// </summary>
        private Fashionista.Feed.FeedBatch feedBatch;
        private Fashionista.BeautyFeed.BeautyFeedBatch feedBatchBeauty;
        private Fashionista.GUI.Widgets.ExtendedBottombarScrollView bottomBar;
        private Fashionista.GUI.Popups.BasicPopup loadingPopup;
        private FeedType currentFeedType;
        private RunwayType currentRunwayType;
        /// <summary>
        /// Id returned by SyncManager for the look slot purchase sync. OnLookSlotPurchaseSynced
        /// ignores sync events that carry any other id.
        /// </summary>
        private int currentSyncRequestId;
        /// <summary>
        /// The cost is saved here because the sync callback runs later and has no access to the
        /// lambda that captured it.
        /// </summary>
        private int currentLookSlotPurchaseCost;

        public HUDFeedState()
        {
        }

        /// <summary>
        /// Setup order matters: the widget and bottom bar must both exist before
        /// SetupStartingStates, because the switch methods toggle tabs on the widget and rebuild
        /// buttons on the bar.
        /// </summary>
        public override void OnEnter(Foundation.States.StateParams stateParams)
        {
            var feedParams = stateParams as Params;
			// The runway type is set to Fashion before any switch runs, so SwitchToFashion returns
			// early and a later SwitchToBeauty actually changes the tab.
			this.currentRunwayType = RunwayType.Fashion;

            // trigger ScreenChange metric event
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Event));
            EventManager.Instance.Trigger(new ScreenChange(Screens.Feed));

            // The widget is created before any callback wiring, because every later step in this
            // method and the batch callbacks use it.
            this.feedWidget = WidgetManager.CreateWidget("Feed", WidgetType.Feed, false) as GUIFeedWidget;

            // The widget calls these delegates for profile taps, likes and end-of-vote, once for
            // the fashion feed and once for the beauty feed.
            this.feedWidget.Setup(this.GoToProfileState, this.LikeEntry, this.GetNewBatch);
            this.feedWidget.SetupBeauty(this.GoToProfileState, this.LikeEntryBeauty, this.GetNewBatchBeauty);

            this.feedWidget.SetupRunwayShows(RunwayType.Fashion, this.StartRunwayShowcase, this.AssignActiveLookSlot, this.BuyLookSlot, this.GoToApartment);

            // Headers
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BlackBackground, false);
            
            // Create the bottom bar
            this.SetupBottomScrollView(feedParams);
			
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));

            // Both feeds are requested at once. Each callback fills only its own tab, and each one
            // checks the widget for null before using it.
            this.RequestNewBatch();
            this.RequestNewBatchBeauty();

            this.SetupStartingStates(feedParams);
			
            // Subscribed last. OnExit unsubscribes it together with the look slot sync handler.
            EventManager.Instance.Subscribe(ShowcaseUpdate.Name, this.OnShowcaseUpdate);
        }

        /// <summary>
        /// Resetting both types to None lets the Switch guards run again on the next entry.
        /// </summary>
        public override void OnExit()
        {
            this.currentFeedType = FeedType.None;
            this.currentRunwayType = RunwayType.None;
            
            ExtendedBottombarScrollView.ReturnBottombar(this.bottomBar);
            WidgetManager.DestroyAllWidgets(string.Empty);
            
            EventManager.Instance.Unsubscribe(ShowcaseUpdate.Name, this.OnShowcaseUpdate);
            // This also removes the sync listener if the player leaves while a look slot purchase
            // is still waiting for the server.
            EventManager.Instance.Unsubscribe("LookSlotsSynced", this.OnLookSlotPurchaseSynced);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }

        /// <summary>
        /// Builds the main row: Vote at index 0 and Your Shows at index 1. SetupStartingStates
        /// relies on index 1 when it sets the focus line.
        /// </summary>
        private void SetupBottomScrollView(Params feedParams)
        {
            this.bottomBar = ExtendedBottombarScrollView.GetBottombar(WidgetType.Feed);
            this.bottomBar.Initialize(false);
            this.bottomBar.AddGenericButton(ExtendedBottombarSlot.Main, GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_vote, this.SwitchToVote, 0);

            // Your Shows is clickable from fame level 3. Below that a level-locked button with no
            // callback fills the same index.
            if (UserManager.LocalPlayer.Stats.FameLevel >= 3)
            {
                this.bottomBar.AddGenericButton(ExtendedBottombarSlot.Main, GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_yourShows, this.SwitchToShows, 1);
            }
            else
            {
                this.bottomBar.AddGenericButtonLevelLock(ExtendedBottombarSlot.Main, GUIManager.Instance.SpawnBottomScrollViewButtonLevelLock(), ScriptLocalization.GUIGenericText.gui_t_yourShows, 3, null, 1);
            }

            this.bottomBar.AddBackButtonSoundCallback();

            // Only a ReturnState of exactly "ApartmentState" sends the back button to the
            // apartment. Any other value, empty included, goes to the city.
            if (feedParams != null)
            {
                if (feedParams.ReturnState == "ApartmentState")
                {
                    this.bottomBar.BackButton.onClick.AddListener(this.GoToApartment);
                }
                else
                {
                    this.bottomBar.BackButton.onClick.AddListener(this.GoToCity);
                }
            }
            else
            {
                this.bottomBar.BackButton.onClick.AddListener(this.GoToCity);
            }
        }

        /// <summary>
        /// Applies the requested start tab after the bar exists. For example, Params(Vote, Beauty)
        /// first builds the voting sub-bar, then switches to beauty and moves the focus line to sub
        /// button 1, which is BEAUTY.
        /// </summary>
        private void SetupStartingStates(Params feedParams)
        {
            if (feedParams != null)
            {
                if (feedParams.StartFeedType == FeedType.Vote)
                {
                    this.SwitchToVote();
                    if (feedParams.StartRunwayType == RunwayType.Beauty)
                    {
                        this.SwitchToBeauty();
                        this.bottomBar.SetFocusLine(ExtendedBottombarSlot.Sub, 1, true);
                    }
                }
                else
                {
                    // Any start type other than Vote, None included, opens Your Shows and focuses
                    // main button 1.
                    this.SwitchToShowsEx(false);
                    this.bottomBar.SetFocusLine(ExtendedBottombarSlot.Main, 1, true);
                }
            }
            else
            {
                this.SwitchToVote();
            }
        }

        /// <summary>
        /// Shows the voting tab on its fashion sub-tab and rebuilds the sub-bar with FASHION at
        /// index 0 and BEAUTY at index 1.
        /// </summary>
        private void SwitchToVote()
        {
            // An early return keeps a repeated tap from rebuilding the sub-bar or firing the
            // onboarding events again.
            if (this.currentFeedType == FeedType.Vote)
            {
                return;
            }
            
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ExitEnterRunway"));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "VotingFashion"));

            // Kept in step with the FashionTab that is activated below, so the sub-tab guards
            // match what is on screen.
            this.currentRunwayType = RunwayType.Fashion;

            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.YourShowsTab, false);
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BeautyTab, false);
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.FashionTab, true);

            ActiveGameObjectManager.Instance.SetActive(this.bottomBar.SubBar.gameObject, true);
            // The Sub slot is cleared first so that repeated switches don't stack duplicate
            // buttons.
            this.bottomBar.Clear(ExtendedBottombarSlot.Sub);
            this.bottomBar.AddGenericButton(ExtendedBottombarSlot.Sub, GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_fashion.ToUpper(), this.SwitchToFashion, 0);
            this.bottomBar.AddGenericButton(ExtendedBottombarSlot.Sub, GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_beauty.ToUpper(), this.SwitchToBeauty, 1);

            this.currentFeedType = FeedType.Vote;
        }

        private void SwitchToShows()
        {
            this.SwitchToShowsEx(true);
        }

        /// <summary>
        /// Shows the player's own runway slots, hides both voting tabs and empties and hides the
        /// sub-bar, since Your Shows has no sub-tabs.
        /// </summary>
        private void SwitchToShowsEx(bool setupFashionTab)
        {
            if (this.currentFeedType == FeedType.YourShows)
            {
                return;
            }

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ExitVoting"));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "EnterEnterRunway"));

            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.YourShowsTab, true);
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BeautyTab, false);
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.FashionTab, false);

            this.bottomBar.Clear(ExtendedBottombarSlot.Sub);
            ActiveGameObjectManager.Instance.SetActive(this.bottomBar.SubBar.gameObject, false);

            this.currentFeedType = FeedType.YourShows;

            // The runway widget is set up again every time this tab opens, with the same callbacks
            // as in OnEnter.
            this.feedWidget.SetupRunwayShows(RunwayType.Fashion, this.StartRunwayShowcase, this.AssignActiveLookSlot, this.BuyLookSlot, this.GoToApartment);
        }

        /// <summary>
        /// Picks the ShowcaseManager starter that matches the show type. The onboarding event fires
        /// afterwards, even when StartShowcase stops early because the player lacks resources.
        /// </summary>
        private void StartRunwayShowcase(RunwayType type)
        {
            if (type == RunwayType.Beauty)
            {
                this.StartShowcase(ShowcaseManager.Instance.TryStartBeautyRunwayEvent);
            }
            else if (type == RunwayType.Fashion)
            {
                this.StartShowcase(ShowcaseManager.Instance.TryStartRunwayEvent);
            }

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "RunwayEnterLookslot"));
        }

        /// <summary>
        /// Confirms and starts a runway show for the active look slot. The first check blocks only
        /// when the player has no ticket route and no gems at all. The confirm handler then checks
        /// the actual gem cost against balances read at confirm time.
        /// </summary>
        private void StartShowcase(System.Func<PlayerLookSlot, System.Action<bool, int>, bool> startFunc)
        {
            Fashionista.Users.Player player = UserManager.LocalPlayer;
            int ticketsBalance = player.RunwayTickets;
            int gemBalance = player.Gems;

            // A ticket counts as available when one is owned or enough stars can buy one. For
            // example, with 0 tickets and stars at least RunwayTicketStarCost, this is true and
            // the early gem check is skipped.
            bool usesTicket = (ticketsBalance > 0) || (player.Stars >= DynamicGameSettings.PlayerSettings.RunwayTicketStarCost);

            if (!usesTicket && gemBalance <= 0)
            {
                // out of resources
                OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Runway);
                return;
            }

            GameObject[] removables = new GameObject[0];
            // The handler captures player and startFunc and only runs when the popup is confirmed,
            // so balances may have changed since the checks above.
            System.Action runwayWithCostHandler = () =>
            {
                // With no ticket left, the gem cost must be covered in full. Having fewer gems
                // than RunwayEventGemCost shows the out-of-gems popup instead of starting.
                if (player.RunwayTickets == 0 && player.Gems < DynamicGameSettings.EventSettings.RunwayEventGemCost)
                {
                    // Out of gems for ticket
                    OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Runway);
                    return;
                }

                // A false return means the start was refused right away. Server-side failure comes
                // back later through OnRunwayStartedCallback.
                if (!startFunc.Invoke(UserManager.LocalPlayer.ActiveLookSlot, this.OnRunwayStartedCallback))
                {
                    // failed to add runway event with probably to few uses left
                    BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                    popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_runwayCap;
                }
            };
            string popupDescription = ScriptLocalization.GUI___Popups.gui_p_submitToRunway + "\n<size=90>";
            if (usesTicket)
            {
                popupDescription += DynamicGameSettings.PlayerSettings.RunwayTicketStarCost + "<quad class=\"star\"></size>";
            }
            else
            {
                popupDescription += DynamicGameSettings.EventSettings.RunwayEventGemCost + "<quad class=\"gems\"></size>";
            }

            StartRunwayPopup.Create(removables, runwayWithCostHandler);
        }

        /// <summary>
        /// Result of a runway start request. On success it refreshes the event and runway buttons,
        /// grants the achievement and offers a Facebook share when a showcase id came back.
        /// </summary>
        private void OnRunwayStartedCallback(bool success, int showcaseId = 0)
        {
            // The response can arrive when no widget is set, so the method returns before touching
            // UI.
            if (this.feedWidget == null)
            {
                return;
            }

            if (!success)
            {
                // failed to add runway event with probably to few uses left
                BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_RunwayError;
                return;
            }

            this.feedWidget.UpdateEventButtons();
            this.feedWidget.UpdateRunwayButtons(showcaseId);
            Fashionista.SocialPlatform.SocialAccounts.GrantAchievement(AuthType.GooglePlay, "RUNWAY_ACHIEVEMENT_ID");

            // A zero id cannot be shared, so only an error is logged.
            if (showcaseId == 0)
            {
                Debug.LogError("[ApartmentState:OnRunwaySuccesCallback] Tried to share runway event to facebook but showcaseId was 0");
            }
            else
            {
                this.ShareRunwayToFacebook(showcaseId);
            }
        }

        /// <summary>
        /// The share button checks for a Facebook credential first. Without one, the player is
        /// asked to link accounts, and the connect completion shares the same showcase id, which
        /// the lambdas capture.
        /// </summary>
        private void ShareRunwayToFacebook(int showcaseId)
        {
            BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.RunwayFBShare);
            popup.Button1.onClick.AddListener(() =>
            {
                if (!CredentialManager.HasCredential(AuthType.Facebook))
                {
                    PromptPopup.Create(ScriptLocalization.GUI___Notifications.gui_n_wantToConnect, ScriptLocalization.GUI___Buttons.gui_b_linkAccounts, () =>
                    {
                        SocialAccounts.Facebook.ConnectHandler.Connect((status, result) => { this.OnFacebookConnectComplete(status, result, showcaseId); }, ConnectOptions.None);
                    });
                }
                else
                {
                    ShowcaseManager.Instance.ShareRunewayToFacebook(showcaseId);
                }
            });
        }

        /// <summary>
        /// Shares once the connect flow completes. The status and result are passed in but not
        /// read.
        /// </summary>
        private void OnFacebookConnectComplete(SocialConnectStatus status, ConnectResult result, int showcaseId)
        {
            ShowcaseManager.Instance.ShareRunewayToFacebook(showcaseId);
        }

        /// <summary>
        /// When a fashion or beauty runway showcase is removed, the runway buttons are refreshed
        /// with id 0. Other showcase types and other update types are ignored.
        /// </summary>
        private void OnShowcaseUpdate(EventBase eventInstance)
        {
            ShowcaseUpdate instance = eventInstance as ShowcaseUpdate;
            ShowcaseEvent showcase = instance.Showcase;
            if (showcase.Type == ShowcaseEventType.BeautyRunway || showcase.Type == ShowcaseEventType.Runway)
            {
                if (instance.Type == ShowcaseUpdate.UpdateType.Remove)
                {
                    this.feedWidget.UpdateRunwayButtons(0);
                }
            }
        }

        /// <summary>
        /// Only a slot index different from the active one changes the slot and plays the switch
        /// sound and click event.
        /// </summary>
        private void AssignActiveLookSlot(int i)
        {
            Player player = UserManager.LocalPlayer;
            if (player.UserData.activeLookSlotIndex != i)
            {
                player.SetActiveLookSlot(i);
                EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.SwitchLook));
                EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 3));
            }
        }

        /// <summary>
        /// Asks the player to confirm unlocking a look slot for its gem cost. The new slot inherits
        /// the active slot's preset and outfit, and gems are only deducted after a server sync
        /// succeeds or when no sync was started.
        /// </summary>
        private void BuyLookSlot(PlayerLookSlot lookSlot)
        {
            Player player = UserManager.LocalPlayer;
            int lookSlotGemCost = lookSlot.GemCost;

            this.currentLookSlotPurchaseCost = lookSlotGemCost;

            // Affordability is checked when the player confirms, not when the popup opens.
            UnityAction handler = () =>
            {
                // check if player can afford it and it is not already unlocked
                if (player.HasGems(lookSlotGemCost))
                {
                    EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.UnlockLook));
                    lookSlot.Unlock();
                    lookSlot.SetInheritedData(player.ActiveLookSlot.PresetData, player.ActiveLookSlot.LookOutfit);
                    // When a sync request starts, a loading popup blocks input and the purchase
                    // finishes in OnLookSlotPurchaseSynced. When no request starts, the gems are
                    // deducted right away.
                    if (SyncManager.SyncChanges(out this.currentSyncRequestId))
                    {
                        // keep this popup open until we did get feedback from server, so that the player cannot progress until this was executed.
                        // The check on resources can not be circumvented that way
                        this.loadingPopup = LoadingPopup.Create(false);
                        EventManager.Instance.Subscribe("LookSlotsSynced", this.OnLookSlotPurchaseSynced);
                    }
                    else
                    {
                        this.FinishLookSlotPurchase(lookSlotGemCost);
                    }
                }
                else
                {
                    OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Lookslot);
                }
            };

            string text = ScriptLocalization.GUIGenericText.gui_t_unlocklookslot + "\n<size=90>" + lookSlotGemCost + "<quad class=\"gems\"></size>";
            var popup = PromptPopup.Create(text, handler, null);
        }

        /// <summary>
        /// Handles sync results and finishes only the purchase whose request id matches. Either way
        /// it unsubscribes and removes the loading popup.
        /// </summary>
        private void OnLookSlotPurchaseSynced(EventBase e)
        {
            LookSlotsSynced instance = e as LookSlotsSynced;

            // Sync events from other requests fall through here and the subscription stays active.
            if (instance.RequestID != this.currentSyncRequestId)
            {
                return;
            }

            EventManager.Instance.Unsubscribe("LookSlotsSynced", this.OnLookSlotPurchaseSynced);
            if (this.loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup, false);
            }

            // check if there went something wrong
            if (instance.HasError)
            {
                // just use removeGemsSilent here because even if it is not yet synced our waiting popup will prevent it from being removed incorrectly
                Player player = UserManager.LocalPlayer;
                player.RemoveGemsSilent(this.currentLookSlotPurchaseCost);
                return;
            }

            // The saved cost is used, so the amount charged matches what the prompt showed.
            this.FinishLookSlotPurchase(this.currentLookSlotPurchaseCost);
        }

        /// <summary>
        /// Deducts the gems and refreshes the slot holders so the unlocked slot appears.
        /// </summary>
        private void FinishLookSlotPurchase(int lookSlotCost)
        {
            Player player = UserManager.LocalPlayer;
            player.RemoveGems(lookSlotCost);

            this.feedWidget.UpdateSlotHolders();
        }

        /// <summary>
        /// Clears the old fashion batch and its UI before requesting, so a stale batch is never
        /// voted on while the request is pending.
        /// </summary>
        private void RequestNewBatch()
        {
            this.feedBatch = null;
            this.feedWidget.ResetProgressBar(false);
            this.feedWidget.Clear();
            FeedManager.Instance.RequestBatch(this.BatchRequestedCallback);
        }

        private void RequestNewBatchBeauty()
        {
            this.feedBatchBeauty = null;
            this.feedWidget.ResetProgressBar(true);
            this.feedWidget.ClearBeauty();
            BeautyFeedManager.Instance.RequestBatch(this.BatchRequestedBeautyCallback);
        }

        /// <summary>
        /// Error popups send the player to the city. On success, the batch is stored before the
        /// widget check, so it exists even when there is no widget to draw it on.
        /// </summary>
        private void BatchRequestedCallback(FeedBatch batch, RequestError requestError, BackendError backendError)
        {
            if (requestError != RequestError.Ok)
            {
                Helpers.RequestErrorPopups.CreateRequestErrorPopup(requestError, this.GoToCity);
                return;
            }

            if (backendError != BackendError.Ok)
            {
                Helpers.RequestErrorPopups.CreateBackendErrorPopup(backendError, this.GoToCity);
                return;
            }

            this.feedBatch = batch;

            if (this.feedWidget == null)
            {
                return;
            }

            // An empty batch shows the no-entries text and creates no entry.
            if (this.feedBatch.Count == 0)
            {
                Debug.LogWarning("[FeedState:BatchRequestedCallback]: No Entries to show!");
                this.feedWidget.ShowNoEntriesText(true);
                return;
            }

            // While runway voting onboarding is unfinished, the batch is limited with VoteUntil
            // using the onboarding setting.
            if (!OnboardingHelper.IsRunwayVotingCompleted)
            {
                this.feedBatch.VoteUntil(DynamicGameSettings.Onboarding.NumFeedBatches);
            }

            this.feedWidget.ShowNoEntriesText(false);

			this.CreateNextFeedEntry(this.feedBatch.CurrentEntry);
        }

        /// <summary>
        /// Same flow as BatchRequestedCallback, applied to the beauty batch and the beauty widget
        /// parts.
        /// </summary>
        private void BatchRequestedBeautyCallback(BeautyFeedBatch batch, RequestError requestError, BackendError backendError)
        {
            if (requestError != RequestError.Ok)
            {
                Helpers.RequestErrorPopups.CreateRequestErrorPopup(requestError, this.GoToCity);
                return;
            }

            if (backendError != BackendError.Ok)
            {
                Helpers.RequestErrorPopups.CreateBackendErrorPopup(backendError, this.GoToCity);
                return;
            }

            this.feedBatchBeauty = batch;

            if (this.feedWidget == null)
            {
                return;
            }

            if (this.feedBatchBeauty.Count == 0)
            {
                Debug.LogWarning("[FeedState:BatchRequestedBeautyCallback]: No Entries to show!");
                this.feedWidget.ShowNoBeautyEntriesText(true);
                return;
            }

            if (!OnboardingHelper.IsRunwayVotingCompleted)
            {
                this.feedBatchBeauty.VoteUntil(DynamicGameSettings.Onboarding.NumFeedBatches);
            }

            this.feedWidget.ShowNoBeautyEntriesText(false);

            this.CreateNextFeedEntryBeauty(this.feedBatchBeauty.CurrentEntry);
        }

        /// <summary>
        /// Called by the widget after a vote. VoteAndProceed records the vote and reports whether
        /// another entry follows. When none follows, or no batch is loaded, the batch is submitted
        /// for a reward and a new one is requested.
        /// </summary>
        public void GetNewBatch(int slotId)
        {
            if (this.feedBatch != null && this.feedBatch.VoteAndProceed(slotId))
            {
                this.CreateNextFeedEntry(this.feedBatch.CurrentEntry);
            }
            else
            {
                // The black background covers the screen until OnFeedReward hides it.
                ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BlackBackground, true);
                FeedManager.Instance.SubmitBatch(this.OnFeedReward);
                this.RequestNewBatch();
            }           
        }

        /// <summary>
        /// Same flow as GetNewBatch, for the beauty feed, with BeautyFeedManager submitting.
        /// </summary>
        public void GetNewBatchBeauty(int slotId)
        {
            if (this.feedBatchBeauty != null && this.feedBatchBeauty.VoteAndProceed(slotId))
            {
                this.CreateNextFeedEntryBeauty(this.feedBatchBeauty.CurrentEntry);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BlackBackground, true);
                BeautyFeedManager.Instance.SubmitBatch(this.OnFeedReward);
                this.RequestNewBatchBeauty();
            }
        }

        /// <summary>
        /// Turns a submit result into a reward popup. A failed submit, or a gems, fans and cash
        /// total of zero, hides the black background at once.
        /// </summary>
        private void OnFeedReward(FeedReward eventData, bool success)
        {
            if (!success)
            {
                ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BlackBackground, false);
                return;
            }

            string header = null;

            // For example, 0 gems, 0 fans and 0 cash give 0 here, and no popup is shown even when
            // a fame reward is set.
            int totalGetResources = eventData.GemsReward + eventData.FansReward + eventData.CashReward;
            if (totalGetResources == 0)
            {
                ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BlackBackground, false);
                return;
            }

            List<RewardPopup.RewardTypeAndAmount> getResourcesList = new List<RewardPopup.RewardTypeAndAmount>(4);
            // Gems or fame above zero select the daily reward header and add a gems row first.
            // Otherwise the small feed reward header is used.
            bool isSpecialReward = ((eventData.GemsReward > 0) || (eventData.FameReward > 0));
            if (isSpecialReward)
            {
                header = ScriptLocalization.GUIGenericText.gui_t_dailyReward;
                getResourcesList.Add(new RewardPopup.RewardTypeAndAmount(eventData.GemsReward, ResourceType.Gems));
            }
            else
            {
                header = ScriptLocalization.GUIGenericText.gui_t_feedSmallReward;
            }

            if (eventData.CashReward != 0)
            {
                getResourcesList.Add(new RewardPopup.RewardTypeAndAmount(eventData.CashReward, ResourceType.Cash));
            }
            if (eventData.FansReward != 0)
            {
                getResourcesList.Add(new RewardPopup.RewardTypeAndAmount(eventData.FansReward, ResourceType.Fans));
            }
            if (eventData.FameReward != 0)
            {
                getResourcesList.Add(new RewardPopup.RewardTypeAndAmount(eventData.FameReward, ResourceType.Fame));
            }

            // The black background stays up until the popup's background button is clicked.
            RewardPopup rewardPopup = RewardPopup.CreateRewardPopup(header, string.Empty, RewardPopup.RewardType.FeedReward, null, getResourcesList.ToArray());
            rewardPopup.BackgroundButton.onClick.AddListener(() =>
            {
                ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BlackBackground, false);
            });
        }

		/// <summary>
		/// Switches the voting view to its fashion sub-tab and fires the onboarding events for
		/// leaving beauty and entering fashion. Nothing happens when fashion is already showing.
		/// </summary>
		private void SwitchToFashion()
		{
			if (this.currentRunwayType == RunwayType.Fashion)
			{
				return;
			}

            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BeautyTab, false);
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.FashionTab, true);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ExitVotingBeauty"));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "VotingFashion"));

			this.currentRunwayType = RunwayType.Fashion;
		}
		
		/// <summary>
		/// Mirror of SwitchToFashion for the beauty sub-tab.
		/// </summary>
		private void SwitchToBeauty()
		{
			if (this.currentRunwayType == RunwayType.Beauty)
			{
				return;
			}

            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.BeautyTab, true);
            ActiveGameObjectManager.Instance.SetActive(this.feedWidget.FashionTab, false);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ExitVotingFashion"));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "VotingBeauty"));

			this.currentRunwayType = RunwayType.Beauty;
		}

        /// <summary>
        /// Draws the given entry and updates the fashion progress bar from the batch index and
        /// count.
        /// </summary>
        private void CreateNextFeedEntry(FeedGameEntry feedGameEntry)
        {
            this.feedWidget.SetupFeedEntry(feedGameEntry);
            this.feedWidget.SetupProgressBar(this.feedBatch.CurrentIndex, this.feedBatch.Count, GetCurrentReward(), false);
        }

        private void CreateNextFeedEntryBeauty(BeautyFeedGameEntry feedGameEntry)
        {
            this.feedWidget.SetupFeedEntryBeauty(feedGameEntry);
            this.feedWidget.SetupProgressBar(this.feedBatchBeauty.CurrentIndex, this.feedBatchBeauty.Count, GetCurrentReward(), true);
        }

        /// <summary>
        /// Maps the FeedManager reward count to the marker on the progress bar: 0 or below gives
        /// Big, 1 to 5 gives Small, and 6 or more gives None. Both feeds read the fashion
        /// FeedManager here.
        /// </summary>
        private static RewardType GetCurrentReward()
        {
            RewardType rewardType = RewardType.None;
            if (FeedManager.Instance.RewardCount <= 0)
            {
                rewardType = RewardType.Big;
            }
            else if (FeedManager.Instance.RewardCount <= 5)
            {
                rewardType = RewardType.Small;
            }

            return rewardType;
        }

        private void LikeEntry(int slotId)
        {
            // Taps are ignored while the widget is not ready to vote, which also skips the like
            // sound.
            if (!this.feedWidget.ReadyToVote())
            {
                return;
            }

            this.feedWidget.OnVote(slotId);
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.FeedLike));
        }

        private void LikeEntryBeauty(int slotId)
        {
            this.feedWidget.OnVoteBeauty(slotId);
        }

        private void GoToCity()
        {
            IngameState ingameState = this.ParentStateAs<IngameState>();
            if (ingameState.HUDSubStateManager.CurrentState == this)
            {
                // Opened from the HUD menu: going back closes it over the city
                ingameState.CloseHUDState();
                return;
            }

            // When some other HUD state is current, the whole state changes to the world view.
            this.CreateAndChangeState("WorldState", null);
        }

        private void GoToApartment()
        {
            this.CreateAndChangeState("ApartmentState", null);
        }

        /// <summary>
        /// Fires the onboarding step and opens the tapped user's profile as a HUD sub-state,
        /// passing true to StartHUDState.
        /// </summary>
        private void GoToProfileState(Fashionista.Users.User user)
        {
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "VotingDoneFashion"));
            IngameState ingameState = this.ParentStateAs<IngameState>();
            ingameState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(user, false), true);
        }
    }
}
