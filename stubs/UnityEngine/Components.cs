// Plain stand-in of the Unity engine: built-in components (camera, colliders, renderers, audio, particles, projector).
// No rendering and no physics: colliders give bounds from the transform and send trigger messages between overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Projections are plain maths from the transform, the field of view (or orthographic size) and the screen size.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		public float depth;
		/// <summary>
		/// Draws nothing. Unity's Render renders the camera's view, into targetTexture when one is
		/// set.
		/// </summary>
		public void Render() { }
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled && ((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
				return null;
			}
		}
		float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
		float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(v.z);
			return h == 0 ? new Vector3(0.5f, 0.5f, v.z) : new Vector3(v.x / (h * aspect) * 0.5f + 0.5f, v.y / h * 0.5f + 0.5f, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 a = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), b = ScreenToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
			return new Ray(a, b - a);
		}
	}

	/// <summary>
	/// Has no simulation, unlike Unity's Rigidbody, which moves its object under gravity and
	/// forces. Here it only lets colliders on its object or its children raise trigger messages in
	/// UpdateTriggers.
	/// </summary>
	public class Rigidbody : Component { }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Bounds b = bounds; float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], mn = b.min[i], mx = b.max[i];
				if (Math.Abs(d) < 1e-8f) { if (o < mn || o > mx) return false; continue; }
				float t1 = (mn - o) / d, t2 = (mx - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			hit.point = ray.GetPoint(tmin); hit.distance = tmin; hit.collider = this;
			return true;
		}
		protected Bounds Box(Vector3 center, Vector3 size)
		{
			Transform t = transform; Quaternion q = t.rotation; Vector3 s = Vector3.Scale(t.lossyScale, size) * 0.5f;
			Vector3 ex = q * new Vector3(s.x, 0, 0), ey = q * new Vector3(0, s.y, 0), ez = q * new Vector3(0, 0, s.z);
			Vector3 e = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
			return new Bounds(t.TransformPoint(center), e * 2f);
		}

		// Trigger messages: each frame, for every pair of enabled colliders on active objects where one is a trigger or has a
		// Rigidbody and their bounds overlap: OnTriggerEnter on the first frame, OnTriggerStay after, OnTriggerExit when they part.
		static readonly Dictionary<long, Collider[]> s_dicPairs = new Dictionary<long, Collider[]>();
		internal static void UpdateTriggers()
		{
			List<Collider> lt = Engine.LiveColliders();
			var now = new Dictionary<long, Collider[]>();
			var bs = new Bounds[lt.Count];
			var bMay = new bool[lt.Count];
			for (int i = 0; i < lt.Count; i++) { bs[i] = lt[i].bounds; bMay[i] = lt[i].isTrigger || lt[i].GetComponentInParent<Rigidbody>() != null; }
			for (int i = 0; i < lt.Count; i++)
				for (int j = i + 1; j < lt.Count; j++)
				{
					Collider a = lt[i], b = lt[j];
					if (a.gameObject == b.gameObject || !(bMay[i] || bMay[j]) || !bs[i].Intersects(bs[j])) continue;
					now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new[] { a, b };
				}
			foreach (var kv in now) Send(kv.Value[0], kv.Value[1], s_dicPairs.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var kv in s_dicPairs) if (!now.ContainsKey(kv.Key) && lt.Contains(kv.Value[0]) && lt.Contains(kv.Value[1])) Send(kv.Value[0], kv.Value[1], "OnTriggerExit");
			s_dicPairs.Clear();
			foreach (var kv in now) s_dicPairs[kv.Key] = kv.Value;
		}
		static void Send(Collider a, Collider b, string m)
		{
			if (a && b) { Engine.SendTo(a.gameObject, m, b); if (a && b) Engine.SendTo(b.gameObject, m, a); }
		}
	}
	// Rays against the bounds of the enabled colliders on active objects; the nearest hit counts.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool bHit = false;
			foreach (Collider c in Engine.LiveColliders())
			{
				RaycastHit h;
				if (!c.Raycast(ray, out h, Mathf.Infinity)) continue;
				if (!bHit || h.distance < hitInfo.distance) { hitInfo = h; bHit = true; }
			}
			return bHit;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return Box(center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds { get { return Box(center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2)); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material[] m_aMaterials = new Material[0];
		[NonSerialized] bool m_bInstanced;
		// As in Unity, material/materials give this renderer its own copies on first use.
		void Instance()
		{
			if (m_bInstanced) return;
			m_bInstanced = true;
			if (m_aMaterials.Length == 0) m_aMaterials = new[] { new Material((Shader)null) };
			for (int i = 0; i < m_aMaterials.Length; i++) if (m_aMaterials[i] != null) { Material m = new Material(m_aMaterials[i]); m.name += " (Instance)"; m_aMaterials[i] = m; }
		}
		public Material sharedMaterial { get { return m_aMaterials.Length > 0 ? m_aMaterials[0] : null; } set { if (m_aMaterials.Length == 0) m_aMaterials = new Material[1]; m_aMaterials[0] = value; } }
		public Material material { get { Instance(); return m_aMaterials[0]; } set { sharedMaterial = value; m_bInstanced = true; } }
		public Material[] sharedMaterials { get { return (Material[])m_aMaterials.Clone(); } set { m_aMaterials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_bInstanced = true; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		Vector3[] m_aPositions = new Vector3[0];
		float m_fStartWidth = 1f, m_fEndWidth = 1f;
		Color m_kStartColor = Color.white, m_kEndColor = Color.white;
		public bool useWorldSpace = true;
		/// <summary>
		/// Positions, widths and colours are only stored, and nothing here reads them back. Unity
		/// draws the line from them.
		/// </summary>
		public void SetVertexCount(int count) { Array.Resize(ref m_aPositions, count); }
		public void SetPosition(int index, Vector3 p) { m_aPositions[index] = p; }
		public void SetWidth(float start, float end) { m_fStartWidth = start; m_fEndWidth = end; }
		public void SetColors(Color start, Color end) { m_kStartColor = start; m_kEndColor = end; }
	}
	public class TrailRenderer : Renderer { }

	public class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f, farClipPlane = 100f, orthographicSize = 10f;
		public bool orthographic;
		public int ignoreLayers;
		public Material material;
		public float orthoGraphicSize { get { return orthographicSize; } set { orthographicSize = value; } }
	}

	// Holds its values; Play/Stop switch isPlaying, a clip that does not loop stops after its length.
	public class AudioSource : Behaviour, ITick
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool m_bPlaying, m_bAwakeDone;
		[NonSerialized] float m_fTime;
		public bool isPlaying { get { return m_bPlaying; } }
		/// <summary>
		/// Unity plays the clip's sound at volume. Here no sound is made, and only the isPlaying
		/// flag and its timer change.
		/// </summary>
		public void Play() { m_bPlaying = clip != null; m_fTime = 0; }
		public void Stop() { m_bPlaying = false; m_fTime = 0; }
		void ITick.Tick(float dt)
		{
			if (!m_bAwakeDone) { m_bAwakeDone = true; if (playOnAwake && !m_bPlaying) Play(); }
			if (!m_bPlaying) return;
			m_fTime += dt;
			if (m_fTime >= clip.length) { if (loop) m_fTime -= clip.length; else Stop(); }
		}
	}

	// Holds its values; Play starts the clock, the system stops after its duration unless it loops.
	public class ParticleSystem : Component, ITick
	{
		public float duration = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier;
		public bool loop = true, playOnAwake = true;
		[NonSerialized] bool m_bPlaying, m_bAwakeDone;
		[NonSerialized] float m_fTime;
		public bool isPlaying { get { return m_bPlaying; } }
		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_fTime = 0; p.m_bPlaying = true; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.m_bPlaying = false; }
		/// <summary>
		/// Does nothing, as this stub has no particles to remove. Unity's Clear removes the
		/// particles already emitted.
		/// </summary>
		public void Clear(bool withChildren = true) { }
		void ITick.Tick(float dt)
		{
			if (!m_bAwakeDone) { m_bAwakeDone = true; if (playOnAwake && !m_bPlaying) Play(false); }
			if (!m_bPlaying) return;
			m_fTime += dt;
			if (!loop && m_fTime >= duration) m_bPlaying = false;
		}
	}
}
