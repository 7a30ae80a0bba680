/*
 * Adds a dimming screen mask and pawn highlighting to the overlay camera. The first camera
 * creation attaches LDCameraAnimation and parents a hidden mask just in front of the game camera.
 * AddSubject shows the mask at fFirstDirectionAlpha, brightens the pawn and sets its direction
 * status, while RemoveSubject reverses the pawn changes. ClearMostSubjects starts a real-time
 * timer that fades the mask over fDissolveTime and then hides it, and a new AddSubject cancels
 * that fade.
 */
using System.Collections.Generic;
using UnityEngine;

public class LDFXSpotOverlayCamera : FXSpotOverlayCamera
{
	public GameObject kScreenMask = null;
	/// <summary>
	/// 100/255, about 0.39 alpha.
	/// </summary>
	public float fFirstDirectionAlpha{ get{return 100.0f/255.0f; } }
	public float fDissolveTime = 0.3f;
	private float fSinceStart = 0;

	public override Camera CreateOverlayCamera()
	{
		base.CreateOverlayCamera();
		// The animation component doubles as a marker, so the mask is loaded once per overlay
		// camera.
		if( kRenderCamera.gameObject.GetComponent<LDCameraAnimation>() == null )
		{
			kRenderCamera.gameObject.AddComponent<LDCameraAnimation>();

			//Set ScreenMask
			kScreenMask = ResourceManager.LoadPrefap("UI/Common/ScreenDirectionMask");
			if(kScreenMask != null)
			{
				APP_STATE_GAME kState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>();
				if(kState != null)
				{
					kScreenMask.transform.parent = kState.GB.CameraController.camera.transform;
					kScreenMask.transform.localScale = Vector3.one;
					// Placed 0.45 units ahead of the game camera so it covers the view.
					kScreenMask.transform.localPosition = new Vector3(0.0f, 0.0f, 0.45f);
					kScreenMask.transform.localRotation = Quaternion.identity;
				}

				kScreenMask.hideFlags = HideFlags.HideAndDontSave;		//Hide ScreenMask
			}
		}
		return kRenderCamera;
	}

	/// <summary>
	/// Add subjects to list.
	/// 
	/// @param kSubject
	/// </summary>
	public override void AddSubject(GameObject kSubject, LayerSearchOption enSearchOption=LayerSearchOption.Type_ImmediateChilds)
	{
		base.AddSubject(kSubject, enSearchOption);

		SetScreenMaskAlpha(fFirstDirectionAlpha);
		if(kScreenMask != null)
		{
			kScreenMask.SetActive( true );
		}
		fSinceStart = 0.0f;
		// Stops any fade left running by an earlier ClearMostSubjects, so it cannot hide the mask
		// just shown.
		ModulateLayer kLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "DissolveTimer");
		if(kLayer != null)
		{
			kLayer.Remove();
		}
		LDPawn kPawn = kSubject.GetComponent<LDPawn>();
		if (kPawn != null && kPawn.kLDPlayerController != null)
		{
			kPawn.SetMaterialBrightness(0.7f);
			if(kPawn.kLDPlayerController.GetDirectionOwnerStatus() == false)
			{
				kPawn.kLDPlayerController.SetDirectionStatus(true, false);	
			}
		}
	}

	public override void RemoveSubject(GameObject kSubject, bool bRemoveInDic)
	{
		base.RemoveSubject(kSubject, bRemoveInDic);

		LDPawn kPawn = kSubject.GetComponent<LDPawn>();
		if (kPawn != null)
		{
			kPawn.SetMaterialBrightness(-1.0f);
			if (kPawn.kLDPlayerController != null)
				kPawn.kLDPlayerController.SetDirectionStatus(false, false);	
		}
	}

	public override void ClearMostSubjects()
	{
		// Base clearing calls the virtual RemoveSubject, so each pawn is reset through the
		// override above.
		base.ClearMostSubjects();
		try
		{
			// Real time keeps the fade speed independent of Time.timeScale.
			fSinceStart = Time.realtimeSinceStartup;
			if(Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.timeModulator != null) 
				Singleton<GameManager>.instance.timeModulator.CreateTimer(
				(strTimerKey)=>
			    {
					// Ramps from 0 to fFirstDirectionAlpha over fDissolveTime: with 0.3 s and 0.15
					// s elapsed the clamp gives 0.5 and fAlpha is about 0.20, leaving the mask at
					// about 0.20.
					float fAlpha = Mathf.Clamp01((1.0f / fDissolveTime) * (Time.realtimeSinceStartup- fSinceStart)) * fFirstDirectionAlpha;
					// Once fully faded, the timer removes itself and hides the mask; the last
					// alpha written is 0.
					if(fAlpha >= fFirstDirectionAlpha)
					{
						ModulateLayer kLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "DissolveTimer");
						if(kLayer != null)
						{
							kLayer.Remove();
						}
						if(kScreenMask != null)
						{
							kScreenMask.SetActive( false );
						}
					}
					SetScreenMaskAlpha(fFirstDirectionAlpha - fAlpha);
				}, 
				"DissolveTimer", 0.001f, true);
		}
		catch(System.Exception e)
		{
			Debug.LogWarning("LDFXSpotOverlayCamera::ClearMostSubjects - Timer was destoryed.."+e.Message);
		}
	}

	public virtual void SetScreenMaskAlpha(float fAlpha)
	{
		if(kScreenMask != null)
		{
			Renderer r = kScreenMask.GetComponent<Renderer>();
			if( r != null )
			{
				// Only alpha varies and the tint stays black; Renderer.material gives this
				// renderer its own instance.
				r.material.SetColor("_TintColor", new Color(0.0f, 0.0f, 0.0f, fAlpha));
			}
		}
	}

	public virtual LDCameraAnimation GetCameraAnimation()
	{
		return kRenderCamera.GetComponent<LDCameraAnimation>();
	}

	public override void SetUpdateTransformFromMain(bool bUpdateFromMain)
	{
		bUpdateFromMainCamera = bUpdateFromMain;
		LDCameraAnimation kCamAnimation = GetCameraAnimation();
		if(kCamAnimation != null)
		{
			// The animation component runs only while the camera is not following the main camera.
			kCamAnimation.enabled = !bUpdateFromMain;
		}
	}
}
