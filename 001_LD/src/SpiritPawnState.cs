/*
 * Defines the spirit pawn's states. The base state caches the spirit's transform and a pool of six
 * ease-in-out curves, and offers a render-bounds helper and an overridable time step. Idle makes
 * the spirit bob up and down, swinging a factor between 0 and 1 and picking a random curve at each
 * turn. At the same time it moves the spirit toward an offset beside, above and behind the owner,
 * scaled to the owner's size. Destroy removes the spirit's game object as soon as it is entered.
 */
using UnityEngine;
using System.Collections.Generic;
using BuffDataTableID = System.Int32;

public class SpiritPawnState : PawnState
{
    public Transform kSpiritTrans = null;

    public LDPawnSpirit kSpiritOwner 
    { 
        get 
        { 
            return kPawn as LDPawnSpirit; 
        } 
    }

    public LDPawn kInstigator
    {
        get
        {
            return kSpiritOwner.kPawnOwner;
        }
    }

    [HideInInspector]
    public Interpolations.EaseType enEaseType = Interpolations.EaseType.easeInOutQuad;

    [HideInInspector]
    public List<Interpolations.EaseType> ltEaseTypes = new List<Interpolations.EaseType>();

    public override void OnInitialize()
    {
        base.OnInitialize();

        kSpiritTrans = kSpiritOwner.transform;

        ltEaseTypes.Add(Interpolations.EaseType.easeInOutQuad);
        ltEaseTypes.Add(Interpolations.EaseType.easeInOutCubic);
        ltEaseTypes.Add(Interpolations.EaseType.easeInOutQuart);
        ltEaseTypes.Add(Interpolations.EaseType.easeInOutQuint);
        ltEaseTypes.Add(Interpolations.EaseType.easeInOutSine);
        ltEaseTypes.Add(Interpolations.EaseType.easeInOutExpo);
    }

    /// <summary>
    /// Starts from the source's own renderer bounds if it passes the layer check, otherwise from a
    /// zero box at the origin. With bEncapsulate it also merges direct children (not deeper
    /// descendants) whose renderers are enabled and pass the layer check.
    /// </summary>
    public virtual Bounds CalcRenderBounds( Transform kSourceTrans, bool bEncapsulate, bool bCheckLayer, int iSourceLayer)
    {
        var kBounds = kSourceTrans.renderer != null && (!bCheckLayer || (bCheckLayer && kSourceTrans.gameObject.layer.Equals(iSourceLayer))) ?
                                  kSourceTrans.renderer.bounds :
                                  new Bounds(Vector3.zero, Vector3.zero);

        if (bEncapsulate)
        {
            foreach (Transform kTrans in kSourceTrans.transform)
            {
                if (kTrans.gameObject.renderer != null && kTrans.gameObject.renderer.enabled)
                {
                    if (!bCheckLayer || (bCheckLayer && kTrans.gameObject.layer.Equals(iSourceLayer)))
                    {
                        // A zero-size starting box is replaced rather than grown, so the origin is
                        // not pulled into the result.
                        if (kBounds.extents.magnitude <= 0.0f)
                        {
                            kBounds = kTrans.gameObject.renderer.bounds;
                        }
                        else
                        {
                            kBounds.Encapsulate(kTrans.gameObject.renderer.bounds);
                        }
                    }
                }
            }
        }

        return kBounds;
    }

    /// <summary>
    /// Both the bob and the follow movement in the idle state read this, so an override changes the
    /// speed of both.
    /// </summary>
    public virtual float GetDeltaTime()
    {
        return Time.deltaTime;
    }

    public SpiritPawnState()
    {

    }
}

public class SpiritPawnState_Idle : SpiritPawnState
{
    /// <summary>
    /// Either 1 or -1; it flips each time the swing reaches 0 or 1.
    /// </summary>
    public float fDirection = 1.0f;

    public float fCurrentDeflection = 0.0f;

    /// <summary>
    /// Eased height already applied, so each frame adds only the difference to the current local
    /// height.
    /// </summary>
    public float fAccumAltitude = 0.0f;

