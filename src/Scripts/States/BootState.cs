/*
 * Runs the start of the game. It first checks that the persistent data folder can be written, and
 * if it cannot, shows a message whose callback runs the same check again. Once the path is usable
 * it creates the app data folders, raises the initial loading screen event, activates the Managers
 * object and starts the version check in its own sub-state manager. Later sub-states call
 * GotoIngameState on it to leave boot.
 */
using Backend.IO;
using Backend.Users;
using Fashionista.Events;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;
using Foundation.States;
using System;
using UnityEngine;

namespace Fashionista.States
{
    public class BootState : StateBase
    {
        private const string STARTING_STATE = "CheckVersionState";

        /// <summary>
        /// Runs the chain of boot sub-states; OnExit destroys whichever one is current.
        /// </summary>
        public StateManager SubStateManager;

        public override void OnEnter(StateParams stateParams)
        {
            TryStart();
        }

        public override void OnExit()
        {
            SubStateManager.DestroyState(SubStateManager.CurrentStateName);
        }

        private void TryStart()
        {
            PathResult pathStatus = FilePaths.PersistentDataPathStatus;
            if(pathStatus.HasError)
            {
                string errorMessage = String.Empty;
                if(pathStatus.Status == PathStatus.NotEnoughFreeSpace)
                {
                    errorMessage = LocalizationUtility.NonLocalizedText("NOT ENOUGH FREE DISK SPACE");
                }
                else
                {
                    errorMessage = LocalizationUtility.NonLocalizedText("PERSISTENT PATH IS NOT WRITABLE");
                }

                // Passing TryStart as the callback retries the whole check, and nothing after this
                // point runs until the path is usable.
                MessagePopup.Create(errorMessage, 100, TryStart, true);
                return;
            }

            FilePaths.CreateAppDataDirectories();
            EventManager.Instance.Trigger(new ScreenChange(Metrics.Screens.Initial_Loading_Screen));

            GameObjectController.ActivateGameObject("Managers", 0);

            StartSubState();
        }

        private void StartSubState()
        {
            SubStateManager.ForceCreateAndChangeState(STARTING_STATE);
        }

        public void GotoIngameState()
        {
            CreateAndChangeState("IngameState", null);
        }
    }
}
