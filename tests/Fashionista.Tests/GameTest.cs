using System;
using System.Collections.Generic;
using System.IO;
using Backend.IO;
using Fashionista.Assets;
using Fashionista.Database;
using Fashionista.Game;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fashionista.Tests
{
	/// <summary>
	/// Base of the tests: each test starts on an empty scene, with fresh statics, and its own data folder (FASHIONISTA_DATA).
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataFolder;

		protected GameTest()
		{
			Engine.Reset();
			DataFolder = Path.Combine(Path.GetTempPath(), "fashionista-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("FASHIONISTA_DATA", DataFolder);
		}

		#region The parts of the first scene that a test needs

		GameObject templates;

		/// <summary>A scene object carrying one manager.</summary>
		protected static T Manager<T>() where T : Component
		{
			return new GameObject(typeof(T).Name).AddComponent<T>();
		}

		/// <summary>
		/// The "Managers" object with the managers most jobs go through (and the given ones), switched on once the data folders
		/// exist, as BootState does; their Start runs on the next frame. The events and the active-object manager come first, as outside it.
		/// </summary>
		protected static void StartManagers(params Type[] more)
		{
			if (Foundation.Events.EventManager.Instance == null)
			{
				Manager<Foundation.Events.EventManager>();
				Manager<ActiveGameObjectManager>();
			}
			FilePaths.CreateAppDataDirectories();
			GameObject managers = new GameObject("Managers");
			managers.SetActive(false);
			var types = new List<Type> { typeof(SaveManager), typeof(DatabaseManager), typeof(SyncManager), typeof(RequestManager), typeof(ItemsManager),
				typeof(AssetPresetsManager), typeof(CityManager), typeof(UnlockManager), typeof(UserManager) };
			types.AddRange(more);
			foreach (Type type in types)
			{
				GameObject go = new GameObject(type.Name);
				go.transform.SetParent(managers.transform, false);
				Component manager = go.AddComponent(type);
				if (manager is CityManager)
				{
					((CityManager)manager).CityPresets = new List<CityPreset> { Resources.Load<CityPreset>("Game/Cities/NewYork"), Resources.Load<CityPreset>("Game/Cities/London") };
				}
			}
			managers.SetActive(true);
			Engine.RunFrames(1);
		}

		/// <summary>The canvas layers.</summary>
		protected static CanvasManager StartCanvases(int layers = 9)
		{
			GameObject canvasObject = new GameObject("CanvasManager");
			canvasObject.SetActive(false);
			CanvasManager canvases = canvasObject.AddComponent<CanvasManager>();
			for (int i = 0; i < layers; i++)
			{
				canvases.CanvasLayers.Add(new GameObject("Canvas" + i).AddComponent<Canvas>());
			}
			canvasObject.SetActive(true);
			return canvases;
		}

		/// <summary>A prefab: kept under an inactive object, so that it never wakes; its clones do.</summary>
		protected T Template<T>(string name, Action<T> setup = null) where T : Component
		{
			if (templates == null)
			{
				templates = new GameObject("Templates");
				templates.SetActive(false);
			}
			GameObject go = new GameObject(name);
			go.transform.SetParent(templates.transform, false);
			T component = go.AddComponent<T>();
			if (setup != null)
			{
				setup(component);
			}
			return component;
		}

		#endregion

		public virtual void Dispose()
		{
			Engine.Reset();
			try
			{
				Directory.Delete(DataFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
