/*
 * A homing projectile that is marked live once it has a caster and target. On each update it turns
 * toward the target's pawn root and steps toward a point jittered by up to 0.1 on each axis. Once
 * it is within one step, it fires its callback once, attaches to the target and is destroyed two
 * seconds later. Losing the target, its stats or its HP destroys it at once.
 */
using System;

using static RowDataContainer.TableData;

using UnityEngine;
using Debug = UnityEngine.Debug;


public class DirectionProjectile : ProjectileBase
{
	protected bool bLive = false;

	public override void SetProjectileInfo(LDPlayerController NewCaster, LDPlayerController NewTarget, float Speed, Action<LDPlayerController> FireFunction)
	{
		base.SetProjectileInfo(NewCaster, NewTarget, Speed, FireFunction);

		bLive = true;
		
		if (Caster.GetPawnTransform() != null)
		{
			CachedTrans.LookAt(Caster.GetPawnTransform().forward); 
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (bLive && Target != null && CachedTrans != null && Target.GetLDPawnStat() != null
			&& Target.GetLDPawnStat().HP > 0.0f)
		{
			CachedTrans.LookAt(Target.GetPawnRoot().position);

			CachedTrans.position = Vector3.MoveTowards(CachedTrans.position,
				Target.GetPawnRoot().position + Variable.GetVector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f)), MoveSpeed * UpdateTime);

			if ((Target.GetPawnRoot().position - CachedTrans.position).magnitude < MoveSpeed * UpdateTime)
			{
				if (OnFire != null)
				{
					OnFire(Target);
				}
				
				bLive = false;
				CachedTrans.parent = Target.GetPawnRoot();
				UnityEngine.Object.Destroy(gameObject, 2.0f);
			}
		}
		else if (bLive)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
