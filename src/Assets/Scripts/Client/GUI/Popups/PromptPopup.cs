/*
 * Builds prompt popups through PopupManager. Each Create overload asks the manager for a
 * Prompt-type popup, fills in its texts and adds the caller's callbacks to its buttons. The
 * manager has already hooked each button to remove the popup, so the callers' listeners run after
 * that removal request. When closeOnPressButton is false, those close handlers are stripped first.
 * Shutdown clears the avatar before the base teardown.
 */
using I2.Loc;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups {
	public class PromptPopup : BasicPopup {
		public ModelAvatar UserAvatar;

		public static PromptPopup Create(string text, UnityAction onButtonClicked = null, bool closeOnPressButton = true) {
			return Create(text, ScriptLocalization.GUI___Buttons.gui_b_ok, onButtonClicked, closeOnPressButton, false);
		}

		public static PromptPopup Create(string text, string buttonText, UnityAction onButtonClicked = null, bool closeOnPressButton = true, bool placeInFront = false) {
			PromptPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt, placeInFront) as PromptPopup;
			popup.MainText.text = text;
			popup.Button1Text.text = buttonText;

			// Removing all listeners also drops the manager's close handler, so the popup stays
			// open until it is removed elsewhere. This must happen before the caller's listener is
			// added, or that listener would be stripped too.
			if (!closeOnPressButton) {
				popup.Button1.onClick.RemoveAllListeners();
			}

			if (onButtonClicked != null) {
				popup.Button1.onClick.AddListener(onButtonClicked);
			}
			return popup;
		}

		public static PromptPopup Create(string text, UnityAction yesCallback, UnityAction noCallback, bool closeOnPressButton = true, bool placeInFront = false) {
			PromptPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt, placeInFront) as PromptPopup;

			Game.ActiveGameObjectManager.Instance.SetActive(popup.Button2.gameObject, true);

			popup.MainText.text = text;
			popup.Button1Text.text = ScriptLocalization.GUI___Popups.gui_p_yes;
			popup.Button2Text.text = ScriptLocalization.GUI___Popups.gui_p_no;

			if (!closeOnPressButton) {
				popup.Button1.onClick.RemoveAllListeners();
				popup.Button2.onClick.RemoveAllListeners();
			}
			if (yesCallback != null) {
				popup.Button1.onClick.AddListener(yesCallback);
			}
			if (noCallback != null) {
				popup.Button2.onClick.AddListener(noCallback);
			}

			return popup;
		}

		public static PromptPopup Create(string text, UnityAction yesCallback, UnityAction noCallback, User user) {
			// Reuses the single-button overload with an empty body, so Button1 keeps its close
			// handler; the title text then stands in for the hidden main text.
			PromptPopup popup = PromptPopup.Create(string.Empty, ScriptLocalization.GUI___Popups.gui_p_yes, yesCallback, true, false);

			Game.ActiveGameObjectManager.Instance.SetActive(popup.MainText.gameObject, false);
			Game.ActiveGameObjectManager.Instance.SetActive(popup.Title.gameObject, true);
			Game.ActiveGameObjectManager.Instance.SetActive(popup.UserAvatar.gameObject, true);
			Game.ActiveGameObjectManager.Instance.SetActive(popup.Button2.gameObject, true);

			if (noCallback != null) {
				popup.Button2.onClick.AddListener(noCallback);

				// Tapping the background counts as a no, alongside the close handler the manager
				// already attached.
				popup.BackgroundButton.onClick.AddListener(noCallback);
			}

			popup.Title.text = text;
			popup.Button2Text.text = ScriptLocalization.GUI___Popups.gui_p_no;
			popup.UserAvatar.SetPicture(user);
			popup.UserAvatar.SetLevel(user.Stats.FameLevel);

			return popup;
		}

		public override  void Shutdown() {
			if (UserAvatar) {
				UserAvatar.Clear();
			}

			base.Shutdown();
		}
	}
}
