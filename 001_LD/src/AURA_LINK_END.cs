/*
 * Runs an aura that buffs units when a team's link is cleared. CheckUse keeps TargetList in step
 * with the targets found by ConditionTargetAgent. ApplyTarget subscribes OnLinkClear to the team
 * controller of a newly applied target, and RemoveTarget unsubscribes once no remaining target
 * shares that controller. When the team controller raises OnLinkClear, the handler buffs the
 * targets found by ApplyTargetAgent.
 */
using UnityEngine;
using System.Collections.Generic;


public class AURA_LINK_END : LDAffector_Aura
{
	public Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();

	/// <summary>
	/// Team controller whose OnLinkClear event currently calls this aura; null while unsubscribed.
	/// </summary>
	public TeamController tController = null;

	public void OnLinkClear()
	{
		// The handler goes on only when ActiveCoolTime() returns true.
		if (ActiveCoolTime() == false)
			return;

		LDPlayerController[] aTargets = kPlayerController.FindTarget(ApplyTargetAgent);
		if (aTargets == null)
			return;
		for (int i = 0; i < aTargets.Length; i++)
		{
			switch (AuraProperty.Type)
			{
				case "AURA_BUFF":

					for (int j = 0; j < AuraProperty.Value.Count; j++)
					{
						// Value holds buff IDs. Entries that are "0" or empty are skipped, and any
						// other entry must parse as a long. Each kept ID gives one buff per
						// target, credited to the aura owner and built from its attribute, SPC and
						// GOING_HEAL stats.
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
			tController.OnLinkClear += OnLinkClear;
		}
	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);

		if (tController != null)
		{
			// CheckUse calls RemoveTarget before it drops removeTarget from TargetList, so
			// removeTarget is skipped here by hand. While attached, one other target on the same
			// team is enough to keep the subscription.
			foreach (LDPlayerController target in TargetList)
			{
				if (IsAttached() && target != removeTarget && target.TController == tController)
					return;
			}
			tController.OnLinkClear -= OnLinkClear;
			tController = null;
		}
	}
}
