/*
 * Plays the Direction animation on entry and otherwise only forwards each callback to the base
 * class.
 */
using UnityEngine;

public class LDControlState_Direction : LDControlState
{
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)	
	{ 
		base.OnAnimationEvent(strEventName); 
	}

	public override void 					OnEnterState()					
	{ 
		base.OnEnterState();
		
		SetAnimationState(LDControlState.AnimationState.State_Direction);
	}

	public override void 					OnLeaveState()					{ base.OnLeaveState();	}
	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState();
	}
}
