/*
 * Runs the local player's showcase events. At startup it loads every event template, caches the
 * current city's templates by type and checks the saved showcases, dropping any that no longer
 * match a template or fail restore. Once per second Update moves each showcase through its states,
 * exits expired or finished ones and tops up normal and static events. Runway and beauty runway
 * starts run in order: an optional sync, then a showcase start request, with the result passed to
 * a caller's callback. Collecting sends a collect request whose callback grants rewards and shows
 * the results popup. Every add, remove or change is announced through EventManager.
 */
using UnityEngine;

using Fashionista.Events;
using Backend.Serialization;
using Backend.Users;
using Fashionista.Users;
using Fashionista.Syncing;
using Fashionista.Helpers;
using Backend.Requests;
using Fashionista.GUI.Popups;
using System;
using Backend.IO;
using Fashionista.Facebook;
using Foundation.Events;
using Fashionista.GUI;
using Fashionista.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Fashionista.Database;
using Fashionista.Onboarding;
using Fashionista.Restore;
using Fashionista.Leveling;
using I2.Loc;

namespace Fashionista.Game.Showcase
{
	public class ShowcaseManager : MonoBehaviour, IResetable
	{
		#region Variables

		/// <summary>
		/// Banner assets set in the inspector. InitializeManager indexes them by Name into banners,
		/// so two banners with the same name make Dictionary.Add throw. Element 0 is also the
		/// placeholder that GetBanner returns for an empty name.
		/// </summary>
		[SerializeField]
		private WebpAsset[] showcaseBanners = null;

		private Dictionary<string, WebpAsset> banners = new Dictionary<string, WebpAsset>();
		/// <summary>
		/// Every template keyed by EventId. When an id repeats, LoadEventData keeps the first
		/// template and logs an error.
		/// </summary>
		private Dictionary<int, EventTemplate> eventsById = new Dictionary<int, EventTemplate>();
		/// <summary>
		/// Holds only the current city's templates. The key is the ShowcaseEventType cast to int,
		/// and CacheCurrentCityEvents rebuilds it.
		/// </summary>
		private Dictionary<int, EventTemplate[]> cityEventsByType = new Dictionary<int, EventTemplate[]>();
		/// <summary>
		/// A scratch list that Update fills while walking the showcases. It is exited and cleared
		/// afterwards so the collection is not changed mid-loop.
		/// </summary>
		private List<ShowcaseEvent> showcasesToExit = new List<ShowcaseEvent>();
		/// <summary>
		/// A reused buffer in which TryCreateShowcase filters candidate normal templates.
		/// </summary>
		private List<EventTemplate> eventList = new List<EventTemplate>();

		private PlayerShowcases playerShowcases = null;
		private ReadOnlyCollection<ShowcaseEvent> currentShowcases = null;
		private BasicPopup loadingPopup = null;

		/// <summary>
		/// The unscaled time at which Update next does work. Update sets it one second ahead on
		/// each pass.
		/// </summary>
		private float updateTimer = 0;
		/// <summary>
		/// normalCount and staticCount count showcases in the current city only. The
		/// Update*ShowcaseCount methods recompute them after every change that creates or exits
		/// showcases.
		/// </summary>
		private int normalCount = 0;
		private int staticCount = 0;
		private int maxStaticCount = 0;

		/// <summary>
		/// Runway flow state from runwayCollection down to lookslotUsed. TryStart*RunwayEvent fills
		/// it and SetRunwayFlowStatus clears it.
		/// </summary>
		private PlayerCollectionSlot runwayCollection = null;
		/// <summary>
		/// Compared with the RequestID of each SyncComplete, so OnDataSynced acts only on the sync
		/// this manager started.
		/// </summary>
		private int syncRequestID = 0;
		private Action<bool, int> runwayResultCallback = null;
		private int lookslotUsed = 0;
		private bool isBeautyEvent = false;
		/// <summary>
		/// A copy of the active look slot held while a Facebook share is in progress. Most share
		/// outcomes set it back to null.
		/// </summary>
		private UserLookSlot cachedActiveLookslot = null;

		#endregion

		#region Properties

