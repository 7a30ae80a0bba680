/*
 * An aura affector that keeps re-finding targets around its owner and reacts as targets enter or
 * leave. OnPostInitialize builds two targeting agents from the skill target table. OnWhileAffector
 * calls CheckUse, which compares freshly found targets with TargetList and calls ApplyTarget or
 * RemoveTarget; both are virtual and empty here. OnFinishAffector calls RemoveTarget for every
 * remaining target. AllowOverlap returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using XmlSerializer = System.Xml.Serialization.XmlSerializer;
using RowDataContainer;

public class LDAffector_Aura : LDAffector
{
    public LDAuraSkillProperty AuraProperty = null;
    public int Level = 0;

    protected TargetBase ConditionTargetAgent = null;
    protected TargetBase ApplyTargetAgent = null;
    /// <summary>
    /// Starts at 0, so the first cooldown check passes once Time.time reaches Condition_Cooltime.
    /// </summary>
    private float LastActiveTime = 0f;

    /// <summary>
    /// TargetList is the current set of affected targets. The other two lists are scratch buffers,
    /// cleared on each CheckUse.
    /// </summary>
    protected List<LDPlayerController> TargetList = new List<LDPlayerController>();
    protected List<LDPlayerController> NewFindTargetList = new List<LDPlayerController>();
    protected List<LDPlayerController> RemoveTargetList = new List<LDPlayerController>();

    /// <summary>
    /// Returns true and records the current time when at least Condition_Cooltime seconds have
    /// passed since the last true result. Otherwise it returns false and leaves the timestamp
    /// unchanged.
    /// </summary>
    public virtual bool ActiveCoolTime()
    {
        if ((Time.time - LastActiveTime) >= AuraProperty.Condition_Cooltime)
        {
            LastActiveTime = Time.time;
            return true;
        }

        return false;
    }

    public override bool AllowOverlap()
    {
        return true;
    }

    /// <summary>
    /// Compares new search results with TargetList. For example, with TargetList {A, B} and found
    /// {B, C}, A gets RemoveTarget, C gets ApplyTarget, TargetList becomes {B, C}, and the method
    /// returns true. It returns true only when at least one new target was added.
    /// </summary>
    public virtual bool CheckUse()
    {
        LDPlayerController[] FindTargets = kPlayerController.FindTarget(ConditionTargetAgent);
        NewFindTargetList.Clear();
        RemoveTargetList.Clear();

        // Every current target starts out as a removal candidate and is struck off when the search
        // finds it again.
        RemoveTargetList.AddRange(TargetList.ToArray());

        // A null search result leaves every current target as a removal candidate, so all of them
        // are removed.
        if (FindTargets != null)
        {
            for (int Idx = 0; Idx < FindTargets.Length; ++Idx)
            {
                if (TargetList.Contains(FindTargets[Idx]) == false)
                {
                    NewFindTargetList.Add(FindTargets[Idx]);
                }

                if (RemoveTargetList.Contains(FindTargets[Idx]) == true)
                {
                    RemoveTargetList.Remove(FindTargets[Idx]);
                }
            }
        }

        for (int Idx = 0; Idx < RemoveTargetList.Count; ++Idx)
        {
            RemoveTarget(RemoveTargetList[Idx]);
            TargetList.Remove(RemoveTargetList[Idx]);
        }

        if (NewFindTargetList.Count > 0)
        {
            for (int Idx = 0; Idx < NewFindTargetList.Count; ++Idx)
            {
                ApplyTarget(NewFindTargetList[Idx]);
                TargetList.Add(NewFindTargetList[Idx]);
            }
            return true;
        }

        return false;
    }

    public virtual void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        
    }

    public virtual void RemoveTarget(LDPlayerController NewApplyTarget)
    {
        
    }

    /// <summary>
    /// Both target fields are parsed with int.Parse, so a non-numeric value throws here. A missing
    /// table row leaves that agent null.
    /// </summary>
    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        RowDataContainer.Skills_Target.DataSegment TargetData = TableManager.GetSkillTargetByTargetIndex(int.Parse(AuraProperty.Condition_Target));
        if (TargetData != null)
        {
            ConditionTargetAgent = TargetGenerator.GenerateTarget(TargetData.Target_Type, TargetData.Target_Count, TargetData.Target_Value);
        }

        TargetData = TableManager.GetSkillTargetByTargetIndex(int.Parse(AuraProperty.Target));
        if (TargetData != null)
        {
            ApplyTargetAgent = TargetGenerator.GenerateTarget(TargetData.Target_Type, TargetData.Target_Count, TargetData.Target_Value);
        }

    }

    public override void OnEnterAffector()
    {
    }

    public override void OnWhileAffector()
    {
        CheckUse();
    }

    public override void OnIntervalAffector()
    {
    }

    /// <summary>
    /// Null entries are skipped for RemoveTarget, but the list is cleared in full afterwards.
    /// </summary>
    public override void OnFinishAffector()
    {
        for (int Idx = 0; Idx < TargetList.Count; ++Idx)
        {
            if(TargetList[Idx] != null)
            {
                RemoveTarget(TargetList[Idx]);
            }
        }

        TargetList.Clear();
    }
}
