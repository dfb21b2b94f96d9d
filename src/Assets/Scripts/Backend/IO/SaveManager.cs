using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Backend.Serialization;
using Fashionista.Helpers;
using System.Collections.ObjectModel;

namespace Backend.IO
{
  /// <summary>
  /// Single-instance manager. It autosaves every registered ISavable on a timer or on request, and
  /// reads and writes JSON save files.
  /// </summary>
  public class SaveManager : MonoBehaviour, ISaveManager, IResetable
  {
    public static SaveManager Instance { get; private set; }
    public bool GracefulShutdown { get; private set; }

    private float saveTimer;
    private bool saveRequested = false;

    private const float SAVE_INTERVAL = 60.0f;
    private List<ISavable> savableObjects = new List<ISavable>();

    private void Awake()
    {
      if (Instance != null)
      {
        Debug.LogErrorFormat("[SaveManager] Already exists");
        // Only the duplicate component is removed; its GameObject stays.
        Destroy(this);
        return;
      }
      Instance = this;
      ResetManager.Register(this);
      // The check file exists only between an unpause and the next pause. Finding it at startup
      // means the last session did not end with a pause-and-save.
      GracefulShutdown = !FileUtil.GracefulShutdownFileExists();
    }

    private void OnApplicationQuit()
    {
    }

    private void OnApplicationPause(bool paused)
    {
      if (paused)
      {
        DevLog.Print("SaveManager", "Game was Paused!");
        // Saves first and removes the check file afterwards, so a crash during this save still
        // counts as an ungraceful shutdown.
        Save(true);
        FileUtil.RemoveShutdownCheckFile();
      }
      else
      {
        FileUtil.CreateShutdownCheckFile();
        DevLog.Print("SaveManager", "Game was Unpaused!");
      }
    }

    public void Register(ISavable savableObject)
    {
        // Registering the same object twice is ignored, so it is never saved twice per pass.
        if (!savableObjects.Contains(savableObject))
            savableObjects.Add(savableObject);
    }

    public void ManualSave(ISavable savable)
    {
      DevLog.Print("SaveManager", "Saving {0}", savable.ToString());
      savable.Save(this);
    }

    public bool Unregister(ISavable savableObject)
    {
      return savableObjects.Remove(savableObject);
    }

    private void Update()
    {
      // Unscaled time keeps autosaves running while Time.timeScale is 0.
      saveTimer += Time.unscaledDeltaTime;
      if (saveTimer >= SAVE_INTERVAL || saveRequested)
      {
        Save();
        saveTimer = 0.0f;
        // A requested save also restarts the 60-second interval.
        saveRequested = false;
      }
    }

    /// <summary>
    /// Only sets a flag. The save happens on the next Update.
    /// </summary>
    public void SaveAll()
    {
      DevLog.Print("SaveManager", "Save Requested");
      saveRequested = true;
    }

    private void Save(bool saveAll = false)
    {
      for (int i = 0; i < savableObjects.Count; ++i)
      {
        var savable = savableObjects[i];
        savable.Save(this);
      }
      DevLog.Print("SaveManager", "Saved!");
    }

    public bool LoadObject(ISavable savableObject)
    {
      return savableObject.Load(this);
    }

    #region SaveObject - Regular method
    public void SaveToFile(SaveFile saveFile, JsonSerializerMode mode = JsonSerializerMode.Normal, BackupMode backup = BackupMode.Full)
    {
      ReadOnlyCollection<SaveFile.ObjectEntryBase> saveObjects = saveFile.Objects;
      var textWriter = new StringWriter();

      // The serializer is disposed before the text is read, so anything it writes on dispose is
      // included.
      using (var jsonSerializer = new JsonSerializer(textWriter, mode))
      {
        for (int i = 0; i < saveObjects.Count; ++i)
        {
          saveObjects[i].Save(jsonSerializer);
        }
      }
      var jsonData = textWriter.ToString();

      // Empty output writes nothing and leaves any existing file untouched.
      if (!string.IsNullOrEmpty(jsonData))
        FileWriter.WriteAllText(saveFile.FileName, jsonData, backupMode: backup);
    }

    public void SaveToFile<T>(string filePath, string objectName, T obj, JsonSerializerMode mode = JsonSerializerMode.Normal, BackupMode backup = BackupMode.Full) where T : class, IJsonSerializable, new()
    {
      // A null object writes nothing and keeps the previous file.
      if (obj == null)
        return;

      SaveFile file = new SaveFile(filePath);
      file.AddObject<T>(objectName, obj);
      SaveToFile(file, mode, backup);
    }
    #endregion

    #region LoadObject - Regular Method
    /// <summary>
    /// Tries to load the specified object from the filePath. The filecontent is expected to be a json serialized file.
    /// </summary>
    /// <param name="objectName">The name of the json object in the file</param>
    public bool TryLoadFromFile<T>(string fileName, string objectName, ref T obj) where T : class, IJsonSerializable, new()
    {
      string fileContent;
      FileReadResult result = FileReader.ReadAllText(fileName, out fileContent);

      if (result == FileReadResult.OK)
      {
        SerializedObject jsonContent = new SerializedObject(fileContent);

        return jsonContent.TrySetObject(objectName, ref obj, false);
      }

      return false;
    }

    /// <summary>
    /// Tries to load the specified array from the filePath. The filecontent is expected to be a json serialized file that contains an array in json format.
    /// </summary>
    /// <param name="arrayName">The name of the json object in the file</param>
    public bool TryLoadFromFile<T>(string fileName, string arrayName, ref T[] obj) where T : IJsonSerializable, new()
    {
      List<T> result = null;
      if (TryLoadFromFile(fileName, arrayName, ref result))
      {
        // When the array loads as null, obj keeps its old value but the method still returns true.
        if (result != null)
          obj = result.ToArray();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Tries to load the specified array from the filePath. The filecontent is expected to be a json serialized file that contains an array in json format.
    /// </summary>
    /// <param name="arrayName">The name of the json object in the file</param>
    public bool TryLoadFromFile<T>(string fileName, string arrayName, ref List<T> obj) where T : IJsonSerializable, new()
    {
      string fileContent;
      FileReadResult readResult = FileReader.ReadAllText(fileName, out fileContent);

      if (readResult == FileReadResult.OK)
      {
        SerializedObject parsedObject = new SerializedObject(fileContent);
          bool result = parsedObject.TrySetArray(arrayName, ref obj, false);

        if (!result)
        {
          Debug.LogErrorFormat("[SaveManager:TryLoadFromFile]: Could not find a JSON array with the name: {0}", arrayName);
          return false;
        }

        return true;
      }
      return false;
    }
    #endregion


    #region IResetable implementation
    public void Reset()
    {
    }
    #endregion
  }
}
