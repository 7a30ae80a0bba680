// Plain stand-in of the Unity engine: built-in components (camera, colliders, renderers, audio, lights, particles).
// No rendering and no physics: colliders give bounds from the transform and send trigger messages between overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool useOcclusionCulling = true, hdr;
		public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
		public static Camera current { get { return null; } }
		public static Camera[] allCameras { get { var lt = new List<Camera>(); foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) lt.Add((Camera)o); return lt.ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }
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
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v) { Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane)); return new Ray(a, b - a); }
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		public void Render() { }
		public void ResetAspect() { }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true, detectCollisions = true, freezeRotation;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { velocity += mode == ForceMode.VelocityChange ? f : mode == ForceMode.Impulse ? f / mass : f / mass * Time.deltaTime; }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }
		public bool IsSleeping() { return velocity == Vector3.zero; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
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
			for (int i = 0; i < lt.Count; i++) { bs[i] = lt[i].bounds; bMay[i] = lt[i].isTrigger || lt[i].attachedRigidbody != null; }
			for (int i = 0; i < lt.Count; i++)
				for (int j = i + 1; j < lt.Count; j++)
				{
					Collider a = lt[i], b = lt[j];
					if (a.gameObject == b.gameObject || !(bMay[i] || bMay[j])) continue;
					if (!bs[i].Intersects(bs[j])) continue;
					long k = Key(a, b);
					now[k] = new[] { a, b };
				}
			foreach (var kv in now)
			{
				string m = s_dicPairs.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(kv.Value[0], kv.Value[1], m);
			}
			foreach (var kv in s_dicPairs) if (!now.ContainsKey(kv.Key) && lt.Contains(kv.Value[0]) && lt.Contains(kv.Value[1])) Send(kv.Value[0], kv.Value[1], "OnTriggerExit");
			s_dicPairs.Clear();
			foreach (var kv in now) s_dicPairs[kv.Key] = kv.Value;
		}
		static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }
		static void Send(Collider a, Collider b, string m)
		{
			if (a && b) { Engine.SendTo(a.gameObject, m, b); if (a && b) Engine.SendTo(b.gameObject, m, a); }
		}
	}
	// Rays against the bounds of the enabled colliders on active objects; the nearest hit counts.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hitInfo = new RaycastHit();
			bool bHit = false;
			foreach (Collider c in Engine.LiveColliders())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out h, maxDistance)) continue;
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
		public int direction = 1;
		public override Bounds bounds { get { Vector3 s = new Vector3(radius * 2, radius * 2, radius * 2); s[direction] = Math.Max(height, radius * 2); return Box(center, s); } }
	}
	public class MeshCollider : Collider { public bool convex; public Mesh sharedMesh; public override Bounds bounds { get { return Box(Vector3.zero, Vector3.one); } } }
	public class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }

	public class Renderer : Component
	{
		public bool enabled = true, receiveShadows = true, castShadows = true, useLightProbes;
		public int sortingOrder, sortingLayerID, lightmapIndex = -1;
		public string sortingLayerName = "Default";
		Material[] m_aMaterials = new Material[0];
		public Material sharedMaterial { get { return m_aMaterials.Length > 0 ? m_aMaterials[0] : null; } set { if (m_aMaterials.Length == 0) m_aMaterials = new Material[1]; m_aMaterials[0] = value; } }
		[NonSerialized] bool m_bInstanced;
		// As in Unity, material/materials give this renderer its own copies on first use.
		void Instance()
		{
			if (m_bInstanced) return;
			m_bInstanced = true;
			if (m_aMaterials.Length == 0) m_aMaterials = new[] { new Material((Shader)null) };
			for (int i = 0; i < m_aMaterials.Length; i++) if (m_aMaterials[i] != null) { Material m = new Material(m_aMaterials[i]); m.name += " (Instance)"; m_aMaterials[i] = m; }
		}
		public Material material { get { Instance(); return m_aMaterials[0]; } set { sharedMaterial = value; m_bInstanced = true; } }
		public Material[] sharedMaterials { get { return (Material[])m_aMaterials.Clone(); } set { m_aMaterials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_bInstanced = true; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
	public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; public int[] triangles = new int[0]; public Bounds bounds; }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public Bounds localBounds;
		public bool updateWhenOffscreen;
	}
	public class LineRenderer : Renderer
	{
		Vector3[] m_aPositions = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount { get { return m_aPositions.Length; } set { Array.Resize(ref m_aPositions, value); } }
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 p) { m_aPositions[index] = p; }
		public Vector3 GetPosition(int index) { return m_aPositions[index]; }
		public void SetPositions(Vector3[] ps) { m_aPositions = (Vector3[])ps.Clone(); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
	public class TrailRenderer : Renderer
	{
		public float time = 5f, startWidth = 1f, endWidth = 1f, minVertexDistance = 0.1f;
		public bool autodestruct;
		public void Clear() { }
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
		public int cullingMask = -1;
	}

	public class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f, aspectRatio = 1f, orthographicSize = 10f;
		public bool orthographic;
		public int ignoreLayers;
		public Material material;
		public float orthoGraphicSize { get { return orthographicSize; } set { orthographicSize = value; } }
	}

	// Holds its values; Play/Stop switch isPlaying, a clip that does not loop stops after its length.
	public class AudioSource : Behaviour, ITick
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panStereo, spatialBlend, minDistance = 1f, maxDistance = 500f, time;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause, bypassEffects;
		public int priority = 128;
		[NonSerialized] bool m_bPlaying, m_bStartedOnAwake;
		public bool isPlaying { get { return m_bPlaying; } }
		public void Play() { m_bPlaying = clip != null; time = 0; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
		public void Stop() { m_bPlaying = false; time = 0; }
		public void Pause() { m_bPlaying = false; }
		public void UnPause() { m_bPlaying = clip != null; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
		void ITick.Tick(float dt)
		{
			if (!m_bStartedOnAwake) { m_bStartedOnAwake = true; if (playOnAwake && !m_bPlaying) Play(); }
			if (!m_bPlaying) return;
			time += dt * pitch;
			if (clip != null && time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
		}
	}
	public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

	// Holds its values; Play starts the clock, the system stops after duration unless it loops.
	public class ParticleSystem : Component, ITick
	{
		public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier, playbackSpeed = 1f, emissionRate = 10f;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public int maxParticles = 1000;
		public float time { get; set; }
		[NonSerialized] bool m_bPlaying, m_bPaused, m_bAwakeDone;
		public bool isPlaying { get { return m_bPlaying; } }
		public bool isStopped { get { return !m_bPlaying && !m_bPaused; } }
		public bool isPaused { get { return m_bPaused; } }
		public int particleCount { get { return m_bPlaying ? 1 : 0; } }
		public bool IsAlive(bool withChildren = true) { if (m_bPlaying) return true; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this && p.m_bPlaying) return true; return false; }
		IEnumerable<ParticleSystem> Systems(bool withChildren) { if (withChildren) return GetComponentsInChildren<ParticleSystem>(true); return new[] { this }; }
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { if (!p.m_bPaused) p.time = 0; p.m_bPlaying = true; p.m_bPaused = false; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_bPlaying = false; p.m_bPaused = false; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) if (p.m_bPlaying) { p.m_bPlaying = false; p.m_bPaused = true; } }
		public void Clear(bool withChildren = true) { }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { foreach (ParticleSystem p in Systems(withChildren)) p.time = restart ? t : p.time + t; }
		public void Emit(int count) { }
		void ITick.Tick(float dt)
		{
			if (!m_bAwakeDone) { m_bAwakeDone = true; if (playOnAwake && !m_bPlaying) Play(false); }
			if (!m_bPlaying) return;
			time += dt * playbackSpeed;
			if (!loop && time >= startDelay + duration + startLifetime) m_bPlaying = false;
		}
	}
	public class ParticleSystemRenderer : Renderer { }
}
