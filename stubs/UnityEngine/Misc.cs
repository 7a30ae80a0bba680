// Plain stand-in of the Unity engine: GUI, Graphics, settings, Handheld, CrashReport, Social (not signed in), Android bridge (logs, defaults).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class GUI
	{
		static string s_strPressed;
		static List<string> s_ltShown = new List<string>(), s_ltShowing = new List<string>();
		// Presses the button of that text in the next OnGUI pass; false when the last pass showed none.
		public static bool Press(string text) { if (!s_ltShown.Contains(text)) return false; s_strPressed = text; return true; }
		public static bool Button(Rect position, string text) { s_ltShowing.Add(text); return text == s_strPressed; }
		internal static void EndFrame() { List<string> lt = s_ltShown; s_ltShown = s_ltShowing; s_ltShowing = lt; lt.Clear(); s_strPressed = null; }
	}
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
	public static class QualitySettings { public static int masterTextureLimit; }
	public static class RenderSettings { public static bool fog; }
	public static class Handheld { public static void Vibrate() { Debug.Log("Handheld.Vibrate"); } }

	// No crash has been recorded by the engine.
	public sealed class CrashReport
	{
		static readonly List<CrashReport> s_lt = new List<CrashReport>();
		public readonly DateTime time;
		public readonly string text;
		public static CrashReport[] reports { get { return s_lt.ToArray(); } }
		public void Remove() { s_lt.Remove(this); }
	}

	// The platform's social service: the local user is never signed in.
	public static class Social
	{
		sealed class LocalUser : ILocalUser { public bool authenticated { get { return false; } } }
		public static ILocalUser localUser { get; } = new LocalUser();
	}

	public delegate void AndroidJavaRunnable();
	// The Android bridge: there is no Java side here; calls are logged and give default values (runOnUiThread runs at once).
	public class AndroidJavaObject
	{
		protected readonly string m_strClass;
		public AndroidJavaObject(string className, params object[] args) { m_strClass = className; Debug.Log("AndroidJavaObject: new " + className); }
		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable) ((AndroidJavaRunnable)args[0])(); }
		public T Call<T>(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_strClass + "." + methodName); return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } }
}

// Namespaces the game names in usings only.
namespace UnityEngine.SceneManagement
{
	public struct Scene { }
}
namespace UnityEngine.UI
{
	public class Graphic : Behaviour { }
}
