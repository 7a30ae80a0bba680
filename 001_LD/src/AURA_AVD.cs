/*
 * Watches players for avoid events and reacts when one avoids. CheckUse keeps the watched set in
 * step with ConditionTargetAgent, subscribing newcomers to their OnAvoid event through ApplyTarget
 * and unsubscribing players that dropped out through RemoveTarget. When a watched player avoids
 * and ActiveCoolTime() allows it, the aura either buffs every ApplyTargetAgent target or cuts the
 * avoiding player's skill cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_AVD : LDAffector_Aura
{
    public void OnAvoid( LDPlayerController ldPlayerController )
    {
        if (!ActiveCoolTime())
        {
            return;
        }
        switch (AuraProperty.Type)
        {
            case "AURA_BUFF":
                // Targets are searched around the aura owner, but the buff source is the avoiding
                // player, whose attribute index, SPC and GOING_HEAL values are passed.
                LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int nTargetPlayers = 0; targetPlayers != null && nTargetPlayers < targetPlayers.Length; ++nTargetPlayers)
                {
                    for (int nValueIndex = 0; nValueIndex < AuraProperty.Value.Count; ++nValueIndex)
                    {
                        // Each Value entry is a buff id; "0" and empty entries are skipped, and
                        // other text must parse as a long or long.Parse throws.
                        if (AuraProperty.Value[nValueIndex] == "0" || string.IsNullOrEmpty(AuraProperty.Value[nValueIndex]))
                        {
                            continue;
                        }
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValueIndex]), Level, targetPlayers[nTargetPlayers], ldPlayerController, ldPlayerController.GetLDPawnStat().AttributeIndex, ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                    }
                }
                break;
            case "COOLTIME_REDUCE":
                // Only Value[0] is used, parsed as a float.
                if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    ldPlayerController.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
                }
                break;
        }

    }

    public override bool CheckUse()
    {
        LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ConditionTargetAgent);
        NewFindTargetList.Clear();
        RemoveTargetList.Clear();
        // RemoveTargetList starts as a copy of TargetList, and each player still found is struck
        // from it, so what remains has left. Example: TargetList {A, B}, found {B, C} gives New
        // {C} and Remove {A}.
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
            // Returns true only when a new target was added; a pass that only removes targets
            // returns false.
            return true;
        }
        return false;
    }

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        // Paired with the unsubscription in RemoveTarget; the TargetList check in CheckUse keeps a
        // player from being subscribed twice.
        NewApplyTarget.OnAvoid += OnAvoid;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnAvoid -= OnAvoid;
    }
}