		public static ShowcaseManager Instance { get; private set; }
		public ShowcasePreparationManager PreparationManager { get; private set; }
		public ReadOnlyCollection<ShowcaseEvent> CurrentShowcaseEvents
		{
			get { return this.currentShowcases; }
		}
		public UserLookSlot FBSharedLookSlot
		{
			get { return this.cachedActiveLookslot; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The first instance becomes the singleton. DontDestroyOnLoad is called only when the
		/// object sits at the scene root, which Unity requires. A later instance logs an error and
		/// Destroy(this) removes only that component, not its GameObject.
		/// </summary>
		private void Awake()
		{
			if(Instance == null)
			{
				Instance = this;

				if (this.gameObject.transform.parent == null)
				{
					DontDestroyOnLoad(this);
				}

				this.InitializeManager();

				ResetManager.Register(this);
			}
			else
			{
                Debug.LogError("[ShowcaseEventsManager] Multiple instances detected!");
				Destroy(this);
			}
		}

        /// <summary>
        /// With reset true the SyncComplete subscription and banner indexing are skipped. Repeating
        /// them would subscribe twice and throw on duplicate banner keys. LoadEventData must run
        /// before LoadShowcaseEvents, which looks up eventsById, and currentShowcases must be set
        /// before either count or restore step uses it.
        /// </summary>
        private void InitializeManager(bool reset = false)
        {
            if(!reset)
            {
                EventManager.Instance.Subscribe("SyncComplete", this.OnDataSynced);

                for (int i = 0; i < this.showcaseBanners.Length; ++i)
                {
                    WebpAsset banner = this.showcaseBanners[i];
                    this.banners.Add(banner.Name, banner);
                }
            }

            this.LoadEventData();

            this.PreparationManager = new ShowcasePreparationManager();

            this.playerShowcases = UserManager.LocalPlayer.Showcases;
            this.currentShowcases = this.playerShowcases.GetEvents();

            this.UpdateMaxStaticEvents();

            this.LoadShowcaseEvents();
        }

		/// <summary>
		/// The static event limit is fixed at one, so TryCreateShowcase never adds a second static
		/// event in a city.
		/// </summary>
		private void UpdateMaxStaticEvents()
		{
			this.maxStaticCount = 1;
		}

		/// <summary>
		/// Rebuilds the per-type city cache for whatever CurrentCityID now holds. eventsById is
		/// left alone because it covers all cities.
		/// </summary>
		private void OnCityChange(EventBase eventBase = null)
		{
			var showcaseEvents = EventModule.AllEventTemplates();
			this.CacheCurrentCityEvents(showcaseEvents);
		}

		private void UpdateStaticShowcaseCount(int cityId)
		{
			this.staticCount = this.currentShowcases.Count(x => x.Type == ShowcaseEventType.Static && x.CityId == cityId);
		}

		private void UpdateNormalShowcaseCount(int cityId)
		{
			this.normalCount = this.currentShowcases.Count(x => x.Type == ShowcaseEventType.Normal && x.CityId == cityId);
		}

		private void LoadEventData()
		{
			var showcaseEvents = EventModule.AllEventTemplates();
            this.CacheCurrentCityEvents(showcaseEvents);

            this.eventsById.Clear();
			for(int i = 0; i < showcaseEvents.Length; ++i)
			{
				var eventTemplate = showcaseEvents[i];
				if(!this.eventsById.ContainsKey(eventTemplate.EventId))
				{
					this.eventsById.Add(eventTemplate.EventId, eventTemplate);
				}
				else
				{
					Debug.LogErrorFormat("[ShowcaseManager:LoadEventData] EventId {0} has already been added to dictionary!", eventTemplate.EventId);
				}
			}
		}

        /// <summary>
        /// Reads the player's current city on each call and stores a result for all five types.
        /// Array.FindAll returns an empty array, never null, when nothing matches. So
        /// GetShowcaseArray returns null only for types that are not cached here.
        /// </summary>
        private void CacheCurrentCityEvents(EventTemplate[] showcaseEvents)
        {
            int cityId = UserManager.LocalPlayer.CurrentCityID;

            int typeId = (int)ShowcaseEventType.Normal;
            this.cityEventsByType[typeId] = Array.FindAll(showcaseEvents, x => x.TypeId == typeId && x.CityId == cityId);

            typeId = (int)ShowcaseEventType.Tutorial;
            this.cityEventsByType[typeId] = Array.FindAll(showcaseEvents, x => x.TypeId == typeId && x.CityId == cityId);

            typeId = (int)ShowcaseEventType.Runway;
            this.cityEventsByType[typeId] = Array.FindAll(showcaseEvents, x => x.TypeId == typeId && x.CityId == cityId);

            typeId = (int)ShowcaseEventType.BeautyRunway;
            this.cityEventsByType[typeId] = Array.FindAll(showcaseEvents, x => x.TypeId == typeId && x.CityId == cityId);

            typeId = (int)ShowcaseEventType.Static;
            this.cityEventsByType[typeId] = Array.FindAll(showcaseEvents, x => x.TypeId == typeId && x.CityId == cityId);
        }

		/// <summary>
		/// The first pass drops saved showcases whose EventId has no template and gives the rest
		/// their template data. The second pass collects showcases that fail restore, and static
		/// ones that never reached Active. Those are removed only after the loop.
		/// </summary>
		private void LoadShowcaseEvents()
		{
			ShowcaseEvent event_ = null;

			for (int i = 0; i < this.currentShowcases.Count; ++i)
			{
				event_ = this.currentShowcases[i];

                if(!this.eventsById.ContainsKey(event_.EventId))
                {
                    this.playerShowcases.RemoveEvent(event_.EventId);
                    continue;
                }

				event_.SetEventData(this.eventsById[event_.EventId]);
			}

			List<ShowcaseEvent> failedToRestoredEvents = new List<ShowcaseEvent>();

			for (int i = 0; i < this.currentShowcases.Count; ++i)
			{
				event_ = this.currentShowcases[i];

				if (event_.Restored != ShowcaseEventRestore.None)
				{
					if (!this.RestoreShowcase(event_))
					{
						failedToRestoredEvents.Add(event_);
					}
				}
				else if (event_.Type == ShowcaseEventType.Static && event_.EventState < ShowcaseEventState.Active)
				{
					failedToRestoredEvents.Add(event_);
				}
			}

			for (int i = 0; i < failedToRestoredEvents.Count; ++i)
			{
				this.playerShowcases.RemoveEvent(failedToRestoredEvents[i].EventId);
			}

			failedToRestoredEvents.Clear();
		}

		/// <summary>
		/// A Local restore is kept only for Normal showcases within two levels of the player's
		/// fame. At fame 10, levels 8 to 12 are kept and 7 or 13 are dropped. Other restore kinds
		/// skip these checks. A location of 0 counts as unset and gets a free slot. The restore
		/// flag is cleared so the showcase is not checked again.
		/// </summary>
		private bool RestoreShowcase(ShowcaseEvent showcase)
		{
			var playerStats = UserManager.LocalPlayer.Stats;
			if (showcase.Restored == ShowcaseEventRestore.Local)
			{
				if (showcase.Type != ShowcaseEventType.Normal)
				{
					return false;
				}

				// Test if local restore event has a LVL diff of more than 2 to Player LVL
				if (showcase.EventLevel < playerStats.FameLevel - 2 || showcase.EventLevel > playerStats.FameLevel + 2)
				{
					return false;
				}
			}

			int cityId = showcase.CityId;
			if (showcase.LocalizedLocation == 0)
			{
				showcase.SetLocalizedLocation(this.GetAvailableLocalization(cityId));
			}

			showcase.SetRestored(ShowcaseEventRestore.None);
			return true;
		}

		private EventTemplate[] GetShowcaseArray(ShowcaseEventType type)
		{
			EventTemplate[] events;
			this.cityEventsByType.TryGetValue((int)type, out events);
			return events;
		}

		/// <summary>
		/// Runs its body at most once per second of unscaled time. A showcase can therefore spawn
		/// or expire up to a second late.
		/// </summary>
		private void Update()
		{
			if(this.updateTimer > Time.unscaledTime)
			{
				return;
			}

			this.updateTimer = Time.unscaledTime + 1.0f;

			bool updateUI = false;

			for (int i = 0; i < this.currentShowcases.Count; ++i)
			{
				var event_ = this.currentShowcases[i];
				switch(event_.EventState)
				{
					// Once the spawn time has passed, the expiry is set to now plus BaseLifeTime.
					// The lifetime therefore counts from the actual spawn, not from creation.
					case ShowcaseEventState.Created:
						if(event_.SpawnTime < DateTime.UtcNow)
						{
							event_.SetExpireTime(DateTime.UtcNow.AddSeconds(event_.BaseLifeTime));
							event_.SetEventState(ShowcaseEventState.Spawned);
							updateUI = true;
						}
						break;
					// A spawned showcase that expires is not Done, so ExitShowcaseEvent
					// unsubscribes it.
					case ShowcaseEventState.Spawned:
						if(event_.GetExpiresInSeconds() <= 0)
						{
							this.showcasesToExit.Add(event_);
						}
						break;
					// Showcases in preparation do not expire here. SetPreparingEvent handles their
					// return to Spawned.
					case ShowcaseEventState.InPreparation:
						break;
					case ShowcaseEventState.Active:
						// A finished Active showcase becomes Done before exiting.
						// ExitShowcaseEvent then marks it inspected and keeps it for collection
						// instead of removing it.
						if(event_.GetProgressionLeftInSeconds() <= 0)
						{
							event_.SetEventState(ShowcaseEventState.Done);
							this.showcasesToExit.Add(event_);
						}
						break;
					case ShowcaseEventState.Done:
						// Catches Done showcases that were never inspected, such as ones restored
						// in the Done state. Once inspected they are skipped on later passes.
						if(!event_.Inspected)
						{
							this.showcasesToExit.Add(event_);
						}
						break;
				}
			}

			// The count is captured before the list is cleared because it also drives the creation
			// check below.
			int showcasesToExitCount = this.showcasesToExit.Count;
			if (showcasesToExitCount > 0)
			{
				for(int i = 0; i < this.showcasesToExit.Count; ++i)
				{
					this.ExitShowcaseEvent(this.showcasesToExit[i]);
				}

				this.showcasesToExit.Clear();
			}
			else if(updateUI)
			{
				EventManager.Instance.Trigger(new Events.ShowcasesUpdated());
			}

			int cityId = UserManager.LocalPlayer.CurrentCityID;
			this.UpdateNormalShowcaseCount(cityId);
			this.UpdateStaticShowcaseCount(cityId);

			// Creation runs after any exit, or while the city has fewer than three normal
			// showcases or no static one. For example, with normalCount at 1 it makes two normal
			// attempts and then one static attempt. TryCreateShowcase refreshes the counts after
			// each call, so its own caps still apply.
			bool doCreateCall = showcasesToExitCount > 0 || (this.normalCount < 3 || this.staticCount == 0);
			if (doCreateCall)
			{
				// create all normal events first to prioritize them.
				int toCreateAmount = 3 - this.normalCount;
				for (int i = 0; i < toCreateAmount; ++i)
				{
					this.TryCreateShowcase(ShowcaseEventType.Normal);
				}

				this.TryCreateShowcase(ShowcaseEventType.Static);
			}
		}

		/// <summary>
		/// At fame level 1 the only event made is the template with id 1. It is created only when
		/// the city has no normal showcase. It is set at level 1 with no spawn delay, so it appears
		/// on the next Update.
		/// </summary>
		private void TryCreateFirstEvent()
		{
			if(this.normalCount > 0)
			{
				return;
			}

			EventTemplate eventTemplate;
			if(!this.eventsById.TryGetValue(1, out eventTemplate))
			{
				Debug.LogError("[ShowcaseManager:TryCreateFirstEvent] Couldn't find first event");
				return;
			}

			int cityId = UserManager.LocalPlayer.CurrentCityID;
			ShowcaseEvent showcase = new ShowcaseEvent();
			showcase.Setup(eventTemplate, DateTime.UtcNow, 1, this.GetAvailableLocalization(cityId), 0);
			this.Subscribe(showcase);

			this.UpdateNormalShowcaseCount(cityId);
			this.UpdateStaticShowcaseCount(cityId);
		}

		private void TryCreateShowcase(ShowcaseEventType type = ShowcaseEventType.Normal, bool forceSpawn = true)
		{
			var player = UserManager.LocalPlayer;
            // At fame level 1 every request, including Update's static one, goes to
            // TryCreateFirstEvent. Static events therefore never appear at that level.
            if(player.Stats.FameLevel == 1)
            {
                this.TryCreateFirstEvent();
                return;
            }

			// Only Normal and Static are created here, each below its cap. Any other type returns
			// without doing anything.
			switch (type)
			{
				case ShowcaseEventType.Normal:
					if (this.normalCount >= 3)
					{
						return;
					}
					break;
				case ShowcaseEventType.Static:
					if (this.staticCount >= this.maxStaticCount)
					{
						return;
					}
					break;
				default:
					return;
			}

			ShowcaseEvent showcase = new ShowcaseEvent();
			EventTemplate eventToUse = null;

			var eventArray = this.GetShowcaseArray(type);
			if(eventArray == null || eventArray.Length == 0)
			{
				return;
			}

			float spawnTime = 0;
			int eventLevel = 0;
			if(type == ShowcaseEventType.Normal)
			{
				// Candidates leave out the onboarding event (id 1), any template already held as a
				// showcase in any city, and templates whose unlock level is above the player's
				// fame.
				this.eventList.Clear();
				this.eventList.AddRange(eventArray);
				var events = this.currentShowcases.ToList();
				this.eventList.RemoveAll(
					x => x.EventId == 1 ||
					events.Exists(existing => existing.EventId == x.EventId) ||
					x.UnlockLevel > player.Stats.FameLevel);

				if(this.eventList.Count == 0)
				{
					Debug.LogWarning("[ShowcaseEventsManager:CreateNormalOrSpecialEvent] Found no events of type: " + type + " that suited the player");
					return;
				}

				// The level is picked separately from the template, from levels near the player's
				// fame not yet used by a showcase of the same type.
				eventToUse = this.eventList[UnityEngine.Random.Range(0, this.eventList.Count)];
				eventLevel = this.GetEventLevelBasedOnPlayer((ShowcaseEventType)eventToUse.TypeId);
				// forceSpawn defaults to true, which leaves spawnTime at 0. Otherwise the integer
				// Random.Range(10, 60) gives a delay of 10 to 59.
				if(!forceSpawn)
				{
					spawnTime = UnityEngine.Random.Range(10, 60);
				}
			}
			else if (type == ShowcaseEventType.Static)
			{
				// The first static template's Level gates all static creation. Below it, nothing
				// is picked.
				var lowestLvlEvent = eventArray[0];
				if(player.Stats.FameLevel < lowestLvlEvent.Level)
				{
					return;
				}

				ReadOnlyCollection<int> staticEventsCompleted = player.Showcases.StaticEventsCompleted();
				// Picks the first template in array order that has not been completed and is not
				// already active.
				eventToUse = Array.Find(eventArray, x => !staticEventsCompleted.Contains(x.EventId) && !this.playerShowcases.Exists(existing => existing.EventId == x.EventId));
				if(eventToUse == null)
				{
					return;
				}
				eventLevel = eventToUse.Level;

				// After event has been added the player may visit the place after having unlocking it.
				UnlockManager.Instance.RemovePlaceVisited(eventToUse.EventId);
			}

			int cityId = player.CurrentCityID;
			// Setup reports whether the showcase could be built, and only a successful one is
			// added. The counts are refreshed either way.
			if (showcase.Setup(eventToUse, DateTime.UtcNow, eventLevel, this.GetAvailableLocalization(cityId), spawnTime))
			{
				this.Subscribe(showcase);
			}

			this.UpdateNormalShowcaseCount(cityId);
			this.UpdateStaticShowcaseCount(cityId);
		}

		/// <summary>
		/// Slots 1 to 32 start as candidates, and each slot used by a showcase in the same city is
		/// removed. A random free slot is returned. If all 32 are taken it returns 1, which is then
		/// shared with an existing showcase.
		/// </summary>
		private int GetAvailableLocalization(int cityId)
		{
			List<int> list = new List<int>(32);

			const int maxLocations = 32;

			for (int i = 1; i <= maxLocations; i++)
			{
				list.Add(i);
			}

			for (int i = 0; i < this.currentShowcases.Count; i++)
			{
				if (this.currentShowcases[i].CityId == cityId)
				{
					list.Remove(this.currentShowcases[i].LocalizedLocation);
				}
			}

			return (list.Count > 0) ? list[UnityEngine.Random.Range(0, list.Count)] : 1;
		}

		/// <summary>
		/// Candidates run from clamp(p−2, 1, max−2) up to, but not including, clamp(p+2, 1, max).
		/// Levels already used by a showcase of the same type are removed. With p=10 and max=50 the
		/// candidates are 8 to 11. If none are left it falls back to the player's level.
		/// </summary>
		private int GetEventLevelBasedOnPlayer(ShowcaseEventType type)
		{
			List<int> levels = new List<int>();

			int playerLevel = UserManager.LocalPlayer.Stats.FameLevel;
			int maxLevel = DynamicGameSettings.PlayerSettings.MaxLevel;
			int minVal = Mathf.Clamp(playerLevel -2, 1, maxLevel - 2);
			maxLevel = Mathf.Clamp(playerLevel + 2, 1, maxLevel);

			for (int i = minVal; i < maxLevel; i++)
			{
				levels.Add(i);
			}

			ShowcaseEvent showcase;
			for (int i = 0; i < this.currentShowcases.Count; ++i)
			{
				showcase = this.currentShowcases[i];
				if(showcase.Type == type)
				{
					levels.Remove(showcase.EventLevel);
				}
			}

			return levels.Count > 0 ? levels[UnityEngine.Random.Range(0, levels.Count)] : playerLevel;
		}

		/// <summary>
		/// Returns the first showcase whose EventId matches and reports whether one was found.
		/// </summary>
		private bool TryGetValueFromShowcaseEvents(ReadOnlyCollection<ShowcaseEvent> events, int eventId, out ShowcaseEvent showcase)
		{
			if ((showcase = events.FirstOrDefault(x => x.EventId == eventId)) == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Done showcases stay in the list: their location is recorded, they are marked inspected
		/// and onboarding events are sent, so Update stops exiting them. Any other state is removed
		/// through Unsubscribe.
		/// </summary>
		private void ExitShowcaseEvent(ShowcaseEvent showcase)
		{
			if (showcase.Done)
			{
                this.playerShowcases.SetLastLocationCompleted(showcase.Location);
				showcase.SetInspected(true);
				this.TriggerShowcaseUpdateEvent(ShowcaseUpdate.UpdateType.Change, showcase);

                if (showcase.Type == ShowcaseEventType.Runway)
                {
                    EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnEvent, "RunwayDone"));
                }
                else
                {
                    EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnShowcaseDone, true));
                }
			}
			else
			{
				this.Unsubscribe(showcase);
			}
		}

