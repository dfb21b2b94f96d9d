/*
 * Lists sign-in providers as buttons and, on a tap, closes itself and hands the provider to either
 * a login flow or an account-connect flow. CreateForLogin and CreateForConnect choose the mode and
 * store the matching callback; that callback receives the provider type together with the
 * handler's result. An optional cancel callback is wired to the background and second buttons.
 */
using Backend;
using Backend.Credentials;
using Backend.Requests;
using Fashionista.Metrics;
using Fashionista.SocialPlatform;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Fashionista.GUI.Popups
{
    public class SocialAccountPopup : BasicPopup
    {
        public SocialAccountPopupItem[] IOSSocialAccounts;
        public SocialAccountPopupItem[] AndroidSocialAccounts;
        public SocialAccountPopupItem[] DevelopmentAccounts;
        public VerticalLayoutGroup LayoutGroup;
        public Text SignInText;
        /// <summary>
        /// Only one of the two callbacks is set per popup, matching the mode passed to Setup.
        /// </summary>
        private System.Action<AuthType, LoginResult> loginCallback;
        private System.Action<AuthType, SocialConnectStatus, ConnectResult> connectCallback;
        private SocialAccountPopupMode popupMode;
        public static SocialAccountPopup CreateForLogin(System.Action<AuthType, LoginResult> loginCallback, System.Action cancelCallback = null, bool placeInFront = false)
        {
            SocialAccountPopup popup = PopupManager.Instance.CreatePopup(PopupType.SocialAcounts, placeInFront) as SocialAccountPopup;
            popup.Setup(SocialAccountPopupMode.Login, cancelCallback);
            popup.SetCompleteCallback(loginCallback);
            return popup;
        }
        public static SocialAccountPopup CreateForConnect(System.Action<AuthType, SocialConnectStatus, ConnectResult> connectCallback, System.Action cancelCallback = null)
        {
            SocialAccountPopup popup = PopupManager.Instance.CreatePopup(PopupType.SocialAcounts, false) as SocialAccountPopup;
            popup.Setup(SocialAccountPopupMode.Connect, cancelCallback);
            popup.SetCompleteCallback(connectCallback);
            return popup;
        }
        private void SetCompleteCallback(System.Action<AuthType, LoginResult> callback)
        {
            loginCallback = callback;
        }
        private void SetCompleteCallback(System.Action<AuthType, SocialConnectStatus, ConnectResult> callback)
        {
            connectCallback = callback;
        }
        private void Setup(SocialAccountPopupMode popupMode, System.Action cancelCallback)
        {
            this.popupMode = popupMode;
            // The Android account list supplies the buttons here, whatever the platform.
            SocialAccountPopupItem[] all = AndroidSocialAccounts;
            System.Action<AuthType> buttonCallback = null;
            if (popupMode == SocialAccountPopupMode.Connect)
            {
                buttonCallback = Connect;
            }
            else if (popupMode == SocialAccountPopupMode.Login)
            {
                buttonCallback = Login;
            }
            if (all != null)
            {
                for (int i = 0; i < all.Length; i++)
                {
                    SocialAccountPopupItem popupItem = all[i];
                    popupItem.gameObject.SetActive(true);
                    popupItem.Button.onClick.RemoveAllListeners();
                    // popupItem is declared inside the loop, so each listener captures its own
                    // item's account.
                    popupItem.Button.onClick.AddListener(() =>
                    {
                        buttonCallback(popupItem.Account);
                    });
                }
            }
            // Bottom padding grows with the number of buttons. For example, 3 accounts give (3 +
            // 1) × 50 = 200.
            LayoutGroup.padding.bottom = (all.Length + 1) * 50;
            if (cancelCallback != null)
            {

                // Wrapped as a UnityAction so one delegate can be added to both buttons.
                UnityAction cancelAction = () =>
                {
                    cancelCallback();
                };
                BackgroundButton.onClick.AddListener(cancelAction);
                Button2.onClick.AddListener(cancelAction);
            }
        }
        public void Login(AuthType authType)
        {
            // The popup is removed before the login starts; if no handler exists for the type,
            // loginCallback is never called.
            PopupManager.Instance.RemovePopup(this, false);
            IGameLoginHandler loginHandler = CredentialManager.GetLoginHandler(authType);
            if (loginHandler != null)
            {
                loginHandler.Login(result =>
                {
                    loginCallback(authType, result);
                }, LoginOptions.CreateLoadingPopup);
            }
        }
        public void Connect(AuthType authType)
        {
            PopupManager.Instance.RemovePopup(this, false);
            IAccountConnectHandler connectHandler = SocialAccounts.GetSocialAccount(authType).ConnectHandler;
            if (connectHandler != null)
            {
                connectHandler.Connect((status, result) =>
                {
                    connectCallback(authType, status, result);
                }, ConnectOptions.AllowSwitchUser | ConnectOptions.CreateLoadingPopup);
                return;
            }

        }
    }
}
