/*
 * Drives the studio screen, which shows the local player's collection slots as buttons inside an
 * overview widget, plus a bottom scroll bar borrowed from the parent IngameState.
 * SetupCollectionsOverview builds the widget once per visit and after that rebuilds only the
 * button list. It runs on entry, on each "CollectionSlotsSynced" event, and as the callback after
 * slot purchases and destroy or unfinished-state actions. Each button can go to dress-up, open a
 * collection viewer, or launch a collection; a launch reply is parsed, recorded on the player, and
 * then the empty-state text is refreshed. OnExit despawns the buttons and drops the event
 * subscription made in OnEnter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Game.Audio;
using Fashionista.Game;
using Fashionista.Metrics;
using Fashionista.Onboarding;
using Fashionista.Restore;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using UnityEngine;
using Backend.Assets;
using Backend.Requests;

namespace Fashionista.States
{
    public class StudioState : LocationState
    {
        /// <summary>
        /// Buttons spawned for the current slot list; each one is despawned through GUIManager
        /// before the list is cleared, so a rebuild does not keep stale buttons around.
        /// </summary>
        private readonly List<StudioCollectionButton> studioButtons = new List<StudioCollectionButton>();

        //--------------
        // Overview view
        //--------------

        private GUICollectionsOverviewWidget collectionsOverviewWidget;
        private GUIBottomScrollViewWidget bottomScrollWidget;

        //-------------
        // Studio view    
        //-------------

        private MeshTemplateType currentCategory;


        public override void OnEnter(StateParams stateParams)
        {
            EventManager.Instance.Trigger(new ScreenChange(Screens.Studio));

            // Runs before the subscription below, so a sync event can only rebuild an overview
            // that already exists.
            SetupCollectionsOverview();


            // Paired with the Unsubscribe in OnExit using the same handler.
            EventManager.Instance.Subscribe("CollectionSlotsSynced", OnCollectionSlotsSynced);
        }

        public override void OnExit()
        {
            // Buttons are only created after the overview widget exists, so a null widget means
            // there is nothing to despawn.
            if (collectionsOverviewWidget != null)
            {
                for (int i = 0; i < studioButtons.Count; i++)
                {
                    GUIManager.Instance.DespawnResetable(studioButtons[i]);
                }

                studioButtons.Clear();
            }

            WidgetManager.DestroyAllWidgets();
            bottomScrollWidget.Disable();

            // Clearing the reference makes the next SetupCollectionsOverview take the first-build
            // branch, which recreates the widget and hooks the bottom bar again.
            collectionsOverviewWidget = null;


            EventManager.Instance.Unsubscribe("CollectionSlotsSynced", OnCollectionSlotsSynced);
        }

        private void OnCollectionSlotsSynced(Foundation.Events.EventBase args)
        {
            SetupCollectionsOverview();
        }

        /// <summary>
        /// Ordering key that is true for any slot whose status is not Empty; OrderByDescending puts
        /// true before false and keeps input order within each group, so [Empty1, Filled1, Empty2,
        /// Filled2] becomes [Filled1, Filled2, Empty1, Empty2].
        /// </summary>
        private static readonly Func<UserCollectionSlot, bool> isFilledSlot =
            delegate(UserCollectionSlot x) { return x.CollectionSlotStatus != CollectionSlotStatus.Empty; };

        /// <summary>
        /// Rebuilds the slot buttons: unlocked slots first with filled ones leading, then locked
        /// slots, then the empty-state text; safe to call repeatedly since old buttons are returned
        /// first.
        /// </summary>
        private void SetupCollectionsOverview()
        {
            // First call after entry creates the overview and hooks the bottom bar; later calls
            // skip this, so these listeners are added once per visit.
            if (collectionsOverviewWidget == null)
            {
                collectionsOverviewWidget = WidgetManager.CreateWidget("CollectionsOverview") as GUICollectionsOverviewWidget;
                bottomScrollWidget =
                    ParentStateAs<IngameState>().WidgetManager.WidgetByName<GUIBottomScrollViewWidget>("BottomScrollView");

                bottomScrollWidget.Enable();

                bottomScrollWidget.BackButton.onClick.AddListener(GotoWorld);

                // The generic bottom button swaps the overview from the launched content to the
                // ongoing content.
                bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), string.Empty,
                    delegate
                    {
                        ActiveGameObjectManager.Instance.SetActive(collectionsOverviewWidget.LaunchedContent, false);
                        ActiveGameObjectManager.Instance.SetActive(collectionsOverviewWidget.OngoingContent, true);
                    });
            }
            else
            {
                // Rebuild path: return the previous buttons before new ones are created.
                for (int i = 0; i < studioButtons.Count; i++)
                {
                    GUIManager.Instance.DespawnResetable(studioButtons[i]);
                }

                studioButtons.Clear();
            }

            Player localPlayer = UserManager.LocalPlayer;
            ReadOnlyCollection<UserCollectionSlot> slots = localPlayer.UnlockedCollectionSlots;

            UserCollectionSlot[] orderedSlots = slots.OrderByDescending(isFilledSlot).ToArray();

            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Studio));
            for (int i = 0; i < orderedSlots.Length; i++)
            {
                PlayerCollectionSlot playerSlot = orderedSlots[i] as PlayerCollectionSlot;
                StudioCollectionButton studioButton = collectionsOverviewWidget.CreateCollectionSlotButton(playerSlot);
                studioButtons.Add(studioButton);

                // Registers destroy, empty, ongoing and unfinished handlers on every unlocked slot
                // button.
                SetupCollectionButton(studioButton);
            }

            // Locked slots are added after the unlocked ones, so they end up at the end of the
            // overview.
            SetupNewCollectionSlots(localPlayer);

            UpdateShowTextHolder();
        }

        /// <summary>
        /// Adds a button per locked slot; only the first gets a buy action on its Buyable edit
        /// button, the rest have their Empty edit button disabled, so only the first locked slot
        /// can be bought from here.
        /// </summary>
        private void SetupNewCollectionSlots(Player player)
        {
            List<PlayerCollectionSlot> allNewSlots = new List<PlayerCollectionSlot>();
            allNewSlots.AddRange(player.GetCollectionSlots(
                delegate(UserCollectionSlot a) { return a.IsLocked; }).Cast<PlayerCollectionSlot>());

            for (int i = 0; i < allNewSlots.Count; i++)
            {
                PlayerCollectionSlot currentLookSlot = allNewSlots[i];
                StudioCollectionButton studioButton = collectionsOverviewWidget.CreateCollectionSlotButton(currentLookSlot);
                studioButtons.Add(studioButton);

                if (i == 0)
                {
                    // Existing listeners are removed so the buy popup is the button's only action;
                    // the popup receives SetupCollectionsOverview, which rebuilds the list.
                    studioButton.Buyable.EditButton.onClick.RemoveAllListeners();
                    studioButton.Buyable.EditButton.onClick.AddListener(
                        delegate
                        {
                            GUIHelper.SetupBuyCollectionSlotPopup(player, currentLookSlot, SetupCollectionsOverview,
                                ParentStateAs<IngameState>());
                        });
                }
                else
                {
                    studioButton.Empty.EditButton.interactable = false;
                }
            }
        }

        /// <summary>
        /// Creates a prompt popup and sets only its main text and first button label; static, so it
        /// can be called without a StudioState instance.
        /// </summary>
        public static void CollectionSizeLockedPopup()
        {
            PromptPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt) as PromptPopup;
            popup.MainText.text = string.Empty;
            popup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_ok;
        }

        private void SetupCollectionButton(StudioCollectionButton collectionButton)
        {
            // Destroy and unfinished-state actions rebuild the overview through
            // SetupCollectionsOverview, and launches from the ongoing state report back to
            // OnCollectionLaunchCallback.
            collectionButton.SetupDestroyButton(SetupCollectionsOverview);
            collectionButton.SetupEmptyState(GoToDressup);
            collectionButton.SetupOngoingState(GoToViewCollection, OnCollectionLaunchCallback);
            collectionButton.SetupUnfinishedState(GoToDressup, SetupCollectionsOverview, GoToViewCollection);
        }

        /// <summary>
        /// Has three early exits: request error, parse error, and unknown collection id; player
        /// state changes only when all three checks pass.
        /// </summary>
        private void OnCollectionLaunchCallback(RequestResult result)
        {
            if (result.Error != RequestError.None)
            {
                Debug.LogErrorFormat("[ShowcaseManager:OnCollectionLaunchCallback] Request error: {0}", result.Error);
                return;
            }

            CollectionLaunchResultData outData;
            BackendError e = Helpers.RequestParser.CollectionLaunch(result.Json, out outData);
            if (e != BackendError.None)
            {
                // A parse failure triggers a full user restore, while a request error or a missing
                // collection is only logged.
                RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());

                Debug.LogErrorFormat(
                    "[ShowcaseManager:OnCollectionLaunchCallback] Error occured when parsing, Error: {0} !",
                    e);
                return;
            }

            Player player = UserManager.LocalPlayer;
            UserCollectionSlot userCollectionSlot = player.GetCollectionByServerId(outData.CollectionServerId);

            if (userCollectionSlot == null)
            {
                Debug.LogErrorFormat(
                    "[ShowcaseManager:OnCollectionLaunchCallback] Couldn't find collection to launch id: {0} !",
                    outData.CollectionServerId);
                return;
            }

            // The launch time is taken from the client's UTC clock, not from the reply.
            player.AddLaunchedCollection(userCollectionSlot as PlayerCollectionSlot, DateTime.UtcNow);
            player.AddFame(outData.Fame);

            // Refreshes the hint, which hides once at least one launched collection exists.
            UpdateShowTextHolder();
        }

        /// <summary>
        /// Shows TextHolder only while the player has zero launched collections; it reads
        /// collectionsOverviewWidget, so it must run after the overview is built.
        /// </summary>
        public void UpdateShowTextHolder()
        {
            Player player = UserManager.LocalPlayer;

            if (player.GetLaunchedCollections().Length > 0)
            {
                ActiveGameObjectManager.Instance.SetActive(collectionsOverviewWidget.TextHolder, false);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(collectionsOverviewWidget.TextHolder, true);
            }
        }

        private void GoToViewCollection(UserCollectionSlot collection)
        {
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Studio, (int)ButtonSubTypeStudio.OngoingCollection));

            GUIViewCollectionWidget widget = WidgetManager.CreateWidget("ViewCollection") as GUIViewCollectionWidget;

            // Back destroys only the ViewCollection widget and does not change state.
            widget.BackButton.onClick.AddListener(() =>
            {
                WidgetManager.DestroyWidget("ViewCollection");
            });

            widget.SetupModels(collection);
        }

        /// <summary>
        /// Records the click, then switches to dress-up in Studio mode for the chosen slot.
        /// </summary>
        private void GoToDressup(PlayerCollectionSlot collectionSlot)
        {
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Studio, (int)ButtonSubTypeStudio.UnfinishedCollection));
            CreateAndChangeState("DressUpState",
                new DressUpState.Params(DressupType.Studio, collectionSlot, null, null));
        }

        /// <summary>
        /// Also registered as the bottom bar's back button listener.
        /// </summary>
        public void GotoWorld()
        {
            this.CreateAndChangeState("WorldState", null);
        }
    }
}
