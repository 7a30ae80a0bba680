/*
 * Extends the pass-through projectile so that, after the straight-line step, it also homes on the
 * target's root. When it gets within one step of the target it fires once, parents itself to the
 * target and is destroyed after 2 seconds. If the target is gone or has no HP left, the live
 * projectile is destroyed at once.
 */
using UnityEngine;
using System;

public class TargetPassProjectile : PassThroughProjectile {
	public override void OnUpdate ()
	{
		base.OnUpdate ();
		if(bLive && Target != null && CachedTrans != null && Target.GetLDPawnStat() != null && Target.GetLDPawnStat().HP > 0)
		{
			CachedTrans.LookAt(Target.GetPawnRoot().position);
			// The aim point is the target root offset by a random amount in [-0.1, 0.1] on each
			// axis, so repeated shots do not land on the same point.
			CachedTrans.position = Vector3.MoveTowards(CachedTrans.position, Target.GetPawnRoot().position + Variable.GetVector3(UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f),UnityEngine.Random.Range(-0.1f,0.1f)), MoveSpeed * UpdateTime);
			// The hit test uses the unjittered root and one step's length, MoveSpeed * UpdateTime.
			if((Target.GetPawnRoot().position - CachedTrans.position).magnitude < MoveSpeed * UpdateTime)
			{
				if(OnFire != null)
				{
					OnFire(Target);	
				}
				bLive = false;
				CachedTrans.parent = Target.GetPawnRoot();
				GameObject.Destroy(gameObject, 2f);
			}
		}
		else
		{
			// The bLive check matters because the base step may already have ended the projectile
			// at its distance or lifetime limit.
			if(bLive)
			{
				GameObject.Destroy(gameObject);	
			}
		}
	}
}
