/*
 * Runs an aura that fires when a team's link starts. CheckUse adds and drops targets, and
 * ApplyTarget subscribes OnLinkStart to the team controller of an applied target. RemoveTarget
 * unsubscribes once no other attached target shares it. On each trigger, for every target found by
 * ApplyTargetAgent, the aura grants buffs, shortens skill cooldowns, or summons units and trims
 * the summon list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class AURA_LINK_START : LDAffector_Aura
{
	public Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();

	/// <summary>
	/// Summoned units with the oldest at the front; OnLinkStart trims the list to the count in
	/// Value[4].
	/// </summary>
	public List<LDPlayerController> SummonedList = new List<LDPlayerController>();

	public TeamController tController = null;

	public void OnLinkStart()
	{
		if (ActiveCoolTime() == false)
			return;

		LDPlayerController[] aTargets = kPlayerController.FindTarget(ApplyTargetAgent);
		for (int i = 0; aTargets != null && i < aTargets.Length; i++)
		{
			switch (AuraProperty.Type)
			{
				case "AURA_BUFF":

					for (int j = 0; j < AuraProperty.Value.Count; j++)
					{
						if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
							continue;

						BuffGenerator.Generatebuff(
							long.Parse(AuraProperty.Value[j]),
							Level,
							aTargets[i],
							kPlayerController,
							kPlayerController.GetLDPawnStat().AttributeIndex,
							kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC),
							kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL)
						);
					}

					break;

				case "COOLTIME_REDUCE":

					// Value[0] is passed as the cooldown amount; a value of "0" or an empty value
					// skips the cut.
					if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
					{
						aTargets[i].skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
					}
					break;

				case "AURA_SUMMON":

					// Value[0] is the character number and Value[2] is added to
					// AuraProperty.Level. Value[1] and Value[3] are passed through as ints. This
					// case runs once per target found, so three targets mean three summon calls.
					long llCharNo = long.Parse(AuraProperty.Value[0]);
					SummonedList.AddRange(Util.UseSkillSummon(llCharNo, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), this.kPlayerController, int.Parse(AuraProperty.Value[3]), this.kPlayerController.GetLDPawnStat().CharInfo));

					// Value[4] is how many summons to keep. Each pass removes index 0, and q--
					// brings q back to 0, so the oldest go first. With Value[4] = 2 and four
					// entries, two passes leave the two newest.
					for (int q = 0; q < (SummonedList.Count - int.Parse(AuraProperty.Value[4])); q++)
					{
						if(SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
						{
							// A living summon is killed by setting HP to 0 and calling PlayDie(0).
							// OnPlayDie and OnDieCheck are cleared first, so handlers attached to
							// them are dropped for this removal. Dead or missing entries are only
							// taken off the list.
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

		if (tController == null || tController != NewApplyTarget.TController)
		{
			tController = NewApplyTarget.TController;
			tController.OnLinkStart += OnLinkStart;
		}
	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);

		// The subscription stays while the aura is attached and another non-null target on the
		// same team remains. removeTarget is still in TargetList at this point, because CheckUse
		// removes it only afterwards.
		if (tController != null && !(IsAttached() && TargetList.Any(t => t != null && t != removeTarget && t.TController == tController)))
		{
			tController.OnLinkStart -= OnLinkStart;
			tController = null;
		}
	}
}
