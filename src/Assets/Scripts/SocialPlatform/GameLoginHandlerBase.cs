/*
 * Drives a game login for one auth type and reports a single LoginResult to the callback stored by
 * Login. The flow starts in the virtual OnLoginStart and, without a known user id, resolves the
 * credential with who_am_i. It then authenticates with UserMe and passes the outcome to the
 * virtual OnAuthenticationFinished, which subclasses override to add recovery steps. When the
 * credential matches no user and AllowFallback is set, the stored callback and options are handed
 * to the handler of the strongest fallback auth type. Each login stores its callback and options
 * on the instance, so one instance runs one login at a time.
 */
using UnityEngine;
using System;

using Backend.Credentials;
using Backend.Requests;
using Fashionista.Helpers;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Users;
using Fashionista.Syncing;

namespace Fashionista.SocialPlatform
{
    public class GameLoginHandlerBase : IGameLoginHandler
    {
        /// <summary>
        /// One shared device handler for all instances; it is never given a social account in this
        /// class, so its authType stays Device.
        /// </summary>
        static IGameLoginHandler deviceLoginHandler = new DeviceGameLoginHandler();

        /// <summary>
        /// Device until Initialize replaces it with the social account's auth type.
        /// </summary>
        AuthType authType = AuthType.Device;
        ISocialAccount socialAccount;
        LoginOptions loginOptions;
        LoadingPopup loadingPopup;
        Action<LoginResult> loginCompleteCallback;

        public static IGameLoginHandler Device { get { return deviceLoginHandler; } }

        public ISocialAccount SocialAccount
        {
            get { return socialAccount; }
        }

        /// <summary>
        /// Stops with an error log, without calling back, when no credential is registered for
        /// authType.
        /// </summary>
        void SocialAccountLoginComplete()
        {
            if (!CredentialManager.HasCredential(authType))
            {
                Debug.LogErrorFormat("[GameLoginHandler]: Tried to log into game using {0}, but no credentials have been registered", authType);
                return;
            }

            var uuid = CredentialManager.GetCredentialID(authType);
            LogIntoGame(uuid);
        }

        /// <summary>
        /// A platform login that fails ends as a social account error; otherwise the platform user
        /// id goes to LogIntoGame with no game user id.
        /// </summary>
        protected virtual void OnLoginStart()
        {
            //attempt login through the social account
            if (!socialAccount.IsLoggedIn)
            {
                socialAccount.Login(OnSocialAccountLoginComplete, HasLoginOptions(LoginOptions.AttemptSilent));
            }
            else
            {
                LogIntoGame(socialAccount.UserId);
            }
        }

        public void Login(Action<LoginResult> loginCallback, LoginOptions loginOptions)
        {
            loginCompleteCallback = loginCallback;
            this.loginOptions = loginOptions;

            // ReportProgress alone also creates the popup, then in progress mode.
            if (HasLoginOptions(LoginOptions.CreateLoadingPopup) || HasLoginOptions(LoginOptions.ReportProgress))
            {
                bool reportProgress = HasLoginOptions(LoginOptions.ReportProgress);
                loadingPopup = LoadingPopup.Create(reportProgress);
            }

            OnLoginStart();
        }

        private void OnSocialAccountLoginComplete(SocialAccountLoginResult socialAcocuntLoginResult)
        {
            if (socialAcocuntLoginResult.HasError)
            {
                ExecuteCallback(LoginResult.SocialAccountError(socialAcocuntLoginResult));
            }
            else
            {
                LogIntoGame(socialAccount.UserId);
            }
        }

        /// <summary>
        /// Every result passes through here, so the loading popup is removed on success and failure
        /// alike.
        /// </summary>
        protected void ExecuteCallback(LoginResult result)
        {
            if(loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup, skipAnimation: false);
            }

            if (loginCompleteCallback != null)
            {
                loginCompleteCallback(result);
            }
            else
            {
                Debug.LogWarningFormat("[GameLoginHandler]: Login complete callback not set!");
            }
        }

        /// <summary>
        /// With userId 0 the credential is first resolved to a game user with who_am_i; non-device
        /// credentials are registered before the request is built.
        /// </summary>
        protected void LogIntoGame(string uuid, int userId = 0)
        {
            Debug.LogFormat("[GameLoginHandler]: Logging into game using UserId: {0}", uuid);
            if (userId == 0)
            {
                //register the new uuid if we dont have a user id
                if(authType != AuthType.Device)
                    CredentialManager.Register(authType, uuid);

                var requestData = new UserWhoAmISendData(authType, uuid);
                RequestBuilder.UserWhoAmI(requestData, OnWhoAmIComplete);
            }
            else
            {
                DoUserAuthentication(userId);
            }
        }

