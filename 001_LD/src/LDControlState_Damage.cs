/*
 * Plays the damage clip and returns to Idle when it finishes. While the clip plays, each update
 * can break out early into an auto skill or an attack if a target is found.
 */
using UnityEngine;

public class LDControlState_Damage : LDControlState
{
	public override void OnInitialize() { base.OnInitialize(); }

	public override void OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent(strEventName);
		if (strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
		{
			// Passes false as the second argument, unlike the Attack state.
			kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle), false);
		}
	}

	public override void OnEnterState()
	{
		base.OnEnterState();
		SetAnimationState(LDControlState.AnimationState.State_Damage);
	}

	public override void OnLeaveState(){ base.OnLeaveState(); }
	public override void OnUpdateState()
	{
		base.OnUpdateState();

		if (kLDPlayerController.FindTarget() == true)
		{
			// An auto skill that fires takes priority, so no switch to Attack happens in that
			// update.
			if (kLDPlayerController.CheckAutoSkill() == true)
				return;

			// 타겟을 찾고, 타겟과 공격거리보다 작거나 같을 경우 공격
			if (kLDPlayerController.IsAttack())
			{
				kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Attack), false);
			}
		}
	}
}
