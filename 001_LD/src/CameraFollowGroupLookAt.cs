using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follow-look-at camera for a group: it looks at the centre of the group's targets (the view
/// target alone when none are set). With IsAutoDistance the distance grows with the group's spread
/// so everyone stays in view.
/// </summary>
public class CameraFollowGroupLookAt : CameraFollowLookAt
{
	public bool IsAutoDistance = false;
	public float ViewportMoveSpeed = 5.0f;
	public float DistanceSensitivity = 0.25f;
	public Vector3 InViewportRange = Vector3.zero;
	public Vector3 GroupTargetMoveSensitivity = Vector3.one;

	protected List<Transform> ltGroupTargets = new List<Transform>();
	protected Vector3 vGroupCenter = Vector3.zero;
	protected float fAutoDistance = 0.0f;

	/// <summary>
	/// A null array keeps the group already set.
	/// </summary>
	public virtual void ActiveGroupTarget(Transform[] arrTargets)
	{
		if (arrTargets == null)
			return;

		ltGroupTargets.Clear();
		ltGroupTargets.AddRange(arrTargets);
	}

	protected override bool GetLookAtPosition(out Vector3 vLookAt)
	{
		ltGroupTargets.RemoveAll(x => x == null);

		if (ltGroupTargets.Count <= 0)
		{
			fAutoDistance = 0.0f;
			return base.GetLookAtPosition(out vLookAt);
		}

		Bounds kBounds = new Bounds(ltGroupTargets[0].position, Vector3.zero);
		foreach (Transform kTarget in ltGroupTargets)
			kBounds.Encapsulate(kTarget.position);

		// The centre follows the group at GroupTargetMoveSensitivity per axis and ViewportMoveSpeed.
		Vector3 vStep = Vector3.Scale(kBounds.center - vGroupCenter, GroupTargetMoveSensitivity);
		vGroupCenter = Vector3.Magnitude(vGroupCenter) <= 0.0f ? kBounds.center : vGroupCenter + vStep * Mathf.Clamp01(ViewportMoveSpeed * Time.deltaTime);

		// Spread beyond InViewportRange pushes the camera back by DistanceSensitivity per unit.
		float fSpread = Mathf.Max(0.0f, kBounds.extents.magnitude - InViewportRange.magnitude);
		fAutoDistance = IsAutoDistance ? fSpread * (1.0f + DistanceSensitivity) : 0.0f;

		vLookAt = vGroupCenter + ViewTargetPosOffset;
		return true;
	}

	protected override Vector3 CalcCameraPosition(Vector3 vLookAt)
	{
		return vLookAt + Quaternion.Euler(-RotationVer, RotationHor, 0.0f) * Vector3.back * (Distance + fAutoDistance);
	}

	public override void ImmediateUpdate()
	{
		vGroupCenter = Vector3.zero;
		base.ImmediateUpdate();
	}
}
