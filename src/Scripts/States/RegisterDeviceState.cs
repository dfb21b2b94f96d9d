/*
 * Registers this device with the backend for a player who has no account yet, sending the device
 * credential ID together with the local player's cash, gems and energy. On success it stores the
 * returned user ID on the local player and asks the parent BootState to go to the ingame state. On
 * a request or backend error it shows an error popup, logs the error and stays in this state.
 * OnExit fills the loading bar to 100 and removes the popup.
 */
using Backend.Credentials;
using Backend.Requests;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.SocialPlatform;
using Fashionista.Users;
using Foundation.States;
using UnityEngine;

namespace Fashionista.States
{
    public class RegisterDeviceState : StateBase
    {
        public class Params : StateParams
        {
            public LoadingPopup LoadingPopup;

            public Params(LoadingPopup loadingPopup = null)
            {
                LoadingPopup = loadingPopup;
            }
        }

        private LoadingPopup loadinPopup;

        public override void OnEnter(StateParams stateParams)
        {
            Params state = stateParams as Params;
            // Params is required here, because the cast result is used directly. A popup handed
            // over from LoginState is reused; otherwise a new one is created.
            this.loadinPopup = state.LoadingPopup ??
                LoadingPopup.Create(false);

            string deviceID = CredentialManager.GetCredentialID(AuthType.Device);
            Debug.Log("[RegisterDeviceState]: Trying to register your device.");

            var player = UserManager.LocalPlayer;

            var sendData = new UserRegisterDeviceSendData(deviceID, player.Cash, player.Gems, player.Energy);

            RequestBuilder.RegisterDevice(sendData, OnRegisterDeviceComplete);
        }

        public override void OnExit()
        {
            this.loadinPopup.SetPercentageImmediately(100);

            PopupManager.Instance.RemovePopup(this.loadinPopup, false);
        }

        private void ConnectToGameCenter()
        {
            SocialAccounts.GameCenter.ConnectHandler.Connect(OnGameCenterConnectComplete, ConnectOptions.None);
        }

        /// <summary>
        /// Goes ingame whatever the connect status or result is.
        /// </summary>
        private void OnGameCenterConnectComplete(SocialConnectStatus connectStatus, ConnectResult result)
        {
            BootState bootState = this.ParentStateAs<BootState>();
            bootState.GotoIngameState();
        }

        private void OnRegisterDeviceComplete(RequestResult result)
        {
            if(result.Error != RequestError.None)
            {
                // No retry callback is passed, unlike the error popups in CheckVersionState and
                // LoginState.
                RequestErrorPopups.CreateRequestErrorPopup(result.Error);
                Debug.LogErrorFormat("[RegisterDeviceState:OnRegisterDeviceComplete]: Failed to register device. Request Error: {0}", result.Error);
                return;
            }

            UserRegisterDeviceResultData resultData = null;
            Backend.Requests.BackendError error = RequestParser.UserRegisterDevice(result.Json, out resultData);

            if(error != Backend.Requests.BackendError.None)
            {
                RequestErrorPopups.CreateBackendErrorPopup(error);
                Debug.LogErrorFormat("[RegisterDeviceState:OnRegisterDeviceComplete]: Failed to register device. Backend Error: {0}", error);
                return;
            }

            int userID = resultData.UserID;
            Debug.LogFormat("[RegisterDeviceState]: Register Device Completed Successfully. Your UserID is: {0}", userID);

            // Stores the backend's user ID on the local player before the move to IngameState.
            UserManager.LocalPlayer.SetID(userID);

            BootState bootState = this.ParentStateAs<BootState>();
            bootState.GotoIngameState();
        }
    }
}
