using UnityEngine;

/// <summary>
/// Settings of one UIDirectionManager.SetAnimation run: the local position CUSTOM_MOVE ends at,
/// and the wait before any animation starts.
/// </summary>
public class CUSTOM_ANIMATION_DATA
{
	public Vector3	ToPosition	= Vector3.zero;
	public float	delayTime	= 0.0f;
}
