/*
 * Runs the city map screen. On entry it reactivates or spawns the location for the player's
 * current city, builds the overlay widget, and subscribes to player, showcase, language, cache,
 * city-change and onboarding events. On the first entry it may also show news, offers and
 * covergirl rewards. Event handlers never rebuild the view directly: they enqueue refresh methods
 * on a duplicate-free queue that LateUpdate drains, so a burst of triggers in one frame yields one
 * refresh of each kind. Showcase buttons are tracked across refresh passes in two lists, so
 * buttons whose events vanished are reset and hidden, and a one-second tick keeps statuses and
 * countdowns current. OnExit removes the player-data, showcase, language, city and cache
 * subscriptions, hides the location and clears widgets and button lists.
 */
using Backend.Requests;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Foundation.GUI;
using Foundation.States;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Cache;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Feed;
using Fashionista.Game;
using Fashionista.Game.Audio;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.Locations;
using Fashionista.Metrics;
using Fashionista.Offer;
using Fashionista.Onboarding;
using Fashionista.SocialPlatform;
using Fashionista.Stores;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;

namespace Fashionista.States
{
	public class WorldState : LocationState
	{
		/// <summary>
		/// Parameters a caller can pass when entering this state. OnEnter only checks whether a
		/// Params object was given (non-null), which is what allows offer popups; it does not read
		/// the flag.
		/// </summary>
		public class Params : StateParams
		{
			public bool fromStoreState;

			public Params(bool storeState)
			{
				fromStoreState = storeState;
			}
		}

		private WorldLocation worldLocation;
		private BasicPopup currentStorePopup;
		private ItemStore currentExclusiveStore;
		private string currentLocationName;
		private int currentCityID;
		private int localCityId;
		private BasicPopup loadingPopup;
		private EventPopup currentEventPopup;
		private ShowcaseEvent currentShowcase;
		private GUIWorldOverlayWidget overlayWidget;

		/// <summary>
		/// True until the end of the first OnEnter on this instance. It gates the fame-based news
		/// and feed alert, the achievement check and, in CreateRewardPopups, whether rewards are
		/// credited locally.
		/// </summary>
		private bool firstStart = true;
		private bool centerToHome;
		/// <summary>
		/// Set on each entry while onboarding node "node6" is incomplete. It hides the HUD and
		/// defers AnimateWorldIn until the overlay's introduction callback runs.
		/// </summary>
		private bool doCityIntroduction;
		private bool saveLocation;
		/// <summary>
		/// Seconds accumulated from Time.deltaTime. It is reset to zero each time it reaches 1 and
		/// UpdateShowcaseTimers runs.
		/// </summary>
		private float updateTimer;

		/// <summary>
		/// Buttons that were active in the previous UpdateShowcases pass. A button found here again
		/// is reused without re-running its setup.
		/// </summary>
		private List<WorldShowcaseButton> previousShowcaseButtons = new List<WorldShowcaseButton>();
		/// <summary>
		/// Buttons claimed by showcases in the current pass. Comparing this list with
		/// previousShowcaseButtons finds the buttons to reset and hide.
		/// </summary>
		private List<WorldShowcaseButton> activeShowcaseButtons = new List<WorldShowcaseButton>(10);
		private List<ItemStore> pendingExclusiveStores = new List<ItemStore>(0);
		/// <summary>
		/// Pending refresh callbacks. AddUpdate rejects an entry already queued, and LateUpdate
		/// runs them in insertion order.
		/// </summary>
		private Queue<Action> updates = new Queue<Action>();

		public override void OnEnter(StateParams stateParams)
		{
			// Read before Setup because Setup chooses between the introduction overlay path and
			// the direct overlay setup based on this flag.
			doCityIntroduction = !OnboardingManager.Instance.IsNodeCompleted("node6");
			Setup();

			// Every showcase button is forced to None and then hidden. The later UpdateShowcases
			// pass re-enables only the buttons that current events claim.
			ResetStatus(worldLocation.AllShowcaseButtons);
			DisableButtonsWithNoneState(worldLocation.AllShowcaseButtons);

			// Passes true because Setup already ran directly above; only player info, showcases,
			// stores and world buttons are queued for the next LateUpdate.
			OnSetupUpdate(true);

			SyncManager.SetCanSync(true);

			if (SyncManager.HasAnyChange())
			{
				int syncId;
				// The sync id returned here is not used further in this method.
				SyncManager.SyncChanges(out syncId);
			}

			UserManager.LocalPlayer.OnPlayerDataChanged += OnPlayerDataChanged;

			EventManager.Instance.Subscribe(ShowcasesUpdated.Name, OnShowcaseUpdate);
			EventManager.Instance.Subscribe("LanguageChange", OnShowcaseUpdate);
			EventManager.Instance.Subscribe("PlayerCityChange", OnCityChangedByCheat);
			EventManager.Instance.Subscribe("CacheDataUpdated", OnPrefetchCacheChange);
			EventManager.Instance.Subscribe("TriggerOnboarding", OnTrigger);
			EventManager.Instance.Trigger(new UpdateBackground(null, 0));
			EventManager.Instance.Trigger(new ScreenChange(Screens.City_View));

			AudioManager.Instance.StopClip(SoundType.Music);
			AudioManager.Instance.ChangeSnapshot("Main");

			GUIBackButtonManager.Instance.AddCallback(OnBackButtonPressed, false);

			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));
			EventManager.Instance.Subscribe("WidgetDestruction", OnWidgetDestruction);

			// Called directly so any cached covergirl rewards are presented on entry. It runs
			// before firstStart is cleared, so on the first entry rewards are shown but not added
			// to the player locally.
			OnPrefetchCacheChange(null);

