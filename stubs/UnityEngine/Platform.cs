// Plain stand-in of the Unity engine: Debug, Time, Application, PlayerPrefs, Screen, SystemInfo, Input and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }

	public static class Debug
	{
		/// <summary>
		/// Always true in this stub, whereas Unity gives true only in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		static readonly object s_kLock = new object();
		static void Write(string prefix, object message) { lock (s_kLock) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
	}

	public static class Time
	{
		static float s_fTimeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return s_fTimeScale; } set { s_fTimeScale = Math.Max(0f, value); } }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; realtimeSinceStartup += dt;
			deltaTime = dt * s_fTimeScale; time += deltaTime; timeSinceLevelLoad += deltaTime;
		}
		internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }
	}

	public static class Application
	{
		static string s_strRoot = Path.Combine(Path.GetTempPath(), "ld-player");
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir(Path.Combine("data", "StreamingAssets")); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		static string Dir(string sub) { string p = Path.Combine(s_strRoot, sub); Directory.CreateDirectory(p); return p; }
		internal static void SetRoot(string root) { s_strRoot = root; }

		/// <summary>
		/// These are fixed values here (a Windows player, never the editor, version "1.0"), whereas
		/// Unity reports the running platform and the project's version.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		/// <summary>
		/// Only four languages are recognized here and any other gives Unknown; Unity maps many
		/// more.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "en": return SystemLanguage.English;
					case "zh": return SystemLanguage.Chinese;
					case "ja": return SystemLanguage.Japanese;
					default: return SystemLanguage.Unknown;
				}
			}
		}
		/// <summary>
		/// Always reports a local-network connection in this stub, unlike Unity, which checks the
		/// device.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; } = -1;
		internal static void SetLoaded(string name, int index) { loadedLevelName = name; loadedLevel = index; }

		/// <summary>
		/// Only logs the address here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.RequestQuit(); }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index), false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(Engine.SceneName(index), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true); }
	}

	// Kept in one file (key<TAB>type<TAB>value a line) in the folder the start sets; written on each change.
	public static class PlayerPrefs
	{
		static string s_strFile = Path.Combine(Path.Combine(Path.GetTempPath(), "ld-player"), "PlayerPrefs.txt");
		static Dictionary<string, object> s_dic;
		internal static void SetFolder(string folder) { Directory.CreateDirectory(folder); s_strFile = Path.Combine(folder, "PlayerPrefs.txt"); s_dic = null; }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_dic != null) return s_dic;
				s_dic = new Dictionary<string, object>();
				if (File.Exists(s_strFile))
					foreach (string line in File.ReadAllLines(s_strFile, Encoding.UTF8))
					{
						string[] a = line.Split('\t');
						if (a.Length < 3) continue;
						string v = Unescape(a[2]);
						s_dic[Unescape(a[0])] = a[1] == "i" ? (object)int.Parse(v) : a[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return s_dic;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Prefs)
				sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value is int ? "i" : kv.Value is float ? "f" : "s").Append('\t')
					.Append(Escape(kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(s_strFile));
			File.WriteAllText(s_strFile, sb.ToString(), Encoding.UTF8);
		}
		/// <summary>
		/// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, object v) { Prefs[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here and starting at a fixed size, while Unity's width and height are read-only
		/// and follow the window.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = -2;
	}

	public static class SystemInfo
	{
		static string s_strDeviceId;
		/// <summary>
		/// This is a random id kept in a file under persistentDataPath, not one derived from the
		/// device as in Unity.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_strDeviceId != null) return s_strDeviceId;
				string f = Path.Combine(Application.persistentDataPath, "device-id.txt");
				if (File.Exists(f)) s_strDeviceId = File.ReadAllText(f).Trim();
				if (string.IsNullOrEmpty(s_strDeviceId)) { s_strDeviceId = Guid.NewGuid().ToString("N"); File.WriteAllText(f, s_strDeviceId); }
				return s_strDeviceId;
			}
		}
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Always false in this stub.
		/// </summary>
		public static bool supportsImageEffects { get { return false; } }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, KeypadEnter = 271, LeftShift = 304, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	// Keys and buttons come from the start: Simulate* takes effect in the next frame (GetKeyDown/Up true for that frame).
	public static class Input
	{
		static readonly HashSet<KeyCode> s_setHeld = new HashSet<KeyCode>(), s_setDown = new HashSet<KeyCode>(), s_setUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_setNextDown = new HashSet<KeyCode>(), s_setNextUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static void SimulateKeyDown(KeyCode k) { s_setNextDown.Add(k); }
		public static void SimulateKeyUp(KeyCode k) { s_setNextUp.Add(k); }
		public static void SimulateMouseButtonDown(int button) { SimulateKeyDown(KeyCode.Mouse0 + button); }
		public static void SimulateMouseButtonUp(int button) { SimulateKeyUp(KeyCode.Mouse0 + button); }
		internal static void BeginFrame()
		{
			s_setDown.Clear(); s_setUp.Clear();
			foreach (KeyCode k in s_setNextDown) { s_setDown.Add(k); s_setHeld.Add(k); }
			foreach (KeyCode k in s_setNextUp) { s_setUp.Add(k); s_setHeld.Remove(k); }
			s_setNextDown.Clear(); s_setNextUp.Clear();
		}
		public static bool GetKey(KeyCode k) { return s_setHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return s_setDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_setUp.Contains(k); }
		public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
	}
}
