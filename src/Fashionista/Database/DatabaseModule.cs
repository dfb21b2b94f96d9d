/*
 * Base for one loaded database. Setup records the module's type and file path, subscribes to
 * revision data and loads through the save manager. SaveDatabase writes back only when a subclass
 * has flagged DataChanged.
 */
using UnityEngine;
using Foundation.Events;
using Backend.IO;


namespace Fashionista.Database
{
	public abstract class DatabaseModule : ISavable
	{
		public DatabaseType Type { get; private set; }

		protected string FilePath { get; private set; }

		public bool DataChanged { get; protected set; }

		// Returns the current revision from the database.
		public abstract int Revision { get; }



		public void Setup(DatabaseTemplate template)
		{
			// Type and FilePath are assigned before LoadDatabase, which logs them and hands the
			// module to the save manager.
			EventManager.Instance.Subscribe("DataRevisionData", OnDataReceived);

			Type = template.Type;
			FilePath = Helpers.FilePaths.DatabaseFilePath(template.AppFilename);

			LoadDatabase();
		}


		protected void LoadDatabase()
		{
			Debug.LogFormat("[DatabaseModule] Load {0} ({1})", Type, FilePath);

			Backend.IO.SaveManager.Instance.LoadObject(this);

			TriggerDatabaseUpdateEvent();
		}

		protected void SaveDatabase()
		{
			if (DataChanged)
			{
				Debug.LogFormat("[DatabaseModule] Save {0} ({1})", Type, FilePath);

				Backend.IO.SaveManager.Instance.ManualSave(this);

				// Clearing the flag after the save lets the next change trigger another write.
				DataChanged = false;

				TriggerDatabaseUpdateEvent();
			}
		}

		protected abstract void OnDataReceived(EventBase e);

		public abstract bool Load(ISaveManager save);

		public abstract void Save(ISaveManager save);

		/// <summary>
		/// Empty hook that runs after every load and after every save that actually happens.
		/// </summary>
		protected virtual void TriggerDatabaseUpdateEvent()
		{

		}
	}
}
