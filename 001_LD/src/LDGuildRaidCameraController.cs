/*
 * Guild-raid variant whose SetBattleCam follows the same steps as LDCameraController but with its
 * own two layouts, and whose skill-start hook does nothing.
 */
using UnityEngine;

public class LDGuildRaidCameraController : LDCameraController
{
	public override void SetBattleCam(Transform[] arrTarget, int link
		, bool bUpdateImmediate = false)
	{
		StopAllCoroutines();
		IsSkillAnimation = false;
		CurrentLink = link;

		ChangeStateLD(CameraType.FOLLOW_GROUP_LOOKAT);
		CameraFollowGroupLookAt cam = m_CameraBase as CameraFollowGroupLookAt;
		cam.DeActiveShake();
		cam.CameraPosSpeed = 2f;
		cam.CameraRotSpeed = 4f;
		cam.ActiveGroupTarget(arrTarget);

		// Wide side-on layout for MODE1, or for AUTO when link is 1; e.g. AUTO with link 2, or
		// MODE2, falls to the steeper layout at distance 16 and pitch -60, and neither branch
		// turns on auto distance.
		if (CamModeType == CameraModeType.MODE1 || (CamModeType == CameraModeType.AUTO && CurrentLink == 1))
		{
			cam.Distance = 18f;
			cam.IsAutoDistance = false;
			cam.ViewTargetPosOffset = new Vector3(-4f, 2f, 10f);
			cam.RotationHor = -9f;
			cam.RotationVer = -15f;
		}
		else
		{
			cam.Distance = 16f;
			cam.IsAutoDistance = false;
			cam.ViewTargetPosOffset = new Vector3(0f, -1f, -4f);
			cam.RotationHor = 30f;
			cam.RotationVer = -60f;
		}
		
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
