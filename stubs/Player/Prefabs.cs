// The start: reads the resource map that ships with the game (001_LD/data/resource_map.txt) into the engine's blank
// placeholder prefabs. One line: asset path, a tab, then
//   Class                 the prefab carries that class (its asset is named otherwise)
//   /A/B[+Comp,...]       a child the code finds by name (created), with those components; "+Comp,..." on the root
//   field+Comp,...        components on the object the reference field holds (a collider, a sprite)
//   target:list=Method    the button, toggle or input at "/A/B" or in a reference field calls Method (or Class.Method)
//                         from that callback list (onClick, onChange, onSubmit), as the inspector wires it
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
						for (int i = 0; i < aItems.Length; i++) arr.SetValue(f.FieldType.GetElementType().IsValueType ? Program.Value(f.FieldType.GetElementType(), aItems[i]) : Ref(go, aItems[i], f.FieldType.GetElementType()), i);
						f.SetValue(c, arr);
					}
					else if (strValue.StartsWith("@") || strValue.StartsWith("/")) f.SetValue(c, Ref(go, strValue, f.FieldType));
					else f.SetValue(c, f.FieldType == typeof(string[]) ? (object)strValue.Split(',') : Program.Value(f.FieldType, strValue));
				}
			}
		}

		// A callback list (UIButton.onClick, UIToggle.onChange, UIInput.onSubmit) on the target calls a public method, as
		// NGUI's inspector wires it: "Method" of the prefab's own class, else of a class on the target, its parents or the
		// prefab's children; "Class.Method" names the class. A GameObject or component parameter gets the target, a bool
		// the target toggle's state.
		static void Wire(GameObject root, GameObject target, string strList, string strMethod)
		{
			int iDot = strMethod.IndexOf('.');
			string strClass = iDot > 0 ? strMethod.Substring(0, iDot) : null;
			strMethod = strMethod.Substring(iDot + 1);
			MonoBehaviour owner = null;
			foreach (MonoBehaviour c in root.GetComponents<MonoBehaviour>()) if (Owns(c, strClass, strMethod)) { owner = c; break; }
			for (Transform t = target.transform; owner == null && t != null; t = t.parent)
				foreach (MonoBehaviour c in t.GetComponents<MonoBehaviour>()) if (Owns(c, strClass, strMethod)) { owner = c; break; }
			if (owner == null) foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true)) if (Owns(c, strClass, strMethod)) { owner = c; break; }
			if (owner == null) throw new ArgumentException("resource map: no method " + strMethod + " for " + target.name);
			foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
			{
				FieldInfo f = c.GetType().GetField(strList);
				if (f == null || f.FieldType != typeof(System.Collections.Generic.List<EventDelegate>)) continue;
				EventDelegate d = new EventDelegate(owner, strMethod);
				ParameterInfo[] aParams = owner.GetType().GetMethod(strMethod).GetParameters();
				for (int i = 0; i < aParams.Length; i++)
					if (aParams[i].ParameterType == typeof(bool)) { d.parameters[i].obj = target.GetComponent<UIToggle>(); d.parameters[i].field = "value"; }
					else d.parameters[i].obj = target;
				((System.Collections.Generic.List<EventDelegate>)f.GetValue(c)).Add(d);
			}
		}

		static bool Owns(MonoBehaviour c, string strClass, string strMethod)
		{
			return (strClass == null || c.GetType().Name == strClass) && c.GetType().GetMethod(strMethod) != null;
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
					// As a prefab gives it: its strings empty, its reference fields blank children (as the root class's).
					Engine.FillReferences(go.AddComponent(FindType(strType)));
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
