/*
 * Builds the settings screen. SetupWidgets reads the current music and sound-effect state from
 * AudioManager to set the sliders and decide which On/Off buttons can be pressed. It then wires
 * every control to AudioManager, to external pages, to a mail link, to the ads-consent popup or to
 * the social connect popup. The result of a social connect arrives in OnSocialConnectComplete. On
 * a user switch, that method changes the local player's ID and runs the callback stored by
 * SetSwitchUserCallback; in every other case it shows a timed message. The onboarding enter event
 * fires at the end of setup, and the exit event fires in Shutdown, which also drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using I2.Loc;

using Foundation.GUI;
using Fashionista.Game.Audio;
using Foundation.Events;

using Fashionista.Events;
using Fashionista.Collections;
using Fashionista.GUI.Popups;

using System;
using Fashionista.Onboarding;
using Backend.Requests;
using Fashionista.SocialPlatform;

namespace Fashionista.GUI.Widgets
{
    public class GUISettingsWidget : GUIWidgetBase
    {
        [SerializeField] Button socialAccountSignInButton;
        [SerializeField] Button adsConsentLink;
        [SerializeField] Button tcLink;
        [SerializeField] Button supportLink;
        [SerializeField] Button forumLink;
        [SerializeField] Button toggleMusicOn;
        [SerializeField] Button toggleMusicOff;
        [SerializeField] Slider musicVolume;
        [SerializeField] Button toggleSFXOn;
        [SerializeField] Button toggleSFXOff;
        [SerializeField] Slider sfxVolume;
        
        /// <summary>
        /// Set through SetSwitchUserCallback and cleared in Shutdown. It runs only when a social
        /// connect reports SwitchUser, and only after the local player's ID has been changed.
        /// </summary>
        Action onSwitchUserCallback;
        int newUserId, oldUserId;

        public Webp.WebpSpriteRenderer BackgroundSpriteRenderer;

        public Text ConnectText;

        // Setup all base widgets
        public void SetupWidgets()
        {
            // AddListener stacks listeners and nothing here removes earlier ones, so SetupWidgets
            // is meant to run once per widget instance; a second call would make every control
            // fire its action twice.
            socialAccountSignInButton.onClick.AddListener(() =>
            {
                SocialAccountPopup.CreateForConnect(OnSocialConnectComplete);
            });

            // The controls mirror the stored audio state. A muted channel gets a locked slider,
            // and in each On/Off pair only the button that would change the state is clickable.
            // For example, with music muted, musicVolume and toggleMusicOff are disabled and only
            // toggleMusicOn can be pressed.
            musicVolume.value = AudioManager.Instance.MusicVolume;
            musicVolume.interactable = !AudioManager.Instance.MusicMuted;
            toggleMusicOn.interactable = AudioManager.Instance.MusicMuted;
            toggleMusicOff.interactable = !AudioManager.Instance.MusicMuted;
            sfxVolume.value = AudioManager.Instance.SFXVolume;
            sfxVolume.interactable = !AudioManager.Instance.SFXMuted;
            toggleSFXOn.interactable = AudioManager.Instance.SFXMuted;
            toggleSFXOff.interactable = !AudioManager.Instance.SFXMuted;
            // Setting interactable alone lets the Animator move into its Disabled state over time.
            // Jumping straight there makes controls that start disabled look disabled from the
            // first frame.
            if (!musicVolume.interactable) ForceDisabledAnimation(musicVolume.animator);
            if (!toggleMusicOn.interactable) ForceDisabledAnimation(toggleMusicOn.animator);
            if (!toggleMusicOff.interactable) ForceDisabledAnimation(toggleMusicOff.animator);
            if (!sfxVolume.interactable) ForceDisabledAnimation(sfxVolume.animator);
            if (!toggleSFXOn.interactable) ForceDisabledAnimation(toggleSFXOn.animator);
            if (!toggleSFXOff.interactable) ForceDisabledAnimation(toggleSFXOff.animator);
            // The On/Off labels are filled from localized button strings rather than from the
            // prefab text.
            toggleMusicOn.GetComponentInChildren<Text>().text = ScriptLocalization.GUI___Buttons.gui_b_on;
            toggleMusicOff.GetComponentInChildren<Text>().text = ScriptLocalization.GUI___Buttons.gui_b_off;
            toggleSFXOn.GetComponentInChildren<Text>().text = ScriptLocalization.GUI___Buttons.gui_b_on;
            toggleSFXOff.GetComponentInChildren<Text>().text = ScriptLocalization.GUI___Buttons.gui_b_off;

            // Every value change, including each step of a drag, goes straight to AudioManager.
            musicVolume.onValueChanged.AddListener((float x) => { AudioManager.Instance.SetMusicVolume(x); });
            // The click handlers repeat the pattern used at setup, so the two buttons of a pair
            // are never both clickable and the slider is locked exactly while its channel is
            // muted.
            toggleMusicOn.onClick.AddListener(() =>
            {
                AudioManager.Instance.SetMusicMute(false); musicVolume.interactable = true;
                toggleMusicOn.interactable = false; toggleMusicOff.interactable = true;
            });
            toggleMusicOff.onClick.AddListener(() =>
            {
                AudioManager.Instance.SetMusicMute(true); musicVolume.interactable = false;
                toggleMusicOn.interactable = true; toggleMusicOff.interactable = false;
            });

            sfxVolume.onValueChanged.AddListener((float x) => { AudioManager.Instance.SetSFXVolume(x); });
            toggleSFXOn.onClick.AddListener(() =>
            {
                AudioManager.Instance.SetSFXMute(false); sfxVolume.interactable = true;
                toggleSFXOn.interactable = false; toggleSFXOff.interactable = true;
            });
            toggleSFXOff.onClick.AddListener(() =>
            {
                AudioManager.Instance.SetSFXMute(true); sfxVolume.interactable = false;
                toggleSFXOn.interactable = true; toggleSFXOff.interactable = false;
            });

            adsConsentLink.onClick.AddListener(() =>
            {
                ShowAdsConsent();
            });

            tcLink.onClick.AddListener(() =>
            {
                // Opens the privacy policy page in the external browser.
                UnityEngine.Application.OpenURL("http://www.gamemaker.example/en/help/gdprPrivacyPolicy.php");
            });

            supportLink.onClick.AddListener(() =>
            {
                SendEmail();
            });

            forumLink.onClick.AddListener(() =>
            {
                UnityEngine.Application.OpenURL("http://forum.gamemaker.example/");
            });

            // This is raised last, after all controls are wired, so onboarding steps that react to
            // entering this screen find it ready. Shutdown raises the matching exit event.
            EventManager.Instance.Trigger(
                new OnboardingEvent(NodeConditionType.OnWidgetEnter, WidgetName));
        }


        void ShowAdsConsent()
        {
            // Opens the targeted-ads consent popup through PopupManager.
            TargetedAdsConsentPopup overview = PopupManager.Instance.CreatePopup(PopupType.TargetedAdsConsent, true, false) as TargetedAdsConsentPopup;
        }

        /// <summary>
        /// Builds a mailto link from the address, an escaped subject and an empty body, and hands
        /// it to the system mail handler.
        /// </summary>
        void SendEmail()
        {
            string email = "hola@gamemaker.example";
            string subject = MyEscapeURL("My Subject");
            string body = MyEscapeURL("");

            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }
        string MyEscapeURL (string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        /// <summary>
        /// Callback passed to SocialAccountPopup.CreateForConnect. The status decides how
        /// result.ResultData is read: as a RequestError, a BackendError or a
        /// SocialAccountLoginResult for the three error cases. Any other status does nothing.
        /// </summary>
        void OnSocialConnectComplete(AuthType platform, SocialConnectStatus status, ConnectResult result)
        {
            if(status == SocialConnectStatus.SwitchUser)
            {
                // Without a callback the player ID is left unchanged and the switch is only
                // logged.
                if (onSwitchUserCallback != null)
                {
                    // Very important we update local player before
                    Users.UserManager.LocalPlayer.SetID(result.NewUserId);

                    onSwitchUserCallback();
                }
                else
                {
                    Debug.LogError("[SettingsWidget]: No SwitchUser callback has been set");
                }
            }
            else if(status == SocialConnectStatus.Connected)
            {
                var account = SocialAccounts.GetSocialAccount(platform);
                // Achievements are checked only for Google Play accounts.
                if (account.PlatformAuthType == AuthType.GooglePlay)
                {
                    account.CheckAchievements();
                }

                string message = account.ConnectHandler.LocalizedUserConnectedString;

                MessagePopup.Create(message, 5f);
            }
            else if(status == SocialConnectStatus.ErrorRequest)
            {
                RequestError reqError = (RequestError)result.ResultData;
                string message = string.Format(ScriptLocalization.GUI___Notifications.gui_n_failedLink, reqError.ToString());

                MessagePopup.Create(message, 6f);
            }
            else if(status == SocialConnectStatus.ErrorBackend)
            {
                BackendError backError = (BackendError)result.ResultData;
                // Backend errors appear in the message as their numeric enum value, while request
                // errors use the enum's string form.
                string message = string.Format(ScriptLocalization.GUI___Notifications.gui_n_failedLink, ((int)backError).ToString());

                MessagePopup.Create(message, 6f);
            }
            else if(status == SocialConnectStatus.ErrorPlatform)
            {
                SocialAccountLoginResult loginResult = (SocialAccountLoginResult)result.ResultData;

                string message = loginResult.ErrorString;
                // A platform error without its own text falls back to the generic failed-link
                // message with the error code filled in.
                if(string.IsNullOrEmpty(message))
                {
                    message = string.Format(ScriptLocalization.GUI___Notifications.gui_n_failedLink, loginResult.ErrorCode);
                }

                MessagePopup.Create(message, 6f);
            }
        }

        /// <summary>
        /// Layer -1 plays the first state named Disabled on any layer. A normalized time of 1
        /// starts it at its end, so no transition is seen.
        /// </summary>
        void ForceDisabledAnimation(Animator animator)
        {
            animator.Play("Disabled", -1, 1f);
        }

        #region PUBLIC_FUNCTIONS
        public void SetSwitchUserCallback(Action callback)
        {
            // Unity overloads == so that a destroyed component compares equal to null. This
            // catches calls made on a widget that has already been destroyed.
            if (this == null)
            {
                UnityEngine.Debug.LogError("[GUISettingsWidget:SetSwitchUserCallback]: calling method on null object");
                return;
            }

            onSwitchUserCallback = callback;
        }

        #endregion

        public override void Shutdown()
        {
            // Onborading status - onWidgetExit
            EventManager.Instance.Trigger(
                new OnboardingEvent(NodeConditionType.OnWidgetExit, WidgetName));


            // With the callback dropped, a connect that completes after the widget closes logs an
            // error instead of running it.
            onSwitchUserCallback = null;
            base.Shutdown();
        }
    }
}
