// Plain stand-in of the Unity engine: Animator, legacy Animation, clips and their events; NavMeshAgent in a straight line.
// A state lasts its clip's length (from the controller, by state name; 1 s when none) divided by speed, so the game sees it end.
// The controller assets (states, transitions) are not here; their transitions are taken as: a bool "Is<State>" turned on,
// or a trigger "<State>", enters <State> from its start. Play of the current state restarts it once a non-looping clip has ended.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2, BasedOnRenderers = 1 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float floatParameter, time;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.DontRequireReceiver;
		public AnimationState animationState { get; internal set; }
		public AnimatorStateInfo animatorStateInfo { get; internal set; }
		public bool isFiredByAnimator { get; internal set; }
		public bool isFiredByLegacy { get { return !isFiredByAnimator; } }

		// Sent to the components of the object as SendMessage, the argument chosen by the receiver's parameter type.
		internal void Fire(GameObject go)
		{
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_bDestroyed) continue;
				MethodInfo mi = Engine.FindMethod(c.GetType(), functionName, true);
				if (mi == null) continue;
				ParameterInfo[] ps = mi.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					arg = t == typeof(AnimationEvent) ? this : t == typeof(string) ? stringParameter : t == typeof(int) ? intParameter : t == typeof(float) ? floatParameter : t.IsEnum ? Enum.ToObject(t, intParameter) : (object)objectReferenceParameter;
				}
				Engine.Invoke(c, mi, arg);
			}
		}
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_ltEvents = new List<AnimationEvent>();
		public float length = 1f, frameRate = 30f;
		public WrapMode wrapMode;
		public bool legacy;
		public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
		public AnimationEvent[] events { get { return m_ltEvents.ToArray(); } set { m_ltEvents.Clear(); if (value != null) m_ltEvents.AddRange(value); } }
		public void AddEvent(AnimationEvent e) { m_ltEvents.Add(e); }
		// Fires the events whose time lies in (from, to] seconds of this clip (looping clips repeat them each cycle).
		internal void FireEvents(GameObject go, float from, float to, bool bInclusiveStart, Action<AnimationEvent> prepare)
		{
			if (m_ltEvents.Count == 0 || to < from) return;
			foreach (AnimationEvent e in m_ltEvents.ToArray())
			{
				if (isLooping && length > 0)
				{
					for (float k = (float)Math.Floor(from / length); k * length + e.time <= to; k++)
					{
						float t = k * length + e.time;
						if (t > from || (bInclusiveStart && t == from)) { prepare(e); e.Fire(go); }
					}
				}
				else if (e.time > from && e.time <= to || (bInclusiveStart && e.time == from)) { prepare(e); e.Fire(go); }
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] clips = new AnimationClip[0];
		public virtual AnimationClip[] animationClips { get { return clips; } }
		// The controller asset is not here: a state plays the clip named like it, or named "<prefix>_<state>".
		internal static string Match(IEnumerable<string> names, string state)
		{
			string r = null;
			foreach (string n in names) if (n == state) return n; else if (r == null && n != null && n.EndsWith("_" + state)) r = n;
			return r;
		}
		internal virtual AnimationClip GetClip(string state)
		{
			var lt = new List<string>(); foreach (AnimationClip c in animationClips) if (c != null) lt.Add(c.name);
			string n = Match(lt, state);
			foreach (AnimationClip c in animationClips) if (c != null && c.name == n) return c;
			return null;
		}
	}
	public sealed class AnimationClipPair { public AnimationClip originalClip, overrideClip; }
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_dicOverrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimationClip this[string name]
		{
			get { AnimationClip c; return m_dicOverrides.TryGetValue(name, out c) ? c : runtimeAnimatorController != null ? Find(runtimeAnimatorController.animationClips, name) : null; }
			set { m_dicOverrides[name] = value; }
		}
		public AnimationClip this[AnimationClip clip] { get { return this[clip.name]; } set { this[clip.name] = value; } }
		public override AnimationClip[] animationClips
		{
			get
			{
				var lt = new List<AnimationClip>();
				if (runtimeAnimatorController != null) foreach (AnimationClip c in runtimeAnimatorController.animationClips) lt.Add(this[c.name] ?? c);
				foreach (var kv in m_dicOverrides) if (kv.Value != null && !lt.Contains(kv.Value)) lt.Add(kv.Value);
				return lt.ToArray();
			}
		}
		public AnimationClipPair[] clips
		{
			get
			{
				var lt = new List<AnimationClipPair>();
				if (runtimeAnimatorController != null) foreach (AnimationClip c in runtimeAnimatorController.animationClips) lt.Add(new AnimationClipPair { originalClip = c, overrideClip = this[c.name] });
				return lt.ToArray();
			}
			set { if (value != null) foreach (AnimationClipPair p in value) if (p.originalClip != null) m_dicOverrides[p.originalClip.name] = p.overrideClip; }
		}
		static AnimationClip Find(AnimationClip[] a, string name) { foreach (AnimationClip c in a) if (c != null && c.name == name) return c; return null; }
		internal override AnimationClip GetClip(string state)
		{
			var lt = new List<string>(m_dicOverrides.Keys);
			if (runtimeAnimatorController != null) foreach (AnimationClip c in runtimeAnimatorController.animationClips) if (c != null) lt.Add(c.name);
			string n = Match(lt, state);
			return n == null ? null : this[n];
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_strName;
		public int fullPathHash, shortNameHash, tagHash;
		public float normalizedTime, length, speed, speedMultiplier;
		public bool loop;
		public int nameHash { get { return fullPathHash; } }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return m_strName != null && (h == fullPathHash || h == shortNameHash); }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash; }
	}
	public struct AnimatorClipInfo { public AnimationClip clip; public float weight; }

	public class Animator : Behaviour, ITick
	{
		class Layer { public string strState; public float fNormalized; public bool bFresh; public float fWeight = 1f; }
		static readonly Dictionary<int, string> s_dicHashNames = new Dictionary<int, string>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public bool applyRootMotion, logWarnings = true, fireEvents = true;
		public AnimatorCullingMode cullingMode;
		public AnimatorUpdateMode updateMode;
		public Avatar avatar;
		[NonSerialized] Dictionary<string, object> m_dicParams = new Dictionary<string, object>();
		[NonSerialized] Dictionary<int, Layer> m_dicLayers = new Dictionary<int, Layer>();

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
			int h = (int)~crc;
			lock (s_dicHashNames) s_dicHashNames[h] = name;
			return h;
		}
		Layer GetLayer(int i) { Layer l; if (!m_dicLayers.TryGetValue(i < 0 ? 0 : i, out l)) m_dicLayers[i < 0 ? 0 : i] = l = new Layer(); return l; }
		AnimationClip Clip(string state)
		{
			if (state == null || runtimeAnimatorController == null) return null;
			string s = state.Substring(state.LastIndexOf('.') + 1);
			return runtimeAnimatorController.GetClip(s);
		}
		float Length(Layer l) { AnimationClip c = Clip(l.strState); return c != null && c.length > 0 ? c.length : 1f; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Layer l = GetLayer(layer);
			if (normalizedTime == float.NegativeInfinity && l.strState == stateName && (l.fNormalized < 1f || GetCurrentAnimatorStateInfo(layer).loop)) return;
			l.strState = stateName; l.fNormalized = normalizedTime == float.NegativeInfinity ? 0f : normalizedTime; l.bFresh = true;
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { string n; if (s_dicHashNames.TryGetValue(stateNameHash, out n)) Play(n, layer, normalizedTime); }
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateName, layer, normalizedTime == float.NegativeInfinity && GetLayer(layer).strState != stateName ? 0f : normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { string n; if (s_dicHashNames.TryGetValue(stateNameHash, out n)) CrossFade(n, transitionDuration, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) { CrossFade(stateName, transitionDuration, layer, 0f); }
		public void ForceStateNormalizedTime(float normalizedTime) { GetLayer(0).fNormalized = normalizedTime; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			string s = l.strState;
			float len = Length(l);
			return new AnimatorStateInfo
			{
				m_strName = s, fullPathHash = s == null ? 0 : StringToHash(s.Contains(".") ? s : "Base Layer." + s), shortNameHash = s == null ? 0 : StringToHash(s.Substring(s.LastIndexOf('.') + 1)),
				normalizedTime = l.fNormalized, length = speed > 0 ? len / speed : len, speed = 1f, speedMultiplier = speed, loop = Clip(s) != null && Clip(s).isLooping
			};
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { AnimationClip c = Clip(GetLayer(layerIndex).strState); return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c, weight = 1f } }; }
		public bool IsInTransition(int layerIndex) { return false; }
		public int layerCount { get { return Math.Max(1, m_dicLayers.Count); } }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
		public float GetLayerWeight(int layerIndex) { return GetLayer(layerIndex).fWeight; }
		public void SetLayerWeight(int layerIndex, float weight) { GetLayer(layerIndex).fWeight = weight; }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
		public void Rebind() { m_dicLayers.Clear(); }

		T Param<T>(string n) { object v; return m_dicParams.TryGetValue(n, out v) && v is T ? (T)v : default(T); }
		static string Name(int h) { string n; return s_dicHashNames.TryGetValue(h, out n) ? n : h.ToString(); }
		public void SetBool(string n, bool v)
		{
			bool bWas = GetBool(n);
			m_dicParams[n] = v;
			if (v && !bWas && n.Length > 2 && n.StartsWith("Is") && char.IsUpper(n[2])) Play(n.Substring(2), 0, 0f);
		}
		public void SetBool(int id, bool v) { SetBool(Name(id), v); }
		public bool GetBool(string n) { return Param<bool>(n); }
		public bool GetBool(int id) { return GetBool(Name(id)); }
		public void SetFloat(string n, float v) { m_dicParams[n] = v; }
		public void SetFloat(int id, float v) { SetFloat(Name(id), v); }
		public void SetFloat(string n, float v, float dampTime, float deltaTime) { SetFloat(n, v); }
		public float GetFloat(string n) { return Param<float>(n); }
		public float GetFloat(int id) { return GetFloat(Name(id)); }
		public void SetInteger(string n, int v) { m_dicParams[n] = v; }
		public void SetInteger(int id, int v) { SetInteger(Name(id), v); }
		public int GetInteger(string n) { return Param<int>(n); }
		public int GetInteger(int id) { return GetInteger(Name(id)); }
		public void SetTrigger(string n) { Play(n, 0, 0f); }
		public void SetTrigger(int id) { SetTrigger(Name(id)); }
		public void ResetTrigger(string n) { m_dicParams.Remove(n); }
		public void ResetTrigger(int id) { ResetTrigger(Name(id)); }

		public void Update(float deltaTime) { Advance(deltaTime); }
		void ITick.Tick(float dt) { Advance(dt); }
		void Advance(float dt)
		{
			foreach (Layer l in new List<Layer>(m_dicLayers.Values))
			{
				if (l.strState == null) continue;
				float len = Length(l), from = l.fNormalized, to = from + dt * speed / len;
				bool bFresh = l.bFresh; l.bFresh = false;
				l.fNormalized = to;
				AnimationClip c = Clip(l.strState);
				if (fireEvents && c != null)
				{
					AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
					c.FireEvents(gameObject, from * len, to * len, bFresh, e => { e.isFiredByAnimator = true; e.animatorStateInfo = info; });
				}
			}
		}
	}
	public class Avatar : Object { public bool isValid { get { return true; } } public bool isHuman { get { return false; } } }

	public sealed class AnimationState
	{
		internal Animation m_kOwner;
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time, speed = 1f, weight;
		public WrapMode wrapMode;
		public int layer;
		public AnimationBlendMode blendMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0 ? speed / length : 0f; } set { speed = value * length; } }
	}

	// Legacy animation: a playing state advances its time; a clip that does not loop stops at its end.
	public class Animation : Behaviour, ITick, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		public AnimatorCullingMode cullingType;
		[NonSerialized] List<AnimationState> m_ltStates;
		[NonSerialized] bool m_bAutoDone;

		List<AnimationState> States
		{
			get
			{
				if (m_ltStates == null) { m_ltStates = new List<AnimationState>(); if (clip != null) AddClip(clip, clip.name); }
				return m_ltStates;
			}
		}
		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
		public void AddClip(AnimationClip c, string newName) { if (this[newName] == null) States.Add(new AnimationState { m_kOwner = this, clip = c, name = newName, wrapMode = c != null && c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode }); }
		public void AddClip(AnimationClip c, string newName, int firstFrame, int lastFrame, bool addLoopFrame = false) { AddClip(c, newName); }
		public void RemoveClip(string name) { States.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip c) { States.RemoveAll(s => s.clip == c); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public int GetClipCount() { return States.Count; }
		public bool isPlaying { get { return States.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState st = this[name];
			if (st == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in States) if (s != st) { s.enabled = false; s.time = 0; }
			if (!st.enabled) st.time = 0;
			st.enabled = true; st.weight = 1f;
			return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); }
		public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); return this[name]; }
		public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { return PlayQueued(name, queue, mode); }
		public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f) { AnimationState s = this[name]; if (s != null) { s.enabled = true; s.weight = targetWeight; } }
		public void Stop() { foreach (AnimationState s in States) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in States) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
		void ITick.Tick(float dt)
		{
			if (!m_bAutoDone) { m_bAutoDone = true; if (playAutomatically && clip != null && !isPlaying) Play(); }
			foreach (AnimationState s in States.ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time, to = from + dt * s.speed;
				s.time = to;
				if (s.clip != null) s.clip.FireEvents(gameObject, from, to, from == 0, e => { e.isFiredByAnimator = false; e.animationState = s; });
				if (s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong && s.wrapMode != WrapMode.ClampForever && s.time >= s.length) { s.enabled = false; s.time = 0; }
			}
		}
	}

	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
	public struct NavMeshHit { public Vector3 position, normal; public float distance; public int mask; public bool hit; }
	public sealed class NavMeshPath
	{
		internal Vector3[] m_aCorners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
		public Vector3[] corners { get { return (Vector3[])m_aCorners.Clone(); } }
		public void ClearCorners() { m_aCorners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
		public int GetCornersNonAlloc(Vector3[] results) { int n = Math.Min(results.Length, m_aCorners.Length); Array.Copy(m_aCorners, results, n); return n; }
	}
	// The whole plane is walkable: paths are straight lines.
	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, hit = true, mask = areaMask }; return true; }
		public static bool CalculatePath(Vector3 source, Vector3 target, int areaMask, NavMeshPath path) { path.m_aCorners = new[] { source, target }; path.status = NavMeshPathStatus.PathComplete; return true; }
		public static bool Raycast(Vector3 source, Vector3 target, out NavMeshHit hit, int areaMask) { hit = new NavMeshHit { position = target, normal = Vector3.up, distance = Vector3.Distance(source, target) }; return false; }
		public static int GetAreaFromName(string areaName) { return 0; }
	}
	public class NavMeshAgent : Behaviour, ITick
	{
		public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
		public bool autoBraking = true, autoRepath = true, autoTraverseOffMeshLink = true, updatePosition = true, updateRotation = true;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public int avoidancePriority = 50, areaMask = -1;
		[NonSerialized] NavMeshPath m_kPath = new NavMeshPath();
		[NonSerialized] Vector3 m_vVelocity;
		[NonSerialized] int m_iCorner;
		[NonSerialized] bool m_bStopped;
		public int walkableMask { get { return areaMask; } set { areaMask = value; } }
		public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
		public bool pathPending { get { return false; } }
		public bool hasPath { get { return m_kPath.status != NavMeshPathStatus.PathInvalid && m_iCorner < m_kPath.m_aCorners.Length; } }
		public NavMeshPathStatus pathStatus { get { return m_kPath.status; } }
		public bool isStopped { get { return m_bStopped; } set { m_bStopped = value; } }
		public Vector3 destination { get { return m_kPath.m_aCorners.Length > 0 ? m_kPath.m_aCorners[m_kPath.m_aCorners.Length - 1] : transform.position; } set { SetDestination(value); } }
		public Vector3 velocity { get { return m_vVelocity; } set { m_vVelocity = value; } }
		public Vector3 desiredVelocity { get { return hasPath && !m_bStopped ? (steeringTarget - transform.position).normalized * speed : Vector3.zero; } }
		public Vector3 steeringTarget { get { return hasPath ? m_kPath.m_aCorners[m_iCorner] : transform.position; } }
		public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
		public float remainingDistance
		{
			get
			{
				if (!hasPath) return 0f;
				float d = Vector3.Distance(transform.position, m_kPath.m_aCorners[m_iCorner]);
				for (int i = m_iCorner + 1; i < m_kPath.m_aCorners.Length; i++) d += Vector3.Distance(m_kPath.m_aCorners[i - 1], m_kPath.m_aCorners[i]);
				return d;
			}
		}
		public NavMeshPath path { get { return m_kPath; } set { SetPath(value); } }
		public bool SetDestination(Vector3 target) { var p = new NavMeshPath(); CalculatePath(target, p); return SetPath(p); }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) { return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, p); }
		public bool SetPath(NavMeshPath p) { m_kPath = new NavMeshPath { m_aCorners = p.m_aCorners, status = p.status }; m_iCorner = p.m_aCorners.Length > 1 ? 1 : 0; return p.status != NavMeshPathStatus.PathInvalid; }
		public void ResetPath() { m_kPath = new NavMeshPath(); m_vVelocity = Vector3.zero; }
		public void Stop() { m_bStopped = true; m_vVelocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { Stop(); }
		public void Resume() { m_bStopped = false; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }
		public void Move(Vector3 offset) { transform.position += offset; }
		void ITick.Tick(float dt)
		{
			if (!hasPath || m_bStopped) { m_vVelocity = Vector3.zero; return; }
			Vector3 pos = transform.position, target = m_kPath.m_aCorners[m_iCorner];
			bool bLast = m_iCorner == m_kPath.m_aCorners.Length - 1;
			float step = speed * dt, dist = Vector3.Distance(pos, target);
			if (bLast && dist <= Math.Max(stoppingDistance, 1e-4f)) { m_vVelocity = Vector3.zero; m_iCorner++; return; }
			Vector3 next = Vector3.MoveTowards(pos, target, bLast ? Math.Min(step, Math.Max(0f, dist - stoppingDistance)) : step);
			m_vVelocity = dt > 0 ? (next - pos) / dt : Vector3.zero;
			if (updatePosition) transform.position = next;
			Vector3 flat = new Vector3(next.x - pos.x, 0, next.z - pos.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
			if (Vector3.Distance(next, target) <= (bLast ? stoppingDistance + 1e-4f : 1e-4f)) { m_iCorner++; if (m_iCorner >= m_kPath.m_aCorners.Length) m_vVelocity = Vector3.zero; }
		}
	}
	public class NavMeshObstacle : Behaviour
	{
		public bool carving;
		public float radius = 0.5f, height = 2f;
		public Vector3 center, size = Vector3.one, velocity;
	}
}
