/*
 * Logs the player in with the strongest stored credential, falling back to the device credential
 * when the user is not found or the platform login fails. A successful login applies the server's
 * player data, decides whether a full restore from the backend is needed, and moves to SyncState
 * for a boot sync. A user not found under a device credential gets a new local player and goes to
 * RegisterDeviceState. Both login calls report back through OnLoginFinished, and currentAuthType
 * records which credential the pending attempt used.
 */
using Backend.Credentials;
using Backend.Users;
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Restore;
using Fashionista.SocialPlatform;
using Fashionista.Users;
using Foundation.States;
using System;
using UnityEngine;
using Backend.Requests;
using Fashionista.Syncing;

namespace Fashionista.States
{
    public class LoginState : StateBase
    {
        public class Params : StateParams
        {
            public bool HasLocalData;
            public LoadingPopup LoadingPopup;

            public Params(bool hasLocalData, LoadingPopup loadingPopup)
            {
                this.HasLocalData = hasLocalData;
                this.LoadingPopup = loadingPopup;
            }
        }

        private bool hasLocalData;
        private LoadingPopup loadingPopup;
        /// <summary>
        /// Credential of the login in progress; OnLoginFinished reads it to choose between
        /// registering and falling back, and to unregister the right credential.
        /// </summary>
        private AuthType currentAuthType;

        public override void OnEnter(StateParams stateParams)
        {
            // Nothing starts unless the params are this state's Params type.
            Params state = stateParams as Params;
            if (state != null)
            {
                this.hasLocalData = state.HasLocalData;
                this.loadingPopup = state.LoadingPopup;

                Login();
            }
        }

        public override void OnExit()
        {
            // Adds 25 to the bar before it is carried into the next state.
            this.loadingPopup.IncrementTargetPercentage(25);
        }

        private void ShowRequestErrorPopup(RequestError error)
        {
            if (this.loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
            }
            // Passes Login as the retry, so the whole sequence starts again from the strongest
            // credential.
            RequestErrorPopups.CreateRequestErrorPopup(error, Login);
        }

        private void ShowBackendErrorPopup(Backend.Requests.BackendError error)
        {
            if (this.loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
            }
            RequestErrorPopups.CreateBackendErrorPopup(error, Login);
        }

        /// <summary>
        /// A hard restore is wanted from the start when there was no usable local data. Example:
        /// with hasLocalData true, the player's LastSync at Unix zero after LoginSuccess, and a
        /// server lastSync of 5, LastSync becomes 5, the values match, and no restore runs unless
        /// the IDs differ. With a LastSync of 3 instead, the mismatch forces a restore. A null
        /// playerData skips these checks, leaving only the local-data rule.
        /// </summary>
        private void AuthenticationSucceeded(PlayerUserData playerData)
        {
            var player = UserManager.LocalPlayer;

            var doHardRestore = !hasLocalData;
            if (playerData != null)
            {
                // The player changes below happen while the sync manager is deactivated; Activate
                // turns it back on before any restore is triggered.
                SyncManager.Deactivate();
                player.LoginSuccess(playerData);
                
                //If this is a new user we simply set the start time, else we get the set time from the backend.
                if (string.IsNullOrEmpty(player.Stats.Name))
                {
                    // An empty stats name is taken to mean a new user, whose game start is set
                    // here.
                    bool value = true;
                    player.SetGameStarted(value);
                }

                // A local file with data but no sync time takes the server's time, so the
                // comparison below does not treat it as out of date.
                if(hasLocalData && player.LastSync <= DateTimeUtility.UnixZero())
                {
                    player.LastSync = playerData.lastSync;
                }

                if (player.LastSync != playerData.lastSync)
                {
                    // Hard restore is triggered if the server is more up to date than your local file.
                    doHardRestore = true;
                }
                else if (player.ID != playerData.id)
                {
                    doHardRestore = true;
                }

                SyncManager.Activate();
            }

            if (doHardRestore)
            {
                // The restore is triggered before SyncState starts, and SyncState is entered in
                // either case.
                RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());
            }

            SyncState.Params nextParams = new SyncState.Params(SyncState.SyncType.BootSync, loadingPopup);
            CreateAndChangeState("SyncState", nextParams);
        }

        private void Login()
        {
            // Keeps a popup passed in by LoadDataState and creates one only when none was given.
            if(loadingPopup == null)
            {
                loadingPopup = LoadingPopup.Create(true);
            }

            this.currentAuthType = CredentialManager.GetStrongestCredentialType();

            DevLog.Print("Login", "Starting Login Sequence. Your Strongest Authentication Type is: {0}", this.currentAuthType);

            var handler = CredentialManager.GetLoginHandler(this.currentAuthType);
            if (handler == null)
            {
                // With no handler the sequence stops here with only a log entry; no popup or state
                // change follows.
                Debug.LogErrorFormat("[Login]: Could not find a login handler for authentication Type: {0}", this.currentAuthType);
                return;
            }
            handler.Login(OnLoginFinished, LoginOptions.AllowFallback | LoginOptions.AttemptSilent);
        }

        private void OnLoginFinished(LoginResult result)
        {
            if (result.Result == LoginResultType.Success)
            {
                AuthenticationSucceeded(result.PlayerData);
            }
            else if (result.UserNotFound == true)
            {
                // Only create users when the user has a device credential to register against
                if (this.currentAuthType == AuthType.Device)
                {
                    Debug.LogFormat("[Login]: User not found on backend. Trying to create new user...");
                    Player newPlayer;
                    // A fresh local player replaces the loaded one before the device is
                    // registered, and the bar goes up by 25 ahead of RegisterDeviceState.
                    UserManager.Instance.CreatePlayer(out newPlayer);

                    loadingPopup.IncrementTargetPercentage(25);

                    RegisterDeviceState.Params nextParams = new RegisterDeviceState.Params(this.loadingPopup);
                    CreateAndChangeState("RegisterDeviceState", nextParams);
                }
                else // Try to fall back to device
                {
                    // Retries through the device handler without the fallback or silent options,
                    // and its result comes back into this method. If there is no device handler,
                    // nothing further happens.
                    IGameLoginHandler handler = CredentialManager.GetLoginHandler(AuthType.Device);
                    if(handler != null)
                    {
                        this.currentAuthType = AuthType.Device;
                        handler.Login(OnLoginFinished, LoginOptions.None);
                    }
                }
            }
            else
            {
                // Backend and request errors show a popup whose retry calls Login; other failure
                // types get no popup, and only PlatformError leads to a retry below.
                if (result.Result == LoginResultType.BackendError)
                {
                    ShowBackendErrorPopup(result.BackendErrorCode);
                }
                else if (result.Result == LoginResultType.RequestError)
                {
                    ShowRequestErrorPopup(result.RequestErrorCode);
                }

                // If the error was related to the platform authentication, unregister it and use the device login instead.
                if (result.Result == LoginResultType.PlatformError)
                {
                    // The platform credential is unregistered before the device retry, whose
                    // result comes back through this method.
                    CredentialManager.Unregister(this.currentAuthType);

                    IGameLoginHandler handler = CredentialManager.GetLoginHandler(AuthType.Device);
                    if (handler != null)
                    {
                        this.currentAuthType = AuthType.Device;
                        handler.Login(OnLoginFinished, LoginOptions.None);
                    }
                }
            }
        }
    }
}
