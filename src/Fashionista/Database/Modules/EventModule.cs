/*
 * Keeps the events database loaded, merges event updates from revision events into it by Id, and
 * exposes the entries as a cached EventTemplate array. Each merge copies every field onto a
 * matching or new entry, lifts the database revision to the highest incoming revision, clears the
 * template cache and saves. The cache is rebuilt on the next AllEventTemplates call, and callers
 * receive the cached array itself.
 */
using System.Collections.ObjectModel;
using Backend.IO;
using Fashionista.Game.Showcase;
using Foundation.Events;
using Fashionista.Events;
using Backend.Requests;
using Backend.Serialization;


namespace Fashionista.Database
{
	public class EventModule : DatabaseModule
	{
		/// <summary>
		/// Only the first constructed module is stored; AllEventTemplates always reads through it.
		/// </summary>
		private static EventModule instance;

		private EventsDatabase database;


		private EventTemplate[] eventCache;


		public EventModule()
		{
			// To prevent from destroying the old instance, we just don't replace it. Commonly because of changing scenes.
			if (instance == null)
			{
				instance = this;
			}
		}


		public override int Revision
		{
			get { return database.Revision; }
		}


		public override bool Load(ISaveManager save)
		{
			// Falls back to an empty database when the file cannot be loaded, and always returns
			// true.
			if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
			{
				database = new EventsDatabase();
			}

			return true;
		}

		public override void Save(ISaveManager save)
		{
			save.SaveToFile(FilePath, string.Empty, database, JsonSerializerMode.SkipWriteRoot);
		}

		protected override void OnDataReceived(EventBase e)
		{
			DataRevisionDataReceived eventData = e as DataRevisionDataReceived;

			int newRevision = Revision;

			foreach (var newEvent in eventData.Data.Events)
			{
				// Each incoming event triggers a linear search, and an unknown Id appends a new
				// entry. If the incoming list holds duplicate Ids, they update the same entry in
				// turn and the later one wins.
				var gameEvent = database.Events.Find(a => a.Id == newEvent.Id);
				if (gameEvent == null)
				{
					gameEvent = new EventsDatabase.Event();
					database.Events.Add(gameEvent);
				}

				gameEvent.Id = newEvent.Id;
				gameEvent.CityId = newEvent.CityId;
				gameEvent.TypeId = newEvent.TypeId;
				gameEvent.Key = newEvent.Key;
				gameEvent.Location = newEvent.Location;
				gameEvent.Image = newEvent.Image;
				gameEvent.Level = newEvent.Level;
				gameEvent.UnlockLevel = newEvent.UnlockLevel;
				gameEvent.Lifetime = newEvent.Lifetime;
				gameEvent.CompletionTime = newEvent.CompletionTime;
				gameEvent.DressCode1 = newEvent.DressCode1;
				gameEvent.DressCode2 = newEvent.DressCode2;
				gameEvent.DressCode3 = newEvent.DressCode3;
				gameEvent.DressCode4 = newEvent.DressCode4;
				gameEvent.Revision = newEvent.Revision;

				if (newEvent.Revision > newRevision)
				{
					newRevision = newEvent.Revision;
				}

				this.DataChanged = true;
			}

			if (DataChanged)
			{
				database.Revision = newRevision;
				ClearCache();
				SaveDatabase();
			}
		}

		private void ClearCache()
		{
			if (eventCache != null)
			{
				for (int i = 0; i < eventCache.Length; i++)
				{
					// Each template is told to clear its own cache before the array is dropped.
					eventCache[i].ClearCache();
				}

				eventCache = null;
			}
		}

		private EventTemplate[] GetEventCache()
		{
			if (eventCache == null)
			{
				ReadOnlyCollection<EventsDatabase.Event> events = database.Events.AsReadOnly();
				eventCache = new EventTemplate[events.Count];

				for (int i = 0; i < events.Count; ++i)
				{
					eventCache[i] = new EventTemplate(events[i]);
				}
			}

			return eventCache;
		}

		public static EventTemplate[] AllEventTemplates()
		{
			return instance.GetEventCache();
		}
	}
}
