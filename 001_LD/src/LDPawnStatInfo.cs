/*
 * Holds one combat unit's stats as public fields, most of them running totals that ApplyData
 * raises or lowers by a signed amount for each TypeConverter.TYPE. HP, MP, attack, defence, SPR
 * and SPC are kept in two parts: a base value (bBasic true) and an added correction (bBasic
 * false), which the Get* accessors sum. GetData reads the same stats back by type and clamps the
 * result to per-name limits from TableManager, and GetResistData maps a status type onto its
 * matching resist stat through GetData. CurrentCondition is a bit mask that ApplyCondition,
 * RemoveCondition and CheckCondition share. The constructor calls ClearData, so a new instance
 * starts from its zeroed state with Level 1.
 */
using UnityEngine;
/// <summary>
/// Unit 전투 스텟에 관련된 클래스
/// </summary>
public class LDPawnStatInfo : PawnStatInfo
{
    // 몬스터 정보
    public int Gid;
    public long ClassID;              // 몬스터 또는 PC의 마스터 정보
    public string Name;                 // 이름 
    public int GroupIdx = 0;            // 측 구분 
    /// <summary>
    /// A value of 0 is treated as "no summoner" by GetGroupIndex, which then falls back to
    /// GroupIdx.
    /// </summary>
    public int SummonerGroupIdx;        // 소환수일 경우, 소환한 캐릭터의 그룹 인덱스.
    public int Level = 0;
    public int PositionType = 0;
    public int Target_Priority = 0;

    // 이동속도
    public float AnimationSpeed = 1.0f;         // 애니메이션 재생 시간
    public float MoveSpeed = 3.5f;              // 이동 속도
    public float RecognitionRange = 30f;        // 인식 범위
    public float AttackRange = 3f;              // 공격 범위(3m)
    // 체력
    public float HP = 0;
    /// <summary>
    /// Base part only; ApplyData's HP case adds to this field when bBasic is true and to AddMaxHP
    /// otherwise, and GetMaxHP returns their sum.
    /// </summary>
    public float MaxHP = 0;                     // 최대 체력 - 기본 값. ..
    public float AddMaxHP = 0;                  // 추가 계산된 최대 체력
    public float MP = 0;
    public float MaxMP = 0;                     // 최대 마나
    public float AddMaxMP = 0;
    /// <summary>
    /// No method here reads or writes this field, and ClearData leaves it untouched.
    /// </summary>
    public float MinAttackRange;
    // 치료 스텟
    public float StatSPR;                       // 체력회복
    public float AddStatSPR;
    /// <summary>
    /// Accumulated by ApplyData's HP_REGEN_PER_TICK case and by nothing else here; ClearData does
    /// not reset these two fields, and GetData has no case for them, so GetData returns 0 (or the
    /// clamped 0) for them.
    /// </summary>
    public float DeltaRegenHP = 0;              // 즉시 회복
    public float DeltaRegenMP = 0;              // 즉시 회복
    // 마나 스텟
    public float StatSPC;                       // 마나회복
    public float AddStatSPC;
    /// <summary>
    /// Changes made through ApplyData to this field and to SkillManaCostReduceRate also fire
    /// ApplyUpdate with TYPE_SKILL, so listeners can recompute skill timings or costs.
    /// </summary>
    public float SkillCoolTimeReduceRate = 0;   // 스킬 쿨타임 감소; 
    public float SkillManaCostReduceRate = 0;   // 마나소모 감소; 
    // 공격력
    public float MinAttackDamage = 0;           // 최소 공격력
    /// <summary>
    /// Raised by ApplyData's MIN_DAMAGE_DOWN case, while MinAttackDamage is raised by
    /// MIN_DAMAGE_UP; GetData has no case for either, so it reports them as 0.
    /// </summary>
    public float MinAttackReduce = 0;           // 최소 공격력 하락치
    public float LastAttackTime = 0;           // 마지막 공격한 시간
    public float BasicAttackDamage;             // 일반 공격력(공격마다 랜덤적용됨.)
    public float AddAttackDamage;               // 보정 공격력(실구해야함)
    // 치명타
    public float CriticalDamage;                // 대미지
    public float CriticalRate;                  // 확률
    // 방어력
    public float HitRate;                       // 명중 확률(HR)
    /// <summary>
    /// Accumulated from the DEF_PEN type in ApplyData and read back through the same type in
    /// GetData.
    /// </summary>
    public float DeffenceReduceRate = 0;               // 방어력 감소 비율(HRD, RD)
    public float BasicDefence;                    // 일반 방어력
    public float AddDefence;                     // 보정 방어력    
    // 치명타 관련
    public float ReduceCriticalDamage;          // 치명타 데미지 감소(Percent)
    public float ReduceCriticalRate;            // 방어력에 의한 치명타 방어 확률(Percent)
    // 대미지
    public float DamageReduceRate = 0f;              // 받는 대미지 감소
    public float HitReduceRate;                 // 회피율

    // 회복률 수정
    public float ActiveHealRate = 1.0f;             // 전달되는 회복량 : 기본값 : 100% 회복력
    public float ReceiveHealRate = 1.0f;             // 받는 회복량 : 기본값 : 100% 회복력

    // 단위 : 1 == 100% 
    public float VampRate = 0;                  // 흡혈 정보 : 백분율 값. 20%는 0.2f임.
    public float HPPerHit = 0;
    public float MPPerHit = 0;

    public int AttributeIndex = 0;

