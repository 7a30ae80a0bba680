/*
 * Extends the player controller for a boss that registers its own state set, including skill,
 * ready, die and direction states. It ignores requests to enter damage or stage-move states. While
 * the direction state is active in a guild raid game, state changes are held back until the raid
 * game stops reporting direction, and the direction animation's finished event is what notifies
 * the raid game. Damage dealt by team 1 is also recorded in game data, and auto skills fire on a
 * table-driven timer.
 */
using UnityEngine;

// Controller의 AI 상태를 관리하는 컨트롤러.
// 게임 도중 특정 보스에 따른 컨트롤 동작을 처리해주는 스크립트
public class LDDragonController : LDPlayerController
{
	public LDDragonController() { }

	// 컨트롤러가 사용하고 있는 상태를 등록해준다.
	public override void OnInitStates()
	{
		RegisterControlState<LDControlState_Idle>();
		RegisterControlState<LDControlState_Run>();
		RegisterControlState<LDControlState_Attack>();
		RegisterControlState<LDControlState_Ready>();
		RegisterControlState<LDControlState_Die>();
		RegisterControlState<LDControlState_Skill>();
		RegisterControlState<LDControlState_SkillCast>();
		RegisterControlState<LDControlState_UnControlable>();
		RegisterControlState<LDControlState_Direction>();
	}

    public override void SetControlState(string strStateName, bool bForceState)
    {
        // While the direction state plays and the guild raid game still reports direction in
        // progress, every state change is dropped, forced ones included; outside a guild raid game
        // the check falls through.
        if(kCurrentState is LDControlState_Direction == true)
        {
            APP_STATE_GAME app_state_game = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
            
            if(app_state_game != null)
            {
                GuildraidGame gb = app_state_game.GB as GuildraidGame; 

                if(gb != null)
                {
                    if(gb.GetDirectionStatus() == true)
                    {
                        return;
                    }
                }
            }
        }

        // These two states are never registered by this controller, so requests for them stop here
        // instead of reaching the base.
        if(strStateName == "LDControlState_Damage")
            return;
        if(strStateName == "LDControlState_StageMove")
            return;
        

        base.SetControlState(strStateName, bForceState);
    }

    public override bool UseSkill(int NewUseSkillSlotIndex)
    {
        return base.UseSkill(NewUseSkillSlotIndex);
    }

    // 피해를 입었을 경우
    public override float TakeDamage(DamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
    {
        float Damage = base.TakeDamage(DR, AttackerGroupIdex, AttackTeamNumber, SkillId, attacker);

        // Only hits from team 1 are recorded, after the base has worked out the final damage; the
        // cast truncates, so 12.7 is stored as 12.
        if(AttackTeamNumber == 1) 
        {
            Singleton<GameManager>.instance.GamedataManager.SetDragonDamage((long) Damage);
            Singleton<GameManager>.instance.GamedataManager.SetCharacterDamage(AttackerGroupIdex, SkillId, (long) Damage);
        }

        return Damage;
    }

    // 스킬을 사용하여 피해를 입었을 경우
    public override float TakeSkillDamage(DamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
    {
        float Damage = base.TakeSkillDamage(DR, AttackerGroupIdex, AttackTeamNumber, SkillId, attacker);
        
        // Skill damage is recorded the same way as plain hits, keyed by attacker group and skill
        // id.
        if(AttackTeamNumber == 1) 
        {
            Singleton<GameManager>.instance.GamedataManager.SetDragonDamage((long) Damage);
            Singleton<GameManager>.instance.GamedataManager.SetCharacterDamage(AttackerGroupIdex, SkillId, (long) Damage);
        }

        return Damage;
    }
    public override float TakeDotDamage(DamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long BuffID)
    {
        
        float Damage = base.TakeDotDamage(DR, AttackerGroupIdex, AttackTeamNumber, BuffID);
        
        // Damage over time is credited with the buff id in the place where other hits pass a skill
        // id.
        if(AttackTeamNumber == 1) 
        {
            Singleton<GameManager>.instance.GamedataManager.SetDragonDamage((long)Damage);
            Singleton<GameManager>.instance.GamedataManager.SetCharacterDamage(AttackerGroupIdex, BuffID, (long)Damage);
        }

        return Damage;
    }
	//애니메이션에서 넘어온 이벤트를 처리
    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);

        // Base handling runs first; the extra step only applies while the direction state is
        // current.
        if(kCurrentState is LDControlState_Direction == true)
        {
            // The end of the direction animation is the signal passed to the raid game that the
            // direction has finished.
            if(strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
            {
                APP_STATE_GAME app_state_game = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
                if(app_state_game != null)
                {
                    GuildraidGame gb = app_state_game.GB as GuildraidGame; 
                        
                    if(gb != null)
                    {
                        gb.OnDirectionWasFinished();
                    }
                }
            }
        }
    }

	public override bool CheckAutoSkill()
    {
        // Auto skills are only tried in idle, damage or run states; any other state returns false
        // without touching the timer.
        if(!(kCurrentState is LDControlState_Idle || kCurrentState is LDControlState_Damage || kCurrentState is LDControlState_Run))
            return false;

        if (bUseAutoSkill == true)
        {
            // The countdown only advances while auto skill is on, and on reaching zero it is reset
            // from the AUTO_SKILL_CHECK table value whether or not a skill is found.
            fRemainSkillActivityTime -= Time.deltaTime;

            if(fRemainSkillActivityTime <= 0.0f)
            {
                fRemainSkillActivityTime = TableManager.GetFixCByParameter("AUTO_SKILL_CHECK").Value;

                int SlotIndex = skillController.GetAutoUseSkill(null);
                
                // A slot index of -1 means no skill is available for auto use, so nothing fires
                // until the next timer expiry.
                if(SlotIndex != -1)
                {
                    UseSkill(SlotIndex);
                    return true;
                }
            }
        }

        return false;
    }
}
