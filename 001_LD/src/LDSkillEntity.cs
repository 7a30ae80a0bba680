/*
 * Drives one use of a skill through the sequential skill states on a player controller.
 * ValidateCondition allows the use based on health, status, range and cost. OnEnter_Casting pays
 * the cost and finds targets, then either fires projectiles or moves on at once. Projectile hits
 * return through OnHItProjectile into OnEnter_Affecting, which subclasses override to apply
 * effects. These steps share three pieces of state: arrAffectTargets holds the current targets,
 * ltAffectedTargets holds targets already affected in this activation, and ltSpawnedProjectiles
 * holds projectiles still alive. OnEnter_Ready resets all of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDSkillEntity : SkillEntity
{
    /// <summary>
    /// Current targets. They are set when casting finds targets or when a projectile reports hits,
    /// and read by the affecting step and the effect spawners. The array is nulled once the targets
    /// are handed to projectiles, and again on Ready.
    /// </summary>
    public LDPlayerController[] arrAffectTargets = null;
    /// <summary>
    /// Built on first need by BuildInstanceEffect and then kept. It stays null if the table row is
    /// missing or initialisation fails, so the next user tries to build it again.
    /// </summary>
    public LDInstanceEffect kInstanceEffect;        // SkillInstanceEffect
    /// <summary>
    /// In continuous mode the cost is paid only on the first cast, an empty target search does not
    /// restore state, and a finished projectile does not force Ready. The flag is cleared on Ready
    /// and at the end of every animation.
    /// </summary>
    public bool bContinuous;
    /// <summary>
    /// Counts casts since the last Ready. It goes up on every OnEnter_Casting, whether the skill is
    /// continuous or not.
    /// </summary>
    public int iContinuousApplyedCount;
    /// <summary>
    /// Counts the casts the affecting step has already handled. Subclasses set it equal to
    /// iContinuousApplyedCount after each application, so 0 marks the first one.
    /// </summary>
    public int iAccumContinuousApplyedCount;
    /// <summary>
    /// Projectiles registered by SpawnProjectile that have not yet been reported destroyed. A
    /// non-continuous skill waits for this list to empty before it returns to Ready.
    /// </summary>
    public List<LDProjectile> ltSpawnedProjectiles = new List<LDProjectile>();
    /// <summary>
    /// Targets already affected in this activation. Buffs and per-target instance effects reach
    /// each of them at most once.
    /// </summary>
    public List<LDPlayerController> ltAffectedTargets = new List<LDPlayerController>();

    //---------------------------------------------------------------
    // Skill anim state action
    //---------------------------------------------------------------
    public LDPawn kLDPawn
    {
        // Goes through kLDPlayerController, so this throws if the controller is not an
        // LDPlayerController.
        get { return kLDPlayerController.GetLDPawn(); }
    }

    public LDPlayerController kLDPlayerController
    {
        get { return (kController as LDPlayerController); }
    }

    public LDUsableSlotAgent kLDAgentOwner
    {
        get { return (kAgentOwner as LDUsableSlotAgent); }
    }

    public LDSkillProperty kProperty
    {
        // kProperty and kTargetAgent both read through kLDAgentOwner, so they need the owner to be
        // an LDUsableSlotAgent.
        get { return (kLDAgentOwner.kProperty as LDSkillProperty); }
    }

    public TargetBase kTargetAgent
    {
        get { return (kLDAgentOwner.kTargetAgent); }
    }

    //---------------------------------------------------------------
    // Skill actions
    //---------------------------------------------------------------
    public virtual bool BuildInstanceEffect()
    {
        var kInstEffectInfo = TableManager.GetInstanceEffectByID(kProperty.InstanceEffectID);
        // A negative ID or a missing row gives no effect. The callers in this class also skip IDs
        // of 0 before they get here.
        if (kProperty.InstanceEffectID < 0 || kInstEffectInfo == null)
            return false;

        LDInstanceEffect.InstEffectProperty kNewProperty = new LDInstanceEffect.InstEffectProperty();
        if (kNewProperty != null)
        {
            kNewProperty.InstEffectID     = kProperty.InstanceEffectID;
            // Condition and affection targets come from the table as strings, and int.Parse throws
            // if either one is not an integer.
            kNewProperty.iConditionTarget = int.Parse(kInstEffectInfo.Condition_Target);
            kNewProperty.strConditionType = kInstEffectInfo.Condition_Type;
            kNewProperty.arrConditionValues = kInstEffectInfo.Condition_Value;
            kNewProperty.iAffectionTarget = int.Parse(kInstEffectInfo.Target);
            kNewProperty.strAffectionType = kInstEffectInfo.Type;
            kNewProperty.arrAffectionValues = kInstEffectInfo.Value;
        }

        kInstanceEffect = new LDInstanceEffect();
        // On failure the field goes back to null, so no half-initialised effect is kept and the
        // next use builds again.
        if (kInstanceEffect.Initialize(kNewProperty, this) == false)
        {
            kInstanceEffect = null;
            return false;
        }

        return true;
    }

    //-----------------------------------------------------------------
    // SkillAgent infomation representation
    //-----------------------------------------------------------------
    public virtual LDProjectile SpawnProjectile(string strAssetPath, float fVelocity = -1.0f)
    {
        GameObject prefabAndEffect = LDResourceManager.LoadBundlePrefab(strAssetPath);
        // A missing prefab, or one without an LDProjectile component, returns null and registers
        // nothing.
        if (prefabAndEffect == null)
            return null;

        LDProjectile kProjectile = prefabAndEffect.GetComponent<LDProjectile>();
        if (kProjectile == null)
            return null;

        // Only a positive velocity overrides the prefab's own. The default of -1 keeps it, and so
        // does 0; passing 12 sets it to 12.
        kProjectile.fVelocity       = (fVelocity > 0.0f) ? fVelocity : kProjectile.fVelocity;
        kProjectile.kInstigator     = this;

        // Registration is what lets OnDestroyProjectile see when the last projectile is gone.
        ltSpawnedProjectiles.Add(kProjectile);

        return kProjectile;
    }

    public virtual void OnHItProjectile(LDProjectile kInstigatedBy, LDPlayerController[] arrAffectedTargets)
    {
        // Hits count only while the state lies strictly between State_Ready and State_Affecting in
        // StateType order. A hit in Ready, or once Affecting has been reached, is dropped.
        if (kCurrentSequentialState != null && 
            kCurrentSequentialState.enState > StateType.State_Ready &&
            kCurrentSequentialState.enState < StateType.State_Affecting)
        {
            // The hit list replaces the current targets before the affecting handler is called
            // directly. Subclasses therefore apply effects to exactly the targets this projectile
            // hit.
            arrAffectTargets = arrAffectedTargets;
            OnEnter_Affecting();
        }
    }

    public virtual bool CheckInAffectedTargets(LDPlayerController kTestTarget)
    {
        // Compares by reference. A null test target is never reported as present, because Find
        // returns null for it.
        return ltAffectedTargets.Find(x => x == kTestTarget) != null;
    }

    public virtual void AddAffectionTargets(LDPlayerController[] arrAffectedTargets)
    {
        // Replaces the target array rather than appending to it, so a null argument clears the
        // targets.
        arrAffectTargets = arrAffectedTargets;
    }

    public virtual void AddOverappedTarget(LDPlayerController kAffectedTargets)
    {
        // There is no duplicate check here; callers test CheckInAffectedTargets first.
        ltAffectedTargets.Add(kAffectedTargets);
    }

    public virtual void OnDestroyProjectile(LDProjectile kInstigatedBy)
    {
        if (ltSpawnedProjectiles.Contains(kInstigatedBy))
            ltSpawnedProjectiles.Remove(kInstigatedBy);

        for (int i = 0; i < ltSpawnedProjectiles.Count; i++)
        {
            // Also removes entries that compare equal to null, which for Unity objects includes
            // destroyed ones. The i-- stops the loop from skipping the element that slides into
            // the removed slot.
            if (ltSpawnedProjectiles[i] == null)
                ltSpawnedProjectiles.RemoveAt(i--);
        }

        // Only a non-continuous skill returns to Ready here. A continuous one waits until
        // OnFinishedAnimation ends it or clears bContinuous.
        if (ltSpawnedProjectiles.Count <= 0 && bContinuous == false)
            SetSequentialState(StateType.State_Ready, true);
    }

    public virtual void AdjustProjectileLocation(LDProjectile kProjectile)
    {
        // Starts from the pawn's own pose, so the projectile still has a position when no locator
        // is found.
        kProjectile.transform.position = kLDPawn.transform.position;
        kProjectile.transform.rotation = kLDPawn.transform.rotation;

        LDEFXAttachment kEFXAttachment = kProjectile.GetComponent<LDEFXAttachment>();
        // A projectile without an LDEFXAttachment is moved to the pawn's spine locator. One with
        // the component is passed to EFXAttachToLocator instead.
        if (kEFXAttachment == null)
        {
            LDEFXLocaleChunk kLocaleChunk = kLDPawn.GetComponent<LDEFXLocaleChunk>();
            if (kLocaleChunk != null)
            {
                LDEFXLocator kLocator = kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Spine);
                if (kLocator != null)
                {
                    kProjectile.transform.position = kLocator.transform.position;
                    kProjectile.transform.rotation = kLDPawn.transform.rotation;
                }
            }
        }
        else
            kLDPawn.EFXAttachToLocator(kProjectile.gameObject);
    }

    //---------------------------------------------------------------
    // State actions
    //---------------------------------------------------------------
    public override void OnEnter_Ready()
    {
        // These resets, together with clearing ltAffectedTargets, let the next activation affect
        // the same targets again.
        base.OnEnter_Ready();

        bContinuous = false;
        iContinuousApplyedCount = 0;
        iAccumContinuousApplyedCount = 0;
        arrAffectTargets = null;
        ltAffectedTargets.Clear();
    }

    public override void OnEnter_Casting()
    {
        //---------------------------------------------
        // Cost processing
        if (bContinuous == false || (bContinuous == true && iContinuousApplyedCount == 0))
        {
            // A non-continuous skill pays on every cast, while a continuous run pays only while
            // the counter is 0. The counter then becomes 1, so later casts skip the cost. CostType
            // 0 takes fManaCost from MP, 1 takes it from HP, and any other value costs nothing.
            switch (kProperty.CostType)
            {
                case 0: // MP
                    kLDPlayerController.GetLDPawnStat().MP -= kLDAgentOwner.fManaCost;
                    break;
                case 1: // HP
                    kLDPlayerController.GetLDPawnStat().HP -= kLDAgentOwner.fManaCost;
                    break;
            }
        }

        iContinuousApplyedCount++;
        //---------------------------------------------
        // Find, verify target
        AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));
        // With no targets, a non-continuous skill restores its state. A continuous one stays as it
        // is and tries again on its next cast.
        if (arrAffectTargets.Length <= 0)
        {
            if (bContinuous == false)
                RestoreState();

            return;
        }
        //---------------------------------------------
        // Spawn projectiles
        if (HasProjectileClasses() == true)
        {
            LDProjectile kProjectile = SpawnProjectile(kProperty.ProjectileEffect);
            
            FXSpotOverlayCamera kFXCamera = kLDPlayerController.GetOverlayEffect();
            if (kFXCamera != null && kProjectile != null)
                kFXCamera.AddSubject(kProjectile.gameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);

            if (kProjectile != null)
            {
                LDProjectile_Extends kProjectile_Extends = kProjectile.GetComponent<LDProjectile_Extends>();
                if (kProjectile_Extends != null && kProjectile_Extends.bSingleAction == true)
                {
                    // A single-action projectile makes one shot for the whole group. Pawns of dead
                    // or pawnless targets are left out of its pawn list, but the bounds below use
                    // every target that has a transform.
                    List<LDPawn> ltTargetPawns = new List<LDPawn>();
                    foreach (LDPlayerController kPlayer in arrAffectTargets)
                    {
                        if (kPlayer.GetLDPawn() == null || kPlayer.GetCurrentState() is LDControlState_Die)
                            continue;

                        ltTargetPawns.Add(kPlayer.GetLDPawn());
                    }

                    List<Transform> kTargetTransformList = new List<Transform>();
                    foreach (LDPlayerController kPlayer in arrAffectTargets)
                    {
                        if (kPlayer.GetPawnTransform() != null)
                            kTargetTransformList.Add(kPlayer.GetPawnTransform());
                    }

                    Bounds kTargetsBound = kProjectile_Extends.TransformListToBounds(kTargetTransformList.ToArray());

                    kProjectile_Extends.ltTargetPawns = new List<LDPawn>(ltTargetPawns.ToArray());
                    if (kProjectile_Extends.bFireToGround == true)
                    {
                        // Ground shots sit at the centre of the targets' bounds at their lowest
                        // height. For example, bounds centred at (4, 1, 6) with a minimum y of 0
                        // put the projectile at (4, 0, 6).
                        kProjectile.transform.position = new Vector3(kTargetsBound.center.x, kTargetsBound.min.y, kTargetsBound.center.z);
                        kProjectile.transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        // Placement must happen before the direction is set, because the direction
                        // runs from the projectile's adjusted position to the bounds centre.
                        AdjustProjectileLocation(kProjectile);
                        kProjectile_Extends.vSingleShotDestination = kTargetsBound.center;
                        kProjectile_Extends.SetPrevDirection(Vector3.Normalize(kTargetsBound.center - kProjectile_Extends.transform.position));
                    }
                    
                }
                else
                {

                    foreach (LDPlayerController kPlayer in arrAffectTargets)
                    {
                        // The first target reuses the projectile spawned above, and each other
                        // target spawns a new one. Three targets therefore give three projectiles,
                        // each aimed at its own pawn.
                        kProjectile = (arrAffectTargets[0] == kPlayer) ? kProjectile : SpawnProjectile(kProperty.ProjectileEffect);

                        if (kProjectile != null)
                        {
                            kProjectile.kTargetPawn = kPlayer.GetPossessePawn() as LDPawn;
                            AdjustProjectileLocation(kProjectile);

                            kFXCamera = kLDPlayerController.GetOverlayEffect();
                            if (kFXCamera != null)
                                kFXCamera.AddSubject(kProjectile.gameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);
                        }
                    }
                }

                // Targets are dropped once they are handed to projectiles. The affecting step gets
                // its targets from OnHItProjectile instead.
                arrAffectTargets = null;

                // Only the first cast of an activation forgets earlier affected targets. Later
                // continuous casts keep them, so a target is not buffed twice.
                if (iContinuousApplyedCount == 1)
                    ltAffectedTargets.Clear();
            }
        }
        // Otherwise, the state transition instantly switched to the next state
        else if (bContinuous)
        {
            // Without projectiles, a continuous skill applies its effects at once without changing
            // state. A non-continuous one advances only if it is still in Casting.
            OnEnter_Affecting();
        }
        else if(kCurrentSequentialState.enState == StateType.State_Casting)
            NextState();
    }

    public override bool ValidateCondition()
    {
        if (kCurrentSequentialState == null && ltReservedState.Count > 0)
        {
            // When no state is active, a Ready waiting in the reserved queue blocks a new use.
            for (int i = 0; i < ltReservedState.Count; i++)
            {
                if (ltReservedState[i] == StateType.State_Ready)
                    return false;
            }
        }

        // The base result is kept only if none of the checks below fail. They can turn it to false
        // but never to true.
        bool bHasConds = base.ValidateCondition();

        // HP Condition
        // CC Condition
        // Distance Condition
        if (kLDPlayerController.GetLDPawnStat().HP <= 0.0f ||
            kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_SILENCE) == true ||
            kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_CONFUSION) == true ||
            kLDPlayerController.IsAttackRange(TableManager.GetFixCByParameter("SKILL_USE_ADD_DISTANCE").Value) == false ||
            (
                (kProperty.CostType == SKILL_COST_TYPE.COST_MANA && kLDPlayerController.GetLDPawnStat().MP < kLDAgentOwner.fManaCost) ||
                (kProperty.CostType == SKILL_COST_TYPE.COST_HP && kLDPlayerController.GetLDPawnStat().HP - kLDAgentOwner.fManaCost <= 0.0f)
            )
          )
        {
            bHasConds = false;
        }

        return bHasConds;
    }

    public override void OnEnter_Affecting()
    {
        // A skill without projectiles that is not continuous is finished once its effects are
        // applied. That is why subclasses call this after their own work.
        if (HasProjectileClasses() == false && bContinuous == false)
            SetSequentialState(StateType.State_Ready, true);
    }

    //---------------------------------------------------------------
    // Additional actions
    // Interaction : Attack processing
    //---------------------------------------------------------------
    public virtual bool HasProjectileClasses()
    {
        // The value "0" counts as no projectile, the same as a null or empty path.
        if (string.IsNullOrEmpty(kProperty.ProjectileEffect) == true ||
            kProperty.ProjectileEffect == "0")
            return false;

        return true;
    }

    public virtual void ProcessBuff(LDPlayerController Target)
    {
        if (Target == null)
            return;

        // Generates every buff in the owner's AddBuffList on the target with the caster as source.
        // It passes the caster's attribute index and its SPC and GOING_HEAL stats.
        if (kLDAgentOwner.AddBuffList.Count > 0)
        {
            for (int i = 0; i < kLDAgentOwner.AddBuffList.Count; i++)
            {
                BuffGenerator.Generatebuff(kLDAgentOwner.AddBuffList[i].BuffID, kLDAgentOwner.AddBuffList[i].BuffLevel,
                                                    Target, kLDPlayerController, kLDPlayerController.GetLDPawnStat().AttributeIndex,
                                                    kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
            }
        }
    }

    public virtual string ProcessInstanceEffect()
    {
        // IDs of 0 or less mean there is no instance effect, and the method returns an empty
        // string.
        if (kProperty.InstanceEffectID <= 0)
        {
            return string.Empty;
        }

        if (kInstanceEffect == null)
        {
            BuildInstanceEffect();
        }

        string okParameter = string.Empty;

        if (kInstanceEffect != null)
        {
            // The result string goes back to the caller; SKILL_DAMAGE passes it into the damage
            // call as the link parameter.
            okParameter = kInstanceEffect.OperationInstanceEffect(arrAffectTargets);
            // Link-skill use is recorded only when three things hold: the condition type is not
            // "0", the result is non-empty, and the owner's team number is 1.
            if(kInstanceEffect.kInstEffectProperty.strConditionType != "0" && okParameter != string.Empty && kLDAgentOwner.kLDControlOwner.kLDController.GetLDPawnStat().TeamNumber == 1)
            {
                GameManager.instance.GamedataManager.UseLinkSkill(kLDAgentOwner.kLDProperty.SkillID.ToString());
            }
        }

        return okParameter;
    }

    public virtual string ValidateInstanceEffect()
    {
        if(kProperty.InstanceEffectID <= 0)
        {
            return string.Empty;
        }

        if (kInstanceEffect == null)
        {
            BuildInstanceEffect();
        }

        if (kInstanceEffect != null)
            return kInstanceEffect.ValidateCondition(arrAffectTargets);

        return string.Empty;
    }

    //---------------------------------------------------------------
    // Callbacks
    //---------------------------------------------------------------
    public virtual void OnFinishedAnimation()
    {
        // This reduces to: return to Ready when there is no projectile path, or when the skill is
        // continuous and no projectiles remain. A non-continuous projectile skill with shots still
        // alive waits for OnDestroyProjectile.
        if (bContinuous == false && HasProjectileClasses() == false ||
            (bContinuous == true &&
             (HasProjectileClasses() == false ||
              (HasProjectileClasses() == true && ltSpawnedProjectiles.Count <= 0)
             )
            )
           )
        {
            SetSequentialState(StateType.State_Ready, true);
        }

        // Continuous mode ends with each animation. After this, when OnDestroyProjectile empties
        // the list, the skill returns to Ready.
        bContinuous = false;
    }

    public virtual void SpawnSkillEffect()
    {
        if (string.IsNullOrEmpty(kProperty.SkillEffect) == false &&
            kProperty.SkillEffect != "0")
        {
            // The pooled effect is created at a fixed position and rotation, then attached to the
            // caster's locator.
            GameObject kSkillEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.SkillEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
            if (kSkillEffect != null)
                kLDPawn.EFXAttachToLocator(kSkillEffect);

            // A line effect is linked to the first current target's locale chunk.
            if(kSkillEffect != null && kSkillEffect.GetComponent<LDEFXLineAttachment>() != null && arrAffectTargets.Length > 0)
            {
                kSkillEffect.GetComponent<LDEFXLineAttachment>().SetLineInfo(arrAffectTargets[0].GetLDPawn().kLocaleChunk);
            }
        }
    }

    public virtual void SpawnSkillTargetEffect()
    {
        if (string.IsNullOrEmpty(kProperty.SkillTargetEffect) == false &&
            kProperty.SkillTargetEffect != "0" &&
            arrAffectTargets != null)
        {
            // Spawns one target effect per current target and attaches it to that target's pawn.
            for(int i = 0; i < arrAffectTargets.Length; i++)
            {
                GameObject kSkillTargetEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.SkillTargetEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
                if (kSkillTargetEffect != null)
                    arrAffectTargets[i].GetLDPawn().EFXAttachToLocator(kSkillTargetEffect);
            }            
        }
    }

    //---------------------------------------------------------------
    // Auto Skill
    //---------------------------------------------------------------
    public virtual bool ValidateAutoSkill()
    {
        // 스킬에 인스턴스 이펙트 값이 있을 경우에드
        if (kProperty.InstanceEffectID > 0)
        {
            // 인스턴스 이펙트가 생성이 안된 경우에드
            if (kInstanceEffect == null)
            {
                BuildInstanceEffect();
            }

            if (kInstanceEffect != null)
            {
                //인스턴스 이펙트가 BUFF를 가리키는 경우에
                if (kInstanceEffect.kInstEffectProperty.strConditionType == "BUFF")
                {
                    // If a BUFF-conditioned effect's condition already holds, auto use is allowed
                    // straight away.
                    if(kInstanceEffect.ValidateCondition(arrAffectTargets) != string.Empty)
                        return true;
                    
                    //자동스킬의 연계스킬 리스트만큼
                    for (int a = 0; a < kLDAgentOwner.LinkSkillList.Count; a++)
                    {
                        // Null entries are pruned in place, and the a-- stops the loop from
                        // skipping the next entry.
                        if (kLDAgentOwner.LinkSkillList[a] == null)
                        {
                            kLDAgentOwner.LinkSkillList.RemoveAt(a);
                            a--;
                        }
                        else
                        {
                            if (kLDAgentOwner.LinkSkillList[a].kLDControlOwner.kLDController.GetLDPawnStat().HP > 0.0f)
                            {
                                // A living link skill blocks auto use in two cases: it is already
                                // operating, or it can pay its MP and its remaining cooldown is
                                // below this owner's usable cooldown. For example, 1.5 remaining
                                // against 2.0 blocks.
                                if(kLDAgentOwner.LinkSkillList[a].GetOperatingEntityCount() > 0 ||
                                    (kLDAgentOwner.LinkSkillList[a].UseableMP() == true
                                    && kLDAgentOwner.LinkSkillList[a].fRemainCoolTime < kLDAgentOwner.fUsableCoolTime))
                                    return false; // 자동스킬의 연계스킬이 사용 가능한 상태면 fales를 반환한다
                            }
                        }
                    }
                }
            }
        }
        return true; // 자동스킬의 인스턴스 이펙트가 없으면 true를 리턴한다
    }

    public virtual bool ValidateTimeOutAutoSkill()
    {
        // This version never blocks auto use on timeout.
        return true;
    }

    public override void RestoreState()
    {
        base.RestoreState();

        if (ltSpawnedProjectiles.Count > 0)
        {
            // Walks a snapshot of the list. It clears each surviving projectile's instigator so
            // the projectile no longer refers to this entity, then forgets them all.
            foreach (LDProjectile kProjectile in ltSpawnedProjectiles.ToArray())
            {
                if (kProjectile == null)
                    continue;

                kProjectile.kInstigator = null;
            }
            ltSpawnedProjectiles.Clear();
        }
    }

}
