// Stand-in for the Unity engine (UnityEngine): Time, Application, Screen, Cursor, PlayerPrefs, Debug and SystemInfo.
// Written from Unity's documented behaviour, not Unity's code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float frameDelta;
		static bool inFixedStep;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Unlike Unity, time is not swapped for fixedTime while a fixed step runs.
		/// </summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedTime { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float seconds)
		{
			frameDelta = seconds;
			frameCount++;
			time += seconds * timeScale;
			unscaledTime += seconds;
		}

		internal static void BeginFixedStep()
		{
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
		}

		internal static void EndFixedStep() { inFixedStep = false; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 20, WSAPlayerX86 = 18 }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity3d", "game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		/// <summary>
		/// Always reports LinuxPlayer, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; private set; }

		/// <summary>A licence check: the stand-in has no Pro licence.</summary>
		public static bool HasProLicense() { return false; }

		/// <summary>
		/// Unlike Unity, where Quit returns and the player stops later, this throws after telling
		/// the host, so code after the call does not run.
		/// </summary>
		public static void Quit()
		{
			EngineHost.Quit();
			throw new EngineHost.QuitException();
		}

		public static void OpenURL(string url) { EngineHost.Log("OpenURL: " + url); }

		/// <summary>
		/// No scene is loaded: only loadedLevel is set and the call logged, unlike Unity, which
		/// loads the scene.
		/// </summary>
		public static void LoadLevel(int index)
		{
			loadedLevel = index;
			EngineHost.Log("LoadLevel: " + index);
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720, and nothing here changes them, unlike Unity, which reports the
		/// actual window size.
		/// </summary>
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get { return 96f; } }
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static bool lockCursor { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	/// <summary>Kept in a file named prefs in persistentDataPath, one escaped key, kind and value a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(loadedFrom))
					{
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void Save()
		{
			if (values == null) return;
			File.WriteAllLines(loadedFrom, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Logged through the same path as Log with nothing marking it as an error, unlike Unity,
		/// which logs it as an error.
		/// </summary>
		public static void LogError(object message) { Log(message); }
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return false; } }
	}
}
