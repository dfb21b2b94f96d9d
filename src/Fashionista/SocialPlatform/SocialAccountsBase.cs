/*
 * Base class for platform accounts that implements the shared login flow and the backend user
 * lookup around abstract platform hooks. Login stores the caller's callback, then either reports
 * success at once if already logged in or calls OnLogin, whose subclass later calls
 * ExecuteLoginCallback with the outcome. GetGameUserId asks the backend which game user belongs to
 * the platform id and turns the reply into a UserIdRequestResult, a user id and an error code.
 * Each callback is held in a single field, so a new call replaces one still pending.
 */
using Backend.Requests;
using Fashionista.Helpers;
using System;
using UnityEngine;

namespace Fashionista.SocialPlatform {

    public abstract class SocialAccountBase : ISocialAccount {

        private AuthType platformAuthType;
        private Action<SocialAccountLoginResult> socialAccountLoginComplete;
        private Action<UserIdRequestResult, int, int> onGetUserIdComplete;
        protected IAccountConnectHandler connectHandler;
        protected IGameLoginHandler loginHandler;

        public abstract void OnLogin(bool attemptSilentLogin);
        public abstract void Logout();

        public abstract bool IsAvailable { get; }
        public abstract string CurrentAccessToken { get; }
        public abstract string UserId { get; }
        public abstract bool IsLoggedIn { get; }
        public abstract string PlatformName { get; }

        /// <summary>
        /// Both handlers are initialized with this account inside the base constructor, before any
        /// subclass constructor body runs; a null handler throws here.
        /// </summary>
        public SocialAccountBase(AuthType platformAuthType, IGameLoginHandler loginHandler, IAccountConnectHandler connectHandler) {
            this.platformAuthType = platformAuthType;
            this.loginHandler = loginHandler;
            this.connectHandler = connectHandler;

            loginHandler.Initialize(this);
            connectHandler.Initialize(this);
        }

        public AuthType PlatformAuthType {
            get {
                return platformAuthType;
            }
        }

        public IGameLoginHandler GameLoginHandler {
            get {
                return loginHandler;
            }
        }

        public IAccountConnectHandler ConnectHandler {
            get {
                return connectHandler;
            }
        }

        public virtual void SetAchievementCompleted(string achievementId) {

        }

        public virtual bool IsAchievementCompleted(string achievementId) {
            return false;
        }

        public virtual void CheckAchievements() {

        }

        /// <summary>
        /// Returns true at once; the outcome arrives later through the callback. UserId is read at
        /// call time, so the request uses whatever id the subclass holds then.
        /// </summary>
        public bool GetGameUserId(Action<UserIdRequestResult, int, int> getUserIdComplete) {
            onGetUserIdComplete = getUserIdComplete;
            RequestBuilder.UserWhoAmI(new UserWhoAmISendData(platformAuthType, UserId), OnGetGameUserIdComplete);
            return true;
        }

        public void Login(Action<SocialAccountLoginResult> onSocialAccountLoginComplete, bool attemptSilent = false) {
            socialAccountLoginComplete = onSocialAccountLoginComplete;

            Debug.LogFormat("[SocialAccount ({0})]: Attempting to login. Silent: {1}", PlatformName, attemptSilent);
            if(IsLoggedIn) {
                Debug.LogFormat("[SocialAccount ({0})]: Already logged in", PlatformName);
                ExecuteLoginCallback(SocialAccountLoginResult.Ok());
                return;
            }

            OnLogin(attemptSilent);

        }

        /// <summary>
        /// Registers the platform id with the credential manager only once per auth type; later
        /// calls with a different UserId leave the first registration in place.
        /// </summary>
        public void RegisterPlatformCredentials() {

            if(!Backend.Credentials.CredentialManager.HasCredential(platformAuthType)) {
                Backend.Credentials.CredentialManager.Register(platformAuthType, UserId);
            }
        }

        protected void ExecuteLoginCallback(SocialAccountLoginResult result) {
            if(socialAccountLoginComplete != null) {
                socialAccountLoginComplete(result);
            } else {
                Debug.LogFormat("[GooglePlayAccount]: No callback has been set for login");
            }
        }

        /// <summary>
        /// errorCode carries either a request error or a backend error as an int, depending on
        /// result.
        /// </summary>
        private void RunGetUserIdCallback(UserIdRequestResult result, int userId, int errorCode = 0) {
            if(onGetUserIdComplete != null) {
                onGetUserIdComplete(result, userId, errorCode);
            } else {
                Debug.LogWarningFormat("[SocialAccountBase]: onGetUserIdComplete - No callback has been set!");
            }
        }

        private void OnGetGameUserIdComplete(RequestResult result) {
            if(result.Error != RequestError.OK) {
                Debug.LogErrorFormat("[SocialPlatform]: Request Error while trying get get GameUserId: {0}", result.Error);
                RunGetUserIdCallback(UserIdRequestResult.ErrorRequest, -1, (int)result.Error);
                return;
            }

            UserWhoAmIResultData userWhoAmIResultData;
            var parseResult = RequestParser.UserWhoAmI(result.Json, out userWhoAmIResultData);
            UserIdRequestResult getUserIdResult = UserIdRequestResult.Ok;
            // Stays -1 unless the parse succeeds.
            int userId = -1;

            // ResourceDoesNotExist means no game user is linked to this platform id and is
            // reported as UserNotFound without an error log; any other backend error becomes
            // ErrorBackend.
            if(parseResult != BackendError.OK) {

                if(parseResult == BackendError.ResourceDoesNotExist) {
                    getUserIdResult = UserIdRequestResult.UserNotFound;
                } else {
                    Debug.LogErrorFormat("[SocialPlatform]: Backend Error while trying get get GameUserId: {0}", parseResult);
                    getUserIdResult = UserIdRequestResult.ErrorBackend;
                }
            } else {
                userId = userWhoAmIResultData.UserId;
            }

            // The parse status is passed as the error code in every case, e.g. UserNotFound
            // carries the ResourceDoesNotExist value.
            RunGetUserIdCallback(getUserIdResult, userId, (int)parseResult);
        }
    }
}
