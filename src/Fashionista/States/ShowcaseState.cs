/*
 * Drives the event-preparation screen, where the player picks enlisted models for a showcase and
 * is then sent to dress-up or back to the event screen. OnEnter reads the Params and takes one of
 * several paths: sync and then go to the world, sync and then go to dress-up with preselected
 * models, build the widgets and wait for picks, or submit a finished collection straight to the
 * preparation manager. SyncCollection stores a continuation in goToMethod. OnDataSynced runs it
 * when the matching SyncComplete event arrives without error, and it runs at once if no sync was
 * started. The picks live in the model scroll view once it exists, and in preselectedModels before
 * that.
 */
namespace Fashionista.States
{
    using System;
    using System.Collections.Generic;
    using Backend.Requests;
    using Fashionista.Cache;
    using Fashionista.Collections;
    using Fashionista.Events;
    using Fashionista.Game;
    using Fashionista.GUI;
    using Fashionista.GUI.Buttons;
    using Fashionista.GUI.Helpers;
    using Fashionista.GUI.Popups;
    using Fashionista.GUI.Widgets;
    using Fashionista.Helpers;
    using Fashionista.Onboarding;
    using Fashionista.Game.Showcase;
    using Fashionista.Syncing;
    using Fashionista.Users;
    using Foundation.Events;
    using Foundation.GUI;
    using Foundation.States;
    using UnityEngine;
    using Webp;

    public class ShowcaseState : LocationState
    {
        /// <summary>
        /// Contains all the starting params to this state.
        /// </summary>
        public class Params : StateParams
        {
            /// <summary>
            /// Whether to skip presetting and immidiately start the showcase.
            /// </summary>
            public bool StartEvent = false;
            /// <summary>
            /// Showcase being prepared. When null, OnEnter either reuses the showcase kept from an
            /// earlier entry or submits a finished collection.
            /// </summary>
            public ShowcaseEvent Showcase = null;
            /// <summary>
            /// Models chosen before entering. With a Showcase they are preselected and the state
            /// heads straight to dress-up; without one they are submitted when StartEvent is set
            /// and the slot is Finished.
            /// </summary>
            public EnlistedModel[] ShowcaseModels = null;
            /// <summary>
            /// Slot handed to ShowcaseHelper.GetUsableCollection as the one to reuse; if a
            /// different slot comes back, that slot's first outfit is cleared.
            /// </summary>
            public PlayerCollectionSlot CollectionSlot = null;

            /// <summary>
            /// Resumes a showcase that has no models yet, so OnEnter builds the selection widgets.
            /// </summary>
            public Params(ShowcaseEvent showcase)
            {
                this.Showcase = showcase;
            }

            /// <summary>
            /// Preselects models, so OnEnter syncs and goes straight to dress-up.
            /// </summary>
            public Params(ShowcaseEvent showcase, params EnlistedModel[] models)
            {
                this.Showcase = showcase;
                this.ShowcaseModels = models;
            }

            /// <summary>
            /// Used without a showcase: when startEvent is true and the slot is Finished, OnEnter
            /// submits the models directly.
            /// </summary>
            public Params(EnlistedModel[] models, PlayerCollectionSlot slot, bool startEvent)
            {
                this.ShowcaseModels = models;
                this.CollectionSlot = slot;
                this.StartEvent = startEvent;
            }
        }

        /// <summary>
        /// Null until Setup runs; whether it exists decides if selectedModels reads from the scroll
        /// view or from preselectedModels.
        /// </summary>
        private GUIShowcaseWidget showcaseWidget;
        private GUIAssignOutfitWidget assignOutfitWidget;
        private List<StudioCollectionButton> studioButtons = new List<StudioCollectionButton>();

        private ShowcaseEvent currentShowcase;

        private PlayerCollectionSlot currentCollection;
        private BottombarScrollView bottomScrollWidget;

        private BasicPopup loadingPopup;
        /// <summary>
        /// ID of the sync request this state last started. SyncComplete events with any other ID
        /// only close the loading popup.
        /// </summary>
        private int syncRequestID = 0;
        /// <summary>
        /// Continuation that runs after a successful sync, or at once when SyncChanges starts no
        /// request.
        /// </summary>
        private Action goToMethod;

        private List<EnlistedModel> preselectedModels;
        /// <summary>
        /// Resolves to the scroll view's selection once Setup has created the widget, and otherwise
        /// to the models passed in through Params, which may be null.
        /// </summary>
        private List<EnlistedModel> selectedModels { get { return this.showcaseWidget ? this.showcaseWidget.ModelScrollView.SelectedModels : this.preselectedModels; } }
        /// <summary>
        /// Animated renderers under the showcase widget that Update polls until one is ready; the
        /// array is then set to null so the polling stops.
        /// </summary>
        private Webp.WebpSpriteRenderer[] showcaseWidgetRenderers;