		/* This adds the event to PlayerLocal without changing eventState */
		private void Subscribe(ShowcaseEvent showcase)
		{
			if (!this.currentShowcases.Contains(showcase))
			{
				this.playerShowcases.AddEvent(showcase);
			}
			else
			{
				Debug.Log("[ShowcaseEventsManager] Subscribe: " + showcase.UIName + " already exists!");
			}

			this.TriggerShowcaseUpdateEvent(ShowcaseUpdate.UpdateType.Add, showcase);
		}

        /// <summary>
        /// The Remove update is triggered even when the showcase was not present.
        /// </summary>
        private void Unsubscribe(ShowcaseEvent showcase)
        {
			if (this.currentShowcases.Contains(showcase))
			{
				this.playerShowcases.RemoveEvent(showcase.EventId);
			}
			else
			{
				Debug.Log("[ShowcaseEventsManager] UnSubscribe: " + showcase.UIName + " does not exist!");
			}

			this.TriggerShowcaseUpdateEvent(ShowcaseUpdate.UpdateType.Remove, showcase);
		}

		/// <summary>
		/// Sends the event for this one showcase first, then the general ShowcasesUpdated.
		/// </summary>
		private void TriggerShowcaseUpdateEvent(ShowcaseUpdate.UpdateType updateType, ShowcaseEvent showcase)
		{
			EventManager.Instance.Trigger(new Events.ShowcaseUpdate(updateType, showcase));
			EventManager.Instance.Trigger(new Events.ShowcasesUpdated());
		}

