using UnityEngine;

/// <summary>
/// Turns this object (the lobby camera) smoothly toward target + vOffset, at speed per second.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
	public Transform	target;
	public float		speed	= 1.0f;
	public Vector3		vOffset	= Vector3.zero;

	void LateUpdate()
	{
		if (target == null)
			return;

		Vector3 vDirection = target.position + vOffset - transform.position;
		if (vDirection.sqrMagnitude <= 0.0f)
			return;

		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vDirection), Mathf.Clamp01(speed * Time.deltaTime));
	}
}
