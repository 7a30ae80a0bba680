/*
 * Multi-target damage skill that hits every target in arrAffectTargets with the same formula.
 * ValidateCondition finds the targets. OnEnter_Affecting buffs each target once, deals skill
 * damage on every pass, attaches an optional hit effect and then defers to the base Affecting
 * step. SKILL_DAMAGE_CHAIN, SKILL_DAMAGE_PLURAL_DIVISION and SKILL_DAMAGE_REDUCED derive from it.
 */
using UnityEngine;
using System;

public class SKILL_DAMAGE_PLURAL : LDSkillEntity
{
	public override void OnEnter_Ready()
    {
		base.OnEnter_Ready();
	}

// --> WAITING
	public override bool ValidateCondition()
	{
		bool bIsEnable = base.ValidateCondition();
		
		if(bIsEnable)
		{		
			// If the search returns no targets, the condition fails.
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
			if(iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
				strInstanceEffectGUID = ProcessInstanceEffect();

			
			foreach(LDPlayerController kPlayerController in arrAffectTargets)
			{
				// CheckInAffectedTargets limits buffs and per-target instance effects to the first
				// time a target is hit within the cast.
				if(CheckInAffectedTargets(kPlayerController) == false)
				{
					if(kProperty.SkillInstanceEffectValue == 1)
						strInstanceEffectGUID = ProcessInstanceEffect();
						
					// apply spec buff to target
					ProcessBuff(kPlayerController);
					AddOverappedTarget(kPlayerController);
				}

				
				int iEnemyAttName = kProperty.Attribute == -1 ? kLDPlayerController.GetLDPawnStat().AttributeIndex : kProperty.Attribute;
				// MainValue is the flat base and TypeValueList[0] the ratio; both are parsed from
				// table text on every hit.
				LDPlayerController.DamageResult kDamageResult = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.SKILL_ATTACK, kPlayerController, strInstanceEffectGUID, 
				float.Parse(kProperty.MainValue), iEnemyAttName, float.Parse(kProperty.TypeValueList[0]), 0);

				kDamageResult.LinkParameter = strInstanceEffectGUID;				

				// Damage is spread over SkillDamageCount hits; for example, 90 over 3 gives 30 per
				// hit, and a count of 0 or 1 leaves it whole.
				if(kProperty.SkillDamageCount > 1)
					kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);
					
				kPlayerController.OnPlayDie += new LDPlayerController._OnPlayDie(kLDPlayerController.KillNotify);
				kPlayerController.TakeSkillDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.SkillID, kLDPlayerController);
				kPlayerController.OnPlayDie -= new LDPlayerController._OnPlayDie(kLDPlayerController.KillNotify);

				// An empty or "0" DamagedEffect means no hit effect; otherwise a pooled instance
				// is loaded at a fixed position and attached to the target pawn's locator.
				if(string.IsNullOrEmpty(kProperty.DamagedEffect) == false && kProperty.DamagedEffect != "0")
				{
					GameObject objDEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.DamagedEffect, Variable.GetVector3(1000f, 0, 1000f), Quaternion.Euler(Vector3.one));
					
					if(objDEffect != null)
					{						
						kPlayerController.GetLDPawn().EFXAttachToLocator(objDEffect);

					}
				}
			}
			

			// Leaves iAccumContinuousApplyedCount equal to iContinuousApplyedCount, which stops
			// the shared instance effect from replaying.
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