		/// <summary>
		/// When SyncChanges starts a request, its id is stored and the flow continues in
		/// OnDataSynced. Otherwise the runway start runs at once. A loading popup is created only
		/// if none is showing.
		/// </summary>
		private void SyncCollection()
		{
			if(SyncManager.SyncChanges(out this.syncRequestID))
			{
				if(this.loadingPopup == null)
				{
					this.loadingPopup = LoadingPopup.Create(false);
				}
			}
			else
			{
				this.StartRunwayEvent();
			}
		}

		/// <summary>
		/// The loading popup is removed for any SyncComplete, before the request id is checked.
		/// </summary>
		private void OnDataSynced(EventBase e)
		{
			SyncComplete castedEvent = e as SyncComplete;

			if (this.loadingPopup != null)
			{
				PopupManager.Instance.RemovePopup(this.loadingPopup, false);
				this.loadingPopup = null;
			}

			// Replies to other sync requests are ignored. After SetRunwayFlowStatus has set the id
			// back to 0, only a reply with id 0 would match.
			if (castedEvent.RequestID != this.syncRequestID)
			{
				return;
			}

			// A failed sync ends the runway flow and reports failure to the caller before any
			// error popup is shown.
			if (castedEvent.HasError)
			{
                this.SetRunwayFlowStatus(false);

				if (castedEvent.Result == SyncResult.Timeout)
				{
                    RequestErrorPopups.CreateRequestErrorPopup(RequestError.Timeout);
				}
				else if (castedEvent.Result == SyncResult.RequestError)
				{
                    RequestErrorPopups.CreateRequestErrorPopup((RequestError)castedEvent.ErrorCode);
				}

				return;
			}

            this.StartRunwayEvent();
        }

