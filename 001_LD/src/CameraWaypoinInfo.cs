using System;
using UnityEngine;

/// <summary>
/// One waypoint of CameraWaypoint: where to go (ViewTarget's position and rotation), how long the
/// two tweens take, and which of them waits DelayTime first.
/// </summary>
[Serializable]
public class CameraWaypoinInfo
{
	public enum DeltaValueType
	{
		NONE,
		POSITION,
		ROTATION,
	}

	public Transform ViewTarget;
	public UITweener.Method method = UITweener.Method.Linear;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
	public DeltaValueType eDeltaValueType = DeltaValueType.NONE;
	public float DelayTime = 0.0f;
	public float PosDuration = 1.0f;
	public float RotDuration = 1.0f;
}
