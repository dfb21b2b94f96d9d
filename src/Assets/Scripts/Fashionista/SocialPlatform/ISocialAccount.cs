/*
 * Defines a social platform account: login and logout, credential registration, achievements, game
 * user id lookup, access to its login and connect handlers, and its status.
 */
using System;
using Backend.Requests;

namespace Fashionista.SocialPlatform
{
    public interface ISocialAccount
    {
        /// <summary>
        /// Returns a bool and reports the lookup result with two ints through the callback.
        /// </summary>
        bool GetGameUserId(Action<UserIdRequestResult, int, int> getUserIdComplete);
        void RegisterPlatformCredentials();
        void Login(Action<SocialAccountLoginResult> loginCallback, bool attemptSilentLogin);
        void OnLogin(bool attemptSilentLogin);
        void Logout();
        void SetAchievementCompleted(string achievementId);
        bool IsAchievementCompleted(string achievementId);
        void CheckAchievements();

        string UserId { get; }
        IGameLoginHandler GameLoginHandler { get; }
        IAccountConnectHandler ConnectHandler { get; }
        AuthType PlatformAuthType { get; }
        bool IsAvailable { get; }
        string PlatformName { get; }
        bool IsLoggedIn { get; }
        string CurrentAccessToken { get; }
    }
}
