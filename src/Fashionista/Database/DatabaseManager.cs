/*
 * Singleton component that, on Start, brings the app's stored databases up to date from the copies
 * bundled in Resources and then creates one loaded module per database type. The update step
 * compares per-type versions in the bundled and app versions databases and copies each newer
 * bundled database to the app folder, writing the versions file last. Modules are then built in
 * template order, and each one subscribes to revision data and loads its file.
 * CreateSendDataObject later reads the modules' current revisions into a request object.
 */
using System.Collections.Generic;
using UnityEngine;
using Backend.Serialization;
using Fashionista.Events;


namespace Fashionista.Database
{
	public class DatabaseManager : MonoBehaviour
	{
		public static DatabaseManager Instance { get; private set; }

		/// <summary>
		/// Pairs each DatabaseType with its app and resource file names. Array order sets the order
		/// of updates and module creation. Every type listed here needs a case in each switch
		/// below, or a NotImplementedException is thrown.
		/// </summary>
		public static readonly DatabaseTemplate[] DatabaseTemplates = new DatabaseTemplate[]
		{
			new DatabaseTemplate(DatabaseType.GameSettings, "game_settings", "GameSettings"),
			new DatabaseTemplate(DatabaseType.Items, "itemsx", "Items"),
			new DatabaseTemplate(DatabaseType.Images, "images", "Images"),
			new DatabaseTemplate(DatabaseType.Presets, "presets", "Presets"),
			new DatabaseTemplate(DatabaseType.Packages, "packages", "Packages"),
			new DatabaseTemplate(DatabaseType.Events, "events", "Events"),	
			new DatabaseTemplate(DatabaseType.Levels, "levels", "Levels"),	
			new DatabaseTemplate(DatabaseType.Slots, "slots", "Slots"),	
			new DatabaseTemplate(DatabaseType.Cities, "cities", "Cities"),	
			new DatabaseTemplate(DatabaseType.Apartments, "apartments", "Apartments"),	
		};

		private List<DatabaseModule> modules = new List<DatabaseModule>();



		private void Awake()
		{
			// A second manager logs an error and removes only this component, not its GameObject,
			// so the first instance stays in place.
			if (DatabaseManager.Instance != null)
			{
				Debug.LogError("[DatabaseManager] Already exists...");
				Destroy(this);
				return;
			}

			DatabaseManager.Instance = this;
		}

		private void Start()
		{
			// Updating runs first so that modules load the freshly copied files.
			ValidateAndUpdateDatabases();
			SetupModules();
		}

		private void ValidateAndUpdateDatabases()
		{
			// If the app versions file cannot be read, a newly constructed VersionsDatabase is
			// used instead, and its default values decide which databases get copied.
			VersionsDatabase appVersions = DatabaseFileUtility.GetAppVersionsDatabase();
			VersionsDatabase resourceVersions = DatabaseFileUtility.GetResourceVersionsDatabase();

			bool updateDatabase = resourceVersions != appVersions;

			if (updateDatabase)
			{
				// Copy all changed databases to appdata
				foreach (DatabaseTemplate template in DatabaseTemplates)
				{
					IJsonSerializable updateDB = null;

					// Each case copies only when the bundled version is strictly greater. With
					// resource Items 3 and app Items 2, the Items database is read from Resources
					// and written to the app folder; 2 against 2 leaves updateDB null and the app
					// file untouched.
					switch (template.Type)
					{
						case DatabaseType.GameSettings:
							updateDB = resourceVersions.GameSettings > appVersions.GameSettings ? DatabaseFileUtility.GetResourceDatabase<GameSettingsDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Items:
							updateDB = resourceVersions.Items > appVersions.Items ? DatabaseFileUtility.GetResourceDatabase<ItemsDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Images:
							updateDB = resourceVersions.Images > appVersions.Images ? DatabaseFileUtility.GetResourceDatabase<ImagesDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Presets:
							updateDB = resourceVersions.Presets > appVersions.Presets ? DatabaseFileUtility.GetResourceDatabase<PresetsDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Packages:
							updateDB = resourceVersions.Packages > appVersions.Packages ? DatabaseFileUtility.GetResourceDatabase<PackagesDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Events:
							updateDB = resourceVersions.Events > appVersions.Events ? DatabaseFileUtility.GetResourceDatabase<EventsDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Levels:
							updateDB = resourceVersions.Levels > appVersions.Levels ? DatabaseFileUtility.GetResourceDatabase<LevelsDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Slots:
							updateDB = resourceVersions.Slots > appVersions.Slots ? DatabaseFileUtility.GetResourceDatabase<SlotsDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Cities:
							updateDB = resourceVersions.Cities > appVersions.Cities ? DatabaseFileUtility.GetResourceDatabase<CitiesDatabase>(template.ResourceFilename) : null;
							break;
						case DatabaseType.Apartments:
							updateDB = resourceVersions.Apartments > appVersions.Apartments ? DatabaseFileUtility.GetResourceDatabase<ApartmentsDatabase>(template.ResourceFilename) : null;
							break;
						default:
							throw new System.NotImplementedException();
					}

					if (updateDB != null)
					{
						Debug.LogFormat("[DatabaseManager] Updated {0}-database", template.Type);
						DatabaseFileUtility.CopyDatabaseToApp(template.AppFilename, updateDB);
					}
				}

				// If the loop stops partway, the app versions file still holds the old numbers, so
				// the next start attempts the copies again.
				Debug.LogFormat("[DatabaseManager] Updated Versions-database");
				// Make sure to copy the updated versions database last.
				DatabaseFileUtility.CopyVersionsDatabaseToApp();
			}
		}