    public float fLatestAltitude = 0.0f;

    public Vector3 vBlockOffset = Vector3.zero;

    protected EFXScaler kFXScaler = null;

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (kInstigator != null)
        {
            kFXScaler = kSpiritOwner.GetComponent<EFXScaler>();
            if (kFXScaler != null)
            {
                kFXScaler.bAdjustAtFrame = false;
            }

            var fSalce = EFXScaler.GetNormalizeScale(kInstigator.transform.lossyScale);
            var kCapsuleCol = kInstigator.transform.GetComponent<CapsuleCollider>();
            // Example: radius 0.5, height 2 and scale 1 give an offset of (-0.5, 1.7, -0.25), in
            // the owner's rotation.
            var fOffset = new Vector2(kCapsuleCol.radius, kCapsuleCol.height) * fSalce;

            vBlockOffset.x = -fOffset.x;
            vBlockOffset.y = fOffset.y - fOffset.y * 0.15f;
            vBlockOffset.z = -(fOffset.x - fOffset.x * 0.5f);
        }
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();

        var fSalce = kInstigator != null ? EFXScaler.GetNormalizeScale(kInstigator.transform.lossyScale) : 1.0f;

        // Example: factor 0.98, direction 1, delta 0.05, speed 1 gives 1.03, clamped to 1. The
        // height delta then reaches the full fDeflectionRange before the direction flips.
        fCurrentDeflection = Mathf.Clamp(fCurrentDeflection + fDirection * GetDeltaTime() * kSpiritOwner.fDeflectionSpeed, -1.0f, 1.0f);
        var fDeltaAltitude = GetDeflectionValue(enEaseType, 0.0f, kSpiritOwner.fDeflectionRange, fCurrentDeflection) - fAccumAltitude;

        if (fCurrentDeflection >= 1.0f || fCurrentDeflection <= 0.0f)
        {
            // A factor that went below zero is pulled back to 0, so the swing stays within 0 to 1.
            fCurrentDeflection = fCurrentDeflection <= 0.0f ? 0.0f : 1.0f;

            fDirection *= -1.0f;
            enEaseType = ltEaseTypes[ Random.Range(0, ltEaseTypes.Count)];
        }

        fAccumAltitude += fDeltaAltitude;
        // Only the applied delta is scaled by the owner's size; fAccumAltitude keeps the unscaled
        // value.
        fLatestAltitude = kSpiritTrans.localPosition.y + fDeltaAltitude * (kInstigator != null ? fSalce : 1.0f);

        kSpiritTrans.localPosition = new Vector3 (kSpiritTrans.localPosition.x,
                                                  fLatestAltitude,
                                                  kSpiritTrans.localPosition.z);
        if (kInstigator != null)
        {

            // Each frame it moves by a fraction fMoveSpeed × delta time toward the target, for
            // example 2 × 0.016 = 0.032. The target is the owner's position plus the rotated block
            // offset and the scaled extra offset.
            kSpiritTrans.position = CameraBase.Vector3Lerp(kSpiritTrans.position,
                                                           kInstigator.transform.position + (kInstigator.transform.rotation * (vBlockOffset + (kSpiritOwner.vPositionOffset * fSalce))),
                                                           kSpiritOwner.fMoveSpeed * GetDeltaTime());

            if (kFXScaler != null)
            {
                // Resizes the effect and its particles to the owner's current scale every frame.
                kFXScaler.transform.localScale = Vector3.one * fSalce;
                kFXScaler.AdjustParticleScale(fSalce);
            }
        }
    }

    public virtual float GetDeflectionValue(Interpolations.EaseType enEaseType, float fStart, float fEnd, float fFactor)
    {
        return Interpolations.ProcessEasyMethod(enEaseType, fStart, fEnd, fFactor);
    }
}

public class SpiritPawnState_Destroy : SpiritPawnState
{
    public override void OnEnterState()
    {
        // Unity removes the object at the end of the frame, not at once.
        Object.Destroy(kSpiritOwner.gameObject);
    }
}
