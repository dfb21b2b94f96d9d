/*
 * Takes a new player through the first-start flow: choosing an avatar preset, starting items,
 * registering a username and the first sync. OnEnter either resumes at a sub-step named by Params
 * or, for a fresh player, builds the preset picker. A player already past fame level 1 goes
 * straight to the apartment. Picking a preset fills the wardrobe and copies the preset's outfits
 * into the active look before opening avatar customization. After a username is registered,
 * pending changes are synced. The SyncComplete handler matches the stored requestId, then moves on
 * to SyncState.
 */
using Backend;
using Backend.IO;
using Backend.Requests;
using Foundation;
using Foundation.Events;
using Foundation.States;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.Onboarding;
using Fashionista.Syncing;
using Fashionista.Users;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Fashionista.States
{
    /// <summary>
    /// FirstStart state used to create the player first time and sync PGC so the mandatory items.
    /// </summary>
    public class FirstStartState : StateBase
    {
        // ================ //
        //  PUBLIC CLASSES  //
        // ================ //
        public class Params : StateParams
        {
            /// <summary>
            /// Tells OnEnter which sub-step to resume. None, or missing params, run the normal
            /// avatar-selection path.
            /// </summary>
            public enum InternalState
            {
                None,
                Username,
                SocialAccount
            }

            /// <summary>
            /// Read only when State is Username and passed on to OnRegisterUsernameCompleted.
            /// </summary>
            public string UserName;
            public InternalState State;
            public Params(InternalState state, string userName)
            {
                State = state;
                UserName = userName;
            }
        }

        // ================= //
        //  PRIVATE CLASSES  //
        // ================= //

        /// <summary>
        /// Class used to group DollLook (used to equip when changing Doll) with displayed Doll
        /// The instantiate dolls will be show on the screen so the user knows how will his avatar 
        /// look like.
        /// </summary>
        private class DollSelection
        {
            /// <summary>
            /// LookSlot holds the full preset to equip, and Doll shows the preview preset. For a
            /// given index the two can come from different preset lists.
            /// </summary>
            public DollSelection(UserLookSlot lookSlot, MeshDollAsset doll)
            {
                LookSlot = lookSlot;
                Doll = doll;
            }
            public UserLookSlot LookSlot { get; private set; }
            public MeshDollAsset Doll { get; private set; }

            /// <summary>
            /// Despawns the preview doll through AssetManager. OnExit calls this for each selection
            /// before clearing the list.
            /// </summary>
            public void Shutdown()
            {
                LookSlot = null;
                AssetManager.Instance.DespawnAsset(Doll);
                Doll = null;
            }
        }

        // ================ //
        //  PRIVATE MEMBERS //
        // ================ //
        GUISelectPresetWidget presetWidget;
        InputPopup popup;
        BasicPopup loadingPopup;
        SocialAccountPopup socialAccountPopup;
        /// <summary>
        /// Set by SyncManager.SyncChanges in OnRegisterUsernameCompleted. OnSyncComplete compares
        /// against it so that only the sync started here moves the flow forward.
        /// </summary>
        int requestId;

        /// <summary>
        /// Filled in GoToAvatarSelection in the same order as the widget's preset containers.
        /// SelectPreset relies on that order to map the snapped element's sibling index to a
        /// selection.
        /// </summary>
        List<DollSelection> dollSelections = new List<DollSelection>();

        // ================ //
        // Public Functions //
        // ================ //
        public override void OnEnter(StateParams stateParams)
        {
            // Subscribed before the early returns, so the Username path can receive the
            // SyncComplete for the sync it starts.
            EventManager.Instance.Subscribe("SyncComplete", OnSyncComplete);
            Params fssParams = stateParams as Params;
            if (fssParams != null)
            {
                // Both resume cases return at once, which skips the screen-change, checkpoint and
                // OnStateEnter events below.
                switch (fssParams.State)
                {
                    case Params.InternalState.Username:
                        OnRegisterUsernameCompleted(fssParams.UserName);
                        return;
                    case Params.InternalState.SocialAccount:
                        OnSocialAccountCompleted();
                        return;
                }
            }
            EventManager.Instance.Trigger(new ScreenChange(Screens.Initial_Avatar_Selection));
            EventManager.Instance.Trigger(new CheckpointReached(PlayerCheckpoint.SlidesComplete));

            // Check if player is new
            Player player = UserManager.LocalPlayer;

            // Invoke
            if (player.Stats.FameLevel > 1) // Onboarded back
            {
                // FameLevel above 1 means onboarding was already finished, so avatar selection is
                // skipped.
                GoToApartment(ApartmentState.InternalState.OnboardingCompleted);
            }
            else
            {
                GoToAvatarSelection();
            }

            // Dispatch
            EventManager.Instance.Trigger(
                new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));
        }

        public override void OnExit()
        {
            // Unsubscribe early to avoid undesired events
            EventManager.Instance.Unsubscribe("SyncComplete", OnSyncComplete);

            // Widgets are destroyed first, then the preview dolls are despawned and the list
            // cleared, so a later entry starts empty.
            WidgetManager.DestroyAllWidgets(string.Empty);

            for (int i = 0; i < dollSelections.Count; ++i)
            {
                dollSelections[i].Shutdown();
            }

            dollSelections.Clear();

            RemoveLoadingPopup();

            // Dispatch
            EventManager.Instance.Trigger(
                new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }

        // ================ //
        // Private Functions //
        // ================ //
        void GoToAvatarSelection()
        {
            presetWidget = WidgetManager.CreateWidget(
                "SelectPreset",
                0) as GUISelectPresetWidget;

            // Dispatch
            EventManager.Instance.Trigger(
                new OnboardingEvent(NodeConditionType.OnWidgetEnter, "SelectPreset"));

            // Load Dolls
            DollPreset[] previewPresets = AssetPresetsManager.Instance.GetPreviewDollPresets();
            DollPreset[] dollPresets = AssetPresetsManager.Instance.GetDollPresets();
            // Previews are used only when their count matches the real presets one for one.
            // Otherwise the real presets serve as their own previews, so both lists can be indexed
            // by the same i.
            if (previewPresets == null || previewPresets.Length != dollPresets.Length)
                previewPresets = dollPresets;

            // Throws if any starting preset needs a paid item, before any doll is spawned.
            ValidateDollPresets(dollPresets);

            for (int i = 0; i < previewPresets.Length; ++i)
            {
                DollPreset previewDollPreset = previewPresets[i];
                DollPreset dollPreset = dollPresets[i];
                // A null preset is logged and skipped. Because no container or selection is added
                // for it, the widget children and dollSelections stay aligned.
                if (dollPreset != null)
                {
                    SimplifiedOutfit previewLookOutfit = AssetPresetsManager.Instance.GetLookOutfitPreset(previewDollPreset.LookPreset);
                    SimplifiedOutfit previewClothOutfit = AssetPresetsManager.Instance.GetClothOutfitPreset(previewDollPreset.ClothPreset);

                    UserLookSlot previewLookSlot = AssetPresetsManager.Instance.CreateLookSlot(
                        previewDollPreset,
                        previewLookOutfit,
                        previewClothOutfit);

                    SimplifiedOutfit lookOutfit = AssetPresetsManager.Instance.GetLookOutfitPreset(dollPreset.LookPreset);
                    SimplifiedOutfit clothOutfit = AssetPresetsManager.Instance.GetClothOutfitPreset(dollPreset.ClothPreset);

                    UserLookSlot lookSlot = AssetPresetsManager.Instance.CreateLookSlot(
                        dollPreset,
                        lookOutfit,
                        clothOutfit);

                    GameObject container = presetWidget.AddPreset();

                    // The doll shows the preview look, while the DollSelection stores the real
                    // lookSlot, which is what SelectPreset equips.
                    MeshDollAsset doll = AssetManager.Instance.SpawnDoll("preset" + i, previewLookSlot, true);
                    doll.PrepareForUI(1);
                    doll.transform.SetParent(container.transform, true);
                    // X and Z are scaled by 440 while Y stays at 1, sizing the mesh doll for the
                    // UI container.
                    float sca = 440.0f;
                    doll.transform.localScale = new Vector3(sca, 1f, sca);
                    doll.transform.localPosition = new Vector3(doll.transform.position.x, 0f, 0f);

                    dollSelections.Add(new DollSelection(lookSlot, doll));
                }
                else
                {
                    Debug.LogError("[FirstStartState] Failed find doll preset: " + i);
                }
            }

            presetWidget.DoneButton.onClick.AddListener(SelectPreset);

            // Dispatch
            EventManager.Instance.Trigger(
                new CheckpointReached(PlayerCheckpoint.AvatarPresetChosen));
        }

        /// <summary>
        /// Gathers, for each preset, the positive item and color preset ids from its PresetData and
        /// looks up their templates. Any template with a Cost above 0 is logged with its preset
        /// index. For example, preset 2 holding an item preset of cost 50 logs "DollPreset 2 Preset
        /// &lt;id&gt;". All presets are checked before the single exception, so every offending
        /// entry is logged.
        /// </summary>
        void ValidateDollPresets(DollPreset[] dollPresets)
        {
            bool valid = true;
            List<int> presetIds = new List<int>();

            for (int i = 0; i < dollPresets.Length; ++i)
            {
                DollLookPreset[] lookPresets = dollPresets[i].PresetData;

                foreach (DollLookPreset lookPreset in lookPresets) {
                    if(lookPreset.ItemPreset > 0) {
                        presetIds.Add(lookPreset.ItemPreset);
                    }
                    if(lookPreset.ColorPreset > 0) {
                        presetIds.Add (lookPreset.ColorPreset);
                    }
                }

                ReadOnlyCollection<PresetTemplate> presetTemplates = AssetPresetsManager.Instance.GetPresetItems(presetIds.ToArray());

                foreach(PresetTemplate presetTemplate in presetTemplates) {
                    if (presetTemplate.Cost > 0) {
                        Debug.LogErrorFormat("[FirstStartState] DollPreset {0} Preset {1}", i, presetTemplate.Id);
                        valid = false;
                    }
                }
                // Cleared for each preset so one preset's lookup never includes another's ids.
                presetIds.Clear();
            }

            if (!valid)
            {
                throw new Exception("Doll presets failed validation");
            }
        }

        /// <summary>
        /// Changes the state to Apartment screen.state
        /// </summary>
        void GoToApartment(ApartmentState.InternalState internalState = ApartmentState.InternalState.OnboardingCustomization)
        {
            CreateAndChangeState(
                "ApartmentState",
                new ApartmentState.Params(internalState));
        }

        /// <summary>
        /// Opens AvatarCustomization rather than the apartment. The internalState argument is not
        /// forwarded.
        /// </summary>
        void GoToCharacterCreation(ApartmentState.InternalState internalState = ApartmentState.InternalState.OnboardingCustomization)
        {
            CreateAndChangeState(
                "AvatarCustomization",
                new CustomizationState.Params(true));
            // Dispatch Button Click
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 1));

        }

        /// <summary>
        /// Changes the state to the starting city.
        /// </summary>
        void GoToCity()
        {
            // Saves before the HUD is added and the state changes to the city.
            SaveManager.Instance.SaveAll();

            // Add HUD
            ParentStateAs<IngameState>().SetupHUD();

            // Invoke
            CreateAndChangeState("WorldState");
        }

        void SelectPreset()
        {
            // Dispatch Button Click
            EventManager.Instance.Trigger(
                new ButtonClicked(ButtonType.Customization, 1));

            // Only the first two dolls are checked. While either is still loading, the click
            // returns without doing anything, and the player must press again.
            for (int i = 0; (i < dollSelections.Count) && (i < 2); ++i)
            {
                int assetCount;
                if (!dollSelections[i].Doll.ReadyToRender(out assetCount))
                {
                    // Waiting for doll renderer, busy loading...
                    return;
                }
            }

            // Dispatch
            EventManager.Instance.Trigger(
                new CheckpointReached(PlayerCheckpoint.AvatarPresetChosen));

            // Equip
            Player player = UserManager.LocalPlayer;

            // The selected element's sibling index within its container picks the matching
            // DollSelection.
            DollSelection selection = dollSelections[presetWidget.SnapExtension.CurrentSelectedElement.GetSiblingIndex()];
            UserLookSlot lookSlot = selection.LookSlot;

            PlayerLookSlot playerLook = player.ActiveLookSlot as PlayerLookSlot;
            Wardrobe wardrobe = player.Wardrobe;

            // Starting items are added while syncing is switched off. They are added only if the
            // wardrobe lacks their template, so running this again does not duplicate them.
            SyncManager.Deactivate();

            UserItem[] startingItems = ItemsManager.Instance.GetItemsById(GameSettings.PlayerSettings.StartingItems);

            foreach (UserItem userItem in startingItems) {
                if(!wardrobe.HasItemTemplate(userItem.ItemTemplate)) {
                    wardrobe.AddItem(userItem.ItemTemplate);
                }
            }

            SyncManager.Activate();

            // After syncing is switched back on, every free item and every zero-cost preset the
            // wardrobe lacks is added too.
            ReadOnlyCollection<UserItem> allItems = ItemsManager.Instance.AllItems;
            foreach (UserItem i in allItems)
            {
                if (!wardrobe.HasItemTemplate(i.ItemTemplate) && i.IsFree)
                {
                    wardrobe.AddItem(i.ItemTemplate);
                }
            }

            //Add all free Presets
            ReadOnlyCollection<PresetTemplate> presets = AssetPresetsManager.Instance.GetAllPresets();
            foreach (PresetTemplate p in presets)
            {
                if (p.Cost == 0)
                {
                    wardrobe.AddPresetItem(p);
                }
            }

            PlayerOutfit playerCloth = playerLook.ClothOutfit as PlayerOutfit;
            // Each outfit is cleared and then refilled with the wardrobe's own item for every
            // template in the chosen preset. A template the wardrobe lacks is logged and left out.
            playerCloth.Clear(false);
            foreach (UserItem userItem in lookSlot.ClothOutfit)
            {
                UserItem item = wardrobe.GetAnyItemByItemTemplate(userItem.ItemTemplate);
                if (item != null)
                {
                    playerCloth.Add(item);
                }
                else
                {
                    Debug.LogErrorFormat("[FirstStartState] Cloth-item {0} not found in wardrobe", userItem.ItemTemplate.Id);
                }
            }

            PlayerOutfit playerLooks = playerLook.LookOutfit as PlayerOutfit;
            playerLooks.Clear(false);
            foreach (UserItem userItem in lookSlot.LookOutfit)
            {
                UserItem item = wardrobe.GetAnyItemByItemTemplate(userItem.ItemTemplate);
                if (item != null)
                {
                    playerLooks.Add(item);
                }
                else
                {
                    Debug.LogErrorFormat("[FirstStartState] Look-item {0} not found in wardrobe", userItem.ItemTemplate.Id);
                }
            }

            playerLook.SetPresetData(lookSlot.PresetData);

            GoToCharacterCreation(ApartmentState.InternalState.OnboardingCustomization);

        }

        void OnSyncComplete(EventBase e)
        {
            RemoveLoadingPopup();

            SyncComplete syncComplete = e as SyncComplete;

            // The loading popup is removed for any sync result, but only the sync started here
            // goes on to prefetching, the HUD and SyncState.
            if (syncComplete.RequestID != requestId)
                return;

            PrefetchManager.Activate();
            // Add HUD
            ParentStateAs<IngameState>().SetupHUD();

            // Sync state
            CreateAndChangeState(
                "SyncState",
                new SyncState.Params(SyncState.SyncType.WorldStateSync, null));

        }

        void RemoveLoadingPopup()
        {
            if (loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup, false);
                loadingPopup = null;
            }
        }

        /// <summary>
        /// The player is marked as not started, named and given New York. If anything changed, a
        /// sync starts and OnSyncComplete continues the flow. Otherwise the flow goes straight to
        /// the city, which does its own save.
        /// </summary>
        void OnRegisterUsernameCompleted(string userName)
        {
            // Dispatch
            EventManager.Instance.Trigger(
                new CheckpointReached(PlayerCheckpoint.UsernameChosen));
            // Player should start in New York, there's no other option yet
            int cityID = CityManager.Instance.CityID("NewYork");

            Player player = UserManager.LocalPlayer;
            player.SetGameStarted(false);
            player.SetName(userName);
            player.UnlockCity(cityID);

            Debug.LogFormat("User registration completed!");
            loadingPopup = LoadingPopup.Create(false);

            if (SyncManager.HasAnyChange())
            {
                SyncManager.SyncChanges(out requestId);
            }
            else
            {
                GoToCity();
            }
        }

        /// <summary>
        /// Only adds the HUD and hands over to the parent's user switch, without leaving this state
        /// here.
        /// </summary>
        void OnSocialAccountCompleted()
        {
            IngameState ingameState = ParentStateAs<IngameState>();

            ingameState.SetupHUD();
            // Ask to link a profile
            ingameState.SwitchUser();
        }
    }
}
