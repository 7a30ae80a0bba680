/*
 * Immortal-mode camera that adds two CCTV placements, at StartPos1 and StartPos2, and overrides
 * SetBattleCam. The placements move at speeds 2 and 4, slower than the 100 used by the base class
 * start shots, and also set a look offset and a distance of 18.
 */
using UnityEngine;

public class LDImmortalCameraController : LDCameraController
{
	/// <summary>
	/// Places the camera at StartPos1 looking at target raised by 2 on y; SetImmortalEnterPos
	/// differs only in using StartPos2 and a raise of 1.
	/// </summary>
	public void SetImmortalStartPos(Transform target)
	{
		ChangeStateLD(CameraType.CCTV);
		m_CameraBase.CameraPosSpeed = 2f;
		m_CameraBase.CameraRotSpeed = 4f;
		m_CameraBase.transform.position = StartPos1.transform.position;
		m_CameraBase.ViewTarget = target;
		m_CameraBase.ViewTargetPosOffset = Variable.GetVector3(0f, 2f, 0f);
		m_CameraBase.SetFOV(33.0f, 100f);
        m_CameraBase.Distance = 18f;
	}

	public void SetImmortalEnterPos(Transform target)
	{
		ChangeStateLD(CameraType.CCTV);
		m_CameraBase.CameraPosSpeed = 2f;
		m_CameraBase.CameraRotSpeed = 4f;
		m_CameraBase.transform.position = StartPos2.transform.position;
		m_CameraBase.ViewTarget = target;
		m_CameraBase.ViewTargetPosOffset = Variable.GetVector3(0f, 1f, 0f);
		m_CameraBase.SetFOV(33.0f, 100f);
        m_CameraBase.Distance = 18f;
	}

	public override void SetBattleCam(Transform[] arrTarget, int link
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

		// START shares AUTO's value 0, so this keeps the base rule: MODE2, or AUTO with link 2,
		// gets the overhead layout, and every other case uses the angled layout at distance 16
		// instead of the base class's 18.
		if (CamModeType == CameraModeType.MODE2 || (CamModeType == CameraModeType.START && CurrentLink == 2))
		{
			Cam.Distance = 15f;
			Cam.IsAutoDistance = true;
			Cam.ViewTargetPosOffset = new Vector3(0f, 0f, 0f);
			Cam.RotationHor = 30f;
			Cam.RotationVer = -90f;
		}
		else
		{
			Cam.Distance = 16f;
			Cam.IsAutoDistance = false;
			Cam.ViewTargetPosOffset = new Vector3(0.5f, -1f, -1f);
			Cam.RotationHor = 30f;
			Cam.RotationVer = -40f;
		}
		
		Cam.ViewportMoveSpeed = 5f;
		Cam.DistanceSensitivity = Cam.ViewportMoveSpeed * Time.deltaTime * 3f;
		Cam.InViewportRange = new Vector3(0.1f, 0f, 0f);

		m_CameraBase.SetFOV(33.0f, 100f);

		Cam.GroupTargetMoveSensitivity = new Vector3(1f, 1f, 1f);

		if (bUpdateImmediate)
		{
			Cam.ImmediateUpdate();
		}
	}
}