        /// <summary>
        /// The showcase comes from the matching runway type. An existing one still in Created or an
        /// earlier state is reused. Otherwise the first template of that type not already held is
        /// used. Its model is a User built from the player's data and the chosen look slot. It is
        /// added, then started with the collection's first outfit. Any failure along the way
        /// reports false to the caller.
        /// </summary>
        private void StartRunwayEvent()
        {
            if(this.runwayCollection == null)
            {
                this.SetRunwayFlowStatus(false);
                return;
            }

            var showcaseArray = this.GetShowcaseArray(this.isBeautyEvent ? ShowcaseEventType.BeautyRunway : ShowcaseEventType.Runway);
            if(showcaseArray == null)
            {
                this.SetRunwayFlowStatus(false);
                return;
            }

            List<ShowcaseEvent> events = this.currentShowcases.ToList();
            if (!this.isBeautyEvent)
            {
                events.RemoveAll(x => x.Type != ShowcaseEventType.Runway);
            }
            else
            {
                events.RemoveAll(x => x.Type != ShowcaseEventType.BeautyRunway);
            }

			Player player = UserManager.LocalPlayer;
			int cityId = player.CurrentCityID;
            ShowcaseEvent event_ = null;
            bool foundEvent = false;
            for (int i = 0; i < events.Count; ++i)
            {
                event_ = events[i];
                // Showcases past Created have already spawned or started and cannot be reused.
                if (event_.EventState > ShowcaseEventState.Created)
                {
                    continue;
                }

                foundEvent = true;
                break;
            }

            if(!foundEvent)
            {
                event_ = new ShowcaseEvent();
                var eventTemplate = Array.Find(showcaseArray, x => !events.Exists(showcase => showcase.EventId == x.EventId));
                if (eventTemplate == null)
                {
                    this.SetRunwayFlowStatus(false);
                    return;
                }

                // Runway showcases get DateTime.MinValue as spawn time and level 0, so Update
                // spawns them on its next pass.
                event_.Setup(eventTemplate, DateTime.MinValue, 0, this.GetAvailableLocalization(cityId), 0);
            }
            else
            {
                event_.Setup(this.eventsById[event_.EventId], DateTime.MinValue, 0, this.GetAvailableLocalization(cityId), 0);
            }

            var collection = player.GetCollectionByServerId(this.runwayCollection.CollectionServerID);
			var userData = Backend.Serialization.JsonUtility.Copy<PlayerUserData>(player.UserData);
			var userLook = Backend.Serialization.JsonUtility.Copy<UserLookSlot>(UserManager.LocalPlayer.GetLookSlot(this.lookslotUsed));

			// Index 0 because the User built below holds only the one chosen look slot.
			userData.activeLookSlotIndex = 0;
			User user = new User(userData, new UserLookSlot[] { userLook });

            event_.SetModel(user);

            this.Subscribe(event_);
            this.StartShowcase(event_, this.runwayCollection.CollectionServerID, new ShowcaseStartSendData.ShowcaseUser(UserManager.LocalPlayer.ID, collection.AllOutfits[0].ServerID, 0));
        }

        /// <summary>
        /// Invokes the caller's callback once, then clears the flow state so later errors or
        /// results cannot invoke it again. isBeautyEvent is not cleared; the next TryStart call
        /// sets it.
        /// </summary>
        private void SetRunwayFlowStatus(bool success, int showcaseId = 0)
        {
            if(this.runwayResultCallback != null)
            {
                this.runwayResultCallback.Invoke(success, showcaseId);
            }

            this.runwayCollection = null;
            this.syncRequestID = 0;
            this.runwayResultCallback = null;
            this.lookslotUsed = 0;
        }

        /// <summary>
        /// Records the collection on the showcase, then sends the start request with the users, the
        /// event id and the level. OnShowcaseStarted handles the reply, and the loading popup stays
        /// up until then.
        /// </summary>
        private void StartShowcase(ShowcaseEvent showcase, int collectionServerId, params ShowcaseStartSendData.ShowcaseUser[] showcaseUsers)
        {
			showcase.SetCollectionId(collectionServerId);

			ShowcaseStartSendData sendData = new ShowcaseStartSendData(showcaseUsers, showcase.EventId, showcase.EventLevel, collectionServerId);

			this.loadingPopup = LoadingPopup.Create(false);
			RequestBuilder.ShowcaseStart(sendData, OnShowcaseStarted);
		}

		/// <summary>
		/// Returns null for an unknown id.
		/// </summary>
		public EventTemplate GetEvent(int id)
		{
			EventTemplate showcase;
			if (this.eventsById.TryGetValue(id, out showcase))
			{
				return showcase;
			}

            return null;
		}

		/// <summary>
		/// Goes through ExitShowcaseEvent, so a Done showcase is only marked inspected and stays,
		/// while any other is removed. The counts are then refreshed for the current city.
		/// </summary>
		public void AbortShowcaseEvent(int eventId)
		{
			ShowcaseEvent showcase;
			if (this.TryGetValueFromShowcaseEvents(this.currentShowcases, eventId, out showcase))
			{
				this.ExitShowcaseEvent(showcase);
				int cityId = UserManager.LocalPlayer.CurrentCityID;
				this.UpdateNormalShowcaseCount(cityId);
				this.UpdateStaticShowcaseCount(cityId);
			}
		}

        /// <summary>
        /// Refuses when there is no look slot, when exactly three runway showcases are Spawned or
        /// further along, or when no usable collection exists. Otherwise it copies the look slot's
        /// outfit into the collection's first outfit and stores the flow state. True means only
        /// that the flow started; the outcome comes later through the callback.
        /// </summary>
        public bool TryStartRunwayEvent(PlayerLookSlot lookslot, Action<bool, int> callback)
        {
            if(lookslot == null)
            {
                return false;
            }
            List<ShowcaseEvent> events = this.currentShowcases.ToList();
			events.RemoveAll(x => x.Type != ShowcaseEventType.Runway);

			int eventsInProgressCounter = 0;
			for (int i = 0; i < events.Count; ++i)
			{
				if (events[i].EventState >= ShowcaseEventState.Spawned)
				{
					++eventsInProgressCounter;
				}
			}

            if(eventsInProgressCounter == 3)
            {
                return false;
            }

            PlayerCollectionSlot collection = ShowcaseHelper.GetUsableCollection();
            if(collection == null)
            {
                return false;
            }

            PlayerOutfit outfit = collection.AllOutfits[0] as PlayerOutfit;
            outfit.Clear(false);
            outfit.Inherit(lookslot.ClothOutfit);
            collection.SetReady(true);
            this.runwayResultCallback = callback;
            this.runwayCollection = collection;
            this.lookslotUsed = lookslot.SlotID;
            this.isBeautyEvent = false;
            this.SyncCollection();
            return true;
        }

