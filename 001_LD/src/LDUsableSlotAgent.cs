/*
 * Player-side slot agent that turns a skill property into runtime cooldown, cost and targeting,
 * counts uses, and answers auto-play questions. SetProperty must run before the rest: it derives
 * cooldown, mana cost and starting remaining time from pawn stats, builds the target agent,
 * records the buffs to add, and preloads effect prefabs. The Validate and Check methods share one
 * pattern: refuse during cooldown, pick a standby entity or add one if replication allows, then
 * ask that entity. ReadyToAuto links slots of players listed in the owner controller's TController
 * whose buffs satisfy this skill's BUFF condition.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class LDUsableSlotAgent : UsableSlotAgent
{
    /// <summary>
    /// Pairs a buff ID with the skill level that buff is generated at.
    /// </summary>
    public class AddBuffInfo
    {
        public long BuffID;
        public int BuffLevel;

        public AddBuffInfo()
        {
        }
        
        public AddBuffInfo(long kBuffID, int kBuffLevel)
        {
            BuffID = kBuffID;
            BuffLevel = kBuffLevel;
        }
    }

    [NonSerialized]
    public bool bShowInspector;

    public TargetBase kTargetAgent;

    protected int iSkillUseCount;

    /// <summary>
    /// Time accumulated since the cooldown last ended. It is reset to zero while cooling down and
    /// compared with fUsableCoolTime by the timeout auto rule.
    /// </summary>
    private float fPossibleTime = 0f;

    public List<AddBuffInfo> AddBuffList = new List<AddBuffInfo>();

    /// <summary>
    /// Slots whose granted buffs satisfy this skill's BUFF condition, rebuilt by ReadyToAuto.
    /// </summary>
    public List<LDUsableSlotAgent> LinkSkillList = new List<LDUsableSlotAgent>();

    public LDSkillProperty kLDProperty
    {
        get {
                return kProperty as LDSkillProperty;
            }
    }

    public LDSkillController kLDControlOwner
    {
        get {
                return kControlOwner as LDSkillController;
            }
        set {
                kControlOwner = value;
            }
    }

    public int GetSkillUseCount()
    {
        return iSkillUseCount;
    }

    public override void SetProperty(LDSkillProperty kInitProperty)
    {
        base.SetProperty(kInitProperty);

        iSkillUseCount = 0;

        // COOLTIME_RATE reduces the cooldown, but never below Cooltime_Limit. For example,
        // CoolTime 10 with rate 0.2 and limit 5 gives 8, while rate 0.6 gives 5.
        fUsableCoolTime = Mathf.Max(kLDProperty.CoolTime * (1f - kLDControlOwner.kLDController.GetLDPawnStat().GetData(TypeConverter.TYPE.COOLTIME_RATE)), kLDProperty.Cooltime_Limit);
        // MANACOST_RATE scales the cost, which is then rounded down. For example, 45 at rate 0.1
        // gives floor(40.5) = 40.
        fManaCost = Mathf.FloorToInt(kLDProperty.ManaCost * (1f - kLDControlOwner.kLDController.GetLDPawnStat().GetData(TypeConverter.TYPE.MANACOST_RATE)));
        // Uses the raw CoolTime, not the reduced one. For example, 10 and a PreCoolTime of 3 give
        // 7.
        fRemainCoolTime = kLDProperty.CoolTime - kLDProperty.PreCoolTime;

        kTargetAgent = TargetGenerator.GenerateTarget(kLDProperty.TargetClassName, kLDProperty.TargetCount, kLDProperty.TargetValueList.ToArray());

		if(kTargetAgent == null)
		{
			Debug.LogWarning("LDUsableSlotAgent::SetProperty - kTargetAgent is Null..");
		}


        // Appends without clearing, so each SetProperty call adds the property's buffs again.
        for(int i = 0; i < kLDProperty.BuffID.Count; ++i)
        {
            AddBuffList.Add(new AddBuffInfo(kLDProperty.BuffID[i], kLDProperty.Level));
        }

        // Each effect key not yet pooled is loaded once so its textures are cached. It is then
        // returned to the pool, or destroyed if the pool refuses it.
        if (!string.IsNullOrEmpty(kLDProperty.SkillEffect) && kLDProperty.SkillEffect != "0" && !Singleton<GameManager>.instance.LDPoolManager.HasPoolKey(kLDProperty.SkillEffect))
        {
            GameObject kEffectTexture = LDResourceManager.LoadBundlePrefabUsingPool(kLDProperty.SkillEffect, Variable.GetVector3(1000,0,1000), Quaternion.Euler(Vector3.one));
            ResourceManager.TextureCache(kEffectTexture);
            if(!Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEffectTexture))
                GameObject.Destroy(kEffectTexture);
        }

        if (!string.IsNullOrEmpty(kLDProperty.SkillTargetEffect) && kLDProperty.SkillTargetEffect != "0" && !Singleton<GameManager>.instance.LDPoolManager.HasPoolKey(kLDProperty.SkillTargetEffect))
        {
            GameObject kEffectTexture = LDResourceManager.LoadBundlePrefabUsingPool(kLDProperty.SkillTargetEffect, Variable.GetVector3(1000,0,1000), Quaternion.Euler(Vector3.one));
            ResourceManager.TextureCache(kEffectTexture);
            if(!Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEffectTexture))
                GameObject.Destroy(kEffectTexture);
        }

        if (!string.IsNullOrEmpty(kLDProperty.ProjectileEffect) && kLDProperty.ProjectileEffect != "0" && !Singleton<GameManager>.instance.LDPoolManager.HasPoolKey(kLDProperty.ProjectileEffect))
        {
            // The projectile effect is loaded outside the pool and destroyed right after caching.
            GameObject kEffectTexture = LDResourceManager.LoadBundlePrefab(kLDProperty.ProjectileEffect, Variable.GetVector3(1000,0,1000), Quaternion.Euler(Vector3.one));
            ResourceManager.TextureCache(kEffectTexture);
            GameObject.Destroy(kEffectTexture);
        }

        if (!string.IsNullOrEmpty(kLDProperty.DamagedEffect) && kLDProperty.DamagedEffect != "0" && !Singleton<GameManager>.instance.LDPoolManager.HasPoolKey(kLDProperty.DamagedEffect))
        {
            GameObject kEffectTexture = LDResourceManager.LoadBundlePrefabUsingPool(kLDProperty.DamagedEffect, Variable.GetVector3(1000,0,1000), Quaternion.Euler(Vector3.one));
            ResourceManager.TextureCache(kEffectTexture);
            if(!Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEffectTexture))
                GameObject.Destroy(kEffectTexture);
        }
    }

    /// <summary>
    /// Mana cost needs MP at least equal to the cost. HP cost needs HP to stay above zero after
    /// paying, so HP 50 with cost 50 fails. Any other cost type returns false.
    /// </summary>
    public bool UseableMP()
    {
        return (((kLDProperty.CostType == SKILL_COST_TYPE.COST_MANA) && (kLDControlOwner.kLDController.GetLDPawnStat().MP >= fManaCost)) || ((kLDProperty.CostType == SKILL_COST_TYPE.COST_HP) && ((kLDControlOwner.kLDController.GetLDPawnStat().HP - fManaCost) > 0)));
    }

    /// <summary>
    /// Before choosing an entity, drops destroyed projectile references and returns every entity
    /// with no live projectiles to Ready, so finished entities count as standby again.
    /// </summary>
    public override bool ValidateCondition()
    {
        if(ltActivatedEntitys.Count <= 0 || CheckCoolDown())
            return false;

        foreach(SkillEntity kEntity in ltActivatedEntitys)
        {
            if(kEntity == null || kEntity.kCurrentSequentialState == null)
                continue;

            LDSkillEntity kldEntity = kEntity as LDSkillEntity;

            for(int j = 0; j < kldEntity.ltSpawnedProjectiles.Count; ++j)
            {
                if(kldEntity.ltSpawnedProjectiles[j] == null)
                {
                    // Steps the index back after RemoveAt so the shifted element is not skipped.
                    kldEntity.ltSpawnedProjectiles.RemoveAt(j);
                    --j;
                }
            }

            if(kldEntity.ltSpawnedProjectiles.Count <= 0 && kEntity.kCurrentSequentialState.enState != SkillEntity.StateType.State_Ready)
                kEntity.SetSequentialState(SkillEntity.StateType.State_Ready, true);
        }

        int Index = GetStandByEntityIndex();

        // With no standby entity, a new reference is added only while operating entities are fewer
        // than the first entity's replication count. For example, replication 2 with 2 operating
        // refuses.
        if(Index <= -1 && ltActivatedEntitys[0].GetReplicationCount() <= GetOperatingEntityCount())
            return false;

        if(Index <= -1)
            Index = AddEntityReference();

        if(Index <= -1)
            return false;

        return ltActivatedEntitys[Index].ValidateCondition();
    }

    /// <summary>
    /// Returns the chosen entity's instance-effect result, or an empty string when the slot cannot
    /// act. bIgnoreCoolCheck skips the cooldown test and runs the entity's ValidateCondition first,
    /// discarding its result.
    /// </summary>
    public virtual string ValidateInstaceEffectCondition( bool bIgnoreCoolCheck = false )
    {
        if(ltActivatedEntitys.Count <= 0 || (!bIgnoreCoolCheck && CheckCoolDown()))
            return string.Empty;

        int Index = GetStandByEntityIndex();

        if(Index <= -1 && ltActivatedEntitys[0].GetReplicationCount() <= GetOperatingEntityCount())
            return string.Empty;

        if(Index <= -1)
            Index = AddEntityReference();

        if(Index <= -1)
            return string.Empty;

        if(bIgnoreCoolCheck)
            (ltActivatedEntitys[Index] as LDSkillEntity).ValidateCondition();

        return (ltActivatedEntitys[Index] as LDSkillEntity).ValidateInstanceEffect();
    }

    /// <summary>
    /// Asks only the first entity, with no cooldown or standby checks, so at least one activated
    /// entity must exist.
    /// </summary>
    public virtual string CheckInstaceEffectCondition()
    {
        return (ltActivatedEntitys[0] as LDSkillEntity).ValidateInstanceEffect();
    }

    public override void RestoreEntitys()
    {
        SkillEntity[] kEntityArray = GetEntrySkillsToArray();

        foreach(SkillEntity kEntity in kEntityArray)
        {
            if(kEntity == null || kEntity.kCurrentSequentialState == null)
                continue;

            kEntity.RestoreState();
        }
    }

    /// <summary>
    /// Counts only activations the base accepted.
    /// </summary>
    public override bool Activate()
    {
        bool Result = base.Activate();
        if(Result)
            ++iSkillUseCount;

        return Result;
    }

    public override void OnUpdateTimeStamp()
    {
        base.OnUpdateTimeStamp();
        if(CheckCoolDown())
        {
            fPossibleTime = 0f;
        }
        else
        {
            fPossibleTime += Time.deltaTime;
        }
    }

    public virtual bool CheckAutoSkill()
    {
        if(ltActivatedEntitys.Count <= 0 || CheckCoolDown())
            return false;

        int Index = GetStandByEntityIndex();

        if(Index <= -1 && ltActivatedEntitys[0].GetReplicationCount() <= GetOperatingEntityCount())
            return false;

        if(Index <= -1)
            Index = AddEntityReference();

        if(Index <= -1)
            return false;

        // timeout check
        if(fPossibleTime > fUsableCoolTime && (ltActivatedEntitys[Index] as LDSkillEntity).ValidateTimeOutAutoSkill())
            return true;

        // Reached when the timeout rule did not fire. That rule can fire only after fPossibleTime
        // exceeds fUsableCoolTime, and in that case the entity's looser ValidateTimeOutAutoSkill
        // decides.
        return (ltActivatedEntitys[Index] as LDSkillEntity).ValidateAutoSkill();
    }

    /// <summary>
    /// Runs only when this skill has an instance effect whose condition type is BUFF. A slot is
    /// linked when any buff it grants, through a BUFFID instance effect or its AddBuffList, has a
    /// Parameter listed in index 0 of the condition values. Support skills are skipped.
    /// </summary>
    public virtual void ReadyToAuto()
    {
        LinkSkillList.Clear();

        if(kLDProperty.InstanceEffectID <= 0)
            return;

		RowDataContainer.Skills_InstanceEffect.DataSegment tblData = TableManager.GetInstanceEffectByID(kLDProperty.InstanceEffectID);
		if(tblData == null)
			return;

        if(tblData.Condition_Type != "BUFF")
            return;

        for(int i = kLDControlOwner.kLDController.TController.PlayerList.Count-1; i >= 0; --i)
        {
            foreach(UsableSlotAgent kSlotAgent in kLDControlOwner.kLDController.TController.PlayerList[i].skillController.GetUsableAgentsToArray())
            {
                LDUsableSlotAgent kldSlotAgent = kSlotAgent as LDUsableSlotAgent;
                if(kldSlotAgent == null)
                    continue;

                if(kldSlotAgent.kLDProperty.SkillType == (int)LDSkillProperty.Type.SKILL_TYPE_SUPPORT) // don't touch to support skill
                    continue;

                bool bTargeting = false;

                // Depends only on tblData, but is rebuilt for each slot checked.
                List<string> arrAffectorParam = new List<string>();
				if(tblData.Condition_Value.Length > 0)
						arrAffectorParam.AddRange(tblData.Condition_Value[0].Split(','));
				
                if(kldSlotAgent.kLDProperty.InstanceEffectID > 0)
                {
                    RowDataContainer.Skills_InstanceEffect.DataSegment skblData = TableManager.GetInstanceEffectByID(kldSlotAgent.kLDProperty.InstanceEffectID);
                    if(skblData != null)
                    {
                        if(skblData.Type == "BUFFID")
                        {
                            for(int j = 0; j < skblData.Value.Length; ++j)
                            {
                                LDBuffProperty kLDAffectorProperty = new LDBuffProperty(long.Parse(skblData.Value[j]), kldSlotAgent.kLDProperty.Level);
                                if(kLDAffectorProperty == null)
                                    continue;

                                if(arrAffectorParam.Contains(kLDAffectorProperty.Parameter))
                                {
                                    bTargeting = true;
                                }
                            }
                        }
                    }
                }

                if(kldSlotAgent.AddBuffList.Count > 0)
                {
                    for(int j = 0; j < kldSlotAgent.AddBuffList.Count; ++j)
                    {
                        LDBuffProperty kLDAffectorProperty = new LDBuffProperty(kldSlotAgent.AddBuffList[j].BuffID, kldSlotAgent.AddBuffList[j].BuffLevel);
                        if(kLDAffectorProperty == null)
                            continue;

                        if(arrAffectorParam.Contains(kLDAffectorProperty.Parameter))
                        {
                            bTargeting = true;
                        }
                    }
                }

                if(bTargeting && !LinkSkillList.Contains(kldSlotAgent))
                    LinkSkillList.Add(kldSlotAgent);
            }
        }
    }
}
