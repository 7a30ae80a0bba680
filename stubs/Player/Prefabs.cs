// The start: reads the resource map that ships with the game (001_LD/data/resource_map.txt) into the engine's blank
// placeholder prefabs. One line: asset path, a tab, then
//   Class                 the prefab carries that class (its asset is named otherwise)
//   /A/B[+Comp,...]       a child the code finds by name (created), with those components; "+Comp,..." on the root
//   field+Comp,...        components on the object the reference field holds (a collider, a sprite)
//   target:list=Method    the button, toggle or input at "/A/B" or in a reference field calls Method (or Class.Method)
//                         from that callback list (onClick, onChange, onSubmit), as the inspector wires it
//   field=value           an inspector value: a plain value (string[] comma-separated), "@asset" (that placeholder, or asset
//                         prefab), "/A/B" (the object at that path in the prefab, or its component of the field's type);
//                         for arrays and lists a comma-separated list, an empty entry is null; an entry of a
//                         [Serializable] object is "field:value ..." (space-separated), of a plain type its value; no
//                         value: null. "A.B" names field B on the object that reference field A (or path "/A") holds;
//                         "/A/B" values stay paths in the prefab.
// Values are set once on the loaded prefab; each instance copies them.
using System;
using System.Collections;
using System.Collections.Generic;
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
				if (strName.Length == 0 || strName.StartsWith("/") && strName.IndexOf('.') < 0) { AddComponents(Path(go, strName), strValue); continue; }
				GameObject holder = go;
				for (int iDot; (iDot = strName.IndexOf('.')) > 0; strName = strName.Substring(iDot + 1)) holder = Target(holder, strName.Substring(0, iDot));
				foreach (MonoBehaviour c in holder.GetComponents<MonoBehaviour>())
				{
					FieldInfo f = c.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);	// [SerializeField] ones too (a label's mText)
					if (f == null) continue;
					Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : null;
					if (strSpec[iOp] == '+') AddComponents(Obj(f.GetValue(c)), strValue);
					else if (et != null && et != typeof(string))
					{
						string[] aItems = strValue.Split(',');
						IList lt = f.FieldType.IsArray ? Array.CreateInstance(et, aItems.Length) : (IList)Activator.CreateInstance(f.FieldType);
						for (int i = 0; i < aItems.Length; i++)
						{
							object v = typeof(Object).IsAssignableFrom(et) ? Ref(go, aItems[i], et) : Entry(et, aItems[i]);
							if (f.FieldType.IsArray) lt[i] = v; else lt.Add(v);
						}
						if (typeof(Object).IsAssignableFrom(et)) Drop(f.GetValue(c), lt, f.Name);
						f.SetValue(c, lt);
					}
					else if (strValue.Length == 0 || strValue.StartsWith("@") || strValue.StartsWith("/"))
					{
						object v = Ref(go, strValue, f.FieldType);
						Drop(f.GetValue(c), v, f.Name);
						f.SetValue(c, v);
					}
					else f.SetValue(c, f.FieldType == typeof(string[]) ? (object)strValue.Split(',') : Program.Value(f.FieldType, strValue));
				}
			}
		}

		// A callback list (UIButton.onClick, UIToggle.onChange, UIInput.onSubmit) on the target calls a public method, as
		// NGUI's inspector wires it: "Method" of the prefab's own class, else of a class on the target, its parents or the
		// prefab's children; "Class.Method" names the class. A GameObject or component parameter gets the target, a bool
		// the target toggle's state, a string the target popup list's selection, an object the data the target's
		// ExtraObjectScript holds (a button that hands its handler the value the panel stored on it); another value
		// (an optional number) is left unset, its default.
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
					else if (aParams[i].ParameterType == typeof(string)) { d.parameters[i].obj = target.GetComponent<UIPopupList>(); d.parameters[i].field = "value"; }
					else if (aParams[i].ParameterType == typeof(object) && target.GetComponent<ExtraObjectScript>() != null) { d.parameters[i].obj = target.GetComponent<ExtraObjectScript>(); d.parameters[i].field = "data"; }
					else if (!aParams[i].ParameterType.IsValueType) d.parameters[i].obj = target;
				((System.Collections.Generic.List<EventDelegate>)f.GetValue(c)).Add(d);
			}
		}

		// An entry of a list: a plain value, or of [Serializable] objects its fields as "field:value" pairs, space-separated.
		static object Entry(Type t, string strItem)
		{
			if (t.IsPrimitive || t.IsEnum) return Program.Value(t, strItem);
			object o = Activator.CreateInstance(t);
			foreach (string strPair in strItem.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				FieldInfo f = t.GetField(strPair.Substring(0, strPair.IndexOf(':')));
				f.SetValue(o, Program.Value(f.FieldType, strPair.Substring(strPair.IndexOf(':') + 1)));
			}
			return o;
		}

		// The blank child a placeholder gave a reference field goes once the map says what the field holds.
		static void Drop(object old, object now, string strField)
		{
			var lt = new System.Collections.Generic.List<GameObject>();
			foreach (object o in now as IList ?? new[] { now }) lt.Add(Obj(o));
			foreach (object o in old as IList ?? new[] { old })
				if (Obj(o) != null && Obj(o).name == strField && !lt.Contains(Obj(o))) Object.DestroyImmediate(Obj(o));
		}

		static GameObject Obj(object o) { return o is Component ? ((Component)o).gameObject : o as GameObject; }

		static bool Owns(MonoBehaviour c, string strClass, string strMethod)
		{
			return (strClass == null || c.GetType().Name == strClass) && c.GetType().GetMethod(strMethod) != null;
		}

		static GameObject Target(GameObject root, string strTarget)
		{
			if (strTarget.StartsWith("/")) return Path(root, strTarget);
			int iDot = strTarget.LastIndexOf('.');
			if (iDot > 0) return Target(Target(root, strTarget.Substring(0, iDot)), strTarget.Substring(iDot + 1));
			foreach (MonoBehaviour c in root.GetComponents<MonoBehaviour>())
			{
				FieldInfo f = c.GetType().GetField(strTarget, BindingFlags.Instance | BindingFlags.Public);
				object v = f != null ? f.GetValue(c) : null;
				if (v != null) return Obj(v);
			}
			throw new ArgumentException("resource map: no object " + strTarget);
		}

		static object Ref(GameObject root, string s, Type t)
		{
			if (s.Length == 0) return null;
			if (s.StartsWith("@") && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Resources.Load(s.Substring(1), t);
			GameObject go = s.StartsWith("@") ? (GameObject)Resources.Load(s.Substring(1)) : Path(root, s);
			if (t == typeof(GameObject)) return go;
			if (go.GetComponent(t) == null) AddComponents(go, t.Name);
			return go.GetComponent(t);
		}

		static GameObject Path(GameObject root, string strPath)
		{
			Transform t = root.transform;
			foreach (string strName in strPath.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Transform ch = t.Find(strName);
				if (ch == null) ch = Engine.AddPrefabChild(t, strName).transform;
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
			// An animator given so plays the controller named like a class of its object, as a class-named prefab's does.
			Animator an = go.GetComponent<Animator>();
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (an != null && an.runtimeAnimatorController == null && System.IO.File.Exists(System.IO.Path.Combine(Resources.Folder, mb.GetType().Name + ".controller")))
					an.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load(mb.GetType().Name, typeof(RuntimeAnimatorController));
		}

		// Classes found by name, kept for the process (each search reads every type of every assembly).
		static readonly Dictionary<string, Type> dicTypes = new Dictionary<string, Type>();

		static Type FindType(string strName)
		{
			Type found;
			if (dicTypes.TryGetValue(strName, out found)) return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in asm.GetTypes())
					if (t.Name == strName && typeof(Component).IsAssignableFrom(t)) return dicTypes[strName] = t;
			throw new ArgumentException("resource map: no component class " + strName);
		}
	}
}
