/*
 * Moves the camera through an ordered list of waypoints by tweening its position and rotation
 * toward each chosen waypoint's view target. The three navigation methods update the shared index
 * and current waypoint, then call UpdateTween, which starts both tweens from the camera's present
 * transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraWaypoint : CameraBase
{
	/// <summary>
	/// CurrentWaypoint stays null until a navigation call runs, so ChangeIndexTarget(0) is the way
	/// to tween to the first waypoint.
	/// </summary>
	public int WaypointIndex = 0;
	public CameraWaypoinInfo CurrentWaypoint = null;

	public List<CameraWaypoinInfo> WaypointList = new List<CameraWaypoinInfo>();

	//--------------------------------------------------
	//CameraWaypoint
	//--------------------------------------------------
	protected virtual void UpdateTween()
	{
		TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(this.gameObject, CurrentWaypoint.PosDuration);
		tweenPosition.from = this.transform.position;
		tweenPosition.to = CurrentWaypoint.ViewTarget.position;
		tweenPosition.delay = 0.0f;
		tweenPosition.method = CurrentWaypoint.method;
		tweenPosition.animationCurve = CurrentWaypoint.animationCurve;

		TweenRotation tweenRotation = UITweener.Begin<TweenRotation>(this.gameObject, CurrentWaypoint.RotDuration);
		tweenRotation.from = this.transform.rotation.eulerAngles;
		tweenRotation.to = CurrentWaypoint.ViewTarget.rotation.eulerAngles;
		tweenRotation.delay = 0.0f;
		tweenRotation.method = CurrentWaypoint.method;
		tweenRotation.animationCurve = CurrentWaypoint.animationCurve;

		// Only one tween gets DelayTime. For example, POSITION with 0.5 starts rotating at once
		// and moves after 0.5 seconds. Any other type leaves both delays at zero.
		if (CurrentWaypoint.eDeltaValueType == CameraWaypoinInfo.DeltaValueType.POSITION)
		{
			tweenPosition.delay = CurrentWaypoint.DelayTime;
		}
		else if (CurrentWaypoint.eDeltaValueType == CameraWaypoinInfo.DeltaValueType.ROTATION)
		{
			tweenRotation.delay = CurrentWaypoint.DelayTime;
		}
	}

	//--------------------------------------------------
	//Interface
	//--------------------------------------------------
	public virtual void ChangePreTarget()
	{
		if (0 < WaypointIndex)
		{
			WaypointIndex--;
			CurrentWaypoint = WaypointList[WaypointIndex];

			UpdateTween();
		}
	}

	//--------------------------------------------------
	public virtual void ChangeNextTarget()
	{
		// With 3 waypoints, index 2 is not below 2, so nothing happens. An empty list gives a
		// bound of -1 and also blocks the change.
		if (0 <= WaypointIndex && WaypointList.Count - 1 > WaypointIndex)
		{
			WaypointIndex++;
			CurrentWaypoint = WaypointList[WaypointIndex];

			UpdateTween();
		}
	}

	//--------------------------------------------------
	public virtual void ChangeIndexTarget(int index)
	{
		// An out-of-range index is ignored, which leaves the current waypoint and tweens
		// unchanged.
		if (0 <= index && WaypointList.Count > index)
		{
			WaypointIndex = index;
			CurrentWaypoint = WaypointList[WaypointIndex];

			UpdateTween();
		}
	}
}
