/*
 * Holds one skill's table-driven settings at a given level. They are gathered from the Skills row,
 * the apply row named by its ApplyID, the target row named by the apply row, and two type-level
 * rows around the level. SetSkillData fills the basic fields first, because both later steps read
 * ApplyID and the level step also reads Level. The level step blends the two type-level rows by
 * where the level falls between them. It then reads the use row named by the blended row, which
 * supplies cost and cooldowns. List fields are appended to, so each instance is filled once, from
 * its constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDSkillProperty : SkillProperty
{
    public enum ActionType
    {
        Type_Active         = 0,
        Type_Passive        = 1,
        Type_NormAttack     = 2,
    }

    /// <summary>
    /// Skills_Apply.Type values: an active skill, or the normal attack that supports the others.
    /// </summary>
    public enum Type
    {
        SKILL_TYPE_ACTIVE   = 1,
        SKILL_TYPE_SUPPORT  = 2,
    }

    /// <summary>
    /// Active is both the Skills_Apply.Type and the Char_Skill.SkillType of an active skill.
    /// </summary>
    public enum EnumSkillType
    {
        Active              = 1,
    }

    public long SkillID = 0;
    public int Level;
    public long ApplyID = 0;
    public int SkillType = 0;
    public int Attribute = 0;
    public string SkillName;
    public string Description;
    public string Combo_Description;
    public string SkillIcon;
    public int Resistable = 0;

    // AutoSkillPriority
    // 우선 모든 스킬을 0으로 설정되어 있으며, 필요할 경우 스킬에 사용 우선순위를 설정함
    // AI의 전투 상태에서 사용 조건이 맞을 경우에 이 우선순위에 따라 스킬을 함
    // 0일 경우 자동으로 스킬을 사용하지 않도록 함
    public int AutoSkillPriority = 0;

    public long InstanceEffectID = 0;
    public int SkillInstanceEffectValue = 0;
    public int SkillDamageCount;
    public int Cooltime_Limit = 0;
    /// <summary>
    /// Filled from the use row. LDSkillEntity treats 0 as an MP cost and 1 as an HP cost.
    /// </summary>
    public int CostType = 0;
    //---------------------------------------------------------------
    // Skill action behaviors
    //---------------------------------------------------------------
    public float ManaCost = 0.0f;
    public float PreCoolTime = 0.0f;
    public float CoolTime = 0.0f;
    public float GlobalCoolTime = 0.0f;
    public int UseMain = 0;
    public float UseRatio = 0.0f;
    public List<string> TargetValueList = new List<string>();

    //---------------------------------------------------------------
    // Skill target
    //---------------------------------------------------------------
    public string TargetClassName;
    public int TargetCount = 0;
    public string TargetDescription;

    //---------------------------------------------------------------
    // Skill animations
    //---------------------------------------------------------------
    public string SkillEffect;
    public string SkillTargetEffect;
    public string ProjectileEffect;
    public string DamagedEffect;

    public string SkillIEProduce;

    public int CastingAni = 0;
    public int SkillAni = 0;

    //---------------------------------------------------------------
    // Skill Type
    //---------------------------------------------------------------
    public string TypeClassName;
    public string MainValue;
    public List<string> TypeValueList = new List<string>();
    
    //---------------------------------------------------------------
    // Skill Buff List
    //---------------------------------------------------------------
    public List<long> BuffID = new List<long>();

    public LDSkillProperty(RowDataContainer.Skills.DataSegment SkillsData, int level)
    {
        SetSkillData(SkillsData, level);
    }

    public LDSkillProperty(long skillID, int level)
    {
        // If no Skills row exists for the ID, every field keeps its default.
        var skillRow = TableManager.GetSkillBySkillID(skillID);
        if (skillRow != null)
        {
            SetSkillData(skillRow, level);
        }
    }

    //---------------------------------------------------------------
    // Utility methods
    //---------------------------------------------------------------
    private void SetSkillData(RowDataContainer.Skills.DataSegment SkillsData, int level)
    {
        SkillID = SkillsData.ID;
        Level = level;
        ApplyID = SkillsData.ApplyID;

        SkillName = (SkillsData.Name != null && SkillsData.Name != null) ? SkillsData.Name : "-";
        SkillIcon = SkillsData.Icon;
        Cooltime_Limit = SkillsData.Cooltime_Limit;

        CastingAni = SkillsData.Skills_Casting;
        SkillAni = SkillsData.Skill_Anim;
        SkillEffect = SkillsData.Skill_Effect;
        SkillTargetEffect = SkillsData.Skill_Target_Effect;
        ProjectileEffect = SkillsData.Projectile_Effect;
        DamagedEffect = SkillsData.Damaged_Effect;
        SkillIEProduce = SkillsData.Skill_IE_Produce;

        SetSkillApplyData();
        SetSkillDataByLevel();
    }

    private void SetSkillApplyData()
    {
        // Expects an apply row to exist for ApplyID and copies its fields directly.
        var skillApplyList = TableManager.GetSkillApplyByApplyID(ApplyID);

        SkillType = skillApplyList.Type;

        Attribute = skillApplyList.Attribute;
        Description = (skillApplyList.Description != null && skillApplyList.Description != null ) ? skillApplyList.Description : "-";
        Combo_Description = (skillApplyList.Combo_Description != null && skillApplyList.Combo_Description != null && skillApplyList.Combo_Description != "Blank") ? skillApplyList.Combo_Description : "-";
        Resistable = skillApplyList.Resistable;

        AutoSkillPriority = skillApplyList.Auto_Skill_Priority;
        InstanceEffectID = skillApplyList.Skills_InstanceEffect;
        UseRatio = skillApplyList.Skill_Use_Ratio;
        SkillDamageCount = skillApplyList.Skill_Damage_Count;
        SkillInstanceEffectValue = skillApplyList.Skills_InstanceEffect_Value;

        // AddRange appends. BuffID holds only this row's buffs because each instance is filled
        // once.
        BuffID.AddRange(skillApplyList.BuffID);

        SetSkillTargetInfo(skillApplyList.Skills_Target_Index);
    }

    // 레벨로 변수값을 넘기기 위한 함수
    private void SetSkillDataByLevel()
    {
        var TypeLevelInfo = TableManager.FindSkillTypeLevelInfos(ApplyID, Level);
        // Element [0] is used as the lower bound and [1] as the upper. A missing one is written to
        // the crash log and the console.
        if (TypeLevelInfo[0] == null || TypeLevelInfo[1] == null)
        {
            Util.AddCrashLog("FindSkillTypeLevelInfos ERROR -- SkillID: " + SkillID.ToString() + "   Level: " + Level.ToString());
            Debug.LogError("FindSkillTypeLevelInfos ERROR -- SkillID: " + SkillID.ToString() + "   Level: " + Level.ToString());
        }
        float VariableValue = 0;
        // VariableValue is where Level falls between the two rows' levels. Rows at levels 1 and 10
        // with Level 4 give (4-1)/9 = 0.333. Equal levels give 1, which takes the upper row
        // outright. The float cast prevents the integer division that would give 0.
        if (TypeLevelInfo[0].Skills_Level == TypeLevelInfo[1].Skills_Level)
            VariableValue = 1;
        else
            VariableValue = (Level - TypeLevelInfo[0].Skills_Level) / (float)(TypeLevelInfo[1].Skills_Level - TypeLevelInfo[0].Skills_Level);


        SetNewTypeInfo(SetTypeInfoVariable(TypeLevelInfo[0], TypeLevelInfo[1], VariableValue));
    }


    private void SetSkillUseInfo(int UseIndex)
    {
        var useInfo = TableManager.GetSkillUseByUseIndex(UseIndex);
        // Cost and cooldowns come from the use row whose index the blended type-level row carries.
        CostType = useInfo.Cost_Type;
        ManaCost = useInfo.Mana_Cost;
        PreCoolTime = useInfo.PreCooltime;
        CoolTime = useInfo.Cooltime;
        GlobalCoolTime = useInfo.Cooltime_Global;
        UseMain = useInfo.Skill_Use_Main;
    }

    private void SetSkillTargetInfo(int TargetIndex)
    {
        var targetInfo = TableManager.GetSkillTargetByTargetIndex(TargetIndex);
        TargetClassName = targetInfo.Target_Type;
        TargetCount = targetInfo.Target_Count;
        // Appends the target values from the target row.
        TargetValueList.AddRange(targetInfo.Target_Value);
        TargetDescription = (targetInfo.Target_Desc != null && targetInfo.Target_Desc != null) ? targetInfo.Target_Desc : "-";

    }

    private void SetNewTypeInfo(RowDataContainer.Skills_TypeLevel.DataSegment NewTypeInfo)
    {
        TypeClassName = NewTypeInfo.Skill_Type;
        MainValue = NewTypeInfo.Skill_MainValue;
        TypeValueList.AddRange(NewTypeInfo.Type_Value);
        // The blended Skills_Use_Value selects the use row that supplies cost and cooldowns.
        SetSkillUseInfo(NewTypeInfo.Skills_Use_Value);
    }


    private RowDataContainer.Skills_TypeLevel.DataSegment SetTypeInfoVariable(RowDataContainer.Skills_TypeLevel.DataSegment MinUseItem, RowDataContainer.Skills_TypeLevel.DataSegment MaxUseItem, float VariableValue)
    {
        RowDataContainer.Skills_TypeLevel.DataSegment NewUseItem = new RowDataContainer.Skills_TypeLevel.DataSegment();
        // At 1 or more, the upper row is taken whole. Below that, index, level and type come from
        // the lower row, and the values are blended.
        if (VariableValue >= 1)
        {

            NewUseItem.Index = MaxUseItem.Index;
            NewUseItem.Skills_Level = MaxUseItem.Skills_Level;
            NewUseItem.Skill_Type = MaxUseItem.Skill_Type;
            NewUseItem.Skill_MainValue = MaxUseItem.Skill_MainValue;
            NewUseItem.Type_Value = MaxUseItem.Type_Value;
            NewUseItem.Skills_Use_Value = MaxUseItem.Skills_Use_Value;
        }
        else
        {
            NewUseItem.Index = MinUseItem.Index;
            NewUseItem.Skills_Level = MinUseItem.Skills_Level;
            NewUseItem.Skill_Type = MinUseItem.Skill_Type;
            NewUseItem.Skill_MainValue = CheckValue(MinUseItem.Skill_MainValue, MaxUseItem.Skill_MainValue, VariableValue);


            List<string> NewTypeValue = new List<string>();
            // Type values are blended position by position over the longer array. A position
            // present in only one row takes that row's value. For example, lower {"10","5"} and
            // upper {"20","5","3"} at 0.5 give {"15","5","3"}.
            for (int count = 0; count < MinUseItem.Type_Value.Length || count < MaxUseItem.Type_Value.Length; count++)
            {
                if (count < MinUseItem.Type_Value.Length && count < MaxUseItem.Type_Value.Length)
                {
                    NewTypeValue.Add(CheckValue(MinUseItem.Type_Value[count], MaxUseItem.Type_Value[count], VariableValue));
                }
                else if (count < MaxUseItem.Type_Value.Length)
                {
                    NewTypeValue.Add(MaxUseItem.Type_Value[count]);
                }
                else if (count < MinUseItem.Type_Value.Length)
                {
                    NewTypeValue.Add(MinUseItem.Type_Value[count]);
                }
            }

            NewUseItem.Type_Value = NewTypeValue.ToArray();

            // The use index is blended as an integer, then used as a row index by SetSkillUseInfo.
            NewUseItem.Skills_Use_Value = CheckValue(MinUseItem.Skills_Use_Value, MaxUseItem.Skills_Use_Value, VariableValue);
        }
        return NewUseItem;
    }

    private string CheckValue(string MinValue, string MaxValue, float VariableValue)
    {
        double minD = 0, maxD = 0;

        // Equal strings are returned without parsing. Blending needs both values to parse as
        // numbers and both to be non-zero; otherwise the lower value is kept, so "0" to "20" stays
        // "0".
        if (MinValue == MaxValue)
            return MinValue;

        if (double.TryParse(MinValue, out minD) && double.TryParse(MaxValue, out maxD) && minD != 0 && maxD != 0)
        {
            double diff = maxD - minD;
            // For example, "10" to "20" at 0.5 gives 10 + 10 * 0.5 = 15, returned as "15".
            return (minD + (diff * VariableValue)).ToString();
        }
        return MinValue;
    }


    private int CheckValue(int MinValue, int MaxValue, float VariableValue)
    {
        // Integers follow the same rule, so any zero keeps the lower value. Otherwise the step is
        // rounded: 100 to 200 at 0.333 gives 100 + round(33.3) = 133.
        if (MinValue == MaxValue)
            return MinValue;

        if (MinValue != 0 && MaxValue != 0)
        {
            int diff = MaxValue - MinValue;
            return (MinValue + Mathf.RoundToInt(diff * VariableValue));
        }


        return MinValue;
    }

}
