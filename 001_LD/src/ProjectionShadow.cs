/*
 * Start builds a child object holding an orthographic camera and a Projector, both fed by a new
 * square render texture. The camera sees only iSourceLayer against white, and the projector casts
 * the result with a multiply material tinted by fLightness. Each LateUpdate reframes the pair
 * through UpdateProjector, every frame in real-time mode and only once otherwise, and reapplies
 * the tint. UpdateProjector places the child at the light, turns it toward the source's render
 * bounds, and sizes both parts from those bounds.
 */
using UnityEngine;

/// <summary>
/// Shadow of a character: a camera renders kShadowSource's layer into kShadowTexture from the
/// light source, and a projector casts that texture onto the layers not in tIgnoreLayers.
/// </summary>
public class ProjectionShadow : MonoBehaviour
{
	public GameObject kProjectionObj;
	public Transform kLightSource;
	public Transform kShadowSource;
	public RenderTexture kShadowTexture;

	public int iSourceLayer = 0;
	/// <summary>
	/// This is a layer mask, not a layer index; iSourceLayer is an index turned into a mask at the
	/// camera (layer 8 gives 1 &lt;&lt; 8 = 256).
	/// </summary>
	public int tIgnoreLayers = 0;
	public ProjectionShadowProp.OrientType enOrientType = ProjectionShadowProp.OrientType.Orient_CastRotation;
	public ProjectionShadowProp.ProjectionType enProjectionType = ProjectionShadowProp.ProjectionType.Projection_Orthographic;
	public ProjectionShadowProp.RenderType enRenderType = ProjectionShadowProp.RenderType.Render_RealTime;
	public ProjectionShadowProp.TextureSize enTextureSize = ProjectionShadowProp.TextureSize.Tex_256;

	public bool bBlockRealtimeRender = false;
	public float fLightness = 0.5f;
	public bool bUseShadowProp = false;
	public bool bUseAntiAliasing = false;

	/// <summary>
	/// Set after the first framing, so non-real-time modes frame once and keep that texture.
	/// </summary>
	protected bool bRendered = false;

	public virtual void Start()
	{
		// A prop component overrides only the texture size and the lightness.
		if (bUseShadowProp)
		{
			ProjectionShadowProp kProp = GetComponent<ProjectionShadowProp>();
			if (kProp != null)
			{
				enTextureSize = kProp.enTextureSize;
				fLightness = kProp.fLightness;
			}
		}

		if (kShadowSource == null)
			kShadowSource = transform;

		// Without a given light the shadow is cast from straight above the character.
		if (kLightSource == null)
		{
			kLightSource = new GameObject("ShadowLightSource").transform;
			kLightSource.parent = transform;
			kLightSource.localPosition = Vector3.up * 10.0f;
			kLightSource.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
		}

		// The enum's integer value is both width and height, with a 16-bit depth buffer.
		kShadowTexture = new RenderTexture((int)enTextureSize, (int)enTextureSize, 16);
		if (bUseAntiAliasing)
			kShadowTexture.antiAliasing = 2;

		kProjectionObj = new GameObject("ProjectionShadow");
		kProjectionObj.transform.parent = transform;

		Camera kCamera = kProjectionObj.AddComponent<Camera>();
		kCamera.orthographic = true;
		kCamera.cullingMask = 1 << iSourceLayer;
		kCamera.clearFlags = CameraClearFlags.SolidColor;
		// The white background leaves surfaces unchanged under multiply, so only the source's
		// silhouette darkens them.
		kCamera.backgroundColor = Color.white;
		kCamera.targetTexture = kShadowTexture;

		Projector kProjector = kProjectionObj.AddComponent<Projector>();
		kProjector.ignoreLayers = tIgnoreLayers;
		kProjector.material = new Material(Shader.Find("Projector/Multiply"));
		kProjector.material.color = new Color(fLightness, fLightness, fLightness, 1.0f);
	}

	public virtual void LateUpdate()
	{
		if (kProjectionObj == null)
			return;

		// In real-time mode this runs every frame; in other modes it runs only on the first
		// LateUpdate.
		if (enRenderType == ProjectionShadowProp.RenderType.Render_RealTime || !bRendered)
		{
			UpdateProjector();
			bRendered = true;
		}

		// The tint is reapplied each frame, so changing fLightness at runtime takes effect.
		Projector kProjector = kProjectionObj.GetComponent<Projector>();
		if (kProjector != null && kProjector.material != null)
			kProjector.material.color = new Color(fLightness, fLightness, fLightness, 1.0f);
	}

	/// <summary>
	/// Renderer bounds of the source, and with bEncapsulate of its direct children; bCheckLayer
	/// keeps only renderers on iSourceLayer.
	/// </summary>
	public virtual Bounds CalcRenderBounds(Transform kSourceTrans, bool bEncapsulate, bool bCheckLayer, int iSourceLayer)
	{
		// When the source itself has no qualifying renderer, a zero-size box at its position is
		// kept, so the bounds still include that point.
		Bounds kBounds = (kSourceTrans.renderer != null && (!bCheckLayer || kSourceTrans.gameObject.layer == iSourceLayer)) ? kSourceTrans.renderer.bounds : new Bounds(kSourceTrans.position, Vector3.zero);

		if (bEncapsulate)
		{
			// Only direct children are walked, and each must have an enabled renderer.
			foreach (Transform kChild in kSourceTrans)
			{
				if (kChild.renderer != null && kChild.renderer.enabled && (!bCheckLayer || kChild.gameObject.layer == iSourceLayer))
					kBounds.Encapsulate(kChild.renderer.bounds);
			}
		}

		return kBounds;
	}

	/// <summary>
	/// Aims the projector from the light at the source and sizes it to the source's bounds.
	/// </summary>
	protected virtual void UpdateProjector()
	{
		if (bBlockRealtimeRender || kShadowSource == null)
			return;

		Bounds kBounds = CalcRenderBounds(kShadowSource, true, true, iSourceLayer);
		// This is half the box diagonal; extents of (1, 2, 2) give 3. The 0.1 floor keeps the size
		// above zero when nothing renders.
		float fSize = Mathf.Max(kBounds.extents.magnitude, 0.1f);
		float fFarClip = (kBounds.center - kLightSource.position).magnitude;

		kProjectionObj.transform.position = kLightSource.position;
		kProjectionObj.transform.LookAt(kBounds.center);

		Camera kCamera = kProjectionObj.GetComponent<Camera>();
		kCamera.orthographicSize = fSize;
		// The far plane sits fSize past the center, so the whole bounds fit; with the light 10
		// away and fSize 3, it is 13.
		kCamera.farClipPlane = fFarClip + fSize;

		Projector kProjector = kProjectionObj.GetComponent<Projector>();
		// The camera stays orthographic; this setting changes only the projector.
		kProjector.orthographic = enProjectionType == ProjectionShadowProp.ProjectionType.Projection_Orthographic;
		kProjector.orthoGraphicSize = fSize;
		// The projector reaches twice the light-to-center distance, for example 20 for 10.
		kProjector.farClipPlane = fFarClip * 2.0f;
		kProjector.material.SetTexture("_ShadowTex", kShadowTexture);
	}
}
