/*
 * Holds one static account object per supported platform, created when the class is first used,
 * and routes achievement calls to the account for a given auth type. GameCenter is backed by
 * EmptySocialAccount, so looking it up returns an account that is never available.
 */
using Backend.Requests;

namespace Fashionista.SocialPlatform {

    public class SocialAccounts {

        static SocialAccounts() {
            Facebook = new FacebookAccount();
            GooglePlay = new GooglePlayAccount();
            GameCenter = new EmptySocialAccount();
        }

        public static ISocialAccount Facebook {
            get;
            private set;
        }

        public static ISocialAccount GameCenter {
            get;
            private set;
        }

        public static ISocialAccount GooglePlay {
            get;
            private set;
        }

        /// <summary>
        /// Any other auth type returns null, which the two methods below treat as nothing to do.
        /// </summary>
        public static ISocialAccount GetSocialAccount(AuthType authType) {

            switch(authType) {
                case AuthType.Facebook:
                    return Facebook;
                case AuthType.GameCenter:
                    return GameCenter;
                case AuthType.GooglePlay:
                    return GooglePlay;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when it actually called SetAchievementCompleted. For that, the account
        /// must exist, be available and logged in, and the achievement must not already be marked
        /// complete.
        /// </summary>
        public static bool GrantAchievement(AuthType authType, string achievementId) {
            var socialAccount = SocialAccounts.GetSocialAccount(authType);

            if(socialAccount == null || !socialAccount.IsAvailable || !socialAccount.IsLoggedIn || socialAccount.IsAchievementCompleted(achievementId)) {
                return false;
            }

            socialAccount.SetAchievementCompleted(achievementId);
            return true;
        }

        public static void CheckAchievements(AuthType authType) {
            var socialAccount = SocialAccounts.GetSocialAccount(authType);

            if(socialAccount == null || !socialAccount.IsAvailable || !socialAccount.IsLoggedIn) {
                return;
            }

            socialAccount.CheckAchievements();
        }
    }
}
