/*
 * Shows the friends screen, with a tab for all friends and one for recommended friends. OnEnter
 * announces the screen change, creates the friends widget and picks its starting tab. It then
 * clears the local player's friends-changed alert and builds the bottom bar with a close button
 * and the two tabs. GetCurrentState saves the widget's current tab in Params, and the next OnEnter
 * reads it back.
 */
namespace Fashionista.States
{
	using Fashionista.Events;
	using Fashionista.GUI.Widgets;
	using Fashionista.Metrics;
	using Fashionista.Users;
	using Foundation.Events;
	using Foundation.GUI;
	using Foundation.States;
	using I2.Loc;

	public class HUDFriendsState : HUDStateBase
	{
		private BottombarScrollView hudScrollWidget;

		private GUIFriendsWidget friendsWidget;

		public HUDFriendsState()
		{
		}

		public override void OnEnter(StateParams stateParams)
		{
			// The screen-change event fires before any widget exists, so listeners react to
			// entering the screen and not to a finished layout.
			EventManager.Instance.Trigger(new ScreenChange(Screens.Friends));
			friendsWidget = WidgetManager.CreateWidget("Friends", 3, false) as GUIFriendsWidget;
			FriendsWidgetState friendsWidgetState = FriendsWidgetState.AllFriends;
			Params @params = stateParams as Params;
			// Anything other than this state's own Params is ignored, and the widget opens on
			// AllFriends.
			if (@params != null)
			{
				friendsWidgetState = @params.InternalState;
			}
			// A saved search tab is never restored; it reopens as the recommended tab.
			if (friendsWidgetState == FriendsWidgetState.SearchedFriends)
			{
				friendsWidgetState = FriendsWidgetState.RecommendedFriends;
			}
			friendsWidget.SetupWidget(GoToProfileState, friendsWidgetState);
			// The alert flag is cleared first, and then FriendsDataChange is raised so listeners
			// can refresh with the flag already false.
			UserManager.LocalPlayer.AlertData.SetFriendsChanged(false);
			EventManager.Instance.Trigger(new FriendsDataChange());
			// The bar must be fetched before SetupBottomScrollView, which adds buttons to this
			// field.
			hudScrollWidget = BottombarScrollView.GetBottombar(gameObject, 4);
			SetupBottomScrollView(friendsWidgetState);
		}

		public override StateParams GetCurrentState()
		{
			return new Params(friendsWidget.CurrentState);
		}

		public override void OnExit()
		{
			BottombarScrollView.ReturnBottombar(gameObject);
			WidgetManager.DestroyAllWidgets(string.Empty);
		}

		private void SetupBottomScrollView(FriendsWidgetState state)
		{
			AddCloseStateToBottombar(hudScrollWidget);
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Buttons.gui_b_allFriends, delegate
			{
				friendsWidget.SetWidgetState(FriendsWidgetState.AllFriends);
			}, 0);
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Buttons.gui_b_findfriend, delegate
			{
				friendsWidget.SetWidgetState(FriendsWidgetState.RecommendedFriends);
			}, 1);
			if (state == FriendsWidgetState.AllFriends)
			{
				hudScrollWidget.SetFocusLine(0, true);
			}
			else
			{
				hudScrollWidget.SetFocusLine(1, true);
			}
		}

		private void GoToProfileState(User user)
		{
			IngameState ingameState = ParentStateAs<IngameState>();
			// The true argument is passed the same way by the other HUD states that open a
			// profile.
			ingameState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(user, false), true);
		}

		/// <summary>
		/// Carries the tab to reopen, so HUD navigation can recreate this screen in the same view.
		/// </summary>
		public class Params : StateParams
		{
			public FriendsWidgetState InternalState;

			public Params(FriendsWidgetState internalState)
			{
				InternalState = internalState;
			}
		}
	}
}
