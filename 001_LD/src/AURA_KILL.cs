/*
 * Lets an aura react to kills made by the units it currently covers. CheckUse compares the units
 * that now meet the condition with TargetList, unsubscribing units that left and subscribing new
 * ones to their OnKill event. Each kill then runs OnKill, which does nothing unless ActiveCoolTime
 * passes. Depending on AuraProperty.Type, OnKill buffs the apply targets, shortens the killer's
 * skill cooldowns, or summons units and trims the oldest summons above a cap.
 */
using UnityEngine;
using System.Collections.Generic;
using static TypeConverter;

public class AURA_KILL : LDAffector_Aura
{
	/// <summary>
	/// Summons made by this aura, in the order they were added; AURA_SUMMON trims from the front.
	/// </summary>
	public List<LDPlayerController> SummonedList = new List<LDPlayerController> ();

    public void OnKill(LDPlayerController ldPlayerController)
    {
        if (ActiveCoolTime())
        {
            switch (AuraProperty.Type)
            {
                case "AURA_BUFF":
                    LDPlayerController[] tPlayerControllers = kPlayerController.FindTarget(ApplyTargetAgent);
                    for (int i = 0; tPlayerControllers != null && i< tPlayerControllers.Length;i++)
                    {
                        for (int j = 0; j < AuraProperty.Value.Count; j++)
                        {
                            // Entries that are "0" or empty are skipped; every other entry must
                            // parse as a long buff ID, or long.Parse throws.
                            if (AuraProperty.Value[j] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[j]))
                            {
                                // The killer, not the aura owner, is passed along with its
                                // attribute, SPC and GOING_HEAL stats.
                                BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[j]), Level, tPlayerControllers[i], ldPlayerController, ldPlayerController.GetLDPawnStat().AttributeIndex, ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                            }
                    }
                }
                    
                    break;
                case "COOLTIME_REDUCE":
                    if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                    {
                        // Value[0] is parsed as a float and passed to DecreaseCoolDown with 0 as
                        // the second argument.
                        float skillCoolReduceRatio = float.Parse(AuraProperty.Value[0]);
                        ldPlayerController.skillController.DecreaseCoolDown(skillCoolReduceRatio, 0);
                    }
                    break;
				case "AURA_SUMMON":
					long SummonID = long.Parse (AuraProperty.Value [0]);
					// Value[2] is added to the aura's level, and the new summons are appended
					// after the older ones.
					SummonedList.AddRange (Util.UseSkillSummon (SummonID, int.Parse (AuraProperty.Value [1]), AuraProperty.Level + int.Parse (AuraProperty.Value [2]), kPlayerController, int.Parse (AuraProperty.Value [3]), kPlayerController.GetLDPawnStat().CharInfo));
					// Value[4] is the number of summons kept. Each pass removes index i and then
					// decrements it, so i is 0 on every pass and the oldest entry goes first. For
					// example, 5 entries with a cap of 3 remove two.
					for ( int i = 0 ; i < SummonedList.Count-int.Parse (AuraProperty.Value [4]) ; i++ )
					{
						if(SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
						{
							// A live summon has HP set to 0 and its OnPlayDie and OnDieCheck
							// cleared before PlayDie is called.
							SummonedList[i].GetLDPawnStat().HP = 0;
							SummonedList[i].OnPlayDie = null;
							SummonedList[i].OnDieCheck = null;
							SummonedList[i].PlayDie(0, 0);
							SummonedList.RemoveAt(i);
							i--;
						}
						else
						{
							// Null, pawnless or already dead entries are only dropped from the
							// list.
							SummonedList.RemoveAt(i);
							i--;
						}
					}
					break;
                default:
                    break;
            }
        }
    }

    public override bool CheckUse ()
    {
        LDPlayerController[] tPlayerControllers = kPlayerController.FindTarget(ConditionTargetAgent);
        NewFindTargetList.Clear();
        RemoveTargetList.Clear();
        // Starts as every previous target; each one still found is taken out, leaving only those
        // that left.
        RemoveTargetList.AddRange(TargetList.ToArray());
        if (tPlayerControllers != null)
        {
            for (int i = 0; i < tPlayerControllers.Length; i++)
            {
                if (!TargetList.Contains(tPlayerControllers[i]))
                {
                    NewFindTargetList.Add(tPlayerControllers[i]);
                }
                if (RemoveTargetList.Contains(tPlayerControllers[i]))
                {
                    RemoveTargetList.Remove(tPlayerControllers[i]);
                }
            }
        }
        for (int i = 0; i < RemoveTargetList.Count; i++)
        {
            RemoveTarget(RemoveTargetList[i]);
            TargetList.Remove(RemoveTargetList[i]);
        }
        // Returns true only when at least one new target was added.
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

    public override void ApplyTarget (LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        // CheckUse applies only targets not already in TargetList, so each target is subscribed
        // once.
        NewApplyTarget.OnKill += OnKill;
    }

    public override void RemoveTarget (LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnKill -= OnKill;
    }
}
