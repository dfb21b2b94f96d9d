/*
 * Collects named objects and arrays, in the order they are added, for SaveManager to write into
 * one JSON file under FileName. Each entry writes itself through IJsonSerializer in Save, so a
 * writer just walks Objects and calls Save on each. Names are not checked for duplicates.
 */
using Backend.Json;
using Backend.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Backend.IO
{
  public class SaveFile
  {
    /// <summary>
    /// Common base so entries of different element types can share one list; Name becomes the JSON
    /// key.
    /// </summary>
    public abstract class ObjectEntryBase
    {
      public string Name { get; protected set; }
      public abstract void Save(IJsonSerializer serializer);
    }
    public class ObjectEntry<T> : ObjectEntryBase where T : class, IJsonSerializable, new()
    {
      public T Obj;

      public ObjectEntry(string name, T obj)
      {
        Name = name;
        Obj = obj;
      }
      public override void Save(IJsonSerializer serializer)
      {
        serializer.WriteObject(Name, Obj);
      }
    }

    public class ArrayEntry<T> : ObjectEntryBase where T : class, IJsonSerializable, new()
    {
      public IList<T> Obj;

      public ArrayEntry(string name, IList<T> obj)
      {
        Name = name;
        Obj = obj;
      }

      public override void Save(IJsonSerializer serializer)
      {
        // SaveManager reads an array of a save file back only as an array
        serializer.WriteObject(Name, Obj ?? new T[0]);
      }
    }


    /// <summary>
    /// A read-only wrapper made once in the constructor; it wraps the entries list, so entries
    /// added later show through it.
    /// </summary>
    private ReadOnlyCollection<ObjectEntryBase> readOnlyEntries;
    private string fileName;
    private List<ObjectEntryBase> entries = new List<ObjectEntryBase>();

    public SaveFile(string fileName)
    {
      this.fileName = fileName;
      readOnlyEntries = new ReadOnlyCollection<SaveFile.ObjectEntryBase>(entries);
    }

    public void AddObject<T>(string name, T obj) where T : class, IJsonSerializable, new()
    {
      entries.Add(new ObjectEntry<T>(name, obj));
    }
    public void AddArray<T>(string name, IList<T> objs) where T : class, IJsonSerializable, new()
    {
      entries.Add(new ArrayEntry<T>(name, objs));
    }

    public ReadOnlyCollection<ObjectEntryBase> Objects
    {
      get
      {
        return readOnlyEntries;
      }
    }

    public string FileName
    {
      get
      {
        return fileName;
      }
    }
  }
}
