// Stand-in for Unity: Time (it follows the frame loop), Debug (one line each to standard output), Application and PlayerPrefs
// (kept under the setting FASHIONISTA_DATA).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float now;
		static int frames;

		public static float timeScale = 1f;

		internal static float FrameDelta = 1f / 30f;

		public static float time
		{
			get { return now; }
		}

		public static float unscaledTime
		{
			get { return now; }
		}

		public static float timeSinceLevelLoad
		{
			get { return now; }
		}

		public static float realtimeSinceStartup
		{
			get { return now; }
		}

		public static float deltaTime
		{
			get { return FrameDelta * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return FrameDelta; }
		}

		public static float smoothDeltaTime
		{
			get { return deltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return FrameDelta; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		internal static void Advance()
		{
			frames++;
			now += FrameDelta;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		static void Write(LogType type, string label, object message, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine("[" + label + "] " + text.Replace("\r", "").Replace("\n", " | "));
			Application.RaiseLog(text, stackTrace, type);
		}

		public static void Log(object message)
		{
			Write(LogType.Log, "Log", message);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogFormat(Object context, string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, "Warning", message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogWarningFormat(Object context, string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, "Error", message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogErrorFormat(Object context, string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			string stackTrace = exception.StackTrace ?? "";
			string where = stackTrace.Split('\n')[0].Trim();
			Write(LogType.Exception, "Error", exception.GetType().Name + ": " + exception.Message + (where.Length > 0 ? " (" + where + ")" : ""), stackTrace);
			Console.Error.WriteLine(exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void LogAssertion(object message)
		{
			Write(LogType.Assert, "Error", message);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				LogAssertion("Assertion failed");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				LogAssertion(message);
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void Break()
		{
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English = 10,
		German = 15,
		Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static int targetFrameRate = -1;

		public static bool runInBackground;

		/// <summary>Set once Quit was called (which pauses the app, then quits it); the device stand-in stops then.</summary>
		public static bool IsQuitRequested { get; private set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("FASHIONISTA_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "fashionista-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get { return Path.Combine(persistentDataPath, "cache"); }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static string unityVersion
		{
			get { return "5.6.0f3"; }
		}

		public static string productName
		{
			get { return "Fashionista"; }
		}

		public static string identifier
		{
			get { return "com.fashionista.client"; }
		}

		public static string bundleIdentifier
		{
			get { return identifier; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[Application] OpenURL " + url);
		}

		public static void Quit()
		{
			if (IsQuitRequested)
			{
				return;
			}
			IsQuitRequested = true;
			// A phone pauses an app whose activity ends, whichever side ends it
			Scene.Broadcast("OnApplicationPause", true);
			Scene.Broadcast("OnApplicationQuit");
		}

		internal static void ResetQuit()
		{
			IsQuitRequested = false;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
			{
				handler(condition, stackTrace, type);
			}
		}
	}

	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string value;
			float result;
			return Values.TryGetValue(key, out value) && float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}
	}
}
