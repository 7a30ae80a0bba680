using UnityEngine;

/// <summary>
/// Frame an offset is taken in: EFX_AXIS_X the owner's, EFX_AXIS_LOCATOR the locator's.
/// </summary>
public enum EFX_Axis
{
	EFX_AXIS_X,
	EFX_AXIS_LOCATOR,
}

/// <summary>
/// Sits on an effect object: names the locator it goes to and how, and with bAutoDestroy removes
/// the effect fLifeTime seconds after it started, fading out over fSmoothDestroyTime first when
/// bSmoothDestroy is set.
/// </summary>
public class EFXAttachment : MonoBehaviour
{
	public const string strEmptyName = "None";

	public string strSpotName = strEmptyName;
	public bool bAttach = true;
	public Vector3 vDeltaPosition = Vector3.zero;
	public Vector3 vDeltaRotation = Vector3.zero;
	public EFX_Axis enPositionAxis = EFX_Axis.EFX_AXIS_X;
	public EFX_Axis enRotationAxis = EFX_Axis.EFX_AXIS_X;
	public bool bFaceToView = false;
	public bool bUseUI = false;

	public bool bAutoDestroy = true;
	public bool bSmoothDestroy = false;
	public float fLifeTime = 2.0f;
	public float fSmoothDestroyTime = 0.5f;

	[HideInInspector]
	public float fAccumTime = 0.0f;

	public virtual void Start()
	{
		OnInitialize();
	}

	public virtual void Update()
	{
		OnUpdateTimeStamp();
	}

	public virtual void OnInitialize()
	{
		fAccumTime = 0.0f;
	}

	public virtual void OnUpdateTimeStamp()
	{
		if (!bAutoDestroy)
			return;

		fAccumTime += Time.deltaTime;

		if (bSmoothDestroy && fSmoothDestroyTime > 0.0f && fAccumTime > fLifeTime - fSmoothDestroyTime)
			OnAdjustSmoothAlpha(Mathf.Clamp01((fLifeTime - fAccumTime) / fSmoothDestroyTime));

		if (fAccumTime >= fLifeTime)
			OnDestroyObject();
	}

	public virtual void OnDestroyObject()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Sets the alpha of the tint (or main) colour of every material under the effect.
	/// </summary>
	public virtual void OnAdjustSmoothAlpha(float fAlpha)
	{
		foreach (Renderer kRenderer in GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material kMaterial in kRenderer.materials)
			{
				if (kMaterial == null)
					continue;

				string strProperty = kMaterial.HasProperty("_TintColor") ? "_TintColor" : (kMaterial.HasProperty("_Color") ? "_Color" : null);
				if (strProperty == null)
					continue;

				Color kColor = kMaterial.GetColor(strProperty);
				kColor.a = fAlpha;
				kMaterial.SetColor(strProperty, kColor);
			}
		}
	}
}
