/*
 * Plural damage variant whose ratio depends on how many targets were found. For each pass it picks
 * a ratio from TypeValueList by target count and applies damage to every target with that ratio.
 * It then returns to Ready itself rather than running the base Affecting step.
 */
using UnityEngine;
using System;

public class SKILL_DAMAGE_PLURAL_DIVISION : SKILL_DAMAGE_PLURAL
{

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
				if(CheckInAffectedTargets(kPlayerController) == false)
				{
					if(kProperty.SkillInstanceEffectValue == 1)
						strInstanceEffectGUID = ProcessInstanceEffect();
						
					// apply spec buff to target
					ProcessBuff(kPlayerController);
					AddOverappedTarget(kPlayerController);
				}

				
				int iEnemyAttName = kProperty.Attribute == -1 ? kLDPlayerController.GetLDPawnStat().AttributeIndex : kProperty.Attribute;
				
				float fDamageRatio = 0f;
								
				// One to four targets pick TypeValueList[0] to [3], and five or more use [4]; for
				// example, 3 targets use [2] and 8 targets use [4], so the list must hold five
				// entries for the last case.
				switch(arrAffectTargets.Length)
				{
					case 1 :
						fDamageRatio =  float.Parse(kProperty.TypeValueList[0]);
						break;
					case 2 : 
						fDamageRatio =  float.Parse(kProperty.TypeValueList[1]);
						break;
					case 3 :
						fDamageRatio =  float.Parse(kProperty.TypeValueList[2]);
						break;
					case 4 :
						fDamageRatio =  float.Parse(kProperty.TypeValueList[3]);
						break;
					case 5 :
					default :
						fDamageRatio =  float.Parse(kProperty.TypeValueList[4]);
						break;
				}
					
				
				// Every target in a pass gets the same ratio, since it depends only on the array
				// length.
				LDPlayerController.DamageResult kDamageResult = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.SKILL_ATTACK, kPlayerController, strInstanceEffectGUID, 
				float.Parse(kProperty.MainValue), iEnemyAttName, fDamageRatio,  0);

				kDamageResult.LinkParameter = strInstanceEffectGUID;

				// Splitting by SkillDamageCount happens after the ratio has been applied.
				if(kProperty.SkillDamageCount > 1)
					kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);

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
		
		// Without projectiles and outside a continuous cast, the skill goes straight back to
		// Ready; otherwise the state is left unchanged here.
		if(HasProjectileClasses() == false && bContinuous == false)
			SetSequentialState(StateType.State_Ready, true);
    }
}
