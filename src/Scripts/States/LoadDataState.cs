/*
 * Loads the local player or creates a new one, then moves to LoginState, telling it whether usable
 * local data exists and passing on the loading popup. Local data counts only when the player was
 * loaded, and an unclean last shutdown marks it as absent, which makes LoginState start out
 * wanting a hard restore.
 */
using Backend.IO;
using Fashionista.GUI.Popups;
using Fashionista.Restore;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.States;
using UnityEngine;

namespace Fashionista.States
{
    public class LoadDataState : StateBase
    {
        public class Params : StateParams
        {
            public LoadingPopup LoadingPopup;

            public Params(LoadingPopup loadingPopup)
            {
                LoadingPopup = loadingPopup;
            }
        }

        private LoadingPopup loadingPopup;

        public override void OnEnter(StateParams stateParams)
        {
            // A missing params object, or one of the wrong type, leaves loadingPopup unset.
            Params state = stateParams as Params;
            if (state != null)
            {
                loadingPopup = state.LoadingPopup;
            }
            LoadLocalData();
        }

        public override void OnExit()
        {
            // Adds 25 to the bar, on top of the 25 that CheckVersionState set.
            loadingPopup.IncrementTargetPercentage(25);
        }

        private void LoadLocalData()
        {
            bool hasLocalData = false;
            Player localPlayer;
            var creationResult = UserManager.Instance.LoadOrCreatePlayer(out localPlayer);
            // A newly created player counts as having no local data, just as an unclean shutdown
            // does below.
            hasLocalData = creationResult == PlayerCreationResult.Loaded;

            // If the game was not gracefully shutdown, let's restore!
            if (SaveManager.Instance.GracefulShutdown == false)
            {
                Debug.LogWarning("[LoadDataState]: The game was not gracefully shutdown! Will trigger a restore...");
                hasLocalData = false;
            }

            LoginState.Params nextParams = new LoginState.Params(hasLocalData, loadingPopup);
            CreateAndChangeState("LoginState", nextParams);
        }
    }
}
