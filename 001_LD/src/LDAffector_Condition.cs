/*
 * A stat condition, such as silence, confusion or immunity, applied to a pawn for a set duration.
 * Entry starts a short delayed coroutine on the GameManager that attaches the effect and calls
 * ApplyCondition. Confusion also retargets attacks toward friends. Finishing stops that coroutine,
 * returns the effect, and removes the condition only when no other condition with the same
 * Parameter remains in the owning LDAffectorSet_Condition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LDAffector_Condition : LDAffector_StatBuff
{
    /// <summary>
    /// This is null if the affector sits in a set of another type, and OnFinishAffector depends on
    /// it.
    /// </summary>
    public LDAffectorSet_Condition kConditionAffectorSet { get { return kAffectorSet as LDAffectorSet_Condition; } }

    /// <summary>
    /// Kept so that finishing before the delay ends can stop the pending application.
    /// </summary>
    private Coroutine kDelayCoroutine;

    public override bool AllowOverlap()
    {
        return false;
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        // BuffCode is used here as the interval length, in seconds, for both the interval and its
        // countdown.
        this.fRemainIntervalTime = this.fIntervalTime = kProperty.BuffCode;
        if (kProperty.Duration > 0f)
        {
            fRemainTime = kProperty.Duration;
        }
        else
        {
            // A Duration of 0 or below stores -1 as the remaining time, instead of a positive
            // countdown.
            fRemainTime = -1f;
        }       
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

        // Overlapping adds the new condition's Duration to the current remaining time. For
        // example, 2 seconds left plus a 5 second duration gives 7.
        this.fRemainTime += (kOverlapedAffector as LDAffector_Condition).kProperty.Duration;
    }

    public override void OnEnterAffector()
    {
        // The coroutine runs on the GameManager singleton, and its handle is kept so that
        // OnFinishAffector can stop it.
        kDelayCoroutine = Singleton<GameManager>.instance.StartCoroutine(WaitOneFrame());
    }

    IEnumerator WaitOneFrame()
    {
        // The wait is 0.1 seconds, and everything below runs only after that delay.
        yield return new WaitForSeconds(0.1f);

        // If the owner has gone or died during the delay, no effect or condition is applied.
        if (kPlayerController != null && kPlayerController.GetLDPawnStat().HP > 0f)
        {
            // An empty value or "0" in BuffEffect means there is no visual effect.
            if (string.IsNullOrEmpty(kProperty.BuffEffect) == false && kProperty.BuffEffect != "0")
            {
                // The pooled effect spawns at a fixed far-off position and is then attached to the
                // pawn's locator.
                kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect, Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
                if (kEFXObject != null)
                {
                    kPawn.EFXAttachToLocator(kEFXObject);
                }
            }

            if (TypeConverter.ConvertType(kProperty.Parameter) != TypeConverter.TYPE.UNDIFINED)
            {
                kPlayerController.GetLDPawnStat().ApplyCondition(TypeConverter.ConvertType(kProperty.Parameter));
                switch (TypeConverter.ConvertType(kProperty.Parameter))
                {
                    // Confusion clears the current target and points both the normal attack agent
                    // and the controller at the nearest friend.
                    case TypeConverter.TYPE.CONFUSION:
                        kPlayerController.SetTarget(null);
                        UsableSlotAgent normalskillAgent = kPlayerController.skillController.GetUsableAgent(kPlayerController.NormalAttackSlotIndex);

                        if (normalskillAgent != null)
                        {
                            LDUsableSlotAgent ldnormalskillAgent = normalskillAgent as LDUsableSlotAgent;
                            if (ldnormalskillAgent != null)
                            {
                                ldnormalskillAgent.kTargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FRIEND", 1, new string[1] { "1" });
                            }
                        }

                        kPlayerController.TargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FRIEND", 1, new string[1] { "1" });
                        break;
                }
            }
        }
    }

    public override void OnFinishAffector()
    {
        // Stopping the pending coroutine keeps a condition that finishes within the 0.1 second
        // delay from being applied afterwards.
        if (kDelayCoroutine != null)
        {
            Singleton<GameManager>.instance.StopCoroutine(kDelayCoroutine);
            kDelayCoroutine = null;
        }

        if (kEFXObject != null)
        {
            // An effect that the pool does not take back is destroyed instead.
            if (Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }

        // The stat condition and confusion targeting are restored only when no same-Parameter
        // condition remains in the set, so overlapping conditions of one type keep it active.
        LDAffector_Condition[] SameAffectors = kConditionAffectorSet.FindSameAffectors(this);
        if (SameAffectors == null || SameAffectors.Length <= 0)
        {
            kPlayerController.GetLDPawnStat().RemoveCondition(TypeConverter.ConvertType(kProperty.Parameter));
            switch (TypeConverter.ConvertType(kProperty.Parameter))
            {
                case TypeConverter.TYPE.CONFUSION:
                    UsableSlotAgent normalskillAgent = kPlayerController.skillController.GetUsableAgent(kPlayerController.NormalAttackSlotIndex);

                    if (normalskillAgent != null)
                    {
                        LDUsableSlotAgent ldnormalskillAgent = normalskillAgent as LDUsableSlotAgent;
                        if (ldnormalskillAgent != null)
                        {
                            // The normal attack gets back the targeting described in its own skill
                            // property.
                            ldnormalskillAgent.kTargetAgent = TargetGenerator.GenerateTarget(ldnormalskillAgent.kLDProperty.TargetClassName,
                                ldnormalskillAgent.kLDProperty.TargetCount, ldnormalskillAgent.kLDProperty.TargetValueList.ToArray());
                        }
                    }
                    // The controller goes back to targeting the nearest foe, and its current
                    // target is cleared so that a new one is chosen.
                    kPlayerController.TargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FOE", 1, null);
                    kPlayerController.SetTarget(null);
                    break;
            }
        }
    }
}
