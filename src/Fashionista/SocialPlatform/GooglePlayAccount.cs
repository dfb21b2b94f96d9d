/*
 * Connects the game's social-account layer to Google Play Games. The constructor activates the
 * platform, and OnLogin starts authentication. A successful login loads the player's achievement
 * states into a cached array, which IsAchievementCompleted reads. CheckAchievements compares the
 * local player's stats and showcase events with fixed thresholds and reports any achievement that
 * is not yet done. The access token is a SHA-256 hash of the Google Play user id plus a fixed salt
 * string. The connect handler supplies localized popup texts, and the login handler adds nothing
 * to its base.
 */
using Backend;
using Backend.Requests;
using Fashionista.Game.Showcase;
using Fashionista.Helpers;
using Fashionista.Users;
using GooglePlayGames;
using I2.Loc;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Fashionista.SocialPlatform {

    public class GooglePlayAccount : SocialAccountBase {

        /// <summary>
        /// Set only by OnAchievementsLoaded after a successful login and null before that; every
        /// check here treats null as not completed.
        /// </summary>
        private IAchievement[] achievements;

        public GooglePlayAccount()
            : base(AuthType.GooglePlay, new GooglePlayGameLoginHandler(), new GooglePlayAccountConnectHandler()) {

            // Runs when the account object is built, before any PlayGamesPlatform.Instance call
            // made by this class.
            PlayGamesPlatform.Activate();
        }

        private void OnAchievementsLoaded(IAchievement[] achievements) {
            this.achievements = achievements;
        }

        public override void SetAchievementCompleted(string achievementId) {
            // Progress 100 marks the achievement as fully done in one report. The cached array is
            // not updated here, so IsAchievementCompleted keeps its old answer until achievements
            // are loaded again.
            PlayGamesPlatform.Instance.ReportProgress(achievementId, 100, OnAchievementCompleteCallback);
        }

        private void OnAchievementCompleteCallback(bool succses) {

        }

        public override bool IsAchievementCompleted(string achievementId) {
            if(achievements == null) {
                return false;
            }

            // Linear search by id, where the first match wins; an id missing from the loaded list
            // gives null and so false.
            IAchievement achievement = System.Array.Find(achievements, (a) => {
                return a.id == achievementId;
            });

            if(achievement == null) {
                return false;
            }

            return achievement.completed;
        }

        public override string CurrentAccessToken {
            get {
                if(!IsLoggedIn) {
                    return string.Empty;
                }

                string userId = PlayGamesPlatform.Instance.GetUserId();
                // The same user id always hashes to the same token, so it stays stable across
                // sessions.
                return StringUtil.HashSHA256Format("{0}{1}", userId, "YOUR_ACCESS_TOKEN_SALT");
            }
        }

        public override bool IsAvailable {
            get {
                return true;
            }
        }

        public override bool IsLoggedIn {
            get {
                return PlayGamesPlatform.Instance.IsAuthenticated();
            }
        }

        public override string PlatformName {
            get { return "Google Play"; }
        }

        public override string UserId {
            get {
                if(!IsLoggedIn) {
                    return string.Empty;
                }

                return PlayGamesPlatform.Instance.GetUserId();
            }
        }
        public override void CheckAchievements() {

            Player player = UserManager.LocalPlayer;

            // Does nothing until a local player exists and achievements have loaded, so calling it
            // before login has no effect.
            if(player == null || achievements == null) {
                return;
            }

            // 13 * 1000 is 13000 gems, and a player holding exactly 13000 already qualifies.
            if(!IsAchievementCompleted("YOUR_ACHIEVEMENT_ID_GEMS_13K") &&
                player.Gems >= (13 * 1000)) {

                SetAchievementCompleted("YOUR_ACHIEVEMENT_ID_GEMS_13K");
            }

            // A single win is enough, since any count above zero passes.
            if(!IsAchievementCompleted("YOUR_ACHIEVEMENT_ID_AWARD_DAILY") &&
                player.Stats.CovergirlFashionDailyWins > 0) {
                SetAchievementCompleted("YOUR_ACHIEVEMENT_ID_AWARD_DAILY");
            }

            if(!IsAchievementCompleted("YOUR_ACHIEVEMENT_ID_AWARD_WEEKLY") &&
                player.Stats.CovergirlFashionWeeklyWins > 0) {
                SetAchievementCompleted("YOUR_ACHIEVEMENT_ID_AWARD_WEEKLY");
            }

            if(!IsAchievementCompleted("YOUR_ACHIEVEMENT_ID_AWARD_ALLTIME") &&
                player.Stats.CovergirlFashionAlltimeWins > 0) {
                SetAchievementCompleted("YOUR_ACHIEVEMENT_ID_AWARD_ALLTIME");
            }

            if(!IsAchievementCompleted("YOUR_ACHIEVEMENT_ID_RUNWAY") &&
                 ShowcaseManager.Instance != null) {

                // Relies on the enum order: any state at or after VotingClosed counts as a
                // finished vote, and only one such runway event is needed.
                ShowcaseEvent runway = ShowcaseManager.Instance.CurrentShowcaseEvents.FirstOrDefault(a => {
                    return a.EventState >= ShowcaseEventState.VotingClosed && a.Type == ShowcaseEventType.Runway;
                });

                if(runway != null) {

                    SetAchievementCompleted("YOUR_ACHIEVEMENT_ID_RUNWAY");
                }
            }
        }

        private void OnLoginComplete(bool success) {
            Debug.LogFormat("[GooglePlayAccount]: Login result: {0}!", success);

            if(success) {
                // Loading is asynchronous and the callback below runs without waiting, so
                // CheckAchievements called right after login may still find the cache null and
                // return early.
                PlayGamesPlatform.Instance.LoadAchievements(OnAchievementsLoaded);
            }

            // The caller's login callback runs on both success and failure.
            ExecuteLoginCallback(SocialAccountLoginResult.FromBool(success));
        }

        public override void OnLogin(bool attemptSilentLogin = false) {

            Debug.LogFormat("[GooglePlayAccount]: Doing GooglePlay login! Silent: {0}", attemptSilentLogin);
            PlayGamesPlatform.Instance.Authenticate(OnLoginComplete, attemptSilentLogin);
        }

        public override void Logout() {
            if(IsLoggedIn) {
                // SignOut is only called while authenticated.
                PlayGamesPlatform.Instance.SignOut();
            }
        }
    }

    public class GooglePlayAccountConnectHandler : AccountConnectHandlerBase {

        public override string LocalizedSwitchUserString {
            get {
                return ScriptLocalization.GUI___Popups.gui_p_userexistsGP;
            }
        }

        public override string LocalizedUserConnectedString {
            get {
                return ScriptLocalization.GUI___Popups.gui_p_loggedInGP;
            }
        }
    }

    /// <summary>
    /// Declares no members and uses only what GameLoginHandlerBase provides.
    /// </summary>
    public class GooglePlayGameLoginHandler : GameLoginHandlerBase {
    }
}
