/*
 * Runs a normal attack that can chain into follow-up projectiles. ValidateCondition checks the
 * caster and collects targets. OnEnter_Affecting deals split damage to those targets and heals the
 * caster per hit. OnHItProjectile may spawn second projectiles when a first-level projectile hits.
 * Both projectile lists are tracked, and the skill returns to Ready from OnFinishedAnimation or
 * OnDestroyProjectile depending on whether any projectile is still alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class SKILL_NORMALATTACK_CHAIN : LDSkillEntity
{
    // 현재 생성한 발사체 목록.
    public List<LDProjectile> ltSecondSpawnedProjectiles = new List<LDProjectile>();
    public override void BeginState()
    {
        base.BeginState();

        // Cooldown is the larger of the pawn's attack cooldown and the table floor Cooltime_Limit:
        // an attack cooldown of 0.4 with a limit of 0.6 gives 0.6, so attack-speed stats cannot
        // push it below the limit.
        kAgentOwner.fUsableCoolTime = Mathf.Max(kLDPlayerController.GetLDPawnStat().GetAttackCoolDown(), kProperty.Cooltime_Limit);
    }

    public override bool ValidateCondition()
    {
        bool retVal = true;

        // Refuses use when the caster is dead, blinded, out of range (range is widened by the
        // SKILL_USE_ADD_DISTANCE constant) or unable to pay. A mana cost needs MP of at least
        // fManaCost, and an HP cost must leave HP above zero, so 50 HP against a cost of 50 is
        // refused.
        if (kLDPlayerController.GetLDPawnStat().HP <= 0f ||
            kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_BLIND) ||
            kLDPlayerController.IsAttackRange(TableManager.GetFixCByParameter("SKILL_USE_ADD_DISTANCE").Value) == false ||
            ((kProperty.CostType == SKILL_COST_TYPE.COST_MANA && kLDPlayerController.GetLDPawnStat().MP < kLDAgentOwner.fManaCost) ||
            (kProperty.CostType == SKILL_COST_TYPE.COST_HP && (kLDPlayerController.GetLDPawnStat().HP - kLDAgentOwner.fManaCost) <= 0f)))
        {
            retVal = false;
        }

        if (retVal == true)
        {
            // Targets are gathered only after the caster checks pass, and a null or empty target
            // set still cancels the skill.
            AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));

            if (arrAffectTargets == null || arrAffectTargets.Length <= 0)
            {
                retVal = false;
            }
        }

        return retVal;
    }

    public override void OnEnter_Affecting()
    {
        string linkParameter = string.Empty;

        if (arrAffectTargets != null)
        {
            // 스킬 1회 시행 후 첫번째 대상에 연결되는 파라미터 값.
            // ------------------------------------
            if (iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
            {
                linkParameter = ProcessInstanceEffect();
            }
            // ------------------------------------

            foreach (LDPlayerController kTarget in arrAffectTargets)
            {
                // Buffs and the per-target instance effect apply only to targets
                // CheckInAffectedTargets does not yet report, and AddOverappedTarget records them.
                // Damage below applies on every pass.
                if (CheckInAffectedTargets(kTarget) == false)
                {
                    // 스킬 1회 시행 중 모든 대상에게 연결되는 파라미터 값.
                    // ------------------------------------
                    if (kProperty.SkillInstanceEffectValue == 1)
                        linkParameter = ProcessInstanceEffect();

                    ProcessBuff(kTarget);

                    AddOverappedTarget(kTarget);
                }

                // Full damage is computed per target and, when SkillDamageCount exceeds 1, divided
                // evenly: 300 damage with a count of 3 lands 100 per application.
                LDPlayerController.DamageResult kDamageResult = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.NORMAL_ATTACK, kTarget, linkParameter);
                kDamageResult.LinkParameter = linkParameter;

                /// 1회타격으로 데미지 값을 해서 해당 수치로 다수회 타격을 하기 위해서 1회타격 처리로 수치 조정.
                /// 1회 데미지 = (regionEffect.Damage / (Projectile.Collison.Count * ApplyTime));
                if (kProperty.SkillDamageCount > 1)
                    kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);

                // KillNotify is attached only around this TakeDamage call, so a death during it
                // can notify the caster without leaving the handler subscribed.
                kTarget.OnPlayDie += kLDPlayerController.KillNotify;
                kTarget.TakeDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.SkillID, kLDPlayerController);
                kTarget.OnPlayDie -= kLDPlayerController.KillNotify;

                // 백퍼 체력 회복(1타 데미지의 백분율로 회복)
                float plusHpBlock = 0;
                // Lifesteal uses the per-application damage after the split: 100 damage with VAMP
                // 0.1 adds 10, and HP_PER_HIT 5 brings the block to 15.
                if (kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.VAMP) > 0f)
                {
                    plusHpBlock += kDamageResult.Damage * kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.VAMP);   // 흡혈 공식.
                }

                if (kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HP_PER_HIT) > 0)
                {
                    plusHpBlock += kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HP_PER_HIT);
                }

                if (plusHpBlock > 0)
                {
                    // The SPR bonus, SPR times the SPR_HITREGEN constant, is added only when
                    // lifesteal or per-hit healing exists. A zero block heals nothing.
                    kLDPlayerController.Heal(plusHpBlock + kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPR) * TableManager.GetFixCByParameter("SPR_HITREGEN").Value, kLDPlayerController.GetLDPawnStat().GroupIdx, kLDPlayerController.GetLDPawnStat().TeamNumber);
                }

                // 마력 회복.
                if (kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.MP_PER_HIT) > 0f)
                {
                    kLDPlayerController.MPHeal(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.MP_PER_HIT), kLDPlayerController.GetLDPawnStat().GroupIdx);
                }
            }

            // Equivalent to setting the accumulated count to iContinuousApplyedCount, so the
            // first-application instance effect does not repeat.
            iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;
        }
        base.OnEnter_Affecting();
    }

    public override void OnHItProjectile(LDProjectile kInstigatedBy, LDPlayerController[] arrAffectedTargets)
    {
        // Hits that arrive while the skill is idle or finished are ignored entirely, base handling
        // included.
        if (kCurrentSequentialState == null || kCurrentSequentialState.enState == SkillEntity.StateType.State_None || kCurrentSequentialState.enState == SkillEntity.StateType.State_Finish)
            return;

        //발사체가 생성한 발사체 이므로.
        if (ltSpawnedProjectiles.Contains(kInstigatedBy) && kProperty.TypeValueList.Count > 1 && Util.GetRandomValue(0f, 1f) <= float.Parse(kProperty.TypeValueList[1]))
        {
            // Only projectiles in ltSpawnedProjectiles can chain, so second projectiles never
            // chain again. TypeValueList[1] is the chance checked against a 0-to-1 roll (0.3
            // chains about three hits in ten), and TypeValueList[0] picks the Skills_Target row
            // for the follow-up targeting.
            RowDataContainer.Skills_Target.DataSegment kSkills_TargetRow = TableManager.GetSkillTargetByTargetIndex(int.Parse(kProperty.TypeValueList[0]));
            TargetBase kTargetingAgent = TargetGenerator.GenerateTarget(kSkills_TargetRow.Target_Type, kSkills_TargetRow.Target_Count, kSkills_TargetRow.Target_Value);

            LDPlayerController[] arrAffectedtargets = kLDPlayerController.FindTarget(kTargetingAgent);

            LDProjectile projectile = SpawnSecondProjectile(kProperty.ProjectileEffect, -1f);

            if (projectile != null)
            {
                LDProjectile_Extends kLDProjectile_Extends = projectile.GetComponent<LDProjectile_Extends>();

                // A single-action projectile covers every target at once; otherwise one projectile
                // is spawned per target.
                if(kLDProjectile_Extends != null && kLDProjectile_Extends.bSingleAction)
                {
                    // Dead or pawnless targets are left out of the pawn list, but the bounds below
                    // use every target that has a transform.
                    List<LDPawn> kListPawns = new List<LDPawn>();
                    foreach(LDPlayerController kPlayerController in arrAffectedtargets)
                    {
                        if(kPlayerController.GetLDPawn() == null || kPlayerController.GetCurrentState() is LDControlState_Die)
                        {
                            continue;
                        }

                        kListPawns.Add(kPlayerController.GetLDPawn());
                    }

                    List<Transform> kTargets= new List<Transform>();
                    foreach(LDPlayerController kTarget in arrAffectedtargets)
                    {
                        if (kTarget.GetPawnTransform() != null)
                        {
                            kTargets.Add(kTarget.GetPawnTransform());
                        }
                    }
                    
                    Bounds kBounds = kLDProjectile_Extends.TransformListToBounds(kTargets.ToArray());
                    kLDProjectile_Extends.ltTargetPawns = new List<LDPawn>(kListPawns.ToArray());

                    // 땅에다 시전 한다.
                    if(kLDProjectile_Extends.bFireToGround)
                    {
                        // Ground casts appear at the centre of the targets with no rotation,
                        // instead of starting from the projectile that hit.
                        projectile.transform.position = kBounds.center;
                        projectile.transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        // 계속 따라 다닌다.
                        AdjustSecondProjectileLocation(projectile, kInstigatedBy);

                        // The travelling shot starts at the hit projectile's pose and is aimed at
                        // the bounds centre.
                        kLDProjectile_Extends.vSingleShotDestination = kBounds.center;
                        kLDProjectile_Extends.SetPrevDirection(Vector3.Normalize(kBounds.center - kLDProjectile_Extends.transform.position));
                    }
                }
                else
                {
                    foreach(LDPlayerController kTarget in arrAffectedtargets)
                    {
                        // The first target reuses the projectile spawned above and each later
                        // target gets a new one, so three targets yield three projectiles.
                        projectile = (arrAffectedtargets[0] == kTarget) ? projectile : SpawnSecondProjectile(kProperty.ProjectileEffect, -1f);
                        if (projectile != null)
                        {
                            projectile.kTargetPawn = kTarget.GetPossessePawn() as LDPawn;
                            AdjustSecondProjectileLocation(projectile, kInstigatedBy);
                        }
                    }
                }

                arrAffectedtargets = null;
            }
        }

        base.OnHItProjectile(kInstigatedBy, arrAffectedTargets);
    }

    public virtual void AdjustSecondProjectileLocation(LDProjectile kProjectile, LDProjectile FirstProjectile)
    {
        kProjectile.transform.position = FirstProjectile.transform.position;
        kProjectile.transform.rotation = FirstProjectile.transform.rotation;
    }
    

    public virtual LDProjectile SpawnSecondProjectile(string strAssetPath, float fVelocity = -1f)
    {
        // Returns null, and tracks nothing, when the prefab cannot be loaded or carries no
        // LDProjectile.
        GameObject effect = LDResourceManager.LoadBundlePrefab(strAssetPath);
        if (effect == null)
            return null;
        LDProjectile projectile = effect.GetComponent<LDProjectile>();
        if (projectile == null)
            return null;
        // A non-positive velocity, such as the default -1, keeps the prefab's own speed.
        projectile.fVelocity = (fVelocity > 0) ? fVelocity : projectile.fVelocity;
        projectile.kInstigator = this;
        // While a projectile is tracked here, neither OnFinishedAnimation nor OnDestroyProjectile
        // returns to Ready until OnDestroyProjectile removes it.
        ltSecondSpawnedProjectiles.Add(projectile);

        return projectile;
    }

    public override void OnFinishedAnimation()
    {
        // Goes to Ready at once when the skill has no projectile classes, or when it is continuous
        // and both lists are empty. A non-continuous skill with projectiles waits for
        // OnDestroyProjectile instead.
        if ((!bContinuous && !HasProjectileClasses()) || (bContinuous && (!HasProjectileClasses() || (HasProjectileClasses() && ltSpawnedProjectiles.Count <= 0 && ltSecondSpawnedProjectiles.Count <= 0))))
            SetSequentialState(SkillEntity.StateType.State_Ready, true);

        // Cleared after the check, so a later OnDestroyProjectile can return the skill to Ready.
        bContinuous = false;
    }

    public override void OnDestroyProjectile(LDProjectile kInstigatedBy)
    {
        if (ltSpawnedProjectiles.Contains(kInstigatedBy))
            ltSpawnedProjectiles.Remove(kInstigatedBy);

        if (ltSecondSpawnedProjectiles.Contains(kInstigatedBy))
            ltSecondSpawnedProjectiles.Remove(kInstigatedBy);

        // Once both lists are empty and the skill is not continuous, the last destroyed projectile
        // returns the skill to Ready.
        if (ltSpawnedProjectiles.Count <= 0 && ltSecondSpawnedProjectiles.Count <= 0 && bContinuous == false)
            SetSequentialState(SkillEntity.StateType.State_Ready, true);
    }
}
