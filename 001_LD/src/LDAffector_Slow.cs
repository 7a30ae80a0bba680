/*
 * Applies a slow debuff by scaling the player's default animation speed. Entering spawns an
 * optional effect and finishing returns it to the pool. Both then recompute the speed from the
 * affectors the slow set's GetRemainAffectors reports, so overlapping slows do not stack and only
 * the lowest factor counts.
 */
using UnityEngine;
using System;

/*

#LDAffector_Slow
속도 디버프

Args
Values[0]	--	속도값	--	기본값 0.5 [

*/

public class LDAffector_Slow : LDAffector_StatBuff
{
    public LDAffectorSet_Slow kAffectorSlowSet { get { return kAffectorSet as LDAffectorSet_Slow; } }


    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
        // BuffCode is reused as the interval time, and a non-positive Duration is stored as -1.
        this.fRemainIntervalTime = this.fIntervalTime = kProperty.BuffCode;
        this.fRemainTime = kProperty.Duration;
        if (kProperty.Duration <= 0f)
            this.fRemainTime = -1f;
    }

    public override void OnWhileAffector()
    {
    }

    public override void OnIntervalAffector()
    {
    }

    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
        base.OnWasOverlaped(kOverlapedAffector);
    }

    public override void ApplyBuff()
    {
        // Starting at 1.0 brings the normal speed back when no slows remain. With factors 0.5 and
        // 0.7 the result is 0.5.
        float speed = 1.0f;
        LDAffector_Slow[] slows = kAffectorSlowSet.GetRemainAffectors();
        if (slows != null
            && slows.Length > 0)
        {
            foreach (LDAffector_Slow slow in slows)
            {
                if (speed > slow.kProperty.Values[0])
                    speed = slow.kProperty.Values[0];
            }
        }
        kPlayerController.SetDefaultAnimationSpeed(speed);
    }

    public override void OnEnterAffector()
    {
        if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
        {
            kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
            if (kEFXObject != null)
            {
                kPawn.EFXAttachToLocator(kEFXObject);
            }
        }
        ApplyBuff();
    }

    public override void OnFinishAffector()
    {
        if (kEFXObject != null)
        {
            // If the pool does not take the effect back, the effect is destroyed instead.
            if( !Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEFXObject))
				UnityEngine.Object.Destroy( kEFXObject ) ;
            kEFXObject = null;
        }
        ApplyBuff();
    }
}
