// The start: reads the resource map that ships with the game (001_LD/data/resource_map.txt) into the engine's blank
// placeholder prefabs. One line: asset path, a tab, then
//   Class                 the prefab carries that class (its asset is named otherwise)
//   /A/B[+Comp,...]       a child the code finds by name (created), with those components; "+Comp,..." on the root
//   field+Comp,...        components on the object the reference field holds (a collider, a sprite)
//   target:list=Method    the button or input at "/A/B" or in a reference field calls Method of the prefab's class
//                         from that callback list (onClick, onSubmit), as the inspector wires it
//   field=value           an inspector value: a plain value (string[] comma-separated), "@asset" (that placeholder
//                         prefab), "/A/B" (the object at that path in the prefab, or its component of the field's type);
//                         for arrays a comma-separated list, an empty entry is null.
// Values are set once on the loaded prefab; each instance copies them.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Prefabs
	{
		public static void ReadResourceMap(string[] aLines)
		{
			foreach (string strLine in aLines)
			{
				string[] a = strLine.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (a.Length != 2 || a[0].StartsWith("#")) continue;
				string strSpec = a[1].Trim();
				int iOp = strSpec.IndexOfAny(new[] { '=', '+' });
				if (iOp < 0 && !strSpec.StartsWith("/")) { Resources.AliasMap[a[0]] = strSpec; continue; }
				GameObject go = (GameObject)Resources.Load(a[0]);
				string strName = iOp < 0 ? strSpec : strSpec.Substring(0, iOp), strValue = iOp < 0 ? "" : strSpec.Substring(iOp + 1);
				int iColon = strName.IndexOf(':');
				if (iColon > 0) { Wire(go, Target(go, strName.Substring(0, iColon)), strName.Substring(iColon + 1), strValue); continue; }
				if (strName.Length == 0 || strName.StartsWith("/")) { AddComponents(Path(go, strName), strValue); continue; }
				foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
				{
					FieldInfo f = c.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.Public);
					if (f == null) continue;
					if (strSpec[iOp] == '+') { object v = f.GetValue(c); AddComponents(v is Component ? ((Component)v).gameObject : (GameObject)v, strValue); }
					else if (f.FieldType.IsArray && f.FieldType != typeof(string[]))
					{
						string[] aItems = strValue.Split(',');
						Array arr = Array.CreateInstance(f.FieldType.GetElementType(), aItems.Length);
						for (int i = 0; i < aItems.Length; i++) arr.SetValue(Ref(go, aItems[i], f.FieldType.GetElementType()), i);
						f.SetValue(c, arr);
					}
					else if (strValue.StartsWith("@") || strValue.StartsWith("/")) f.SetValue(c, Ref(go, strValue, f.FieldType));
					else f.SetValue(c, f.FieldType == typeof(string[]) ? (object)strValue.Split(',') : Program.Value(f.FieldType, strValue));
				}
			}
		}

		// A callback list (UIButton.onClick, UIInput.onSubmit) on the target calls a public method of the prefab's own class.
		static void Wire(GameObject root, GameObject target, string strList, string strMethod)
		{
			foreach (MonoBehaviour owner in root.GetComponents<MonoBehaviour>())
				if (owner.GetType().GetMethod(strMethod) != null)
					foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
					{
						FieldInfo f = c.GetType().GetField(strList);
						if (f != null && f.FieldType == typeof(System.Collections.Generic.List<EventDelegate>))
							((System.Collections.Generic.List<EventDelegate>)f.GetValue(c)).Add(new EventDelegate(owner, strMethod));
					}
		}

		static GameObject Target(GameObject root, string strTarget)
		{
			if (strTarget.StartsWith("/")) return Path(root, strTarget);
			foreach (MonoBehaviour c in root.GetComponents<MonoBehaviour>())
			{
				FieldInfo f = c.GetType().GetField(strTarget, BindingFlags.Instance | BindingFlags.Public);
				object v = f != null ? f.GetValue(c) : null;
				if (v != null) return v is Component ? ((Component)v).gameObject : (GameObject)v;
			}
			throw new ArgumentException("resource map: no object " + strTarget);
		}

		static object Ref(GameObject root, string s, Type t)
		{
			if (s.Length == 0) return null;
			GameObject go = s.StartsWith("@") ? (GameObject)Resources.Load(s.Substring(1)) : Path(root, s);
			if (t == typeof(GameObject)) return go;
			return go.GetComponent(t) ?? go.AddComponent(t);
		}

		static GameObject Path(GameObject root, string strPath)
		{
			Transform t = root.transform;
			foreach (string strName in strPath.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Transform ch = t.Find(strName);
				if (ch == null) { ch = new GameObject(strName).transform; ch.SetParent(t, false); }
				t = ch;
			}
			return t.gameObject;
		}

		static void AddComponents(GameObject go, string strTypes)
		{
			foreach (string strType in strTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				if (go.GetComponent(FindType(strType)) == null)
				{
					// As Unity serializes them, the component's strings are empty, not null.
					Component c = go.AddComponent(FindType(strType));
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
						if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
				}
		}

		static Type FindType(string strName)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in asm.GetTypes())
					if (t.Name == strName && typeof(Component).IsAssignableFrom(t)) return t;
			throw new ArgumentException("resource map: no component class " + strName);
		}
	}
}
