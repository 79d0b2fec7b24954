// Stand-in for the Unity engine's platform services: Application, Screen, Time, Input, Debug,
// PlayerPrefs, JsonUtility, WWW and their enums. Android, 1280x720 landscape, 1/30 s per frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, WindowsEditor, IPhonePlayer, Android }
	public enum SystemLanguage { English, Japanese }
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
			}
		}

		/// <summary>
		/// A fixed string here, whereas Unity returns the project's version setting.
		/// </summary>
		public static string version { get { return "1.0"; } }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".animalpark");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		/// <summary>
		/// Only prints the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		internal const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; }

		internal static void Reset()
		{
			sleepTimeout = SleepTimeout.SystemSetting;
			orientation = ScreenOrientation.LandscapeLeft;
		}

		static Screen() { Reset(); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1f / 30f; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	// Mouse button 0 only. The Player sets the position (GUI points, y down) and the button before
	// each frame; down and up are true on exactly one frame.
	public static class Input
	{
		static Vector2 guiPos;
		static bool held, prevHeld;
		internal static bool down, up;
		internal static DeviceOrientation orientation = DeviceOrientation.Unknown;

		internal static void Set(float x, float y, bool button) { guiPos = new Vector2(x, y); held = button; }
		internal static void Set(bool button) { held = button; }
		internal static Vector2 GuiPosition { get { return guiPos; } }

		internal static void BeginFrame()
		{
			down = held && !prevHeld;
			up = !held && prevHeld;
			prevHeld = held;
		}

		internal static void Reset()
		{
			held = prevHeld = down = up = false;
			guiPos = Vector2.zero;
			orientation = DeviceOrientation.Unknown;
		}

		public static Vector3 mousePosition { get { return new Vector3(guiPos.x, Screen.height - guiPos.y, 0f); } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static DeviceOrientation deviceOrientation { get { return orientation; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("Log: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	// Kept as a JSON file in persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> cache;
		static string cachePath;

		static Dictionary<string, string> Prefs()
		{
			string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
			if (cache == null || cachePath != path)
			{
				cachePath = path;
				cache = File.Exists(path)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
					: new Dictionary<string, string>();
			}
			return cache;
		}

		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }

		public static string GetString(string key)
		{
			string v;
			return Prefs().TryGetValue(key, out v) ? v : "";
		}

		public static void SetString(string key, string value)
		{
			Prefs()[key] = value;
			File.WriteAllText(cachePath, JsonSerializer.Serialize(cache));
		}
	}

	// Public fields only, as the engine's serializer.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// System.Text.Json also writes public properties and skips private [SerializeField]
		/// fields; Unity's JsonUtility does the opposite on both.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return (T)JsonSerializer.Deserialize(json, typeof(T), options); }
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
