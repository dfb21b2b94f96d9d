/*
 * Keeps the game settings database loaded, merges key/value updates from revision events, and
 * offers static typed lookups by key. On merge, settings are matched by Id, the revision is lifted
 * to the highest value and the file is saved. Reads find the first setting with the requested key
 * and parse its string value.
 */
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Foundation.Events;
using Fashionista.Events;
using UnityEngine;

namespace Fashionista.Database
{
	public class GameSettingModule : DatabaseModule
	{
		private static GameSettingModule instance;

		private GameSettingsDatabase database;


		public GameSettingModule()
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
			if(!save.TryLoadFromFile(FilePath, string.Empty, ref database))
			{
				database = new GameSettingsDatabase();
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


			// The log below prints Revision before database.Revision is reassigned, so it shows
			// the old value next to the new one.
			int newRevision = Revision;

			foreach (var newSetting in eventData.Data.GameSettings)
			{
				var setting = database.GameSettings.Find(a => a.Id == newSetting.Id);
				if (setting == null)
				{
					setting = new GameSettingsDatabase.GameSetting();
					database.GameSettings.Add(setting);
				}

				setting.Id = newSetting.Id;
				setting.Key = newSetting.Key;
				setting.Value = newSetting.Value;
				setting.Revision = newSetting.Revision;

				if (newSetting.Revision > newRevision)
				{
					newRevision = newSetting.Revision;
					Helpers.DevLog.Print("GameSettingModule", "Updating Revision: {0} to: {1}", Revision, newRevision);
				}

				this.DataChanged = true;
			}

			if (DataChanged)
			{
				database.Revision = newRevision;
				SaveDatabase();
			}
		}

		private string GetValue(string key)
		{
			// Matches by Key, not Id; with duplicate keys the first entry in the list wins.
			GameSettingsDatabase.GameSetting settings = database.GameSettings.Find(a => a.Key == key);
			if (settings == null)
			{
				throw new System.Exception(string.Format("[GameSettingModule] Key '{0}' not found in database", key));
			}

			return settings.Value;
		}

		public static bool GetBool(string key)
		{
			// Boolean.Parse accepts "true" or "false" in any letter case and throws
			// FormatException for other text.
			return System.Boolean.Parse(instance.GetValue(key));
		}
		public static int GetInt(string key)
		{
			// Int32.Parse uses the current culture. GetFloat, by contrast, fixes the invariant
			// culture so that "1.5" parses the same under every device locale.
			return System.Int32.Parse(instance.GetValue(key));
		}
		public static float GetFloat(string key)
		{
			return System.Single.Parse(instance.GetValue(key), System.Globalization.CultureInfo.InvariantCulture);
		}
		public static string GetString(string key)
		{
			return instance.GetValue(key);
		}
	}
}