    // 패널티 상승
    public float IgniteAddDamage = 0;           // 상태에 대한 추가 피해
    public float DiseaseAddDamage = 0;
    public float BleedAddDamage = 0;
    public float PoisonAddDamage = 0;
    public float DotAddDamage = 0;

    // 패널티 대미지
    public float IgniteGiveDamage = 0;          // 상태에 대한 상대방에 주는 추가 피해
    public float DiseaseGiveDamage = 0;
    public float BleedGiveDamage = 0;
    public float PoisonGiveDamage = 0;
    public float DotGiveDamage = 0;

    // 각종 상태 내성
    public float SilenceResist = 0;
    public float StunResist = 0;
    public float StoneResist = 0;
    public float ShockResist = 0;
    public float FreezeResist = 0;
    public float ConfusionResist = 0;
    public float IgniteResist = 0;
    public float DiseaseResist = 0;
    public float BleedResist = 0;
    public float PoisonResist = 0;
    public float BlindResist = 0;
    public float DebuffResist = 0;
    public float DotResist = 0;
    public float AllStenResist = 0;

    /// <summary>
    /// Bit mask of CONDITION_TYPE flags; ApplyCondition sets bits, RemoveCondition clears them and
    /// CheckCondition tests them.
    /// </summary>
    public int CurrentCondition = 0;

    /// <summary>
    /// Base delay between attacks; GetAttackCoolDown divides it by AttackSpeed. ClearData leaves
    /// both fields alone, so speed buffs added through ApplyData's ATKSPD case carry over a reset.
    /// </summary>
    public float AttackCoolDown = 1.5f;
    public float AttackSpeed = 1.0f;

    // 기본 크리티컬 대미지 : 임시
    public float DefaultCriticalDamage = 0.5f;
    public float DefaultCriticalRate = 0.01f;

    // 전투팀 구분( 1 = Player, 2 = CPU in COOP, 3 = Enemy )
    public int TeamNumber = 1;

