/*
 * Exposes a Spine Skeleton, a LateUpdate call, and three bone-update events that hand subscribers
 * the SkeletonRenderer.
 */
using UnityEngine;
using Spine;

public delegate void UpdateBonesDelegate (SkeletonRenderer skeletonRenderer);

public interface ISkeletonAnimation
{
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;
	
	void LateUpdate ();
	
	Spine.Skeleton Skeleton
	{
		get;
	}
}
