/*
 * Entry ends any skill direction display, clears the used skill slot and plays the idle clip. Each
 * update then looks for a target and chooses between an auto skill, attacking, or moving toward
 * the target.
 */
using UnityEngine;

public class LDControlState_Idle : LDControlState
{
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)
	{ 
		base.OnAnimationEvent(strEventName); 
	}

	public override void 					OnEnterState()					
	{ 
		base.OnEnterState();

		kLDPlayerController.EndSkillDirection();
		// -1 marks that no skill slot is in use, the same value the Skill state writes on leaving.
		kLDPlayerController.UseSkillSlotIndex = -1;
		SetAnimationState(LDControlState.AnimationState.State_Idle);
	}
	public override void 					OnLeaveState()					{ base.OnLeaveState();	}

	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState();
		// 일정 거리 내에 몬스터가 있는지 체크
		if (kLDPlayerController.FindTarget()==true && kLDPlayerController.GetPause() == false &&
			kLDPlayerController.GetPossessePawn() != null && kLDPlayerController.GetLDPawnStat().HP > 0)
		{
			// Reached only when a target exists, the controller is not paused, a pawn is possessed
			// and HP is above 0.
			if (kLDPlayerController.CheckAutoSkill() == true)
				return;

			// 타겟을 찾고, 타겟과 공격거리보다 작거나 같을 경우 공격
			if (kLDPlayerController.IsAttack())
			{
				kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Attack), false);
			}
			// 타겟을 찾았으나 공격거리보다 크면 앞으로 전진하도록.
			else if (kLDPlayerController.IsAttackRange() == false)
			{				
				// Only z changes, and the pawn keeps its own x and y. Destination z is the
				// target's z minus both agent radii and the attack range, for example 20 − 0.5 −
				// 0.5 − 2 = 17.
				Vector3 vDestination					= Variable.GetVector3
														(
															kLDPlayerController.GetPawnPosition().x, 
															kLDPlayerController.GetPawnPosition().y, 
															kLDPlayerController.GetTarget().GetPawnPosition().z - kLDPlayerController.GetTarget().GetLDPawn().GetNavMeshAgent().radius - kLDPlayerController.GetLDPawn().GetNavMeshAgent().radius - kLDPlayerController.GetLDPawnStat().AttackRange
														);

				// Move is called again on every update while the target stays out of range.
				kLDPlayerController.Move(vDestination);
			}
		}
	}
}
