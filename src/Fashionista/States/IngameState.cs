/*
 * Runs the in-game session. Setup picks the first main sub-state, builds the HUD for players who
 * have started the game, and listens for player data changes and buy-resource events; Shutdown
 * removes the timer, the handlers and the main sub-state. HUD panels run in a separate
 * HUDSubStateManager, where currentState names the open panel and previousStates is a back stack,
 * newest at index 0, that CloseHUDState pops. Update polls for a triggered restore, which forces
 * SyncState, and re-checks the session with the backend on a timer that retries a minute after
 * failures. Stat point requests queue in currentAddStatSendData and are applied in order as
 * replies arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Foundation.States;
using Foundation.Time;
using Foundation.Events;
using EventCallback = Foundation.Events.EventManager.EventCallback;
using Fashionista.GUI;
using Fashionista.GUI.Widgets;
using Fashionista.IAP;
using Fashionista.Collections;
using Fashionista.Restore;
using Fashionista.Events;
using Fashionista.Users;
using Fashionista.Helpers;
using Fashionista.Game;
using Fashionista.Stores;
using Fashionista.GUI.Popups;
using Fashionista.Onboarding;
using Backend.Assets;
using Backend.Requests;
using I2.Loc;
using System.Linq;

namespace Fashionista.States
{
	public class IngameState : StateBase
	{
		/// <summary>
		/// A HUD state name paired with the params that state reported when it was pushed, so
		/// CloseHUDState can recreate it as it was.
		/// </summary>
		internal class PreviousHUDState
		{
			public string Name;

			public StateParams Params;

			public PreviousHUDState(string stateName, StateParams stateParams)
			{
				Name = stateName;
				Params = stateParams;
			}
		}

		/// <summary>
		/// Runs the main views: FirstStartState, WorldState, ApartmentState, SyncState and
		/// HUDSettingsState are all changed here.
		/// </summary>
		public StateManager SubStateManager;

		/// <summary>
		/// Runs HUD panel states on top of the main view, independently of SubStateManager.
		/// </summary>
		public StateManager HUDSubStateManager;

		/// <summary>
		/// Session check interval after a successful check; it is added to the previous scheduled
		/// time, not to the current time.
		/// </summary>
		private static TimeSpan AUTH_INTERVAL = TimeSpan.FromHours(2.0);

		/// <summary>
		/// Added instead of AUTH_INTERVAL after a failed request or parse. Example: a check due at
		/// 12:00 fails, so the next is due at 12:01; success then moves it to 14:01.
		/// </summary>
		private static TimeSpan AUTH_ERROR_INTERVAL = TimeSpan.FromMinutes(1.0);
		private static TimeSpan AUTH_REMINDER_INTERVAL = TimeSpan.FromMinutes(60.0);
		/// <summary>
		/// Field initializer, so the first check falls two hours after this object is created.
		/// </summary>
		private DateTime nextAuthenticationTime = DateTime.UtcNow + AUTH_INTERVAL;
		private DateTime nextReminderTime = DateTime.UtcNow + AUTH_REMINDER_INTERVAL;

		private Player player;

		private GUIHUDWidget hudWidget;

		private GUIOnboardingWidget onboardingWidget;

		/// <summary>
		/// Back stack of HUD states; Insert(0) pushes and CloseHUDState takes index 0 first.
		/// </summary>
		private List<IngameState.PreviousHUDState> previousStates = new List<IngameState.PreviousHUDState>();

		/// <summary>
		/// Name of the HUD state last set up, or empty when none is open; ClearHudStates and
		/// CloseHUDState reset it.
		/// </summary>
		private string currentState = string.Empty;

		private int resourceShopIndex;

		/// <summary>
		/// Set when UserMe is sent and cleared in its callback, so Update never has two checks
		/// pending.
		/// </summary>
		private bool isDoingAuth;

		/// <summary>
		/// FIFO of add-stat requests awaiting replies; each successful reply removes the oldest
		/// entry and applies its stat.
		/// </summary>
		private List<UserAddStatSendData> currentAddStatSendData = new List<UserAddStatSendData>();

		public override void OnEnter(StateParams stateParams)
		{
			Setup();
		}

		public override void OnExit()
		{
			Shutdown();
		}

		public GUIHUDWidget GetHudWidget()
		{
			return hudWidget;
		}

		private void Setup()
		{
			// Initializes the IAP store only once; later entries skip it.
			if (!IAPStore.IsInitialized())
			{
				IAPStore.Initialize();
			}
			player = UserManager.LocalPlayer;
			// Shutdown and SwitchUser remove this handler from the player they leave.
			player.OnPlayerDataChanged += OnPlayerDataChanged;
			StartSubState(player);
			TimeManager instance = TimeManager.Instance;
			if (instance != null)
			{
				// Shutdown unregisters the same "game" timer name.
				instance.RegisterTimer("game");
			}
			// Only players who have started the game get the HUD and the version popup here;
			// otherwise hudWidget stays null and OnPlayerDataChanged skips HUD updates.
			if (player.HasStartedGame)
			{
				SetupHUD();
				player.SetGameStarted(false);
				CreateVersionPopup();
			}
			WidgetManager.CreateWidget("Background");
			// Lets other code open the resource shop through an "OpenBuyResources" event; Shutdown
			// removes this subscription.
			EventManager.Instance.Subscribe("OpenBuyResources", OnOpenBuyResourcesEvent);
			onboardingWidget = (WidgetManager.CreateWidget("Onboarding") as GUIOnboardingWidget);
			OnboardingManager.Instance.Initialize(onboardingWidget);
		}

		private void CreateVersionPopup()
		{
			if (AppUpdateHelper.IsNewVersionAvailable())
			{
				// Shows an alert whose button opens the store page.
				BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert, true, false, null);
				popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_newVersion;
				popup.Button1Text.text = ScriptLocalization.GUI___Buttons.gui_b_update;

				popup.Button1.onClick.AddListener(AppUpdateHelper.OpenStorePage);
				popup.LifeTime = 10f;
			}
		}

		public void SwitchUser()
		{
			// Clearing the back stack first makes CloseHUDState destroy the open HUD state instead
			// of reopening a previous one.
			previousStates.Clear();
			this.CloseHUDState();
			this.player.OnPlayerDataChanged -= this.OnPlayerDataChanged;
			this.player = UserManager.LocalPlayer;
			this.player.OnPlayerDataChanged += this.OnPlayerDataChanged;
			this.player.SetCurrentCity(2);
			// A full restore sets RestoreManager.RestoreTriggered, which Update turns into a
			// forced SyncState.
			RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());
		}

		/// <summary>
		/// Called by SyncState after a successful restore; re-reads the local player and refreshes
		/// the HUD.
		/// </summary>
		public void RestoreDone()
		{
			this.player = UserManager.LocalPlayer;
			this.UpdateHUDImmediate();
		}

		public void Update()
		{
			// While a restore is triggered and SyncState is not current, SyncState is forced with
			// WorldStateSync, whose completion asks for WorldState.
			if (RestoreManager.RestoreTriggered && this.SubStateManager.CurrentStateName != "SyncState")
			{
				this.SubStateManager.ForceCreateAndChangeState("SyncState", new SyncState.Params(SyncState.SyncType.WorldStateSync, null));
			}

			// Sends the session check only when it is due and no check is pending.
			if (nextAuthenticationTime <= DateTime.UtcNow && !isDoingAuth)
			{
				RequestBuilder.UserMe(OnAuthenticationIngameComplete);
				isDoingAuth = true;
			}
		}

		/// <summary>
		/// Transport or parse errors push the next check out by one minute, success by two hours;
		/// the parsed result is not used beyond its error code.
		/// </summary>
		private void OnAuthenticationIngameComplete(RequestResult result)
		{
			isDoingAuth = false;
			if (result.Error != RequestError.None)
			{
				nextAuthenticationTime += AUTH_ERROR_INTERVAL;
				return;
			}

			UserMeResultData userMeResult;

			var error = RequestParser.UserMe(result.Json, out userMeResult);
			if (error != BackendError.None)
			{
				nextAuthenticationTime += AUTH_ERROR_INTERVAL;
				return;
			}
			nextAuthenticationTime += AUTH_INTERVAL;
		}

		/// <summary>
		/// Gem and cash buttons open the shop at focus 0 and 1, and the profile button also opens
		/// focus 0. Menu buttons go through StartHUDFromMenu, which resets the back stack, while
		/// Home and City switch main sub-states.
		/// </summary>
		public void SetupHUD()
		{
			this.hudWidget = (WidgetManager.CreateWidget("HUD", 5) as GUIHUDWidget);
			this.hudWidget.BuyGems.onClick.AddListener(delegate
			{
				this.hudWidget.CloseHudMenu();
				this.OpenBuyResources(0, false);
			});
			this.hudWidget.BuyCash.onClick.AddListener(delegate
			{
				this.hudWidget.CloseHudMenu();
				this.OpenBuyResources(1, false);
			});
			this.hudWidget.ProfileButton.onClick.AddListener(delegate
			{
				this.hudWidget.CloseHudMenu();
				this.OpenBuyResources(0, false);
			});
			this.hudWidget.FeedButton.onClick.AddListener(delegate
			{
				this.StartHUDFromMenu(HUDMenuStates.Feed);
			});
			this.hudWidget.TopListButton.onClick.AddListener(delegate
			{
				this.StartHUDFromMenu(HUDMenuStates.TopList);
			});
			this.hudWidget.NewsButton.onClick.AddListener(delegate
			{
				this.StartHUDFromMenu(HUDMenuStates.News);
			});
			this.hudWidget.FriendsButton.onClick.AddListener(delegate
			{
				this.StartHUDFromMenu(HUDMenuStates.Friends);
			});
			this.hudWidget.SettingsButton.onClick.AddListener(delegate
			{
				this.StartHUDFromMenu(HUDMenuStates.Settings);
			});
			this.hudWidget.HomeButton.onClick.AddListener(this.GoToApartment);
			this.hudWidget.CityButton.onClick.AddListener(this.GoToWorld);
			this.UpdateHUDImmediate();
		}

		/// <summary>
		/// Closes all HUD states and shows HUDSettingsState as the main sub-state unless it is
		/// already current.
		/// </summary>
		private void GoToSettings()
		{
			this.ClearHudStates();
			if (this.SubStateManager.CurrentStateName == "HUDSettingsState")
			{
				return;
			}
			this.SubStateManager.ForceCreateAndChangeState("HUDSettingsState", null);
		}

		/// <summary>
		/// Closes all HUD states first. When ApartmentState is already current, no change happens;
		/// a WidgetDestruction event naming ActiveRunway and ApartmentState is triggered instead.
		/// </summary>
		private void GoToApartment()
		{
			this.ClearHudStates();
			if (this.SubStateManager.CurrentStateName == "ApartmentState")
			{
				EventManager.Instance.Trigger(new WidgetDestruction("ActiveRunway", "ApartmentState"));
				return;
			}
			this.SubStateManager.ForceCreateAndChangeState("ApartmentState", null);
		}

		/// <summary>
		/// Same pattern as GoToApartment, for WorldState.
		/// </summary>
		private void GoToWorld()
		{
			this.ClearHudStates();
			if (this.SubStateManager.CurrentStateName == "WorldState")
			{
				EventManager.Instance.Trigger(new WidgetDestruction("ActiveRunway", "WorldState"));
				return;
			}
			this.SubStateManager.ForceCreateAndChangeState("WorldState", null);
		}

		private void StartSubState(Player player)
		{
			// Players who have not started the game begin in FirstStartState, all others in
			// WorldState.
			if (!player.HasStartedGame)
			{
				this.SubStateManager.ForceCreateAndChangeState ("FirstStartState");
			} 
			else 
			{
				this.SubStateManager.ForceCreateAndChangeState ("WorldState");
			}
		}

		/// <summary>
		/// HUD updates are skipped for a stat whose change PresentationManager has queued, leaving
		/// that stat's display to the queued change. The level-up and new-rank popups are shown
		/// even when no HUD widget exists.
		/// </summary>
		private void OnPlayerDataChanged(PlayerDataChangedEventArgs e)
		{
			// Relies on the widget type's implicit bool conversion, unlike the plain null check in
			// UpdateHUDImmediate.
			if (this.hudWidget)
			{
				switch (e.StatChanged)
				{
				case PlayerDataStat.Fame:
					if (!PresentationManager.Instance.HasQueuedChange(PlayerDataStat.Fame))
					{
						this.hudWidget.UpdateXpBar();
					}
					break;
				case PlayerDataStat.FameLevel:
					if (!PresentationManager.Instance.HasQueuedChange(PlayerDataStat.FameLevel))
					{
						this.hudWidget.UpdateLevelText(true);
						this.hudWidget.UpdateNewsButton(e.NewValue);
					}
					break;
				case PlayerDataStat.Cash:
					if (!PresentationManager.Instance.HasQueuedChange(PlayerDataStat.Cash))
					{
						this.hudWidget.UpdateCash(-1);
					}
					break;
				case PlayerDataStat.Gems:
					if (!PresentationManager.Instance.HasQueuedChange(PlayerDataStat.Gems))
					{
						this.hudWidget.UpdateGems(-1);
					}
					break;
				default:
					break;
				}
				// Rank is refreshed whatever stat changed, whenever the event reports a rank
				// change.
				if (e.RankChanged)
				{
					this.hudWidget.UpdateRank();
				}
			}
			if (e.StatChanged == PlayerDataStat.FameLevel)
			{
				this.OnPlayerLevelUp();
			}
			if (e.RankChanged)
			{
				BasicPopup basicPopup = PopupManager.Instance.CreatePopup(PopupType.NewRank, false, false, null);
				basicPopup.MainText.text = UserManager.LocalPlayer.Stats.RankName;
				basicPopup.Title.text = ScriptLocalization.GUIGenericText.gui_t_newRank;
			}
		}

		private void CreateLevelUpPopup()
		{
			BasicPopup basicPopup = PopupManager.Instance.CreatePopup(PopupType.Levelup, false, false, null);
			basicPopup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_levelup;
			// Title is "LV. " plus the current fame level, so level 7 gives "LV. 7".
			basicPopup.Title.text = "LV. " + this.player.Stats.FameLevel;
		}

		/// <summary>
		/// Collects the distinct store names of items unlocked at the new fame level and shows one
		/// ItemsUnlocked popup per store; three items from two stores give two popups. Then one
		/// hair popup is shown if any wardrobe hair item unlocks at exactly this level.
		/// </summary>
		private void OnPlayerLevelUp()
		{
			this.CreateLevelUpPopup();
			List<UserItem> unlockedItems;
			if (StoreManager.Instance.ItemsByLevel.TryGetValue(this.player.Stats.FameLevel, out unlockedItems))
			{
				List<string> storeNames = new List<string>();
				for (int i = 0; i < unlockedItems.Count; i++)
				{
					string storeName = CityManager.Instance.Store(unlockedItems[i].ItemTemplate.StoreId).Name;
					if (!storeNames.Exists((string x) => x == storeName))
					{
						storeNames.Add(storeName);
					}
				}
				for (int j = 0; j < storeNames.Count; j++)
				{
					UnlockedPopup.ItemsUnlocked(storeNames[j]);
				}
			}
			UserItem[] itemsOfType = this.player.Wardrobe.GetItemsOfType(ItemType.Hair);
			if (itemsOfType != null)
			{
				bool hairUnlocked = false;
				for (int i = 0; i < itemsOfType.Length; i++)
				{
					if (itemsOfType[i].ItemTemplate.UnlockLevel == this.player.Stats.FameLevel)
					{
						hairUnlocked = true;
						break;
					}
				}
				if (hairUnlocked)
				{
					UnlockedPopup.HairsUnlocked();
				}
			}
		}

		/// <summary>
		/// Maps index 0..3 to the Stat01..Stat04 setter and current value. A stat already at 20 or
		/// more is left unchanged, otherwise it is set to current + change; with change 1 a stat at
		/// 19 reaches 20 and then stops. SetStatPoint keeps indices within 0..3.
		/// </summary>
		private void ChangeStat(int stat, int change)
		{
			Action<int> action = null;
			int current = 0;
			switch (stat)
			{
			case 0:
				action = this.player.SetStat01;
				current = this.player.Stats.Stat01;
				break;
			case 1:
				action = this.player.SetStat02;
				current = this.player.Stats.Stat02;
				break;
			case 2:
				action = this.player.SetStat03;
				current = this.player.Stats.Stat03;
				break;
			case 3:
				action = this.player.SetStat04;
				current = this.player.Stats.Stat04;
				break;
			}
			if (current >= 20)
			{
				return;
			}
			action(current + change);
		}

		/// <summary>
		/// Rejects indices outside 0..3, removes the given level-up popup, then queues and sends
		/// the request with a 1-based stat number (index 0 sends 1). The local stat changes only
		/// when OnAddStatCallback receives a success.
		/// </summary>
		private void SetStatPoint(int whichStat, LevelupPopup popup)
		{
			if (whichStat > 3 || whichStat < 0)
			{
				return;
			}
			if (popup != null)
			{
				PopupManager.Instance.RemovePopup(popup);
				popup = null;
			}
			// Queued before sending so the callback can find it; LastItem is the entry just added.
			currentAddStatSendData.Add(new UserAddStatSendData(whichStat + 1));
			RequestBuilder.UserAddStat(currentAddStatSendData.LastItem(), OnAddStatCallback);
		}

		/// <summary>
		/// On success the oldest queued entry is taken, on the rule that replies come in send
		/// order, its 1-based stat is turned back into 0..3 and raised by one, and the level-up
		/// popup reappears while stat points remain.
		/// </summary>
		private void OnAddStatCallback(RequestResult result)
		{
			if(result.Error != RequestError.None)
			{
				Debug.LogErrorFormat("[IngameState]: Failed to add stat! Request error: {0}", result.Error);
				return;
			}
			UserAddStatResultData userAddStatResult;
			BackendError error = RequestParser.UserAddStat(result.Json, out userAddStatResult);
			if (error != BackendError.None)
			{
				Debug.LogErrorFormat("[IngameState]: Failed to add stat! Backend error: {0}", error);
				return;
			}
			// Guards against more successful replies than queued requests.
			if (currentAddStatSendData.Count == 0)
			{
				Debug.LogError("[IngameState]: Called add stat too many times");
				return;
			}
            UserAddStatSendData sendData = this.currentAddStatSendData[0];
            this.currentAddStatSendData.RemoveAt(0);
			this.ChangeStat(sendData.Stat - 1, 1);
			if (this.player.CalculateAvailableStatPoints() > 0)
			{
				this.CreateLevelUpPopup();
			}
		}

		/// <summary>
		/// Does nothing until SetupHUD has created the widget.
		/// </summary>
		private void UpdateHUDImmediate()
		{
			if (this.hudWidget != null)
			{
				this.hudWidget.UpdateHUDImmediate();
			}
		}

		/// <summary>
		/// Reverses Setup: unregisters the game timer, detaches the player handler, destroys the
		/// current main sub-state and drops the event subscription.
		/// </summary>
		private void Shutdown()
		{
			TimeManager instance = TimeManager.Instance;
			if (instance != null)
			{
				instance.UnregisterTimer("game");
			}
			this.player.OnPlayerDataChanged -= this.OnPlayerDataChanged;
			this.SubStateManager.DestroyState(this.SubStateManager.CurrentStateName);
			// A new delegate for the same method and target compares equal in C#, so this removes
			// the handler added in Setup.
			EventManager.Instance.Unsubscribe("OpenBuyResources", new EventCallback(this.OnOpenBuyResourcesEvent));
		}

		/// <summary>
		/// Events open the shop with onEvent true, so a matching focus never toggles it closed.
		/// </summary>
		private void OnOpenBuyResourcesEvent(EventBase args)
		{
			OpenBuyResources openBuyResources = args as OpenBuyResources;
			if (openBuyResources != null)
			{
				this.OpenBuyResources(openBuyResources.Index, true);
			}
		}

		/// <summary>
		/// Works as a toggle for buttons: open on the same focus and not from an event closes it;
		/// open on another focus sends ChangeResource to switch; not open starts it. Pressing gems
		/// (0) twice opens then closes the shop; gems then cash switches the focus to 1.
		/// </summary>
		public void OpenBuyResources(int index, bool onEvent = false)
		{
			string b = "HUDBuyResourcesState";
			if (HUDSubStateManager.CurrentStateName == b)
			{
				HUDBuyResourcesState hudbuyResourcesState = HUDSubStateManager.CurrentState as HUDBuyResourcesState;
				if (!onEvent && hudbuyResourcesState.CurrentFocus == index)
				{
					CloseHUDState();
				}
				else
				{
					EventManager.Instance.Trigger(new ChangeResource(index));
					EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment));
				}
			}
			else
			{
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Apartment));
				// keepExisting true pushes the HUD state open beneath, so closing the shop returns
				// to it.
				StartHUDState(HUDMenuStates.BuyResources, new HUDBuyResourcesState.Params(index), true);
			}
		}

		/// <summary>
		/// When FriendHelper is busy, the close is retried after its callbacks finish. With an
		/// empty back stack the current HUD state is destroyed and the ClosedHud onboarding event
		/// fires; otherwise the newest previous state reopens with its saved params, without
		/// pushing the state being closed.
		/// </summary>
		public void CloseHUDState()
		{
			if (FriendHelper.IsBusy())
			{
				FriendHelper.WaitForCallbacks(CloseHUDState);
				return;
			}

			if(previousStates.Count == 0)
			{
				currentState = string.Empty;
				HUDSubStateManager.DestroyState(HUDSubStateManager.CurrentStateName);

				EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ClosedHud"));
			}
			else
			{
				var previous = previousStates[0];
				
				previousStates.RemoveAt(0);
				this.SetupNewHUDState(previous.Name, previous.Params, false);
			}
		}

		/// <summary>
		/// Maps a menu entry to its HUD state name; TopList opens HUDCovergirlState, and an
		/// unmapped value gives an empty string.
		/// </summary>
		private string GetHudStateName(HUDMenuStates hudState)
		{
			var stateName = string.Empty;
			switch (hudState)
			{
			case HUDMenuStates.Profile:
				stateName = "HUDProfileState";
				break;
			case HUDMenuStates.Feed:
				stateName = "HUDFeedState";
				break;
			case HUDMenuStates.TopList:
				stateName = "HUDCovergirlState";
				break;
			case HUDMenuStates.News:
				stateName = "HUDNewsState";
				break;
			case HUDMenuStates.Friends:
				stateName = "HUDFriendsState";
				break;
			case HUDMenuStates.Settings:
				stateName = "HUDSettingsState";
				break;
			case HUDMenuStates.BuyResources:
				stateName = "HUDBuyResourcesState";
				break;
			case HUDMenuStates.Placeholder:
				stateName = "HUDPlaceholderState";
				break;
			}

			return stateName;
		}

		/// <summary>
		/// Reuses saved params when the requested state is on the back stack, then clears the stack
		/// so menu navigation starts a fresh history.
		/// </summary>
		private void StartHUDFromMenu(HUDMenuStates hudState)
		{
			var name = this.GetHudStateName(hudState);
			var previous = previousStates.Find(x => x.Name == name);
			StateParams @params = previous != null ? previous.Params : null;
			previousStates.Clear();

			this.SetupNewHUDState(name, @params, false);
		}

		/// <summary>
		/// keepExisting defaults to false, so the open HUD state is replaced without being
		/// remembered.
		/// </summary>
		public void StartHUDState(HUDMenuStates hudState, StateParams stateParams = null, bool keepExisting = false)
		{
			var stateName = GetHudStateName(hudState);
			this.SetupNewHUDState(stateName, stateParams, keepExisting);
		}

		/// <summary>
		/// Destroys the open HUD state and every state named on the back stack, leaving no HUD
		/// state and no history; used before switching main sub-states.
		/// </summary>
		public void ClearHudStates()
		{
			if(this.currentState != string.Empty)
			{
				this.HUDSubStateManager.DestroyState(this.currentState);
			}
			this.currentState = string.Empty;
			for(var i = 0; i < this.previousStates.Count; i++)
			{
				this.HUDSubStateManager.DestroyState(this.previousStates[i].Name);
			}
			this.previousStates.Clear();
		}

		/// <summary>
		/// A request for the state already current is ignored. With keepExisting and an open state,
		/// that state's name and the params from its GetCurrentState are pushed to index 0, but
		/// only when it derives from HUDStateBase. Example: Feed open, then
		/// StartHUDState(BuyResources, p, true) pushes Feed and closing restores Feed.
		/// </summary>
		private void SetupNewHUDState(string stateName, StateParams stateParams, bool keepExisting)
		{
			if (this.HUDSubStateManager.CurrentStateName == stateName)
			{
				return;
			}
			if (!string.IsNullOrEmpty(this.currentState) && keepExisting)
			{
				HUDStateBase hudstateBase = this.HUDSubStateManager.CurrentState as HUDStateBase;
				if (hudstateBase != null)
				{
					this.previousStates.Insert(0, new IngameState.PreviousHUDState(this.currentState, hudstateBase.GetCurrentState()));
				}
			}
			// currentState changes at once even when the actual state change below is deferred.
			this.currentState = stateName;

			if (FriendHelper.IsBusy())
			{
				// The lambda captures this call's stateName and stateParams for the deferred
				// change.
				FriendHelper.WaitForCallbacks(()=>this.HUDSubStateManager.ForceCreateAndChangeState(stateName, stateParams));
			}
			else
			{
				this.HUDSubStateManager.ForceCreateAndChangeState(stateName, stateParams);
			}
		}

		public void RemovePlaceholderState()
		{
			// The placeholder is destroyed only when it is the current HUD state.
			if (this.HUDSubStateManager.CurrentStateName == "HUDPlaceholderState")
			{
				this.HUDSubStateManager.DestroyState("HUDPlaceholderState");
			}
		}
		/// <summary>
		/// Opens a HUDPlaceholderState showing the CovergirlDisplay widget with a payload,
		/// replacing the open HUD state.
		/// </summary>
		public void CreateCovergirlWidget(bool enterAsFashion = true)
		{
			var payload = GUICovergirlDisplayWidget.CreatePayload(enterAsFashion);
			var @params = new HUDPlaceholderState.Params("CovergirlDisplay", payload, true, 2);
			this.StartHUDState(HUDMenuStates.Placeholder, @params);
		}

		public void CreateInactiveShowcaseWidget(Fashionista.Game.Showcase.ShowcaseEvent showcase)
		{
			// A null showcase opens nothing.
			if(showcase == null)
			{
				return;
			}
			var payload = GUIInactiveEventWidget.CreatePayload(showcase);
			var @params = new HUDPlaceholderState.Params("ActiveEvent", payload, true, 2);
			this.StartHUDState(HUDMenuStates.Placeholder, @params);
		}

		public void CreateActiveRunwayWidget(Fashionista.Game.Showcase.ShowcaseEvent showcase)
		{
			// GoToWorld and GoToApartment trigger WidgetDestruction for this same ActiveRunway
			// name.
			var payload = GUIActiveRunwayWidget.CreatePayload(showcase);
			var @params = new HUDPlaceholderState.Params("ActiveRunway", payload, true, 2);
			this.StartHUDState(HUDMenuStates.Placeholder, @params);
		}
	}
}
