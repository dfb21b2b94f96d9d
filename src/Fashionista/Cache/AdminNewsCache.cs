/*
 * Keeps one shared copy of the admin news messages and a flag for whether the player has closed
 * them, saved to a file of its own. Create builds the single instance, loads the saved copy,
 * registers for resets and subscribes to "CacheDataUpdated". Each such event starts an AdminNews
 * request unless one is already running. A response that succeeds and parses replaces the
 * messages, is saved at once and runs the data-changed callback. CachedData is static, so the
 * getters still read it after Destroy.
 */
using System;
using System.Collections.ObjectModel;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Helpers;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.Cache
{
	/// <summary>
	/// Cache that stores administrative news.
	/// </summary>
	public class AdminNewsCache : ISavable, IResetable
	{
		private AdminNewsCache()
		{
			CachedData = new Data();
		}

		private static AdminNewsCache instance;

		public static void Create()
		{
			// Calling Create again does nothing, so the load and the subscription happen only once
			// until Destroy.
			if(instance != null)
			{
				return;
			}

			instance = new AdminNewsCache();
			// The saved copy is loaded before the event subscription, so no news request can start
			// before the file has been read.
			SaveManager.Instance.LoadObject(instance);

			ResetManager.Register(instance);
			EventManager.Instance.Subscribe("CacheDataUpdated", instance.OnPrefetchUpdate);
		}

		public static void Destroy()
		{
			// Destroy must follow Create, because instance.OnPrefetchUpdate needs a non-null
			// instance.
			EventManager.Instance.Unsubscribe("CacheDataUpdated", instance.OnPrefetchUpdate);
			SaveManager.Instance.Unregister(instance);

			ResetManager.Unregister(instance);
			instance = null;
		}

		private void OnPrefetchUpdate(EventBase eventInstance)
		{
			// Only one request runs at a time; update events that arrive while it runs are
			// dropped, not queued.
			if(isSyncing)
			{
				return;
			}

			isSyncing = true;
			RequestBuilder.AdminNews(OnNewsCallback);
		}

		private void OnNewsCallback(RequestResult result)
		{
			// This is cleared before the error checks, so a failed or unparsable response still
			// lets the next update start a request.
			isSyncing = false;

			if(result.Error != RequestError.OK)
			{
				Debug.LogErrorFormat("[AdminNewsCache:OnNewsCallback]: Request Error: {0}", result.Error);
				return;
			}

			AdminNewsResultData resultData;
			var error = RequestParser.AdminNews(result.Json, out resultData);
			if(error != BackendError.OK)
			{
				Debug.LogFormat("[AdminNewsCache:OnNewsCallback]: Error when deserializing: {0} Json Result: {1}", error, result.Json);
				return;
			}

			// The response holds one news string, so NumNews becomes 1. HasReadNews is left as it
			// was.
			CachedData.Messages = new string[] { resultData.News };

			ManualSave();

			if(onDataChanged != null)
			{
				onDataChanged();
			}
		}

		/// <summary>
		/// True from the moment a request is sent until its callback runs.
		/// </summary>
		private bool isSyncing;

		// Data

		public class Data : IJsonSerializable
		{
			public string[] Messages;
			public bool HasReadNews;

			public Data()
			{
				Messages = new string[0];
				HasReadNews = false;
			}
			
			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue("news", Messages);
				serializer.WriteValue("readNews", HasReadNews);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetStringArray("news", ref Messages, false);
				jsonObject.TrySetValue("readNews", ref HasReadNews);
			}
		}

		/// <summary>
		/// Static, so every caller shares one copy; the constructor and Reset replace it with an
		/// empty Data.
		/// </summary>
		private static Data CachedData { get; set; }

		/// <summary>
		/// Resets the contents of the cache
		/// </summary>
		public void Reset()
		{
			CachedData = new Data();
		}

		/// <summary>
		/// Loads the cache data from the data file
		/// </summary>
		/// <param name="save">The save manager to use</param>
		/// <returns>True if the file exists, false otherwise</returns>
		public bool Load(ISaveManager save)
		{
			Data data;
			// If no file is found, CachedData keeps its current value, which is empty right after
			// construction.
			var exists = save.TryLoadFromFile(FilePaths.AdminNewsFilePath(), JsonFields.CACHE_ADMIN_NEWS, out data);
			if(exists)
			{
				CachedData = data;
			}

			return exists;
		}

		/// <summary>
		/// Saves the cache data to the data file
		/// </summary>
		public void Save(ISaveManager save)
		{
			save.SaveToFile(FilePaths.AdminNewsFilePath(), JsonFields.CACHE_ADMIN_NEWS, CachedData, JsonSerializerMode.Normal, BackupMode.Full);
		}
		
		private void ManualSave()
		{
			SaveManager.Instance.ManualSave(this);
		}

		// Statics

		/// <summary>
		/// Sets the callback on data changed
		/// </summary>
		/// <param name="onDataChangedCallback">The callback for data changed</param>
		public static void SetDataChangedCallback(Action onDataChangedCallback)
		{
			onDataChanged = onDataChangedCallback;
		}

		public static int NumNews
		{
			get
			{
				return CachedData.Messages.Length;
			}
		}

		public static bool HasReadNews
		{
			get
			{
				return CachedData.HasReadNews;
			}
		}

		public static ReadOnlyCollection<string> NewsMessages()
		{
			// Wraps the live array. A later response replaces the array, so a wrapper taken
			// earlier keeps the old messages.
			return new ReadOnlyCollection<string>(CachedData.Messages);
		}

		public static void ClosedNews()
		{
			// Only the first close sets the flag and saves; later calls return early.
			if(CachedData.HasReadNews)
			{
				return;
			}

			CachedData.HasReadNews = true;
			// Saves through the instance, so Create must have run.
			instance.ManualSave();
		}

		/// <summary>
		/// Holds one callback only; each set replaces the last, and null turns notification off.
		/// </summary>
		private static Action onDataChanged;
	}
}
