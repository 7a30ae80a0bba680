/*
 * Runs a passive aura whose effect is given to a target when it enters and taken back when it
 * leaves. CheckUse compares the targets found by ApplyTargetAgent with TargetList, ApplyTarget
 * applies the effect to each newcomer, and RemoveTarget reverses it for each one that left.
 * Depending on AuraProperty.Type, the aura attaches stat buffs, cuts cooldowns, swaps a skill's
 * instance effect, adds to a skill's values, or adds a buff to a skill's buff list. AttachedDic
 * and AttachedInstanceEffDic record what was applied so that removal can undo it.
 */
using UnityEngine;
using System.Collections.Generic;


public class AURA_PASSIVE : LDAffector_Aura
{
	/// <summary>
	/// Instance effect ID and skill level that a slot agent had before SKILL_IE_CHANGE overwrote
	/// them.
	/// </summary>
	public class PrevInstaceEffectInfo
	{
		public long InstanceEffectNo = 0;
		public int SkillLevel = 0;

		public PrevInstaceEffectInfo() { }
		public PrevInstaceEffectInfo(long kInstanceEffectNo, int kSkillLevel)
		{
			InstanceEffectNo = kInstanceEffectNo;
			SkillLevel = kSkillLevel;
		}
	}


	/// <summary>
	/// Buffs created for each target by AURA_BUFF; RemoveTarget takes them off that target's
	/// affector controller.
	/// </summary>
	public Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();

	/// <summary>
	/// Values saved for each slot agent before the change; RemoveTarget restores them and then
	/// deletes the entry.
	/// </summary>
	public Dictionary<LDUsableSlotAgent, PrevInstaceEffectInfo> AttachedInstanceEffDic = new Dictionary<LDUsableSlotAgent, PrevInstaceEffectInfo>();

	public override bool CheckUse()
	{
		// Unlike the other auras, this one gates on cooldown and searches with ApplyTargetAgent,
		// so targets change only when ActiveCoolTime() returns true.
		if (ActiveCoolTime() == false)
			return false;

		LDPlayerController[] aTargets = kPlayerController.FindTarget(ApplyTargetAgent);
		NewFindTargetList.Clear();
		RemoveTargetList.Clear();
		// Example: with TargetList {A, B} and found {B, C}, C goes to NewFindTargetList and B is
		// taken off RemoveTargetList. A is then removed and C applied, and the method returns
		// true. If no targets are found, every target is removed and the method returns false.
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
			// RemoveTarget and ApplyTarget run before TargetList changes, so overrides still see
			// the list as it was.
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

		switch (AuraProperty.Type)
		{
			case "AURA_BUFF":

				for (int j = 0; j < AuraProperty.Value.Count; j++)
				{
					if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
						continue;

					LDAffector_StatBuff result = BuffGenerator.Generatebuff(
						long.Parse(AuraProperty.Value[j]),
						Level,
						NewApplyTarget,
						kPlayerController,
						kPlayerController.GetLDPawnStat().AttributeIndex,
						kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC),
						kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL)
					);

					// Only non-null buffs are recorded, so RemoveTarget removes just the buffs
					// that were actually created.
					if (result != null)
					{
						if (AttachedDic.ContainsKey(NewApplyTarget) == false)
						{
							AttachedDic.Add(NewApplyTarget, new List<LDAffector_StatBuff>());
						}
						AttachedDic[NewApplyTarget].Add(result);
					}
				}

				break;

			// The cooldown cut happens once, on entry. RemoveTarget has no case for it, so nothing
			// is undone.
			case "COOLTIME_REDUCE":

				if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
				{
					NewApplyTarget.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
				}
				break;

			case "SKILL_IE_CHANGE":

