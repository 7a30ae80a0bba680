/*
 * Damage skill whose base value grows with each target's maximum HP. ValidateCondition fills
 * arrAffectTargets from kTargetAgent and fails when it finds none. OnEnter_Affecting then buffs
 * each new target once, deals skill damage, attaches the hit effect and hands over to the base
 * Affecting step.
 */
using UnityEngine;
using System;

public class SKILL_DAMAGE_HP_RAT : LDSkillEntity
{
	public override void OnEnter_Ready()
    {
		base.OnEnter_Ready();
	}

// --> WAITING
	public override bool ValidateCondition()
	{
		// Targets are collected only after the base checks pass, and the same arrAffectTargets is
		// used by the Affecting step.
		bool bIsEnable = base.ValidateCondition();
		
		if(bIsEnable)
		{		
			AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));

			if(arrAffectTargets == null || arrAffectTargets.Length <= 0)
				bIsEnable = false;
		}

		return bIsEnable;
	}	
// <-- WAITING

// --> CASTING
	public override void OnEnter_Casting()
	{
		base.OnEnter_Casting();
	}
	
// --> AFFECTING
    public override void OnEnter_Affecting()
    {		
		string		strInstanceEffectGUID = string.Empty;

		if(arrAffectTargets != null)
		{
			// With SkillInstanceEffectValue 0 the instance effect plays once, on the first
			// application; with 1 it plays for each newly affected target below.
			if(iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
				strInstanceEffectGUID = ProcessInstanceEffect();

			
			foreach(LDPlayerController kPlayerController in arrAffectTargets)
			{
				if(CheckInAffectedTargets(kPlayerController) == false)
				{
					if(kProperty.SkillInstanceEffectValue == 1)
						strInstanceEffectGUID = ProcessInstanceEffect();
						
					// apply spec buff to target
					ProcessBuff(kPlayerController);
					AddOverappedTarget(kPlayerController);
				}

				// An Attribute of -1 means the caster's own attribute is used.
				int iEnemyAttName = kProperty.Attribute == -1 ? kLDPlayerController.GetLDPawnStat().AttributeIndex : kProperty.Attribute;
				// The base value is MainValue plus the target's max HP times TypeValueList[0],
				// with ratio 1; for example, MainValue 50, factor 0.1 and 2000 max HP give 250.
				LDPlayerController.DamageResult kDamageResult = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.SKILL_ATTACK, kPlayerController, strInstanceEffectGUID, 
				float.Parse(kProperty.MainValue) + kPlayerController.GetLDPawnStat().GetMaxHP() * float.Parse(kProperty.TypeValueList[0]), iEnemyAttName, 1f, 0);

				kDamageResult.LinkParameter = strInstanceEffectGUID;
				
				if(kProperty.SkillDamageCount > 1)
					kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);

				// KillNotify is attached only for this call, so the caster is told only of deaths
				// caused by this hit.
				kPlayerController.OnPlayDie += new LDPlayerController._OnPlayDie(kLDPlayerController.KillNotify);
				kPlayerController.TakeSkillDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.SkillID, kLDPlayerController);
				kPlayerController.OnPlayDie -= new LDPlayerController._OnPlayDie(kLDPlayerController.KillNotify);

				if(string.IsNullOrEmpty(kProperty.DamagedEffect) == false && kProperty.DamagedEffect != "0")
				{
					GameObject objDEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.DamagedEffect, Variable.GetVector3(1000f, 0, 1000f), Quaternion.Euler(Vector3.one));
					
					if(objDEffect != null)
					{						
						kPlayerController.GetLDPawn().EFXAttachToLocator(objDEffect);

					}
				}
			}
			
			// Sets the accumulated count equal to iContinuousApplyedCount; for example, 0 and 1
			// give 1, so a later pass no longer plays the shared instance effect.
			iAccumContinuousApplyedCount += (iContinuousApplyedCount - iAccumContinuousApplyedCount);
		}

		
		base.OnEnter_Affecting();
    }

// <-- AFFECTING 

	public override void OnEnter_Finish()
	{

    }
// <-- CASTING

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
