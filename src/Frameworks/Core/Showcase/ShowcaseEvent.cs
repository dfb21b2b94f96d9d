/*
 * Represents one showcase event. It ties a template, which supplies location, city, name, dress
 * code and base times, to per-instance ids, level, model and four timestamps. Setup picks the
 * timing by event type: normal events get a spawn time and an expiry derived from the template
 * lifetime, while runway and static events get no timing. Progress and expiry helpers compare
 * those timestamps with UtcNow and treat DateTime.MinValue as unset. Serialization writes only the
 * set timestamps and adjusts stored states on load. The template itself is never written, so
 * SetEventData must run after loading before template-backed properties work.
 */
using System;
using UnityEngine;

using Backend.Assets;
using Backend.Serialization;

using SettingsManager = Fashionista.Game.Settings.SettingsManager;

using Newtonsoft.Json;
using Fashionista.Collections;

using Fashionista.Users;
using Fashionista.Helpers;

namespace Fashionista.Game.Showcase {
	[Serializable]
	public class ShowcaseEvent : IJsonSerializable {
		#region private memeber variables
		/// <summary>
		/// Stays null until Setup or SetEventData runs. Location, CityId, UIName, Type, DressCode
		/// and the other template-backed members throw until then.
		/// </summary>
		private EventTemplate eventData;

		private int eventId;
		private int eventLevel;
		private int showcaseId;
		private int collectionId;
		private int location;
		private int localizationLocation;
		private DateTime spawnTime;
		private DateTime startTime;
		private DateTime expireTime;
		private DateTime completionTime;

