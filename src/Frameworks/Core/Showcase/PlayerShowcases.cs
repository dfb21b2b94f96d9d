/*
 * ShowcaseData holds the player's showcase progress as serializable state: the special-event
 * chance, the last completed location, the live event list and the ids of completed static events.
 * PlayerShowcases wraps one ShowcaseData and offers add, remove and lookup over the events, plus
 * accessors for the chance, the location and the static-completion list. Its serialization
 * delegates to the wrapped data, so both write the same fields. The read-only views wrap the live
 * lists instead of copying them.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using UnityEngine;

using Backend.Serialization;

using Fashionista.Helpers;

namespace Fashionista.Game.Showcase {

	public class ShowcaseData : IJsonSerializable {
		public float SpecialEventChance;
		public int LastEventLocationCompleted;
		public List<ShowcaseEvent> CurrentEvents = new List<ShowcaseEvent>();
		public List<int> StaticEventsCompleted = new List<int>();


		/// <summary>
		/// CreateDefault uses this constructor, so a fresh record starts with chance 0 and location
		/// 0. Only the other constructor sets the location to -1.
		/// </summary>
		public ShowcaseData() { }
		/// <summary>
		/// Both arrays must be non-null, because List.AddRange throws on null.
		/// </summary>
		public ShowcaseData(ShowcaseEvent[] activeEvents, int[] staticEventsCompleted) {
			SpecialEventChance = 0;
			LastEventLocationCompleted = -1;
			CurrentEvents.AddRange(activeEvents);
			StaticEventsCompleted.AddRange(staticEventsCompleted);
		}
		public void Serialize(IJsonSerializer serializer) {
			serializer.WriteValue(JsonFields.SHOWCASE_SPECIAL_CHANCE, SpecialEventChance);
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_LOCATION, LastEventLocationCompleted);
			serializer.WriteObject(JsonFields.SHOWCASE_CURRENT_EVENTS, CurrentEvents);
			serializer.WriteValue(JsonFields.SHOWCASE_STATIC_EVENTS_COMPLETED, StaticEventsCompleted);
		}

		public void Deserialize(SerializedObject jsonObject) {
			jsonObject.TrySetValue(JsonFields.SHOWCASE_SPECIAL_CHANCE, ref SpecialEventChance);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_LOCATION, ref LastEventLocationCompleted);
			jsonObject.TrySetArray(JsonFields.SHOWCASE_CURRENT_EVENTS, ref CurrentEvents, false);
			jsonObject.TrySetArray(JsonFields.SHOWCASE_STATIC_EVENTS_COMPLETED, ref StaticEventsCompleted, false);
		}
	}

	public class PlayerShowcases : IJsonSerializable {
		#region private memeber variables
		private ShowcaseData showcaseData;
		#endregion
		#region constructor
		/// <summary>
		/// Most members dereference showcaseData, so an instance built this way needs Deserialize
		/// before use. CreateDefault avoids this.
		/// </summary>
		public PlayerShowcases() { }
		public PlayerShowcases(ShowcaseData showcaseData) {
			this.showcaseData = showcaseData;
		}
		#endregion
		#region interface
		public void AddEvent(ShowcaseEvent eventData) {
			// A duplicate, as judged by List.Contains, is logged and skipped. AddEvents appends
			// with no such check.
			if(!showcaseData.CurrentEvents.Contains(eventData)) {
				showcaseData.CurrentEvents.Add(eventData);
			}
			else {
				Debug.LogErrorFormat("[ShowcasePlayerData:AddEvent] ActiveEvents already contains {0}", eventData.UIName);
			}
		}
		public void AddEvents(IEnumerable<ShowcaseEvent> events) {
			// A null sequence is ignored. Items already in the list are appended again.
			if(events == null) return;
			showcaseData.CurrentEvents.AddRange(events);
		}
		public void RemoveEvent(int id) {
			// Removes only the first event with this id. A missing id is logged, not thrown.
			int index = showcaseData.CurrentEvents.FindIndex(x => x.EventId == id);
			if(index >= 0) {
				showcaseData.CurrentEvents.RemoveAt(index);
			}
			else {
				Debug.LogErrorFormat("[ShowcasePlayerData:RemoveEvent] Tried to remove nonexisting event  {0}", id);
			}
		}
		public ShowcaseEvent GetEvent(int id) {
			// Returns null when no current event matches.
			return showcaseData.CurrentEvents.Find(x => x.EventId == id);
		}
		public ShowcaseEvent GetEventByShowcaseId(int id) {
			return showcaseData.CurrentEvents.Find(x => x.ShowcaseId == id);
		}
		#endregion
		#region specialEventChance
		public float GetSpecialEventChance {
			get { return showcaseData.SpecialEventChance; }
		}
		public void AddSpecialEventChance() {
			// No upper bound is applied. Five calls from zero give 0.1, until
			// ResetSpecialEventChance puts it back to 0.
			showcaseData.SpecialEventChance += 0.02f; //2% chance increase
		}
		public void ResetSpecialEventChance() {
			showcaseData.SpecialEventChance = 0;
		}
		#endregion
		#region eventLocation
		public int GetLastLocationCompleted {
			get { return showcaseData.LastEventLocationCompleted; }
		}
		public void SetLastLocationCompleted(int location) {
			showcaseData.LastEventLocationCompleted = location;
		}
		#endregion
		#region staticEvent
		public void AddCompletedStatic(int eventId) {
			// Each id is stored once, and repeats are ignored.
			if(!showcaseData.StaticEventsCompleted.Contains(eventId))
				showcaseData.StaticEventsCompleted.Add(eventId);
		}
		#endregion
		#region eventExistsChecker
		public bool Exists(Predicate<ShowcaseEvent> predicate) {
			return showcaseData.CurrentEvents.Exists(predicate);
		}
		#endregion
		#region ReadOnly
		public ReadOnlyCollection<ShowcaseEvent> GetEvents() {
			// Both views reflect later changes to the underlying lists, because they wrap them.
			return new ReadOnlyCollection<ShowcaseEvent>(showcaseData.CurrentEvents);
		}
		public ReadOnlyCollection<int> StaticEventsCompleted() {
			return new ReadOnlyCollection<int>(showcaseData.StaticEventsCompleted);
		}
		#endregion
		#region serialization
		public void Serialize(IJsonSerializer serializer) {
			// Writes the wrapped data's fields directly into this object, with no field of its
			// own. Deserialize reads them back from the same object.
			showcaseData.Serialize(serializer);
		}

		public void Deserialize(SerializedObject jsonObject) {
			jsonObject.TrySetObject(string.Empty, ref showcaseData, false);
		}
		#endregion

		public static PlayerShowcases CreateDefault() {
			return new PlayerShowcases(new ShowcaseData());
		}
	}
}
