/*
 * Shows leaderboards for stylistas and models, each filtered to everyone or to friends. The bottom
 * bar picks the list type and the widget's Everyone and Friends buttons pick the filter. Both
 * routes go through SetState, which fills one of four lists from ToplistCache and hands it to the
 * widget. The lists are recreated empty on each entry. "All" lists are then loaded once per visit,
 * while friends lists are reread from the cache each time they are selected.
 */
namespace Fashionista.States
{
	using Fashionista.Cache;
	using Fashionista.GUI;
	using Fashionista.GUI.Popups;
	using Fashionista.GUI.Widgets;
	using Fashionista.Users;
	using Foundation.GUI;
	using Foundation.States;
	using I2.Loc;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;

	public class HUDToplistState : HUDStateBase
	{
		private BottombarScrollView hudScrollWidget;

		private GUITopListWidget toplistWidget;

		private List<TopListEntryInfo> TopListModelAll;

		private List<TopListEntryInfo> TopListModelFriends;

		private List<TopListEntryInfo> TopListStylistaAll;

		private List<TopListEntryInfo> TopListStylistaFriends;

		private TopListState currentState;

		private ToplistFilter currentFilter;

		private BasicPopup loadingPopup;

		public HUDToplistState()
		{
		}

		public override void OnEnter(StateParams stateParams)
		{
			// currentState and currentFilter are set before SetState, so the forced call below is
			// the only way the first list gets shown.
			currentState = TopListState.Stylista;
			currentFilter = ToplistFilter.All;
			toplistWidget = (WidgetManager.CreateWidget("TopList", 2, false) as GUITopListWidget);
			toplistWidget.SetupWidget(GoToProfileState, FriendsWidgetState.None);
			toplistWidget.EveryoneButton.Setup(ScriptLocalization.GUI___Buttons.gui_b_sortAll, delegate
			{
				OnFriendsToggle(ToplistFilter.All);
			});
			toplistWidget.FriendsButton.Setup(ScriptLocalization.GUI___Buttons.gui_b_sortfriends, delegate
			{
				OnFriendsToggle(ToplistFilter.Friends);
			});
			hudScrollWidget = BottombarScrollView.GetBottombar(gameObject, 4);
			SetupBottomScrollView();
			TopListStylistaAll = new List<TopListEntryInfo>();
			TopListStylistaFriends = new List<TopListEntryInfo>();
			TopListModelAll = new List<TopListEntryInfo>();
			TopListModelFriends = new List<TopListEntryInfo>();
			SetState(currentState, currentFilter, true);
		}

		public override void OnExit()
		{
			BottombarScrollView.ReturnBottombar(gameObject);
			WidgetManager.DestroyAllWidgets(string.Empty);
		}

		private void OpenLoadPopup()
		{
			loadingPopup = LoadingPopup.Create(false);
		}

		private void CloseLoadPopup()
		{
			PopupManager.Instance.RemovePopup(loadingPopup, false);
		}

		private void SetState(TopListState state, ToplistFilter filter, bool forceChange = false)
		{
			// A repeated tap on the current tab and filter does nothing unless the call is forced.
			if (state == currentState && filter == currentFilter && !forceChange)
			{
				return;
			}
			currentState = state;
			currentFilter = filter;
			TopListState topListState = state;
			if (topListState != TopListState.Stylista)
			{
				if (topListState == TopListState.Model)
				{
					// An "All" list is loaded only while empty. For example, Stylista/All, then
					// Models, then Stylista again loads the stylista list only on the first visit.
					if (filter == ToplistFilter.All && TopListModelAll.Count == 0)
					{
						TopListModelAll = new List<TopListEntryInfo>(ToplistCache.ModelTop100());
					}
					else if (filter == ToplistFilter.Friends)
					{
						// The friends list is rebuilt every time Friends is chosen.
						TopListModelFriends = new List<TopListEntryInfo>(ToplistCache.ModelSocial());
					}
					// The last argument is always false in this branch, and always true in the
					// stylista branch.
					toplistWidget.SetupEntries(filter == ToplistFilter.All ? TopListModelAll : TopListModelFriends, filter == ToplistFilter.Friends, state == TopListState.Stylista);
				}
			}
			else
			{
				if (filter == ToplistFilter.All && TopListStylistaAll.Count == 0)
				{
					TopListStylistaAll = new List<TopListEntryInfo>(ToplistCache.StylistaTop100());
				}
				else if (filter == ToplistFilter.Friends)
				{
					TopListStylistaFriends = new List<TopListEntryInfo>(ToplistCache.StylistaSocial());
				}
				toplistWidget.SetupEntries(filter == ToplistFilter.All ? TopListStylistaAll : TopListStylistaFriends, filter == ToplistFilter.Friends, state == TopListState.Stylista);
			}
			// Exactly one filter button's focus line is active, the one matching the filter just
			// applied.
			Fashionista.Game.ActiveGameObjectManager.Instance.SetActive(toplistWidget.EveryoneButton.FocusLine, filter == ToplistFilter.All);
			Fashionista.Game.ActiveGameObjectManager.Instance.SetActive(toplistWidget.FriendsButton.FocusLine, filter == ToplistFilter.Friends);
		}

		private void OnFriendsToggle(ToplistFilter filter)
		{
			// Keeps the current list type and changes only the filter.
			SetState(currentState, filter, false);
		}

		private void SetupBottomScrollView()
		{
			AddCloseStateToBottombar(hudScrollWidget);
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Buttons.gui_b_stylistas, SetupStylistas, 0);
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Buttons.gui_b_models, SetupModels, 1);
		}

		private void SetupStylistas()
		{
			// Switching list type keeps the current filter, so friends stay selected when moving
			// between stylistas and models.
			SetState(TopListState.Stylista, currentFilter, false);
		}

		private void SetupModels()
		{
			SetState(TopListState.Model, currentFilter, false);
		}

		private void GoToProfileState(User user)
		{
			IngameState ingameState = ParentStateAs<IngameState>();
			ingameState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(user, false), true);
		}

		/// <summary>
		/// Public, unlike ToplistFilter, which only this class uses.
		/// </summary>
		public enum TopListState
		{
			Stylista,
			Model
		}

		private enum ToplistFilter
		{
			All,
			Friends
		}
	}
}
