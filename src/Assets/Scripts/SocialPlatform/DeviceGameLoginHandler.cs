/*
 * Logs into the game with the device credential and handles the case where the device id stored in
 * the credentials differs from the one the device reports now. After a successful UserMe it
 * replaces the stored id on the backend with the reported one. After a rejected token it checks
 * whether the reported id already belongs to a backend user, or else looks up the user for the
 * stored id with who_am_i. Each path ends in LogIntoGame, UserMe and OnAuthenticationFinished
 * again, or in ExecuteCallback with an error.
 */
using UnityEngine;
using Backend.Requests;
using Backend.Credentials;
using Fashionista.Users;
using Fashionista.Syncing;
using Fashionista.Helpers;

namespace Fashionista
{
    using SocialPlatform;

    public class DeviceGameLoginHandler : GameLoginHandlerBase
    {
        /// <summary>
        /// With a non-zero local player id, LogIntoGame skips who_am_i and authenticates directly.
        /// </summary>
        protected override void OnLoginStart()
        {
            string uuid = CredentialManager.GetAccessToken(AuthType.Device);
            int userId = UserManager.LocalPlayer.ID;
            LogIntoGame(uuid, userId);
        }

        /// <summary>
        /// Only a reported id exactly 64 characters long and different from the stored one starts a
        /// device-id update; otherwise success is reported as is.
        /// </summary>
        protected override void OnAuthenticationFinished(BackendError error, UserMeResultData resultData)
        {
            if (error == BackendError.None)
            {
				var currentDeviceId = CredentialManager.GetAccessToken(AuthType.Device);
                var nativeDeviceId = RequestSettings.GetDeviceID();
                if (currentDeviceId != nativeDeviceId && nativeDeviceId.Length == 64)
                {
                    DoUpdateDeviceId(currentDeviceId, nativeDeviceId);
                }
                else
                {
                    ExecuteCallback(LoginResult.Success(resultData.UserData));
                }
            }
            else
            {
                // A rejected token with a differing 64-character reported id first checks the
                // reported id; otherwise who_am_i recovers the user for the stored credential.
                if (error == BackendError.IncorrectAuthToken)
                {
					var currentDeviceId = CredentialManager.GetAccessToken(AuthType.Device);
                    var nativeDeviceId = RequestSettings.GetDeviceID();

                    if (currentDeviceId != nativeDeviceId && nativeDeviceId.Length == 64)
                    {
                        DoValidateDeviceIdChange(currentDeviceId, nativeDeviceId);
                    }
                    else
                    {
                        DoWhoAmI();
                    }
                }
                else
                {
                    ExecuteCallback(LoginResult.BackendError(error));
                }
            }
        }

        /// <summary>
        /// Looks up the user by the device credential ID rather than by the access token used
        /// elsewhere in this class.
        /// </summary>
        void DoWhoAmI()
        {
            string uuid = CredentialManager.GetCredentialID(AuthType.Device);
            DevLog.Print("Login", "Doing who_am_i request. AuthType: {0} UUID: {1}", AuthType.Device, uuid);
            RequestBuilder.UserWhoAmI(new UserWhoAmISendData(AuthType.Device, uuid), OnWhoAmICompleteCallback);
        }

        /// <summary>
        /// Pending sync changes are dropped whatever the backend answers; on success the header
        /// points at the found user before authenticating as it.
        /// </summary>
        void OnWhoAmICompleteCallback(RequestResult result)
        {
            if(result.Error != RequestError.None)
            {
                ExecuteCallback(LoginResult.RequestError(result.Error));
                return;
            }

            UserWhoAmIResultData resultData;
            BackendError backendError = RequestParser.UserWhoAmI(result.Json, out resultData);

            SyncManager.ClearCurrentChanges();

            if (backendError == BackendError.None)
            {
                DevLog.Print("Login", "Found user on backend! UserID: {0}. Trying to authenticate...", resultData.UserId);
                RequestHeader.SetActiveAuthentication(AuthType.Device, resultData.UserId);
                string deviceId = CredentialManager.GetAccessToken(AuthType.Device);
                LogIntoGame(deviceId, resultData.UserId);
            }
            else
            {
                ExecuteCallback(LoginResult.BackendError(backendError));
            }
        }

        void DoUpdateDeviceId(string currentDeviceId, string newDeviceId)
        {
            DevLog.Print("Login", "Doing replace_device_id request. CurrentId: {0} NewId: {1}", currentDeviceId, newDeviceId);
            RequestBuilder.UserReplaceDeviceId(new UserReplaceDeviceIdSendData(currentDeviceId, newDeviceId), OnUpdateDeviceIdCallback);
        }

        /// <summary>
        /// The reported device id is registered as the device credential only after the backend
        /// accepts the replacement; on failure the old credential stays.
        /// </summary>
        void OnUpdateDeviceIdCallback(RequestResult result)
        {
            if (result.Error != RequestError.None)
            {
                ExecuteCallback(LoginResult.RequestError(result.Error));
                return;
            }

            var deviceId = RequestSettings.GetDeviceID();

            UserReplaceDeviceIdResultData resultData;
            BackendError backendError = RequestParser.UserReplaceDeviceId(result.Json, out resultData);

            if (backendError == BackendError.None)
            {
                CredentialManager.Register(AuthType.Device, deviceId);
                int userId = UserManager.LocalPlayer.ID;
                DevLog.Print("Login", "Successfully updated device id to {0}. Trying to authenticate...", deviceId);
                LogIntoGame(deviceId, userId);
            }
            else
            {
                ExecuteCallback(LoginResult.BackendError(backendError));
            }
        }

        void DoValidateDeviceIdChange(string currentDeviceId, string newDeviceId)
        {
            DevLog.Print("Login", "Doing validation of device id change. CurrentId: {0} NewId: {1}", currentDeviceId, newDeviceId);
            RequestBuilder.UserWhoAmI(new UserWhoAmISendData(AuthType.Device, newDeviceId), OnValidateDeviceIdChangeCallback);
        }

        /// <summary>
        /// Success means the reported id is already known to the backend, so it becomes the device
        /// credential and the login continues as the user it belongs to.
        /// </summary>
        void OnValidateDeviceIdChangeCallback(RequestResult result)
        {
            if (result.Error != RequestError.None)
            {
                ExecuteCallback(LoginResult.RequestError(result.Error));
                return;
            }

            var deviceId = RequestSettings.GetDeviceID();

            UserWhoAmIResultData resultData;
            BackendError backendError = RequestParser.UserWhoAmI(result.Json, out resultData);

            if (backendError == BackendError.None)
            {
                CredentialManager.Register(AuthType.Device, deviceId);
                int userId = resultData.UserId;
                RequestHeader.SetActiveAuthentication(AuthType.Device, userId);
                DevLog.Print("Login", "Detected device id change to {0}. Trying to authenticate...", deviceId);
                LogIntoGame(deviceId, userId);
            }
            else
            {
                ExecuteCallback(LoginResult.BackendError(backendError));
            }
        }
    }
}
