/*
 * Drives a scene's camera by switching among camera-behaviour components and then tuning the
 * active one, held in m_CameraBase, for intro shots, following one target, group battle framing
 * and skill endings. Each Set…Cam method first calls ChangeStateLD, which maps a CameraType to a
 * class name and passes it to ChangeState, and only then casts and configures m_CameraBase, so
 * that order must be kept. The battle layout depends on CamModeType, loaded from PlayerPrefs in
 * Start and cycled by ChangeNextCamMode, and on CurrentLink remembered from the last SetBattleCam
 * call. Subclasses override SetBattleCam to supply their own layouts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LDCameraController : CameraController
{
	public enum CameraType
	{
		NONE,

		ORBIT,
		FOLLOW,
		FOLLOW_LOOKAT,
		FOLLOW_GROUP_LOOKAT,
		WAYPOINT,
		
		CCTV,
		DEFAULT,
	}

	/// <summary>
	/// AUTO and START share 0 and END shares MODE2's 2, so ChangeNextCamMode cycles AUTO (0), MODE1
	/// (1), MODE2 (2), then back to AUTO.
	/// </summary>
	public enum CameraModeType
	{
        START = 0,
        AUTO = START,
	    MODE1,
		MODE2,
        END = MODE2,
	}
	public CameraModeType CamModeType;

	public CameraType CamType = CameraType.NONE;
	public GameObject StartPos1 = null;
	public CameraDirection StartDirection1 = null;
	public GameObject StartPos2 = null;
	public CameraDirection StartDirection2 = null;

	public GameObject CCTV1_Pos = null;
	public GameObject CCTV2_Pos = null;

	/// <summary>
	/// While true, ChangeNextCamMode leaves the mode unchanged; SetBattleCam and SetSkillEndCam
	/// reset it to false.
	/// </summary>
	protected bool IsSkillAnimation = false;
	/// <summary>
	/// Link value from the last SetBattleCam call, reused by ChangeNextCamMode and SetSkillEndCam
	/// so a rebuilt battle camera makes the same layout choice.
	/// </summary>
	protected int CurrentLink;

    #region "MonoBehaviour"
    protected override void Start()
	{
		base.Start();

		// Restores the saved mode, defaulting to AUTO; a stored string that is not a name of
		// CameraModeType makes Enum.Parse throw.
		CamModeType = (CameraModeType)System.Enum.Parse(typeof(CameraModeType), PlayerPrefs.GetString("CameraType", "AUTO"));
	}
	#endregion

	#region "CameraController"
	/// <summary>
	/// Registers the same seven behaviour types whose names GetCameraClassName produces, one for
	/// each CameraType except NONE.
	/// </summary>
	public override void InitCamerBases()
	{
		AddCameraBase<CameraOrbit>();
		AddCameraBase<CameraFollow>();
		AddCameraBase<CameraFollowLookAt>();
		AddCameraBase<CameraFollowGroupLookAt>();
		AddCameraBase<CameraWaypoint>();
		AddCameraBase<CameraCCTV>();
		AddCameraBase<CameraDefault>();

		// 카메라 오버레이 이펙트 - 일시 생성
		LDFXSpotOverlayCamera overlayCam = this.gameObject.AddComponent<LDFXSpotOverlayCamera>();
		if( null != overlayCam )
		{
			// Mask with only bit 30 set; the overlay starts disabled, so its update callbacks do
			// not run until something enables it.
			overlayCam.tSubjectLayers = 1 << 30;
			overlayCam.iOverlayDepth = 1;
			overlayCam.enabled = false;
		}
	}
	#endregion

	/// <summary>
	/// CamType is recorded before the switch, so it names the last requested type even when that
	/// type is NONE and the class name passed on is empty.
	/// </summary>
	public void ChangeStateLD(CameraType newCameraType)
	{
		CamType = newCameraType;
		ChangeState(GetCameraClassName(newCameraType));
	}

	public CameraModeType ChangeNextCamMode()
	{
		// Battle is detected by whether the group look-at behaviour is enabled; outside battle or
		// during a skill the mode is not advanced, but it is still saved below.
		bool bBattle = this.gameObject.GetComponent<CameraFollowGroupLookAt>().enabled;

		if (!IsSkillAnimation && bBattle)
		{
			// Wraps past END: from MODE2 (2) it returns to START, which is AUTO (0); otherwise
			// MODE1 follows AUTO and MODE2 follows MODE1.
			if (CamModeType >= CameraModeType.END)
			{
				CamModeType = CameraModeType.START;
			}
			else
			{
				CamModeType = (CameraModeType)((int)CamModeType + 1);
			}

			// Rebuilds the battle layout at once with the new mode, passing null targets and the
			// stored link.
			SetBattleCam(null, CurrentLink, true);
		}
		UnityEngine.PlayerPrefs.SetString("CameraType", CamModeType.ToString());

		return CamModeType;
	}

	/// <summary>
	/// Maps each CameraType to the behaviour class name handed to ChangeState; NONE, or any other
	/// value, yields an empty string.
	/// </summary>
	private string GetCameraClassName(CameraType newCameraType)
	{
		string newCameraClassName;
		switch (newCameraType)
		{
			case CameraType.ORBIT: newCameraClassName = "CameraOrbit"; break;
			case CameraType.FOLLOW: newCameraClassName = "CameraFollow"; break;
			case CameraType.FOLLOW_LOOKAT: newCameraClassName = "CameraFollowLookAt"; break;
			case CameraType.FOLLOW_GROUP_LOOKAT: newCameraClassName = "CameraFollowGroupLookAt"; break;
			case CameraType.WAYPOINT: newCameraClassName = "CameraWaypoint"; break;
			case CameraType.CCTV: newCameraClassName = "CameraCCTV"; break;
			case CameraType.DEFAULT: newCameraClassName = "CameraDefault"; break;
			default: newCameraClassName = string.Empty; break;
		}
		return newCameraClassName;
	}

	public virtual void SetStartCamPos1(Transform target)
	{
		ChangeStateLD(CameraType.CCTV);
		m_CameraBase.CameraPosSpeed = 100f;
		m_CameraBase.CameraRotSpeed = 100f;
		m_CameraBase.transform.position = StartPos1.transform.position;
		m_CameraBase.ViewTarget = target;
		m_CameraBase.SetFOV(33.0f, 100f);
	}

	/// <summary>
	/// Each call adds a new TweenPosition that moves this object's local position from where it is
	/// now to StartDirection1's local position after its delay; nothing happens when
	/// StartDirection1 is not assigned.
	/// </summary>
	public virtual void SetStartDirection1()
	{
		if ((StartDirection1 == null) == false)
		{
			TweenPosition tween = this.gameObject.AddComponent<TweenPosition>();
			tween.delay = StartDirection1.delay;
			tween.duration = StartDirection1.time;
			tween.from = base.transform.localPosition;
			tween.to = StartDirection1.transform.localPosition;
			tween.animationCurve = StartDirection1.animationCurve;
		}
	}

	public virtual void SetStartCamPos2(Transform target)
	{
		ChangeStateLD(CameraType.CCTV);
		m_CameraBase.CameraPosSpeed = 100f;
		m_CameraBase.CameraRotSpeed = 100f;
		m_CameraBase.transform.position = StartPos2.transform.position;
		m_CameraBase.ViewTarget = target;
		m_CameraBase.SetFOV(33.0f, 100f);
	}

	public virtual void SetStartDirection2()
	{
		if ((StartDirection2 == null) == false)
		{
			TweenPosition tween = this.gameObject.AddComponent<TweenPosition>();
			tween.delay = StartDirection2.delay;
			tween.duration = StartDirection2.time;
			tween.from = base.transform.localPosition;
			tween.to = StartDirection2.transform.localPosition;
			tween.animationCurve = StartDirection2.animationCurve;
		}
	}

	public virtual void SetFirstMoveFollowCam()
	{
		ChangeStateLD(CameraType.FOLLOW_LOOKAT);
		CameraFollowLookAt Cam = m_CameraBase as CameraFollowLookAt;
		Cam.CameraPosSpeed = 1.5f;
		Cam.CameraRotSpeed = 20f;
		Cam.Distance = 10f;
		Cam.ViewTargetPosOffset = new Vector3(0f, 2f, 0f);
		Cam.RotationHor = 50.0f;
		Cam.RotationVer = -40.0f;
		m_CameraBase.SetFOV(33.0f, 100f);
	}

	/// <summary>
	/// Stops pending coroutines such as SkillEndCoroutine, then switches to the look-at follow
	/// behaviour. With no argument the stored Target is given to m_CameraBase as its view target
	/// before the switch; with one, it replaces the stored Target.
	/// </summary>
	public virtual void SetFollowCam(Transform target = null)
	{
		StopAllCoroutines();

		if (null == target)
		{
			m_CameraBase.ViewTarget = this.Target;
		}
		else
		{
			this.Target = target;
		}

		ChangeStateLD(CameraType.FOLLOW_LOOKAT);
		CameraFollowLookAt Cam = m_CameraBase as CameraFollowLookAt;
		Cam.DeActiveShake();
		Cam.CameraPosSpeed = 6f;
		Cam.CameraRotSpeed = 4f;
		Cam.Distance = 10f;
		Cam.ViewTargetPosOffset = new Vector3(0f, 2f, 0f);
		Cam.RotationHor = 50.0f;
		Cam.RotationVer = -40.0f;
		m_CameraBase.SetFOV(33.0f, 100f);
	}

	/// <summary>
	/// Stops pending coroutines, clears the skill flag and stores link, then switches to the group
	/// look-at behaviour and picks one of two layouts; bUpdateImmediate makes the camera jump to
	/// the result through ImmediateUpdate.
	/// </summary>
	public virtual void SetBattleCam(Transform[] arrTarget, int link
		, bool bUpdateImmediate = false)
	{
		StopAllCoroutines();
		IsSkillAnimation = false;
		CurrentLink = link;

		ChangeStateLD(CameraType.FOLLOW_GROUP_LOOKAT);
		CameraFollowGroupLookAt Cam = m_CameraBase as CameraFollowGroupLookAt;
		Cam.DeActiveShake();
		Cam.CameraPosSpeed = 2f;
		Cam.CameraRotSpeed = 4f;
		Cam.ActiveGroupTarget(arrTarget);

		// Overhead layout for MODE2, or for AUTO when link is 2; e.g. AUTO with link 2 gets
		// distance 15 looking straight down (-90), while AUTO with link 1, or MODE1 with any link,
		// gets the angled layout at distance 18.
		if (CamModeType == CameraModeType.MODE2 || (CamModeType == CameraModeType.AUTO && CurrentLink == 2))
		{
			Cam.Distance = 15f;
			Cam.IsAutoDistance = true;
			Cam.ViewTargetPosOffset = new Vector3(0f, 0f, 0f);
			Cam.RotationHor = 30f;
			Cam.RotationVer = -90f;
		}
		else
		{
			Cam.Distance = 18f;
			Cam.IsAutoDistance = false;
			Cam.ViewTargetPosOffset = new Vector3(0.5f, -1f, -1f);
			Cam.RotationHor = 30f;
			Cam.RotationVer = -40f;
		}
		
		Cam.ViewportMoveSpeed = 5f;
		// Uses the frame time of this call: 5 × deltaTime × 3, about 0.25 at 60 frames per second,
		// and the value stays fixed until SetBattleCam runs again.
		Cam.DistanceSensitivity = Cam.ViewportMoveSpeed * Time.deltaTime * 3f;
		Cam.InViewportRange = new Vector3(0.1f, 0f, 0f);

		m_CameraBase.SetFOV(33.0f, 100f);

		Cam.GroupTargetMoveSensitivity = new Vector3(1f, 1f, 1f);

		if (bUpdateImmediate)
		{
			Cam.ImmediateUpdate();
		}
	}

	public virtual void SetSkillStartCam(int useSkillSlot, LDPlayerController ldPlayerController)
	{
	}

	/// <summary>
	/// Returns to the battle layout immediately with the stored link, then re-issues FOV 33 with a
	/// second argument of 10 instead of the 100 SetBattleCam passed.
	/// </summary>
	public virtual void SetSkillEndCam()
	{
		IsSkillAnimation = false;

		SetBattleCam(null, CurrentLink, true);
		m_CameraBase.SetFOV(33.0f, 10f);
	}

	/// <summary>
	/// Calls SetSkillEndCam after fTime seconds; when started on this component, any SetBattleCam
	/// or SetFollowCam call before then stops it through StopAllCoroutines.
	/// </summary>
	protected IEnumerator SkillEndCoroutine(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		SetSkillEndCam();
	}
}
