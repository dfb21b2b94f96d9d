/*
 * Saving contracts: an ISavable writes itself through an ISaveManager and reads itself back from
 * one. The manager saves objects to files and loads them into references the caller supplies. The
 * extension class adds an out-parameter form of the single-object load.
 */
using System.Collections.Generic;

using Backend.Serialization;

namespace Backend.IO
{
	public interface ISavable
	{
		void Save(ISaveManager save);

		bool Load(ISaveManager save);
	}

	public interface ISaveManager
	{
		void SaveToFile(SaveFile saveFile, JsonSerializerMode mode = JsonSerializerMode.Normal, BackupMode backup = BackupMode.Full);

		void SaveToFile<T>(string filePath, string objectName, T obj, JsonSerializerMode mode = JsonSerializerMode.Normal, BackupMode backup = BackupMode.Full)
			where T : class, IJsonSerializable, new();

		bool TryLoadFromFile<T>(string fileName, string objectName, ref T obj) where T : class, IJsonSerializable, new();

		/// <summary>
		/// The array and list loads drop the class constraint, so T may also be a struct.
		/// </summary>
		bool TryLoadFromFile<T>(string fileName, string arrayName, ref T[] obj) where T : IJsonSerializable, new();

		bool TryLoadFromFile<T>(string fileName, string arrayName, ref List<T> obj) where T : IJsonSerializable, new();

		bool Unregister(ISavable savableObject);
	}

	public static class SaveManagerExtensions
	{
		/// <summary>
		/// Loads the object from the file into a new object; obj stays null when the file can't be read.
		/// </summary>
		public static bool TryLoadFromFile<T>(this ISaveManager save, string fileName, string objectName, out T obj) where T : class, IJsonSerializable, new()
		{
			// An out parameter must be definitely assigned before it can be passed on as ref, so
			// it is set to null first.
			obj = null;
			return save.TryLoadFromFile(fileName, objectName, ref obj);
		}
	}
}
