using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One skill slot: the skill's property, its cool-down and mana cost, and the running copies of
/// its skill entity.
/// </summary>
public class UsableSlotAgent
{
	public SkillProperty kProperty;
	public SkillController kControlOwner;
	public List<SkillEntity> ltActivatedEntitys = new List<SkillEntity>();

	/// <summary>
	/// Cool-down length, and the seconds left of it (0 = ready).
	/// </summary>
	public float fUsableCoolTime = 0.0f;
	public float fRemainCoolTime = 0.0f;
	public float fManaCost = 0.0f;

	public System.Type kEntityClass;

	/// <summary>
	/// The first copy of the entity is made once the property is known.
	/// </summary>
	public virtual void SetProperty(LDSkillProperty kInitProperty)
	{
		kProperty = kInitProperty;

		if (ltActivatedEntitys.Count <= 0)
			AddEntityReference();
	}

	public bool CheckCoolDown()
	{
		return fRemainCoolTime > 0.0f;
	}

	/// <summary>
	/// Index of a copy standing in Ready with nothing reserved, or -1.
	/// </summary>
	public int GetStandByEntityIndex()
	{
		for (int i = 0; i < ltActivatedEntitys.Count; ++i)
		{
			SkillEntity kEntity = ltActivatedEntitys[i];
			if (kEntity != null && kEntity.kCurrentSequentialState != null &&
				kEntity.kCurrentSequentialState.enState == SkillEntity.StateType.State_Ready && kEntity.iReservedStateCount <= 0)
				return i;
		}

		return -1;
	}

	public int GetOperatingEntityCount()
	{
		int iCount = 0;
		for (int i = 0; i < ltActivatedEntitys.Count; ++i)
		{
			SkillEntity kEntity = ltActivatedEntitys[i];
			if (kEntity != null && (kEntity.kCurrentSequentialState == null ||
				kEntity.kCurrentSequentialState.enState != SkillEntity.StateType.State_Ready || kEntity.iReservedStateCount > 0))
				++iCount;
		}

		return iCount;
	}

	/// <summary>
	/// Makes one more copy of the entity, up to its replication count; returns its index or -1.
	/// </summary>
	public int AddEntityReference()
	{
		if (kEntityClass == null)
			return -1;

		if (ltActivatedEntitys.Count > 0 && ltActivatedEntitys.Count >= ltActivatedEntitys[0].GetReplicationCount())
			return -1;

		SkillEntity kEntity = System.Activator.CreateInstance(kEntityClass) as SkillEntity;
		if (kEntity == null)
			return -1;

		kEntity.kController = kControlOwner != null ? kControlOwner.kController : null;
		kEntity.kAgentOwner = this;
		ltActivatedEntitys.Add(kEntity);
		kEntity.BeginState();

		return ltActivatedEntitys.Count - 1;
	}

	public SkillEntity GetEntrySkill(int iIndex)
	{
		if (iIndex < 0 || iIndex >= ltActivatedEntitys.Count)
			return null;

		return ltActivatedEntitys[iIndex];
	}

	public SkillEntity[] GetEntrySkillsToArray()
	{
		return ltActivatedEntitys.ToArray();
	}

	public virtual bool ValidateCondition()
	{
		if (CheckCoolDown())
			return false;

		int iIndex = GetStandByEntityIndex();
		return iIndex > -1 && ltActivatedEntitys[iIndex].ValidateCondition();
	}

	public virtual void RestoreEntitys()
	{
		foreach (SkillEntity kEntity in ltActivatedEntitys.ToArray())
		{
			if (kEntity != null)
				kEntity.RestoreState();
		}
	}

	/// <summary>
	/// Starts the cool-down for a use; fails while cooling down or with no copy free.
	/// </summary>
	public virtual bool Activate()
	{
		if (CheckCoolDown())
			return false;

		int iIndex = GetStandByEntityIndex();
		if (iIndex <= -1)
			iIndex = AddEntityReference();

		if (iIndex <= -1)
			return false;

		fRemainCoolTime = fUsableCoolTime;
		return true;
	}

	/// <summary>
	/// Counts the cool-down down and updates the entities; called once a frame by the controller.
	/// </summary>
	public virtual void OnUpdateTimeStamp()
	{
		if (fRemainCoolTime > 0.0f)
			fRemainCoolTime = Mathf.Max(0.0f, fRemainCoolTime - Time.deltaTime);

		foreach (SkillEntity kEntity in ltActivatedEntitys.ToArray())
		{
			if (kEntity != null)
				kEntity.OnUpdateState();
		}
	}
}
