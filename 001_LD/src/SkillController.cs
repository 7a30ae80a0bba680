using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a controller's skill slots by index and a global cool-down shared by them.
/// </summary>
public class SkillController
{
	public Controller kController;
	public Dictionary<int, UsableSlotAgent> dicSlotAgents = new Dictionary<int, UsableSlotAgent>();

	/// <summary>
	/// Global cool-down length, and the seconds left of it; both go to 0 when it runs out.
	/// </summary>
	public float fUsableCoolTime = 0.0f;
	public float fRemainCoolTime = 0.0f;

	public virtual void Initialize(Controller kInitController)
	{
		kController = kInitController;
	}

	/// <summary>
	/// Makes the slot's agent of kAgentClasses for skill entities of kEntityClasses; the first
	/// entity is made once the agent gets its property.
	/// </summary>
	public bool RegisterEntity(int iSlotIndex, Type kEntityClasses, Type kAgentClasses)
	{
		if (kEntityClasses == null || kAgentClasses == null || dicSlotAgents.ContainsKey(iSlotIndex))
			return false;

		UsableSlotAgent kAgent = Activator.CreateInstance(kAgentClasses) as UsableSlotAgent;
		if (kAgent == null)
			return false;

		kAgent.kControlOwner = this;
		kAgent.kEntityClass = kEntityClasses;
		dicSlotAgents.Add(iSlotIndex, kAgent);

		return true;
	}

	public UsableSlotAgent GetUsableAgent(int iSlotIndex)
	{
		UsableSlotAgent kAgent;
		dicSlotAgents.TryGetValue(iSlotIndex, out kAgent);
		return kAgent;
	}

	public UsableSlotAgent[] GetUsableAgentsToArray()
	{
		return new List<UsableSlotAgent>(dicSlotAgents.Values).ToArray();
	}

	public virtual bool ValidateUsableSlot(int iSlotIndex)
	{
		UsableSlotAgent kAgent = GetUsableAgent(iSlotIndex);
		return kAgent != null && fRemainCoolTime <= 0.0f && kAgent.ValidateCondition();
	}

	public virtual bool ActivateSkill(int iSlotIndex)
	{
		UsableSlotAgent kAgent = GetUsableAgent(iSlotIndex);
		if (kAgent == null || fRemainCoolTime > 0.0f)
			return false;

		if (!kAgent.Activate())
			return false;

		OnEnterCoolDown(kAgent);
		if (fRemainCoolTime > 0.0f)
			OnEnterGlobalCoolDown();

		return true;
	}

	public virtual void OnEnterGlobalCoolDown()
	{
	}

	public virtual void OnEnterCoolDown(UsableSlotAgent kSlotAgent)
	{
	}

	public virtual void OnLeaveCoolDown(UsableSlotAgent kSlotAgent)
	{
	}

	public virtual void Update()
	{
		if (fRemainCoolTime > 0.0f)
		{
			fRemainCoolTime -= Time.deltaTime;
			if (fRemainCoolTime <= 0.0f)
			{
				fRemainCoolTime = 0.0f;
				fUsableCoolTime = 0.0f;
			}
		}

		foreach (UsableSlotAgent kAgent in GetUsableAgentsToArray())
		{
			bool bCoolDown = kAgent.CheckCoolDown();
			kAgent.OnUpdateTimeStamp();

			if (bCoolDown && !kAgent.CheckCoolDown())
				OnLeaveCoolDown(kAgent);
		}
	}

	/// <summary>
	/// Takes fDecreaseTime seconds off every slot's cool-down but the skill lSkillID's (0: none
	/// kept).
	/// </summary>
	public void DecreaseCoolDown(float fDecreaseTime, long lSkillID)
	{
		foreach (UsableSlotAgent kAgent in GetUsableAgentsToArray())
		{
			LDSkillProperty kSkillProperty = kAgent.kProperty as LDSkillProperty;
			if (!kAgent.CheckCoolDown() || (lSkillID != 0 && kSkillProperty != null && kSkillProperty.SkillID == lSkillID))
				continue;

			kAgent.fRemainCoolTime = Mathf.Max(0.0f, kAgent.fRemainCoolTime - fDecreaseTime);
			if (!kAgent.CheckCoolDown())
				OnLeaveCoolDown(kAgent);
		}
	}

	public void RestoreAllUsableSlots()
	{
		foreach (UsableSlotAgent kAgent in GetUsableAgentsToArray())
			kAgent.RestoreEntitys();
	}
}