			if (firstStart)
			{
				Player player = UserManager.LocalPlayer;

				// Fame level 3 or higher with no feed rewards shows a notification alert. Fame
				// level above 1 opens the News HUD state, so a level-3 player can get both.
				if (player.Stats.FameLevel >= 3)
				{
					if (FeedManager.Instance.RewardCount == 0)
					{
						Fashionista.GUI.Popups.BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert, false);

						popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Notifications.gui_n_feedReward;
					}
				}

				if (player.Stats.FameLevel > 1)
				{
					OpenNews();
				}
			}

			// Offers are considered only when the caller passed parameters. At most one popup
			// appears: the first-time offer is tried only when no limited offer was shown.
			if (stateParams != null && !TryCreateLimitedOfferPopup())
			{
				TryCreateFirstTimeOfferPopup();
			}

			if (firstStart)
			{
				SocialAccounts.CheckAchievements(AuthType.GooglePlay);
			}

			firstStart = false;

			// During the city introduction the HUD stays hidden. The overlay's introduction
			// callback in Setup later calls AnimateWorldIn(true) to bring it in.
			if (doCityIntroduction)
			{
                var hud = this.ParentStateAs<IngameState>().GetHudWidget();

                if (hud)
                {
                    hud.HideHud();
				}
			}
		}

		public override void OnExit()
		{
			EventManager.Instance.Unsubscribe(ShowcasesUpdated.Name, OnShowcaseUpdate);
			EventManager.Instance.Unsubscribe("LanguageChange", OnShowcaseUpdate);
			EventManager.Instance.Unsubscribe("PlayerCityChange", OnCityChangedByCheat);
			EventManager.Instance.Unsubscribe("CacheDataUpdated", OnPrefetchCacheChange);

			UserManager.LocalPlayer.OnPlayerDataChanged -= OnPlayerDataChanged;

			// saveLocation is reset to false here and in Setup, so the location object is
			// deactivated on this exit unless something sets the flag in between.
			if (!saveLocation)
			{
				ActiveGameObjectManager.Instance.SetActive(LocationManager.Instance.GetLocation(currentLocationName), false);
			}

			GUIBackButtonManager.Instance.RemoveCallback(OnBackButtonPressed);

			var hud = this.ParentStateAs<IngameState>();

			hud.RemovePlaceholderState();
			WidgetManager.DestroyAllWidgets(string.Empty);
			worldLocation.CovergirlAvatarFashion.Clear();
			worldLocation.CovergirlAvatarBeauty.Clear();

			// Both lists are cleared so the next entry starts with no previous buttons. Every
			// claimed showcase button is then fully set up again.
			previousShowcaseButtons.Clear();
			activeShowcaseButtons.Clear();
			saveLocation = false;
			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
		}

		public override void OnEnterTransitionDone()
		{
			base.OnEnterTransitionDone();

			// With the introduction running, the world is animated in later by the overlay
			// callback rather than at transition end.
			if (!doCityIntroduction)
			{
				AnimateWorldIn();
			}
		}

		/// <summary>
		/// Picks the first limited offer that is Spawned and has not shown its popup, shows it, and
		/// marks it displayed so later entries skip it. Returns false when the array is empty or no
		/// offer qualifies.
		/// </summary>
		private bool TryCreateLimitedOfferPopup()
		{
			LimitedOffer[] offers = OfferManager.Instance.LimitedOffers;

			if (offers.Length == 0)
			{
				return false;
			}

			LimitedOffer offer = Array.Find(offers, x => x.State == LimitedOfferState.Spawned && !x.DisplayedPopup);

			if (offer == null)
			{
				return false;
			}

			LimitedOfferPopup popup = PopupManager.Instance.CreatePopup(PopupType.LimitedOffer, false) as LimitedOfferPopup;

			popup.Setup(offer);
			offer.Displayed();

			return true;
		}

		/// <summary>
		/// Same selection as the limited-offer path, but an offer with no Package is also skipped,
		/// and nothing is returned.
		/// </summary>
		private void TryCreateFirstTimeOfferPopup()
		{
			FirstTimeOffer[] offers = OfferManager.Instance.FirstTimeOffers;

			if (offers.Length == 0)
			{
				return;
			}

			var offer = Array.Find(offers, x => x.State == FirstTimeOfferState.Spawned && !x.DisplayedPopup);

			if (offer == null || offer.Package == null)
			{
				return;
			}

			FirstTimeOfferPopup popup = PopupManager.Instance.CreatePopup(PopupType.FirstTimeOffer, false) as FirstTimeOfferPopup;

			popup.Setup(offer);
			offer.Displayed();
		}

		/// <summary>
		/// Records the News place as visited before refreshing the overlay, so the news button
		/// status reflects the visit. Then it opens the News HUD state on the parent IngameState.
		/// </summary>
		private void OpenNews()
		{
			UnlockManager.Instance.AddPlaceVisited("News");
			overlayWidget.UpdateNewsButtonStatus();
			this.ParentStateAs<IngameState>().StartHUDState(HUDMenuStates.News);
		}

		/// <summary>
		/// Ignored while any popup is showing. Otherwise it asks for confirmation, and the confirm
		/// action calls Application.Quit.
		/// </summary>
		private void OnBackButtonPressed()
		{
			if (PopupManager.Instance.ShowingPopup)
			{
				return;
			}

			PromptPopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_sureQuit, I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_exit, Application.Quit, true);
		}

		/// <summary>
		/// Queue order sets the refresh order: Setup (unless skipped), player info, showcases,
		/// stores, world buttons. Because AddUpdate drops duplicates, repeated calls within a frame
		/// add nothing new.
		/// </summary>
		private void OnSetupUpdate(bool ignoreSetup = false)
		{
			if (!ignoreSetup)
			{
				AddUpdate(Setup);
			}

			AddUpdate(UpdatePlayerInformation);
			AddUpdate(UpdateShowcases);
			AddUpdate(UpdateStores);
			AddUpdate(SetupWorldButtons);
		}

		private void OnPlayerDataChanged(PlayerDataChangedEventArgs e)
		{
			// && binds tighter than ||, so a full refresh follows a Cash change, a FameLevel
			// change, or a Fame change while at fame level 1. For example, a Fame change at level
			// 2 only queues UpdatePlayerInformation.
			if (e.StatChanged == PlayerDataStat.Cash || (e.StatChanged == PlayerDataStat.Fame && UserManager.LocalPlayer.Stats.FameLevel == 1 || e.StatChanged == PlayerDataStat.FameLevel))
			{
				OnSetupUpdate();
			}
			else
			{
				AddUpdate(UpdatePlayerInformation);
			}
		}

		/// <summary>
		/// Subscribed to both showcase updates and language changes, so a language switch also
		/// rebuilds the showcase buttons.
		/// </summary>
		private void OnShowcaseUpdate(EventBase e = null)
		{
			AddUpdate(UpdateShowcases);
		}

		private void OnUpdateStores()
		{
			AddUpdate(UpdateStores);
		}

		private void OnWidgetDestruction(EventBase eventInstance)
		{
			Fashionista.Events.WidgetDestruction destructionEvent = eventInstance as Fashionista.Events.WidgetDestruction;

			// Only destruction events addressed to "WorldState" are acted on; others are left for
			// other states.
			if (destructionEvent.StateToDestroyIn == "WorldState")
			{
				WidgetManager.DestroyWidget(destructionEvent.WidgetName, false);
			}
		}

		/// <summary>
		/// Resolves the city from CurrentCityID through the local city id to a location name, then
		/// reuses that location object or destroys all locations and spawns it. Clearing
		/// worldLocation after a spawn forces the component lookup below.
		/// </summary>
		private void Setup()
		{
			AppUpdateHelper.CreateVersionPopup();
			saveLocation = false;

			Player player = UserManager.LocalPlayer;

			currentCityID = player.CurrentCityID;
			currentLocationName = CityManager.Instance.CityName(localCityId = player.LocalLocation.GetLocalCityId(currentCityID));

			GameObject location = LocationManager.Instance.GetLocation(currentLocationName);

			if (location != null)
			{
				ActiveGameObjectManager.Instance.SetActive(location, true);
			}
			else
			{
				LocationManager.Instance.DestroyAllLocations();
				location = LocationManager.Instance.SpawnLocation(currentLocationName, new Vector3(0f, -1f, 35f), Quaternion.identity);
				worldLocation = null;
			}

			// Unity's object truth test is also false for a destroyed WorldLocation, so a stale
			// reference is replaced too.
			if (!worldLocation)
			{
				worldLocation = location.GetComponent<WorldLocation>();
				centerToHome = true;
			}

			// Buttons show the world as active only when no state transition is in progress.
			// During a transition, OnEnterTransitionDone or the intro callback switches them on.
			worldLocation.ButtonAnimator.SetWorldStatus(!IsTransitioning());

			// The overlay is created once and reused; a destroyed widget tests false, so it is
			// rebuilt here. In the introduction path the button callbacks are wired only after the
			// intro completes.
			if (!overlayWidget)
			{
				overlayWidget = WidgetManager.CreateWidget("WorldOverlay", 0, false) as GUIWorldOverlayWidget;

				if (doCityIntroduction)
				{
					overlayWidget.SetupWithIntroduction(() =>
					{
						AnimateWorldIn(true);
						overlayWidget.Setup(GotoApartment, GotoEvents, GotoFeed, OpenNews, GotoModelAgency, false);
					});
				}
				else
				{
					overlayWidget.TriggerIntroductionDone();
					overlayWidget.Setup(GotoApartment, GotoEvents, GotoFeed, OpenNews, GotoModelAgency, false);
				}

				overlayWidget.transform.SetAsLastSibling();
			}

			player.CalculateWardrobeAndEnergySize();
			StoreManager.Instance.UpdateLockedStores(currentLocationName);
			// Assigns rather than adds the callback, so the store manager reports store changes to
			// this state only, through the refresh queue.
			StoreManager.Instance.OnStoresUpdated = OnUpdateStores;

			player.TriggerPendingFlow();
		}

		/// <summary>
		/// animateHud is true only from the introduction callback. The normal transition path opens
		/// the HUD without that animation.
		/// </summary>
		private void AnimateWorldIn(bool animateHud = false)
		{
			worldLocation.ButtonAnimator.SetWorldStatus(true);

			var hud = this.ParentStateAs<IngameState>().GetHudWidget();

			hud.OpenHud(animateHud);
		}

		/// <summary>
		/// Returns early when no location is loaded. Airport and tailor get a locked-state message
		/// popup as their alternative action.
		/// </summary>
		private void SetupWorldButtons()
		{
			if (worldLocation == null)
			{
				return;
			}

			EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.City));

			worldLocation.AirportButton.SetupByType(GotoAirportLocation, false, string.Empty, 0, () => MessagePopup.Create(I2.Loc.ScriptLocalization.Onboarding.zoey_63, 5f));
			worldLocation.TailorButton.SetupByType(GotoTailor, false, string.Empty, 0, () => MessagePopup.Create(I2.Loc.ScriptLocalization.Onboarding.zoey_47, 5f));

			bool updateNews = FeedManager.Instance.RewardCount == 0;

			// Each covergirl avatar and button is set up only when covergirls are unlocked and a
			// first daily entry of that kind exists. Otherwise the button keeps its previous
			// setup.
			if (UnlockManager.Instance.IsButtonUnlocked(ButtonType.CovergirlFashion))
			{
				var dailyCovergirl = CovergirlHelper.GetFirstCovergirl(CovergirlType.FashionDaily);

				if (dailyCovergirl != null)
				{
					worldLocation.CovergirlAvatarFashion.SetPicturePose("CovergirlFashionDaily", dailyCovergirl.User.ActiveLookSlot);
					worldLocation.CovergirlFashionButton.Setup(ShowFashionCovergirls, false, false, string.Empty, 0);
				}

				var beautyCovergirl = CovergirlHelper.GetFirstCovergirl(CovergirlType.BeautyDaily);

				if (beautyCovergirl != null)
				{
					worldLocation.CovergirlAvatarBeauty.SetPicture("CovergirlBeautyDaily", beautyCovergirl.User.ActiveLookSlot);
					worldLocation.CovergirlBeautyButton.Setup(ShowBeautyCovergirls, false, false, string.Empty, 0);
				}
			}
		}

		#region Button Callbacks
		/// <summary>
		/// Each Goto method changes state, then records a visit key for UnlockManager, and most
		/// also raise a ButtonClicked event with a world sub-type. Here the key includes the tier,
		/// e.g. tier 2 gives "apartment_2".
		/// </summary>
		public void GotoApartment()
		{
			CreateAndChangeState("ApartmentState", null);
			UnlockManager.Instance.AddPlaceVisited("apartment_" + UserManager.LocalPlayer.CurrentApartmentTier);
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.Home));
		}

		public void GotoStudio()
		{
			CreateAndChangeState("StudioState", null);
			UnlockManager.Instance.AddPlaceVisited("studio");
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.Studio));
		}

		public void GotoFeed()
		{
			CreateAndChangeState("HUDFeedState", null);
			UnlockManager.Instance.AddPlaceVisited(ButtonType.Feed);
		}

		public void GotoEvents()
		{
			CreateAndChangeState("EventState", null);
			UnlockManager.Instance.AddPlaceVisited(ButtonType.Events);
		}

		public void GotoStore(ItemStore store)
		{
			CreateAndChangeState("StoreState", new StoreState.Params(store, null, false));
			UnlockManager.Instance.AddPlaceVisited(store.Name);
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.Store));
		}

		public void GotoTailor()
		{
			CreateAndChangeState("TailorState", null);
			UnlockManager.Instance.AddPlaceVisited(ButtonType.Tailor);
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.UpgradeOutfit));
		}

		public void GotoAirportLocation()
		{
			CreateAndChangeState("Airport", null);
			UnlockManager.Instance.AddPlaceVisited("airport");
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.Airport));
		}

		/// <summary>
		/// The visit is recorded for the next apartment tier, i.e. current tier + 1.
		/// </summary>
		public void GotoNewApartmentLocation()
		{
			CreateAndChangeState("NewApartment", null);
			UnlockManager.Instance.AddPlaceVisited(ButtonType.Apartment, UserManager.LocalPlayer.CurrentApartmentTier + 1);
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.HomeShopping));
		}

		public void GotoShowcase(ShowcaseEvent showcase)
		{
			CreateAndChangeState("ShowcaseState", new ShowcaseState.Params(showcase));
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.Showcase));
		}

		public void GotoModelAgency()
		{
			CreateAndChangeState("ModelAgencyState", null);
			UnlockManager.Instance.AddPlaceVisited("modelAgency");
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.ModelAgency));
		}

		/// <summary>
		/// Unlike the others, this opens a HUD state on the parent IngameState without changing
		/// state, and it returns silently when there is no such parent.
		/// </summary>
		public void GotoToplist()
		{
			IngameState hud = this.ParentStateAs<IngameState>();

			if (hud == null)
			{
				return;
			}

			hud.StartHUDState(HUDMenuStates.TopList);
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.TopModelList));
		}

		#endregion

		#region Event Methods
		/// <summary>
		/// showcase.Location is used directly as an index into AllShowcaseButtons. With four
		/// buttons, Location 4 or -1 returns false with button left null, as it does when no
		/// location is loaded.
		/// </summary>
		private bool GetShowcaseButton(ShowcaseEvent showcase, out WorldShowcaseButton button)
		{
			int location = showcase.Location;
			button = null;
			List<WorldShowcaseButton> list = worldLocation != null ? worldLocation.AllShowcaseButtons : null;

			if (list == null || location < 0 || location >= list.Count)
			{
				return false;
			}

			button = list[location];

			return true;
		}

		private void SetupShowcaseButton(ShowcaseEvent showcase)
		{
			if (showcase == null)
			{
				return;
			}

			WorldShowcaseButton button;

			if (!GetShowcaseButton(showcase, out button))
			{
				return;
			}

			// A button active in the previous pass keeps its click handler, date text and lock
			// state. UpdateShowcaseTimers brings its status up to date each second.
			if (previousShowcaseButtons.Contains(button))
			{
				activeShowcaseButtons.Add(button);
				return;
			}

			activeShowcaseButtons.Add(button);

			// The last argument is the visit key that ShowShowcaseInformation also uses: the
			// NormalEvent sub-type for Normal showcases, otherwise the event id.
			button.Setup(() =>
			{
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.World, (int)WorldButtonSubType.Showcase));
				ShowShowcaseInformation(showcase);
			}, false, false, string.Empty, showcase.Type == ShowcaseEventType.Normal ? (int)WorldButtonSubType.NormalEvent : showcase.EventId);

			button.SetDateText(showcase.EventLevel.ToString());

			// Lock state is evaluated only when the status changes. A static showcase is locked if
			// the player's fame level does not unlock it or another static event must be completed
			// first.
			if (button.Status != showcase.EventState)
			{
				if (showcase.Type == ShowcaseEventType.Static)
				{
					if (!showcase.IsUnlocked(UserManager.LocalPlayer.Stats.FameLevel) || ShowcaseManager.Instance.GetStaticEventToComplete(showcase) != null)
					{
						button.SetShowcaseLocked(true);
					}
					else
					{
						button.SetShowcaseLocked(false);
					}
				}

				button.SetStatus(showcase.EventState);
			}
		}

		private ShowcaseEvent GetInactiveShowcase()
		{
			ReadOnlyCollection<ShowcaseEvent> showcases = ShowcaseManager.Instance.CurrentShowcaseEvents;
			int normalEvents = 0;
			bool normalDone = false;

			for (int i = 0; i < showcases.Count; i++)
			{
				ShowcaseEvent showcase = showcases[i];

				if (showcase.Type == ShowcaseEventType.Normal)
				{
					if (showcase.EventState == ShowcaseEventState.Created || showcase.EventState == ShowcaseEventState.Spawned)
					{
						return showcase;
					}

					++normalEvents;

					if (showcase.EventState == ShowcaseEventState.Done)
					{
						normalDone = true;
					}
				}
			}

			if (normalEvents == 3)
			{
				Fashionista.GUI.Popups.BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert, false);
				popup.MainText.text = normalDone ? I2.Loc.ScriptLocalization.GUI___Popups.gui_p_collectAReward : I2.Loc.ScriptLocalization.GUI___Popups.gui_p_noMoreEvents;
			}

			var unlockManager = UnlockManager.Instance;

			if (!unlockManager.IsWorldUnLocked())
			{
				Fashionista.GUI.Popups.BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert, false);
				popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_eventCap;
            }

			return null;
		}

		/// <summary>
		/// The first open marks the showcase's visit key and hides its New tag. It then dispatches
		/// on state: Spawned and InPreparation show the inactive widget, Active the active view,
		/// Done collects the reward. Other states do nothing.
		/// </summary>
		private void ShowShowcaseInformation(ShowcaseEvent showcase)
		{
			if (showcase == null)
			{
				return;
			}

			WorldShowcaseButton button;

			if (GetShowcaseButton(showcase, out button))
			{
				var type = showcase.Type == ShowcaseEventType.Normal ? (int) WorldButtonSubType.NormalEvent : showcase.EventId;

				if (!UnlockManager.Instance.IsPlaceVisited(type))
				{
					UnlockManager.Instance.AddPlaceVisited(type);
					button.TagHolder.SetTagActive(button.TagHolder.NewTag, false);
				}
			}

			switch (showcase.EventState)
			{
				case ShowcaseEventState.Spawned:
				case ShowcaseEventState.InPreparation:
					ShowInactiveShowcase(showcase);
					break;
				case ShowcaseEventState.Active:
					ShowActiveShowcase(showcase);
					break;
				case ShowcaseEventState.Done:
					ShowCompletedShowcase(showcase);
					break;
				default:
					break;
			}
		}

		private void ShowInactiveShowcase(ShowcaseEvent showcase)
		{
			if (showcase == null)
			{
				return;
			}

            var hud = this.ParentStateAs<IngameState>();

            hud.CreateInactiveShowcaseWidget(showcase);
		}

		private void ShowActiveShowcase(ShowcaseEvent showcase)
		{
			if (showcase == null)
			{
				return;
			}

			// Runway events get a widget with a bottom scroll bar whose back button destroys it.
			// The cancel button is hidden but still wired to FinishActiveShowcase.
			if (showcase.Type != ShowcaseEventType.Runway)
			{
				CreateActiveShowcasePopup(showcase);
			}
			else
			{
				var activeEvent = WidgetManager.CreateWidget("ActiveRunway", 1, false) as GUIActiveRunwayWidget;

				activeEvent.Setup(showcase);
				activeEvent.CancelAttend.onClick.AddListener(() => FinishActiveShowcase(showcase));
				ActiveGameObjectManager.Instance.SetActive(activeEvent.CancelAttend.gameObject, false);

				var scrollView = BottombarScrollView.GetBottombar(activeEvent.gameObject, 2);

				scrollView.Initialize(true);
				scrollView.BackButton.onClick.AddListener(() => WidgetManager.DestroyWidget(activeEvent.WidgetName, false));
				scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.GUIGenericText.gui_t_runway.ToUpper());
			}
		}

		/// <summary>
		/// Builds the active-event popup and remembers it with its showcase, so
		/// UpdateShowcaseTimers can update its countdown and close it when time runs out.
		/// </summary>
		private void CreateActiveShowcasePopup(ShowcaseEvent showcase)
		{
			EventPopup popup = PopupManager.Instance.CreatePopup(PopupType.ActiveEvent, false) as EventPopup;

			popup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_finish;

			string location = ShowcaseHelper.GetLocalizedLocation(showcase.LocalizedLocation);

			popup.Title.text = I2.Loc.ScriptLocalization.Get("Events/" + showcase.UIName);
			popup.MainText.text = string.IsNullOrEmpty(location) ? string.Empty : location;
			popup.Button1.interactable = showcase.Type != ShowcaseEventType.Runway;

			// The hurry cost is computed at click time, so the prompt shows the current gem price.
			// Confirming tries to finish, then closes the popup whether or not the player had
			// enough gems.
			popup.Button1.onClick.AddListener(() =>
			{
				int hurryCost = ShowcaseHelper.CalculateHurryGemCost(showcase);
				string cost = hurryCost.ToString();

				PromptPopup.Create(string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_finishEvent_desc, cost), I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_ok, () =>
				{
					FinishActiveShowcase(showcase);

					ResetActiveEventPopup();
				}, true, true);
			});

			// An ad button appears only after the event-hurry onboarding is done, for non-runway
			// events, and when some ad is ready. Clicking it raises the open-gems event.
			if (OnboardingHelper.IsEventHurryCompleted && showcase.Type != ShowcaseEventType.Runway && AdHelper.IsAnyAdReady())
			{
				popup.ShowAdButton(() =>
				{
					EventManager.Instance.Trigger(OpenBuyResources.OpenGems());
				});
			}

			if (popup.EventImageRenderer)
			{
				if (showcase.Type == ShowcaseEventType.Runway)
				{
					UserLookSlot lookSlot = null;
					UserCollectionSlot collection = null;

					if (showcase.Model != null)
					{
						lookSlot = showcase.Model.ActiveLookSlot;
					}

					collection = UserManager.LocalPlayer.GetCollectionByServerId(showcase.CollectionId);

					popup.SetRunwayEventImage(lookSlot, collection);
				}
				else
				{
					// The banner is first set to its native size, then scaled to envelop the
					// popup's parent rect.
					popup.EventImageRenderer.ExternalSetImage(showcase.UIBanner);
					popup.EventImage.SetNativeSize();

					RectTransform imageRect = popup.EventImage.rectTransform;

					imageRect.sizeDelta = GUIHelper.CalculateEnvelopeParentScale(imageRect, popup.ParentRect);
				}
			}

			currentEventPopup = popup;
			currentShowcase = showcase;
			// Tapping the background clears both currentEventPopup and currentShowcase, which
			// stops the timer updates for this popup.
			popup.BackgroundButton.onClick.AddListener(ResetActiveEventPopup);
		}

		/// <summary>
		/// Non-runway events need enough gems for the hurry cost, else an out-of-gems popup is
		/// shown and nothing is collected. Runway events skip the check and are collected with
		/// hurry set.
		/// </summary>
		private void FinishActiveShowcase(ShowcaseEvent showcase)
		{
			if (showcase.Type != ShowcaseEventType.Runway)
			{
				Player player = UserManager.LocalPlayer;

				if (!player.HasGems(ShowcaseHelper.CalculateHurryGemCost(showcase)))
				{
					OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Hurry);
					return;
				}
			}

			ShowCompletedShowcase(showcase, true);
		}

		private void ResetActiveEventPopup()
		{
			if (currentEventPopup != null)
			{
				PopupManager.Instance.RemovePopup(currentEventPopup, false);
				currentEventPopup = null;
			}

			currentShowcase = null;
		}

		/// <summary>
		/// When collection fails, the only effect is a log message.
		/// </summary>
		private void ShowCompletedShowcase(ShowcaseEvent showcase, bool hurry = false)
		{
			if (!ShowcaseManager.Instance.CollectRewardOnEvent(showcase.EventId, hurry))
			{
				Debug.LogFormat("[WorldState:ShowCompletedShowcase] Showcase {0} failed.", showcase.UIName);
			}
		}
		#endregion

		#region Invalid Button Methods
		/// <summary>
		/// Sets each listed button to None unless it already is, so the following
		/// DisableButtonsWithNoneState hides every listed button that is still active.
		/// </summary>
		private void ResetStatus(List<WorldShowcaseButton> buttons)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				WorldShowcaseButton button = buttons[i];

				if (button.Status != ShowcaseEventState.None)
				{
					button.SetStatus(ShowcaseEventState.None);
				}
			}
		}

		/// <summary>
		/// Hides active buttons whose status is None or Created; buttons in later states stay
		/// visible.
		/// </summary>
		private void DisableButtonsWithNoneState(List<WorldShowcaseButton> buttons)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				WorldShowcaseButton button = buttons[i];

				if (button.Status == ShowcaseEventState.None || button.Status == ShowcaseEventState.Created)
				{
					if (button.GameObject.activeSelf)
					{
						ActiveGameObjectManager.Instance.SetActive(button.GameObject, false);
					}
				}
			}
		}
		#endregion

		#region Updates
		/// <summary>
		/// Queue.Contains compares delegates by target and method, so OnShowcaseUpdate firing twice
		/// in a frame queues UpdateShowcases only once.
		/// </summary>
		private void AddUpdate(Action update)
		{
			if (!updates.Contains(update))
			{
				updates.Enqueue(update);
			}
		}

		/// <summary>
		/// Drains the queue completely before the timer tick. Callbacks enqueued during the drain
		/// are still run in the same call.
		/// </summary>
		private void LateUpdate()
		{
			while (updates.Count > 0)
			{
				Action action = updates.Dequeue();

				action();
			}

			updateTimer += Time.deltaTime;

			if (updateTimer >= 1.0f)
			{
				updateTimer = 0;
				UpdateShowcaseTimers();
			}
		}

		/// <summary>
		/// Handles only showcases in the current city. It updates the open active-event popup's
		/// countdown, closing it at zero or below, and syncs each button's status and active timer.
		/// </summary>
		private void UpdateShowcaseTimers()
		{
			ReadOnlyCollection<ShowcaseEvent> showcases = ShowcaseManager.Instance.CurrentShowcaseEvents;

			overlayWidget.UpdateEvents();

			for (int i = 0; i < showcases.Count; i++)
			{
				ShowcaseEvent showcase = showcases[i];

				if (showcase.CityId != currentCityID)
				{
					continue;
				}

				if (currentEventPopup != null && showcase == currentShowcase)
				{
					TimeSpan remainingTime = showcase.CompletionTime - DateTime.UtcNow;

					if (remainingTime.TotalSeconds <= 0)
					{
						ResetActiveEventPopup();
					}
					else if (remainingTime.Hours >= 1)
					{
						currentEventPopup.TimeText.text = GUIManager.Instance.LongFormatTime(remainingTime);
					}
					else
					{
						currentEventPopup.TimeText.text = GUIManager.Instance.ShortFormatTime(remainingTime);
					}
				}

				WorldShowcaseButton button = null;

				if (!GetShowcaseButton(showcase, out button))
				{
					continue;
				}

				if (button.Status != showcase.EventState)
				{
					button.SetStatus(showcase.EventState);
				}

				switch (showcase.EventState)
				{
					case ShowcaseEventState.Spawned:
                    case ShowcaseEventState.InPreparation:
						break;
					case ShowcaseEventState.Active:
						if (button.TimerText != null)
						{
							TimeSpan remainingTime = showcase.CompletionTime - DateTime.UtcNow;

							if (remainingTime.Hours >= 1)
							{
								button.TimerText.text = GUIManager.Instance.LongFormatTime(remainingTime);
							}
							else
							{
								button.TimerText.text = GUIManager.Instance.ShortFormatTime(remainingTime);
							}
						}
						break;
					default:
						break;
				}
			}
		}

		private void UpdatePlayerInformation()
		{
			overlayWidget.UpdatePlayerInformation();
		}

		/// <summary>
		/// Moves the last pass's active buttons into previousShowcaseButtons, then rebuilds the
		/// active set from showcases in the current city whose state is at or past Spawned.
		/// </summary>
		private void UpdateShowcases()
		{
			ReadOnlyCollection<ShowcaseEvent> showcases = ShowcaseManager.Instance.CurrentShowcaseEvents;

			previousShowcaseButtons.Clear();
			previousShowcaseButtons.AddRange(activeShowcaseButtons);
			activeShowcaseButtons.Clear();

			// When showcases are locked, no button is claimed, so every button from the previous
			// pass is reset and hidden below.
			if (UnlockManager.Instance.IsButtonUnlocked(ButtonType.Showcase))
			{
				for (int i = 0; i < showcases.Count; i++)
				{
					ShowcaseEvent showcase = showcases[i];

					if (showcase.CityId == currentCityID && showcase.EventState >= ShowcaseEventState.Spawned)
					{
						SetupShowcaseButton(showcase);
					}
				}
			}

			overlayWidget.UpdateEvents();

			// Buttons claimed last pass but not this one belong to events that ended or moved
			// away; they are reset to None and hidden.
			List<WorldShowcaseButton> buttonsNotRevisited = previousShowcaseButtons.FindAll(x => !activeShowcaseButtons.Contains(x));

			ResetStatus(buttonsNotRevisited);
			DisableButtonsWithNoneState(buttonsNotRevisited);
		}

		/// <summary>
		/// Hides every store button and clears its listeners first, so only stores listed as active
		/// or locked reappear. Locked stores are set up after active ones and win if both map to
		/// one button.
		/// </summary>
		private void UpdateStores()
		{
			WorldStoreButton[] storeLocations = worldLocation.StoreLocations.ToArray();
			ReadOnlyCollection<ItemStore> activeStores = StoreManager.Instance.ActiveStores;
			ReadOnlyCollection<ItemStore> lockedStores = StoreManager.Instance.LockedStores;

			for (int i = 0; i < storeLocations.Length; i++)
			{
				ActiveGameObjectManager.Instance.SetActive(storeLocations[i].Button.gameObject, false);
				storeLocations[i].Button.onClick.RemoveAllListeners();
			}

			for (int i = 0; i < activeStores.Count; i++)
			{
				ItemStore store = activeStores[i];

				SetupStoreButton(store, false);
			}

			for (int i = 0; i < lockedStores.Count; i++)
			{
				ItemStore store = lockedStores[i];

				SetupStoreButton(store, true);
			}
		}

		private void SetupStoreButton(ItemStore currentStore, bool locked)
		{
			// A BasicStore needs the BasicStore unlock; any other store type needs the Store
			// unlock. Otherwise the button is shown locked even for an active store.
			locked = locked || (currentStore.StoreType != StoreType.BasicStore && !UnlockManager.Instance.IsButtonUnlocked(ButtonType.Store)) || (currentStore.StoreType == StoreType.BasicStore && !UnlockManager.Instance.IsButtonUnlocked(ButtonType.BasicStore));
			StoreInfo storeInfo;

			// Returns silently when the city has no info for this store or no button exists at its
			// spawn location.
			if (!CityManager.Instance.Store(CityManager.Instance.CityID(currentLocationName), currentStore.Name, out storeInfo))
			{
				return;
			}

			WorldStoreButton button = worldLocation.StoreButtonAt(currentStore.SpawnLocation);

			if (button == null || storeInfo == null)
			{
				return;
			}

			button.SetupByStore(GotoStore, storeInfo, currentStore, locked);
		}

		private void UpdateExclusiveStoreTimers()
		{
			for (int i = 0; i < pendingExclusiveStores.Count; i++)
			{
				ItemStore currentExclusive = pendingExclusiveStores[i];
				TimeSpan twoDays = TimeSpan.FromHours(6.0f);
				TimeSpan nextShuffle = currentExclusive.NextShuffle;
				WorldStoreButton button = worldLocation.StoreButtonAt(currentExclusive.SpawnLocation);

				if (button == null)
				{
					continue;
				}

				if (nextShuffle < twoDays)
				{
					button.ButtonText.text = GUIManager.Instance.ShortFormatTime(nextShuffle);

					if (currentStorePopup != null && currentExclusiveStore == currentExclusive)
					{
						currentStorePopup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_storeWillOpen + GUIManager.Instance.ShortFormatTime(nextShuffle);
						currentStorePopup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_ok;
					}
				}
				else
				{
					button.ButtonText.text = GUIManager.Instance.LongFormatTime(nextShuffle);
				}
			}
		}

		private void ResetPendingStorePopup()
		{
			currentStorePopup = null;
			currentExclusiveStore = null;
		}
		#endregion

		#region Popup Methods
		private void CreateCantBuyApartmentPopup()
		{
			PromptPopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_earlierApartment);
		}

		private void ShowFashionCovergirls()
		{
			// AddPlaceVisited returning true triggers a store refresh and clears the New animator
			// flag. The widget opens either way, with true for fashion; the beauty variant passes
			// false.
			if (UnlockManager.Instance.AddPlaceVisited(ButtonType.CovergirlFashion))
			{
				OnUpdateStores();
				worldLocation.CovergirlFashionButton.Animator.SetBool(Animator.StringToHash("New"), false);
			}
			IngameState hud = this.ParentStateAs<IngameState>();

			hud.CreateCovergirlWidget(true);
		}

		private void ShowBeautyCovergirls()
		{
			if (UnlockManager.Instance.AddPlaceVisited(ButtonType.CovergirlBeauty))
			{
				OnUpdateStores();
				worldLocation.CovergirlBeautyButton.Animator.SetBool(Animator.StringToHash("New"), false);
			}
			IngameState hud = this.ParentStateAs<IngameState>();

			hud.CreateCovergirlWidget(false);
		}

		/// <summary>
		/// Each reward is queued for presentation, credited and counted by type only after the
		/// first entry, and shown in its own popup. Google Play achievements exist only for fashion
		/// daily, weekly and alltime wins.
		/// </summary>
		private void CreateRewardPopups(ReadOnlyCollection<CovergirlRewardEntryInfo> rewards)
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				CovergirlRewardEntryInfo reward = rewards[i];

				PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, reward.Gems);
				PresentationManager.Instance.Enqueue(PlayerDataStat.Cash, reward.Cash);

				if (!firstStart)
				{
					Player player = UserManager.LocalPlayer;
					player.AddCash(reward.Cash);
					player.AddGems(reward.Gems);

					switch (reward.Type)
					{
						case CovergirlType.FashionDaily:
							player.Data.covergirlFashionDailyWins++;
							break;
						case CovergirlType.FashionWeekly:
							player.Data.covergirlFashionWeeklyWins++;
							break;
						case CovergirlType.FashionMonthly:
							player.Data.covergirlFashionMonthlyWins++;
							break;
						case CovergirlType.FashionAlltime:
							player.Data.covergirlFashionAlltimeWins++;
							break;
						case CovergirlType.BeautyDaily:
							player.Data.covergirlBeautyDailyWins++;
							break;
						case CovergirlType.BeautyWeekly:
							player.Data.covergirlBeautyWeeklyWins++;
							break;
						case CovergirlType.BeautyMonthly:
							player.Data.covergirlBeautyMonthlyWins++;
							break;
						case CovergirlType.BeautyAlltime:
							player.Data.covergirlBeautyAlltimeWins++;
							break;
						default:
							break;
					}
				}

				if (reward.Type == CovergirlType.FashionDaily)
				{
					SocialAccounts.GrantAchievement(AuthType.GooglePlay, "ACHIEVEMENT_ID_FASHION_DAILY");
				}
				else if (reward.Type == CovergirlType.FashionWeekly)
				{
					SocialAccounts.GrantAchievement(AuthType.GooglePlay, "ACHIEVEMENT_ID_FASHION_WEEKLY");
				}
				else if (reward.Type == CovergirlType.FashionAlltime)
				{
					SocialAccounts.GrantAchievement(AuthType.GooglePlay, "ACHIEVEMENT_ID_FASHION_ALLTIME");
				}

				CovergirlRewardPopup.CreateRewardPopup(reward.Type, reward);
			}
		}

		/// <summary>
		/// Does nothing while a covergirl reward popup is already up. Otherwise fashion rewards are
		/// presented before beauty rewards.
		/// </summary>
		private void OnPrefetchCacheChange(EventBase eventInstance)
		{
			if (PopupManager.Instance.HasPopup(PopupType.CovergirlReward))
			{
				return;
			}

			if (CovergirlRewardCache.NumFashionRewards > 0)
			{
				ReadOnlyCollection<CovergirlRewardEntryInfo> fashionRewards = CovergirlRewardCache.FashionRewards();

				CreateRewardPopups(fashionRewards);
			}

			if (CovergirlRewardCache.NumBeautyRewards > 0)
			{
				ReadOnlyCollection<CovergirlRewardEntryInfo> beautyRewards = CovergirlRewardCache.BeautyRewards();

				CreateRewardPopups(beautyRewards);
			}
		}

		/// <summary>
		/// Reacts only to onboarding node "node35", which refreshes the overlay's event button
		/// status.
		/// </summary>
		public void OnTrigger(EventBase eventBase = null)
		{
			var triggerEvent = eventBase as TriggerOnboarding;

			if (triggerEvent.NodeId == "node35")
			{
				overlayWidget.Events.UpdateEventButtonStatus(false);
			}
		}

		/// <summary>
		/// The change is compared by city id, so an event naming the current city does nothing.
		/// </summary>
		private void OnCityChangedByCheat(EventBase e)
		{
			PlayerCityChange data = e as PlayerCityChange;

			int cityId = CityManager.Instance.CityID(data.CityName);

			if (currentCityID != cityId)
			{
				// create a temporary state and re-enter worldstate
				CreateAndChangeState("TransitState", new TransitState.Params("WorldState", "WorldState"));
			}
		}
		#endregion
	}
}
