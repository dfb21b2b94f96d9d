using Fashionista.GUI.Popups;
using Foundation.Events;
using Backend.Requests;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Helper methods that create error messages
	/// </summary>
	public static class RequestErrorPopups
	{
		/// <summary>
		/// Creates the request error popup.
		/// </summary>
		/// <returns>The request error popup.</returns>
		/// <param name="error">Error.</param>
		/// <param name="onClosedCallback">On closed callback.</param>
		public static BasicPopup CreateRequestErrorPopup(RequestError error, System.Action onClosedCallback = null)
		{
			// The event pairs the request error with BackendError.OK, so listeners see exactly one
			// non-OK field per displayed error.
			MessagePopup popup = null;

			// Report displayed error
			EventManager.Instance.Trigger(new Events.ErrorDisplayed(BackendError.OK, error));

			// Create popup
			popup = MessagePopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_connectionError, 10, onClosedCallback, true);

			// Pass out
			return popup;
		}

		/// <summary>
		/// Creates the backend error popup.
		/// </summary>
		/// <returns>The backend error popup.</returns>
		/// <param name="error">Error.</param>
		/// <param name="onClosedCallback">On closed callback.</param>
		public static BasicPopup CreateBackendErrorPopup(BackendError error, System.Action onClosedCallback = null)
		{
			MessagePopup popup = null;
			string errorMessage = string.Empty;

			// Setup message for popup
			switch (error)
			{
				// The auth failure message carries no error code, unlike the other cases.
				case BackendError.IncorrectAuthToken:
					errorMessage = I2.Loc.ScriptLocalization.GUI___Popups.gui_t_unableToAuth;
					break;

				case BackendError.AdsNotFound:
				case BackendError.AdsFailed:
					// The numeric enum value fills the placeholder in the localized text, so
					// players can report the code. A translation with a placeholder index above 0
					// would make string.Format throw.
					errorMessage = string.Format(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_adRewardFail, (int)error);
					break;

				default:
					errorMessage = string.Format(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_generalError, (int)error);
					break;
			}

			// Report displayed error
			EventManager.Instance.Trigger(new Events.ErrorDisplayed(error, RequestError.OK));

			// Create popup
			popup = MessagePopup.Create(errorMessage, 10, onClosedCallback, false);

			// Pass out
			return popup;
		}

		/// <summary>
		/// Creates the error popup.
		/// </summary>
		/// <returns>The error popup.</returns>
		/// <param name="callbackResult">Callback result.</param>
		/// <param name="onClosedCallback">On closed callback.</param>
		public static BasicPopup CreateErrorPopup(RequestCallbackResult callbackResult, System.Action onClosedCallback = null)
		{
			BasicPopup popup = null;

			// A transport error takes priority. The backend error is only looked at when the
			// request itself succeeded. If both are OK, no popup is made and null is returned, so
			// callers must handle null.
			if (callbackResult.ErrorRequest != RequestError.OK)
			{
				popup = CreateRequestErrorPopup(callbackResult.ErrorRequest, onClosedCallback);
			}
			else if (callbackResult.ErrorBackend != BackendError.OK)
			{
				popup = CreateBackendErrorPopup(callbackResult.ErrorBackend, onClosedCallback);
			}

			// Pass out
			return popup;
		}
	}
}
