/*
 * Resolves where database files live and loads or writes them. App copies are JSON files under the
 * persistent data folder, and bundled copies are TextAssets loaded through Unity Resources. Both
 * loaders fall back to a new, empty T when the file cannot be read or found, so a missing file
 * never yields null. Writing serializes a database and stores it at its app path, and the versions
 * database has shortcuts for both locations.
 */
using System.IO;
using UnityEngine;
using Fashionista.Helpers;
using Backend.Serialization;
using Backend.IO;


namespace Fashionista.Database
{
	public static class DatabaseFileUtility
	{
		private const string VERSIONS_APP_FILENAME = "versions";
		private const string VERSIONS_RESOURCE_FILENAME = "Versions";


		public static string AppDatabaseDirectory()
		{
			return Path.Combine(FilePaths.PersistentDataPath, "data");
		}

		public static string AppDatabasePath(string fileName)
		{
			// Example: "versions" becomes <persistent>/data/versions.db, because the extension is
			// appended after combining.
			return Path.Combine(AppDatabaseDirectory(), fileName) + ".db";
		}
		
		public static string ResourceDatabasePath(string fileName)
		{
			return "Game/Data/" + fileName;
		}

		public static T GetAppDatabase<T>(string filePath) where T : class, IJsonSerializable, new()
		{
			string fileContent = string.Empty;
			FileReadResult result = FileReader.ReadAllText(filePath, out fileContent, FileHeaderMode.Normal);
			if (result != FileReadResult.Success)
			{
				return new T();
			}

			return SerializedObject.DeserializeString<T>(fileContent);
		}

		public static VersionsDatabase GetAppVersionsDatabase()
		{
			string filePath = DatabaseFileUtility.AppDatabasePath(VERSIONS_APP_FILENAME);

			return DatabaseFileUtility.GetAppDatabase<VersionsDatabase>(filePath);
		}

		public static T GetResourceDatabase<T>(string fileName) where T : class, IJsonSerializable, new()
		{
			// Resources paths take no extension, e.g. "Game/Data/Versions".
			TextAsset file = Resources.Load<TextAsset>(DatabaseFileUtility.ResourceDatabasePath(fileName));
			if (file == null)
			{
				return new T();
			}
			
			// The text is copied out before UnloadAsset releases the asset.
			string fileContent = file.text;
			Resources.UnloadAsset(file);

			return SerializedObject.DeserializeString<T>(fileContent);
		}

		public static VersionsDatabase GetResourceVersionsDatabase()
		{
			return GetResourceDatabase<VersionsDatabase>(VERSIONS_RESOURCE_FILENAME);
		}

		public static void CopyDatabaseToApp(string fileName, IJsonSerializable database)
		{
			string dbString = JsonSerializer.SerializeAsString(database, true);
			string filePath = DatabaseFileUtility.AppDatabasePath(fileName);

			FileWriter.WriteAllText(filePath, dbString, true, BackupMode.None);
		}

		public static void CopyVersionsDatabaseToApp()
		{
			DatabaseFileUtility.CopyDatabaseToApp(VERSIONS_APP_FILENAME, DatabaseFileUtility.GetResourceVersionsDatabase());
		}
	}
}
