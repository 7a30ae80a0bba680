/*
 * Only forwards each callback to the base class; unlike the other states it sets no animation on
 * entry.
 */
using UnityEngine;

public class LDControlState_Stun : LDControlState
{
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)	
	{ 
		base.OnAnimationEvent(strEventName); 
	}

	public override void 					OnEnterState()									{ base.OnEnterState(); }
	public override void 					OnLeaveState()									{ base.OnLeaveState(); }

	public override void 					OnUpdateState()									{ base.OnUpdateState(); }
}
