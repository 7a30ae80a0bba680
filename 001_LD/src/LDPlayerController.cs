/*
 * Runs one combat character: its control states, its skills, its targeting, its damage and its
 * regeneration. Each frame OnUpdate updates skills and then starts a reserved skill or an auto
 * skill. UseSkill moves the character into the SkillCast or Skill state, and SetSkillDirection can
 * then run a slowed, spotlighted cut-in that two timers close. For damage, the attacker's
 * GetAttackDamage builds a DamageResult, and the victim's TakeDamage, TakeSkillDamage or
 * TakeDotDamage applies it through shields and hooks to HP, ending in PlayDie. OnPossess and
 * SetLDPawnStat must run before Init and the update loop, since those read the pawn and its stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LDPlayerController : LDController
{
	[SerializeField]
	public enum ANIMATION_EVENT
	{
		ANIMATION_START = 0,
		ANIMATION_ACTION = 1,
		ANIMATION_END = 2
	}

	/// <summary>
	/// Selects the formula branch in GetAttackDamage. Normal and skill attacks roll for hit and
	/// critical, while DOT attacks skip both rolls.
	/// </summary>
	public enum ATTACK_TYPE
	{
		NORMAL_ATTACK = 1,
		SKILL_ATTACK = 2,
		DOT_ATTACK = 4
	}

	/// <summary>
	/// Carries one computed hit from GetAttackDamage into a Take*Damage call. bHit false is shown
	/// as a dodge, a non-empty LinkParameter picks the link-action damage numbers, and
	/// nHitAttributeType is the -1, 0 or 1 returned by ProcessAttributeConstant.
	/// </summary>
	public struct DamageResult
	{
		public float Damage;

		public bool bCritical;

		public bool bHit;

		public int nHitAttributeType;

		public string LinkParameter;

		public bool bReflect;
	}

	/// <summary>
	/// Passed to OnTakeDamage so a listener can tell which of the three Take*Damage methods is
	/// calling it.
	/// </summary>
	public enum TAKE_DAMAGE_TYPE
	{
		TAKE_DAMAGE_TYPE_NORMALATTACK = 1,
		TAKE_DAMAGE_TYPE_SKILLATTACK = 2,
		TAKE_DAMAGE_TYPE_DOTATTACK = 4
	}

	/// <summary>
	/// The returned float replaces the damage. OnPostAttackDamage runs it after the critical
	/// multiplier, so a listener sees and can change the final outgoing value.
	/// </summary>
	public delegate float _OnAttackDamage(ATTACK_TYPE damageType, float fResultDamage, LDPlayerController Player, LDPlayerController targetPlayer, string Parameter);

	public delegate void _OnAvoid(LDPlayerController ldPlayerController);

	/// <summary>
	/// Returning false from this check makes PlayDie return at once, leaving the character out of
	/// the Die state.
	/// </summary>
	public delegate bool _OnDieCheck(LDPlayerController ldPlayerController);

	public delegate void _OnKill(LDPlayerController ldPlayerController);

	public delegate void _OnPlayDie(LDPlayerController ldPlayerController);

	/// <summary>
	/// The returned float replaces the damage after shields have absorbed their share and before HP
	/// is reduced. Returning 0 or less means no HP is lost.
	/// </summary>
	public delegate float _OnTakeDamage(TAKE_DAMAGE_TYPE damageType, LDPlayerController ldPlayerController, float fResultDamage, LDPlayerController targetPlayer, string LinkActionValue, bool bReflect);

	public delegate void _OnUseSkill(int iSkillSlotIndex, LDPlayerController ldPlayerController);

	public delegate void _OnUseSkillEnd();

	public TeamController TController;

	private LDPawn ldPawn;

	private LDPawnStatInfo ldPawnStatInfo;

	public TargetBase TargetAgent;

	public Vector3 DefaultPosition;

	/// <summary>
	/// CheckAutoSkill counts down and picks skills only while this is true.
	/// </summary>
	public bool bUseAutoSkill;

	/// <summary>
	/// Seconds gathered since the last HP regeneration step. RegenerationAbility resets it to zero
	/// each time it reaches HP_REGEN_TICK.
	/// </summary>
	public float fHPRegenTick;

	public float fMPRegenTick;

	/// <summary>
	/// Countdown to the next auto-skill check. When it reaches zero or below it is reloaded from
	/// AUTO_SKILL_CHECK.
	/// </summary>
	public float fRemainSkillActivityTime;

	public LDSkillController skillController;

	/// <summary>
	/// Slot whose agent IsAttack validates before a normal attack is allowed.
	/// </summary>
	public int NormalAttackSlotIndex;

	/// <summary>
	/// Together with team number 1, decides whether Init adds the active skill group UI.
	/// </summary>
	public bool bRegistSkillUI = true;

	/// <summary>
	/// Slot of the skill now running, or -1 for none. OnUpdate starts a reserved or auto skill only
	/// while this is -1, and CancelSkill sets it back to -1.
	/// </summary>
	public int UseSkillSlotIndex = -1;

	/// <summary>
	/// A queued slot, or -1. OnUpdate fires it once ValidateUsableSlot accepts it, then clears it.
	/// While it is set, CheckAutoSkill returns false so the reservation keeps priority.
	/// </summary>
	public int ReserveSkillSlotIndex = -1;

	/// <summary>
	/// Passed to GetAutoUseSkill when the auto-skill timer fires.
	/// </summary>
	public List<int> AutoLockSkillSlotIndex = new List<int>();

	public _OnUseSkill OnUseSkill;

	public _OnUseSkillEnd OnUseSkillEnd;

	/// <summary>
	/// Set through SetDirectionStatus. GetOverlayEffect and the Post and End direction steps do
	/// nothing while it is false.
	/// </summary>
	protected bool bSkillDirection;

	protected bool bSkillDirectionOwner;

	/// <summary>
	/// Game objects of the current skill's affect targets. SetSkillDirection collects them,
	/// PostSkillDirection adds them to the overlay, and EndSkillDirection clears them.
	/// </summary>
	protected List<GameObject> ltDirectionAffectors = new List<GameObject>();

	/// <summary>
	/// Holds shields read by the Take*Damage methods. It is updated in OnUpdate and torn down in
	/// PlayDie.
	/// </summary>
	public LDAffectorsController affectorController;

	/// <summary>
	/// One struct reused by GetAttackDamage. Every field is reset at the start of each call, and
	/// since it is a struct the caller receives a copy.
	/// </summary>
	private DamageResult damageResult = default(DamageResult);

	/// <summary>
	/// Cached combat target. GetTarget drops it once it is dead or has lost its pawn or stats.
	/// </summary>
	private LDPlayerController Target;

	/// <summary>
	/// Speed reapplied to the pawn on every state change made while not paused and whenever Pause
	/// releases the pawn.
	/// </summary>
	private float DefaultAnimationSpeed = 1f;

	public _OnAttackDamage OnAttackDamage;

	public _OnKill OnKill;

	public _OnAvoid OnAvoid;

	public _OnTakeDamage OnTakeDamage;

	/// <summary>
	/// Recorded by PlayDie and handed to TController.DiePlayer in DieEnd, together with
	/// KillerSkillId.
	/// </summary>
	public int KillerGroupIdx;

	public long KillerSkillId;

	public _OnPlayDie OnPlayDie;

	public _OnDieCheck OnDieCheck;

	/// <summary>
	/// Point handed to the Run and StageMove states through SetDestination.
	/// </summary>
	private Vector3 Destination = Vector3.zero;

	/// <summary>
	/// Stored by StageMove and passed to TController.LinkEnter.
	/// </summary>
	public LinkGroup linkGroup;

	/// <summary>
	/// While true, OnUpdate returns before the base update, and SetControlState leaves the
	/// animation speed at 0.
	/// </summary>
	private bool bPause;

	/// <summary>
	/// Nav agent speed captured on the first pause, together with SavedAcceleration, and written
	/// back on unpause.
	/// </summary>
	private float SavedMoveSpeed = 1f;

	private float SavedAcceleration = 1f;

	/// <summary>
	/// Unlike bPause, this still lets base.OnUpdate run. It only blocks skill updates, regeneration
	/// and affector updates.
	/// </summary>
	private bool bRegenPause;

	/// <summary>
	/// Read by Init, so SetPlayerInfoUI must be called before Init to change which info UI is
	/// created.
	/// </summary>
	private UI_OBJECT playerInfoUIType = UI_OBJECT.PLAYER_INFO_UI;

	/// <summary>
	/// SetControlState ignores any name missing from dicControlStates, so a state type that is not
	/// registered here can never be entered.
	/// </summary>
	public override void OnInitStates()
	{
		RegisterControlState<LDControlState_Idle>();
		RegisterControlState<LDControlState_Run>();
		RegisterControlState<LDControlState_Attack>();
		RegisterControlState<LDControlState_Damage>();
		RegisterControlState<LDControlState_Ready>();
		RegisterControlState<LDControlState_StageMove>();
		RegisterControlState<LDControlState_Die>();
		RegisterControlState<LDControlState_Skill>();
		RegisterControlState<LDControlState_SkillCast>();
		RegisterControlState<LDControlState_UnControlable>();
		RegisterControlState<LDControlState_Direction>();
	}

	/// <summary>
	/// Casts the possessed pawn to LDPawn for every later pawn access, and builds the default
	/// targeting agent that FindTarget passes to the team controller.
	/// </summary>
	public override void OnPossess(Pawn kPossessPawn)
	{
		base.OnPossess(kPossessPawn);
		ldPawn = (LDPawn)kPossesedPawn;
		TargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FOE", 1);
	}

	/// <summary>
	/// Reads GetLDPawnStat, so SetLDPawnStat must already have been called.
	/// </summary>
	public virtual void Init(TeamController tController)
	{
		TController = tController;
		UITransitionor.AddPawnInfoUI(playerInfoUIType, GetLDPawn());
		if (GetLDPawnStat().TeamNumber == 1 && bRegistSkillUI)
		{
			UITransitionor.AddActiveSkillGroupUI(UI_OBJECT.SKILL_GROUP_UI, this);
		}
	}

	/// <summary>
	/// Forced so that the Ready state is entered even before any current state exists.
	/// </summary>
	public override void OnInitDefaultState()
	{
		SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Ready), bForceState: true);
	}

	public void SetDefaultAnimationSpeed(float NewAnimationSpeed)
	{
		DefaultAnimationSpeed = NewAnimationSpeed;
	}

	public float GetDefaultAnimationSpeed()
	{
		return DefaultAnimationSpeed;
	}

	/// <summary>
	/// Returns false only when the slot has no LDUsableSlotAgent or ActivateSkill refuses. When the
	/// agent's condition check fails, it returns true and starts nothing.
	/// </summary>
	public virtual bool UseSkill(int NewUseSkillSlotIndex)
	{
		// Stored before the lookup, so CancelSkill and SetSkillDirection later read the slot that
		// is being used.
		UseSkillSlotIndex = NewUseSkillSlotIndex;
		LDUsableSlotAgent uSA = skillController.GetUsableAgent(UseSkillSlotIndex) as LDUsableSlotAgent;
		if (uSA == null)
		{
			return false;
		}
		LDUsableSlotAgent validatedAgent = skillController.GetUsableAgent(UseSkillSlotIndex) as LDUsableSlotAgent;
		if (validatedAgent != null && validatedAgent.ValidateCondition())
		{
			uSA.ValidateCondition();
			// A non-empty instance-effect condition marks the skill as having a cut-in effect,
			// which decides whether the direction UI is shown below.
			string effectCondition = uSA.ValidateInstaceEffectCondition(false);
			bool bHasEffect = false;
			if (!string.IsNullOrEmpty(effectCondition) && effectCondition != string.Empty)
			{
				bHasEffect = true;
			}
			if (skillController.ActivateSkill(UseSkillSlotIndex))
			{
				if (OnUseSkill != null)
				{
					OnUseSkill(UseSkillSlotIndex, this);
				}
				// Both states receive the slot's first entry skill, so whichever of them is
				// entered next already knows the skill.
				if (GetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_SkillCast)) is LDControlState_SkillCast lDControlState_SkillCast)
				{
					lDControlState_SkillCast.SetActivatedSkill(validatedAgent.GetEntrySkill(0) as LDSkillEntity);
				}
				if (GetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Skill)) is LDControlState_Skill lDControlState_Skill)
				{
					lDControlState_Skill.SetActivatedSkill(validatedAgent.GetEntrySkill(0) as LDSkillEntity);
				}
				// A CastingAni of -1 skips the cast state and goes straight to Skill. Any other
				// value passes through SkillCast first.
				if (uSA.kLDProperty.CastingAni != -1)
				{
					SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_SkillCast), bForceState: true);
				}
				else
				{
					SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Skill), bForceState: true);
				}
				if (ldPawnStatInfo.TeamNumber == 1 && bHasEffect)
				{
					// The third argument is true unless the skill's target class name contains
					// "FRIEND".
					UITransitionor.AddSkillUseDirectionUI(ldPawnStatInfo.ClassID, uSA.kLDProperty.SkillName, !uSA.kLDProperty.TargetClassName.Contains("FRIEND"), bHasEffect);
				}
			}
			else
			{
				Util.AddCrashLog("LDPlayerController.cs LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
				Debug.LogWarning("LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Acts only while a slot is in use and the character is in SkillCast or Skill. Entry skills
	/// with no spawned projectiles that are not continuous go back to State_Ready, while the others
	/// keep running. The slot is then cleared and any running direction cut-in is ended.
	/// </summary>
	public void CancelSkill()
	{
		if (UseSkillSlotIndex != -1 && (kCurrentState is LDControlState_SkillCast || kCurrentState is LDControlState_Skill))
		{
			if (skillController.GetUsableAgent(UseSkillSlotIndex) is LDUsableSlotAgent lDUsableSlotAgent)
			{
				SkillEntity[] entrySkillsToArray = lDUsableSlotAgent.GetEntrySkillsToArray();
				if (entrySkillsToArray != null)
				{
					foreach (LDSkillEntity lDSkillEntity in entrySkillsToArray)
					{
						if (lDSkillEntity.ltSpawnedProjectiles.Count <= 0 && !lDSkillEntity.bContinuous)
						{
							lDSkillEntity.SetSequentialState(SkillEntity.StateType.State_Ready, true);
						}
					}
				}
			}
			UseSkillSlotIndex = -1;
			EndSkillDirection();
		}
	}

	public virtual bool GetDirectionOwnerStatus()
	{
		return bSkillDirection;
	}

	public virtual bool GetDirectionStatus()
	{
		return bSkillDirection;
	}

	/// <summary>
	/// The two flags are always written together, so they also need to be cleared together, as
	/// EndSkillDirection does.
	/// </summary>
	public virtual void SetDirectionStatus(bool bSetStatus, bool bDirectionOwner)
	{
		bSkillDirection = bSetStatus;
		bSkillDirectionOwner = bDirectionOwner;
	}

	/// <summary>
	/// Returns null unless a direction is active and the game camera controller carries an
	/// FXSpotOverlayCamera component.
	/// </summary>
	public virtual FXSpotOverlayCamera GetOverlayEffect()
	{
		if (!GetDirectionStatus())
		{
			return null;
		}
		if (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController != null && Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.gameObject.GetComponent<FXSpotOverlayCamera>() != null)
		{
			return Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.gameObject.GetComponent<FXSpotOverlayCamera>();
		}
		return null;
	}

	/// <summary>
	/// First phase of the skill cut-in. It runs only for team number 1, when the "SkillDirection"
	/// player pref (default 1) is not 0, and, in PVP, when PVP_LINKSKILL_DIRECTION_ONOFF is not 0.
	/// It darkens the caster, spotlights it, slows time, pauses every other character and the game
	/// data, and starts a camera animation. It then arms a timer that calls PostSkillDirection
	/// after LINKSKILL_DIRECTION_LIMIT_TIME.
	/// </summary>
	public virtual void SetSkillDirection(LDSkillEntity kSkill)
	{
		if (GetLDPawnStat().TeamNumber != 1 || Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1) == 0 || (Util.IsPVPGame() && TableManager.GetFixCByParameter("PVP_LINKSKILL_DIRECTION_ONOFF").Value == 0f))
		{
			return;
		}
		if (!(skillController.GetUsableAgent(UseSkillSlotIndex) is LDUsableSlotAgent lDUsableSlotAgent))
		{
			return;
		}
		lDUsableSlotAgent.ValidateCondition();
		string effectCondition = lDUsableSlotAgent.CheckInstaceEffectCondition();
		// Only skills with a non-empty instance-effect condition get the cut-in. Other skills
		// leave the direction flags untouched.
		if (!string.IsNullOrEmpty(effectCondition))
		{
			ldPawn.SetMaterialBrightness(-1f);
			SetDirectionStatus(bSetStatus: true, bDirectionOwner: true);
			FXSpotOverlayCamera overlayEffect = GetOverlayEffect();
			if (overlayEffect != null)
			{
				// A time scale of 0 is left alone, so a frozen game stays frozen. Otherwise the
				// scale is LINKSKILL_DIRECTION_PLAY_SPEED times the speed constant for the current
				// game speed. For example, 0.2 × 2 gives 0.4.
				if (Time.timeScale > 0f)
				{
					Time.timeScale = TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_PLAY_SPEED").Value * ((Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0) ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value);
				}
				overlayEffect.enabled = true;
				overlayEffect.CreateOverlayCamera();
				overlayEffect.AddSubject(ldPawn.gameObject);
				overlayEffect.SetUpdateTransformFromMain(false);
				Singleton<GameManager>.instance.GamedataManager.GetGameData().bPause = true;
				ltDirectionAffectors.Clear();
				foreach (LDPlayerController item in kSkill.arrAffectTargets)
				{
					ltDirectionAffectors.Add(item.ldPawn.gameObject);
				}
				// Pauses both of this team's lists, which can include this controller. The
				// Pause(false) that follows therefore has to come after this loop so that the
				// caster alone keeps moving and animating.
				for (int i = 0; i < TController.PlayerList.Count; i++)
				{
					TController.PlayerList[i].Pause(bSetPause: true);
				}
				for (int j = 0; j < TController.SpawnedList.Count; j++)
				{
					TController.SpawnedList[j].Pause(bSetPause: true);
				}
				Pause(bSetPause: false);
				for (int k = 0; k < TController.OtherTeam.PlayerList.Count; k++)
				{
					TController.OtherTeam.PlayerList[k].Pause(bSetPause: true);
				}
				for (int l = 0; l < TController.OtherTeam.SpawnedList.Count; l++)
				{
					TController.OtherTeam.SpawnedList[l].Pause(bSetPause: true);
				}
				LDCameraAnimation component = overlayEffect.CreateOverlayCamera().GetComponent<LDCameraAnimation>();
				if (component != null)
				{
					AnimationClip cameraClip = null;
					// A SkillIEProduce of "0" means no named clip. Otherwise the pawn's clip whose
					// type name matches it, ignoring case, is used, and the code falls back to
					// GetAnimationByIndex(-1) when nothing matches.
					if (kSkill.kProperty.SkillIEProduce != "0")
					{
						LDPawn.CameraClipInfo cameraClipInfo = ldPawn.ltCameraClipInfos.Find((LDPawn.CameraClipInfo x) => x.enClipType.ToString().ToLower() == kSkill.kProperty.SkillIEProduce.ToLower());
						if (cameraClipInfo != null)
						{
							cameraClip = cameraClipInfo.kCameraClip;
						}
					}
					component.SetAnimation(ldPawn.gameObject, (cameraClip != null) ? cameraClip : component.GetAnimationByIndex(-1));
				}
				// Starts the second phase. OnTimerNotify receives this key and calls
				// PostSkillDirection once the limit time has passed.
				Singleton<GameManager>.instance.timeModulator.CreateTimer(OnTimerNotify, "PostSkillDirection", TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_LIMIT_TIME").Value);
				UITransitionor.SetDirectionUI(status: false);
				UITransitionor.SetDirectionDamageUI(status: true);
			}
		}
	}

	/// <summary>
	/// Routes the two cut-in timer keys to their phases and ignores any other key.
	/// </summary>
	protected virtual void OnTimerNotify(string strTimerKey)
	{
		if (strTimerKey == "PostSkillDirection")
		{
			PostSkillDirection();
		}
		else if (strTimerKey == "EndSkillDirection")
		{
			EndSkillDirection();
		}
	}

	/// <summary>
	/// Second phase of the cut-in. It acts only for the controller that owns an active direction.
	/// The overlay follows the main camera again, the skill's targets join the spotlight, and the
	/// time scale returns to normal game speed. Characters stay paused until EndSkillDirection,
	/// which a 0.6 second timer calls.
	/// </summary>
	public virtual void PostSkillDirection()
	{
		if (!GetDirectionStatus() || !GetDirectionOwnerStatus() || !(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>() != null))
		{
			return;
		}
		FXSpotOverlayCamera overlayEffect = GetOverlayEffect();
		if (overlayEffect != null)
		{
			overlayEffect.SetUpdateTransformFromMain(true);
			GameObject[] affectors = ltDirectionAffectors.ToArray();
			foreach (GameObject gameObject in affectors)
			{
				// Entries whose objects have been destroyed compare equal to null in Unity and are
				// skipped.
				if (!(gameObject == null))
				{
					overlayEffect.AddSubject(gameObject, FXSpotOverlayCamera.LayerSearchOption.Type_MostLowerChilds);
				}
			}
			if (Time.timeScale > 0f)
			{
				Time.timeScale = ((Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0) ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value);
			}
			Singleton<GameManager>.instance.timeModulator.CreateTimer(OnTimerNotify, "EndSkillDirection", 0.6f);
		}
	}

	/// <summary>
	/// Final phase, also reached from CancelSkill. It clears any pending "EndSkillDirection" timer
	/// so the end cannot run twice, restores the UI, removes the spotlight and resets both flags.
	/// It then lifts the global pause, restores the time scale and unpauses every character on both
	/// teams.
	/// </summary>
	public virtual void EndSkillDirection()
	{
		if (GetDirectionStatus() && GetDirectionOwnerStatus() && Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>() != null)
		{
			ModulateLayer modulateLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "EndSkillDirection");
			if (modulateLayer != null)
			{
				modulateLayer.Clear();
			}
			UITransitionor.SetDirectionUI(status: true);
			ltDirectionAffectors.Clear();
			FXSpotOverlayCamera overlayEffect = GetOverlayEffect();
			if (overlayEffect != null)
			{
				overlayEffect.ClearMostSubjects();
				overlayEffect.enabled = false;
				SetDirectionStatus(bSetStatus: false, bDirectionOwner: false);
				// The global pause stays on while the option panel is open, so closing the cut-in
				// does not resume a game the player has paused.
				if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.OPTION_PANEL) == null && TController.OtherTeam != null)
				{
					Singleton<GameManager>.instance.GamedataManager.GetGameData().bPause = false;
				}
				if (Time.timeScale > 0f)
				{
					Time.timeScale = ((Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0) ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value);
				}
				for (int i = 0; i < TController.PlayerList.Count; i++)
				{
					TController.PlayerList[i].Pause(bSetPause: false);
				}
				for (int j = 0; j < TController.SpawnedList.Count; j++)
				{
					TController.SpawnedList[j].Pause(bSetPause: false);
				}
				for (int k = 0; k < TController.OtherTeam.PlayerList.Count; k++)
				{
					TController.OtherTeam.PlayerList[k].Pause(bSetPause: false);
				}
				for (int l = 0; l < TController.OtherTeam.SpawnedList.Count; l++)
				{
					TController.OtherTeam.SpawnedList[l].Pause(bSetPause: false);
				}
			}
		}
	}

	/// <summary>
	/// Refuses empty or unregistered names, re-entering the current state without force, and
	/// leaving UnControlable without force. A character with HP of 0 or less may only enter Die.
	/// Before switching, the old state's leave hooks run, the animation speed is reset unless
	/// paused, and the pawn's initial animation state is cleared.
	/// </summary>
	public override void SetControlState(string strStateName, bool bForceState)
	{
		if (string.IsNullOrEmpty(strStateName) || !dicControlStates.ContainsKey(strStateName) || (kCurrentState != null && kCurrentState.ToString() == strStateName && !bForceState) || (kCurrentState != null && kCurrentState.GetType() == typeof(LDControlState_UnControlable) && !bForceState))
		{
			return;
		}
		if (GetLDPawnStat().HP <= 0f && strStateName != EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Die))
		{
			return;
		}
		// SkillCast to Skill is the normal path, so the skill survives it. Any other exit from
		// SkillCast cancels the skill.
		if (kCurrentState != null && kCurrentState.GetType() == typeof(LDControlState_SkillCast) && strStateName != EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Skill))
		{
			CancelSkill();
		}
		// Skill to Idle is the normal finish. Leaving Skill for any other state, even a forced
		// re-entry of Skill, cancels the skill and its cut-in.
		if (kCurrentState != null && kCurrentState.GetType() == typeof(LDControlState_Skill) && strStateName != EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle))
		{
			CancelSkill();
		}
		if (dicControlStates.TryGetValue(strStateName, out var value))
		{
			if (kCurrentState != null)
			{
				kCurrentState.OnLeaveState();
				OnLeaveState(kCurrentState);
			}
			if (kPossesedPawn != null)
			{
				// A paused pawn keeps its animation speed at 0 across state changes, and
				// Pause(false) restores it later.
				if (!bPause)
				{
					kPossesedPawn.SetAnimationSpeed(GetDefaultAnimationSpeed());
				}
				kPossesedPawn.ClearInitiateAnimState();
			}
			kCurrentState = value;
			kCurrentState.OnEnterState();
			OnEnterState(kCurrentState);
		}
	}

	/// <summary>
	/// Turns this pawn to face the new target at once. A null target, or one without a transform,
	/// leaves the facing unchanged.
	/// </summary>
	public void SetTarget(LDPlayerController NewTarget)
	{
		Target = NewTarget;
		if (Target != null && Target.GetPawnTransform() != null)
		{
			GetPawnTransform().LookAt(Target.GetPawnTransform());
		}
	}

	/// <summary>
	/// Clears the cached target when it has no pawn, no state, is in Die, has no stats or has HP of
	/// 0 or less. A stale target therefore reads as null.
	/// </summary>
	public LDPlayerController GetTarget()
	{
		if (Target != null && (Target.kPossesedPawn == null || Target.GetCurrentState() == null || Target.GetCurrentState().GetType() == typeof(LDControlState_Die) || Target.GetLDPawnStat() == null || Target.GetLDPawnStat().HP <= 0f))
		{
			Target = null;
		}
		return Target;
	}

	/// <summary>
	/// Forces the Ready state before handing this controller and its stored linkGroup to the team
	/// controller.
	/// </summary>
	public void LinkEnter()
	{
		SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Ready), bForceState: true);
		TController.LinkEnter(this, linkGroup);
	}

	/// <summary>
	/// Registers ApplyUpdate as the stat callback, so stat changes recompute skill cooldowns and
	/// mana costs.
	/// </summary>
	public void SetLDPawnStat(LDPawnStatInfo NewLDPawnStatInfo)
	{
		ldPawnStatInfo = NewLDPawnStatInfo;
		ldPawnStatInfo.ApplyUpdate = ApplyUpdate;
	}

	public LDPawnStatInfo GetLDPawnStat()
	{
		if (ldPawnStatInfo == null)
		{
			return null;
		}
		return ldPawnStatInfo;
	}

	public LDPawn GetLDPawn()
	{
		return ldPawn;
	}

	public Transform GetPawnRoot()
	{
		if (ldPawn == null)
		{
			return null;
		}
		return ldPawn.GetRoot();
	}

	public Transform GetPawnTransform()
	{
		if (ldPawn == null)
		{
			return null;
		}
		return ldPawn.GetTransform();
	}

	public Vector3 GetPawnPosition()
	{
		if (GetPawnTransform() != null)
		{
			return GetPawnTransform().position;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Returns the capsule radius of the pawn's collider, or 0 when no pawn is possessed.
	/// </summary>
	public float GetColliderSize()
	{
		if (ldPawn == null)
		{
			return 0f;
		}
		return (ldPawn.collider as CapsuleCollider).radius;
	}

	/// <summary>
	/// Takes the first candidate from the team controller. An empty result leaves the previous
	/// Target in place, which is then only checked for being alive.
	/// </summary>
	public bool FindTarget()
	{
		if (TController == null)
		{
			return false;
		}
		LDPlayerController[] targets = TController.FindTarget(this, TargetAgent);
		if (targets != null && targets.Length != 0)
		{
			SetTarget(targets[0]);
		}
		if (Target == null)
		{
			return false;
		}
		if (Target.GetLDPawnStat() == null || Target.GetLDPawnStat().HP <= 0f)
		{
			SetTarget(null);
			return false;
		}
		return true;
	}

	public LDPlayerController[] FindTarget(TargetBase NewTargetBase)
	{
		return TController.FindTarget(this, NewTargetBase);
	}

	/// <summary>
	/// True when the target is in range, the attack cooldown has passed and the normal-attack slot
	/// validates. For example, with LastAttackTime 10.0 and a cooldown of 1.5, attacks are allowed
	/// from Time.time 11.5.
	/// </summary>
	public bool IsAttack()
	{
		if (kPossesedPawn == null || GetLDPawnStat().HP <= 0f || kCurrentState == null || kCurrentState.GetType() == typeof(LDControlState_Die))
		{
			return false;
		}
		if (IsAttackRange() && Time.time - GetLDPawnStat().LastAttackTime >= GetLDPawnStat().GetAttackCoolDown() && kCurrentState.GetType() != typeof(LDControlState_Die) && kCurrentState.GetType() != typeof(LDControlState_UnControlable))
		{
			LDUsableSlotAgent lDUsableSlotAgent = skillController.GetUsableAgent(NormalAttackSlotIndex) as LDUsableSlotAgent;
			if (lDUsableSlotAgent != null && lDUsableSlotAgent.ValidateCondition())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Measures only the z gap between the two pawns. Both sides are rounded to two decimals
	/// through decimal before they are compared. For example, z values 0 and 3.004 give 3.00, and
	/// radii 0.5 + 0.5 with range 2 also give 3.00, so the target is in range.
	/// </summary>
	public bool IsAttackRange(float AddRange = 0f)
	{
		if (kCurrentState == null || kCurrentState.GetType() == typeof(LDControlState_Die) || kPossesedPawn == null || GetLDPawnStat().HP <= 0f || GetTarget() == null)
		{
			return false;
		}
		if ((float)decimal.Round(Convert.ToDecimal(Mathf.Abs(GetPawnPosition().z - GetTarget().GetPawnPosition().z)), 2) <= (float)decimal.Round(Convert.ToDecimal(GetLDPawn().GetNavMeshAgent().radius + GetTarget().GetLDPawn().GetNavMeshAgent().radius + GetLDPawnStat().AttackRange + AddRange), 2))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// With no listener, the damage passes through unchanged. With several listeners on the
	/// delegate, C# returns the last one's result.
	/// </summary>
	public float OnPostAttackDamage(ATTACK_TYPE damageType, float fResultDamage, LDPlayerController targetPlayer, string Parameter)
	{
		if (OnAttackDamage != null)
		{
			return OnAttackDamage(damageType, fResultDamage, this, targetPlayer, Parameter);
		}
		return fResultDamage;
	}

	/// <summary>
	/// Computes one outgoing hit. For normal and skill attacks, TargetInfo must be non-null,
	/// because its stats are read for hit, critical, defence and attribute. The DOT branch reads
	/// this controller's own reduction and attribute and attaches the effect to its own pawn, so it
	/// treats this controller as the one being hit.
	/// </summary>
	public DamageResult GetAttackDamage(ATTACK_TYPE attackType, LDPlayerController TargetInfo = null, string LinkActionValue = "", float SkillValue = 0f, int SkillAttributeIndex = 0, float PluralValue = 1f, int SubValue = 0)
	{
		damageResult.Damage = 0f;
		damageResult.bCritical = false;
		damageResult.bHit = true;
		damageResult.LinkParameter = string.Empty;
		damageResult.nHitAttributeType = 0;
		damageResult.bReflect = false;
		float criticalMultiplier = 1f;
		float criticalRate = 0f;
		switch (attackType)
		{
		case ATTACK_TYPE.NORMAL_ATTACK:
		case ATTACK_TYPE.SKILL_ATTACK:
		{
			// Hit chance is DEFAULT_HIT_RAT plus own HitRate minus the target's HitReduceRate. For
			// example, 0.9 + 0.05 − 0.1 = 0.85, and a roll of 0.9 misses. A miss returns at once
			// with Damage 0 and bHit false.
			float hitRate = TableManager.GetFixCByParameter("DEFAULT_HIT_RAT").Value + GetLDPawnStat().HitRate - TargetInfo.GetLDPawnStat().HitReduceRate;
			if (Util.GetRandomValue(0f, 1f) > hitRate)
			{
				damageResult.bHit = false;
				return damageResult;
			}
			criticalMultiplier = 1f;
			// For example, (0.1 base + 0.05 bonus) × (1 − 0.2 target reduction) = 0.12, plus a
			// 0.03 bonus against the target's attribute, gives a 0.15 chance.
			criticalRate = (GetLDPawnStat().DefaultCriticalRate + GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_RAT)) * (1f - TargetInfo.GetLDPawnStat().ReduceCriticalRate);
			criticalRate += GetLDPawnStat().VersusAttributeCriticalRate[TargetInfo.GetLDPawnStat().AttributeIndex];
			if (Util.GetRandomValue(0f, 1f) <= criticalRate)
			{
				// The multiplier starts at 1. For example, 1 + (0.5 + 0.1) × (1 − 0.5) = 1.3,
				// before the versus-attribute bonus is added.
				criticalMultiplier += (GetLDPawnStat().DefaultCriticalDamage + GetLDPawnStat().GetData(TypeConverter.TYPE.CRIDM_RAT)) * (1f - TargetInfo.GetLDPawnStat().ReduceCriticalDamage);
				criticalMultiplier += GetLDPawnStat().VersusAttributeCriticalDamage[TargetInfo.GetLDPawnStat().AttributeIndex];
				damageResult.bCritical = true;
			}
			else
			{
				damageResult.bCritical = false;
			}
			break;
		}
		}
		float damage = 0f;
		switch (attackType)
		{
		case ATTACK_TYPE.NORMAL_ATTACK:
		{
			damage = GetLDPawnStat().GetAttackDamage() + GetLDPawnStat().AttributeAttackArray[GetLDPawnStat().AttributeIndex] + GetLDPawnStat().VersusAttributeAttackArray[TargetInfo.GetLDPawnStat().AttributeIndex];
			// Piecewise level bonus, with level gap d, threshold C, bonus rates B and B2. When d ≥
			// C the bonus is (d − C) × B2 + C × B, otherwise d × B. For example, with C = 5, B =
			// 10 and B2 = 20, a gap of 7 gives 90 and a gap of 3 gives 30.
			if (GetLDPawnStat().Level > TargetInfo.GetLDPawnStat().Level)
			{
				if ((float)(GetLDPawnStat().Level - TargetInfo.GetLDPawnStat().Level) >= TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_CONDITION").Value)
				{
					damage += ((float)(GetLDPawnStat().Level - TargetInfo.GetLDPawnStat().Level) - TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_CONDITION").Value) * TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_2").Value + TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_CONDITION").Value * TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS").Value;
				}
				else
				{
					damage += (float)(GetLDPawnStat().Level - TargetInfo.GetLDPawnStat().Level) * TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS").Value;
				}
			}
			// Defence is the target's base defence plus its own-attribute defence plus its defence
			// against this attacker's attribute, scaled down by the attacker's DEF_PEN.
			damage -= (TargetInfo.GetLDPawnStat().GetDefence() + TargetInfo.GetLDPawnStat().AttributeDefenceArray[TargetInfo.GetLDPawnStat().AttributeIndex] + TargetInfo.GetLDPawnStat().VersusAttributeDefenceArray[GetLDPawnStat().AttributeIndex]) * (1f - GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN));
			damage *= 1f - TargetInfo.GetLDPawnStat().DamageReduceRate;
			float attributeValue = 0f;
			// A target under CONDITION_ATTRIBUTE_WEAKEN uses a fixed multiplier, with a separate
			// PVP constant. Otherwise the table gives a multiplier for attacker attribute against
			// target attribute in the current dungeon mode.
			attributeValue = ((!TargetInfo.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_ATTRIBUTE_WEAKEN)) ? TableManager.GetAttributeValue(GetLDPawnStat().AttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()) : ((!Util.IsPVPGame()) ? TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN").Value : TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN_PVP").Value));
			damage *= attributeValue;
			// The floor is the larger of the attacker's MinAttackDamage minus the target's
			// MinAttackReduce, and 1. The critical multiplier is applied after the floor. For
			// example, −20 becomes 10 (from 15 − 5), and a 1.3 critical then gives 13.
			damage = Mathf.Max(Mathf.Max(damage, ldPawnStatInfo.MinAttackDamage - TargetInfo.GetLDPawnStat().MinAttackReduce), 1f);
			damage *= criticalMultiplier;
			damage = OnPostAttackDamage(ATTACK_TYPE.NORMAL_ATTACK, damage, TargetInfo, LinkActionValue);
			damageResult.nHitAttributeType = ProcessAttributeConstant(attributeValue, TargetInfo.GetLDPawn());
			break;
		}
		case ATTACK_TYPE.SKILL_ATTACK:
		{
			// Skill damage adds SkillValue, SPC and the versus-SPC bonus. The attribute attack
			// bonus is looked up by the skill's attribute, not the pawn's.
			damage = GetLDPawnStat().GetAttackDamage() + SkillValue + ldPawnStatInfo.GetData(TypeConverter.TYPE.SPC) + ldPawnStatInfo.VersusAttributeSPCArray[TargetInfo.GetLDPawnStat().AttributeIndex] + GetLDPawnStat().AttributeAttackArray[SkillAttributeIndex] + GetLDPawnStat().VersusAttributeAttackArray[TargetInfo.GetLDPawnStat().AttributeIndex];
			if (GetLDPawnStat().Level > TargetInfo.GetLDPawnStat().Level)
			{
				if ((float)(GetLDPawnStat().Level - TargetInfo.GetLDPawnStat().Level) >= TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_CONDITION").Value)
				{
					damage += ((float)(GetLDPawnStat().Level - TargetInfo.GetLDPawnStat().Level) - TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_CONDITION").Value) * TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_2").Value + TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS_CONDITION").Value * TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS").Value;
				}
				else
				{
					damage += (float)(GetLDPawnStat().Level - TargetInfo.GetLDPawnStat().Level) * TableManager.GetFixCByParameter("LEVEL_ATTACK_BONUS").Value;
				}
			}
			// PluralValue multiplies after the level bonus and before defence. The versus-defence
			// lookup also uses the skill's attribute.
			damage *= PluralValue;
			damage -= (TargetInfo.GetLDPawnStat().GetDefence() + TargetInfo.GetLDPawnStat().AttributeDefenceArray[TargetInfo.GetLDPawnStat().AttributeIndex] + TargetInfo.GetLDPawnStat().VersusAttributeDefenceArray[SkillAttributeIndex]) * (1f - GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN));
			damage *= 1f - TargetInfo.GetLDPawnStat().DamageReduceRate;
			float attributeValue = 0f;
			attributeValue = ((!TargetInfo.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_ATTRIBUTE_WEAKEN)) ? TableManager.GetAttributeValue(SkillAttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()) : ((!Util.IsPVPGame()) ? TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN").Value : TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN_PVP").Value));
			damage *= attributeValue;
			damage = Mathf.Max(Mathf.Max(damage, ldPawnStatInfo.MinAttackDamage - TargetInfo.GetLDPawnStat().MinAttackReduce), 1f);
			damage *= criticalMultiplier;
			damage = OnPostAttackDamage(ATTACK_TYPE.SKILL_ATTACK, damage, TargetInfo, LinkActionValue);
			damageResult.nHitAttributeType = ProcessAttributeConstant(attributeValue, TargetInfo.GetLDPawn());
			break;
		}
		case ATTACK_TYPE.DOT_ATTACK:
		{
			// The formula is SkillValue × (1 − own DamageReduceRate) × attribute multiplier, plus
			// PluralValue as a flat addition. Each repeat of the same DOT then multiplies by (1 −
			// SAME_DOT_REDUCE) once more, and the result is floored at 1. For example, SubValue 3
			// with a reduce of 0.2 gives a factor of 0.64.
			damage = SkillValue * (1f - GetLDPawnStat().DamageReduceRate);
			float attributeValue = 0f;
			attributeValue = ((!GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_ATTRIBUTE_WEAKEN)) ? TableManager.GetAttributeValue(SkillAttributeIndex, GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()) : ((!Util.IsPVPGame()) ? TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN").Value : TableManager.GetFixCByParameter("TO_ATTRIBUTE_WEAKEN_PVP").Value));
			damage *= attributeValue;
			damage += PluralValue;
			damage *= Mathf.Pow(1f - TableManager.GetFixCByParameter("SAME_DOT_REDUCE").Value, SubValue - 1);
			damage = Mathf.Max(damage, 1f);
			criticalMultiplier = 1f;
			damageResult.bCritical = false;
			damage = OnPostAttackDamage(ATTACK_TYPE.DOT_ATTACK, damage, TargetInfo, LinkActionValue);
			damageResult.nHitAttributeType = ProcessAttributeConstant(attributeValue, GetLDPawn());
			break;
		}
		}
		damageResult.Damage = damage;
		return damageResult;
	}

	/// <summary>
	/// Maps a -1, 0 or 1 attribute constant to its hit-effect prefab path. Any other value gives an
	/// empty string.
	/// </summary>
	public string GetAffectionEffect(int iAttributeConstant)
	{
		switch (iAttributeConstant)
		{
		case -1:
			return "Effects/Sharing/common_hit_weakly";
		case 0:
			return "Effects/Sharing/common_a_skill_01_h";
		case 1:
			return "Effects/Sharing/common_hit_strongly";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// A multiplier above 1 gives 1, below 1 gives -1, and exactly 1 gives 0. The matching effect
	/// is taken from the pool and attached to the given pawn's locator.
	/// </summary>
	public int ProcessAttributeConstant(float fAttributeValue, LDPawn kAffectionTarget)
	{
		int attributeConstant = 0;
		if (fAttributeValue > 1f)
		{
			attributeConstant = 1;
		}
		else if (fAttributeValue < 1f)
		{
			attributeConstant = -1;
		}
		GameObject gameObject = LDResourceManager.LoadBundlePrefabUsingPool(GetAffectionEffect(attributeConstant), Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
		if (gameObject != null)
		{
			kAffectionTarget.EFXAttachToLocator(gameObject);
		}
		return attributeConstant;
	}

	/// <summary>
	/// Passes this controller, not the argument, to OnKill.
	/// </summary>
	public virtual void KillNotify(LDPlayerController ldPlayerController)
	{
		if (OnKill != null)
		{
			OnKill(this);
		}
	}

	/// <summary>
	/// The heal is scaled by the receiver's COMING_HEAL stat, the rate and the plural value. The
	/// statistics count only what fits under max HP, while the floating number shows the full
	/// amount. For example, with max 1000, HP 900 and a heal of 250, the statistics get 100, the UI
	/// shows 250 and HP becomes 1000.
	/// </summary>
	public void Heal(float fHeal, int CasterGroupIndex, int CasterTeamNumber, float fHealRate = 1f, string LinkActionValue = "", float fPluralValue = 1f)
	{
		if (GetLDPawnStat() != null && GetLDPawnStat().HP > 0f && !(GetCurrentState() is LDControlState_Die))
		{
			fHeal = fHeal * GetLDPawnStat().GetData(TypeConverter.TYPE.COMING_HEAL) * fHealRate * fPluralValue;
			if (GetLDPawnStat().GetMaxHP() < GetLDPawnStat().HP + fHeal)
			{
				Singleton<GameManager>.instance.GamedataManager.SetTotalHealDic(CasterGroupIndex, CasterTeamNumber, (long)(GetLDPawnStat().GetMaxHP() - GetLDPawnStat().HP));
			}
			else
			{
				Singleton<GameManager>.instance.GamedataManager.SetTotalHealDic(CasterGroupIndex, CasterTeamNumber, (long)fHeal);
			}
			if (GetLDPawnStat().HP < GetLDPawnStat().GetMaxHP() && fHeal > 0f)
			{
				UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.HEAL, ldPawn, (int)fHeal);
			}
			GetLDPawnStat().HP = Mathf.Min(GetLDPawnStat().HP + fHeal, GetLDPawnStat().GetMaxHP());
			// A negative heal can drop HP to 0 or below, and that death is credited to the
			// caster's group.
			if (GetLDPawnStat().HP <= 0f)
			{
				PlayDie(CasterGroupIndex, 0L);
			}
		}
	}

	/// <summary>
	/// Applies only to a living character whose MP is below max. MP is clamped to max, and the
	/// number shown is the unclamped amount.
	/// </summary>
	public void MPHeal(float fHeal, int CasterGroupIndex)
	{
		if (GetLDPawnStat() != null && GetLDPawnStat().HP > 0f && GetLDPawnStat().MP < GetLDPawnStat().GetMaxMP())
		{
			if (GetLDPawnStat().MP < GetLDPawnStat().GetMaxMP() && fHeal > 0f)
			{
				UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.MP, ldPawn, (int)fHeal);
			}
			GetLDPawnStat().MP = Mathf.Min(GetLDPawnStat().MP + fHeal, GetLDPawnStat().GetMaxMP());
		}
	}

	/// <summary>
	/// Applies a normal-attack result. Dead characters take nothing, immune characters show IMMUNE,
	/// and misses fire OnAvoid and show DODGE. Shields absorb next, then the OnTakeDamage hook
	/// adjusts the remainder, then HP drops. A surviving character in Idle switches to Damage, and
	/// a character brought to 0 HP dies. The return value is the HP actually removed.
	/// </summary>
	public virtual float TakeDamage(DamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
	{
		if (GetCurrentState() is LDControlState_Die || GetLDPawnStat() == null || GetLDPawnStat().HP <= 0f)
		{
			return 0f;
		}
		if (GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE))
		{
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.IMMUNE, ldPawn);
			return 0f;
		}
		if (!DR.bHit)
		{
			if (OnAvoid != null)
			{
				OnAvoid(this);
			}
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DODGE, ldPawn);
			return 0f;
		}
		// The damage totals use the raw damage before shields, capped at the remaining HP. For
		// example, HP 50 and damage 80 record 50.
		if (GetLDPawnStat().HP < DR.Damage)
		{
			Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)GetLDPawnStat().HP);
			Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)GetLDPawnStat().HP);
		}
		else
		{
			Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)DR.Damage);
			Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)DR.Damage);
		}
		float absorbedDamage = 0f;
		float damage = DR.Damage;
		// Each shield's Values[0] is its remaining capacity. Damage below the capacity shrinks it
		// and stops there, while larger damage uses the shield up. For example, shields of 30 and
		// 50 against 60 damage remove the first, leave the second at 20 and absorb all 60.
		// Exhausted shields are removed only after the loop.
		if (affectorController.GetAffectorSet("LDAffector_Shield") != null)
		{
			LDAffectorSet_Shield lDAffectorSet_Shield = affectorController.GetAffectorSet("LDAffector_Shield") as LDAffectorSet_Shield;
			List<Affector> usedShields = new List<Affector>();
			LDAffector_Shield[] affectorsToArray = lDAffectorSet_Shield.GetAffectorsToArray<LDAffector_Shield>();
			if (affectorsToArray != null)
			{
				foreach (LDAffector_Shield lDAffector_Shield in affectorsToArray)
				{
					// Once the damage is fully absorbed, the remaining shields are left untouched.
					if (damage == 0f)
					{
						continue;
					}
					if (lDAffector_Shield.kProperty.Values[0] > 0f)
					{
						if (damage < lDAffector_Shield.kProperty.Values[0])
						{
							lDAffector_Shield.kProperty.Values[0] -= damage;
							absorbedDamage += damage;
							damage = 0f;
						}
						else
						{
							damage -= lDAffector_Shield.kProperty.Values[0];
							absorbedDamage += lDAffector_Shield.kProperty.Values[0];
							usedShields.Add(lDAffector_Shield);
						}
					}
					else
					{
						usedShields.Add(lDAffector_Shield);
					}
				}
			}
			for (int j = 0; j < usedShields.Count; j++)
			{
				affectorController.RemoveAffector(usedShields[j]);
			}
		}
		// The hook sees the damage left after shields and may reduce it to zero.
		damage = OnPostTakeDamage(TAKE_DAMAGE_TYPE.TAKE_DAMAGE_TYPE_NORMALATTACK, damage, attacker, DR.LinkParameter, DR.bReflect);
		if (damage > 0f)
		{
			// In this one dungeon mode, hits from team number 1 also add to the boss damage
			// totals, capped at the remaining HP.
			if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401 && AttackTeamNumber == 1)
			{
				if (GetLDPawnStat().HP < damage)
				{
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)GetLDPawnStat().HP);
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)GetLDPawnStat().HP);
				}
				else
				{
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)damage);
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)damage);
				}
			}
			if (DR.LinkParameter != string.Empty)
			{
				if (DR.bCritical)
				{
					UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.CRITICAL_DAMAGE_LINK_ACTION, ldPawn, (int)damage, DR.nHitAttributeType);
				}
				else
				{
					UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.NORMAL_DAMAGE_LINK_ACTION, ldPawn, (int)damage, DR.nHitAttributeType);
				}
			}
			else if (DR.bCritical)
			{
				UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.CRITICAL_DAMAGE, ldPawn, (int)damage, DR.nHitAttributeType);
			}
			else
			{
				UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.NORMAL_DAMAGE, ldPawn, (int)damage, DR.nHitAttributeType);
			}
			// Clamped so the return value and the HP change never exceed the HP the character had.
			if (damage > GetLDPawnStat().HP)
			{
				damage = GetLDPawnStat().HP;
			}
			GetLDPawnStat().HP -= damage;
		}
		else if (absorbedDamage > 0f)
		{
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DEFENCE, ldPawn, (int)absorbedDamage);
		}
		if (GetLDPawnStat().HP > 0f)
		{
			// Only an Idle character is knocked into the Damage state, and other states carry on.
			// The damage effect plays either way.
			if (kCurrentState.GetType() == typeof(LDControlState_Idle))
			{
				SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Damage), bForceState: true);
			}
			if (ldPawn != null)
			{
				ldPawn.ApplyDamageEffect();
			}
		}
		else
		{
			PlayDie(AttackerGroupIdex, 0L);
		}
		return damage;
	}

	/// <summary>
	/// Same pipeline as TakeDamage. The differences are the skill damage number styles, a camera
	/// shake when the victim's team number isn't 1, the SKILLATTACK hook type, and SkillId being
	/// credited on death.
	/// </summary>
	public virtual float TakeSkillDamage(DamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
	{
		if (GetCurrentState() is LDControlState_Die || GetLDPawnStat() == null || GetLDPawnStat().HP <= 0f)
		{
			return 0f;
		}
		if (GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE))
		{
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.IMMUNE, ldPawn);
			return 0f;
		}
		if (!DR.bHit)
		{
			if (OnAvoid != null)
			{
				OnAvoid(this);
			}
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DODGE, ldPawn);
			return 0f;
		}
		if (GetLDPawnStat().HP < DR.Damage)
		{
			Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)GetLDPawnStat().HP);
			Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)GetLDPawnStat().HP);
		}
		else
		{
			Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)DR.Damage);
			Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)DR.Damage);
		}
		float absorbedDamage = 0f;
		float damage = DR.Damage;
		if (affectorController.GetAffectorSet("LDAffector_Shield") != null)
		{
			LDAffectorSet_Shield lDAffectorSet_Shield = affectorController.GetAffectorSet("LDAffector_Shield") as LDAffectorSet_Shield;
			List<Affector> usedShields = new List<Affector>();
			LDAffector_Shield[] affectorsToArray = lDAffectorSet_Shield.GetAffectorsToArray<LDAffector_Shield>();
			if (affectorsToArray != null)
			{
				foreach (LDAffector_Shield lDAffector_Shield in affectorsToArray)
				{
					if (damage == 0f)
					{
						continue;
					}
					if (lDAffector_Shield.kProperty.Values[0] > 0f)
					{
						if (damage < lDAffector_Shield.kProperty.Values[0])
						{
							lDAffector_Shield.kProperty.Values[0] -= damage;
							absorbedDamage += damage;
							damage = 0f;
						}
						else
						{
							damage -= lDAffector_Shield.kProperty.Values[0];
							absorbedDamage += lDAffector_Shield.kProperty.Values[0];
							usedShields.Add(lDAffector_Shield);
						}
					}
					else
					{
						usedShields.Add(lDAffector_Shield);
					}
				}
			}
			for (int j = 0; j < usedShields.Count; j++)
			{
				affectorController.RemoveAffector(usedShields[j]);
			}
		}
		damage = OnPostTakeDamage(TAKE_DAMAGE_TYPE.TAKE_DAMAGE_TYPE_SKILLATTACK, damage, attacker, DR.LinkParameter, DR.bReflect);
		if (damage > 0f)
		{
			if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401 && AttackTeamNumber == 1)
			{
				if (GetLDPawnStat().HP < damage)
				{
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)GetLDPawnStat().HP);
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)GetLDPawnStat().HP);
				}
				else
				{
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)damage);
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)damage);
				}
			}
			if (GetLDPawnStat().TeamNumber != 1)
			{
				((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.CameraController as CameraController).m_CameraBase.ActiveShake(CameraBase.CameraShakeType.DURATION, 0.08f, 0.35f);
			}
			if (DR.LinkParameter != string.Empty)
			{
				if (DR.bCritical)
				{
					UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE_LINK_ACTION, ldPawn, (int)damage, DR.nHitAttributeType);
				}
				else
				{
					UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE_LINK_ACTION, ldPawn, (int)damage, DR.nHitAttributeType);
				}
			}
			else if (DR.bCritical)
			{
				UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE, ldPawn, (int)damage, DR.nHitAttributeType);
			}
			else
			{
				UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE, ldPawn, (int)damage, DR.nHitAttributeType);
			}
			if (damage > GetLDPawnStat().HP)
			{
				damage = GetLDPawnStat().HP;
			}
			GetLDPawnStat().HP -= damage;
		}
		else if (absorbedDamage > 0f)
		{
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DEFENCE, ldPawn, (int)absorbedDamage);
		}
		if (GetLDPawnStat().HP > 0f)
		{
			if (kCurrentState.GetType() == typeof(LDControlState_Idle))
			{
				SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Damage), bForceState: true);
			}
			if (ldPawn != null)
			{
				ldPawn.ApplyDamageEffect();
			}
		}
		else
		{
			PlayDie(AttackerGroupIdex, SkillId);
		}
		return damage;
	}

	/// <summary>
	/// A DOT tick cannot be dodged, because there is no bHit check. The hook receives no attacker,
	/// all ticks use the DOT number style, and BuffID is credited as the killing skill.
	/// </summary>
	public virtual float TakeDotDamage(DamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long BuffID)
	{
		if (GetCurrentState() is LDControlState_Die || GetLDPawnStat() == null || GetLDPawnStat().HP <= 0f)
		{
			return 0f;
		}
		if (GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE))
		{
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.IMMUNE, ldPawn);
			return 0f;
		}
		if (GetLDPawnStat().HP < DR.Damage)
		{
			Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)GetLDPawnStat().HP);
			Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)GetLDPawnStat().HP);
		}
		else
		{
			Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)DR.Damage);
			Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)DR.Damage);
		}
		float absorbedDamage = 0f;
		float damage = DR.Damage;
		if (affectorController.GetAffectorSet("LDAffector_Shield") != null)
		{
			LDAffectorSet_Shield lDAffectorSet_Shield = affectorController.GetAffectorSet("LDAffector_Shield") as LDAffectorSet_Shield;
			List<Affector> usedShields = new List<Affector>();
			LDAffector_Shield[] affectorsToArray = lDAffectorSet_Shield.GetAffectorsToArray<LDAffector_Shield>();
			if (affectorsToArray != null)
			{
				foreach (LDAffector_Shield lDAffector_Shield in affectorsToArray)
				{
					if (damage == 0f)
					{
						continue;
					}
					if (lDAffector_Shield.kProperty.Values[0] > 0f)
					{
						if (damage < lDAffector_Shield.kProperty.Values[0])
						{
							lDAffector_Shield.kProperty.Values[0] -= damage;
							absorbedDamage += damage;
							damage = 0f;
						}
						else
						{
							damage -= lDAffector_Shield.kProperty.Values[0];
							absorbedDamage += lDAffector_Shield.kProperty.Values[0];
							usedShields.Add(lDAffector_Shield);
						}
					}
					else
					{
						usedShields.Add(lDAffector_Shield);
					}
				}
			}
			for (int j = 0; j < usedShields.Count; j++)
			{
				affectorController.RemoveAffector(usedShields[j]);
			}
		}
		damage = OnPostTakeDamage(TAKE_DAMAGE_TYPE.TAKE_DAMAGE_TYPE_DOTATTACK, damage, null, DR.LinkParameter, DR.bReflect);
		if (damage > 0f)
		{
			if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401 && AttackTeamNumber == 1)
			{
				if (GetLDPawnStat().HP < damage)
				{
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)GetLDPawnStat().HP);
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, BuffID, (long)GetLDPawnStat().HP);
				}
				else
				{
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)damage);
					Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, BuffID, (long)damage);
				}
			}
			UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.DOT_DAMAGE, ldPawn, (int)damage, DR.nHitAttributeType);
			if (damage > GetLDPawnStat().HP)
			{
				damage = GetLDPawnStat().HP;
			}
			GetLDPawnStat().HP -= damage;
		}
		else if (absorbedDamage > 0f)
		{
			UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DEFENCE, ldPawn, (int)absorbedDamage);
		}
		if (GetLDPawnStat().HP > 0f)
		{
			if (kCurrentState.GetType() == typeof(LDControlState_Idle))
			{
				SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Damage), bForceState: true);
			}
			if (ldPawn != null)
			{
				ldPawn.ApplyDamageEffect();
			}
		}
		else
		{
			PlayDie(AttackerGroupIdex, BuffID);
		}
		return damage;
	}

	/// <summary>
	/// Same pass-through rule as OnPostAttackDamage, with this controller passed as the receiver.
	/// </summary>
	public float OnPostTakeDamage(TAKE_DAMAGE_TYPE damageType, float fResultDamage, LDPlayerController targetPlayer, string Parameter, bool bReflect)
	{
		if (OnTakeDamage != null)
		{
			return OnTakeDamage(damageType, this, fResultDamage, targetPlayer, Parameter, bReflect);
		}
		return fResultDamage;
	}

	/// <summary>
	/// Unpauses first, because SetControlState leaves the animation speed at 0 while paused and the
	/// Die state would otherwise enter frozen. The killer is then recorded, Die is forced,
	/// navigation is switched off and all affectors are torn down before OnPlayDie runs.
	/// </summary>
	public void PlayDie(int iKillerGroupIdx = 0, long lKillerSkillID = 0L)
	{
		if (OnDieCheck != null && !OnDieCheck(this))
		{
			return;
		}
		Pause(bSetPause: false);
		KillerGroupIdx = iKillerGroupIdx;
		KillerSkillId = lKillerSkillID;
		SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Die), bForceState: true);
		ldPawn.GetNavMeshAgent().enabled = false;
		affectorController.OnDestroy();
		if (OnPlayDie != null)
		{
			OnPlayDie(this);
		}
	}

	/// <summary>
	/// Reports the death to the team only when a game state exists, the stage is neither cleared
	/// nor in link lift, and HP is still 0 or less.
	/// </summary>
	public void DieEnd()
	{
		if (Singleton<GameManager>.instance != null)
		{
			StateBase appStateBase = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase();
			if (appStateBase != null)
			{
				APP_STATE_GAME aPP_STATE_GAME = appStateBase as APP_STATE_GAME;
				if (aPP_STATE_GAME != null && aPP_STATE_GAME.GB != null && !aPP_STATE_GAME.GB.IsGameClear() && !aPP_STATE_GAME.GB.IsLinkLift() && GetLDPawnStat().HP <= 0f)
				{
					TController.DiePlayer(this, KillerGroupIdx, KillerSkillId);
				}
			}
		}
	}

	/// <summary>
	/// Decision order: find a target, then try an auto skill, then attack if allowed, then move
	/// into range. Reaching the end means there is no target, or the target is in range but the
	/// attack is not ready yet, and both cases fall back to Idle.
	/// </summary>
	public void Idle()
	{
		if (FindTarget())
		{
			if (CheckAutoSkill())
			{
				return;
			}
			if (IsAttack())
			{
				SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Attack), bForceState: true);
				return;
			}
			if (!IsAttackRange())
			{
				// Moves along z only, to the target's z minus both radii and the attack range,
				// which is the point where IsAttackRange's test just passes. For example, target z
				// 10 with radii 0.5 each and range 2 gives z 7.
				Move(Variable.GetVector3(GetPawnPosition().x, GetPawnPosition().y, GetTarget().GetPawnPosition().z - GetTarget().GetLDPawn().GetNavMeshAgent().radius - GetLDPawn().GetNavMeshAgent().radius - GetLDPawnStat().AttackRange));
				return;
			}
		}
		SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), bForceState: true);
	}

	public Vector3 GetDestination()
	{
		return Destination;
	}

	public void SetDestination(Vector3 NewDestination)
	{
		Destination = NewDestination;
	}

	/// <summary>
	/// Within 0.1 units of the destination, the link group is entered directly without the
	/// StageMove state.
	/// </summary>
	public virtual void StageMove(Vector3 Destination, LinkGroup NewLink)
	{
		linkGroup = NewLink;
		SetDestination(Destination);
		if ((GetPawnPosition() - Destination).magnitude > 0.1f)
		{
			SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_StageMove), bForceState: true);
		}
		else
		{
			LinkEnter();
		}
	}

	public virtual void Move(Vector3 Destination)
	{
		SetDestination(Destination);
		// Run is entered only when the character is not already running, so a new destination does
		// not restart the Run state.
		if (kCurrentState.GetType().Name != "LDControlState_Run")
		{
			SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Run), bForceState: true);
		}
	}

	public bool GetPause()
	{
		return bPause;
	}

	/// <summary>
	/// Pausing saves the nav speed and acceleration, then zeroes the speed, acceleration, velocity
	/// and animation. A second pause is ignored so the saved values are not overwritten with 0.
	/// Unpausing restores the saved values. The animation speed comes back only when forced, when
	/// not UnControlable, or when the UnControlable style is STUN.
	/// </summary>
	public void Pause(bool bSetPause, bool bForce = false)
	{
		if (bSetPause)
		{
			if (!bPause)
			{
				bPause = bSetPause;
				SavedMoveSpeed = ldPawn.GetNavMeshAgent().speed;
				SavedAcceleration = ldPawn.GetNavMeshAgent().acceleration;
				ldPawn.GetNavMeshAgent().speed = 0f;
				ldPawn.GetNavMeshAgent().acceleration = 0f;
				ldPawn.GetNavMeshAgent().velocity = Vector3.zero;
				ldPawn.SetAnimationSpeed(0f);
			}
			return;
		}
		bPause = bSetPause;
		ldPawn.GetNavMeshAgent().speed = SavedMoveSpeed;
		ldPawn.GetNavMeshAgent().acceleration = SavedAcceleration;
		LDControlState_UnControlable lDControlState_UnControlable = GetCurrentState() as LDControlState_UnControlable;
		if (bForce || lDControlState_UnControlable == null || (lDControlState_UnControlable != null && lDControlState_UnControlable.enCurrentStyle == TypeConverter.TYPE.STUN))
		{
			ldPawn.SetAnimationSpeed(GetDefaultAnimationSpeed());
		}
	}

	public void SetPlayerInfoUI(UI_OBJECT objType)
	{
		playerInfoUIType = objType;
	}

	public void SetRegenPause(bool bPause)
	{
		bRegenPause = bPause;
	}

	/// <summary>
	/// A paused controller skips everything, including the base update. Otherwise the base update
	/// runs first, and then, for a living character not blocked by bRegenPause, come the skill
	/// update, a reserved or auto skill start, regeneration and the affector update.
	/// </summary>
	public override void OnUpdate()
	{
		if (bPause)
		{
			return;
		}
		base.OnUpdate();
		if (bRegenPause || kPossesedPawn == null || GetLDPawnStat().HP <= 0f || kCurrentState is LDControlState_Die)
		{
			return;
		}
		if (skillController != null)
		{
			skillController.Update();
			if (GetLDPawnStat().HP > 0f && UseSkillSlotIndex == -1 && !(kCurrentState is LDControlState_UnControlable))
			{
				if (ReserveSkillSlotIndex != -1)
				{
					if (skillController.ValidateUsableSlot(ReserveSkillSlotIndex))
					{
						UseSkill(ReserveSkillSlotIndex);
						ReserveSkillSlotIndex = -1;
					}
				}
				else
				{
					CheckAutoSkill();
				}
			}
		}
		RegenerationAbility(Time.deltaTime);
		if (affectorController != null)
		{
			affectorController.Update();
		}
	}

	/// <summary>
	/// Checks only from Idle, Damage, Run or Attack, and only when no skill is reserved. The
	/// countdown uses the frame delta, and the check interval comes from AUTO_SKILL_CHECK. A return
	/// of true means a skill has been started.
	/// </summary>
	public virtual bool CheckAutoSkill()
	{
		if (ReserveSkillSlotIndex != -1)
		{
			return false;
		}
		if (!(kCurrentState is LDControlState_Idle) && !(kCurrentState is LDControlState_Damage) && !(kCurrentState is LDControlState_Run) && !(kCurrentState is LDControlState_Attack))
		{
			return false;
		}
		if (bUseAutoSkill)
		{
			fRemainSkillActivityTime -= Time.deltaTime;
			if (fRemainSkillActivityTime <= 0f)
			{
				fRemainSkillActivityTime = TableManager.GetFixCByParameter("AUTO_SKILL_CHECK").Value;
				int autoUseSkill = skillController.GetAutoUseSkill(AutoLockSkillSlotIndex);
				if (autoUseSkill != -1)
				{
					UseSkill(autoUseSkill);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// At every HP_REGEN_TICK seconds, HP gains DeltaRegenHP × tick plus SPR × SPR_TICKREGEN ×
	/// tick, capped at max HP. For example, a tick of 1, DeltaRegenHP 5, SPR 20 and SPR_TICKREGEN
	/// 0.1 add 7. Time past the tick is dropped when the counter resets. MP regenerates the same
	/// way on its own tick.
	/// </summary>
	public void RegenerationAbility(float fDeltaTime)
	{
		if (ldPawnStatInfo == null || ldPawnStatInfo.HP <= 0f || GetCurrentState() is LDControlState_Die)
		{
			return;
		}
		fHPRegenTick += fDeltaTime;
		if (fHPRegenTick >= TableManager.GetFixCByParameter("HP_REGEN_TICK").Value)
		{
			fHPRegenTick = 0f;
			ldPawnStatInfo.HP = Mathf.Min(ldPawnStatInfo.HP + ldPawnStatInfo.DeltaRegenHP * TableManager.GetFixCByParameter("HP_REGEN_TICK").Value + ldPawnStatInfo.GetData(TypeConverter.TYPE.SPR) * TableManager.GetFixCByParameter("SPR_TICKREGEN").Value * TableManager.GetFixCByParameter("HP_REGEN_TICK").Value, ldPawnStatInfo.GetMaxHP());
			// Negative regeneration can kill, and such a death is credited to the character's own
			// group.
			if (GetLDPawnStat().HP <= 0f)
			{
				PlayDie(ldPawnStatInfo.GroupIdx, 0L);
			}
		}
		fMPRegenTick += fDeltaTime;
		if (fMPRegenTick >= TableManager.GetFixCByParameter("MP_REGEN_TICK").Value)
		{
			fMPRegenTick = 0f;
			ldPawnStatInfo.MP = Mathf.Min(ldPawnStatInfo.MP + ldPawnStatInfo.DeltaRegenMP * TableManager.GetFixCByParameter("MP_REGEN_TICK").Value, ldPawnStatInfo.GetMaxMP());
		}
	}

	/// <summary>
	/// Acts only for the apply type with value 0. Every skill except the normal attack has its
	/// cooldown set to max(CoolTime × (1 − COOLTIME_RATE), Cooltime_Limit) and its mana cost to the
	/// floor of ManaCost × (1 − MANACOST_RATE). For example, 10 × 0.7 = 7 is raised to a limit of
	/// 8, and 25 × 0.9 = 22.5 becomes 22. Both are recomputed from the base properties, so repeated
	/// calls do not compound.
	/// </summary>
	public void ApplyUpdate(LDPawnStatInfo.APPLY_TYPE applyType)
	{
		LDPawnStatInfo.APPLY_TYPE aPPLY_TYPE = applyType;
		if (aPPLY_TYPE != 0)
		{
			return;
		}
		if (skillController != null)
		{
			UsableSlotAgent[] usableAgentsToArray = skillController.GetUsableAgentsToArray();
			foreach (UsableSlotAgent usableSlotAgent in usableAgentsToArray)
			{
				LDUsableSlotAgent lDUsableSlotAgent = usableSlotAgent as LDUsableSlotAgent;
				if (lDUsableSlotAgent.kLDProperty.SkillType != SKILL_TYPE.SKILL_NORMALATTACK)
				{
					lDUsableSlotAgent.fUsableCoolTime = Mathf.Max(lDUsableSlotAgent.kLDProperty.CoolTime * (1f - GetLDPawnStat().GetData(TypeConverter.TYPE.COOLTIME_RATE)), (float)lDUsableSlotAgent.kLDProperty.Cooltime_Limit);
					lDUsableSlotAgent.fManaCost = Mathf.FloorToInt(lDUsableSlotAgent.kLDProperty.ManaCost * (1f - GetLDPawnStat().GetData(TypeConverter.TYPE.MANACOST_RATE)));
				}
			}
		}
	}
}