		private void SetupModules()
		{
			foreach (DatabaseTemplate template in DatabaseTemplates)
			{
				modules.Add(CreateModule(template));
			}
		}

		private DatabaseModule CreateModule(DatabaseTemplate template)
		{
			DatabaseModule module = null;

			// Slots and Cities share ProxyModule; any type without a case throws.
			switch (template.Type)
			{
				case DatabaseType.GameSettings:
					module = new GameSettingModule();
					break;
				case DatabaseType.Items:
					module = new ItemModule();
					break;
				case DatabaseType.Images:
					module = new ImageModule();
					break;
				case DatabaseType.Presets:
					module = new PresetModule();
					break;
				case DatabaseType.Packages:
					module = new PackageModule();
					break;
				case DatabaseType.Events:
					module = new EventModule();
					break;
				case DatabaseType.Levels:
					module = new LevelModule();
					break;
				case DatabaseType.Slots:
				case DatabaseType.Cities:
					module = new ProxyModule();
					break;
				case DatabaseType.Apartments:
					module = new ApartmentModule();
					break;
				default:
					throw new System.NotImplementedException();
			}

			// Setup subscribes the module to revision data and loads its file, so every module
			// returned is already loaded.
			module.Setup(template);

			return module;
		}


		/// <summary>
		/// Collects each module's current revision into the request object. If called before Start
		/// has run, it finds no modules and returns the object with its fields untouched.
		/// </summary>
		public Backend.Requests.DataRevisionSendData CreateSendDataObject()
		{
			Backend.Requests.DataRevisionSendData data = new Backend.Requests.DataRevisionSendData();
			
			foreach(DatabaseModule module in modules)
			{
				switch (module.Type)
				{
					case DatabaseType.Apartments:
						data.Apartments = module.Revision;
						break;
					// Images contributes no revision.
					case DatabaseType.Images:
						break;
					case DatabaseType.GameSettings:
						data.GameSettings = module.Revision;
						break;
					case DatabaseType.Items:
						data.Items = module.Revision;
						break;
					case DatabaseType.Presets:
						data.Presets = module.Revision;
						break;
					case DatabaseType.Packages:
						data.Packages = module.Revision;
						break;
					case DatabaseType.Events:
						data.Events = module.Revision;
						break;
					case DatabaseType.Levels:
						data.Levels = module.Revision;
						break;
					case DatabaseType.Slots:
						data.Slots = module.Revision;
						break;
					case DatabaseType.Cities:
						data.Cities = module.Revision;
						break;
					default:
						throw new System.NotImplementedException();
				}
			}

			return data;
		}

	}
}