        bool RequestErrorAbort(RequestResult result)
        {
            if(result.Error != RequestError.None)
            {
                ExecuteCallback(LoginResult.RequestError(result.Error));
                return true;
            }
            return false;
        }

        /// <summary>
        /// A failed lookup unregisters the credential for non-device types, so a rejected platform
        /// id is not kept.
        /// </summary>
        void OnWhoAmIComplete(RequestResult result)
        {
            if (RequestErrorAbort(result))
                return;

            UserWhoAmIResultData resultData;
            BackendError backendError = RequestParser.UserWhoAmI(result.Json, out resultData);

            if (backendError == BackendError.None)
            {
                Debug.LogFormat("[GameLoginHandler]: WhoAmI completed successfully. UserId: {0}", resultData.UserId);
                DoUserAuthentication(resultData.UserId);
            }
            else
            {
                Debug.LogFormat("[GameLoginHandler]: WhoAmI failed. Error: {0}", backendError);
                if (authType != AuthType.Device)
                    CredentialManager.Unregister(authType);

                if (backendError == BackendError.ResourceDoesNotExist)
                {
                    // Fallback runs only for ResourceDoesNotExist on a non-device type with
                    // AllowFallback set; every other error is reported.
                    if (authType != AuthType.Device && HasLoginOptions(LoginOptions.AllowFallback))
                        FallbackLogin();
                    else
                        ExecuteCallback(LoginResult.BackendError(backendError));
                }
                else
                {
                    ExecuteCallback(LoginResult.BackendError(backendError));
                }
            }
        }

        /// <summary>
        /// Pending sync changes belong to the local player, so they are dropped when authenticating
        /// as a different user.
        /// </summary>
        protected void DoUserAuthentication(int userId)
        {
            if(userId != UserManager.LocalPlayer.ID)
                SyncManager.ClearCurrentChanges();

            RequestHeader.SetActiveAuthentication(authType, userId);
            RequestBuilder.UserMe(UserMeComplete);
        }

        /// <summary>
        /// Default just reports the UserMe outcome; subclasses override it to retry or repair
        /// credentials.
        /// </summary>
        protected virtual void OnAuthenticationFinished(BackendError error, UserMeResultData resultData)
        {
            if (error != BackendError.None)
            {
                ExecuteCallback(LoginResult.BackendError(error));
            }
            else
            {
                ExecuteCallback(LoginResult.Success(resultData.UserData));
            }
        }

        private void UserMeComplete(RequestResult result)
        {
            if (RequestErrorAbort(result))
            {
                Debug.LogFormat("[GameLoginHandler]: UserMe failed! Error: {0}", result.Error);
                return;
            }

            UserMeResultData resultData;
            BackendError backendError = RequestParser.UserMe(result.Json, out resultData);

            OnAuthenticationFinished(backendError, resultData);
        }

        /// <summary>
        /// The popup reference is cleared so this handler cannot remove it again; the fallback
        /// handler receives the same callback and options, creates its own popup if they ask for
        /// one, and reports the final result.
        /// </summary>
        protected void FallbackLogin()
        {
            AuthType fallbackType = CredentialManager.GetStrongestFallback(authType);
            IGameLoginHandler loginHandler = CredentialManager.GetLoginHandler(fallbackType);
            if(loginHandler != null)
            {
                if(loadingPopup != null)
                {
                    PopupManager.Instance.RemovePopup(loadingPopup, skipAnimation: false);
                    loadingPopup = null;
                }
                loginHandler.Login(loginCompleteCallback, loginOptions);
                Debug.LogFormat("[GameLoginHandler]: Doing fallback login with: {0}", fallbackType);
            }
            else
            {
                // Without a handler for the fallback type, only an error is logged and the stored
                // callback is not invoked.
                Debug.LogErrorFormat("[GameLoginHandler]: Could not find a LoginHandler for Auth: {0}", fallbackType);
            }
        }

        #region IGameLoginHandler implementation

        /// <summary>
        /// Must be called before Login on handlers that use the social account, because
        /// OnLoginStart reads it.
        /// </summary>
        public void Initialize(ISocialAccount socialAccount)
        {
            this.socialAccount = socialAccount;
            authType = socialAccount.PlatformAuthType;
        }

        #endregion

        /// <summary>
        /// True only when every bit of option is set in loginOptions.
        /// </summary>
        protected bool HasLoginOptions(LoginOptions option)
        {
            return (loginOptions & option) == option;
        }
    }
}
