/*
 * Full-screen vignette effect that also runs in edit mode. Awake finds the shader and disables the
 * component where image effects are unsupported. OnRenderImage blits through a lazily built
 * material that uses the current power. Update clamps that power to 0–6 and, while a tween is
 * active, interpolates it between two values over a duration. OnDisable destroys the material.
 * When focus returns during play, the component is disabled for one frame so the material is
 * rebuilt on the next render.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode()]
public class IPS_Vignette : MonoBehaviour
{
	public enum TweenStyle
	{
		Style_Once = 0,
		Style_Loop,
		Style_PingPong,
	};

	[HideInInspector] public Shader		kVignetteShader;


	protected float		fAccumFactor;
	public bool			bTweenAnimation;
	public TweenStyle	enTweenStyle;


	public float		fVignettePower = 0.45f;

	public float		fTweenFrom = 0.45f;
	public float		fTweenTo = 0.6f;
	public float		fTweenDuration = 1.0f;

	/// <summary>
	/// Builds the material on first use and keeps it out of scene saving; after OnDisable destroys
	/// it, the next access creates a fresh one.
	/// </summary>
	Material RenderMaterial
	{
		get
		{
			if (kVignetteMaterial == null)
			{
				kVignetteMaterial = new Material(kVignetteShader);
				kVignetteMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			return kVignetteMaterial;
		}
	}

	void Awake()
	{
		kVignetteShader = Shader.Find("Heart Of Dragon/PostProcess/IPS_Vignette");
		if (kVignetteShader == null)
			Debug.Log("IPS_Vignette::Start - Shader.Find is Failed...");

		if(!SystemInfo.supportsImageEffects)
		{
			enabled = false;
		}
	}

	void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{
		if (enabled && (RenderMaterial != null))
		{
			RenderMaterial.SetFloat("_VignettePower", fVignettePower);
			
			Graphics.Blit(sourceTexture, destTexture, RenderMaterial);
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}

	void Update()
	{
		fVignettePower = Mathf.Clamp(fVignettePower, 0.0f, 6.0f);

		if (bTweenAnimation)
		{
			// Example: a duration of 1.0 at 60 fps adds about 0.0167 per frame, reaching 1 after
			// about 60 frames; a zero duration gives an infinite step, which the clamp turns into
			// 1 at once.
			fAccumFactor = Mathf.Clamp01(fAccumFactor + (1.0f / fTweenDuration) * Time.deltaTime);
			fVignettePower = fTweenFrom + (fTweenTo - fTweenFrom) * fAccumFactor;

			if (fAccumFactor >= 1.0f)
			{
				if (enTweenStyle == TweenStyle.Style_Loop)
				{
					SetTweenAnimation(fTweenFrom, fTweenTo, fTweenDuration, enTweenStyle);
				}
				else if (enTweenStyle == TweenStyle.Style_PingPong)
				{
					// PingPong swaps the ends so the next pass runs backwards, while Loop restarts
					// from the same start; both reset the factor and snap the power to the new
					// start.
					SetTweenAnimation(fTweenTo, fTweenFrom, fTweenDuration, enTweenStyle);
				}
				else
				{
					bTweenAnimation = false;

					fAccumFactor = 0.0f;
				}
			}
		}
	}

	public virtual void SetTweenAnimation(float fFromValue, float fToValue, float fDuration, TweenStyle enStyle = TweenStyle.Style_Once)
	{
		// A negative from-value means the tween starts from the current power.
		fTweenFrom = Mathf.Clamp((fFromValue < 0.0f ? fVignettePower : fFromValue), 0.0f, 6.0f);
		fTweenTo = fToValue;
		fTweenDuration = fDuration;
		enTweenStyle = enStyle;

		bTweenAnimation = true;
		fAccumFactor = 0.0f;

		fVignettePower = fTweenFrom;
	}

	public virtual void PlayTweenAnimation(TweenStyle enStyle = TweenStyle.Style_Once)
	{
		enTweenStyle = enStyle;
		bTweenAnimation = true;
	}

	public virtual void StopTweenAnimation()
	{
		bTweenAnimation = false;
	}

	IEnumerator WaitForInitFrame()
	{
		this.enabled = false;

		yield return new WaitForEndOfFrame();

		this.enabled = true;
	}

	void OnDisable()
	{
		if (kVignetteMaterial)
		{
			DestroyImmediate(kVignetteMaterial);
		}

		kVignetteMaterial = null;
	}

	void OnApplicationFocus(bool bFocusStatus)
	{
		if (bFocusStatus && (kVignetteMaterial != null) && Application.isPlaying)
		{
			OnDisable();
			StartCoroutine(WaitForInitFrame());
		}
	}

	private Material kVignetteMaterial;
}
