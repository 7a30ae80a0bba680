/*
 * A guided projectile that adds two modes on top of LDProjectile_Guidance. In the guided mode it
 * can launch at a tilted angle and blend toward its target with a guidance weight that grows over
 * time, and it hits one collider and terminates. In the single-action mode it carries a
 * ltTargetPawns list and hits each listed pawn once. Ground shots hit all live targets after a
 * delay, and other shots hit them by trigger contact or on reaching vSingleShotDestination.
 * OnHitTargets, OnTerminate and OnDestroy share the job of reporting destruction to the
 * instigator, so each mode reports it once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDProjectile_Extends : LDProjectile_Guidance
{
	public float fGuidDelay;
	public float fFireAngle = 0.0f;
	public LDEFXAttachSlot enAffectionSlot = LDEFXAttachSlot.Attach_Spine;
	public bool bSingleAction = false;
	public bool bFireToGround = false;
	public bool bUpdateUpdateStartTime = true;
	private float fStartTime;
	protected bool bWasHitted;
	/// <summary>
	/// Has no initializer, so a caller must assign it before any single-action path or
	/// GetTargetsToGameObject runs.
	/// </summary>
	[HideInInspector]public List<LDPawn> ltTargetPawns;
	[HideInInspector]public float fAccumDamageDelay = 0.0f;
	public float fGroundDamageDelay = 1.0f;
	[HideInInspector]public Vector3 vSingleShotDestination = Vector3.zero;
	/// <summary>
	/// Set by OnHitTargets in single-action mode, so the ground-delay and destination checks in
	/// OnUpdate hit the targets only once.
	/// </summary>
	[HideInInspector]private bool bApplyedAffecting = false;

	public override void OnInitialize( )
	{
		base.OnInitialize( );

		if( !bSingleAction )
		{
			// A non-zero fFireAngle turns the launch direction by that many degrees about the axis
			// Cross(forward, up), and guidance then starts at a weak 0.2 so the projectile first
			// follows that tilted arc.
			vPrevDirection = fFireAngle == 0 ? transform.forward : Quaternion.AngleAxis( fFireAngle, Vector3.Cross(transform.forward, Vector3.up) ) * transform.forward;
		}
		
		vPrevLocation = transform.position;

		fGuidIntensity = fFireAngle == 0 ? fGuidIntensity : 0.2f;
		fStartTime = Time.time;
	}

	public virtual void SetPrevDirection( Vector3 vDirection )
	{
		vPrevDirection = vDirection;
	}

	public override Vector3 GetDirection()
	{
		if( bSingleAction )
		{
			// Single-action shots do no homing. Ground shots return a zero direction and other
			// shots keep vPrevDirection.
			return bFireToGround ? Vector3.zero : vPrevDirection;
		}
		
		if( kTargetPawn == null && vTargetLocation.magnitude <= 0 )
		{
			return transform.forward;
		}

		if( kTargetPawn != null )
		{
			if( kEFXLocator == null && kTargetPawn.kLocaleChunk != null )
			{
				kEFXLocator = kTargetPawn.kLocaleChunk.FindLocator( enAffectionSlot );
			}
			
			vTargetLocation = ( kEFXLocator != null ) ? kEFXLocator.transform.position : kTargetPawn.transform.position;
		}

		// Blends the unit vector to the target with the previous direction. At weight 1 it points
		// straight at the target, and at 0.2 only a fifth of the pull comes from the target.
		Vector3 vDirection = Vector3.Normalize( vTargetLocation - transform.position ) * fGuidIntensity + vPrevDirection * ( 1 - fGuidIntensity );
		transform.rotation = Quaternion.LookRotation( vDirection );

		return vDirection;
	}

	public override void OnUpdate( float fDeltaTime )
	{
		// With bUpdateUpdateStartTime false, the update is skipped while Time.time has not moved
		// past the start time recorded in OnInitialize.
		if( !bUpdateUpdateStartTime && Time.time - fStartTime <= 0 )
		{
			return;
		}

		// The base update runs for every mode except a single-action ground shot.
		if( !bSingleAction || ( bSingleAction && !bFireToGround ) )
		{
			base.OnUpdate( fDeltaTime );
		}
		
		vPrevLocation = transform.position;

		// The weight grows by deltaTime / fGuidDelay and is clamped between its current value and
		// 1. For example, with fGuidDelay 0.5 and frames of 0.02 s it gains 0.04 per frame and
		// goes from 0.2 to 1 in 20 frames.
		fGuidIntensity = fFireAngle == 0 ? fGuidIntensity : Mathf.Clamp( fGuidIntensity + 1 / fGuidDelay * Time.deltaTime, fGuidIntensity, 1.0f );

		if( bSingleAction && bFireToGround && !bApplyedAffecting )
		{
			// A ground shot waits fGroundDamageDelay seconds of summed frame time and then hits
			// every target that is still alive.
			fAccumDamageDelay += Time.deltaTime;
			if( fAccumDamageDelay >= fGroundDamageDelay )
			{
				OnHitTargets( GetTargetsToGameObject( ) );
			}
		}
		else if( bSingleAction && !bFireToGround )
		{
			// A non-ground single shot reports its targets once when it is within 0.25 units of
			// vSingleShotDestination.
			if( !bApplyedAffecting && ( ( vSingleShotDestination - transform.position ).magnitude <= 0.25f ) )
			{
				OnHitTargets( GetTargetsToGameObject( ) );
			}
		}
	}

	public virtual GameObject[] GetTargetsToGameObject()
	{
		List<GameObject> kResult = new List<GameObject>( );
		// Iterates over a copy of the list and drops null pawns and pawns whose controller is in
		// the die state.
		foreach( LDPawn kTargetPawn in ltTargetPawns.ToArray() )
		{
			if( kTargetPawn == null || kTargetPawn.kLDPlayerController.GetCurrentState( ) is LDControlState_Die ) continue;
			kResult.Add( kTargetPawn.gameObject );
		}

		return kResult.ToArray( );
	}

	public override void AttachCollision( float fCollisionRadius )
	{
		// A non-ground single shot swaps any existing collider for a trigger box. The box is twice
		// the bounds of the target transforms, with its depth fixed at 0.5, so it can overlap all
		// targets at once.
		if( bSingleAction )
		{
			if( !bFireToGround )
			{
				Collider kCollider = GetComponent<Collider>( );
				if( kCollider != null )
				{
					Destroy( kCollider );
				}

				List<Transform> kTransformList = new List<Transform>( );
				foreach( LDPawn kLDPawn in ltTargetPawns.ToArray() )
				{
					kTransformList.Add( kLDPawn.transform );
				}
				
				BoxCollider kBoxCollider = gameObject.AddComponent<BoxCollider>( );
				if( kBoxCollider != null )
				{
					kBoxCollider.size = TransformListToBounds( kTransformList.ToArray() ).size * 2.0f;
					kBoxCollider.size = new Vector3( kBoxCollider.size.x, kBoxCollider.size.y, 0.5f );
					kBoxCollider.isTrigger = true;
				}
			}
		}
		else
		{
			// A guided projectile gets a sphere trigger of the given radius only if it has no
			// collider yet.
			Collider kCollider = GetComponent<Collider>( );
			if( kCollider == null )
			{
				SphereCollider kSphereCollider = gameObject.AddComponent<SphereCollider>( );
				if( kSphereCollider != null )
				{
					kSphereCollider.radius = fCollisionRadius;
					kSphereCollider.isTrigger = true;
				}
			}
		}
	}

	public override void OnTriggerEnter( Collider kInstigatedBy )
	{
		for( int i = 0; i < ltTargetPawns.Count; ++i )
		{
			if( ltTargetPawns[i] == null )
			{
				// Removes destroyed pawns, and the index steps back so that the entry shifted into
				// the freed slot is still checked.
				ltTargetPawns.RemoveAt( i-- );
			}
		}

		if( !bSingleAction )
		{
			// Guided mode hits the assigned target. With no target, it hits any other object that
			// is not itself a Projectile.
			if( ( kTargetPawn != null && kTargetPawn.gameObject == kInstigatedBy.gameObject ) ||
				( kTargetPawn == null && kInstigatedBy.gameObject != null && kInstigatedBy.gameObject != gameObject && kInstigatedBy.gameObject.GetComponent<Projectile>( ) == null ) )
			{
				OnHitTargets( new GameObject[]{ kInstigatedBy.gameObject } );
			}
		}
		else
		{
			// Single-action mode hits only a listed pawn that is not dying. That pawn is removed
			// from the list, so a later contact cannot hit it again.
			LDPawn kDetectedPawn = ltTargetPawns.Find( delegate( LDPawn x ) {
				return x.gameObject == kInstigatedBy.gameObject && x.kLDPlayerController.GetCurrentState( ) as LDControlState_Die == null;
			} );
			if( kDetectedPawn != null )
			{
				OnHitTargets( new GameObject[]{ kDetectedPawn.gameObject } );
				ltTargetPawns.Remove( kDetectedPawn );
			}
		}
	}

	public override void OnHitTargets( GameObject[] arrSubjects )
	{
		List<LDPlayerController> kResult = new List<LDPlayerController>( );
		foreach( GameObject kGameOBject in arrSubjects )
		{
			LDPawn kPawn = kGameOBject.GetComponent<LDPawn>( );
			if( kPawn != null && kPawn.kLDPlayerController != null )
			{
				kResult.Add( kPawn.kLDPlayerController );
			}
		}
		
		if( kInstigator != null )
			kInstigator.OnHItProjectile( this, kResult.ToArray( ) );

		// Single-action projectiles stay alive after a hit, while guided ones report their
		// destruction and terminate.
		bApplyedAffecting = bSingleAction;

		if( !bSingleAction )
		{
			if( kInstigator != null )
			{
				kInstigator.OnDestroyProjectile( this );
				// bWasHitted keeps OnTerminate from reporting the same destruction a second time.
				bWasHitted = true;
			}
			OnTerminate();
		}
	}

	public override void OnTerminate()
	{
		if( !bSingleAction && kInstigator != null && !bWasHitted )
		{
			kInstigator.OnDestroyProjectile( this );
		}
		
		Destroy( gameObject );
	}

	public override void OnDestroy()
	{
		// Single-action projectiles report their destruction from here, because OnTerminate skips
		// them.
		if( bSingleAction && kInstigator != null )
		{
			kInstigator.OnDestroyProjectile( this );
		}
	}
}