		private User model;
		#endregion
		#region constructors
		public ShowcaseEvent() {
			SetEventState(ShowcaseEventState.None);
		}
		public ShowcaseEvent(ShowcaseEventState state, int cityId, int eventId, int eventLevel, int showcaseId, int collectionId, DateTime startTime, DateTime completionTime, User model) {
			SetEventState(state);
			this.eventId = eventId;
			this.eventLevel = eventLevel;
			this.showcaseId = showcaseId;
			this.collectionId = collectionId;
			this.startTime = startTime;
			this.completionTime = completionTime;
			this.model = model;
		}
		#endregion
		#region properties
		public int EventId { get { return eventId; } }
		public int EventLevel { get { return eventLevel; } }
		public int ShowcaseId { get { return showcaseId; } }
		public int CollectionId { get { return collectionId; } }
		public int Location { get { return eventData.Location; } }
		public DateTime StartTime { get { return startTime; } }
		public DateTime SpawnTime { get { return spawnTime; } }
		public DateTime CompletionTime { get { return completionTime; } }
		/// <summary>
		/// Turns negative once the completion time has passed.
		/// </summary>
		public TimeSpan TimeUntilCompletion { get { return completionTime - DateTime.UtcNow; } }
		public ShowcaseEventState EventState { get; private set; }
		public int LocalizedLocation { get { return localizationLocation; } }
		public User Model { get { return model; } }
		public int CityId { get { return eventData.CityId; } }
		public bool Inspected { get; private set; }
		public bool Done { get { return EventState == ShowcaseEventState.Done; } }
		/// <summary>
		/// Includes Done, so finished events still count as active.
		/// </summary>
		public bool Active { get { return EventState == ShowcaseEventState.Active || EventState == ShowcaseEventState.Done; } }
		public bool PreparingEvent { get { return EventState == ShowcaseEventState.InPreparation; } }
		public ShowcaseEventRestore Restored { get; private set; }
		#endregion
		#region showcaseEventDataProperties
		public string UIName { get { return eventData.Key; } }
		public WebpAsset UIBanner { get { return ShowcaseManager.Instance.GetBanner(eventData.Image); } }
		public ShowcaseEventType Type { get { return (ShowcaseEventType)eventData.TypeId; } }
		public bool IsARunwayType { get { var type = Type; return type == ShowcaseEventType.Runway || type == ShowcaseEventType.BeautyRunway; } }
		public StatType[] DressCode { get { return eventData.DressCode; } }
		public int BaseCompletionTime { get { return eventData.CompletionTime; } }
		public int BaseLifeTime { get { return eventData.Lifetime; } }
		#endregion
		#region creation adn setup functions
		private void SetupNormal(EventTemplate eventData, DateTime spawnTime, int cityId) {
			this.spawnTime = spawnTime;
			// Expiry is the spawn time plus the template lifetime in seconds. For example, a spawn
			// at 12:00:00 with Lifetime 3600 expires at 13:00:00. Setup passes in a spawn time
			// that is already shifted by randomSpawnTime.
			expireTime = spawnTime.AddSeconds(eventData.Lifetime);
			startTime = completionTime = DateTime.MinValue;
			SetEventState(ShowcaseEventState.Created);
		}
		private void SetupRunway() {
			expireTime = spawnTime = startTime = completionTime = DateTime.MinValue;
			SetEventState(ShowcaseEventState.Created);
		}
		private void SetupStatic() {
			expireTime = spawnTime = startTime = completionTime = DateTime.MinValue;
			SetEventState(ShowcaseEventState.Spawned);
		}
		/// <summary>
		/// Returns false for unsupported types and then leaves the template, location and level
		/// unset. The type-specific setup fixes the starting state: Created for normal and runway
		/// events, Spawned for static ones.
		/// </summary>
		public bool Setup(EventTemplate eventData, DateTime creationTime, int level, int localizationIndex, float randomSpawnTime = 0) {
			switch((ShowcaseEventType)eventData.TypeId) {
			case ShowcaseEventType.Normal: SetupNormal(eventData, creationTime.AddSeconds(randomSpawnTime), level); break;
			case ShowcaseEventType.Runway:
			case ShowcaseEventType.BeautyRunway: SetupRunway(); break;
			case ShowcaseEventType.Static: SetupStatic(); break;
			default:
				Debug.LogError("[ShowcaseEvent:Setup] Tried to spawn unsupported event! id: " + eventData.EventId);
				return false;
			}
			SetLocalizedLocation(localizationIndex);
			SetEventData(eventData);
			location = eventData.Location;
			// Runs after SetEventData, so the level argument wins over any template level set
			// there.
			eventLevel = level;

			return true;
		}
		public void SetInspected(bool inspected) { Inspected = inspected; }
		public void SetSpawnTime(DateTime time) { spawnTime = time; }
		public void SetExpireTime(DateTime time) { expireTime = time; }
		public void SetStartTime(DateTime time) { startTime = time; }
		public void SetCompletionTime(DateTime time) { completionTime = time; }
		public void SetEventData(EventTemplate data) {
			eventData = data;
			eventId = data.EventId;
			// Only a positive template level replaces the current level. Zero keeps it.
			if(data.Level > 0)
				eventLevel = data.Level;
		}
		public void SetShowcaseId(int id) { showcaseId = id; }
		public void SetCollectionId(int id) { collectionId = id; }
		public void SetEventState(ShowcaseEventState state) { EventState = state; }
		public void SetLocalizedLocation(int index) { localizationLocation = index; }
		public void SetModel(User user) { model = user; }
		public void SetRestored(ShowcaseEventRestore restored) { Restored = restored; }
		#endregion
		#region more helper functions
		public ShowcaseBoxType GetRewardType() {
			return ShowcaseHelper.GetRewardType(BaseCompletionTime);
		}
		//0-1
		public float GetProgressionLerped() {
			if(startTime == DateTime.MinValue) return 0.0f;
			if(EventState != ShowcaseEventState.Done) {
				// Elapsed time divided by the total duration. For example, started 30 s ago with a
				// 120 s duration gives 0.25. Mathf.Lerp clamps the result to 0..1, so an overdue
				// event reads 1.
				float value = (float)((DateTime.UtcNow - startTime).TotalSeconds / (completionTime - startTime).TotalSeconds);
				float lerp = Mathf.Lerp(0f, 1f, value);
				return lerp;
			}
			return 1.0f;
		}
		public int GetProgressionLeftInSeconds() {
			// An unset completion time reports 1 second rather than 0.
			if(completionTime == DateTime.MinValue) return 1;
			if(EventState != ShowcaseEventState.Done) {
				// Clamped at 0, so an overdue but unfinished event reports 0.
				int secondsLeft = Mathf.Clamp((int)(completionTime - DateTime.UtcNow).TotalSeconds, 0, int.MaxValue);
				return secondsLeft;
			}
			return 0;
		}
		//boxexpire
		public float GetExpiresLerped() {
			// For a normal event with a spawn time, this is the share of its lifetime already
			// used, clamped to 0..1. For example, 900 s into a 3600 s lifetime gives 0.25. Other
			// types, and normal events without a spawn time, read as fully expired.
			if(Type == ShowcaseEventType.Normal && spawnTime != DateTime.MinValue) return Mathf.Lerp(0f, 1f, (float)((DateTime.UtcNow - spawnTime).TotalSeconds / (expireTime - spawnTime).TotalSeconds));
			else return 1.0f;
		}
		public int GetExpiresInSeconds() {
			// Not clamped, so the value goes negative once expiry has passed. Non-normal events
			// and unset expiries report 1.
			if(Type == ShowcaseEventType.Normal && expireTime != DateTime.MinValue) return (int)(expireTime - DateTime.UtcNow).TotalSeconds;
			return 1;
		}
		public void AddKeepAliveTime() {
			// Adds 600 seconds, which is ten minutes. Events with no expiry stay unchanged.
			if(expireTime != DateTime.MinValue)
				expireTime = expireTime.AddSeconds(600);
		}
		#endregion
		#region unlocked checker
		//everything else is always opened
		public bool IsUnlocked(int playerLevel) {
			// Only static events are gated. They unlock when the player's level reaches the event
			// level.
			if(Type != ShowcaseEventType.Static) return true;
			return EventLevel <= playerLevel;
		}
		#endregion
		#region restore
		/// <summary>
		/// Each restored event becomes Active with the given start and completion times. Only the
		/// first model is kept, with its look slot. The template is not set, and spawn and expiry
		/// remain DateTime.MinValue.
		/// </summary>
		public static ShowcaseEvent[] CreateFromRestoreData(Backend.Requests.UserRestoreResultData.ShowcaseData.ShowcaseEventData[] restoredEvents) {
			ShowcaseEvent[] array = new ShowcaseEvent[restoredEvents.Length];

			for(int i = 0; i < restoredEvents.Length; i++) {
				var current = restoredEvents[i];

				User user = null;

				if(current.Models.Length > 0) {
					var model = current.Models[0];
					user = new User(model.UserData, new[] { model.LookSlot });
				}
				array[i] = new ShowcaseEvent(ShowcaseEventState.Active, current.CityId, current.EventId, current.EventLevel, current.ShowcaseId, current.CollectionId, current.StartTime, current.CompletionTime, user);
			}
			return array;
		}
		#endregion
		#region difference
		public ShowcaseEventDifficulty Difficulty(int playerLevel) {
			// Worked cases: event 5 against player 7 gives -2, Easy; 6 against 5 gives 1, Normal;
			// 9 against 5 gives 4, Hard; 10 against 5 gives 5, Impossible.
			var diff = EventLevel - playerLevel;
			if(diff < 0) return ShowcaseEventDifficulty.Easy;
			else if(diff <= 1) return ShowcaseEventDifficulty.Normal;
			else if(diff <= 4) return ShowcaseEventDifficulty.Hard;
			return ShowcaseEventDifficulty.Impossible;
		}
		#endregion
		#region serialization
		public void Serialize(IJsonSerializer serializer) {
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_EVENT_ID, eventId);
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_EVENT_LEVEL, eventLevel);
			serializer.WriteValue(JsonFields.SHOWCASE_ID, showcaseId);
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_COLLECTION_ID, collectionId);
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_LOCATION, location);
			serializer.WriteValue(JsonFields.SHOWCASE_STATE, (int)EventState);
			serializer.WriteValue(JsonFields.SHOWCASE_AT_LOCALIZATION, localizationLocation);

			// Only set timestamps are written. expireTime is stored under
			// SHOWCASE_EVENT_CREATION_TIME, and Deserialize reads it back from that same field.
			if(expireTime != DateTime.MinValue)
				serializer.WriteValue(JsonFields.SHOWCASE_EVENT_CREATION_TIME, expireTime);
			if(startTime != DateTime.MinValue)
				serializer.WriteValue(JsonFields.SHOWCASE_EVENT_START_TIME, startTime);
			if(spawnTime != DateTime.MinValue)
				serializer.WriteValue(JsonFields.SHOWCASE_EVENT_SPAWN_TIME, spawnTime);
			if(completionTime != DateTime.MinValue)
				serializer.WriteValue(JsonFields.SHOWCASE_EVENT_COMPLETION_TIME, completionTime);
			serializer.WriteObject(JsonFields.SHOWCASE_EVENT_MODEL, model);
		}

		public void Deserialize(SerializedObject jsonObject) {
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_EVENT_ID, ref eventId);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_EVENT_LEVEL, ref eventLevel);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref showcaseId);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_COLLECTION_ID, ref collectionId);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_LOCATION, ref location);

			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_CREATION_TIME, ref expireTime);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_START_TIME, ref startTime);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_SPAWN_TIME, ref spawnTime);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_COMPLETION_TIME, ref completionTime);

			int val = 0;
			jsonObject.TrySetValue(JsonFields.SHOWCASE_STATE, ref val);
			EventState = (ShowcaseEventState)val;
			// Adjusts the saved state. Any state ranked below Active that has a start time becomes
			// Active. A saved InPreparation that the first rule left alone becomes Spawned, so
			// preparation is never resumed after a reload.
			if(EventState < ShowcaseEventState.Active && startTime != DateTime.MinValue)
				SetEventState(ShowcaseEventState.Active);
			else if(EventState == ShowcaseEventState.InPreparation)
				SetEventState(ShowcaseEventState.Spawned);


			jsonObject.TrySetObject(JsonFields.SHOWCASE_EVENT_MODEL, ref model, true);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_AT_LOCALIZATION, ref localizationLocation);
		}
		#endregion
	}
}
