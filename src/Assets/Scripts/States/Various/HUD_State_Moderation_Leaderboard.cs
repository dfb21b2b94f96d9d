/*
 * Shows covergirl leaderboards (daily, weekly, all-time) or a top-models list, filtered to
 * everyone or to friends only. OnEnter must create the list widget first, because the filter
 * setup, the initial list load and the bottom-bar focus all read from it. The widget's CurrentType
 * and the showingFriends field together record which view is on screen; every tab, filter and
 * cache-update handler reads them and reloads through SetCovergirlState or ShowTopModels. OnExit
 * undoes the event subscription and releases the bottom bar and widgets.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Foundation.Events;
using Foundation.States;
using Foundation.GUI;
using Fashionista.Helpers;
using Fashionista.Cache;
using Fashionista.GUI;
using Fashionista.GUI.Widgets;
using Fashionista.Game;
using Fashionista.Users;

namespace Fashionista.States
{
	public class HUDCovergirlState : HUDStateBase
	{
		private GUICovergirlListWidget listWidget;
		private BottombarScrollView hudScrollWidget;
		private bool showingFriends;
		private List<TopListEntryInfo> currentCovergirls;

		#region State

		public override void OnEnter(StateParams stateParams)
		{
			listWidget = WidgetManager.CreateWidget("CovergirlList") as GUICovergirlListWidget;
			// The widget calls GoToProfileState with the chosen user when an entry is selected.
			listWidget.Init(GoToProfileState);

			hudScrollWidget = BottombarScrollView.GetBottombar(gameObject);

			SetupFilters();

			// Select this state, defaults to daily, if no stateparams selected
			Params param = stateParams as Params;
			// No params means first entry: open the daily list for everyone. A Params with type
			// None reopens the top-models view.
			if (stateParams == null)
			{
				SetCovergirlState(CovergirlType.FashionDaily, false, true);
			}
			else if (param.InternalState == CovergirlType.None)
			{
				ShowTopModels(param.ShowFriends, true);
			}
			else
			{
				SetCovergirlState(param.InternalState, param.ShowFriends, true);
			}

			// Runs after the initial load so the focus line matches the type just shown.
			SetupBottomScrollView();
			EventManager.Instance.Subscribe("CacheDataUpdated", OnCacheChange);
		}

		void OnCacheChange(EventBase eventInstance)
		{
			// The spinner is only visible while an everyone list came back empty, so only that
			// case is reloaded when cached data arrives.
			if (listWidget.LoadingSpinner.activeSelf == false)
			{
				return;
			}

			if (listWidget.CurrentType == CovergirlType.None)
			{
				ShowTopModels(showingFriends, true);
			}
			else
			{
				SetCovergirlState(listWidget.CurrentType, showingFriends, true);
			}
		}

		void SetupFilters()
		{
			ActiveGameObjectManager.Instance.SetActive(listWidget.Everyone.FocusLine, !showingFriends);
			ActiveGameObjectManager.Instance.SetActive(listWidget.Friends.FocusLine, showingFriends);

			listWidget.Everyone.Setup(ScriptLocalization.GUI___Buttons.gui_b_sortAll, () => OnFriendsToggle(false));
			listWidget.Friends.Setup(ScriptLocalization.GUI___Buttons.gui_b_sortfriends, () => OnFriendsToggle(true));
		}

		public override StateParams GetCurrentState()
		{
			return new Params(listWidget.CurrentType, showingFriends);
		}

		public override void OnExit()
		{
			EventManager.Instance.Unsubscribe("CacheDataUpdated", OnCacheChange);

			BottombarScrollView.ReturnBottombar(gameObject);
			WidgetManager.DestroyAllWidgets();
		}

		#endregion

		#region List

		void SetCovergirlState(CovergirlType type, bool showFriends, bool forceUpdate = false)
		{
			// Repeated taps on the current tab and filter are ignored unless a reload is forced.
			if (listWidget.CurrentType == type && showFriends == showingFriends && !forceUpdate)
			{
				return;
			}

			if (listWidget.CurrentType != type || showingFriends != showFriends || forceUpdate)
			{
				// The helper's result is copied into a new list, so removing the first entry below
				// leaves the helper's list untouched.
				currentCovergirls = new List<TopListEntryInfo>(CovergirlHelper.GetCovergirls(type));
			}

			List<TopListEntryInfo> tempList = currentCovergirls;
			showingFriends = showFriends;

			TopListEntryInfo firstEntry = null;

			// Sort by friends if needed
			if (showFriends)
			{
				// In the friends view the highlighted first entry is simply the first friend in
				// list order, not necessarily rank 1.
				tempList = tempList.FindAll(x => FriendCache.HasFriend(x.User.ID));

				if (tempList.Count > 0)
				{
					firstEntry = tempList[0];
					tempList.RemoveAt(0);
				}
			}
			else
			{
				// If no entry has rank 1, Find returns null, Remove then changes nothing, and the
				// widget gets a null first entry.
				firstEntry = tempList.Find(x => x.Rank == 1);
				tempList.Remove(firstEntry);
			}
			
			// The count is taken after the first entry is removed, so a list holding only the
			// rank-1 entry still shows the spinner: one entry, minus one, is zero. An empty
			// friends list never shows it.
			ActiveGameObjectManager.Instance.SetActive(listWidget.LoadingSpinner, tempList.Count == 0 && !showingFriends);
            listWidget.SetupCovergirls(type, tempList, firstEntry);
		}

		void ShowTopModels(bool showFriends, bool forceUpdate = false)
		{
			if (listWidget.CurrentType == CovergirlType.None && showFriends == showingFriends && !forceUpdate)
			{
				return;
			}

			showingFriends = showFriends;
			// The friends filter picks a separate social list from the cache instead of filtering
			// the top 100.
			var top100filtered = showFriends ? ToplistCache.ModelSocial(): ToplistCache.ModelTop100();

			ActiveGameObjectManager.Instance.SetActive(listWidget.LoadingSpinner, top100filtered.Count == 0 && !showingFriends);
			listWidget.SetupTopModels(top100filtered);
		}

		void OnFriendsToggle(bool showFriends)
		{
			if (showingFriends == showFriends)
			{
				return;
			}

			ActiveGameObjectManager.Instance.SetActive(listWidget.Everyone.FocusLine, !showFriends);
			ActiveGameObjectManager.Instance.SetActive(listWidget.Friends.FocusLine, showFriends);

			if (listWidget.CurrentType == CovergirlType.None)
			{
				// No reload is forced here; the changed filter alone gets past the early-return
				// check.
				ShowTopModels(showFriends);
			}
			else
			{
				SetCovergirlState(listWidget.CurrentType, showFriends);
			}
		}

		#endregion

		#region GUI

		void SetupBottomScrollView()
		{
			AddCloseStateToBottombar(hudScrollWidget);

			hudScrollWidget.AddGenericButton(
				GUIManager.Instance.SpawnBottomScrollViewButton(), 
				ScriptLocalization.GUIGenericText.Daily, SetupDaily, 0);
			hudScrollWidget.AddGenericButton(
				GUIManager.Instance.SpawnBottomScrollViewButton(), 
				ScriptLocalization.GUIGenericText.Weekly, SetupWeekly, 1);
			hudScrollWidget.AddGenericButton(
				GUIManager.Instance.SpawnBottomScrollViewButton(), 
				ScriptLocalization.GUIGenericText.Alltime, SetupAllTime, 2);

			hudScrollWidget.AddGenericButton(
				GUIManager.Instance.SpawnBottomScrollViewButton(), 
				ScriptLocalization.GUI___Buttons.gui_b_models, SetupTopModels, 3);

			int pos = 0;
			// These positions match the tab indices 0 to 3 added above. Any other type leaves the
			// focus on Daily.
			switch (listWidget.CurrentType)
			{
				case CovergirlType.None: 
					pos = 3;
					break;
				case CovergirlType.FashionDaily:
					pos = 0;
					break;
				case CovergirlType.FashionWeekly:
					pos = 1;
					break;
				case CovergirlType.FashionAlltime:
					pos = 2;
					break;
			}

			hudScrollWidget.SetFocusLine(pos);
		}

		void SetupTopModels()
		{
			// Tab handlers keep the current friends filter and change only the list type.
			ShowTopModels(showingFriends);
		}

		void SetupAllTime()
		{
			SetCovergirlState(CovergirlType.FashionAlltime, showingFriends);
		}

		void SetupWeekly()
		{
			SetCovergirlState(CovergirlType.FashionWeekly, showingFriends);
		}

		void SetupDaily()
		{
			SetCovergirlState(CovergirlType.FashionDaily, showingFriends);
		}

		#endregion

		void GoToProfileState(User user)
		{
			IngameState ingameState = ParentStateAs<IngameState>();
			ingameState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(user, false), true);
		}

		/// <summary>
		/// Saved by GetCurrentState and handed back to OnEnter, so re-entering restores both the
		/// list type and the filter. InternalState None stands for the top-models view.
		/// </summary>
		public class Params : StateParams
		{
			public CovergirlType InternalState;
			public bool ShowFriends;

			public Params(CovergirlType state, bool showFriends)
			{
				InternalState = state;
				ShowFriends = showFriends;
			}
		}
	}
}
