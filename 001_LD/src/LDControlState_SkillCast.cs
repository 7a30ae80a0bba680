/*
 * Plays the casting clip for the skill in the controller's UseSkillSlotIndex slot and switches to
 * the Skill state when the clip ends. On entry it turns the pawn toward the skill's first affected
 * target and swaps the casting and action clips for the slot's own. It then asks the controller to
 * show the skill's direction.
 */
using UnityEngine;

public class LDControlState_SkillCast : LDControlState
{
	/// <summary>
	/// Used only for SetSkillDirection; this state does not pass it on to the Skill state.
	/// </summary>
	public LDSkillEntity kActivatedSkill;
	
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)	
	{ 
		base.OnAnimationEvent(strEventName); 
		if (strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
		{
			// The Skill state then plays the SkillAction clip that was replaced on entry here.
			kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Skill), false);
		}
	}

	public virtual void SetActivatedSkill(LDSkillEntity kSkillEntity)
	{
		this.kActivatedSkill = kSkillEntity;
	}

	public override void 					OnEnterState()					
	{ 
		base.OnEnterState();

		// 스킬 사용시 룩엣
		LDUsableSlotAgent kUsableSlotAgent										= kLDPlayerController.skillController.GetUsableAgent(kLDPlayerController.UseSkillSlotIndex) as LDUsableSlotAgent;
		if (kUsableSlotAgent != null && kUsableSlotAgent.GetEntrySkill(0) != null)
		{
			LDSkillEntity kEntrySkill											= kUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity;
			// Turns only when there is a target, the target is not this controller, the controller
			// is not an LDDragonController, and the target has a transform.
			if (kEntrySkill.arrAffectTargets.Length > 0 &&
				this.kLDPlayerController != kEntrySkill.arrAffectTargets[0] &&
				this.kLDPlayerController is LDDragonController == false &&
				kEntrySkill.arrAffectTargets[0].GetPawnTransform() != null)
			{
				kLDPlayerController.GetPawnTransform().LookAt(kEntrySkill.arrAffectTargets[0].GetPawnTransform());
			}
		}

		// Ani 함수 바꿈.
		if (kUsableSlotAgent != null && this.kLDPawn != null)
		{
			// Both clips are swapped before SetAnimationState, so the cast plays the slot's
			// CastingAni and the following Skill state plays its SkillAni.
			this.kLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillCast, kUsableSlotAgent.kLDProperty.CastingAni);
			this.kLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillAction, kUsableSlotAgent.kLDProperty.SkillAni);
		}

		SetAnimationState(LDControlState.AnimationState.State_SkillCast);

		// 이펙트 스킬 사용 시 방향 표시 기능
		kLDPlayerController.SetSkillDirection(this.kActivatedSkill);
	}
	public override void 					OnLeaveState()					{ base.OnLeaveState();	}
}
