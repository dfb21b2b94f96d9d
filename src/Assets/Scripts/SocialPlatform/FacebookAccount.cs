/*
 * Wraps the Facebook SDK session as a social account with the Facebook auth type and the Facebook
 * login and connect handlers. Login state and login calls go through FacebookManager; token and
 * user id come from the SDK's current access token.
 */
using System;

namespace Fashionista.SocialPlatform
{
    using Backend.Requests;
    using Facebook;
    using global::Facebook.Unity;

    public class FacebookAccount : SocialAccountBase
    {
        Action<bool, object> socialLoginCallback;

        public FacebookAccount() : base(AuthType.Facebook, new FacebookGameLoginHandler(), new FacebookAccountConnectHandler()) { }

        public override bool IsLoggedIn
        {
            get
            {
                return FacebookManager.Instance.IsLoggedIn;
            }
        }

        public override bool IsAvailable
        {
            get
            {
                return true;
            }
        }

        public override string PlatformName
        {
            get
            {
                return "Facebook";
            }
        }

        public override string CurrentAccessToken
        {
            get
            {
                // Both token properties return an empty string instead of null when no access
                // token is present.
                return AccessToken.CurrentAccessToken == null ? string.Empty : AccessToken.CurrentAccessToken.TokenString;
            }
        }

        public override string UserId
        {
            get
            {
                return AccessToken.CurrentAccessToken?.UserId ?? string.Empty;
            }
        }

        public override void OnLogin(bool attemptSilentLogin = false)
        {
            FacebookManager.Instance.Login(OnFacebookLoginComplete);
        }

        public override void Logout()
        {
            FacebookManager.Instance.Logout();
        }

        /// <summary>
        /// The Facebook error value is passed on as an integer error code; the other arguments are
        /// not read.
        /// </summary>
        void OnFacebookLoginComplete(FacebookError error, int id, string postId)
        {
            ExecuteLoginCallback(SocialAccountLoginResult.FromErrorCode((int)error));
        }
    }

}
