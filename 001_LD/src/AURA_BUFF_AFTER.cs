/*
 * Reacts when a stat buff is added to or removed from a watched player. CheckUse refreshes the
 * watched set against ConditionTargetAgent and ApplyTarget hooks the player's affectorController
 * add and remove events. Condition_Value[0] picks the direction: "2" ignores additions, "1"
 * ignores removals, and any other value reacts to both. CheckBuff filters by buff Parameter and
 * BuffIFF, and UseAura applies the effect either to the buff's holder or to all ApplyTargetAgent
 * targets, depending on Target.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_BUFF_AFTER : LDAffector_Aura {

    /// <summary>
    /// Filled once in OnPostInitialize; when left empty, CheckBuff accepts any Parameter.
    /// </summary>
    private List<string> ConditionTypes = new List<string>();

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
        // Condition_Value[1] is a comma list of buff Parameter names. Split never returns an empty
        // array, so an empty entry is skipped and leaves the list empty. Index 2 is also read later, so
        // Condition_Value needs at least three entries.
        if (!string.IsNullOrEmpty(AuraProperty.Condition_Value[1]))
            ConditionTypes.AddRange(AuraProperty.Condition_Value[1].Split(','));
    }

    private bool CheckBuff(LDAffector_StatBuff statBuff)
    {
        // Affectors that are not LDAffector_StatBuff reach here as null from the `as` cast in
        // AddBuff or RemoveBuff and are rejected.
        if(statBuff == null)
        {
            return false;
        }
        // The Count check makes an empty list mean no Parameter filter.
        if (ConditionTypes != null && ConditionTypes.Count > 0 && !ConditionTypes.Contains(statBuff.kProperty.Parameter) )
        {
            return false;
        }
        // Compares the BuffIFF value as text; with Condition_Value[2] "1" only buffs whose BuffIFF
        // is 1 pass, and "-1" disables the check.
        if(AuraProperty.Condition_Value[2] != "-1" && statBuff.kProperty.BuffIFF.ToString() != AuraProperty.Condition_Value[2])
        {
            return false;
        }
        return true;
    }

    private void UseAura( LDAffector_StatBuff statBuff)
    {
        // Target "0" sends the effect to the player holding the buff rather than to the
        // ApplyTargetAgent set, and does nothing if that player is null or has HP at or below
        // zero.
        if (AuraProperty.Target == "0")
        {
            if (statBuff.kPlayerController == null || statBuff.kPlayerController.GetLDPawnStat().HP <= 0)
            {
                return;
            }
            switch (AuraProperty.Type)
            {
                case "AURA_BUFF":
                    for (int nValue = 0; nValue < AuraProperty.Value.Count; ++nValue)
                    {
                        if (AuraProperty.Value[nValue] == "0" || string.IsNullOrEmpty(AuraProperty.Value[nValue]))
                        {
                            continue;
                        }
                        // The aura owner is the buff source here, so its attribute index, SPC and
                        // GOING_HEAL values are used.
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValue]), Level, statBuff.kPlayerController, kPlayerController, kPlayerController.GetLDPawnStat().AttributeIndex, kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                    }
                    break;
                case "COOLTIME_REDUCE":
                    if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                    {
                        statBuff.kPlayerController.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
                    }
                    break;
            }
        }
        else
        {
            // For any other Target the ApplyTargetAgent set is searched again on every buff event,
            // so one buff change on one watched player hits all targets found.
            LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
            for (int nTargetPlayers = 0; targetPlayers != null && nTargetPlayers < targetPlayers.Length; ++nTargetPlayers)
            {
                switch (AuraProperty.Type)
                {
                    case "AURA_BUFF":
                        for (int nValue = 0; nValue < AuraProperty.Value.Count; ++nValue)
                        {
                            if (AuraProperty.Value[nValue] == "0" || string.IsNullOrEmpty(AuraProperty.Value[nValue]))
                            {
                                continue;
                            }
                            BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValue]), Level, targetPlayers[nTargetPlayers], kPlayerController, kPlayerController.GetLDPawnStat().AttributeIndex, kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                        }
                        break;
                    case "COOLTIME_REDUCE":
                        if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                        {
                            targetPlayers[nTargetPlayers].skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
                        }
                        break;
                }
            }
        }
    }

    private void AddBuff( Affector buff )
    {
        // The cooldown check comes first, before the buff is even inspected.
        if (!ActiveCoolTime())
        {
            return;
        }
        // Given the second comparison, only "2" stops reactions to added buffs.
        if(AuraProperty.Condition_Value[0] != "0" && AuraProperty.Condition_Value[0] == "2")
        {
            return;
        }
        LDAffector_StatBuff statBuff = buff as LDAffector_StatBuff;
        if(!CheckBuff(statBuff))
        {
            return;
        }
        UseAura(statBuff);
    }

    private void RemoveBuff( Affector buff )
    {
        if (!ActiveCoolTime())
        {
            return;
        }
        // Only "1" stops reactions to removed buffs.
        if (AuraProperty.Condition_Value[0] != "0" && AuraProperty.Condition_Value[0] == "1")
        {
            return;
        }
        LDAffector_StatBuff statBuff = buff as LDAffector_StatBuff;
        if (!CheckBuff(statBuff))
        {
            return;
        }
        UseAura(statBuff);
    }

    public override bool CheckUse()
    {
        LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ConditionTargetAgent);
        NewFindTargetList.Clear();
        RemoveTargetList.Clear();
        // Same diff as the other auras: leftovers in RemoveTargetList are players no longer found
        // and get unhooked below.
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
            // True only when new players were hooked.
            return true;
        }
        return false;
    }

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        NewApplyTarget.affectorController.OnAffectorAdd += AddBuff;
        // Both handlers must be detached in RemoveTarget, or a dropped player would keep
        // triggering this aura.
        NewApplyTarget.affectorController.OnAffectorRemove += RemoveBuff;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.affectorController.OnAffectorAdd -= AddBuff;
        removeTarget.affectorController.OnAffectorRemove -= RemoveBuff;
    }
}
