/*
 * Shows a user's profile with Fashion and Beauty tabs on the bottom bar. OnEnter expects this
 * state's Params and keeps them as currentState, which GetCurrentState returns to recreate the
 * screen. A null user in Params means the local player. OnExit clears currentState after returning
 * the bar.
 */
namespace Fashionista.States
{
	using Fashionista.GUI.Widgets;
	using Fashionista.Users;
	using Foundation.GUI;
	using Foundation.States;
	using I2.Loc;
	using UnityEngine.Events;

	public class HUDProfileState : HUDStateBase
	{
		private BottombarScrollView hudScrollWidget;

		private GUIProfileWidget profileWidget;

		private Params currentState;

		public HUDProfileState()
		{
		}

		public override void OnEnter(StateParams stateParams)
		{
			// The fields of currentState are read just below, so other param types are not
			// handled.
			currentState = (stateParams as Params);
			profileWidget = (WidgetManager.CreateWidget("Profile", 2, false) as GUIProfileWidget);
			hudScrollWidget = BottombarScrollView.GetBottombar(gameObject, 4);
			// The idle animation starts before the widget is filled with user data.
			profileWidget.StartAnimation("ProfileIdle", null);
			SetupBottomScrollView(currentState.ShowHomeInBottombar);
			SetUser(currentState.User);
		}

		public override void OnExit()
		{
			BottombarScrollView.ReturnBottombar(gameObject);
			currentState = null;
			WidgetManager.DestroyAllWidgets(string.Empty);
		}

		private void SetupBottomScrollView(bool showHome)
		{
			AddCloseStateToBottombar(hudScrollWidget);
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_fashion, new UnityAction(SwitchToFashion), 1);
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_beauty, new UnityAction(SwitchToBeauty), 2);
			if (showHome)
			{
				// Index 1 is the one passed for the fashion button. Without showHome, no line is
				// focused here.
				hudScrollWidget.SetFocusLine(1, true);
			}
		}

		private void SwitchToFashion()
		{
			profileWidget.SwitchToFashion(false);
		}

		private void SwitchToBeauty()
		{
			profileWidget.SwitchToBeauty(false);
		}

		public override StateParams GetCurrentState()
		{
			return currentState;
		}

		private void SetUser(User user)
		{
			// A null User shows the local player's own profile.
			profileWidget.SetupWidget(user == null ? UserManager.LocalPlayer : user);
		}

		public class Params : StateParams
		{
			public User User;

			public bool ShowHomeInBottombar;

			/// <summary>
			/// Most callers in this document pass false, the same as the default.
			/// </summary>
			public Params(User user, bool showHome = false)
			{
				User = user;
				ShowHomeInBottombar = showHome;
			}
		}
	}
}
