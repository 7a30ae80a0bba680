/*
 * Base class for the LD player's control states. It reaches the controller, the possessed pawn and
 * the skill controller through casts. It also maps the AnimationState enum to animator names:
 * SetAnimationState strips the "State_" prefix from the enum name and hands the rest to the base
 * animation call on layer 0.
 */
using UnityEngine;

public class LDControlState : ControlState
{
	public enum AnimationState
	{
		State_Idle = 0,
		State_Run,
		State_Damage,
		State_Stun,
		State_Attack,
		State_SkillCast,
		State_SkillAction,
		State_Die,
		State_Direction,
		State_Selection,
	}

	/// <summary>
	/// Returns null when kController is not an LDPlayerController, and the skill-controller
	/// property below reads through this cast.
	/// </summary>
	public LDPlayerController kLDPlayerController { get { return kController as LDPlayerController; } }
	public LDPawn kLDPawn {	get	{ return kController.GetPossessePawn() as LDPawn; } }
	public LDSkillController kLDSkillController { get { return kLDPlayerController.skillController; } }
	public override void 					OnInitialize()													{ base.OnInitialize(); }
	public override void 					OnAnimationEvent(string strEventName)					{ base.OnAnimationEvent(strEventName); }
	public override void 					OnEnterState()													{ base.OnEnterState();}
	public override void 					OnLeaveState()													{ base.OnLeaveState();}
	public override void 					OnUpdateState()													{ base.OnUpdateState(); }
	/// <summary>
	/// Clears kController after the base teardown, so the cast properties are not usable after
	/// this.
	/// </summary>
	public override void 					OnDestroyState()												{ base.OnDestroyState(); kController = null; }

	public virtual void SetAnimationState(AnimationState enAnimationState) { SetAnimationState(0, ConvAnimStateToString(enAnimationState)); }
	public virtual bool CheckAnimationState(AnimationState enAnimationState) { return CheckAnimationState(0, ConvAnimStateToString(enAnimationState)); }

	/// <summary>
	/// This and ConvAnimStateToString return the same text; for example State_SkillCast becomes
	/// "SkillCast".
	/// </summary>
	public static string ConvAnimatorStateNameByAnimState(AnimationState enAnimState)	{ return EnumUtility.GetEnumNameByType<AnimationState>(enAnimState).Replace("State_", string.Empty); }
	public static string ConvAnimStateToString(AnimationState enAnimState)				{ return EnumUtility.GetEnumNameByType<AnimationState>(enAnimState).Replace("State_", string.Empty); }
	/// <summary>
	/// State_Run becomes "IsRun", for use as an animator parameter name.
	/// </summary>
	public static string ConvAnimParamByAnimState(AnimationState enAnimState)			{ return EnumUtility.GetEnumNameByType<AnimationState>(enAnimState).Replace("State_", "Is"); }
	/// <summary>
	/// State_Attack becomes "AnimClip_Attack".
	/// </summary>
	public static string ConvAnimClipNameByAnimState(AnimationState enAnimState)		{ return EnumUtility.GetEnumNameByType<AnimationState>(enAnimState).Replace("State_", "AnimClip_"); }
}
