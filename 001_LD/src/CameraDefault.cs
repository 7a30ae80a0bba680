using UnityEngine;

/// <summary>
/// Camera mode that stays where it is and keeps turning toward the view target.
/// </summary>
public class CameraDefault : CameraBase
{
	protected override void LateUpdate()
	{
		if (ViewTarget != null)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(GetViewTargetPosition() - transform.position), Mathf.Clamp01(CameraRotSpeed * Time.deltaTime));

		base.LateUpdate();
	}
}
