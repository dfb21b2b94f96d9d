/*
 * Asks a new player for a username, or lets them sign in with an existing social account, and
 * reports the result through a callback. Create builds the popup, shows the player's portrait and
 * wires the buttons. Button1 checks the name locally, sends it to the backend and shows a shared
 * loading popup. OnRegisterUsernameComplete then either shows an inline error or calls
 * InputPopupComplete. InputPopupComplete despawns the portrait, closes the popup and then runs the
 * callback with Username or SocialAccount as the state.
 */
using System;
using System.Text.RegularExpressions;
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Game;
using Fashionista.GUI.Extensions;
using Fashionista.Helpers;
using Fashionista.SocialPlatform;
using static Fashionista.States.FirstStartState;
using Fashionista.Users;
using Foundation.Events;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Events;

namespace Fashionista.GUI.Popups
{
	public class InputPopup : BasicPopup
	{
		public struct InputValues
		{
			public string Name;
		}

		public InputField InputField;
		public Text errorText;
		public GameObject activeButtonBackground;
		public GameObject disabledButtonBackground;
		public Button tcLink;
		public bool autoOpenDone = false;

		private Action<Params.InternalState, string> onUserCompleteCallback;
		private SocialAccountPopup socialAccountPopup;
		private LoadingPopup loadingPopup;
		public UIAsset dollAsset;
		public Transform AvatarHolder;

		/// <summary>
		/// Switches between error and ready. On error it shows errorText, shows the disabled button
		/// background and disables the Button component on Button1. When ErrorMsg is empty the text
		/// comes from GetErrorMessage, but errorText stays hidden unless isError is true.
		/// </summary>
		private void SetInputStatus(bool isError, string ErrorMsg, BackendError error=BackendError.OK)
		{
			ActiveGameObjectManager.Instance.SetActive(errorText.gameObject, isError);
			errorText.text = string.IsNullOrEmpty(ErrorMsg) ? GetErrorMessage(error) : ErrorMsg;

			ActiveGameObjectManager.Instance.SetActive(this.activeButtonBackground, !isError);
			ActiveGameObjectManager.Instance.SetActive(this.disabledButtonBackground, isError);

			this.Button1.GetComponent<Button>().enabled = !isError;
		}

		private bool ValidateName(string name)
		{
			// Unity's equality makes a destroyed popup compare equal to null, so late callbacks
			// stop here.
			if (this == null) return false;
			name = name.Trim();

			if (string.IsNullOrEmpty(name))
			{
				// An empty or all-space name clears any error and returns false, so nothing is
				// sent.
				SetInputStatus(false, string.Empty);
				return false;
			}

			int maxLength = 32;
			int minLength = 3;

			// The length check uses the trimmed name. For example, "ab" fails with the 3 to 32
			// message.
			if (name.Length < minLength || name.Length > maxLength)
			{
				SetInputStatus(true, String.Format(ScriptLocalization.GUI___Popups.gui_p_usernameError, minLength, maxLength));
				return false;
			}

			// The name must start with an ASCII letter, followed by at least one letter, digit or
			// listed symbol. "Anna_1" passes; "3anna" and "an na" fail.
			Match match = Regex.Match(name, @"^[A-Za-z][A-Za-z0-9-_.]+$");

			if (!match.Success)
			{
				SetInputStatus(true, ScriptLocalization.GUI___Popups.gui_p_nameErrorCharacters);
				return false;
			}

			// Success never calls SetInputStatus, so callers clear earlier errors themselves.
			return match.Success;
		}

		private void RemoveLoadingPopup()
		{
			if (loadingPopup != null)
			{
				PopupManager.Instance.RemovePopup(loadingPopup, false);
				loadingPopup = null;
			}
		}

		private void OnRegisterUsernameComplete(RequestResult result, string userName)
		{
			// The loading popup is closed first on every path, whether the result is a success or
			// an error.
			RemoveLoadingPopup();

			if (result.Error != RequestError.OK)
			{
				// On a transport error this popup closes, and the error popup's retry action
				// builds a fresh InputPopup with the same completion callback.
				PopupManager.Instance.RemovePopup(this, true);
				RequestErrorPopups.CreateRequestErrorPopup(result.Error, () => Create(onUserCompleteCallback));
				Debug.LogErrorFormat("Username registration failed with error: {0}", result.Error);
				return;
			}

			UserRegisterUsernameResultData data;

			BackendError backendError = RequestParser.UserRegisterUsername(result.Json, out data);

			if (backendError != BackendError.OK)
			{
				// Offensive or taken names keep the popup open with an inline error, so the player
				// can edit the name. Any other backend error closes it and offers a retry through
				// a new popup.
				if (backendError == BackendError.BadWords)
				{
					SetInputStatus(true, ScriptLocalization.GUI___Popups.gui_p_userInvalid, backendError);
				}
				else if (backendError == BackendError.UserNameTaken)
				{
					SetInputStatus(true, ScriptLocalization.GUI___Popups.gui_p_nameErrorTaken, backendError);
				}
				else
				{
					PopupManager.Instance.RemovePopup(this, true);
					RequestErrorPopups.CreateBackendErrorPopup(backendError, () => Create(onUserCompleteCallback));
				}
				return;
			}

			Debug.LogFormat("Username registration completed!");
			InputPopupComplete(Params.InternalState.Username, userName);
		}

