/*
 * Hooks the OnAttackDamage event of watched players, so OnAttack receives each computed damage
 * value and returns it, possibly changed. Condition_Value gates the reaction: [0] is a bit mask of
 * attack types, [1] a minimum damage fraction of the target's max HP, and [2] "1" requires [3] to
 * equal the passed Parameter. AuraProperty.Type then picks the effect, from scaling damage to
 * buffing, cooldown cuts and lengthening buffs on targets. CheckUse keeps the watched set in step
 * with ConditionTargetAgent.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_DAMAGE : LDAffector_Aura
{
    public float OnAttack(LDPlayerController.ATTACK_TYPE damageType, float fResultDamage, LDPlayerController srcPlayer, LDPlayerController targetPlayer, string Parameter)
    {
        if (!ActiveCoolTime())
        {
            return fResultDamage;
        }
        // Every bit of damageType must be set in the mask. Example: mask "3" passes type 2 (2 & 3
        // = 2) but not type 4 (4 & 3 = 0). With no entries the damage passes through unchanged.
        if (AuraProperty.Condition_Value.Count < 1 || ((int)damageType & int.Parse(AuraProperty.Condition_Value[0])) != (int)damageType)
        {
            return fResultDamage;
        }
        // Example: Condition_Value[1] "0.3", 250 damage on a 1000 max HP target gives 0.25, below
        // 0.3, so nothing happens. The check is skipped when targetPlayer is null.
        if (AuraProperty.Condition_Value.Count > 1 && targetPlayer != null && (fResultDamage / targetPlayer.GetLDPawnStat().GetMaxHP()) < float.Parse(AuraProperty.Condition_Value[1]))
        {
            return fResultDamage;
        }
        // The Parameter check applies only when Condition_Value has at least four entries.
        if(AuraProperty.Condition_Value.Count > 3 && AuraProperty.Condition_Value[2] == "1" && AuraProperty.Condition_Value[3] != Parameter)
        {
            return fResultDamage;
        }
        switch(AuraProperty.Type)
        {
            case "AURA_DAMAGE_TIMES":
                if(AuraProperty.Value.Count > 0 && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    // Value[0] is a fraction added on top: "0.5" turns 100 damage into 150.
                    return fResultDamage*(1.0f + float.Parse(AuraProperty.Value[0]));
                }
                // An empty Value list falls through and returns the damage unchanged.
                break;
            case "AURA_BUFF":
                LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int nTargetPlayers = 0; targetPlayers != null && nTargetPlayers < targetPlayers.Length; ++nTargetPlayers)
                {
                    for (int nValueIndex = 0; nValueIndex < AuraProperty.Value.Count; ++nValueIndex)
                    {
                        if (AuraProperty.Value[nValueIndex] == "0" || string.IsNullOrEmpty(AuraProperty.Value[nValueIndex]))
                        {
                            continue;
                        }

                        // The buff source is srcPlayer passed by the event, not the aura owner.
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValueIndex]), Level, targetPlayers[nTargetPlayers], srcPlayer, srcPlayer.GetLDPawnStat().AttributeIndex, srcPlayer.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), srcPlayer.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                    }
                }
                break;
            case "DAMAGE_UP":
                if(AuraProperty.Value.Count > 0)
                {
                    // Flat bonus first, then the multiplier: Value ["10", "0.2"] turns 100 into
                    // 110 and then 132.
                    fResultDamage += float.Parse(AuraProperty.Value[0]);
                }
                if(AuraProperty.Value.Count > 1)
                {
                    fResultDamage *= (1 + float.Parse(AuraProperty.Value[1]));
                }
                break;
            case "COOLTIME_REDUCE":
                if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    srcPlayer.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
                }
                break;
            case "KEEP_DEBUFF":
                LDPlayerController[] findTargets = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int nTargetPlayers = 0; findTargets != null && nTargetPlayers < findTargets.Length; ++nTargetPlayers)
                {
                    // Value[0] is checked per target but is the same for all of them.
                    if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                    {
                        AffectorSet[] sets = findTargets[nTargetPlayers].affectorController.GetAffectorSetsToArray();
                        for (int nSet = 0; nSet < sets.Length; ++nSet)
                        {
                            Affector[] affectorList = sets[nSet].GetAffectorsToArray();
                            for(int nAffector = 0; nAffector < affectorList.Length; ++nAffector)
                            {
                                // Every affector set of each target is walked; stat buffs with
                                // BuffIFF 1 and a nonzero Duration get Value[0] added to their
                                // remaining time.
                                if(affectorList[nAffector] is LDAffector_StatBuff)
                                {
                                    LDAffector_StatBuff buff = affectorList[nAffector] as LDAffector_StatBuff;
                                    if(buff.kProperty.BuffIFF == 1 && buff.kProperty.Duration != 0)
                                    {
                                        buff.fRemainTime += float.Parse(AuraProperty.Value[0]);
                                    }
                                }
                            }
                        }
                    }
                }
                break;
        }
        // Cases other than AURA_DAMAGE_TIMES return here, with damage changed only by DAMAGE_UP.
        return fResultDamage;
    }

    public override bool CheckUse()
    {
        LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ConditionTargetAgent);
        NewFindTargetList.Clear();
        RemoveTargetList.Clear();
        RemoveTargetList.AddRange(TargetList.ToArray());
        if (targetPlayers != null)
        {
            for (int nTargetPlayers = 0; nTargetPlayers < targetPlayers.Length; ++nTargetPlayers)
            {
                if(!TargetList.Contains(targetPlayers[nTargetPlayers]))
                {
                    NewFindTargetList.Add(targetPlayers[nTargetPlayers]);
                }
                if (RemoveTargetList.Contains(targetPlayers[nTargetPlayers]))
                {
                    RemoveTargetList.Remove(targetPlayers[nTargetPlayers]);
                }
            }
        }

        for (int nRemoveList = 0; nRemoveList < RemoveTargetList.Count; ++nRemoveList )
        {
            RemoveTarget(RemoveTargetList[nRemoveList]);
            TargetList.Remove(RemoveTargetList[nRemoveList]);
        }

        if (NewFindTargetList.Count > 0)
        {
            for (int nTargetPlayer = 0; nTargetPlayer < NewFindTargetList.Count; ++nTargetPlayer)
            {
                ApplyTarget(NewFindTargetList[nTargetPlayer]);
                TargetList.Add(NewFindTargetList[nTargetPlayer]);
            }
            return true;
        }
        return false;
    }

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        NewApplyTarget.OnAttackDamage += OnAttack;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnAttackDamage -= OnAttack;
    }
}
