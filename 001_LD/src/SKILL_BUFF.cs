/*
 * A buff skill built on LDSkillEntity. It finds targets during validation and reuses the base
 * casting step. On affecting, it runs the instance effect and the owner's buffs on targets not yet
 * affected in this activation, and shows the damaged effect on every target. The per-frame and
 * finish hooks do nothing.
 */
using UnityEngine;

public class SKILL_BUFF : LDSkillEntity
{
    //---------------------------------------------------------------
    // State actions
    //---------------------------------------------------------------
    public override void OnEnter_Ready()
    {
        base.OnEnter_Ready();        
    }

    public override bool ValidateCondition()
    {
        bool bHasConds = base.ValidateCondition();

        //---------------------------------------------
        // Find, verify target
        if (bHasConds == true)
        {
            // Targets are searched only when the base checks pass, and use is refused when none
            // are found.
            AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));
            if (arrAffectTargets == null || arrAffectTargets.Length <= 0)
                bHasConds = false;
        }

        return bHasConds;
    }

    public override void OnEnter_Casting()
    {
        base.OnEnter_Casting();
    }

    public override void OnEnter_Affecting()
    {
        //-----------------------------------
        // Apply effect to target
        if (arrAffectTargets != null)
        {
            //---------------------------------------------
            // 스킬이 선이 아닐 경우이거나, 선일 경우는 최초만 적용
            if(iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
            {
                // With SkillInstanceEffectValue 0, the instance effect runs once for all targets,
                // and only on the first application, while the accumulated count is still 0.
                ProcessInstanceEffect();
            }

            foreach (LDPlayerController kPlayer in arrAffectTargets)
            {
                // 스킬이 선일 경우 최초 겹치는지 체크후 생성
                if (!CheckInAffectedTargets(kPlayer))
                {
                    // 스킬이 인스턴스 이펙트를 모두에게 적용시키는지 체크하고 횟수마다
                    if (kProperty.SkillInstanceEffectValue == 1)
                    {
                        // With value 1, it instead runs once for each target newly affected in
                        // this activation.
                        ProcessInstanceEffect();
                    }

                    ProcessBuff(kPlayer);
                    AddOverappedTarget(kPlayer);
                }


                // The damaged effect is shown on every target on every application, including
                // targets already affected.
                if (string.IsNullOrEmpty(kProperty.DamagedEffect) == false &&
                    kProperty.DamagedEffect != "0")
                {
                    GameObject kSkillEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.DamagedEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));

                    if (kSkillEffect != null)
                        kPlayer.GetLDPawn().EFXAttachToLocator(kSkillEffect);
                }
            }

            // Raises the accumulated count to the cast count, for example 1 + (3 - 1) = 3. Later
            // applications then skip the once-only instance effect.
            iAccumContinuousApplyedCount += (iContinuousApplyedCount - iAccumContinuousApplyedCount);
        }

        // Called last, so a skill without projectiles returns to Ready only after its effects are
        // applied.
        base.OnEnter_Affecting();
    }

    public override void OnEnter_Finish()
    {
    }

    //---------------------------------------------------------------
    // Routine actions
    //---------------------------------------------------------------
    public override void OnUpdate_Ready()
    {
    }

    public override void OnUpdate_Casting()
    {
    }

    public override void OnUpdate_Affecting()
    {
    }

    public override void OnUpdate_Finish()
    {
    }

}
