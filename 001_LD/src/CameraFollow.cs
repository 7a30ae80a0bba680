using UnityEngine;

/// <summary>
/// Camera mode that moves with the view target, keeping the offset it had when the mode began
/// (or last lost its target), without turning.
/// </summary>
public class CameraFollow : CameraBase
{
	protected Transform kFollowedTarget;
	protected Vector3 vFollowOffset;

	protected override void LateUpdate()
	{
		if (ViewTarget != null)
		{
			if (kFollowedTarget != ViewTarget)
			{
				kFollowedTarget = ViewTarget;
				vFollowOffset = transform.position - ViewTarget.position;
			}

			transform.position = Vector3Lerp(transform.position, ViewTarget.position + vFollowOffset, CameraPosSpeed * Time.deltaTime);
		}

		base.LateUpdate();
	}
}
