// Plain stand-in of the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's object model in memory: each GameObject owns a component list that begins
	/// with its own Transform, a destroyed Object compares equal to null, and lifecycle work such
	/// as destroying, instantiating, activation, messages, coroutines and invokes is handed to
	/// Engine. Searches like Find, FindObjectsOfType and the tag lookups walk Engine's list of
	/// scene objects and skip anything not active in the hierarchy.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	public class Object
	{
		static int s_iNextId;
		[NonSerialized] internal bool m_bDestroyed;
		[NonSerialized] int m_iInstanceId = ++s_iNextId;
		[NonSerialized] string m_strName = "";
		[NonSerialized] public HideFlags hideFlags;

		public virtual string name { get { return m_strName; } set { m_strName = value; } }
		public int GetInstanceID() { return m_iInstanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o == null ? IsNull(this) : ReferenceEquals(this, o); }
		public override int GetHashCode() { return m_iInstanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_bDontDestroy = true;
		}

		internal virtual void DestroyNow() { m_bDestroyed = true; }
		internal virtual Object CloneObject() { Object o = (Object)MemberwiseClone(); o.m_iInstanceId = ++s_iNextId; o.m_bDestroyed = false; return o; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }

		public static Object FindObjectOfType(Type t) { Object[] a = FindObjectsOfType(t); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { Object[] a = FindObjectsOfType(typeof(T)); T[] r = new T[a.Length]; Array.Copy(a, r, a.Length); return r; }
		public static Object[] FindObjectsOfType(Type t)
		{
			var lt = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(go)) lt.Add(go);
				foreach (Component c in go.m_ltComponents) if (t.IsInstanceOfType(c)) lt.Add(c);
			}
			return lt.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_ltComponents = new List<Component>();
		[NonSerialized] internal Transform m_kTransform;
		[NonSerialized] internal bool m_bActiveSelf = true, m_bAsset, m_bDontDestroy;
		/// <summary>
		/// Any int is accepted here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		[NonSerialized] public int layer;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws a UnityException for a tag that
		/// is not defined in its tag manager.
		/// </summary>
		[NonSerialized] public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_bAsset = Engine.s_iAssetMode > 0;
			m_kTransform = new Transform();
			m_kTransform.m_kGameObject = this;
			m_ltComponents.Add(m_kTransform);
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_kTransform; } }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy { get { return !m_bAsset && !m_bDestroyed && m_bActiveSelf && (m_kTransform.m_kParent == null || m_kTransform.m_kParent.m_kGameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = value;
			if (bWas != activeInHierarchy) Engine.OnHierarchyActiveChanged(this, !bWas);
		}

		public Component AddComponent(Type t) { return Engine.AddComponent(this, t); }
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
		public Component GetComponent(Type t) { foreach (Component c in m_ltComponents) if (!c.m_bDestroyed && t.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { var lt = new List<Component>(); Collect(t, lt, false, false); return lt.ToArray(); }
		public T[] GetComponents<T>() { var lt = new List<T>(); foreach (Component c in GetComponents(typeof(T))) lt.Add((T)(object)c); return lt.ToArray(); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { var lt = new List<Component>(); Collect(t, lt, true, includeInactive, true); return lt.Count > 0 ? lt[0] : null; }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { var lt = new List<Component>(); Collect(t, lt, true, includeInactive); return lt.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var lt = new List<T>(); foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) lt.Add((T)(object)c); return lt.ToArray(); }
		public Component GetComponentInParent(Type t) { for (Transform p = m_kTransform; p != null; p = p.m_kParent) { Component c = p.m_kGameObject.GetComponent(t); if (c != null) return c; } return null; }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		internal void Collect(Type t, List<Component> lt, bool bChildren, bool bInactive, bool bFirst = false)
		{
			if (bChildren && !bInactive && !activeInHierarchy) return;
			foreach (Component c in m_ltComponents) if (!c.m_bDestroyed && t.IsInstanceOfType(c)) { lt.Add(c); if (bFirst) return; }
			if (!bChildren) return;
			foreach (Transform ch in m_kTransform.m_ltChildren.ToArray()) { ch.m_kGameObject.Collect(t, lt, true, bInactive, bFirst); if (bFirst && lt.Count > 0) return; }
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string m, object p)
		{
			if (!activeInHierarchy) return false;
			bool b = Engine.SendTo(this, m, p);
			foreach (Transform ch in m_kTransform.m_ltChildren.ToArray()) b |= ch.m_kGameObject.Broadcast(m, p);
			return b;
		}

		// Unity 4 shortcuts.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				bool bRoot = name.StartsWith("/");
				string p = name.TrimStart('/'); int i = p.IndexOf('/');
				if (i < 0) return Find(p);
				foreach (GameObject go in Engine.SceneObjects())
					if ((!bRoot || go.m_kTransform.m_kParent == null) && go.name == p.Substring(0, i) && go.activeInHierarchy)
					{ Transform t = go.m_kTransform.Find(p.Substring(i + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		/// <summary>
		/// A tag that no object carries just gives an empty array here (and FindWithTag gives
		/// null), while Unity throws a UnityException if the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var lt = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects()) if (go.tag == tag && go.activeInHierarchy) lt.Add(go);
			return lt.ToArray();
		}

		internal override void DestroyNow() { Engine.DestroyGameObject(this); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_kGameObject;
		public GameObject gameObject { get { return m_kGameObject; } }
		public Transform transform { get { return m_kGameObject == null ? null : m_kGameObject.m_kTransform; } }
		public override string name { get { return m_kGameObject == null ? base.name : m_kGameObject.name; } set { if (m_kGameObject != null) m_kGameObject.name = value; else base.name = value; } }
		public string tag { get { return m_kGameObject.tag; } set { m_kGameObject.tag = value; } }
		public Component GetComponent(Type t) { return m_kGameObject.GetComponent(t); }
		public T GetComponent<T>() { return m_kGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_kGameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return m_kGameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return m_kGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_kGameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_kGameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_kGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_kGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_kGameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_kGameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_kGameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_kGameObject.BroadcastMessage(methodName, parameter, options); }
		// Unity 4 shortcuts.
		public Collider collider { get { return m_kGameObject.collider; } }
		public Renderer renderer { get { return m_kGameObject.renderer; } }
		public Animation animation { get { return m_kGameObject.animation; } }
		public Camera camera { get { return m_kGameObject.camera; } }

		internal override void DestroyNow() { Engine.DestroyComponent(this); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_bEnabled = true, m_bAwoken, m_bLive, m_bStarted, m_bStartQueued;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (m_kGameObject == null || !m_kGameObject.activeInHierarchy) return;
				if (value) Engine.Activate(this); else Engine.Deactivate(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal Action[] m_aLoop;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = Engine.FindMethod(GetType(), methodName, value != null);
			if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = Engine.Invoke(this, mi, value);
			return r is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)r, methodName) : null;
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_kRoutine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_strMethod == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_kParent;
		[NonSerialized] internal readonly List<Transform> m_ltChildren = new List<Transform>();
		Vector3 m_vLocalPosition;
		Quaternion m_qLocalRotation = Quaternion.identity;
		Vector3 m_vLocalScale = Vector3.one;

		internal void CopyLocal(Transform s) { m_vLocalPosition = s.m_vLocalPosition; m_qLocalRotation = s.m_qLocalRotation; m_vLocalScale = s.m_vLocalScale; }

		public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
		public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value.normalized; } }
		public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_qLocalRotation.eulerAngles; } set { m_qLocalRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_kParent == null ? m_vLocalPosition : m_kParent.TransformPoint(m_vLocalPosition); }
			set { m_vLocalPosition = m_kParent == null ? value : m_kParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_kParent == null ? m_qLocalRotation : m_kParent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = (m_kParent == null ? value : Quaternion.Inverse(m_kParent.rotation) * value).normalized; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_kParent == null ? m_vLocalScale : Vector3.Scale(m_kParent.lossyScale, m_vLocalScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_vLocalPosition + m_qLocalRotation * Vector3.Scale(m_vLocalScale, p);
			return m_kParent == null ? v : m_kParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(m_qLocalRotation) * ((m_kParent == null ? p : m_kParent.InverseTransformPoint(p)) - m_vLocalPosition);
			return new Vector3(Div(v.x, m_vLocalScale.x), Div(v.y, m_vLocalScale.y), Div(v.z, m_vLocalScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }

		public Transform parent { get { return m_kParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_kParent) return;
			Vector3 vPos = position, vScale = lossyScale; Quaternion qRot = rotation;
			bool bWas = m_kGameObject.activeInHierarchy;
			if (m_kParent != null) m_kParent.m_ltChildren.Remove(this);
			m_kParent = p;
			if (p != null) p.m_ltChildren.Add(this);
			if (worldPositionStays)
			{
				position = vPos; rotation = qRot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_vLocalScale = new Vector3(Div(vScale.x, ps.x), Div(vScale.y, ps.y), Div(vScale.z, ps.z));
			}
			if (bWas != m_kGameObject.activeInHierarchy) Engine.OnHierarchyActiveChanged(m_kGameObject, !bWas);
		}
		public Transform root { get { Transform t = this; while (t.m_kParent != null) t = t.m_kParent; return t; } }
		public int childCount { get { return m_ltChildren.Count; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here, while Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return m_ltChildren[index]; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string seg in name.Split('/'))
			{
				if (seg.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.m_ltChildren) if (c.m_kGameObject.name == seg) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return m_ltChildren.ToArray().GetEnumerator(); }
	}

	public class YieldInstruction { }
	public class CustomYieldInstruction : IEnumerator
	{
		/// <summary>
		/// keepWaiting is virtual and false by default here, so a subclass that does not override
		/// it finishes at once; in Unity it is abstract and must be overridden.
		/// </summary>
		public virtual bool keepWaiting { get { return false; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float m_fSeconds; public WaitForSeconds(float seconds) { m_fSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_kOwner;
		internal IEnumerator m_kRoutine;
		internal string m_strMethod;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_kWait;
		internal float m_fWaitUntil;
		internal int m_iWaitFrame, m_iWaitPhase;
		internal bool m_bDone;
	}

	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
