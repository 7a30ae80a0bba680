// The start: stands in for the Unity player. It sets the inspector values from Player.settings, points the network
// layer at the server stand-in, registers what each scene holds (Scenes.cs), runs frames at a fixed step and passes
// typed commands (a script file or stdin, one a line) to the widgets; the screen is printed when the open panels change.
//   mono Player.exe [script] [key=value ...]
// Commands: click <object name or path, else a GUI button's text>, type <object> <text>, submit <object>, back,
//           wait <seconds>, frames <n>, waitfor <panel class> [seconds], screen, quit   (# starts a comment),
//           panel <UI_PANEL name> (opens a panel through UIManager.ShowPanel, as a developer does in the editor),
//           drag <object> <dx> <dy> (a finger pressed on the object, moved by (dx, dy) and lifted: NGUI's drag events)
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static Dictionary<string, string> dicSettings = new Dictionary<string, string>();
		static float fFrameTime = 1f / 30f;
		static int iFrameSleepMs;
		static TextWriter kOut;

		public static int Main(string[] args)
		{
			string strScript = null;
			List<string> ltLines = new List<string>();
			string strSettingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.settings");
			if (File.Exists(strSettingsPath)) ltLines.AddRange(File.ReadAllLines(strSettingsPath));
			foreach (string strArg in args)
				if (strArg.Contains("=")) ltLines.Add(strArg); else strScript = strArg;
			ReadSettings(ltLines);

			// The game's own log goes to a file; errors and exceptions also to the console.
			kOut = Console.Out;
			string strData = Path.GetFullPath(Setting("data", Path.Combine(Path.GetTempPath(), "PlayerData")));
			Directory.CreateDirectory(strData);
			Console.SetOut(new LogWriter(Path.Combine(strData, "player.log"), kOut));
			Engine.SetDataPath(strData);

			NetworkMessenger.LocalServerAddress = Setting("server", "127.0.0.1");
			NetworkMessenger.LocalServerPort = Setting("port", "8030");
			// The platform SDK's branch (zone lookup) server: this machine unless set.
			Welmeza.DradevoManager.BranchServer = Setting("branch", NetworkMessenger.LocalServerAddress + ":" + NetworkMessenger.LocalServerPort);

			Resources.Folder = Path.GetFullPath(Setting("resources", "001_LD/src/Resources"));
			string strMap = Setting("resource_map", "001_LD/data/resource_map.txt");
			if (File.Exists(strMap)) Prefabs.ReadResourceMap(File.ReadAllLines(strMap));
			else Print("no resource map at " + Path.GetFullPath(strMap));

			fFrameTime = 1f / float.Parse(Setting("fps", "30"), System.Globalization.CultureInfo.InvariantCulture);
			iFrameSleepMs = int.Parse(Setting("frame_sleep_ms", "5"));

			Scenes.Register();
			Application.LoadLevel(Setting("scene", Scenes.FIRST));
			RunFrames(1);

			TextReader kIn = strScript != null ? new StreamReader(strScript) : Console.In;
			string strCmd;
			while (!Engine.quitRequested && (strCmd = kIn.ReadLine()) != null)
			{
				strCmd = strCmd.Trim();
				if (strCmd.Length == 0 || strCmd.StartsWith("#")) continue;
				Print("> " + strCmd);
				if (!Command(strCmd)) break;
			}
			Engine.Quit();
			Console.Out.Flush();
			return 0;
		}

		// Settings lines (key=value; # starts a comment), later lines over earlier ones.
		public static void ReadSettings(IEnumerable<string> ltLines)
		{
			foreach (string strLine in ltLines)
			{
				int iEq = strLine.IndexOf('=');
				if (iEq > 0 && !strLine.TrimStart().StartsWith("#"))
					dicSettings[strLine.Substring(0, iEq).Trim()] = strLine.Substring(iEq + 1).Trim();
			}
		}

		public static object Value(Type t, string s)
		{
			if (t == typeof(Vector4))
			{
				// "x,y,z,w" (a panel's clip region: centre, then size)
				float[] a = Array.ConvertAll(s.Split(','), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
				return new Vector4(a[0], a[1], a[2], a[3]);
			}
			return t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		static string Setting(string strKey, string strDefault)
		{
			string v;
			return dicSettings.TryGetValue(strKey, out v) && v.Length > 0 ? v : strDefault;
		}

		public static void Print(string str) { kOut.WriteLine(str); kOut.Flush(); }

		static bool Command(string strCmd)
		{
			string[] a = strCmd.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string strArg = a.Length > 1 ? strCmd.Substring(strCmd.IndexOf(' ') + 1).Trim() : "";
			switch (a[0])
			{
				case "click": Click(strArg); break;
				case "type":
					if (a.Length < 3) { Print("type <object> <text>"); break; }
					Report(UICamera.Type(Display.Find(a[1]), a[2]), a[1]);
					break;
				case "submit": Report(UICamera.Submit(Display.Find(strArg)), strArg); break;
				case "back": Input.SimulateKeyDown(KeyCode.Escape); RunFrames(1); Input.SimulateKeyUp(KeyCode.Escape); break;
				case "wait": RunFrames((int)Math.Ceiling(Num(strArg, 1f) / fFrameTime)); return true;
				case "frames": RunFrames((int)Num(strArg, 1f)); return true;
				case "waitfor":
					{
						string[] b = strArg.Split(' ');
						int n = (int)Math.Ceiling(Num(b.Length > 1 ? b[1] : "", 60f) / fFrameTime);
						while (n-- > 0 && !Display.IsOpen(b[0]) && !Engine.quitRequested) RunFrames(1);
						if (!Display.IsOpen(b[0])) Print("! " + b[0] + " did not open");
						else RunFrames(1);
						return true;
					}
				case "drag":
					{
						string[] b = strArg.Split(' ');
						GameObject go = Display.Find(b[0]);
						Report(b.Length == 3 && UICamera.Press(go, true) && UICamera.Drag(go, new Vector2(Num(b[1], 0f), Num(b[2], 0f))), b[0]);
						if (UICamera.IsPressed(go)) UICamera.Press(go, false);
						break;
					}
				case "screen": Display.Print(); return true;
				case "panel": Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)Enum.Parse(typeof(UI_PANEL), strArg)); break;
				case "quit": return false;
				default: Print("! unknown command: " + a[0]); return true;
			}
			RunFrames(1);
			return true;
		}

		static float Num(string s, float fDefault)
		{
			float f;
			return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : fDefault;
		}

		static void Report(bool bDone, string strTarget)
		{
			if (!bDone) Print("! no active widget takes that: " + strTarget);
		}

		static void Click(string strTarget)
		{
			GameObject go = Display.Find(strTarget);
			if (go == null && !GUI.Press(strTarget)) Print("! nothing to click: " + strTarget);
			else if (go != null)
			{
				// A tap: the press taken, the release where the touch is then (a question opened by the press takes it).
				Report(UICamera.Press(go, true), strTarget);
				if (UICamera.IsPressed(go)) UICamera.Press(go, false);
			}
		}

		static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Engine.quitRequested; i++)
			{
				Engine.RunFrame(fFrameTime);
				Display.PrintIfChanged();
				if (iFrameSleepMs > 0) Thread.Sleep(iFrameSleepMs);
			}
		}

		// Every line to the log file; errors and exceptions (with their first three frames) also to the console.
		class LogWriter : TextWriter
		{
			readonly StreamWriter kFile;
			readonly TextWriter kConsole;
			readonly System.Text.StringBuilder sbLine = new System.Text.StringBuilder();
			int iFrames;
			public LogWriter(string strPath, TextWriter kConsole) { kFile = new StreamWriter(strPath, false) { AutoFlush = true }; this.kConsole = kConsole; }
			public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } }
			public override void Write(char c)
			{
				if (c != '\n') { sbLine.Append(c); return; }
				string strLine = sbLine.ToString();
				sbLine.Length = 0;
				kFile.WriteLine(strLine);
				if (strLine.StartsWith("Error: ") || strLine.StartsWith("Exception: ")) { kConsole.WriteLine("  | " + strLine); iFrames = 3; }
				else if (strLine.StartsWith("  at ") && iFrames-- > 0) { int i = strLine.IndexOf(" [0x"); kConsole.WriteLine("  | " + (i > 0 ? strLine.Substring(0, i) : strLine)); }
			}
		}
	}
}
