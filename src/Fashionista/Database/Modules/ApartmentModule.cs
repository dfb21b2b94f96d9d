/*
 * Keeps the apartments database loaded, merges apartment updates from revision events into it, and
 * serves the entries as ApartmentTemplate objects through static accessors. Incoming apartments
 * are matched by Id and either updated or appended. The database revision is then raised to the
 * highest value seen, and the file is saved. Templates are built lazily into a cached array that
 * each merge discards, so the next lookup rebuilds it from current data.
 */
using System.Collections.ObjectModel;
using Backend.IO;
using Fashionista.Game;
using Foundation.Events;
using Fashionista.Events;
using Backend.Requests;
using Backend.Serialization;


namespace Fashionista.Database
{
	public class ApartmentModule : DatabaseModule
	{
		/// <summary>
		/// The static accessors go through the first constructed module. Later instances keep their
		/// own data but cannot be reached through the accessors.
		/// </summary>
		private static ApartmentModule instance;

		private ApartmentsDatabase database;


		private ApartmentTemplate[] apartmentCache;


		public ApartmentModule()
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
			// A missing or unreadable file yields an empty database, and Load reports success
			// either way.
			if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
			{
				database = new ApartmentsDatabase();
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

			// Example: a current revision of 5 with incoming revisions 3 and 7 ends at 7; with
			// only 3 it stays at 5.
			int newRevision = Revision;

			foreach (var newApartment in eventData.Data.Apartments)
			{
				var appartment = database.Apartments.Find(a => a.Id == newApartment.Id);
				if (appartment == null)
				{
					appartment = new ApartmentsDatabase.Apartment();
					database.Apartments.Add(appartment);
				}

				appartment.Id = newApartment.Id;
				appartment.Cost = newApartment.Cost;
				appartment.Image = newApartment.Image;
				appartment.Revision = newApartment.Revision;

				if (newApartment.Revision > newRevision)
				{
					newRevision = newApartment.Revision;
				}

				// Any incoming entry counts as a change, even if its values match. An empty list
				// leaves the file unsaved.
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
			if (apartmentCache != null)
			{
				apartmentCache = null;
			}
		}

		private ApartmentTemplate[] GetEventCache()
		{
			if (apartmentCache == null)
			{
				ReadOnlyCollection<ApartmentsDatabase.Apartment> apartments = database.Apartments.AsReadOnly();
				apartmentCache = new ApartmentTemplate[apartments.Count];

				for (int i = 0; i < apartments.Count; ++i)
				{
					apartmentCache[i] = new ApartmentTemplate(apartments[i]);
				}
			}

			return apartmentCache;
		}

		public static ApartmentTemplate[] AllApartmentTemplates()
		{
			return instance.GetEventCache();
		}

		public static ApartmentTemplate GetApartmentTemplate(int id)
		{
			ApartmentTemplate[] appartments = instance.GetEventCache();
			return System.Array.Find<ApartmentTemplate>(appartments, x => x.Id == id);
		}


	}
}
