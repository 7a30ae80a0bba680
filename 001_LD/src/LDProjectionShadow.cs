/*
 * Places a shadow projector around a shadow source. It merges the render bounds of the source and
 * its direct children, limited to skinned meshes when any child has one, and uses the merged box
 * to set the projector's position, look-at point, orthographic size and clip planes. Release
 * destroys the projection object it drives.
 */
using UnityEngine;

public class LDProjectionShadow : ProjectionShadow
{
	public Transform kRootMotionPivot = null;

	/// <summary>
	/// Checks direct children only, not deeper descendants.
	/// </summary>
	public virtual bool CheckSkinnedMesh( Transform kSourceTrans )
	{
		for( int i = 0; i < kSourceTrans.childCount; ++i )
		{
			Transform kChild = kSourceTrans.GetChild( i );
			if( kChild == null ) continue;

			if( kChild.GetComponent<SkinnedMeshRenderer>( ) != null )
			{
				return true;
			}
		}

		return false;
	}

	public override Bounds CalcRenderBounds( Transform kSourceTrans, bool bEncapsulate, bool bCheckLayer, int iSourceLayer  )
	{
		// The source's own renderer starts the bounds when it passes the layer check. Otherwise
		// the bounds start as a zero-size box at the origin.
		Bounds kRenderBounds = ( kSourceTrans.renderer != null && ( !bCheckLayer || bCheckLayer && kSourceTrans.gameObject.layer == iSourceLayer ) ) ? kSourceTrans.renderer.bounds : new Bounds( Vector3.zero, Vector3.zero );
		if( bEncapsulate )
		{
			// When any child has a skinned mesh, only enabled skinned children are merged, and any
			// other child renderers are ignored.
			if( CheckSkinnedMesh( kSourceTrans ) )
			{
				for( int i = 0; i < kSourceTrans.childCount; ++i )
				{
					Transform kChild = kSourceTrans.GetChild( i );
					if( kChild == null ) continue;
					
					SkinnedMeshRenderer kSkinnedMeshRenderer = kChild.GetComponent<SkinnedMeshRenderer>( );
					if( kSkinnedMeshRenderer != null &&  kChild.gameObject.renderer != null && kChild.gameObject.renderer.enabled )
					{
						if( !bCheckLayer || bCheckLayer && kSourceTrans.gameObject.layer == iSourceLayer )
						{
							// Zero extents mark the bounds as still empty, so the first child
							// bounds replace them. Encapsulating instead would stretch the box to
							// include the origin.
							if( kRenderBounds.extents.magnitude <= 0 )
							{
								kRenderBounds = kSkinnedMeshRenderer.bounds;
							}
							else
							{
								kRenderBounds.Encapsulate( kSkinnedMeshRenderer.bounds );
							}
						}
					}
				}
			}
			else
			{
				for( int i = 0; i < kSourceTrans.childCount; ++i )
				{
					Transform kChild = kSourceTrans.GetChild( i );
					if( kChild == null ) continue;
					if( kChild.gameObject.renderer != null && kChild.gameObject.renderer.enabled )
					{
						if( !bCheckLayer || bCheckLayer && kSourceTrans.gameObject.layer == iSourceLayer )
						{
							if( kRenderBounds.extents.magnitude <= 0 )
							{
								kRenderBounds = kChild.gameObject.renderer.bounds;
							}
							else
							{
								kRenderBounds.Encapsulate( kChild.gameObject.renderer.bounds );
							}
						}
					}
				}
			}
		}

		return kRenderBounds;
	}

	protected override void UpdateProjector( )
	{
		if( bBlockRealtimeRender || kShadowSource == null ) return;
		Bounds kMergedBounds = CalcRenderBounds( kShadowSource, true, true, iSourceLayer );

		Vector3 vLookAt = kMergedBounds.center;
		// For example, extents (1,1,1) have a magnitude of about 1.73, which gives an orthographic
		// size of about 1.21.
		float fSize = kMergedBounds.extents.magnitude * 0.7f;

		// Starts as the distance from the light to the bounds center. Orient_CastRotation replaces
		// it below.
		float fFarClip = ( vLookAt - kLightSource.position ).magnitude;

		switch( enOrientType )
		{
		case ProjectionShadowProp.OrientType.Orient_CastPosition :
			{
				kProjectionObj.transform.position = kLightSource.position;
				break;
			}
		case ProjectionShadowProp.OrientType.Orient_CastRotation :
			{
				if( kRootMotionPivot != null )
				{
					vLookAt = kRootMotionPivot.position;
				}

				// Puts the projector behind the look-at point along the light's facing, at a
				// distance equal to the bounds' extent magnitude, so fFarClip becomes that
				// magnitude.
				kProjectionObj.transform.position = vLookAt + kLightSource.rotation * Vector3.back * kMergedBounds.extents.magnitude;
				fFarClip = ( vLookAt - kProjectionObj.transform.position ).magnitude;
				break;
			}
		}

		kProjectionObj.transform.LookAt( vLookAt );
		kProjectionObj.camera.orthographicSize = fSize;
		// The camera far plane is 1.5 times the distance and the projector's is 2 times, so a
		// distance of 4 gives 6 and 8.
		kProjectionObj.camera.farClipPlane = fFarClip + fFarClip*0.5f;
		
		// The projection object must carry a Projector, because the cast result is used without a
		// null check.
		Projector kProjector = kProjectionObj.GetComponent( typeof( Projector ) ) as Projector;
		kProjector.orthoGraphicSize = fSize;
		kProjector.nearClipPlane = 0.1f;
		kProjector.farClipPlane = fFarClip * 2.0f;
		kProjector.material.SetTexture( "_ShadowTex", kShadowTexture );
		kProjector.orthographic = enProjectionType == ProjectionShadowProp.ProjectionType.Projection_Orthographic ? true : false;
	}

	/// <summary>
	/// The reference is cleared even when it was already null, so repeated calls do nothing more.
	/// </summary>
	public void Release( )
	{
		if( kProjectionObj != null )
		{
			Destroy( kProjectionObj );
		}

		kProjectionObj = null;
	}
}
