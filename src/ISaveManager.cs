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

		bool TryLoadFromFile<T>(string fileName, string arrayName, ref T[] obj) where T : IJsonSerializable, new();

		bool TryLoadFromFile<T>(string fileName, string arrayName, ref List<T> obj) where T : IJsonSerializable, new();

		bool Unregister(ISavable savableObject);
	}
}