		/// <summary>
		/// Same flow as TryStartRunwayEvent, but it counts BeautyRunway showcases and sets
		/// isBeautyEvent, so StartRunwayEvent picks beauty runway templates.
		/// </summary>
		public bool TryStartBeautyRunwayEvent(PlayerLookSlot lookslot, Action<bool, int> callback)
		{
			if (lookslot == null)
			{
				return false;
			}
			List<ShowcaseEvent> events = this.currentShowcases.ToList();
			events.RemoveAll(x => x.Type != ShowcaseEventType.BeautyRunway);

			int eventsInProgressCounter = 0;
			for (int i = 0; i < events.Count; ++i)
			{
				if (events[i].EventState >= ShowcaseEventState.Spawned)
				{
					++eventsInProgressCounter;
				}
			}

			if (eventsInProgressCounter == 3)
			{
				return false;
			}

			PlayerCollectionSlot collection = ShowcaseHelper.GetUsableCollection();
			if (collection == null)
			{
				return false;
			}

			PlayerOutfit outfit = collection.AllOutfits[0] as PlayerOutfit;
			outfit.Clear(false);
			outfit.Inherit(lookslot.ClothOutfit);
			collection.SetReady(true);
			this.runwayResultCallback = callback;
			this.runwayCollection = collection;
			this.lookslotUsed = lookslot.SlotID;
			this.isBeautyEvent = true;
			this.SyncCollection();
			return true;
		}

		/// <summary>
		/// Does nothing when the event is not held or is already Active, so a running showcase
		/// cannot be started twice.
		/// </summary>
		public void StartShowcaseEvent(ShowcaseStartSendData.ShowcaseUser[] showcaseUsers, int eventId, int collectionServerId)
        {
            ShowcaseEvent showcase;
            if (this.TryGetValueFromShowcaseEvents(this.currentShowcases, eventId, out showcase) == false || showcase.Active)
            {
                return;
            }

			this.StartShowcase(showcase, collectionServerId, showcaseUsers);
		}

        /// <summary>
        /// Active showcases keep their state. Others switch between InPreparation and Spawned.
        /// </summary>
        public void SetPreparingEvent(ShowcaseEvent showcase, bool preparing)
        {
            if(!showcase.Active)
            {
                showcase.SetEventState(preparing ? ShowcaseEventState.InPreparation : ShowcaseEventState.Spawned);
            }

            // Only KeepAlive if PreparationState changed to spawned
            if (!preparing && showcase.GetExpiresInSeconds() < 600f)
            {
                showcase.AddKeepAliveTime();
            }
        }

		/// <summary>
		/// The collect request uses the ShowcaseId stored by OnShowcaseStarted. The hurry and
		/// adWatched flags are captured for the callback. True means only that the request was
		/// sent. The Unity bool check on loadingPopup also treats a destroyed popup as missing.
		/// </summary>
		public bool CollectRewardOnEvent(int eventId, bool hurry, bool adWatched = false)
		{
			ShowcaseEvent showcase;
			if (this.TryGetValueFromShowcaseEvents(this.currentShowcases, eventId, out showcase))
			{
				var playerEvent = this.playerShowcases.GetEvent(eventId);
				RequestBuilder.ShowcaseCollect(new ShowcaseCollectSendData(playerEvent.ShowcaseId, hurry, adWatched), a => this.OnShowcaseCollectCallback(a, playerEvent.ShowcaseId, hurry, adWatched));
				if (!this.loadingPopup)
				{
					this.loadingPopup = LoadingPopup.Create(false);
				}

				return true;
			}

			Debug.LogError("[ShowcaseEventsManager] CollectRewardOnEvent: Completed showcaseEvent doesn't exist: " + eventId);
			return false;
		}

		/// <summary>
		/// The active look slot is copied before sharing and exposed through FBSharedLookSlot while
		/// the share is in progress. The result comes to OnFacebookShareCallback.
		/// </summary>
		public void ShareRunewayToFacebook(int showcaseId)
		{
            this.cachedActiveLookslot = Backend.Serialization.JsonUtility.Copy<UserLookSlot>(UserManager.LocalPlayer.ActiveLookSlot);
            FacebookManager.Instance.ShareShowcase(showcaseId, this.OnFacebookShareCallback);
		}

		/// <summary>
		/// Spawns the first waiting normal showcase by setting its spawn time to now, so Update
		/// spawns it within a second. If none is waiting, it tries to create a normal one.
		/// </summary>
		public void StartEventWithoutSpawntime()
		{
			ShowcaseEvent showcase = this.currentShowcases.FirstOrDefault(x => x.Type == ShowcaseEventType.Normal && x.EventState == ShowcaseEventState.Created);
			if (showcase != null)
            {
				showcase.SetSpawnTime(DateTime.UtcNow);
            }
			else
			{
				this.TryCreateShowcase(ShowcaseEventType.Normal);
			}
		}

		public WebpAsset GetBanner(string name)
		{
			// An empty or null name gives the first serialized banner. A name that is not indexed
			// gives null from TryGetValue.
			if(string.IsNullOrEmpty(name))
			{
				// Return placeholder banner so we never return null.
				return this.showcaseBanners[0];
			}

			WebpAsset banner;
			this.banners.TryGetValue(name, out banner);

			return banner;
		}

		/* 
		 * This returns a showcase event of type static, other than the passed showcaseEvent,
		 * with a lower level than the passed showcaseEvent.
		 */
		public ShowcaseEvent GetStaticEventToComplete(ShowcaseEvent showcase)
		{
			return this.currentShowcases.FirstOrDefault(x => x != showcase && x.Type == ShowcaseEventType.Static && x.EventLevel < showcase.EventLevel);
		}

		/* Checks for active onboarding showcase */

		public bool HasOnboardingEvent(out ShowcaseEventState state)
		{
			// Onboarding event is always alone
			ShowcaseEvent onboardingEvent = this.currentShowcases.Count == 1 ? this.currentShowcases[0] : null;

			// The onboarding event counts only when it is the single showcase held and its EventId
			// is 1. Otherwise state is None and the result is false.
			if (onboardingEvent == null || onboardingEvent.EventId != 1)
			{
				state = ShowcaseEventState.None;
				return false;
			}

			state = onboardingEvent.EventState;

			return true;
		}

