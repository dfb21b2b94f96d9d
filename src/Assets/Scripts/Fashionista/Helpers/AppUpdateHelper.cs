using Fashionista.GUI;
using Fashionista.GUI.Popups;
using I2.Loc;
using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Knows the latest version of the game that the backend announced, and sends the player to the store to update.
	/// </summary>
	public static class AppUpdateHelper
	{
		/// <summary>
		/// The version number of this build, as the backend counts versions.
		/// </summary>
		public const int CURRENT_VERSION = 10000;

		private static int latestVersion = CURRENT_VERSION;
		private static bool versionPopupShown;

		/// <summary>
		/// Sets the latest version the backend reported (app.versions).
		/// </summary>
		public static void SetLatestVersion(int version)
		{
			latestVersion = version;
		}

		public static bool IsNewVersionAvailable()
		{
			return latestVersion > CURRENT_VERSION;
		}

		/// <summary>
		/// Tells the player once per session that an update is available.
		/// </summary>
		public static void CreateVersionPopup()
		{
			if (versionPopupShown || !IsNewVersionAvailable())
			{
				return;
			}
			versionPopupShown = true;

			BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert, true, false, null);
			popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_newVersion;
			popup.Button1Text.text = ScriptLocalization.GUI___Buttons.gui_b_update;
			popup.Button1.onClick.AddListener(OpenStorePage);
			popup.LifeTime = 10f;
		}

		/// <summary>
		/// Opens the game's page in the store of this platform.
		/// </summary>
		public static void OpenStorePage()
		{
			if (BuildInfo.Platform == PlatformId.iOS)
			{
				Application.OpenURL("itms-apps://itunes.apple.com/app/" + Application.identifier);
			}
			else
			{
				Application.OpenURL("market://details?id=" + Application.identifier);
			}
		}
	}
}
