/*
 * A homing projectile that steers toward a target pawn or a fixed vTargetLocation. On each
 * direction query it blends the straight line to the target with its previous heading by
 * fGuidIntensity. When its trigger touches the target, or any non-projectile object when it has no
 * target pawn, it reports the hit controllers to its instigator and terminates.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDProjectile_Guidance : LDProjectile
{
	public float fGuidIntensity = 1.0f;
	public Vector3 vTargetLocation;
	public LDEFXLocator kEFXLocator;
	protected Vector3 vPrevDirection;
	protected Vector3 vPrevLocation;

	public override void OnInitialize( )
	{
		base.OnInitialize( );

		vPrevDirection = transform.forward;
		vPrevLocation = transform.position;
	}

	public override Vector3 GetDirection()
	{
		// With no pawn and a zero target location there is nothing to steer toward, so the
		// projectile keeps flying forward.
		if( kTargetPawn == null && vTargetLocation.magnitude <= 0 )
		{
			return transform.forward;
		}

		if( kTargetPawn != null )
		{
			// The spine locator is looked up once and cached, and the pawn's own position is used
			// when no locator is found.
			if( kEFXLocator == null && kTargetPawn.kLocaleChunk != null )
			{
				kEFXLocator = kTargetPawn.kLocaleChunk.FindLocator( LDEFXAttachSlot.Attach_Spine );
			}

			vTargetLocation = ( kEFXLocator != null ) ? kEFXLocator.transform.position : kTargetPawn.transform.position;
		}

		// fGuidIntensity 1 aims straight at the target, and lower values keep part of the previous
		// heading.
		Vector3 vDirection = Vector3.Normalize( vTargetLocation - transform.position ) * fGuidIntensity + vPrevDirection * ( 1 - fGuidIntensity );
		transform.rotation = Quaternion.LookRotation( vDirection );

		return vDirection;
	}

	public override void OnUpdate( float fDeltaTime )
	{
		base.OnUpdate( fDeltaTime );
		vPrevLocation = CachedTrans.position;
	}

	public override void OnTriggerEnter( Collider kInstigatedBy )
	{
		// A hit counts only for the assigned target. Without a target, anything other than itself
		// and other Projectile objects counts.
		if( ( kTargetPawn != null && kTargetPawn.gameObject == kInstigatedBy.gameObject ) ||
		    ( kTargetPawn == null && kInstigatedBy.gameObject != null && kInstigatedBy.gameObject != gameObject && kInstigatedBy.gameObject.GetComponent<Projectile>( ) == null ) )
		{
			OnHitTargets( new GameObject[]{ kInstigatedBy.gameObject } );
		}
	}

	public override void OnHitTargets( GameObject[] arrSubjects )
	{
		// Objects without an LDPawn or a controller are left out, so the instigator may receive an
		// empty array.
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

		OnTerminate();
	}
}
