/// This popup is used for different choices
using I2.Loc;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Fashionista.Events;

namespace Fashionista.GUI.Popups {
	/// <summary>
	/// Prompt with a yes button, a watch-an-ad choice and two decline buttons.
	/// </summary>
	public class PromptChoicesPopup : BasicPopup {
		/// Text for the first choice. This should be set by
		/// the caller of the popup.
		public Text MainTextChoice;

		/// Button for the first choice. This should be set by
		/// the caller of the popup.
		public Button Button1Choice;

		/// Button for the second choice. This should be set by
		/// the caller of the popup.
		public Button Button2Choice;

		/// Nothing to do button:
		public GameObject NoAdsAvailable;

		public ModelAvatar UserAvatar;

		/// <summary>
		/// With closeOnPressButton false, none of the four buttons closes the popup, so the caller
		/// must remove it. The background button still closes it.
		/// </summary>
		public static PromptChoicesPopup Create(string text, UnityAction yesFirstCallback, UnityAction yesSecondCallback, bool noAdsAvailable, bool closeOnPressButton = true, bool placeInFront = false) {
			PromptChoicesPopup popup = PopupManager.Instance.CreatePopup(PopupType.PromptChoices, placeInFront) as PromptChoicesPopup;

			popup.MainText.text = text;
			popup.Button1Text.text = ScriptLocalization.GUI___Popups.gui_p_yes;
			popup.Button2Text.text = ScriptLocalization.GUI___Popups.gui_p_no;

			if (popup.MainTextChoice) {
				popup.MainTextChoice.text = ScriptLocalization.GUI___Popups.gui_p_outOfDiamonds;
			}
			if (popup.Button1Choice) {
				popup.Button1Choice.GetComponentInChildren<Text>(true).text = ScriptLocalization.GUIGenericText.gui_t_watchAd;
			}

			// This also removes the listeners PopupManager attached to Button1 and Button2.
			if (!closeOnPressButton) {
				popup.Button1.onClick.RemoveAllListeners();
				popup.Button2.onClick.RemoveAllListeners();
				if (popup.Button1Choice) {
					popup.Button1Choice.onClick.RemoveAllListeners();
				}
				if (popup.Button2Choice) {
					popup.Button2Choice.onClick.RemoveAllListeners();
				}
			}

			// Shown when no ad is available.
			popup.NoAdsAvailable.SetActive(noAdsAvailable);

			if (yesFirstCallback != null) {
				popup.Button1.onClick.AddListener(yesFirstCallback);
			}
			if (yesSecondCallback != null) {
				popup.Button1Choice.onClick.AddListener(yesSecondCallback);
			}
			// Added after the caller's callback, so that callback runs before the popup is
			// removed.
			if (closeOnPressButton && popup.Button1Choice) {
				popup.Button1Choice.onClick.AddListener(delegate { PopupManager.Instance.RemovePopup(popup); });
			}
			if (closeOnPressButton && popup.Button2Choice) {
				popup.Button2Choice.onClick.AddListener(delegate { PopupManager.Instance.RemovePopup(popup); });
			}
			return popup;
		}

		private void CloseOnClick() {
			
		}

		/// <summary>
		/// The avatar is cleared before the base shutdown runs.
		/// </summary>
		public override void Shutdown() {
			if (UserAvatar) {
				UserAvatar.Clear();
			}

			base.Shutdown();
		}
	}
}