    /// <summary>
    /// Each per-attribute array has ATTRIBUTE_MAX slots indexed by TypeConverter.ATTRIBUTE_TYPE;
    /// ApplyData and GetData map the numbered ME_n types onto FIRE, WATER, WIND, EARTH, ELECTRICITY
    /// and LIGHT_DARK in that order.
    /// </summary>
    public float[] AttributeAttackArray = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];
    public float[] AttributeDefenceArray = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];

    // 상성
    public float[] VersusAttributeAttackArray = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];
    public float[] VersusAttributeDefenceArray = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];
    public float[] VersusAttributeSPCArray = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];

    public float[] VersusAttributeCriticalRate = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];
    public float[] VersusAttributeCriticalDamage = new float[(int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX];
    /// <summary>
    /// Set to null by ClearData.
    /// </summary>
    public object CharInfo = null;

    /// <summary>
    /// Tag passed to ApplyUpdate; the only value here is TYPE_SKILL, sent when the skill cooldown
    /// or mana cost rate changes.
    /// </summary>
    public enum APPLY_TYPE
    {
        TYPE_SKILL = 0,
    }
    /// <summary>
    /// Optional callback; ApplyData checks it for null before each call, so leaving it unset just
    /// skips the notification. ClearData does not clear it.
    /// </summary>
    public System.Action<APPLY_TYPE> ApplyUpdate = null;


    /// <summary>
    /// Field initializers, including the attribute arrays, have already run before this body, so
    /// ClearData can safely index every array.
    /// </summary>
    public LDPawnStatInfo() 
    {
        ClearData();
    }
    
    // 소환한 주인이 있을 경우 그룹 인덱스를 넘겨줌.
    public int GetGroupIndex
    {
        get
        {
            // A nonzero summoner index wins, so a summoned unit takes its owner's group: with
            // SummonerGroupIdx 3 and GroupIdx 7 this returns 3, and with SummonerGroupIdx 0 it
            // returns 7.
            if (SummonerGroupIdx != 0)
            {
                return SummonerGroupIdx;
            }
            else
            {
                return GroupIdx;
            }
        }
    }

	/// <summary>
	/// Total maximum HP, base plus correction; for example, MaxHP 1000 with AddMaxHP 200 gives
	/// 1200. GetData(HP) returns this total, not current HP.
	/// </summary>
	public float GetMaxHP() 
	{
		return MaxHP + AddMaxHP;
	}
	/// <summary>
	/// Base part only, excluding anything added with bBasic false.
	/// </summary>
	public float GetBasicMaxHP() 
	{
		return MaxHP;
	}

	/// <summary>
	/// Same base-plus-correction split as GetMaxHP, applied to mana.
	/// </summary>
	public float GetMaxMP() 
	{
		return MaxMP + AddMaxMP;
	}
	public float GetBasicMaxMP() 
	{
		return MaxMP;
	}

	/// <summary>
	/// Total HP regeneration stat; GetData(SPR) returns this sum.
	/// </summary>
	public float GetStatSPR() 
	{
		return StatSPR + AddStatSPR;
	}
	public float GetBasicStatSPR() 
	{
		return StatSPR;
	}

	/// <summary>
	/// Total MP regeneration stat; GetData(SPC) returns this sum.
	/// </summary>
	public float GetStatSPC() 
	{
		return StatSPC + AddStatSPC;
	}
	public float GetBasicStatSPC() 
	{
		return StatSPC;
	}

     public float GetAttackCoolDown()
     {
         // Higher AttackSpeed shortens the delay: 1.5 with speed 1.0 gives 1.5, and with speed 1.5
         // gives 1.0. With AttackSpeed 0, float division gives positive infinity.
         return AttackCoolDown * ( 1 / AttackSpeed); 
     }

	/// <summary>
	/// Base attack only; GetData(ATK) also returns this base value, not the total from
	/// GetAttackDamage.
	/// </summary>
	public float GetBasicAttackDamage() 
	{
		return BasicAttackDamage;
	}
    /// <summary>
    /// Base plus correction; for example, 100 base with 25 added gives 125.
    /// </summary>
    public float GetAttackDamage()
    {
        return BasicAttackDamage + AddAttackDamage;
    }
    /// <summary>
    /// Base defence only, which is also what GetData(DEF) returns.
    /// </summary>
    public float GetBasicDefence() 
    {
        return BasicDefence;
    }
    /// <summary>
    /// Base plus correction, following the same split as attack.
    /// </summary>
    public float GetDefence()
    {
        return BasicDefence + AddDefence;
    }

    // 0으로 모든 퍼센테이지, 진행형 데이터를 초기화 시켜준다.
    public void ClearData()
    {
        // Resets both parts of each split stat so later ApplyData calls accumulate from zero. This
        // method does not touch MP, AttackSpeed, AttackCoolDown, movement and range fields,
        // identity fields, group and team indices, Target_Priority, DeltaRegenHP/MP or
        // ApplyUpdate.
        HP = 0;
        MaxHP = 0;                     // 최대 체력
        AddMaxHP = 0;
        MaxMP = 0;
        AddMaxMP = 0;
        // Level is reset to 1, not to the field's initial 0, so a constructed instance reports
        // level 1.
        Level = 1;
        BasicAttackDamage = 0;
        AddAttackDamage = 0;
        BasicDefence = 0;
        AddDefence = 0;

        StatSPC = 0;
        AddStatSPC = 0;
        StatSPR = 0;
        AddStatSPR = 0;
        // Critical defaults go back to 0.5 and 0.01 rather than 0.
        DefaultCriticalDamage = 0.5f;
        DefaultCriticalRate = 0.01f;

        CriticalDamage = 0;
        CriticalRate = 0;
        ReduceCriticalDamage = 0;
        ReduceCriticalRate = 0;
        DamageReduceRate = 0;

        // Heal multipliers return to 1.0 (100%), because 0 would cancel all healing given or
        // received.
        ActiveHealRate = 1.0f;             // 전달되는 회복량 : 기본값 : 100% 회복력
        ReceiveHealRate = 1.0f;             // 받는 회복량 : 기본값 : 100% 회복력

        VampRate = 0;
        HPPerHit = 0;
        MPPerHit = 0;

        AttributeIndex = 0;

        IgniteAddDamage = 0;
        DiseaseAddDamage = 0;
        BleedAddDamage = 0;
        PoisonAddDamage = 0;
        DotAddDamage = 0;

        IgniteGiveDamage = 0;
        DiseaseGiveDamage = 0;
        BleedGiveDamage = 0;
        PoisonGiveDamage = 0;
        DotGiveDamage = 0;

        SilenceResist = 0;
        StunResist = 0;
        StoneResist = 0;
        ShockResist = 0;
        FreezeResist = 0;
        ConfusionResist = 0;
        IgniteResist = 0;
        DiseaseResist = 0;
        BleedResist = 0;
        PoisonResist = 0;
        BlindResist = 0;
        DebuffResist = 0;
        DotResist = 0;
        AllStenResist = 0;

        CurrentCondition = 0;
        HitRate = 0;
        HitReduceRate = 0;
        DeffenceReduceRate = 0;

        SkillCoolTimeReduceRate = 0;
        SkillManaCostReduceRate = 0;

        MinAttackDamage = 0f;
        MinAttackReduce = 0;

		// Zeroes every slot up to ATTRIBUTE_MAX in all five per-attribute arrays, including any
		// slot the ME_n and YOU_n cases do not address.
		for (int i = 0; i < (int)TypeConverter.ATTRIBUTE_TYPE.ATTRIBUTE_MAX; ++i)
        {
            AttributeAttackArray[i] = 0;
            AttributeDefenceArray[i] = 0;

            VersusAttributeAttackArray[i] = 0;
            VersusAttributeDefenceArray[i] = 0;
            VersusAttributeSPCArray[i] = 0;
            VersusAttributeCriticalRate[i] = 0;
            VersusAttributeCriticalDamage[i] = 0;
        }

        CharInfo = null;
    }
    // 제한사항 적용 체크
    public bool CheckCondition(CONDITION_TYPE CheckType)
    {
        // True only when every bit of CheckType is set: with CurrentCondition 0b0110, a type of
        // 0b0100 gives true and 0b1100 gives false. A CheckType of 0 always gives true.
        if ((CurrentCondition & (int)CheckType) == (int)CheckType)
            return true;

        return false;
    }
    // 상태 제한 업데이트
    public void ApplyCondition(TypeConverter.TYPE NewType)
    {
        // Flags are a plain OR, so applying the same type twice leaves the same bit set. Types
        // without a case, such as STUN, leave the mask unchanged.
        switch (NewType)
        {
            case TypeConverter.TYPE.BLIND:
                CurrentCondition |= (int)CONDITION_TYPE.CONDITION_BLIND;
                break;
            case TypeConverter.TYPE.CONFUSION:
                CurrentCondition |= (int)CONDITION_TYPE.CONDITION_CONFUSION;
                break;
            case TypeConverter.TYPE.SILENCE:
                CurrentCondition |= (int)CONDITION_TYPE.CONDITION_SILENCE;
                break;
            case TypeConverter.TYPE.IMMORTAL:
                CurrentCondition |= (int)CONDITION_TYPE.CONDITION_IMMORTAL;
                break;
            case TypeConverter.TYPE.DAMAGE_IMMUNE:
                CurrentCondition |= (int)CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE;
                break;
            case TypeConverter.TYPE.TO_ATTRIBUTE_WEAKEN:
                CurrentCondition |= (int)CONDITION_TYPE.CONDITION_ATTRIBUTE_WEAKEN;
                break;
        }
    }
    // 상태제한 복구
    public void RemoveCondition(TypeConverter.TYPE NewType)
    {
        // Removal clears the bit outright with no count of how many times it was applied, so one
        // RemoveCondition undoes any number of earlier ApplyCondition calls for that type.
        switch (NewType)
        {
            case TypeConverter.TYPE.BLIND:
                // AND with the complement clears only this flag and keeps every other bit: 0b0110
                // with the 0b0100 flag removed becomes 0b0010.
                CurrentCondition &= ~(int)CONDITION_TYPE.CONDITION_BLIND;
                break;
            case TypeConverter.TYPE.CONFUSION:
                CurrentCondition &= ~(int)CONDITION_TYPE.CONDITION_CONFUSION;
                break;
            case TypeConverter.TYPE.SILENCE:
                CurrentCondition &= ~(int)CONDITION_TYPE.CONDITION_SILENCE;
                break;
            case TypeConverter.TYPE.IMMORTAL:
                CurrentCondition &= ~(int)CONDITION_TYPE.CONDITION_IMMORTAL;
                break;
            case TypeConverter.TYPE.DAMAGE_IMMUNE:
                CurrentCondition &= ~(int)CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE;
                break;
            case TypeConverter.TYPE.TO_ATTRIBUTE_WEAKEN:
                CurrentCondition &= ~(int)CONDITION_TYPE.CONDITION_ATTRIBUTE_WEAKEN;
                break;
        }
    }

    /// <summary>
    /// 스탯값을 넣어주는 부분.
    /// bBasic = 보정치 적용여부.
    /// 기본 값에 대한 보정치를 보정치에 따로 저장을 해둔다.
    /// </summary>
    /// <param name="NewType"></param>
    /// <param name="Value"></param>
    /// <param name="bBasic"></param>
    public void ApplyData(TypeConverter.TYPE NewType, float Value, bool bBasic = false )
    {
        // Every case adds Value to a stat, so passing the negated amount reverses an earlier call
        // for all stats except current HP, whose floor below is not exactly reversible. Types
        // without a case are ignored.
        switch (NewType)
        {
		// bBasic picks which part of the split stat grows, so later code can tell base values
		// (GetBasicAttackDamage) from bonuses (GetAttackDamage minus base).
		case TypeConverter.TYPE.ATK: // 공격력
            if (bBasic == true)
            {
                BasicAttackDamage += Value;
            }
            else
            {
                 AddAttackDamage += Value;
            }
            break;
        case TypeConverter.TYPE.SPC: // 마나 자연 회복량
            if (bBasic == true)
            {
                StatSPC += Value;
            }
            else
            {
                AddStatSPC += Value;
            }
            break;
        case TypeConverter.TYPE.SPR:
            if (bBasic == true)
            {
                StatSPR += Value;
            }
            else
            {
                AddStatSPR += Value;
            }
            break;
        // Stats without a base/correction split ignore bBasic and always add to the single field.
        case TypeConverter.TYPE.ACC: // 명중률
            HitRate += Value;
            break;
        // AttackSpeed feeds GetAttackCoolDown as a divisor, so lowering it toward 0 stretches the
        // cooldown without bound.
        case TypeConverter.TYPE.ATKSPD: // 공격속도
            AttackSpeed += Value;
            break;
        case TypeConverter.TYPE.CRI_RAT: // 치명타 비율
            CriticalRate += Value;
            break;
        case TypeConverter.TYPE.CRIDM_RAT: // 치명타 대미지
            CriticalDamage += Value;
            break;
        case TypeConverter.TYPE.DEF: // 방어력
            if (bBasic == true)
            {
                BasicDefence += Value;
            }
            else
            {
                AddDefence += Value;
            }
            break;
        case TypeConverter.TYPE.AVD:    // = 회피율
            HitReduceRate += Value;
            break;
        case TypeConverter.TYPE.CRI_AVOID:
            ReduceCriticalRate += Value;
            break;
        case TypeConverter.TYPE.CRI_DEF:
            ReduceCriticalDamage += Value;
            break;
        // Raising maximum HP also raises current HP by the same amount, so a unit keeps its
        // missing HP. No upper bound against GetMaxHP is applied here.
        case TypeConverter.TYPE.HP:
            if (bBasic == true)
            {
                MaxHP += Value;
            }
            else
            {
                AddMaxHP += Value;
            }

            // Gains are always added to current HP, even when HP is 0.
            if (Value > 0)
            {
                HP += Value;
            }
            else
            {
                // Losses are applied only while the unit has HP left; at HP 0 the maximum still
                // shrinks but current HP stays 0.
                if( HP > 0 )
                {
                    HP += Value;
                    // A loss that would go negative floors at 1: HP 30 minus 100 becomes -70 and
                    // is set to 1. A result of exactly 0 (HP 50 minus 50) stays 0, because only
                    // values below 0 are raised.
                    if ( HP < 0 )
                    {
                        HP = 1;
                    }
                }
            }
            break;
        // MP follows the same base/correction split as HP.
        case TypeConverter.TYPE.MP:
            if (bBasic == true)
            {
                MaxMP += Value;
            }
            else
            {
                AddMaxMP += Value;
            }
            // Current MP moves by Value in both directions with no floor or ceiling, unlike the HP
            // case.
            MP += Value;
            break;
        case TypeConverter.TYPE.DR:
            DamageReduceRate += Value;   // = 추가 대미지 감소율
            break;
        // Heal rates start at 1.0 (100%), so a Value of 0.2 makes 1.2, meaning 120%.
        case TypeConverter.TYPE.COMING_HEAL:    // 받는 회복량
            ReceiveHealRate += Value;
            break;
        case TypeConverter.TYPE.GOING_HEAL: // 주는 회복량
            ActiveHealRate += Value;
            break;
        // Added as a fraction: 0.2 is 20% per the field's unit.
        case TypeConverter.TYPE.VAMP:   // 필드 정책에 따라, 흡혈에 의해 회복될 수 있는 체력 총량...
            VampRate += Value;
            break;
        // Each *_IMMUNE type raises a resist total; GetResistData later reads these totals by
        // their status type.
        case TypeConverter.TYPE.SILENCE_IMMUNE: // 침묵
            SilenceResist += Value;
            break;
        case TypeConverter.TYPE.STUN_IMMUNE: // 기절
            StunResist += Value;
            break;
        case TypeConverter.TYPE.STONE_IMMUNE: // 석화
            StoneResist += Value;
            break;
        case TypeConverter.TYPE.SHOCK_IMMUNE: // 감전
            ShockResist += Value;
            break;
        case TypeConverter.TYPE.FREEZE_IMMUNE: // 빙결
            FreezeResist += Value;
            break;
        case TypeConverter.TYPE.IGNITE_IMMUNE: // 발화
            IgniteResist += Value;
            break;
        case TypeConverter.TYPE.DISEASE_IMMUNE: // 괴저
            DiseaseResist += Value;
            break;
        case TypeConverter.TYPE.BLEED_IMMUNE: // 출혈
            BleedResist += Value;
            break;
        case TypeConverter.TYPE.POISON_IMMUNE: // 중독
            PoisonResist += Value;
            break;
        case TypeConverter.TYPE.CONFUSION_IMMUNE: // 혼란
            ConfusionResist += Value;
            break;
        case TypeConverter.TYPE.BLIND_IMMUNE: // 실명
            BlindResist += Value;
            break;
        case TypeConverter.TYPE.DEBUFF_IMMUNE: // 디버프 인경우.
            DebuffResist += Value;
            break;
        case TypeConverter.TYPE.DOT_IMMUNE: // 시간에 따른 대미지 
            DotResist += Value;
            break;
        case TypeConverter.TYPE.ALLSTUN_IMMUNE: // 전체 무력화에 대한 내성
            AllStenResist += Value;
            break;
        // The digit in ME_n picks the attribute slot; ME_1 is FIRE and ME_6 is LIGHT_DARK, and the
        // same numbering is used by the DEF, YOU and SPC families.
        case TypeConverter.TYPE.ME_1_ATK: // 자신의 각 속성의 공격력 정보
            AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.ME_2_ATK:
            AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.ME_3_ATK:
            AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.ME_4_ATK:
            AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.ME_5_ATK:
            AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.ME_6_ATK:
            AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;
        case TypeConverter.TYPE.ME_1_DEF: // 자신의 각 속성의 방어력 정보.
            AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.ME_2_DEF:
            AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.ME_3_DEF:
            AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.ME_4_DEF:
            AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.ME_5_DEF:
            AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.ME_6_DEF:
            AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;
        // YOU_n types fill the Versus arrays rather than the unit's own attribute arrays.
        case TypeConverter.TYPE.YOU_1_ATK:
            VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.YOU_2_ATK:
            VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.YOU_3_ATK:
            VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.YOU_4_ATK:
            VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.YOU_5_ATK:
            VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.YOU_6_ATK:
            VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;
        case TypeConverter.TYPE.YOU_1_DEF:
            VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.YOU_2_DEF:
            VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.YOU_3_DEF:
            VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.YOU_4_DEF:
            VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.YOU_5_DEF:
            VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.YOU_6_DEF:
            VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;

        // 속성 정보
        case TypeConverter.TYPE.COOLTIME_RATE:
            SkillCoolTimeReduceRate += Value;
            // No call is made when ApplyUpdate is unset.
            if ( ApplyUpdate != null )
            {
                ApplyUpdate(APPLY_TYPE.TYPE_SKILL);
            }
            break;
        case TypeConverter.TYPE.MANACOST_RATE:
            SkillManaCostReduceRate += Value;
            if (ApplyUpdate != null)
            {
                ApplyUpdate(APPLY_TYPE.TYPE_SKILL);
            }
            break;
        // GetData has no case for this type or for MIN_DAMAGE_DOWN, so only direct field reads see
        // these values.
        case TypeConverter.TYPE.MIN_DAMAGE_UP:
            MinAttackDamage += Value;
            break;
        case TypeConverter.TYPE.MIN_DAMAGE_DOWN:
            MinAttackReduce += Value;
            break;
        // Per-hit recovery amounts; GetData has cases for both, so they are also clamped by the
        // table limits.
        case TypeConverter.TYPE.HP_PER_HIT:
            HPPerHit += Value;
            break;
        case TypeConverter.TYPE.MP_PER_HIT:
            MPPerHit += Value;
            break;
        // DEF_PEN accumulates into DeffenceReduceRate, which ClearData resets to 0.
        case TypeConverter.TYPE.DEF_PEN:
            DeffenceReduceRate += Value;
            break;
        // YOU_n_SPC entries map onto VersusAttributeSPCArray with the same attribute numbering as
        // the other families.
        case TypeConverter.TYPE.YOU_1_SPC:
            VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.YOU_2_SPC:
            VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.YOU_3_SPC:
            VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.YOU_4_SPC:
            VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.YOU_5_SPC:
            VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.YOU_6_SPC:
            VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;
        // These two accumulate into fields that ClearData does not reset.
        case TypeConverter.TYPE.HP_REGEN_PER_TICK:
            DeltaRegenHP += Value;
            break;
        case TypeConverter.TYPE.MP_REGEN_PER_TICK:
            DeltaRegenMP += Value;
            break;
        // Per-attribute critical rate and damage use two separate arrays; GetData reads both back.
        case TypeConverter.TYPE.YOU_1_CRI_RAT:
            VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.YOU_2_CRI_RAT:
            VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.YOU_3_CRI_RAT:
            VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.YOU_4_CRI_RAT:
            VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.YOU_5_CRI_RAT:
            VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.YOU_6_CRI_RAT:
            VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;
        case TypeConverter.TYPE.YOU_1_CRIDM_RAT:
            VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE] += Value;
            break;
        case TypeConverter.TYPE.YOU_2_CRIDM_RAT:
            VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.WATER] += Value;
            break;
        case TypeConverter.TYPE.YOU_3_CRIDM_RAT:
            VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.WIND] += Value;
            break;
        case TypeConverter.TYPE.YOU_4_CRIDM_RAT:
            VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH] += Value;
            break;
        case TypeConverter.TYPE.YOU_5_CRIDM_RAT:
            VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY] += Value;
            break;
        case TypeConverter.TYPE.YOU_6_CRIDM_RAT:
            VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK] += Value;
            break;
        // TAKE_* types raise the extra damage this unit takes from a status, and GIVE_* types
        // raise the extra damage it deals.
        case TypeConverter.TYPE.TAKE_IGNITE:
            IgniteAddDamage += Value;
            break;
        case TypeConverter.TYPE.TAKE_DISEASE:
            DiseaseAddDamage += Value;
            break;
        case TypeConverter.TYPE.TAKE_BLEED:
            BleedAddDamage += Value;
            break;
        case TypeConverter.TYPE.TAKE_POISON:
            PoisonAddDamage += Value;
            break;
        case TypeConverter.TYPE.TAKE_DOT:
            DotAddDamage += Value;
            break;
        // Counterparts of the TAKE_* cases, stored in the *GiveDamage fields.
        case TypeConverter.TYPE.GIVE_IGNITE:
            IgniteGiveDamage += Value;
            break;
        case TypeConverter.TYPE.GIVE_DISEASE:
            DiseaseGiveDamage += Value;
            break;
        case TypeConverter.TYPE.GIVE_BLEED:
            BleedGiveDamage += Value;
            break;
        case TypeConverter.TYPE.GIVE_POISON:
            PoisonGiveDamage += Value;
            break;
        case TypeConverter.TYPE.GIVE_DOT:
            DotGiveDamage += Value;
            break;
        case TypeConverter.TYPE.TARGET_ORDER: // 어그로 관련 정보.
            // The cast truncates toward zero, so 2.7 adds 2 and -1.5 subtracts 1. ClearData does
            // not reset Target_Priority, and GetData has no case for it.
            Target_Priority += (int)Value;
            break;
        }
    }
    
    /// <summary>
    /// 스탯 데이터를 받아오는 
    /// </summary>
    /// <param name="NewType"></param>
    /// <returns></returns>
    public float GetData(TypeConverter.TYPE NewType)
    {
        // Types with no case below leave this at 0, and the table clamp may still raise that 0 to
        // the limit's minimum.
        float ReturnValue = 0;

        // Most types return the raw accumulated field, but HP, MP, SPR and SPC return
        // base-plus-correction sums, while ATK and DEF return only their base part.
        switch (NewType)
        {
            case TypeConverter.TYPE.ATK: // 공격력
                ReturnValue = BasicAttackDamage;
                break;
            case TypeConverter.TYPE.ACC: // 명중률
                ReturnValue = HitRate;
                break;
            case TypeConverter.TYPE.ATKSPD: // 공격속도
                ReturnValue = AttackSpeed;
                break;
            case TypeConverter.TYPE.CRI_RAT: // 치명타 비율
                ReturnValue = CriticalRate;
                break;
            case TypeConverter.TYPE.CRIDM_RAT: // 치명타 대미지
                ReturnValue = CriticalDamage;
                break;
            case TypeConverter.TYPE.DEF: // 방어력
                ReturnValue = BasicDefence;
                break;
            case TypeConverter.TYPE.AVD:    // = 회피율
                ReturnValue = HitReduceRate;
                break;
            case TypeConverter.TYPE.CRI_AVOID:
                ReturnValue = ReduceCriticalRate;
                break;
            case TypeConverter.TYPE.CRI_DEF:
                ReturnValue = ReduceCriticalDamage;
                break;
            // Returns the total maximum HP, not the unit's current HP.
            case TypeConverter.TYPE.HP:
                ReturnValue = GetMaxHP();
                break;
            case TypeConverter.TYPE.MP:
                ReturnValue = GetMaxMP();
                break;
            case TypeConverter.TYPE.DR:
                ReturnValue = DamageReduceRate;   // = 추가 대미지 감소율
                break;
            case TypeConverter.TYPE.VAMP:   // 필드 정책에 따라, 흡혈에 의해 회복될 수 있는 체력 총량...
                ReturnValue = VampRate;
                break;
            case TypeConverter.TYPE.SILENCE_IMMUNE: // 침묵
                ReturnValue = SilenceResist;
                break;
            case TypeConverter.TYPE.STUN_IMMUNE: // 기절
                ReturnValue = StunResist;
                break;
            case TypeConverter.TYPE.STONE_IMMUNE: // 석화
                ReturnValue = StoneResist;
                break;
            case TypeConverter.TYPE.SHOCK_IMMUNE: // 감전
                ReturnValue = ShockResist;
                break;
            case TypeConverter.TYPE.FREEZE_IMMUNE: // 빙결
                ReturnValue = FreezeResist;
                break;
            case TypeConverter.TYPE.IGNITE_IMMUNE: // 발화
                ReturnValue = IgniteResist;
                break;
            case TypeConverter.TYPE.DISEASE_IMMUNE: // 괴저
                ReturnValue = DiseaseResist;
                break;
            case TypeConverter.TYPE.BLEED_IMMUNE: // 출혈
                ReturnValue = BleedResist;
                break;
            case TypeConverter.TYPE.POISON_IMMUNE: // 중독
                ReturnValue = PoisonResist;
                break;
            case TypeConverter.TYPE.CONFUSION_IMMUNE: // 혼란
                ReturnValue = ConfusionResist;
                break;
            case TypeConverter.TYPE.BLIND_IMMUNE: // 실명
                ReturnValue = BlindResist;
                break;
            case TypeConverter.TYPE.DEBUFF_IMMUNE: // 디버프 인경우.
                ReturnValue = DebuffResist;
                break;
            case TypeConverter.TYPE.DOT_IMMUNE: // 시간에 따른 대미지 
                ReturnValue = DotResist;
                break;
            case TypeConverter.TYPE.ALLSTUN_IMMUNE: // 전체 무력화에 대한 내성
                ReturnValue = AllStenResist;
                break;
            case TypeConverter.TYPE.ME_1_ATK: // 자신의 각 속성의 공격력 정보
                ReturnValue = AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.ME_2_ATK:
                ReturnValue = AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.ME_3_ATK:
                ReturnValue = AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.ME_4_ATK:
                ReturnValue = AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.ME_5_ATK:
                ReturnValue = AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.ME_6_ATK:
                ReturnValue = AttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;
            case TypeConverter.TYPE.ME_1_DEF: // 자신의 각 속성의 방어력 정보.
                ReturnValue = AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.ME_2_DEF:
                ReturnValue = AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.ME_3_DEF:
                ReturnValue = AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.ME_4_DEF:
                ReturnValue = AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.ME_5_DEF:
                ReturnValue = AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.ME_6_DEF:
                ReturnValue = AttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;
            case TypeConverter.TYPE.YOU_1_ATK:
                ReturnValue = VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.YOU_2_ATK:
                ReturnValue = VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.YOU_3_ATK:
                ReturnValue = VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.YOU_4_ATK:
                ReturnValue = VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.YOU_5_ATK:
                ReturnValue = VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.YOU_6_ATK:
                ReturnValue = VersusAttributeAttackArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;
            case TypeConverter.TYPE.YOU_1_DEF:
                ReturnValue = VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.YOU_2_DEF:
                ReturnValue = VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.YOU_3_DEF:
                ReturnValue = VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.YOU_4_DEF:
                ReturnValue = VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.YOU_5_DEF:
                ReturnValue = VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.YOU_6_DEF:
                ReturnValue = VersusAttributeDefenceArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;

            // 속성 정보
            case TypeConverter.TYPE.COOLTIME_RATE:
                ReturnValue = SkillCoolTimeReduceRate;
                break;
            case TypeConverter.TYPE.MANACOST_RATE:
                ReturnValue = SkillManaCostReduceRate;
                break;
            case TypeConverter.TYPE.HP_PER_HIT:
                ReturnValue = HPPerHit;
                break;
            case TypeConverter.TYPE.MP_PER_HIT:
                ReturnValue = MPPerHit;
                break;
            case TypeConverter.TYPE.DEF_PEN:
                ReturnValue = DeffenceReduceRate;
                break;
            case TypeConverter.TYPE.YOU_1_SPC:
                ReturnValue = VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.YOU_2_SPC:
                ReturnValue = VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.YOU_3_SPC:
                ReturnValue = VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.YOU_4_SPC:
                ReturnValue = VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.YOU_5_SPC:
                ReturnValue = VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.YOU_6_SPC:
                ReturnValue = VersusAttributeSPCArray[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;
            case TypeConverter.TYPE.YOU_1_CRI_RAT:
                ReturnValue = VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.YOU_2_CRI_RAT:
                ReturnValue = VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.YOU_3_CRI_RAT:
                ReturnValue = VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.YOU_4_CRI_RAT:
                ReturnValue = VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.YOU_5_CRI_RAT:
                ReturnValue = VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.YOU_6_CRI_RAT:
                ReturnValue = VersusAttributeCriticalRate[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;
            case TypeConverter.TYPE.YOU_1_CRIDM_RAT:
                ReturnValue = VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.FIRE];
                break;
            case TypeConverter.TYPE.YOU_2_CRIDM_RAT:
                ReturnValue = VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.WATER];
                break;
            case TypeConverter.TYPE.YOU_3_CRIDM_RAT:
                ReturnValue = VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.WIND];
                break;
            case TypeConverter.TYPE.YOU_4_CRIDM_RAT:
                ReturnValue = VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.EARTH];
                break;
            case TypeConverter.TYPE.YOU_5_CRIDM_RAT:
                ReturnValue = VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.ELECTRICITY];
                break;
            case TypeConverter.TYPE.YOU_6_CRIDM_RAT:
                ReturnValue = VersusAttributeCriticalDamage[(int)TypeConverter.ATTRIBUTE_TYPE.LIGHT_DARK];
                break;
            // These two return the summed stat from GetStatSPR and GetStatSPC, unlike ATK and DEF.
            case TypeConverter.TYPE.SPR:
                ReturnValue = GetStatSPR();
                break;
            case TypeConverter.TYPE.SPC:
                ReturnValue = GetStatSPC();
                break;
            case TypeConverter.TYPE.TAKE_IGNITE:
                ReturnValue = IgniteAddDamage;
                break;
            case TypeConverter.TYPE.TAKE_DISEASE:
                ReturnValue = DiseaseAddDamage;
                break;
            case TypeConverter.TYPE.TAKE_POISON:
                ReturnValue = PoisonAddDamage;
                break;
            case TypeConverter.TYPE.TAKE_BLEED:
                ReturnValue = BleedAddDamage;
                break;
            case TypeConverter.TYPE.TAKE_DOT:
                ReturnValue = DotAddDamage;
                break;
            case TypeConverter.TYPE.GIVE_IGNITE:
                ReturnValue = IgniteGiveDamage;
                break;
            case TypeConverter.TYPE.GIVE_DISEASE:
                ReturnValue = DiseaseGiveDamage;
                break;
            case TypeConverter.TYPE.GIVE_POISON:
                ReturnValue = PoisonGiveDamage;
                break;
            case TypeConverter.TYPE.GIVE_BLEED:
                ReturnValue = BleedGiveDamage;
                break;
            case TypeConverter.TYPE.GIVE_DOT:
                ReturnValue = DotGiveDamage;
                break;
            case TypeConverter.TYPE.COMING_HEAL:    // 받는 회복량
                ReturnValue = ReceiveHealRate;
                break;
            case TypeConverter.TYPE.GOING_HEAL: // 주는 회복량
                ReturnValue = ActiveHealRate;
                break;
            // Unhandled types fall through with ReturnValue still 0.
            default:
                break;
        }
        // The limit row is looked up by the enum member's name string, so renaming a TYPE member
        // changes which row, if any, is found. The lookup runs on every call.
        RowDataContainer.ParameterLimit.DataSegment cmp_parameter = TableManager.GetParameterLimitByParameterName(NewType.ToString());
        // When no limit row is found, the raw value is returned without clamping.
        if (cmp_parameter != null)
        {
            // Clamp keeps the value inside the table's range: with Parameter_Min 0 and
            // Parameter_Max 1, a stored 1.3 returns 1 and a stored -0.2 returns 0. The stored
            // field itself is not changed.
            ReturnValue = Mathf.Clamp(ReturnValue, cmp_parameter.Parameter_Min, cmp_parameter.Parameter_Max);
        }
        return ReturnValue;
    }

    /// <summary>
    /// Translates a status type such as STUN into its resist type STUN_IMMUNE and reads it through
    /// GetData, so the result is clamped by that resist's table limit.
    /// </summary>
    public float GetResistData(TypeConverter.TYPE NewType)
    {
        // Only the eleven status types listed here are mapped; DOT, DEBUFF and ALLSTUN resists are
        // reachable only through GetData with their own *_IMMUNE types.
        switch (NewType)
        {
            case TypeConverter.TYPE.SILENCE:    // 침묵
                return GetData(TypeConverter.TYPE.SILENCE_IMMUNE);
            case TypeConverter.TYPE.STUN: // 기절
                return GetData(TypeConverter.TYPE.STUN_IMMUNE);
            case TypeConverter.TYPE.STONE: // 석화
                return GetData(TypeConverter.TYPE.STONE_IMMUNE);
            case TypeConverter.TYPE.SHOCK: // 감전
                return GetData(TypeConverter.TYPE.SHOCK_IMMUNE);
            case TypeConverter.TYPE.FREEZE: // 빙결
                return GetData(TypeConverter.TYPE.FREEZE_IMMUNE);
            case TypeConverter.TYPE.IGNITE: // 발화
                return GetData(TypeConverter.TYPE.IGNITE_IMMUNE);
            case TypeConverter.TYPE.DISEASE: // 괴저
                return GetData(TypeConverter.TYPE.DISEASE_IMMUNE);
            case TypeConverter.TYPE.BLEED: // 출혈
                return GetData(TypeConverter.TYPE.BLEED_IMMUNE);
            case TypeConverter.TYPE.POISON: // 중독
                return GetData(TypeConverter.TYPE.POISON_IMMUNE);
            case TypeConverter.TYPE.CONFUSION: // 혼란
                return GetData(TypeConverter.TYPE.CONFUSION_IMMUNE);
            case TypeConverter.TYPE.BLIND: // 실명
                return GetData(TypeConverter.TYPE.BLIND_IMMUNE);
        }

        // Any other type, including the *_IMMUNE types themselves, returns 0 here with no table
        // clamp.
        return 0f;
    }
}
