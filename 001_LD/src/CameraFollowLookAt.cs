using UnityEngine;

/// <summary>
/// Camera mode that stays Distance away from the view target, at RotationHor degrees around it
/// and RotationVer degrees of pitch (negative looks down), and looks at it.
/// </summary>
public class CameraFollowLookAt : CameraBase
{
	public float RotationHor = 0.0f;
	public float RotationVer = -30.0f;

	protected override void LateUpdate()
	{
		Vector3 vLookAt;
		if (GetLookAtPosition(out vLookAt))
		{
			transform.position = Vector3Lerp(transform.position, CalcCameraPosition(vLookAt), CameraPosSpeed * Time.deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vLookAt - transform.position), Mathf.Clamp01(CameraRotSpeed * Time.deltaTime));
		}

		base.LateUpdate();
	}

	protected virtual bool GetLookAtPosition(out Vector3 vLookAt)
	{
		vLookAt = ViewTarget != null ? ViewTarget.position + ViewTargetPosOffset : Vector3.zero;
		return ViewTarget != null;
	}

	protected virtual Vector3 CalcCameraPosition(Vector3 vLookAt)
	{
		return vLookAt + Quaternion.Euler(-RotationVer, RotationHor, 0.0f) * Vector3.back * Distance;
	}

	/// <summary>
	/// Puts the camera at once where it is heading.
	/// </summary>
	public virtual void ImmediateUpdate()
	{
		Vector3 vLookAt;
		if (!GetLookAtPosition(out vLookAt))
			return;

		transform.position = CalcCameraPosition(vLookAt);
		transform.rotation = Quaternion.LookRotation(vLookAt - transform.position);
	}
}