        public override void OnEnter(StateParams stateParams)
        {
            // Subscribed before any branch so that a sync started below is heard; OnExit removes
            // the handler.
            EventManager.Instance.Subscribe("SyncComplete", this.OnDataSynced);
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Event));
            EventManager.Instance.Trigger(new ScreenChange(Metrics.Screens.Event_Preparation));

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, this.StateName));

            Params param = stateParams as Params;
            if (param == null)
            {
                // Force start back at Event
                this.SyncCollection(this.GotoWorld);
            }
            else if (param.Showcase != null)
            {
                // Preselected models skip the selection screen: the collection is resolved first,
                // then a sync runs and GoToDressup follows.
                if (param.ShowcaseModels != null)
                {
                    this.GetUsableCollection(param.CollectionSlot);
                    this.preselectedModels = new List<EnlistedModel>(param.ShowcaseModels);
                    this.currentShowcase = param.Showcase;
                    this.SyncCollection(this.GoToDressup);
                }
                else
                {
                    // Continue the showcase that is already created,
                    // but we never started to be actually assigned models to.
                    this.Setup(param.Showcase);
                    this.GetUsableCollection(param.CollectionSlot);
                }
            }
            // No Showcase, likely not our state to setup
            // Reuse our current parameters...
            else
            {
                // Without a slot to start with, the widgets are rebuilt for the showcase kept in
                // currentShowcase from an earlier entry.
                if (param.CollectionSlot == null || !param.StartEvent)
                {
                    this.Setup(this.currentShowcase);
                    this.GetUsableCollection(param.CollectionSlot);
                    return;
                }

                // Only a Finished slot is submitted here; any other status takes no further step
                // in this method.
                if (param.CollectionSlot.CollectionStatus == CollectionStatus.Finished)
                {
                    // Sync not needed, there's a full collection.
                    this.currentCollection = param.CollectionSlot;
                    this.SubmitShowcase(param.ShowcaseModels, param.CollectionSlot);
                }
            }
        }

        public override void OnLeaving(string newState)
        {
            // Only going back to the world, the apartment or the event screen ends the
            // preparation; a move to dress-up keeps the showcase flagged as preparing.
            if (newState == "WorldState" || newState == "ApartmentState" || newState == "EventState")
            {
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "LeftEvent"));

                // Whenever we leave the event preparation, make sure to flip back preparing to show the other thought.
                ShowcaseManager.Instance.SetPreparingEvent(this.currentShowcase, false);
            }
        }

        public override void OnExit()
        {
            // Removes both handlers that OnEnter and Setup may have added.
            EventManager.Instance.Unsubscribe("SyncComplete", this.OnDataSynced);
            EventManager.Instance.Unsubscribe("CacheDataUpdated", this.OnCacheChange);

            BottombarScrollView.ReturnBottombar(this.gameObject);

            // Clears whichever list selectedModels currently resolves to, so the picks do not
            // carry over to the next entry.
            var list = this.selectedModels;
            if (list != null)
            {
                list.Clear();
            }
            // Studio buttons are returned to the GUI manager's pool before the list is emptied.
            for (int i = 0; i < this.studioButtons.Count; i++)
            {
                StudioCollectionButton button = this.studioButtons[i];
                GUIManager.Instance.DespawnResetable(button);
            }

            this.studioButtons.Clear();
            WidgetManager.DestroyAllWidgets(string.Empty);

            if (this.loadingPopup)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
                this.loadingPopup = null;
            }

            if (this.showcaseWidget)
            {
                this.showcaseWidget.ModelScrollView.Reset();
            }

            //Always clean by end of exit
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, this.StateName));
        }

        /// <summary>
        /// Builds the showcase widget, the bottom bar and the model scroll view for the given
        /// showcase. If the preparation manager has no available models yet, the buttons are not
        /// built; the state waits for CacheDataUpdated, which OnCacheChange handles.
        /// </summary>
        private void Setup(ShowcaseEvent showcase)
        {
            this.currentShowcase = showcase;

            // Setup Showcase Character Widget
            this.showcaseWidget = WidgetManager.CreateWidget("Showcase") as GUIShowcaseWidget;
            this.showcaseWidgetRenderers = this.showcaseWidget.GetComponentsInChildren<Webp.WebpSpriteRenderer>();

            // Bottombar
            this.bottomScrollWidget = BottombarScrollView.GetBottombar(this.gameObject);
            this.bottomScrollWidget.Initialize();
            this.bottomScrollWidget.AddBackButtonSoundCallback();
            // Back always leads to the event screen, not to the previous state.
            this.bottomScrollWidget.BackButton.onClick.AddListener(this.GotoEvents);
            this.bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.GUIGenericText.gui_t_event);

            //  Scrollable setup
            RectTransform scrollViewTransform = this.showcaseWidget.ScrollRect.transform as RectTransform;
            // Scroll handling is sized from the grid layout's cell size and spacing.
            ScrollViewSettings scrollSettings = new ScrollViewSettings(this.showcaseWidget.ModelList as RectTransform, scrollViewTransform, this.showcaseWidget.gridLayout.cellSize, this.showcaseWidget.gridLayout.spacing);
            this.showcaseWidget.ModelScrollView.SetupScrollViewHandling(this.showcaseWidget.ScrollRect, scrollSettings);

            EnlistedModel[] models = ShowcaseManager.Instance.PreparationManager.AvailableModels;
            if (models != null && models.Length > 0)
            {
                this.SetupModelButtons();
            }
            else
            {
                EventManager.Instance.Subscribe("CacheDataUpdated", this.OnCacheChange);
            }
        }

        /// <summary>
        /// Asks ShowcaseHelper for a slot, preferring reuseSlot. When a different slot is returned,
        /// its first outfit is cleared so the new collection starts empty; the returned slot is
        /// used as non-null and as having at least one outfit.
        /// </summary>
        private void GetUsableCollection(PlayerCollectionSlot reuseSlot = null)
        {
            PlayerCollectionSlot slot = ShowcaseHelper.GetUsableCollection(reuseSlot);
            if (slot != reuseSlot)
            {
                PlayerOutfit outfit = slot.AllOutfits[0] as PlayerOutfit;
                outfit.Clear();
            }

            this.currentCollection = slot;
        }

        private void GotoWorld()
        {
            this.CreateAndChangeState("WorldState");
        }

        private void GotoEvents()
        {
            this.CreateAndChangeState("EventState");
        }

        /// <summary>
        /// Builds the model buttons only when the models are ready, the spinner is still visible
        /// and at least one friend or recommended friend is cached. SetupModelButtons hides the
        /// spinner and ModelsReady is reset, so later cache updates do nothing.
        /// </summary>
        private void OnCacheChange(EventBase eventInstance)
        {
            ShowcasePreparationManager prep = ShowcaseManager.Instance.PreparationManager;
            if (prep.ModelsReady && this.showcaseWidget.LoadingSpinner.activeSelf && (EnlistedModelCache.NumFriends + EnlistedModelCache.NumRecommendedFriends) > 0)
            {
                prep.OnPreparationBegin(this.currentShowcase);
                this.SetupModelButtons();
                prep.ModelsReady = false;
            }
        }

        /// <summary>
        /// While the exit transition is not done, each renderer is polled; the first one ready to
        /// render triggers OnFadeOutEarly, and clearing the array stops further checks.
        /// </summary>
        public void Update()
        {
            if (this.IsExitTransitionDone() == false && this.showcaseWidgetRenderers != null)
            {
                foreach (WebpRenderer spriteRenderer in this.showcaseWidgetRenderers)
                {
                    int frame = 1;
                    if (spriteRenderer.ReadyToRender(out frame))
                    {
                        this.OnFadeOutEarly();
                        this.showcaseWidgetRenderers = null;
                        break;
                    }
                }
            }
        }

        #region ModelScrollView vars
        /// <summary>
        /// Opens a collection viewer whose back button destroys only that widget and leaves this
        /// screen in place.
        /// </summary>
        private void GoToViewCollection(UserCollectionSlot collection)
        {
            GUIViewCollectionWidget collectionView = WidgetManager.CreateWidget("ViewCollection") as GUIViewCollectionWidget;
            collectionView.BackButton.onClick.AddListener(() => { WidgetManager.DestroyWidget("ViewCollection"); });
            collectionView.SetupModels(collection, 1);
        }

        /// <summary>
        /// Hides the spinner and fills the scroll view with the available models. A model click
        /// goes to SelectModel and the profile action goes to GoToProfileState.
        /// </summary>
        private void SetupModelButtons()
        {
            ActiveGameObjectManager.Instance.SetActive(this.showcaseWidget.LoadingSpinner, false);
            EnlistedModel[] models = ShowcaseManager.Instance.PreparationManager.AvailableModels;
            this.showcaseWidget.ModelScrollView.Setup(models, this.SelectModel, null, this.GoToProfileState);
        }

        private void GoToProfileState(User user)
        {
            IngameState ingameState = this.ParentStateAs<IngameState>();
            ingameState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(user, false));
        }

        /// <summary>
        /// Toggles a model in the selection and refuses to add beyond the collection's outfit
        /// count. For example, with 3 outfits and 3 models already picked, clicking a fourth
        /// unpicked model changes nothing.
        /// </summary>
        private void SelectModel(HireModelButton button, EnlistedModel model)
        {
            if (this.selectedModels.Contains(model))
            {
                this.selectedModels.Remove(model);
            }
            else
            {
                if (this.selectedModels.Count < this.currentCollection.NumOutfits)
                {
                    this.selectedModels.Add(model);
                }
            }

            //Sync and prepare
            if(this.selectedModels.Count == 1)
            {
                this.SyncCollection(this.GoToDressup);
            }
        }
        #endregion

        /// <summary>
        /// Pairs each selected model with an outfit, up to the smaller of the slot's outfit count
        /// and the model count; 4 outfits and 2 models register 2 pairs. Outfits come from
        /// outfitInfo at the same index when it is given, and from the slot otherwise. The
        /// collection is then set, the preparation is ended, and the state moves to the event
        /// screen.
        /// </summary>
        private void SubmitShowcase(EnlistedModel[] selectedModels, PlayerCollectionSlot slot, List<GUIAssignOutfitWidget.AssignOutfitInfo> outfitInfo = null)
        {
            ShowcasePreparationManager prep = ShowcaseManager.Instance.PreparationManager;

            for (int i = 0; i < slot.NumOutfits && i < selectedModels.Length; ++i)
            {
                EnlistedModel model = selectedModels[i];
                UserOutfit outfit = outfitInfo != null ? outfitInfo[i].AssignedOutfit : slot.AllOutfits[i];
                // Each entry carries the user's stat ID, the outfit's server ID and the model's
                // enlistment ID.
                prep.AddShowcaseModel(new ShowcaseStartSendData.ShowcaseUser(model.User.Stats.ID, outfit.ServerID, model.EnlistmentID), model);
            }

            // We need both CollectionSlot and Models set to swap to the Event State.
            // Models are always set.
            prep.SetShowcaseCollection(slot);
            prep.OnPreparationEnd();

            this.GotoEvents();
        }

        /// <summary>
        /// Clears the scroll view, then hands the collection, the selection as an array and the
        /// showcase to DressUpState.
        /// </summary>
        private void GoToDressup()
        {
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Showcase, 2));
            if (this.showcaseWidget)
            {
                this.showcaseWidget.ModelScrollView.Clear();
            }

            var param = new DressUpState.Params(DressupType.Showcase, this.currentCollection, this.selectedModels.ToArray(), this.currentShowcase);
            this.CreateAndChangeState("DressUpState", param);
        }

        /// <summary>
        /// Stores the callback first so that OnDataSynced can run it later. When SyncChanges starts
        /// a request, it records the request ID, shows at most one loading popup and returns true;
        /// otherwise the callback runs at once and false is returned.
        /// </summary>
        private bool SyncCollection(Action callback)
        {
            this.goToMethod = callback;

            if (SyncManager.SyncChanges(out this.syncRequestID))
            {
                if (this.loadingPopup == null)
                {
                    this.loadingPopup = LoadingPopup.Create(false);
                }
                return true;
            }

            if (this.goToMethod != null)
            {
                this.goToMethod();
            }

            return false;
        }

        /// <summary>
        /// Closes the loading popup on every SyncComplete, even one for another request, and
        /// continues only for a matching ID. Timeouts and request errors show an error popup and
        /// return, so the continuation does not run; other error results return silently.
        /// </summary>
        private void OnDataSynced(EventBase e)
        {
            Fashionista.Events.SyncComplete syncEvent = e as Fashionista.Events.SyncComplete;
            if (this.loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
                this.loadingPopup = null;
            }

            if (syncEvent.RequestID != this.syncRequestID)
            {
                return;
            }

            if (syncEvent.HasError)
            {
                if (syncEvent.Result == SyncResult.Timeout)
                {
                    RequestErrorPopups.CreateRequestErrorPopup(RequestError.Timeout);
                }
                else if (syncEvent.Result == SyncResult.RequestError)
                {
                    RequestErrorPopups.CreateRequestErrorPopup((RequestError)syncEvent.ErrorCode);
                }
                return;
            }

            if (this.goToMethod != null)
            {
                this.goToMethod();
            }
        }
    }
}
