/*
 * Intro variant whose battle camera uses one fixed low, side-on layout regardless of CamModeType
 * and link.
 */
using UnityEngine;

public class LDIntroCameraController : LDCameraController
{
	public override void SetBattleCam(Transform[] arrTarget, int link
		, bool bUpdateImmediate = false)
	{
		// Unlike the other variants this does not store link, so CurrentLink keeps its earlier
		// value for ChangeNextCamMode and SetSkillEndCam.
		StopAllCoroutines();
		IsSkillAnimation = false;

		ChangeStateLD(CameraType.FOLLOW_GROUP_LOOKAT);
		CameraFollowGroupLookAt cam = m_CameraBase as CameraFollowGroupLookAt;
		cam.DeActiveShake();
		cam.CameraPosSpeed = 2f;
		cam.CameraRotSpeed = 4f;
		cam.ActiveGroupTarget(arrTarget);

		cam.Distance = 16f;
		cam.IsAutoDistance = false;
		cam.ViewTargetPosOffset = new Vector3(-2f, 0f, 10f);
		cam.RotationHor = 5f;
		cam.RotationVer = -10f;
		
		cam.ViewportMoveSpeed = 5f;
		cam.DistanceSensitivity = cam.ViewportMoveSpeed * Time.deltaTime * 3f;
		cam.InViewportRange = new Vector3(0.1f, 0f, 0f);

		m_CameraBase.SetFOV(33.0f, 100f);

		cam.GroupTargetMoveSensitivity = new Vector3(1f, 1f, 1f);

		if (bUpdateImmediate)
		{
			cam.ImmediateUpdate();
		}
	}

	public override void SetSkillStartCam(int useSkillSlot, LDPlayerController ldPlayerController)
	{
	}
}
