using Fashionista.Users;
using Fashionista.GUI.Popups;
using Fashionista.States;
using Fashionista.GUI.Widgets;

namespace Fashionista.Onboarding
{
	/// <summary>
	/// This enum contains conditions for triggering a node in the onboarding.
	/// </summary>
	public enum NodeConditionType
	{
		/// <summary>
		/// No condition set.
		/// </summary>
		None,
		/// <summary>
		/// Checks if a certain node is complete.
		/// </summary>
		OnNodeComplete,
		/// <summary>
		/// Triggers active when a certain state has been entered.
		/// </summary>
		OnStateEnter,
		/// <summary>
		/// Triggers active when a certain widget is enter.
		/// </summary>
		OnWidgetEnter,
		/// <summary>
		/// Checks if the condition is fulfilled when a ShowcaseDone popup is opened.
		/// </summary>
		OnShowcaseDone,
		/// <summary>
		/// Checks if the condition is fulfilled when a HurryUp popup is opened.
		/// </summary>
		OnShowcaseHurry,
		/// <summary>
		/// Checks if the condition is fulfilled when all popups are closed.
		/// </summary>
		OnAllPopupsClosed,
		/// <summary>
		/// Checks if the condition is fulfilled when a Poor showcase reward popup is opened.
		/// </summary>
		OnShowcasePoor,
		/// <summary>
		/// Checks if the condition is fulfilled when a reward popup is opened.
		/// </summary>
		OnRewardPopup,
		/// <summary>
		/// Checks if the condition is fulfilled when a popup is opened.
		/// </summary>
		OnPopup,
		/// <summary>
		/// Checks if the condition is fulfilled when a store is entered.
		/// </summary>
		OnStoreEnter,
		/// <summary>
		/// Checks if the condition is fulfilled when an apartment is unlocked.
		/// </summary>
		OnUnlockPopup,
		/// <summary>
		/// Triggered when a player data stat has been changed.
		/// </summary>
		OnPlayerStatChange,
		/// <summary>
		/// Triggered when a state has been exited.
		/// </summary>
		OnStateExit,
		/// <summary>
		/// Triggered when a widget has been exited.
		/// </summary>
		OnWidgetExit,
		/// <summary>
		/// Triggered when a popup has been closed.
		/// </summary>
		OnPopupExit,
		/// <summary>
		/// Triggered when a specific event is started.
		/// </summary>
		OnEvent,
		/// <summary>
		/// Do something if we have left a state.
		/// </summary>
		OnAnyState,
		/// <summary>
		/// Do something if we have left a widget.
		/// </summary>
		OnAnyWidget,
		/// <summary>
		/// Do something if we have left a popup.
		/// </summary>
		OnAnyPopup,
		/// <summary>
		/// Do something if we entered an event.
		/// </summary>
		OnAnyEvent,
		/// <summary>
		/// Do something if we are currently visiting a certain state.
		/// </summary>
		CurrentState,
		/// <summary>
		/// Is used to execute a NodeAction if a certain boolean property is true (player data or node instance).
		/// </summary>
		IsUnlocked,
		/// <summary>
		/// Execute an action when a place is being visited.
		/// </summary>
		OnPlaceVisited,
		/// <summary>
		/// Execute an action when a certain widget is currently shown.
		/// </summary>
		CurrentWidget,
	}
}
