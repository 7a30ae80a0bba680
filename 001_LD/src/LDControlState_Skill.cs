/*
 * Plays the SkillAction clip for the skill handed in through SetActivatedSkill and forwards the
 * clip's notifies to it. Hit notifies advance the skill's state, and effect notifies spawn its
 * effects. When the clip ends it returns to Idle, but waits while the skill still has reserved
 * states.
 */
using UnityEngine;

public class LDControlState_Skill : LDControlState
{
	/// <summary>
	/// Set through SetActivatedSkill and cleared on leaving.
	/// </summary>
	public LDSkillEntity kActivatedSkill;
	/// <summary>
	/// Marks that the clip ended while the skill still had reserved states, so OnUpdateState
	/// finishes the operation later.
	/// </summary>
	public bool bOperationFinished = false;
	
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent(strEventName);
		
		if (strEventName == "Notify_Attack" || strEventName == "Notify_ContinuousAttack")
		{
			if (kActivatedSkill != null)
			{
				// The first continuous notify turns on continuous mode and advances the skill;
				// later ones re-enter casting directly.
				if (strEventName == "Notify_ContinuousAttack")
				{
					if (kActivatedSkill.bContinuous == false)
					{
						kActivatedSkill.bContinuous = true;
						kActivatedSkill.NextState();
					}
					else
					{
						kActivatedSkill.OnEnter_Casting();
					}
				}
				else
				{
					kActivatedSkill.NextState();
				}
			}
			else
			{
				// A hit notify with no activated skill is only logged, as a crash-log entry and a
				// warning.
				Util.AddCrashLog("LDControlState_Skill.cs LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
				Debug.LogWarning("LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
			}
		}

		if (strEventName == "Notify_SkillEffect" && kActivatedSkill != null)
		{
			kActivatedSkill.SpawnSkillEffect();
		}

		if (strEventName == "Notify_SkillTargetEffect" && kActivatedSkill != null)
		{
			kActivatedSkill.SpawnSkillTargetEffect();
		}

		if (strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
		{
			// 스킬 사용이 끝났을 경우 Idle 인터럽트 방지
			if (kActivatedSkill == null || kActivatedSkill.iReservedStateCount <= 0)
			{
				OperationFinished();
			}
			else
			{
				// The finish is deferred here; OnUpdateState polls iReservedStateCount and
				// finishes once it reaches 0 or below.
				bOperationFinished = true;
			}
		}
	}

	public virtual void SetActivatedSkill(LDSkillEntity kSkillEntity)
	{
		this.kActivatedSkill = kSkillEntity;
	}
	
	public override void 					OnEnterState()					
	{ 
		base.OnEnterState();

		SetAnimationState(LDControlState.AnimationState.State_SkillAction);
	}

	public override void 					OnLeaveState()					
	{ 
		base.OnLeaveState();

		if (kActivatedSkill != null)
		{
			// Lets the skill close its animation phase before the reference is dropped.
			kActivatedSkill.OnFinishedAnimation();
		}

		bOperationFinished = false;
		kActivatedSkill = null;
		// Reset to -1 as Idle does, after which OnUseSkillEnd is raised if it has a subscriber.
		kLDPlayerController.UseSkillSlotIndex = -1;
		
		if (kLDPlayerController.OnUseSkillEnd != null)
			kLDPlayerController.OnUseSkillEnd();


	}

	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState();

		if (bOperationFinished && kActivatedSkill != null && kActivatedSkill.iReservedStateCount <= 0)
		{
			bOperationFinished = false;
			OperationFinished();
		}
	}

	public virtual void OperationFinished()
	{
		// Both the immediate and the deferred finish land here, and a subclass can override it to
		// go elsewhere.
		kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle), false);
	}
}
