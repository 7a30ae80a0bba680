/*
 * Applies its effect to players whose HP fraction is at or below a threshold. Unlike the other
 * auras, CheckUse keeps no TargetList: each call reapplies to every qualifying ApplyTargetAgent
 * target, with ActiveCoolTime() checked inside ApplyTarget. RemoveTarget strips buffs recorded in
 * AttachedDic for that player.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_HP_RATE : LDAffector_Aura
{
    /// <summary>
    /// Maps a target to the stat buffs that RemoveTarget takes off it.
    /// </summary>
    private Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();
    public override bool CheckUse()
    {
        LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
        NewFindTargetList.Clear();
        if (targetPlayers != null)
        {
            for (int nTargetPlayers = 0; nTargetPlayers < targetPlayers.Length; ++nTargetPlayers)
            {
                // Example with threshold "0.3": 250 of 1000 HP is 0.25 and qualifies; 400 of 1000
                // is skipped. With no Condition_Value every target is skipped.
                if(AuraProperty.Condition_Value.Count < 1 || (targetPlayers[nTargetPlayers].GetLDPawnStat().HP / targetPlayers[nTargetPlayers].GetLDPawnStat().GetMaxHP()) > float.Parse(AuraProperty.Condition_Value[0]))
                {
                    continue;
                }
                NewFindTargetList.Add(targetPlayers[nTargetPlayers]);
            }
        }

        if (NewFindTargetList.Count > 0)
        {
            for (int nTargetPlayer = 0; nTargetPlayer < NewFindTargetList.Count; ++nTargetPlayer)
            {
                ApplyTarget(NewFindTargetList[nTargetPlayer]);
            }
            // True whenever any target qualifies, even if the cooldown check then blocked the
            // effect.
            return true;
        }
        return false;
    }

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        // The cooldown is checked once per qualifying target, so within one CheckUse some targets
        // may be blocked while others are not.
        if (!ActiveCoolTime())
        {
            return;
        }
        base.ApplyTarget(NewApplyTarget);
        switch(AuraProperty.Type)
        {
            case "AURA_BUFF" :
                for (int nValueIndex = 0; nValueIndex < AuraProperty.Value.Count; ++nValueIndex)
                {
                    if (AuraProperty.Value[nValueIndex] == "0" || string.IsNullOrEmpty(AuraProperty.Value[nValueIndex]))
                    {
                        continue;
                    }
                    BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValueIndex]), Level, NewApplyTarget, kPlayerController, kPlayerController.GetLDPawnStat().AttributeIndex, kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                }
                break;
            case "COOLTIME_REDUCE":
                if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    NewApplyTarget.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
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
                if(AttachedDic.ContainsKey(removeTarget))
                {
                    // Every recorded affector is removed before the entry itself is dropped.
                    for (int nSubject = 0; nSubject < AttachedDic[removeTarget].Count; ++nSubject)
                    {
                        removeTarget.affectorController.RemoveAffector(AttachedDic[removeTarget][nSubject]);
                    }
                    AttachedDic.Remove(removeTarget);
                }
                break;
        }
    }
}
