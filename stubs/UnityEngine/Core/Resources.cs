// Stand-in for Unity: Resources, TextAsset and ScriptableObject. Resources.Load reads src/Assets/Resources/<path>.json
// (or .txt/.bytes), copied next to the built game; a ScriptableObject loads from JSON holding its serialized fields;
// what isn't there loads as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		public byte[] bytes
		{
			get { return data; }
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = string.Empty;
			foreach (System.Reflection.FieldInfo field in SerializedFields.Fields(type))
			{
				if (field.GetValue(instance) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(instance, SerializedFields.DefaultValue(field.FieldType, 0));
				}
			}
			Scene.RegisterAsset(instance);
			Lifecycle.Call(instance, "Awake");
			Lifecycle.Call(instance, "OnEnable");
			return instance;
		}
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Where the game's Resources folder is copied beside the built game.</summary>
		public static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			asset = LoadFile(path, systemTypeInstance);
			if (asset != null)
			{
				asset.name = Path.GetFileName(path);
				loaded[key] = asset;
			}
			return asset;
		}

		static Object LoadFile(string path, Type type)
		{
			string file = textExtensions.Select(ext => Path.Combine(Root, path + ext)).FirstOrDefault(File.Exists);
			if (file == null)
			{
				return null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = new TextAsset(File.ReadAllBytes(file));
				Scene.RegisterAsset(text);
				return text;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				ScriptableObject instance = ScriptableObject.CreateInstance(type);
				JsonConvert.PopulateObject(File.ReadAllText(file), instance, new JsonSerializerSettings { ContractResolver = SerializedFieldsResolver.Instance });
				return instance;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest();
			request.asset = Load(path, type);
			request.Complete();
			return request;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.Complete();
			return operation;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = Scene.FindObjects(type, true).ToList();
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Scene.FindObjects(typeof(T), true).Cast<T>().ToArray();
		}
	}

	/// <summary>Reads and writes the fields that Unity serializes, as JSON.</summary>
	sealed class SerializedFieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
	{
		public static readonly SerializedFieldsResolver Instance = new SerializedFieldsResolver();

		protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
		{
			return SerializedFields.Fields(objectType).Cast<System.Reflection.MemberInfo>().ToList();
		}

		protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
		{
			Newtonsoft.Json.Serialization.JsonProperty property = base.CreateProperty(member, memberSerialization);
			property.Readable = true;
			property.Writable = true;
			return property;
		}

		protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(Type objectType)
		{
			Newtonsoft.Json.Serialization.JsonObjectContract contract = base.CreateObjectContract(objectType);
			if (typeof(ScriptableObject).IsAssignableFrom(objectType))
			{
				contract.DefaultCreator = () => ScriptableObject.CreateInstance(objectType);
			}
			return contract;
		}
	}
}
