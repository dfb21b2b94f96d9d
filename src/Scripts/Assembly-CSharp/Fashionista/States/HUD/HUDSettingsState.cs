/*
 * Shows the settings screen, with a titled bottom bar and a close button. The settings widget
 * calls back into SwitchUser, which passes the request to the parent IngameState.
 */
namespace Fashionista.States
{
	using Fashionista.GUI.Widgets;
	using Foundation.GUI;
	using Foundation.States;
	using I2.Loc;
	using System;
	using UnityEngine;

	public class HUDSettingsState : HUDStateBase
	{
		private BottombarScrollView hudScrollWidget;

		private GUISettingsWidget settingsWidget;

		public HUDSettingsState()
		{
		}

		public override void OnEnter(StateParams stateParams)
		{
			settingsWidget = (WidgetManager.CreateWidget("Settings", 3, false) as GUISettingsWidget);
			// The widget is set up before the callback is attached.
			settingsWidget.SetupWidgets();
			settingsWidget.SetSwitchUserCallback(new Action(SwitchUser));
			hudScrollWidget = BottombarScrollView.GetBottombar(gameObject, 4);
			SetupBottomScrollView();
		}

		public void SwitchUser()
		{
			IngameState ingameState = ParentStateAs<IngameState>();
			// If there is no IngameState parent, the switch is skipped and only an error is
			// logged.
			if (ingameState != null)
			{
				ingameState.SwitchUser();
			}
			else
			{
				Debug.LogError("[HUDSettingsState]: IngameState not found when trying to swich user!");
			}
		}

		public override void OnExit()
		{
			BottombarScrollView.ReturnBottombar(gameObject);
			WidgetManager.DestroyAllWidgets(string.Empty);
		}

		private void SetupBottomScrollView()
		{
			AddCloseStateToBottombar(hudScrollWidget);
			// The label is uppercased and there is no action, so the button is only a title.
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Menu.gui_m_settings.ToUpper(), null, 0);
		}
	}
}
