/*
 * Provides a do-nothing ISocialAccount that is never available or logged in, has no handlers, and
 * answers with fixed values. Its two callback methods still call their callback at once, so
 * callers waiting on them can continue: the user id lookup reports UserNotFound, and login reports
 * success even though IsLoggedIn stays false.
 */
using Backend.Requests;
using System;

namespace Fashionista.SocialPlatform {

    public class EmptySocialAccount : ISocialAccount {
        public EmptySocialAccount() {
        }

        /// <summary>
        /// Invokes the callback at once with user id -1 and error code 0, then returns false; a
        /// null callback is skipped and the method still returns false.
        /// </summary>
        public bool GetGameUserId(Action<UserIdRequestResult, int, int> getUserIdComplete) {

            if(getUserIdComplete != null) {
                getUserIdComplete(UserIdRequestResult.UserNotFound, -1, 0);
            }

            return false;
        }

        public void RegisterPlatformCredentials() {

        }

        public void OnLogin(bool attemptSilentLogin) {
        }
        /// <summary>
        /// Reports success without logging in, so a caller that reads IsLoggedIn afterwards still
        /// sees false.
        /// </summary>
        public void Login(Action<SocialAccountLoginResult> loginCallback, bool attemptSilentLogin) {

            if(loginCallback != null) {
                loginCallback(SocialAccountLoginResult.Ok());
            }
        }

        public string UserId {
            get {
                return string.Empty;
            }
        }

        public IGameLoginHandler GameLoginHandler {
            get {
                return null;
            }
        }
        public IAccountConnectHandler ConnectHandler {
            get {
                return null;
            }
        }

        public AuthType PlatformAuthType {
            get {
                return AuthType.None;
            }
        }

        public bool IsLoggedIn {
            get {
                return false;
            }
        }

        public bool IsAvailable {
            get {
                return false;
            }
        }

        public string PlatformName {
            get {
                return "EmptyAccount";
            }
        }

        public string CurrentAccessToken {
            get {
                return string.Empty;

            }
        }

        public void Logout() {

        }

        public void SetAchievementCompleted(string achievementId) {
        }

        public bool IsAchievementCompleted(string achievementId) {
            return false;
        }

        public void CheckAchievements() {
        }
    }
}
