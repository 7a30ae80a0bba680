/*
 * Runs an aura that reacts when one of its targets takes damage. ApplyTarget adds OnTakeDamage to
 * the target's OnTakeDamage event and RemoveTarget takes it off, while CheckUse tracks targets
 * through ConditionTargetAgent. The handler returns the damage to use: reduced by
 * AURA_DAMAGE_REDUCE and unchanged otherwise. It may also grant buffs or reflect damage back to
 * the attacker.
 */
using UnityEngine;
using System.Collections.Generic;


public class AURA_TAKEDAMAGE : LDAffector_Aura
{
	public Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();

	public float OnTakeDamage(LDPlayerController.TAKE_DAMAGE_TYPE damageType, LDPlayerController ldPlayerController, float fResultDamage, LDPlayerController attacker, string LinkActionValue, bool bReflect)
	{
		if (ActiveCoolTime() == false)
			return fResultDamage;

		// Condition_Value[0] is a bit mask that the damage type must lie within. With mask 6, a
		// type of 2 passes (2 & 6 = 2) and a type of 1 fails. With no condition values there is no
		// effect.
		if (AuraProperty.Condition_Value.Count < 1 || ((int)damageType & int.Parse(AuraProperty.Condition_Value[0])) != (int)damageType)
			return fResultDamage;
		// Condition_Value[1] is the minimum ratio of this hit to max HP. A value of 0.1 rejects a
		// 50 damage hit on 1000 max HP, since 50 / 1000 = 0.05.
		if (AuraProperty.Condition_Value.Count > 1 && (fResultDamage / ldPlayerController.GetLDPawnStat().GetMaxHP()) < float.Parse(AuraProperty.Condition_Value[1]))
			return fResultDamage;
		// When Condition_Value[2] is "1", LinkActionValue must equal Condition_Value[3].
		if (AuraProperty.Condition_Value.Count > 3 && AuraProperty.Condition_Value[2] == "1" && AuraProperty.Condition_Value[3] != LinkActionValue)
			return fResultDamage;

		switch (AuraProperty.Type)
		{
			case "AURA_DAMAGE_REDUCE":

				if (AuraProperty.Value.Count > 0 && !string.IsNullOrEmpty(AuraProperty.Value[0]))
					return fResultDamage * (1f - float.Parse(AuraProperty.Value[0]));

				break;

			case "AURA_BUFF":

				LDPlayerController[] aTargets = kPlayerController.FindTarget(ApplyTargetAgent);
				for (int i = 0; aTargets != null && i < aTargets.Length; i++)
				{
					for (int j = 0; j < AuraProperty.Value.Count; j++)
					{
						if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
							continue;

						BuffGenerator.Generatebuff(
							long.Parse(AuraProperty.Value[j]),
							Level,
							aTargets[i],
							ldPlayerController,
							ldPlayerController.GetLDPawnStat().AttributeIndex,
							ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC),
							ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL)
						);
					}
				}
				break;

			case "AURA_REFLECT_BY_DEF":

				// A hit that is itself a reflection is not reflected again. The damage built below
				// sets bReflect, so a chain of reflections stops here.
				if (bReflect)
					return fResultDamage;

				if (attacker != null && attacker.GetLDPawnStat() != null)
				{
					LDPlayerController.DamageResult result = new LDPlayerController.DamageResult();

					result.Damage = 0;
					result.bCritical = false;
					result.bHit = true;
					result.LinkParameter = string.Empty;
					result.nHitAttributeType = 0;
					result.bReflect = true;

					// Reflected damage is the defender's defence times Value[0], reduced by the
					// attacker's DamageReduceRate and scaled by the attribute value. Defence 200,
					// Value[0] 0.5, reduce rate 0.2 and attribute 1.2 give 200 × 0.5 × 0.8 × 1.2 =
					// 96.
					result.Damage = ldPlayerController.GetLDPawnStat().GetDefence() * float.Parse(AuraProperty.Value[0]);

					result.Damage = result.Damage * (1f - attacker.GetLDPawnStat().DamageReduceRate);

					float attributeValue = 0f;

					// The attribute value is a fixed table constant, with a PVP variant, when the
					// attacker has the weaken condition; otherwise it comes from the attribute
					// table for the two attributes and the dungeon mode.
					if (attacker.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_ATTRIBUTE_WEAKEN))
					{
						if (Util.IsPVPGame(-1))
						{
							attributeValue = TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN_PVP").Value;
						}
						else
						{
							attributeValue = TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN").Value;
						}
					}
					else
					{
						attributeValue = TableManager.GetAttributeValue(ldPlayerController.GetLDPawnStat().AttributeIndex, attacker.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode());
					}

					result.Damage = result.Damage * attributeValue;

					// The result is at least MinAttackDamage minus the attacker's MinAttackReduce,
					// and never below 1.
					result.Damage = Mathf.Max(Mathf.Max(result.Damage, ldPlayerController.GetLDPawnStat().MinAttackDamage - attacker.GetLDPawnStat().MinAttackReduce), 1f);

					result.nHitAttributeType = 0;
					// 속성 상성 정보 표시하자
					if (attributeValue > 1f)
						result.nHitAttributeType = 1;
					else if (attributeValue < 1f)
						result.nHitAttributeType = -1;

					GameObject oAffectionEffect = LDResourceManager.LoadBundlePrefabUsingPool(ldPlayerController.GetAffectionEffect(result.nHitAttributeType), Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));

					if (oAffectionEffect != null)
					{
						attacker.GetLDPawn().EFXAttachToLocator(oAffectionEffect);
					}

					// The reflection is sent to the attacker; the damage returned to the caller is
					// not lowered by it.
					attacker.TakeSkillDamage(result, ldPlayerController.GetLDPawnStat().GroupIdx, ldPlayerController.GetLDPawnStat().TeamNumber, AuraProperty.ApplyID, ldPlayerController);
				}

				break;
		}



		return fResultDamage;
	}

	public override bool CheckUse()
	{
		LDPlayerController[] aTargets = kPlayerController.FindTarget(ConditionTargetAgent);
		NewFindTargetList.Clear();
		RemoveTargetList.Clear();
		RemoveTargetList.AddRange(TargetList.ToArray());

		if (aTargets != null)
		{
			for (int i = 0; i < aTargets.Length; i++)
			{
				if (TargetList.Contains(aTargets[i]) == false)
				{
					NewFindTargetList.Add(aTargets[i]);
				}
				if (RemoveTargetList.Contains(aTargets[i]))
				{
					RemoveTargetList.Remove(aTargets[i]);
				}
			}
		}

		for (int i = 0; i < RemoveTargetList.Count; i++)
		{
			RemoveTarget(RemoveTargetList[i]);
			TargetList.Remove(RemoveTargetList[i]);
		}

		if (NewFindTargetList.Count > 0)
		{
			for (int i = 0; i < NewFindTargetList.Count; i++)
			{
				ApplyTarget(NewFindTargetList[i]);
				TargetList.Add(NewFindTargetList[i]);
			}

			return true;
		}

		return false;
	}

	public override void ApplyTarget(LDPlayerController NewApplyTarget)
	{
		base.ApplyTarget(NewApplyTarget);

		NewApplyTarget.OnTakeDamage += OnTakeDamage;

	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);

		removeTarget.OnTakeDamage -= OnTakeDamage;
	}
}
