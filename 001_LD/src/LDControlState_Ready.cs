/*
 * Plays the idle clip and, when the pawn's nav agent is enabled, zeroes its velocity so the pawn
 * stands still. It makes no transitions of its own.
 */
using UnityEngine;

public class LDControlState_Ready : LDControlState
{
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)
	{ 
		base.OnAnimationEvent(strEventName); 
	}

	public override void 					OnEnterState()					
	{ 
		base.OnEnterState();
		SetAnimationState(LDControlState.AnimationState.State_Idle);

		if (kLDPawn.GetNavMeshAgent().enabled == true)
		{
			kLDPawn.GetNavMeshAgent().velocity = Vector3.zero;
		}
	}
	public override void 					OnLeaveState()					{ base.OnLeaveState();	}

	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState();
	}
}
