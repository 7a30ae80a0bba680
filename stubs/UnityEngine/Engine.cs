// Plain stand-in of the Unity engine: the player loop (no rendering).
// Engine-side API for the start (stubs/Player), the only members that Unity itself does not have:
//   Engine.RunFrame(float deltaTime)          one frame: Time, input, Start, triggers, Update, Invoke, coroutines,
//                                             animators/agents, LateUpdate, end-of-frame coroutines, destroys, scene loads
//   Engine.RegisterScene(string, Action)      what a scene holds; Application.LoadLevel* runs it (no scene files) at the
//                                             end of the frame; Awake/OnEnable of its objects run once the builder returns
//   Engine.SetDataPath(string root)           folders of Application.*Path and the PlayerPrefs file
//   Engine.quitRequested / Engine.Quit()      Application.Quit was called / send OnApplicationQuit
//   Engine.Clear()                            destroys every object at once (each test starts from an empty world)
//   GUI.Press(string text)                    the GUI.Button of that text shown in the last OnGUI pass is pressed in the next
//   Input.SimulateKeyDown/Up(KeyCode), Input.SimulateMouseButtonDown/Up(int), Input.mousePosition and Screen.width/height setters
//   Resources.AliasMap                        asset path -> class name for prefabs whose class is named otherwise
//   Resources.Folder                          the game's own resources in plain form (text assets, animator controllers)
//   RuntimeAnimatorController.clips, AnimationClip.length setter   an animator controller built in code (no asset files)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the simulated player loop. RunFrame walks static lists of objects, behaviours, tickers,
	/// coroutines, invokes, pending destroys and scene loads in a fixed order each frame, and the
	/// Core types call in to register objects, activate behaviours, send messages and schedule
	/// work. A behaviour gets Awake and OnEnable on activation, and its Start is queued for the top
	/// of the next RunFrame. Destroyed entries are dropped lazily when a list is walked. A scene is
	/// a builder delegate whose activations are held back until it returns.
	/// </summary>
	internal interface ITick { void Tick(float dt); }

	public static class Engine
	{
		internal static int s_iAssetMode;
		static readonly List<GameObject> s_ltObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_ltBehaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_ltTickers = new List<Component>();
		static readonly List<Behaviour> s_ltStartQueue = new List<Behaviour>();
		static readonly List<Coroutine> s_ltCoroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_ltInvokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_ltDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_dicScenes = new Dictionary<string, Action>();
		static readonly List<string> s_ltSceneOrder = new List<string>();
		static readonly List<AsyncOperation> s_ltLoads = new List<AsyncOperation>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_dicMethods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static int s_iPhase;
		static bool s_bQuitRequested, s_bQuitDone;

		class InvokeEntry { public MonoBehaviour mb; public string name; public float time, rate; public int frame; public bool done; }

		public static bool quitRequested { get { return s_bQuitRequested; } }
		internal static void RequestQuit() { s_bQuitRequested = true; }
		public static void Quit() { if (s_bQuitDone) return; s_bQuitDone = true; SendAll("OnApplicationQuit", null); }
		public static void SetDataPath(string root) { Application.SetRoot(root); PlayerPrefs.SetFolder(root); }
		// A component the start adds to a prefab gets what a prefab gives it (Resources: empty strings, blank children; a
		// field named like a prefab holds a blank asset outside the tree).
		public static void FillReferences(Component c) { s_iAssetMode++; try { Resources.Fill(c, new List<Type>(), true); } finally { s_iAssetMode--; } }
		// A child the start adds to a prefab (a path of the resource map) is part of the asset, as the blank children a prefab
		// gets, not an object of the world (which would keep it, with its components, in the lists every frame walks).
		public static GameObject AddPrefabChild(Transform parent, string name)
		{
			bool bAsset = parent.m_kGameObject.m_bAsset;
			if (bAsset) s_iAssetMode++;
			try { GameObject go = new GameObject(name); go.m_kTransform.SetParent(parent, false); return go; }
			finally { if (bAsset) s_iAssetMode--; }
		}
		public static void RegisterScene(string name, Action build) { s_dicScenes[name] = build; if (!s_ltSceneOrder.Contains(name)) s_ltSceneOrder.Add(name); }
		public static bool HasScene(string name) { return s_dicScenes.ContainsKey(name); }

		// Ends the world at once (for tests, each of which starts from an empty one): every object is destroyed with
		// OnDisable/OnDestroy, DontDestroyOnLoad ones too; the pending coroutines, invokes, destroys and loads and the
		// loaded prefabs go.
		public static void Clear()
		{
			foreach (GameObject go in SceneObjects()) if (go.m_kTransform.m_kParent == null) Object.DestroyImmediate(go);
			s_ltCoroutines.Clear(); s_ltInvokes.Clear(); s_ltDestroy.Clear(); s_ltLoads.Clear(); s_ltStartQueue.Clear();
			Resources.ClearCache();
		}

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			RunStarts();
			// FixedUpdate is called exactly once per frame here, whatever deltaTime is, while
			// Unity calls it zero or more times per frame according to its fixed timestep.
			SendLive(0);
			Collider.UpdateTriggers();
			SendLive(1);
			RunInvokes();
			// A coroutine that yields WaitForFixedUpdate resumes here in the next frame after
			// Update, like a null yield, while Unity resumes it after the next FixedUpdate.
			RunCoroutines(false);
			foreach (Component c in s_ltTickers.ToArray())
			{
				if (c.m_bDestroyed) { s_ltTickers.Remove(c); continue; }
				if (c.m_kGameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).m_bEnabled)) Call(() => ((ITick)c).Tick(Time.deltaTime));
			}
			SendLive(2);
			// OnGUI is called once per frame here, while Unity calls it several times per frame,
			// once for each GUI event such as layout and repaint.
			SendLive(3);
			GUI.EndFrame();
			RunCoroutines(true);
			RunDestroys();
			RunLoads();
			s_ltCoroutines.RemoveAll(c => c.m_bDone);
			s_ltInvokes.RemoveAll(e => e.done);
			if (s_bQuitRequested) Quit();
		}

		// ---- objects and components ----
		internal static void Register(GameObject go) { if (!go.m_bAsset) s_ltObjects.Add(go); }
		static void Register(Component c)
		{
			if (c.m_kGameObject.m_bAsset) return;
			if (c is MonoBehaviour) s_ltBehaviours.Add((MonoBehaviour)c);
			if (c is ITick) s_ltTickers.Add(c);
			if (c is Collider) s_ltColliders.Add((Collider)c);
		}
		static readonly List<Collider> s_ltColliders = new List<Collider>();
		internal static List<Collider> LiveColliders()
		{
			s_ltColliders.RemoveAll(c => c.m_bDestroyed);
			return s_ltColliders.FindAll(c => c.enabled && c.m_kGameObject.activeInHierarchy);
		}
		internal static List<GameObject> SceneObjects() { s_ltObjects.RemoveAll(g => g.m_bDestroyed); return new List<GameObject>(s_ltObjects); }

		internal static Component AddComponent(GameObject go, Type t)
		{
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent: not a component type: " + t); return null; }
			if (t == typeof(Transform)) return go.transform;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && !r.IsAbstract && go.GetComponent(r) == null) AddComponent(go, r);
			Component c = Create(t);
			c.m_kGameObject = go;
			go.m_ltComponents.Add(c);
			Register(c);
			if (c is Behaviour && go.activeInHierarchy) Activate((Behaviour)c);
			return c;
		}
		static Component Create(Type t)
		{
			try { return (Component)Activator.CreateInstance(t, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return (Component)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t); }
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool bNow) { Walk(go, go, bNow); }
		static void Walk(GameObject root, GameObject go, bool bNow)
		{
			if (go != root && !go.m_bActiveSelf) return;
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.m_bDestroyed) continue;
				if (bNow) { if (go.activeInHierarchy) Activate(b); }
				else { Deactivate(b); if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true); }
			}
			foreach (Transform ch in go.m_kTransform.m_ltChildren.ToArray()) Walk(root, ch.m_kGameObject, bNow);
		}
		// While a scene is built, Awake/OnEnable wait until the whole scene stands (its inspector values set), as in Unity.
		static int s_iBuilding;
		internal static void Activate(Behaviour b)
		{
			if (b.m_bDestroyed || s_iBuilding > 0) return;
			MonoBehaviour mb = b as MonoBehaviour;
			if (!b.m_bAwoken)
			{
				b.m_bAwoken = true;
				if (mb != null) Send(mb, "Awake", null);
				if (b.m_bDestroyed || !b.m_kGameObject.activeInHierarchy) return;
			}
			if (b.m_bEnabled && !b.m_bLive)
			{
				b.m_bLive = true;
				if (mb == null) return;
				Send(mb, "OnEnable", null);
				if (!b.m_bStarted && !b.m_bStartQueued) { b.m_bStartQueued = true; s_ltStartQueue.Add(b); }
			}
		}
		internal static void Deactivate(Behaviour b)
		{
			if (!b.m_bLive) return;
			b.m_bLive = false;
			if (b is MonoBehaviour) Send((MonoBehaviour)b, "OnDisable", null);
			// As in Unity, an animator turned off loses its state and parameters (it starts over when on again).
			if (b is Animator) ((Animator)b).Rebind();
		}
		static void RunStarts()
		{
			while (s_ltStartQueue.Count > 0)
			{
				Behaviour[] a = s_ltStartQueue.ToArray();
				s_ltStartQueue.Clear();
				foreach (Behaviour b in a)
				{
					b.m_bStartQueued = false;
					if (b.m_bDestroyed || b.m_bStarted) continue;
					if (!b.m_bLive) continue;
					b.m_bStarted = true;
					object r = Send((MonoBehaviour)b, "Start", null);
					if (r is IEnumerator) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, "Start");
				}
			}
		}

		internal static void ScheduleDestroy(Object o, float t) { s_ltDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		static void RunDestroys()
		{
			var due = s_ltDestroy.FindAll(kv => kv.Value <= Time.time);
			s_ltDestroy.RemoveAll(kv => kv.Value <= Time.time);
			foreach (var kv in due) if (kv.Key) kv.Key.DestroyNow();
		}
		internal static void DestroyGameObject(GameObject go)
		{
			if (go.m_bDestroyed) return;
			if (go.activeInHierarchy) OnHierarchyActiveChanged(go, false);
			var lt = new List<GameObject>();
			CallDestroy(go, lt);
			foreach (GameObject g in lt) { g.m_bDestroyed = true; foreach (Component c in g.m_ltComponents) c.m_bDestroyed = true; }
			Transform p = go.m_kTransform.m_kParent;
			if (p != null) p.m_ltChildren.Remove(go.m_kTransform);
		}
		static void CallDestroy(GameObject go, List<GameObject> lt)
		{
			lt.Add(go);
			foreach (Component c in go.m_ltComponents.ToArray()) DestroyBehaviour(c);
			foreach (Transform ch in go.m_kTransform.m_ltChildren.ToArray()) CallDestroy(ch.m_kGameObject, lt);
		}
		static void DestroyBehaviour(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			StopCoroutines(mb, x => true);
			CancelInvoke(mb, null);
			if (mb.m_bAwoken && !mb.m_bDestroyed) Send(mb, "OnDestroy", null);
		}
		internal static void DestroyComponent(Component c)
		{
			if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (c.m_bDestroyed) return;
			if (c is Behaviour) Deactivate((Behaviour)c);
			DestroyBehaviour(c);
			c.m_bDestroyed = true;
			if (c.m_kGameObject != null) c.m_kGameObject.m_ltComponents.Remove(c);
		}

		// ---- Instantiate: deep copy of the tree; references inside the tree point at the copies ----
		internal static Object Instantiate(Object original, bool bSetPose, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) { Object o = original.CloneObject(); o.name = original.name + "(Clone)"; return o; }
			int iAsset = s_iAssetMode; s_iAssetMode = 0;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject dst;
			try
			{
				dst = CloneTree(src, map, pairs);
				foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map);
			}
			finally { s_iAssetMode = iAsset; }
			dst.name = src.name + "(Clone)";
			Transform t = dst.m_kTransform;
			t.position = bSetPose ? pos : src.m_kTransform.position;
			t.rotation = bSetPose ? rot : src.m_kTransform.rotation;
			if (dst.activeInHierarchy) OnHierarchyActiveChanged(dst, true);
			return original is GameObject ? dst : map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject d = new GameObject(src.name);
			d.m_bActiveSelf = src.m_bActiveSelf; d.tag = src.tag; d.layer = src.layer; d.hideFlags = src.hideFlags;
			d.m_kTransform.CopyLocal(src.m_kTransform);
			map[src] = d; map[src.m_kTransform] = d.m_kTransform;
			foreach (Component c in src.m_ltComponents)
			{
				if (c is Transform || c.m_bDestroyed) continue;
				Component n = Create(c.GetType());
				n.m_kGameObject = d;
				if (c is Behaviour) ((Behaviour)n).m_bEnabled = ((Behaviour)c).m_bEnabled;
				d.m_ltComponents.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
				Register(n);
			}
			foreach (Transform ch in src.m_kTransform.m_ltChildren)
			{
				GameObject cd = CloneTree(ch.m_kGameObject, map, pairs);
				cd.m_kTransform.m_kParent = d.m_kTransform;
				d.m_kTransform.m_ltChildren.Add(cd.m_kTransform);
			}
			return d;
		}
		// Fields as Unity serializes them: public or [SerializeField], not [NonSerialized], not readonly, of a type Unity
		// serializes (no dictionaries, delegates, interfaces). The engine's own components copy every field not [NonSerialized].
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool bEngine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!bEngine && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType))) continue;
					yield return f;
				}
			}
		}
		static bool Serializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t);
		}
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}
		static readonly MethodInfo s_miClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object) { Object r; return map.TryGetValue((Object)v, out r) ? r : v; }
			Type t = v.GetType();
			if (t.IsValueType || v is string || depth > 4) return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object o in l) n.Add(CopyValue(o, map, depth + 1));
				return n;
			}
			if (t.IsSerializable && t.IsClass && !typeof(Delegate).IsAssignableFrom(t))
			{
				object n = s_miClone.Invoke(v, null);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}

		// ---- messages ----
		static readonly Dictionary<MethodInfo, ParameterInfo[]> s_dicParams = new Dictionary<MethodInfo, ParameterInfo[]>();
		internal static ParameterInfo[] Params(MethodInfo mi) { ParameterInfo[] a; if (!s_dicParams.TryGetValue(mi, out a)) s_dicParams[mi] = a = mi.GetParameters(); return a; }
		internal static MethodInfo FindMethod(Type type, string name, bool bWithArg)
		{
			MethodInfo[] a = Methods(type, name);
			MethodInfo m0 = null, m1 = null;
			foreach (MethodInfo mi in a) { int n = Params(mi).Length; if (n == 0 && m0 == null) m0 = mi; else if (n == 1 && m1 == null) m1 = mi; }
			return bWithArg ? (m1 ?? m0) : (m0 ?? m1);
		}
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!s_dicMethods.TryGetValue(type, out d)) s_dicMethods[type] = d = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] a;
			if (d.TryGetValue(name, out a)) return a;
			var lt = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && lt.Count == 0; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) lt.Add(mi);
			return d[name] = lt.ToArray();
		}
		internal static object Invoke(object target, MethodInfo mi, object arg)
		{
			ParameterInfo[] ps = Params(mi);
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg != null && pt.IsInstanceOfType(arg) ? arg : arg != null && pt.IsPrimitive && arg is IConvertible ? Convert.ChangeType(arg, pt) : pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		static void Call(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
		static object Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, arg != null);
			return mi == null || (arg == null && Params(mi).Length > 0) ? null : Invoke(mb, mi, arg);
		}
		internal static bool SendTo(GameObject go, string name, object arg)
		{
			bool b = false;
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_bDestroyed) continue;
				MethodInfo mi = FindMethod(c.GetType(), name, arg != null);
				if (mi == null) continue;
				b = true;
				Invoke(c, mi, arg);
			}
			return b;
		}
		static readonly string[] s_aLoop = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		static void SendLive(int iLoop)
		{
			foreach (MonoBehaviour mb in s_ltBehaviours.ToArray())
			{
				if (mb.m_bDestroyed) { s_ltBehaviours.Remove(mb); continue; }
				if (!mb.m_bLive || !mb.m_bStarted) continue;
				if (mb.m_aLoop == null)
				{
					mb.m_aLoop = new Action[s_aLoop.Length];
					for (int i = 0; i < s_aLoop.Length; i++)
					{
						MethodInfo mi = FindMethod(mb.GetType(), s_aLoop[i], false);
						if (mi == null || Params(mi).Length > 0) continue;
						MonoBehaviour m = mb;
						mb.m_aLoop[i] = mi.ReturnType == typeof(void) ? (Action)Delegate.CreateDelegate(typeof(Action), mb, mi) : () => Invoke(m, mi, null);
					}
				}
				Action a = mb.m_aLoop[iLoop];
				if (a != null) Call(a);
			}
		}
		static void SendAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in s_ltBehaviours.ToArray()) if (!mb.m_bDestroyed && mb.m_bAwoken) Send(mb, name, arg);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!mb.m_kGameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!"); return null; }
			var c = new Coroutine { m_kOwner = mb, m_kRoutine = routine, m_strMethod = method };
			c.m_stack.Push(routine);
			s_ltCoroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			while (!c.m_bDone)
			{
				if (c.m_stack.Count == 0) { c.m_bDone = true; break; }
				IEnumerator e = c.m_stack.Peek();
				bool bMore;
				try { bMore = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.m_bDone = true; break; }
				if (c.m_bDone) break;
				if (!bMore) { c.m_stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
				c.m_kWait = y;
				c.m_iWaitFrame = Time.frameCount;
				c.m_iWaitPhase = s_iPhase;
				if (y is WaitForSeconds) c.m_fWaitUntil = Time.time + ((WaitForSeconds)y).m_fSeconds;
				break;
			}
		}
		static void RunCoroutines(bool bEndOfFrame)
		{
			s_iPhase++;
			foreach (Coroutine c in s_ltCoroutines.ToArray())
			{
				if (c.m_bDone) continue;
				if (c.m_kOwner.m_bDestroyed) { c.m_bDone = true; continue; }
				object w = c.m_kWait;
				if (w is WaitForEndOfFrame != bEndOfFrame || c.m_iWaitPhase >= s_iPhase) continue;
				if (!bEndOfFrame && c.m_iWaitFrame >= Time.frameCount) continue;
				if (w is WaitForSeconds && Time.time < c.m_fWaitUntil) continue;
				if (w is Coroutine && !((Coroutine)w).m_bDone) continue;
				if (w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
				Step(c);
			}
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_ltCoroutines) if (c.m_kOwner == (object)mb && !c.m_bDone && match(c)) c.m_bDone = true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float t, float rate) { s_ltInvokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + t, rate = rate, frame = Time.frameCount }); }
		internal static void CancelInvoke(MonoBehaviour mb, string name) { foreach (InvokeEntry e in s_ltInvokes) if (e.mb == (object)mb && (name == null || e.name == name)) e.done = true; }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return s_ltInvokes.Exists(e => !e.done && e.mb == (object)mb && (name == null || e.name == name)); }
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_ltInvokes.ToArray())
			{
				if (e.done || e.time > Time.time || e.frame >= Time.frameCount) continue;
				if (e.mb.m_bDestroyed) { e.done = true; continue; }
				if (e.rate > 0) e.time += e.rate; else e.done = true;
				MethodInfo mi = FindMethod(e.mb.GetType(), e.name, false);
				if (mi == null || Params(mi).Length > 0) { Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called."); e.done = true; }
				else Invoke(e.mb, mi, null);
			}
		}

		// ---- scenes ----
		internal static AsyncOperation RequestLoad(string name, bool bAdditive)
		{
			if (name == null || !s_dicScenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered with the start."); return null; }
			var op = new AsyncOperation { m_strScene = name, m_bAdditive = bAdditive };
			s_ltLoads.Add(op);
			return op;
		}
		internal static string SceneName(int index) { return index >= 0 && index < s_ltSceneOrder.Count ? s_ltSceneOrder[index] : null; }
		static void RunLoads()
		{
			foreach (AsyncOperation op in s_ltLoads.ToArray())
			{
				if (!op.allowSceneActivation) { op.m_fProgress = 0.9f; continue; }
				s_ltLoads.Remove(op);
				if (!op.m_bAdditive)
					foreach (GameObject go in SceneObjects())
						if (go.m_kTransform.m_kParent == null && !go.m_bDontDestroy) DestroyGameObject(go);
				Application.SetLoaded(op.m_strScene, s_ltSceneOrder.IndexOf(op.m_strScene));
				if (!op.m_bAdditive) Time.LevelLoaded();
				s_iBuilding++;
				try { Call(s_dicScenes[op.m_strScene]); }
				finally { s_iBuilding--; }
				foreach (GameObject go in SceneObjects()) if (go.m_kTransform.m_kParent == null && go.activeInHierarchy) OnHierarchyActiveChanged(go, true);
				op.m_fProgress = 1f;
				op.m_bDone = true;
				SendAll("OnLevelWasLoaded", Application.loadedLevel);
			}
		}
	}
}
