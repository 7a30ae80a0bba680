using UnityEngine;

/// <summary>
/// Camera mode that keeps Distance from the view target at RotationHor and RotationVer degrees;
/// IsBlockUpdate holds it where it is.
/// </summary>
public class CameraOrbit : CameraFollowLookAt
{
	public bool IsBlockUpdate = false;

	protected override void LateUpdate()
	{
		if (IsBlockUpdate)
			return;

		base.LateUpdate();
	}
}
