// The start: what the screen holds, in text (nothing is drawn): the open panels (active BasePanel objects), the texts of
// their labels, their buttons (a toggle that is on: "(on)") and input fields (a popup list: its item). Also finds an object by name or path for the
// typed commands.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Player
{
	public static class Display
	{
		static string strLastPanels = "", strPending = "";

		static List<BasePanel> Panels()
		{
			List<BasePanel> lt = new List<BasePanel>();
			foreach (BasePanel p in Object.FindObjectsOfType<BasePanel>()) if (!p.bDestroy) lt.Add(p);
			lt.Sort((x, y) => y.transform.localPosition.z.CompareTo(x.transform.localPosition.z));	// back to front
			return lt;
		}

		static string Name(GameObject go) { return go.name.Replace("(Clone)", ""); }

		public static bool IsOpen(string strPanel)
		{
			foreach (BasePanel p in Panels()) if (p.GetType().Name == strPanel || Name(p.gameObject) == strPanel) return true;
			return Find(strPanel) != null;	// or an object shown by that name (a list row)
		}

		public static void PrintIfChanged()
		{
			StringBuilder sb = new StringBuilder();
			foreach (BasePanel p in Panels()) sb.Append(p.GetType().Name).Append(' ');
			// Printed once the new set has stood a frame (its panels' Start has run).
			if (sb.ToString() == strLastPanels) return;
			if (sb.ToString() != strPending) { strPending = sb.ToString(); return; }
			strLastPanels = strPending;
			Print();
		}

		public static void Print()
		{
			List<BasePanel> lt = Panels();
			Program.Print(string.Format("== screen at {0:0.0}s, scene {1}: {2} panel(s)", Time.time, Application.loadedLevelName, lt.Count));
			foreach (BasePanel p in lt)
			{
				StringBuilder sb = new StringBuilder("  [" + p.GetType().Name + "] " + p.GetPanel());
				List<string> ltLabels = new List<string>(), ltButtons = new List<string>(), ltInputs = new List<string>();
				foreach (UILabel l in p.GetComponentsInChildren<UILabel>())
					if (!string.IsNullOrEmpty(l.text) && l.GetComponentInParent<UIInput>() == null) ltLabels.Add("\"" + l.text.Replace("\n", "\\n") + "\"");
				foreach (Transform t in p.GetComponentsInChildren<Transform>())
				{
					GameObject go = t.gameObject;
					UIInput input = go.GetComponent<UIInput>();
					if (go.GetComponent<UIPopupList>() != null) ltInputs.Add(Name(go) + "=\"" + go.GetComponent<UIPopupList>().value + "\"");
					else if (input != null) ltInputs.Add(Name(go) + "=\"" + input.value + "\"");
					else if (go.GetComponent<UIButton>() != null || go.GetComponent<UIEventListener>() != null || go.GetComponent<UIEventTrigger>() != null)
						ltButtons.Add(Name(go) + (go.collider != null && !go.collider.enabled ? "(off)" : "") + (go.GetComponent<UIToggle>() != null && go.GetComponent<UIToggle>().value ? "(on)" : ""));
				}
				if (ltLabels.Count > 0) sb.Append("\n    labels: ").Append(string.Join(" ", ltLabels.ToArray()));
				if (ltInputs.Count > 0) sb.Append("\n    inputs: ").Append(string.Join(" ", ltInputs.ToArray()));
				if (ltButtons.Count > 0) sb.Append("\n    buttons: ").Append(string.Join(" ", ltButtons.ToArray()));
				Program.Print(sb.ToString());
			}
		}

		// "Name" finds an active object of that name (front-most panel first, then the scene); "A/B/C" a path from an
		// object named A; "Name#2" the second of that name. "(Clone)" may be left off.
		public static GameObject Find(string strPath)
		{
			if (string.IsNullOrEmpty(strPath)) return null;
			int iHash = strPath.LastIndexOf('#'), iSkip = iHash > 0 ? int.Parse(strPath.Substring(iHash + 1)) - 1 : 0;
			string[] a = (iHash > 0 ? strPath.Substring(0, iHash) : strPath).Split('/');
			List<Transform> ltRoots = new List<Transform>();
			List<BasePanel> ltPanels = Panels();
			ltPanels.Reverse();
			foreach (BasePanel p in ltPanels) ltRoots.AddRange(p.GetComponentsInChildren<Transform>());
			foreach (Transform t in Object.FindObjectsOfType<Transform>()) ltRoots.Add(t);
			HashSet<Transform> kSeen = new HashSet<Transform>();
			foreach (Transform t in ltRoots)
			{
				if (Name(t.gameObject) != a[0] || !kSeen.Add(t)) continue;
				Transform r = t;
				for (int i = 1; i < a.Length && r != null; i++) r = Child(r, a[i]);
				if (r != null && r.gameObject.activeInHierarchy && iSkip-- == 0) return r.gameObject;
			}
			return null;
		}

		static Transform Child(Transform t, string strName)
		{
			for (int i = 0; i < t.childCount; i++)
				if (Name(t.GetChild(i).gameObject) == strName) return t.GetChild(i);
			return null;
		}
	}
}
