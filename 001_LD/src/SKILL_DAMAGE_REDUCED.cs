/*
 * Plural damage variant in which each later target in the same cast takes less damage. AffectCount
 * is reset in OnEnter_Casting and grows by one for each target hit, so the reduction keeps
 * building across passes until the next cast.
 */
using UnityEngine;
using System;

public class SKILL_DAMAGE_REDUCED : SKILL_DAMAGE_PLURAL
{
	/// <summary>
	/// Counts the hits dealt since the current cast began; it scales the reduction.
	/// </summary>
	int AffectCount;
 	public override void OnEnter_Casting()
	{
		base.OnEnter_Casting();
		// Reset after the base casting logic so that each cast starts unreduced.
		AffectCount = 0;
	}
	
	public override void OnEnter_Affecting()
    {		
		string		strInstanceEffectGUID = string.Empty;

		if(arrAffectTargets != null)
		{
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

				
				int iEnemyAttName = kProperty.Attribute == -1 ? kLDPlayerController.GetLDPawnStat().AttributeIndex : kProperty.Attribute;
				
				
				LDPlayerController.DamageResult kDamageResult = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.SKILL_ATTACK, kPlayerController, strInstanceEffectGUID, 
				float.Parse(kProperty.MainValue), iEnemyAttName, float.Parse(kProperty.TypeValueList[0]), 0);

				kDamageResult.LinkParameter = strInstanceEffectGUID;

				if(kProperty.SkillDamageCount > 1)
					kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);
					
				// Subtracts AffectCount times TypeValueList[0] after splitting; for example, 100
				// per hit with 1.5 gives 100, 98.5 and 97 for the first three targets.
				kDamageResult.Damage -=AffectCount * float.Parse(kProperty.TypeValueList[0]);
				AffectCount++;
				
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
			

			iAccumContinuousApplyedCount += (iContinuousApplyedCount - iAccumContinuousApplyedCount);
		}
		
		// Returns to Ready here only when the skill has no projectiles and the cast is not
		// continuous.
		if(HasProjectileClasses() == false && bContinuous == false)
			SetSequentialState(StateType.State_Ready, true);
    }
}
