/*
 * Plays a randomly picked attack clip at a speed scaled by attack speed. On the clip's hit
 * notifies it drives the normal-attack skill, found in the controller's NormalAttackSlotIndex
 * slot, into casting. When the clip finishes it forces Idle, and leaving tells that skill its
 * animation is over and resets the speed.
 */
using UnityEngine;

public class LDControlState_Attack : LDControlState
{
	/// <summary>
	/// Filled on the first entry and reused after that; holds the pawn's list of alternative attack
	/// clips.
	/// </summary>
	private LDPawn.OverrideClipInfo AnimationOverrideInfo = null;
	public override void OnInitialize() { base.OnInitialize(); }

	public override void OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent(strEventName);

		// Hit notifies are ignored once HP is 0 or below.
		if (kLDPlayerController.GetLDPawnStat().HP > 0 && (strEventName == "Notify_Attack" || strEventName == "Notify_ContinuousAttack"))
		{
			LDUsableSlotAgent kUsableSlotAgent = kLDSkillController.GetUsableAgent(kLDPlayerController.NormalAttackSlotIndex) as LDUsableSlotAgent;
			if (kUsableSlotAgent != null)
			{
				LDSkillEntity kSkillEntity = kUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity;
				if (kSkillEntity != null)
				{
					// A plain Notify_Attack casts only when the slot's condition passes; a
					// continuous notify goes ahead without that check.
					if (kUsableSlotAgent.ValidateCondition() && strEventName == "Notify_Attack")
					{
						kSkillEntity.PassSequentialState(SkillEntity.StateType.State_Casting);
					}
					else if (strEventName == "Notify_ContinuousAttack")
					{
						// The first continuous notify switches the skill into continuous mode
						// through the normal state pass, and later ones re-enter casting directly.
						if (kSkillEntity.bContinuous == false)
						{
							kSkillEntity.bContinuous = true;
							kSkillEntity.PassSequentialState(SkillEntity.StateType.State_Casting);
						}
						else
						{
							kSkillEntity.OnEnter_Casting();
						}
					}

					kLDPlayerController.GetLDPawnStat().LastAttackTime = Time.time;
					if (kLDPlayerController.GetPause() == false)
					{
						// Unless paused, the animation speed is changed after each hit; the
						// attack-speed value set on entry is applied again on leaving.
						kPawn.SetAnimationSpeed(0.0f, 1.0f, 0.1f);
					}
				}
			}
		}
		
		if (strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
		{
			// Passes true as the second argument, while Damage and Skill pass false for the same
			// switch to Idle.
			kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle), true);
		}
	}
	
	public override void OnEnterState()
	{
		base.OnEnterState();

		if (AnimationOverrideInfo == null)
		{
			AnimationOverrideInfo = kLDPawn.GetOverrideClipInfo(AnimationState.State_Attack);
		}

		// The integer Random.Range excludes its upper bound, so with 3 clips the index is 0, 1 or
		// 2, and an empty list gives 0.
		kLDPawn.ReplaceOverrideClip(AnimationState.State_Attack, UnityEngine.Random.Range(0, AnimationOverrideInfo.ltOverrideClips.Count));
		SetAnimationState(LDControlState.AnimationState.State_Attack);

		if (kLDPlayerController.GetPause() == false)
		{
			// Example: ATKSPD 1.5 with a default animation speed of 1 plays the clip at 1.5.
			kPawn.SetAnimationSpeed(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATKSPD) * kLDPlayerController.GetDefaultAnimationSpeed());
		}
	}

	public override void OnLeaveState()
	{
		base.OnLeaveState();

		LDUsableSlotAgent kUsableSlotAgent = kLDSkillController.GetUsableAgent(kLDPlayerController.NormalAttackSlotIndex) as LDUsableSlotAgent;
		if (kUsableSlotAgent != null)
		{
			LDSkillEntity kSkillEntity = kUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity;
			if (kSkillEntity != null)
			{
				// Lets the normal-attack skill close its animation phase, however the state is
				// left.
				kSkillEntity.OnFinishedAnimation();
			}
		}

		if (kLDPlayerController.GetPause() == false)
		{
			kPawn.SetAnimationSpeed(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATKSPD) * kLDPlayerController.GetDefaultAnimationSpeed());
		}
	}
}
