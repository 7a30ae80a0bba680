/*
 * A shield stat buff that sets its duration and interval from its property, attaches its visual
 * effect on entry, and returns that effect on finish. The per-frame and per-interval hooks are
 * overridden with empty bodies.
 */
using UnityEngine;

public class LDAffector_Shield : LDAffector_StatBuff
{
    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        // BuffCode is used as the interval length for both the interval and its countdown.
        this.fRemainIntervalTime = this.fIntervalTime = kProperty.BuffCode;
        if (kProperty.Duration > 0f)
        {
            fRemainTime = kProperty.Duration;
        }
        else
        {
            // A Duration of 0 or below stores -1 as the remaining time.
            fRemainTime = -1f;
        }
    }

    public override void OnWhileAffector()
    {

    }

    public override void OnIntervalAffector()
    {

    }

    /// <summary>
    /// Overlap handling is left entirely to the base class.
    /// </summary>
    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
        base.OnWasOverlaped(kOverlapedAffector);
    }

    /// <summary>
    /// An empty value or "0" in BuffEffect skips the effect. A loaded effect is attached to the
    /// pawn's locator.
    /// </summary>
    public override void OnEnterAffector()
    {
        if (string.IsNullOrEmpty(kProperty.BuffEffect) == false && kProperty.BuffEffect != "0")
        {
            kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect, Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            if (kEFXObject != null)
            {
                kPawn.EFXAttachToLocator(kEFXObject);
            }
        }
    }

    /// <summary>
    /// An effect that the pool does not take back is destroyed, and the reference is cleared either
    /// way.
    /// </summary>
    public override void OnFinishAffector()
    {
        if (kEFXObject != null)
        {
            if (Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }
    }
}
