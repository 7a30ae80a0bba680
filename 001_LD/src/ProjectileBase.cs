/*
 * Holds the caster, target, speed and hit callback of a projectile and throttles its per-frame
 * logic. Update calls the virtual OnUpdate only when more than UpdateTime seconds have passed
 * since the last call. SetProjectileInfo must run before subclasses use CachedTrans.
 */
using UnityEngine;
using System;

public class ProjectileBase : MonoBehaviour {
	protected LDPlayerController Caster;
	protected LDPlayerController Target;
	protected float MoveSpeed;
	protected Transform CachedTrans;
	public float UpdateTime;
	private float LastUpdateTime;
	public Action<LDPlayerController> OnFire;
	
	public virtual void SetProjectileInfo(LDPlayerController NewCaster, LDPlayerController NewTarget, float Speed, Action<LDPlayerController> FireFunction)
	{
		Caster = NewCaster;
		Target = NewTarget;
		MoveSpeed = Speed;
		CachedTrans = transform;
		OnFire = FireFunction;
	}

	public virtual void Update () {
		// The comparison is strict, so with UpdateTime 0 OnUpdate runs on every frame in which
		// Time.time has advanced.
		if(Time.time - LastUpdateTime > UpdateTime)
		{
			LastUpdateTime = Time.time;
			OnUpdate();
		}
	}

	public virtual void OnUpdate () {
	}
}
