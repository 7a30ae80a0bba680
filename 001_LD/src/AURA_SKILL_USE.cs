/*
 * Runs an aura that reacts when one of its targets uses a skill. ApplyTarget subscribes OnSkillUse
 * to each target's OnUseSkill, and RemoveTarget unsubscribes it. CheckUse keeps TargetList in step
 * with ConditionTargetAgent. On each skill use, the aura buffs the ApplyTargetAgent targets, cuts
 * the user's cooldowns, or summons units.
 */
using UnityEngine;
using System.Collections.Generic;


public class AURA_SKILL_USE : LDAffector_Aura
{
	public List<LDPlayerController> SummonedList = new List<LDPlayerController>();

	public void OnSkillUse(int iSkillSlotIndex, LDPlayerController ldPlayerController)
	{
		if (ActiveCoolTime() == false)
			return;

		switch (AuraProperty.Type)
		{
			case "AURA_BUFF":

				LDPlayerController[] aTargets = kPlayerController.FindTarget(ApplyTargetAgent);

				for (int i = 0; aTargets != null && i < aTargets.Length; i++)
				{
					for (int j = 0; j < AuraProperty.Value.Count; j++)
					{
						if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
							continue;

						// Buffs are credited to the skill user and built from its attribute, SPC
						// and GOING_HEAL, not from the aura owner's.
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

			case "COOLTIME_REDUCE":

				if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
				{
					// The cooldown cut goes to the target that used the skill.
					ldPlayerController.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
				}
				break;

			case "AURA_SUMMON":

				long llCharNo = long.Parse(AuraProperty.Value[0]);
				// Summons are made for the aura owner, once per skill use; Value[4] is how many
				// summons to keep.
				SummonedList.AddRange(Util.UseSkillSummon(llCharNo, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), this.kPlayerController, int.Parse(AuraProperty.Value[3]), this.kPlayerController.GetLDPawnStat().CharInfo));

				// Removing at q and then stepping q back always works on index 0, so the oldest
				// summons go first until SummonedList.Count equals Value[4].
				for (int q = 0; q < (SummonedList.Count - int.Parse(AuraProperty.Value[4])); q++)
				{
					if (SummonedList.Count > 0 && SummonedList[q] != null && SummonedList[q].GetLDPawn() != null && SummonedList[q].GetLDPawnStat().HP > 0f)
					{
						SummonedList[q].GetLDPawnStat().HP = 0f;
						SummonedList[q].OnPlayDie = null;
						SummonedList[q].OnDieCheck = null;
						SummonedList[q].PlayDie(0);
						SummonedList.RemoveAt(q);
						q--;
					}
					else
					{
						SummonedList.RemoveAt(q);
						q--;
					}
				}
				break;
		}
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

		// CheckUse applies only targets that are not already in TargetList, so it does not add a
		// second subscription for the same target.
		NewApplyTarget.OnUseSkill += OnSkillUse;
	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);

		removeTarget.OnUseSkill -= OnSkillUse;
	}
}