		#region Callbacks

		/* Create event callbacks */
		private void OnShowcaseStarted(RequestResult result)
		{
			if(this.loadingPopup != null)
            {
				PopupManager.Instance.RemovePopup(this.loadingPopup, true);
            }

            if (result.Error != RequestError.None)
            {
                this.SetRunwayFlowStatus(false);
				Debug.LogErrorFormat("[OnShowcaseStarted]: Request Error: {0}", result.Error);
				RequestErrorPopups.CreateRequestErrorPopup(result.Error, null);
				return;
			}

			var status = RequestParser.ShowcaseStart(result.Json, out ShowcaseStartResultData data);
			if (status != BackendError.None)
			{
                this.SetRunwayFlowStatus(false);
                RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());
                Debug.LogFormat("[OnShowcaseStarted]: Error when starting Showcase: {0} Json Result: {1}", status, result.Json);
				RequestErrorPopups.CreateBackendErrorPopup(status, null);
				return;
			}

			ShowcaseEvent showcase = this.playerShowcases.GetEvent(data.EventID);
			if (showcase == null)
			{
                // Event from backend was not found so it needs to be restored or deleted.
                RestoreManager.TriggerRestore(new UserRestoreSendData(true, false, false, false, false, false, false, false, true, false, false, false));
                RequestErrorPopups.CreateBackendErrorPopup(BackendError.ShowcaseEventNotFound, null);
                Debug.LogErrorFormat("[OnShowcaseStarted]: Event not found for ID: {0}", data.EventID);
                return;
			}

			Player localPlayer = UserManager.LocalPlayer;
			showcase.SetCompletionTime(ShowcaseHelper.ShowcaseCompletionTime(showcase));

            var collection = localPlayer.GetCollectionByServerId(showcase.CollectionId) as PlayerCollectionSlot;
			collection.SetShowcased();

			localPlayer.Wardrobe.UpdateUsedItems(collection);

			showcase.SetStartTime(DateTime.UtcNow);
			showcase.SetEventState(ShowcaseEventState.Active);
			showcase.SetShowcaseId(data.ShowcaseID);

			string eventName = showcase.IsARunwayType ? ScriptLocalization.Events.event_runway : ScriptLocalization.Get("Events/" + showcase.UIName, false, 0);

			// Runway starts use one runway ticket when the player has any, and otherwise cost
			// RunwayEventGemCost gems. The caller's callback then gets true and the new
			// ShowcaseID.
			if (showcase.Type == ShowcaseEventType.Runway || showcase.Type == ShowcaseEventType.BeautyRunway)
			{
                if (localPlayer.RunwayTickets > 0)
                {
                    localPlayer.RemoveRunwayTickets(1);
                }
                else
                {
                    localPlayer.RemoveGems(DynamicGameSettings.EventSettings.RunwayEventGemCost);
                }

                this.SetRunwayFlowStatus(true, data.ShowcaseID);
			}

			// Saved before listeners are told, so the Active state and the ticket or gem cost are
			// stored together.
			SaveManager.Instance.ManualSave(UserManager.LocalPlayer);

            Debug.LogFormat("[OnShowcaseStarted]: ShowcaseID for started showcase: {0}", data.ShowcaseID);

