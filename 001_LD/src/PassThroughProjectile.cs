/*
 * A straight-line projectile that flies along the caster-to-target direction at MoveSpeed on each
 * throttled tick. It calls OnFire once for each opposing-team pawn it passes through on the Player
 * or Enemy layers. It destroys itself after LifeTime seconds or after travelling more than
 * MaxDistance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PassThroughProjectile : ProjectileBase {
	public float MaxDistance = 5f;
	public float LifeTime = 5f;
	/// <summary>
	/// Stays false until SetProjectileInfo runs, so ticks and trigger contacts before setup do
	/// nothing.
	/// </summary>
	protected bool bLive = false;
	protected List<Transform> HitedList = new List<Transform>();
	
	private float StartTime;
	private float Distance;
	private int TeamNumber;
	private Vector3 Direction = Vector3.zero;
	
	public override void SetProjectileInfo(LDPlayerController NewCaster, LDPlayerController NewTarget, float Speed, Action<LDPlayerController> FireFunction)
	{
		base.SetProjectileInfo (NewCaster, NewTarget, Speed, FireFunction);
		
		bLive = true;
		// When caster and target share a position, the normalized difference is zero and the
		// projectile falls back to its own forward axis.
		Direction = (NewTarget.GetPawnPosition() - Caster.GetPawnPosition()).normalized;
		if(Direction == Vector3.zero)
			Direction = transform.forward;
		
		StartTime = Time.time;
		Distance = 0;
		TeamNumber = Caster.GetLDPawnStat().TeamNumber;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(bLive)
		{
			if(other.gameObject.layer == LayerMask.NameToLayer("Player") || other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			{
				// HitedList keeps one entry per transform, so each pawn is fired on only once.
				// OnFire is called without a null check, so a FireFunction must be supplied.
				if(!HitedList.Contains(other.transform))
				{
					if(other.GetComponent<LDPawn>().kLDPlayerController.GetLDPawnStat().TeamNumber != TeamNumber)
					{
						OnFire(other.GetComponent<LDPawn>().kLDPlayerController);
						HitedList.Add(other.transform);
					}
				}
			}	
		}
	}
	
	public override void OnUpdate ()
	{
		base.OnUpdate ();
		
		if(bLive)
		{
			// Moves exactly MoveSpeed * UpdateTime per tick. For example, with speed 10, a 0.05 s
			// tick and MaxDistance 5, Distance reaches 5.0 after 10 ticks and passes 5 on the
			// 11th, which destroys the projectile.
			CachedTrans.position = Vector3.MoveTowards(CachedTrans.position, CachedTrans.position + Direction * MoveSpeed * UpdateTime, MoveSpeed * UpdateTime);
			CachedTrans.LookAt(CachedTrans.position + Direction);
			Distance += (MoveSpeed * UpdateTime);
			if((Time.time - StartTime > LifeTime) || (Distance > MaxDistance))
			{
				bLive = false;
				GameObject.Destroy(gameObject);	
			}	
		}
	}
}