				// Value[0] is the skill ID to match and Value[1] is the new instance effect ID.
				// The skill's level is set to AuraProperty.Level.
				if (AuraProperty.Value.Count >= 2)
				{
					bool ContainsIEChangeSkiil = false;

					UsableSlotAgent[] UsableSlotAgents = NewApplyTarget.skillController.GetUsableAgentsToArray();

					for (int j = 0; j < UsableSlotAgents.Length; j++)
					{
						if (UsableSlotAgents[j] is LDUsableSlotAgent)
						{
							if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.SkillID == long.Parse(AuraProperty.Value[0]))
							{
								// The current ID and level are stored for each slot agent; an
								// existing entry is overwritten with the values the agent holds
								// now.
								if (AttachedInstanceEffDic.ContainsKey(UsableSlotAgents[j] as LDUsableSlotAgent) == false)
								{
									AttachedInstanceEffDic.Add((UsableSlotAgents[j] as LDUsableSlotAgent), new PrevInstaceEffectInfo((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.InstanceEffectID, (UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.Level));
								}
								else
								{
									AttachedInstanceEffDic[UsableSlotAgents[j] as LDUsableSlotAgent] = new PrevInstaceEffectInfo((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.InstanceEffectID, (UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.Level);
								}

								(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.InstanceEffectID = long.Parse(AuraProperty.Value[1]);
								(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.Level = AuraProperty.Level;

								ContainsIEChangeSkiil = true;

								// Each LDSkillEntity's kInstanceEffect is set to null after the ID
								// changes, so no entity keeps the object it held for the old ID.
								SkillEntity[] entries = (UsableSlotAgents[j] as LDUsableSlotAgent).GetEntrySkillsToArray();
								for (int i = 0; i < entries.Length; i++)
								{
									if (entries[i] is LDSkillEntity)
									{
										(entries[i] as LDSkillEntity).kInstanceEffect = null;
									}
								}
							}
						}
					}

					// AddSkillDone is called once per target, and only when at least one slot
					// matched.
					if (ContainsIEChangeSkiil)
						NewApplyTarget.skillController.AddSkillDone();
				}
				break;

			case "SKILL_VALUE_CHANGE":

				// Value[0] is the skill ID. Value[1] is added to MainValue, and Value[2] and
				// Value[3] are added to TypeValueList[0] and TypeValueList[1]. The values are
				// stored as strings, so each is parsed, summed and written back: MainValue "10"
				// with Value[1] "5" becomes "15".
				if (AuraProperty.Value.Count > 0)
				{
					bool ContainsIEChangeSkiil = false;

					UsableSlotAgent[] UsableSlotAgents = NewApplyTarget.skillController.GetUsableAgentsToArray();

					for (int j = 0; j < UsableSlotAgents.Length; j++)
					{
						if (UsableSlotAgents[j] is LDUsableSlotAgent)
						{
							if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.SkillID == long.Parse(AuraProperty.Value[0]))
							{
								ContainsIEChangeSkiil = true;

								if (AuraProperty.Value.Count > 1)
								{
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.MainValue = (float.Parse((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.MainValue) + float.Parse(AuraProperty.Value[1])).ToString();
								}

								if (AuraProperty.Value.Count > 2)
								{
									// Missing TypeValueList slots are filled with "0" first, which
									// also lets RemoveTarget index them later when it subtracts.
									if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList.Count < 1)
									{
										(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList.Add("0");
									}
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[0] = (float.Parse((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[0]) + float.Parse(AuraProperty.Value[2])).ToString();
								}

								if (AuraProperty.Value.Count > 3)
								{
									if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList.Count < 2)
									{
										(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList.Add("0");
									}
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[1] = (float.Parse((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[1]) + float.Parse(AuraProperty.Value[3])).ToString();
								}
							}
						}
					}

					if (ContainsIEChangeSkiil)
						NewApplyTarget.skillController.AddSkillDone();
				}
				break;

			case "SKILL_BUFF_ADD":

				if (AuraProperty.Value.Count > 0)
				{
					bool ContainsIEChangeSkiil = false;

					UsableSlotAgent[] UsableSlotAgents = NewApplyTarget.skillController.GetUsableAgentsToArray();

					for (int j = 0; j < UsableSlotAgents.Length; j++)
					{
						if (UsableSlotAgents[j] is LDUsableSlotAgent)
						{
							if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.SkillID == long.Parse(AuraProperty.Value[0]))
							{
								ContainsIEChangeSkiil = true;

								// Value[1] is the buff ID, added together with AuraProperty.Level;
								// RemoveTarget looks for this same pair.
								if(AuraProperty.Value.Count > 1)
								{
									(UsableSlotAgents[j] as LDUsableSlotAgent).AddBuffList.Add(new LDUsableSlotAgent.AddBuffInfo(long.Parse(AuraProperty.Value[1]), AuraProperty.Level));
								}
							}
						}
					}

					if (ContainsIEChangeSkiil)
						NewApplyTarget.skillController.AddSkillDone();
				}
				break;
		}
	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);

		switch (AuraProperty.Type)
		{
			case "AURA_BUFF":

				// Every buff recorded for this target is removed from it, and then the target's
				// entry is dropped.
				if (AttachedDic.ContainsKey(removeTarget))
				{
					for (int i = 0; i < AttachedDic[removeTarget].Count; i++)
					{
						removeTarget.affectorController.RemoveAffector(AttachedDic[removeTarget][i]);
					}

					AttachedDic.Remove(removeTarget);
				}

				break;

			case "SKILL_IE_CHANGE":

				if (AuraProperty.Value.Count >= 2)
				{
					bool ContainsIEChangeSkiil = false;

					UsableSlotAgent[] UsableSlotAgents = removeTarget.skillController.GetUsableAgentsToArray();

					for (int j = 0; j < UsableSlotAgents.Length; j++)
					{
						if (UsableSlotAgents[j] is LDUsableSlotAgent)
						{
							if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.SkillID == long.Parse(AuraProperty.Value[0]))
							{
								// Only slot agents with a saved entry are restored, which puts
								// back the ID and level captured in ApplyTarget.
								if (AttachedInstanceEffDic.ContainsKey(UsableSlotAgents[j] as LDUsableSlotAgent))
								{
									ContainsIEChangeSkiil = true;

									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.InstanceEffectID = AttachedInstanceEffDic[UsableSlotAgents[j] as LDUsableSlotAgent].InstanceEffectNo;
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.Level = AttachedInstanceEffDic[UsableSlotAgents[j] as LDUsableSlotAgent].SkillLevel;

									SkillEntity[] entries = (UsableSlotAgents[j] as LDUsableSlotAgent).GetEntrySkillsToArray();
									for (int i = 0; i < entries.Length; i++)
									{
										if (entries[i] is LDSkillEntity)
										{
											(entries[i] as LDSkillEntity).kInstanceEffect = null;
										}
									}

									AttachedInstanceEffDic.Remove(UsableSlotAgents[j] as LDUsableSlotAgent);
								}
							}
						}
					}

					if (ContainsIEChangeSkiil)
						removeTarget.skillController.AddSkillDone();
				}

				break;

			case "SKILL_VALUE_CHANGE":

				if (AuraProperty.Value.Count > 0)
				{
					bool ContainsIEChangeSkiil = false;

					UsableSlotAgent[] UsableSlotAgents = removeTarget.skillController.GetUsableAgentsToArray();

					for (int j = 0; j < UsableSlotAgents.Length; j++)
					{
						if (UsableSlotAgents[j] is LDUsableSlotAgent)
						{
							if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.SkillID == long.Parse(AuraProperty.Value[0]))
							{
								ContainsIEChangeSkiil = true;

								// Subtracts the same amounts that ApplyTarget added, so MainValue
								// "15" with Value[1] "5" goes back to "10".
								if (AuraProperty.Value.Count > 1)
								{
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.MainValue = (float.Parse((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.MainValue) - float.Parse(AuraProperty.Value[1])).ToString();
								}

								if (AuraProperty.Value.Count > 2)
								{
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[0] = (float.Parse((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[0]) - float.Parse(AuraProperty.Value[2])).ToString();
								}

								if (AuraProperty.Value.Count > 3)
								{
									(UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[1] = (float.Parse((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.TypeValueList[1]) - float.Parse(AuraProperty.Value[3])).ToString();
								}
							}
						}
					}

					if (ContainsIEChangeSkiil)
						removeTarget.skillController.AddSkillDone();
				}

				break;

			case "SKILL_BUFF_ADD":

				if (AuraProperty.Value.Count > 0)
				{
					bool ContainsIEChangeSkiil = false;

					UsableSlotAgent[] UsableSlotAgents = removeTarget.skillController.GetUsableAgentsToArray();

					for (int j = 0; j < UsableSlotAgents.Length; j++)
					{
						if (UsableSlotAgents[j] is LDUsableSlotAgent)
						{
							if ((UsableSlotAgents[j] as LDUsableSlotAgent).kLDProperty.SkillID == long.Parse(AuraProperty.Value[0]))
							{
								ContainsIEChangeSkiil = true;

								if(AuraProperty.Value.Count > 1)
								{
									// Only the first entry with the same buff ID and level is
									// removed, so each ApplyTarget is undone by exactly one
									// RemoveTarget.
									for(int i = 0; i < (UsableSlotAgents[j] as LDUsableSlotAgent).AddBuffList.Count; i++)
									{
										if((UsableSlotAgents[j] as LDUsableSlotAgent).AddBuffList[i].BuffID == long.Parse(AuraProperty.Value[1]) && (UsableSlotAgents[j] as LDUsableSlotAgent).AddBuffList[i].BuffLevel == AuraProperty.Level)
										{
											(UsableSlotAgents[j] as LDUsableSlotAgent).AddBuffList.RemoveAt(i);
											break;
										}
									}
								}
							}
						}
					}

					if (ContainsIEChangeSkiil)
						removeTarget.skillController.AddSkillDone();
				}

				break;
		}
	}
}
