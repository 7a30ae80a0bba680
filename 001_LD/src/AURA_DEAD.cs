/*
 * Reacts to the death of watched players. ApplyTarget subscribes OnCheckDie to each target's
 * OnDieCheck; OnPlayDie holds the same effects behind a cooldown check but is not subscribed in
 * this class. OnCheckDie returns true to let death go ahead and false only after the revive case
 * restores HP. The summon case spawns units through Util.UseSkillSummon and trims SummonedList so
 * only the newest Value[4] remain. ReviveCount limits revives for this aura instance across all
 * watched players.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_DEAD : LDAffector_Aura
{
    /// <summary>
    /// Summons build up across deaths, oldest first; the trim loops remove from the front.
    /// </summary>
    public List<LDPlayerController> SummonedList = new List<LDPlayerController>();

    /// <summary>
    /// Counts revives granted by this instance over all targets and is never reset here.
    /// </summary>
    private int ReviveCount = 0;

    public void OnPlayDie(LDPlayerController ldPlayerController)
    {
        // Unlike OnCheckDie, this path is gated by ActiveCoolTime().
        if (!ActiveCoolTime())
        {
            return;
        }
        switch (AuraProperty.Type)
        {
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
                        // The dying player is the buff source.
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValueIndex]), Level, targetPlayers[nTargetPlayers], ldPlayerController, ldPlayerController.GetLDPawnStat().AttributeIndex, ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                    }
                }
                break;
            case "COOLTIME_REDUCE":
                if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    ldPlayerController.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
                }
                break;
                case "AURA_SUMMON" :
                // Value layout here: [0] skill id, [1] an int passed on, [2] added to
                // AuraProperty.Level, [3] another int passed on, [4] how many summons to keep.
                long skillID = long.Parse(AuraProperty.Value[0]);
                SummonedList.AddRange(Util.UseSkillSummon(skillID, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), kPlayerController, int.Parse(AuraProperty.Value[3]), ldPlayerController.GetLDPawnStat().CharInfo));
                // The bound shrinks as entries are removed, and the decrement after each RemoveAt
                // keeps nSummon at 0, so the oldest go first. Example: keep "2" with 5 summons
                // removes three.
                for (int nSummon = 0; nSummon < SummonedList.Count - int.Parse(AuraProperty.Value[4]); ++nSummon)
                {
                    // Checking index 0 is the same as checking nSummon, which stays 0. Live
                    // summons are killed; null or dead ones are only dropped from the list.
                    if (SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
                    {
                        SummonedList[nSummon].GetLDPawnStat().HP = 0;
                        // Both delegates are emptied before PlayDie, so handlers attached to them
                        // are not invoked through them for this forced death.
                        SummonedList[nSummon].OnPlayDie = null;
                        SummonedList[nSummon].OnDieCheck = null;
                        SummonedList[nSummon].PlayDie();
                        SummonedList.RemoveAt(nSummon);
                        nSummon--;
                    }
                    else
                    {
                        SummonedList.RemoveAt(nSummon);
                        nSummon--;
                    }
                }
                break;
        }
    }

    public bool OnCheckDie(LDPlayerController ldPlayerController)
    {
        switch (AuraProperty.Type)
        { 
                case "AURA_BUFF" :
                LDPlayerController[] targetPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int nTargetPlayers = 0; targetPlayers != null && nTargetPlayers < targetPlayers.Length; ++nTargetPlayers)
                {
                    for (int nValueIndex = 0; nValueIndex < AuraProperty.Value.Count; ++nValueIndex)
                    {
                        if (AuraProperty.Value[nValueIndex] == "0" || string.IsNullOrEmpty(AuraProperty.Value[nValueIndex]))
                        {
                            continue;
                        }
                        // Attribute index comes from the aura owner, while SPC and GOING_HEAL come
                        // from the dying player.
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[nValueIndex]), Level, targetPlayers[nTargetPlayers], kPlayerController, kPlayerController.GetLDPawnStat().AttributeIndex, ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                    }
                }
                break;
            case "COOLTIME_REDUCE":
                if(AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    ldPlayerController.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0 );
                }
                break;
            case "AURA_SUMMON" :
                long skillID = long.Parse(AuraProperty.Value[0]);
                // Same summon and trim steps as in OnPlayDie; the removal count example there
                // holds here too.
                SummonedList.AddRange(Util.UseSkillSummon(skillID, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), kPlayerController, int.Parse(AuraProperty.Value[3]), ldPlayerController.GetLDPawnStat().CharInfo));
                for (int nSummon = 0; nSummon < SummonedList.Count - int.Parse(AuraProperty.Value[4]); ++nSummon)
                {
                    if (SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
                    {
                        SummonedList[nSummon].GetLDPawnStat().HP = 0;
                        SummonedList[nSummon].OnPlayDie = null;
                        SummonedList[nSummon].OnDieCheck = null;
                        SummonedList[nSummon].PlayDie();
                        SummonedList.RemoveAt(nSummon);
                        nSummon--;
                    }
                    else
                    {
                        SummonedList.RemoveAt(nSummon);
                        nSummon--;
                    }
                }
                break;
            case "AURA_REVIVE":
                // Value layout here: [0] revive limit, [1] HP to restore, [2] buff id, [3] effect
                // prefab name. Example: limit "1" revives the first death and lets the second go
                // through.
                if (AuraProperty.Value.Count > 0 && ReviveCount < int.Parse(AuraProperty.Value[0]))
                {
                    // Restored HP is capped at max HP: "5000" on a 3000 max HP player gives 3000.
                    ldPlayerController.GetLDPawnStat().HP = Mathf.Min(float.Parse(AuraProperty.Value[1]), ldPlayerController.GetLDPawnStat().GetMaxHP());
                    if(AuraProperty.Value[2] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[2]))
                    {
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[2]), Level, ldPlayerController, kPlayerController, kPlayerController.GetLDPawnStat().AttributeIndex, kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC), kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
                    }

                    if (!string.IsNullOrEmpty(AuraProperty.Value[3]) && AuraProperty.Value[3] != "0")
                    {
                        // The effect is taken from the pool at a far-off spot, then attached to
                        // the pawn's locator.
                        GameObject loadedObject = LDResourceManager.LoadBundlePrefabUsingPool(AuraProperty.Value[3], Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
                        if (loadedObject != null)
                        {
                            ldPlayerController.GetLDPawn().EFXAttachToLocator(loadedObject);
                        }
                    }
                    ReviveCount++;
                    // The only false return, reached after HP is restored and the count raised.
                    return false;
                }
                break;
        }
        // All other cases, and the revive case once the limit is reached, return true.
        return true;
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
        // Only OnCheckDie is hooked; RemoveTarget must detach the same handler.
        NewApplyTarget.OnDieCheck += OnCheckDie;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnDieCheck -= OnCheckDie;
    }
}