		private void CreateExistingUserPopup()
		{
			// Stops a second login popup from opening while one is already referenced.
			if (socialAccountPopup != null) return;
			socialAccountPopup = SocialAccountPopup.CreateForLogin(OnSocialAccountLoginComplete);
		}

		private void OnSocialAccountLoginComplete(AuthType authType, LoginResult result)
		{
			Debug.LogFormat("[FirstStartState]: LoginStatus: {0}", result.Result);

			if (result.Result == LoginResultType.OK)
			{
				// A successful social login finishes with an empty username.
				InputPopupComplete(Params.InternalState.SocialAccount, string.Empty);
			}
			else
			{
				PromptPopup.Create(ScriptLocalization.GUI___Popups.gui_p_noFacebookUser);
			}
		}

		private string GetErrorMessage(BackendError error)
		{
			string result;
			if (error == BackendError.UserNameTaken)
			{
				result = ScriptLocalization.GUI___Popups.gui_p_nameErrorTaken;
			}
			else
			{
				// Only UserNameTaken has a localized message; any other error gets an unlocalized
				// text that names the error.
				result = "Couldn't localize error: " + error;
			}
			return result;
		}

		private void InputPopupComplete(Params.InternalState state, string userName)
		{
			if (dollAsset)
			{
				// The portrait is released before the popup is removed, and the field is cleared
				// so it is not despawned twice.
				AssetManager.Instance.DespawnAsset(dollAsset);
				this.dollAsset = null;
			}

			PopupManager.Instance.RemovePopup(this, false);
			// The callback runs after removal, so it can open the next screen without this popup
			// on top.
			onUserCompleteCallback(state, userName);
		}

		protected override void Update()
		{
			if (!autoOpenDone)
			{
				// On the first Update after Create, this focuses the input field once so typing
				// can start at once.
				this.InputField.ActivateInputField();
				this.InputField.Select();
				autoOpenDone = true; 
			}

			if (this.PopupAnimator != null)
			{
				// Tells the animator whether the on-screen keyboard is showing, so the layout can
				// react.
				this.PopupAnimator.SetBool("InputActive", TouchScreenKeyboard.visible);
			}
		}

		public static InputPopup Create(Action<Params.InternalState, string> onUserCompleteCallback)
		{
			InputPopup popup = PopupManager.Instance.CreatePopup(PopupType.InputField) as InputPopup;
			popup.onUserCompleteCallback = onUserCompleteCallback;

			// Clears existing listeners so that only the handlers added below respond.
			popup.BackgroundButton.onClick.RemoveAllListeners();
			popup.Button1.onClick.RemoveAllListeners();
			popup.Button2.onClick.RemoveAllListeners();

			popup.Title.text = ScriptLocalization.GUI___Popups.gui_p_welcome;

			Player player = UserManager.LocalPlayer;

            popup.dollAsset = GUIHelper.CreateUIPortrait("player", player.ActiveLookSlot, popup.AvatarHolder as RectTransform);

            popup.SetInputStatus(false, string.Empty);

			popup.Button1.onClick.AddListener(() =>
			{
				if (popup == null) return;

				// Validates the raw field text, and the captured userName is both sent to the
				// backend and passed to the completion handler.
				if (popup.ValidateName(popup.InputField.text))
				{
					EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 1));
					string userName = popup.InputField.text;
					RequestBuilder.UserRegisterUsername(
						new UserRegisterUsernameSendData(userName),
						result => popup.OnRegisterUsernameComplete(result, userName)
					);
					// The loading popup is created after the request is sent and removed in
					// OnRegisterUsernameComplete.
					popup.loadingPopup = LoadingPopup.Create();
				}
			});

			popup.Button2.onClick.AddListener(() =>
			{
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment, 1));
				popup.CreateExistingUserPopup();
			});

			popup.InputField.onEndEdit.RemoveAllListeners();
			popup.InputField.onEndEdit.AddListener(name =>
			{
				if (popup == null) return;

				if (popup.ValidateName(name))
				{
					// ValidateName sets no status on success, so this clears an earlier error and
					// turns Button1 back on.
					popup.SetInputStatus(false, string.Empty);
				}
			});

			if (popup.tcLink != null)
			{
				// Opens the terms-of-use page in the system browser.
				popup.tcLink.onClick.AddListener(() => Application.OpenURL("http://www.dollhouse.example/en/help/termsOfUseMobile.php"));
			}

			if (popup.PopupAnimator == null)
			{
				// Without an assigned animator, the keyboard flag in Update would be skipped.
				popup.PopupAnimator = popup.GetComponent<Animator>();
			}

			popup.SkipAnimation = true;
			// Resetting this makes the next Update focus the input field.
			popup.autoOpenDone = false;

			return popup;
		}
	}
}