			this.TriggerShowcaseUpdateEvent(ShowcaseUpdate.UpdateType.Change, showcase);

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "StartedEvent"));
        }

		/* Collect callbacks */
		void OnShowcaseCollectCallback(RequestResult result, int showcaseId, bool hurry, bool adWatched = false)
		{
			if (this.loadingPopup != null)
			{
				PopupManager.Instance.RemovePopup(this.loadingPopup, false);
			}

            if (result.Error != RequestError.None)
			{
				RequestErrorPopups.CreateRequestErrorPopup(result.Error);
				Debug.LogErrorFormat("[ShowcaseManager:OnShowcaseCollectCallback] Request error: {0}", result.Error);
				return;
			}

            BackendError error = RequestParser.ShowcaseCollect(result.Json, out var data);
            if(error != BackendError.None)
            {
                Debug.LogErrorFormat("[ShowcaseManager:OnShowcaseCollectCallback]: Backend error: {0}", error);
                RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());
                return;
            }

			ShowcaseEvent showcase = this.playerShowcases.GetEventByShowcaseId(data.ShowcaseId);
			if (showcase == null)
			{
				Debug.LogErrorFormat("[ShowcaseEventsManager:OnShowcaseCollectCallback]: Showcase not found");
                return;
			}

			ShowcaseResults results = new ShowcaseResults();
			results.SetShowcaseResults(data);

            var collection = UserManager.LocalPlayer.GetCollectionByServerId(showcase.CollectionId) as PlayerCollectionSlot;

            // A hurry costs gems from CalculateHurryGemCost unless an ad was watched. The
            // onboarding hurry event fires in both cases.
            if(hurry)
            {
                if(!adWatched)
                {
                    int hurryCost = ShowcaseHelper.CalculateHurryGemCost(showcase);
                    UserManager.LocalPlayer.RemoveGems(hurryCost);
                }
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnShowcaseHurry, true));
            }

			// Completed static events are recorded, so TryCreateShowcase never offers that static
			// template again.
			if (showcase.Type == ShowcaseEventType.Static)
			{
				this.playerShowcases.AddCompletedStatic(showcase.EventId);
			}

            // Results were just built, so EventResultsPopup returns true here. The collection is
            // then cleared, recreated at Small size and the showcase removed.
            if (this.EventResultsPopup(UserManager.LocalPlayer, results, showcase))
            {
                if (collection != null)
                {
                    collection.ClearSlot(true);
                    collection.CreateCollection(ClothCollectionSize.Small);
                }

                this.Unsubscribe(showcase);
            }
        }

		/// <summary>
		/// NotLoggedIn starts a Facebook connect and passes the showcase id on to
		/// OnFacebookConnected, keeping the cached look slot. Other errors clear it and show the
		/// failure alert. An id of 0 counts as invalid. On success the post id is sent to the
		/// backend and the success alert appears without waiting for that reply.
		/// </summary>
		private void OnFacebookShareCallback(FacebookError error, int id, string postId)
		{
			if (error != FacebookError.None)
			{
                if (error == FacebookError.NotLoggedIn)
                {
                    SocialPlatform.SocialAccounts.Facebook.ConnectHandler.Connect(delegate(SocialPlatform.SocialConnectStatus x, SocialPlatform.ConnectResult y)
					{
						this.OnFacebookConnected(x, y, id);
					});
                }
                else
                {
                    this.cachedActiveLookslot = null;

                    BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                    popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_sharingFailed;
                }

				Debug.LogErrorFormat("[ShowcaseManager:OnFacebookShareCallback] Facebook request had a error {0}, showcaseId: {1}", error, id);
                return;
			}

            this.cachedActiveLookslot = null;

            if (id == 0)
			{
				BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
				popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_sharingFailed;
				Debug.LogErrorFormat("[ShowcaseManager:OnFacebookShareCallback] Showcase with showcaseId {0} is invalid", id);
				return;
			}

			RequestBuilder.ShowcaseShareFacebook(new ShowcaseShareFacebookSendData(id, postId), this.OnFacebookShareBackendCallback);
			BasicPopup successPopup = PopupManager.Instance.CreatePopup(PopupType.Alert);
			successPopup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_sharingDone;

            Debug.LogFormat("[ShowcaseManager:OnFacebookShareCallback] Showcase with id {0} was shared", id);
        }

		/// <summary>
		/// Clears the cached look slot first. A successful reply does nothing more, while errors
		/// show their popups.
		/// </summary>
		private void OnFacebookShareBackendCallback(RequestResult result)
		{
            this.cachedActiveLookslot = null;

            if (result.Error != RequestError.None)
			{
				RequestErrorPopups.CreateRequestErrorPopup(result.Error, null);
				return;
			}

			var error = RequestParser.ShowcaseShareFacebook(result.Json, out ShowcaseShareFacebookResultData data);
			if (error != BackendError.None)
			{
				RequestErrorPopups.CreateBackendErrorPopup(error, null);
				return;
			}
		}

		/// <summary>
		/// On Failed nothing happens and the cached look slot is kept. AlreadyConnected shows a
		/// prompt. Any other status clears the cache and shows the sharing-failed alert.
		/// </summary>
		private void OnFacebookConnected(SocialPlatform.SocialConnectStatus status, SocialPlatform.ConnectResult completeCallback, int showcaseId)
		{
			if (status == SocialPlatform.SocialConnectStatus.Failed)
			{
				return;
			}

			if (status == SocialPlatform.SocialConnectStatus.AlreadyConnected)
			{
                this.cachedActiveLookslot = null;

				PromptPopup.Create(ScriptLocalization.GUIGenericText.gui_t_sharingAnother, null, true);
				return;
			}

			this.cachedActiveLookslot = null;

			var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
			popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_sharingFailed;
		}

        /// <summary>
        /// Returns false only when results is null. Otherwise it adds each reward to the player,
        /// queues cash, gems and fame for presentation and shows the reward popup. Non-runway
        /// events get a star rating from the judges' verdict. Runway types get the runway reward
        /// popup.
        /// </summary>
        private bool EventResultsPopup(Player player, ShowcaseResults results, ShowcaseEvent showcase)
        {
            if (results == null)
            {
                return false;
            }

			string event_id;
			// The verdict bands are: 0 or below is Poor, up to 25 Good, up to 50 Great, up to 75
			// Super, and above that Perfect. A Poor verdict on a Runway showcase skips the
			// onboarding event.
			if (results.JudgesVerdict <= 0)
			{
				event_id = "EventPoor";
                if(showcase.Type != ShowcaseEventType.Runway)
                {
                    EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnShowcasePoor, true));
                }
			}
			else if (results.JudgesVerdict <= 25)
			{
				event_id = "EventGood";
			}
			else if (results.JudgesVerdict <= 50)
			{
				event_id = "EventGreat";
			}
			else if (results.JudgesVerdict <= 75)
			{
				event_id = "EventSuper";
			}
			else
			{
				event_id = "EventPerfect";
			}

			// A FameToShow of 0 falls back to the actual Fame value for display.
			int fameToShow = (results.FameToShow == 0) ? results.Fame : results.FameToShow;

			PresentationManager.Instance.Enqueue(PlayerDataStat.Cash, results.Cash);
			PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, results.Gems);
			PresentationManager.Instance.Enqueue(PlayerDataStat.Fame, results.Fame);

			player.AddCash(results.Cash);
			player.AddGems(results.Gems);
			player.AddFame(results.Fame);
			player.AddAdditionalFans(results.Fans);
			player.AddRunwayTickets(results.Tickets);
			player.AddStars(results.Stars);
			player.AddLikes(results.Likes);

			if (showcase.Type != ShowcaseEventType.Runway && showcase.Type != ShowcaseEventType.BeautyRunway)
			{
				float starDivider = 25.0f;

				// The stars are verdict/25 + 1, with one more added when the result has a
				// fraction. A verdict of 30 gives 2.2, then 3.2, then 3 stars. A verdict of 50
				// gives 3 stars, and 0 gives 1.
				float floatStars = (results.JudgesVerdict / starDivider) + 1;
				floatStars += ((floatStars % 1) != 0) ? 1 : 0;
				int stars = (int)floatStars;
				ShowcaseRewardPopup.CreatePopup(showcase, results.Stars, stars, results.Likes, results.Cash, fameToShow, results.Gems, results.Fans, results.Tickets, event_id);
			}
			else
			{
				// Each resource has a fixed slot: cash, gems, fans, likes. A zero amount leaves
				// its slot null.
				RewardPopup.RewardTypeAndAmount[] rewards = new RewardPopup.RewardTypeAndAmount[4];
				if (results.Cash > 0)
				{
					rewards[0] = new RewardPopup.RewardTypeAndAmount(results.Cash, ResourceType.Cash);
				}
				if (results.Gems > 0)
				{
					rewards[1] = new RewardPopup.RewardTypeAndAmount(results.Gems, ResourceType.Gems);
				}
				if (results.Fans > 0)
				{
					rewards[2] = new RewardPopup.RewardTypeAndAmount(results.Fans, ResourceType.Fans);
				}
				if (results.Likes > 0)
				{
					rewards[3] = new RewardPopup.RewardTypeAndAmount(results.Likes, ResourceType.Likes);
				}

				RewardPopup.CreateRunwayRewardPopup(showcase, results.Tickets, rewards);
			}

            return true;
        }

		#endregion

		#endregion

        #region IResetable implementation

        /// <summary>
        /// Re-runs initialization with reset set, reloading templates and showcases without
        /// subscribing again or re-indexing banners.
        /// </summary>
        public void Reset()
        {
            this.InitializeManager(true);
        }

		#endregion
	}
}
