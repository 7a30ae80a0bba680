// Plain stand-in of the Unity engine: GUI, Gizmos, settings, Handheld, CrashReport, Social (not signed in), Android bridge (logs, defaults).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static string TextField(Rect position, string text) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
	}
	public static class GUILayout
	{
		public static bool Button(string text, params object[] options) { return false; }
		public static void Label(string text, params object[] options) { }
		public static void Space(float pixels) { }
	}
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
	}
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}
	public static class QualitySettings
	{
		public static int masterTextureLimit, vSyncCount, antiAliasing, pixelLightCount = 4;
		public static int GetQualityLevel() { return 0; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
	}
	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray, ambientLight = Color.gray;
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
		public static Material skybox;
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
		public static bool PlayFullScreenMovie(string path, Color bgColor = default(Color), FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit) { Debug.Log("Handheld.PlayFullScreenMovie: " + path); return false; }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// No crash has been recorded by the engine.
	public sealed class CrashReport
	{
		static readonly List<CrashReport> s_lt = new List<CrashReport>();
		public readonly DateTime time;
		public readonly string text;
		CrashReport(DateTime time, string text) { this.time = time; this.text = text; }
		public static CrashReport[] reports { get { return s_lt.ToArray(); } }
		public static CrashReport lastReport { get { return s_lt.Count > 0 ? s_lt[s_lt.Count - 1] : null; } }
		public void Remove() { s_lt.Remove(this); }
		public static void RemoveAll() { s_lt.Clear(); }
	}

	// The platform's social service: the local user is never signed in; reports answer failure.
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public bool underage { get { return false; } }
			public string userName { get { return ""; } }
			public string id { get { return "0"; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
		static readonly ILocalUser s_kUser = new LocalUser();
		public static ILocalUser localUser { get { return s_kUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}

	public delegate void AndroidJavaRunnable();
	// The Android bridge: there is no Java side here; calls are logged and give default values.
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string m_strClass;
		public AndroidJavaObject(string className, params object[] args) { m_strClass = className; Debug.Log("AndroidJavaObject: new " + className); }
		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); if (args != null && args.Length == 1 && args[0] is AndroidJavaRunnable && methodName == "runOnUiThread") ((AndroidJavaRunnable)args[0])(); }
		public T Call<T>(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		bool underage { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}

// Namespaces the game names in usings only.
namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name { get { return Application.loadedLevelName; } } public int buildIndex { get { return Application.loadedLevel; } } }
}
namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
}
