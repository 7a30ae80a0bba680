/*
 * Extends the base skill controller with player-side rules. Any slot is refused while the
 * controller already has a skill in use. A skill's global cooldown stacks onto the controller's
 * shared timer. Active skills are kept in a sorted list that auto-play scans to choose the next
 * slot. AddSkillDone must run after skills are registered, because GetAutoUseSkill only reads the
 * list it builds.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class LDSkillController : SkillController
{
    private List<LDUsableSlotAgent> SkillAutoList = new List<LDUsableSlotAgent>();

    public LDPlayerController kLDController
    {
        get {
                return kController as LDPlayerController;
            }
    }

    public override bool ActivateSkill(int iSlotIndex)
    {
		return base.ActivateSkill(iSlotIndex);
    }

    /// <summary>
    /// Falls back to LDUsableSlotAgent as the agent class. Returns the new agent, or null if the
    /// base registration refused.
    /// </summary>
    public virtual UsableSlotAgent RegisterEntity(int iSlotIndex, System.Type kEntityClasses, System.Type kAgentClasses = null)
    {
        if(!base.RegisterEntity(iSlotIndex, kEntityClasses, kAgentClasses != null ? kAgentClasses : typeof(LDUsableSlotAgent)))
           return null;

        return GetUsableAgent(iSlotIndex);
    }

    public override void OnEnterGlobalCoolDown()
    {

    }

    public override bool ValidateUsableSlot(int iSlotIndex)
    {
        bool bResult = base.ValidateUsableSlot(iSlotIndex);
        // A UseSkillSlotIndex other than -1 marks a skill in use, which blocks every slot.
        if(bResult && kLDController.UseSkillSlotIndex != -1)
            bResult = false;

        return bResult;
    }

    public override void OnEnterCoolDown(UsableSlotAgent kSlotAgent)
    {
        if((kSlotAgent.kProperty as LDSkillProperty).GlobalCoolTime > 0f)
        {
            // Worked trace: remain 1 and usable 2 plus a 1.5 global time give 2.5 and 3.5. Remain
            // 2 and usable 2 first reset to 0, then both become 1.5.
            if(fRemainCoolTime >= fUsableCoolTime)
            {
                fRemainCoolTime = 0f;
                fUsableCoolTime = 0f;
            }

            fUsableCoolTime = fUsableCoolTime + (kSlotAgent.kProperty as LDSkillProperty).GlobalCoolTime;
            fRemainCoolTime = fRemainCoolTime + (kSlotAgent.kProperty as LDSkillProperty).GlobalCoolTime;
        }
    }

    /// <summary>
    /// Rebuilds the auto list from active-type agents only, letting each refresh its linked skills
    /// first, then orders the list with AutoSkillHelper.SortBySkillType.
    /// </summary>
    public virtual void AddSkillDone()
    {
        SkillAutoList.Clear();
        foreach(UsableSlotAgent kSlotAgent in dicSlotAgents.Values)
        {
            LDUsableSlotAgent kLDSlotAgent = kSlotAgent as LDUsableSlotAgent;
            if(kLDSlotAgent.kLDProperty.SkillType != (int)LDSkillProperty.Type.SKILL_TYPE_ACTIVE)
                continue;

            // Link Check
            kLDSlotAgent.ReadyToAuto();

            SkillAutoList.Add(kLDSlotAgent);
        }

        SkillAutoList.Sort(AutoSkillHelper.SortBySkillType);
    }

    public virtual int GetAutoUseSkill(List<int> ExceptionList = null)
    {
        int SlotIndex = -1;
        for(int i = 0; i < SkillAutoList.Count; ++i)
        {
            LDUsableSlotAgent kLDSlotAgent = SkillAutoList[i];
            if(kLDSlotAgent.kLDProperty.SkillType != (int)LDSkillProperty.Type.SKILL_TYPE_ACTIVE)
                continue;

            int PlayerSlotIndex = 0;
            // Reverse lookup of the agent's slot key. It stays 0 if the agent is not found.
            foreach(int index in dicSlotAgents.Keys)
            {
                if(dicSlotAgents[index] == kLDSlotAgent)
                {
                    PlayerSlotIndex = index;
                    break;
                }
            }

            if(ExceptionList != null && ExceptionList.Contains(PlayerSlotIndex))
                continue;

            if(ValidateUsableSlot(PlayerSlotIndex))
            {
                // Below a quarter of max HP, the first usable, non-excluded slot is taken without
                // asking CheckAutoSkill. Otherwise CheckAutoSkill decides, and -1 is returned if
                // no slot qualifies.
                if(kLDController.GetLDPawnStat().HP / kLDController.GetLDPawnStat().GetMaxHP() < 0.25f)
                {
                    SlotIndex = PlayerSlotIndex;
                    break;
                }

                // auto execute && p type priority check
                if(kLDSlotAgent.CheckAutoSkill())
                {
                    SlotIndex = PlayerSlotIndex;
                    break;
                }
            }
        }

        return SlotIndex;
    }

    /// <summary>
    /// After the base handling, every entry entity not already Ready is forced back to Ready.
    /// </summary>
    public override void OnLeaveCoolDown(UsableSlotAgent kSlotAgent)
    {
        base.OnLeaveCoolDown(kSlotAgent);

        if(kSlotAgent != null)
        {
            SkillEntity[] kEntityArray = kSlotAgent.GetEntrySkillsToArray();

            foreach(SkillEntity kEntity in kEntityArray)
            {
                if(kEntity == null || kEntity.kCurrentSequentialState == null)
                    continue;

                if(kEntity.kCurrentSequentialState.enState != SkillEntity.StateType.State_Ready)
                    kEntity.SetSequentialState(SkillEntity.StateType.State_Ready, true);
            }
        }
    }
}
