// Plain stand-in of the Unity engine: Animator, legacy Animation, clips and their events; NavMeshAgent in a straight line.
// A state lasts its clip's length (from the controller, by state name; 1 s when none) divided by speed, so the game sees it end.
// The controller assets (states, transitions) are not here; their transitions are taken as: a bool "Is<State>" turned on,
// a bool "b<State>" turned on where the controller has that state, or a trigger "<State>", enters <State> from its start. Play of the current state restarts it once a non-looping clip has ended.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float floatParameter, time;
		public int intParameter;

		// Sent to the components of the object as SendMessage, the argument chosen by the receiver's parameter type.
		internal void Fire(GameObject go)
		{
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_bDestroyed) continue;
				MethodInfo mi = Engine.FindMethod(c.GetType(), functionName, true);
				// A component without a matching method is skipped silently. Unity logs an error
				// when an animation event finds no receiver.
				if (mi == null) continue;
				ParameterInfo[] ps = Engine.Params(mi);
				object arg = null;
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					arg = t == typeof(AnimationEvent) ? this : t == typeof(string) ? stringParameter : t == typeof(float) ? floatParameter : t.IsEnum ? (Enum.IsDefined(t, stringParameter) ? Enum.Parse(t, stringParameter) : Enum.ToObject(t, intParameter)) : (object)intParameter;
				}
				Engine.Invoke(c, mi, arg);
			}
		}
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_ltEvents = new List<AnimationEvent>();
		public float length = 1f;
		public WrapMode wrapMode;
		internal bool bLoop { get { return wrapMode == WrapMode.Loop; } }
		public AnimationEvent[] events { get { return m_ltEvents.ToArray(); } set { m_ltEvents.Clear(); if (value != null) m_ltEvents.AddRange(value); } }
		public void AddEvent(AnimationEvent e) { m_ltEvents.Add(e); }
		// Fires the events whose time lies in (from, to] seconds of this clip (looping clips repeat them each cycle).
		internal void FireEvents(GameObject go, float from, float to, bool bInclusiveStart)
		{
			if (m_ltEvents.Count == 0 || to < from) return;
			foreach (AnimationEvent e in m_ltEvents.ToArray())
			{
				if (bLoop && length > 0)
				{
					for (float k = (float)Math.Floor(from / length); k * length + e.time <= to; k++)
					{
						float t = k * length + e.time;
						if (t > from || (bInclusiveStart && t == from)) e.Fire(go);
					}
				}
				else if (e.time > from && e.time <= to || (bInclusiveStart && e.time == from)) e.Fire(go);
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] clips = new AnimationClip[0];
		internal virtual AnimationClip[] animationClips { get { return clips; } }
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
			return Find(animationClips, Match(lt, state));
		}
		internal static AnimationClip Find(AnimationClip[] a, string name) { foreach (AnimationClip c in a) if (c != null && c.name == name) return c; return null; }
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
		internal override AnimationClip[] animationClips
		{
			get
			{
				var lt = new List<AnimationClip>();
				if (runtimeAnimatorController != null) foreach (AnimationClip c in runtimeAnimatorController.animationClips) lt.Add(this[c.name] ?? c);
				foreach (var kv in m_dicOverrides) if (kv.Value != null && !lt.Contains(kv.Value)) lt.Add(kv.Value);
				return lt.ToArray();
			}
		}
		public new AnimationClipPair[] clips
		{
			get
			{
				var lt = new List<AnimationClipPair>();
				if (runtimeAnimatorController != null) foreach (AnimationClip c in runtimeAnimatorController.animationClips) lt.Add(new AnimationClipPair { originalClip = c, overrideClip = this[c.name] });
				return lt.ToArray();
			}
		}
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
		internal int m_iFullPathHash, m_iShortNameHash;
		public float normalizedTime, length;
		public bool loop;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return m_strName != null && (h == m_iFullPathHash || h == m_iShortNameHash); }
	}

	public class Animator : Behaviour, ITick
	{
		class Layer { public string strState; public float fNormalized; public bool bFresh; }
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		[NonSerialized] Dictionary<string, object> m_dicParams = new Dictionary<string, object>();
		[NonSerialized] Dictionary<int, Layer> m_dicLayers = new Dictionary<int, Layer>();

		internal static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
			return (int)~crc;
		}
		Layer GetLayer(int i) { Layer l; if (!m_dicLayers.TryGetValue(i < 0 ? 0 : i, out l)) m_dicLayers[i < 0 ? 0 : i] = l = new Layer(); return l; }
		AnimationClip Clip(string state) { return state == null || runtimeAnimatorController == null ? null : runtimeAnimatorController.GetClip(state.Substring(state.LastIndexOf('.') + 1)); }
		float Length(Layer l) { AnimationClip c = Clip(l.strState); return c != null && c.length > 0 ? c.length : 1f; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Layer l = GetLayer(layer);
			if (normalizedTime == float.NegativeInfinity && l.strState == stateName && (l.fNormalized < 1f || GetCurrentAnimatorStateInfo(layer).loop)) return;
			l.strState = stateName; l.fNormalized = normalizedTime == float.NegativeInfinity ? 0f : normalizedTime; l.bFresh = true;
		}
		public void ForceStateNormalizedTime(float normalizedTime) { GetLayer(0).fNormalized = normalizedTime; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			string s = l.strState;
			float len = Length(l);
			AnimationClip c = Clip(s);
			return new AnimatorStateInfo
			{
				m_strName = s, m_iFullPathHash = s == null ? 0 : StringToHash(s.Contains(".") ? s : "Base Layer." + s), m_iShortNameHash = s == null ? 0 : StringToHash(s.Substring(s.LastIndexOf('.') + 1)),
				normalizedTime = l.fNormalized, length = speed > 0 ? len / speed : len, loop = c != null && c.bLoop
			};
		}
		public void SetBool(string n, bool v)
		{
			bool bWas = GetBool(n);
			m_dicParams[n] = v;
			if (v && !bWas && n.Length > 2 && n.StartsWith("Is") && char.IsUpper(n[2])) Play(n.Substring(2), 0, 0f);
			else if (v && !bWas && n.Length > 1 && n[0] == 'b' && char.IsUpper(n[1]) && Clip(n.Substring(1)) != null) Play(n.Substring(1), 0, 0f);
		}
		public bool GetBool(string n) { object v; return m_dicParams.TryGetValue(n, out v) && (bool)v; }
		public void SetTrigger(string n) { Play(n, 0, 0f); }
		/// <summary>
		/// Clears every layer, so no state plays until the next Play, SetBool or SetTrigger.
		/// Unity's Rebind returns the Animator to its default state.
		/// </summary>
		public void Rebind() { m_dicParams.Clear(); m_dicLayers.Clear(); }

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
				if (c != null) c.FireEvents(gameObject, from * len, to * len, bFresh);
			}
		}
	}

	// Legacy animation: a playing clip advances its time and fires its events; one that does not loop stops at its end.
	public class Animation : Behaviour, ITick
	{
		public AnimationClip clip;
		[NonSerialized] AnimationClip m_kPlaying;
		[NonSerialized] float m_fTime;
		public bool isPlaying { get { return m_kPlaying != null; } }
		public bool Play() { if (clip == null) return false; m_kPlaying = clip; m_fTime = 0f; return true; }
		/// <summary>
		/// Only the component's single default clip can be played by name. Unity's Animation can
		/// play any clip added to the component.
		/// </summary>
		public bool Play(string name)
		{
			if (clip == null || clip.name != name) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			return Play();
		}
		public void Stop() { m_kPlaying = null; m_fTime = 0f; }
		void ITick.Tick(float dt)
		{
			AnimationClip c = m_kPlaying;
			if (c == null) return;
			float from = m_fTime;
			m_fTime += dt;
			c.FireEvents(gameObject, from, m_fTime, from == 0);
			if (!c.bLoop && m_fTime >= c.length && m_kPlaying == c) Stop();
		}
	}

	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public struct NavMeshHit { public Vector3 position; }
	public sealed class NavMeshPath
	{
		internal Vector3[] m_aCorners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
		public Vector3[] corners { get { return (Vector3[])m_aCorners.Clone(); } }
	}
	// The whole plane is walkable: paths are straight lines.
	public static class NavMesh
	{
		/// <summary>
		/// Ignores maxDistance and areaMask and always succeeds at the source point. Unity returns
		/// false when no NavMesh lies within maxDistance.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = new NavMeshHit { position = sourcePosition }; return true; }
		internal static bool CalculatePath(Vector3 source, Vector3 target, NavMeshPath path) { path.m_aCorners = new[] { source, target }; path.status = NavMeshPathStatus.PathComplete; return true; }
	}
	// SetDestination walks the straight path at speed each frame (turning towards it); Stop holds it, Resume goes on.
	public class NavMeshAgent : Behaviour, ITick
	{
		public float speed = 3.5f, acceleration = 8f, radius = 0.5f;
		[NonSerialized] Vector3[] m_aCorners = new Vector3[0];
		[NonSerialized] Vector3 m_vVelocity;
		[NonSerialized] int m_iCorner;
		[NonSerialized] bool m_bStopped;
		bool hasPath { get { return m_iCorner < m_aCorners.Length; } }
		public Vector3 destination { get { return m_aCorners.Length > 0 ? m_aCorners[m_aCorners.Length - 1] : transform.position; } set { SetDestination(value); } }
		public Vector3 velocity { get { return m_vVelocity; } set { m_vVelocity = value; } }
		public float remainingDistance
		{
			get
			{
				if (!hasPath) return 0f;
				float d = Vector3.Distance(transform.position, m_aCorners[m_iCorner]);
				for (int i = m_iCorner + 1; i < m_aCorners.Length; i++) d += Vector3.Distance(m_aCorners[i - 1], m_aCorners[i]);
				return d;
			}
		}
		public bool SetDestination(Vector3 target)
		{
			// Always returns true, and m_iCorner 1 skips the start corner so the agent heads for
			// the target. Unity's agent can fail to find a path.
			var p = new NavMeshPath(); CalculatePath(target, p);
			m_aCorners = p.m_aCorners; m_iCorner = 1;
			return true;
		}
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) { return NavMesh.CalculatePath(transform.position, targetPosition, p); }
		public void Stop() { m_bStopped = true; m_vVelocity = Vector3.zero; }
		public void Resume() { m_bStopped = false; }
		void ITick.Tick(float dt)
		{
			if (!hasPath || m_bStopped) { m_vVelocity = Vector3.zero; return; }
			Vector3 pos = transform.position, target = m_aCorners[m_iCorner];
			// Moves at full speed from the first frame, ignoring acceleration and radius. Unity's
			// agent speeds up to its speed, avoids other agents and, by default, slows down near
			// the destination.
			Vector3 next = Vector3.MoveTowards(pos, target, speed * dt);
			m_vVelocity = dt > 0 ? (next - pos) / dt : Vector3.zero;
			transform.position = next;
			Vector3 flat = new Vector3(next.x - pos.x, 0, next.z - pos.z);
			// Turns at a fixed 120 degrees a second. That is Unity's default angularSpeed, which
			// this stub cannot change.
			if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), 120f * dt);
			if (Vector3.Distance(next, target) <= 1e-4f && ++m_iCorner >= m_aCorners.Length) m_vVelocity = Vector3.zero;
		}
	}
	public class NavMeshObstacle : Behaviour { public bool carving; }
}
