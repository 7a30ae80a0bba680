/*
 * A damage skill built on LDSkillEntity. It finds targets during validation and reuses the base
 * casting step. On affecting, it runs the instance effect and buffs once per newly affected
 * target, then deals skill damage to every target and shows a damaged effect. The instance
 * effect's result string is passed into the damage calculation as the link parameter. The
 * per-frame and finish hooks do nothing.
 */
using UnityEngine;

public class SKILL_DAMAGE : LDSkillEntity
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
        // Stays empty unless an instance effect runs. In per-target mode, targets that were
        // already affected use the value left by the latest newly affected one.
        string kLinkParameter = string.Empty;
        //-----------------------------------
        // Apply effect to target
        if (arrAffectTargets != null)
        {
            //---------------------------------------------
            // 스킬이 선이 아닐 경우이거나, 선일 경우는 최초만 적용
            if (iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
            {
                // With SkillInstanceEffectValue 0, the effect runs once for all targets on the
                // first application, and its result serves every target.
                kLinkParameter = ProcessInstanceEffect();
            }

            foreach (LDPlayerController kPlayer in arrAffectTargets)
            {
                // 스킬이 선일 경우 최초 겹치는지 체크후 생성
                if (!CheckInAffectedTargets(kPlayer))
                {
                    // 스킬이 인스턴스 이펙트를 모두에게 적용시키는지 체크하고 횟수마다
                    if (kProperty.SkillInstanceEffectValue == 1)
                    {
                        // With value 1, it runs once for each newly affected target, and its
                        // result replaces the link parameter.
                        kLinkParameter = ProcessInstanceEffect();
                    }

                    ProcessBuff(kPlayer);
                    AddOverappedTarget(kPlayer);
                }

                // An attribute of -1 selects the caster's own attribute index; for example, -1
                // with a caster index of 2 gives 2.
                int tAttributeIndex = (kProperty.Attribute == -1) ? kLDPlayerController.GetLDPawnStat().AttributeIndex : kProperty.Attribute;

                // float.Parse throws if MainValue is not numeric.
                LDPlayerController.DamageResult TempDamage = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.SKILL_ATTACK, kPlayer, kLinkParameter, float.Parse(kProperty.MainValue), tAttributeIndex, 1, 0);
                TempDamage.LinkParameter = kLinkParameter;

                // Multi-hit skills split the damage evenly, so a count of 3 deals a third per
                // application. Counts of 0 or 1 leave it whole.
                if (kProperty.SkillDamageCount > 1)
                    TempDamage.Damage = TempDamage.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);

                //-------------------------------------------------
                // 데미지 처리
                kPlayer.OnPlayDie += kLDPlayerController.KillNotify;
                // KillNotify is subscribed only around this call. The caster is told of a death
                // caused by this hit, but not of later ones.
                kPlayer.TakeSkillDamage(TempDamage, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.SkillID, kLDPlayerController);
                kPlayer.OnPlayDie -= kLDPlayerController.KillNotify;


                if (string.IsNullOrEmpty(kProperty.DamagedEffect) == false &&
                    kProperty.DamagedEffect != "0")
                {
                    GameObject kSkillEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.DamagedEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));

                    if (kSkillEffect != null)
                        kPlayer.GetLDPawn().EFXAttachToLocator(kSkillEffect);
                }
            }

            // Raises the accumulated count to the cast count, so the once-only instance effect is
            // not repeated in this activation.
            iAccumContinuousApplyedCount += (iContinuousApplyedCount - iAccumContinuousApplyedCount);
        }

        // Called last, so a skill without projectiles returns to Ready only after damage is dealt.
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
