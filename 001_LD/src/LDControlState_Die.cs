/*
 * Plays the death clip, restores all usable skill slots and schedules the pawn's GameObject for
 * destruction. Every update pins the animation speed at 1.
 */
using UnityEngine;

public class LDControlState_Die : LDControlState
{
	public override void 					OnInitialize()					{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)	
	{ 
		base.OnAnimationEvent(strEventName); 
	}

	public override void 					OnEnterState()					
	{ 
		base.OnEnterState();
		
		SetAnimationState(LDControlState.AnimationState.State_Die);
		if(this.kLDPlayerController.skillController != null)
		{
			this.kLDPlayerController.skillController.RestoreAllUsableSlots();
		}

		LDPawn.OverrideClipInfo info 									= kLDPawn.ltOverrideClipInfos.Find(x => x.enAnimationState == LDControlState.AnimationState.State_Die);
		// The delay is the first death clip's length plus 0.5 s, so a 2 s clip gives 2.5 s; with
		// no clip info or an empty clip list it is 0.5 s.
		Object.Destroy(kLDPawn.gameObject, ((info != null) && (info.ltOverrideClips.Count > 0)) ? info.ltOverrideClips[0].length + 0.5f : 0.5f);
	}

	public override void 					OnLeaveState()					{ base.OnLeaveState();	}
	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState();

		this.kPawn.SetAnimationSpeed(1.0f);
	}
}
