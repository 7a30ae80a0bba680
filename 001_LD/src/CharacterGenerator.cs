/*
 * Builds the stat block for a pawn and the scene object that displays it. GenerateStatInfo fills
 * an LDPawnStatInfo from an LDCharacterProperty class record. The two character overloads apply
 * level-based base stats, equipment, jewels and promotion bonuses, then overwrite the six core
 * stats from the battle-point calculation. The grade-and-level overload reads one monster
 * parameter row instead. GenerateCharacter loads the class prefab, sets its layer, scale and
 * navigation speed, swaps materials for the graphics level, then attaches either a projected
 * shadow through InitShadow and CalcShadowLevel or a blob projector at low quality. FindBipRoot
 * supplies the pivot that both shadow paths attach to.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CharacterGenerator
{
	public CharacterGenerator()
	{
	}



    /// <summary>
    /// Builds stats for one of the player's characters from its class record and owned character
    /// data. The order matters: base stats come first, then equipment and jewels, then regen, then
    /// promotion bonuses that may scale what is already there, and finally the battle-point
    /// override. CharacterInfo must not be null, because its level is read before the later null
    /// check.
    /// </summary>
    public static LDPawnStatInfo GenerateStatInfo(LDCharacterProperty CharacterData,LD.Character CharacterInfo)
    {

        LDPawnStatInfo StatInfo = new LDPawnStatInfo();

        StatInfo.ClassID = CharacterData.ClassID;
        StatInfo.Name = CharacterData.ClassName;
		// GroupIdx takes the evolution group, which also selects the hero's part list further
		// down.
		StatInfo.GroupIdx = CharacterData.Evolution_Group_Index;

        StatInfo.Level = CharacterInfo.level;

        StatInfo.AttackCoolDown = CharacterData.NormalAttackCooltime;

        StatInfo.AttributeIndex = CharacterData.Attribute;



        int Level = CharacterInfo.level;

        // Each base stat is looked up from the stat type, the class's constant and the level.
        // Convert.ToInt32 rounds a floating result to nearest with ties to even, so 12.5 becomes
        // 12 and 13.5 becomes 14.
        StatInfo.ApplyData(TypeConverter.TYPE.ATK, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.ATK, CharacterData.ATK_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.DEF, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.DEF, CharacterData.DEF_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.HP, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.HP, CharacterData.HP_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.MP, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.MP, CharacterData.MP_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.SPC, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.SPC, CharacterData.SPC_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.SPR, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.SPR, CharacterData.SPR_C, Level)));

        // Every character starts with the same crit rate and crit damage from the fixed-constant
        // table; only the monster overload takes them from its own row.
        StatInfo.DefaultCriticalRate = TableManager.GetFixCByParameter("DEFAULT_CRI_RAT").Value;
        StatInfo.DefaultCriticalDamage = TableManager.GetFixCByParameter("DEFAULT_CRI_DM").Value;


        StatInfo.RecognitionRange = CharacterData.INC_RNG;
        StatInfo.PositionType = CharacterData.Position;
        StatInfo.Target_Priority = CharacterData.Target_Priority;

        // Attack range is not stored per class but looked up from Position, so classes sharing a
        // position share a range.
        StatInfo.AttackRange = TableManager.GetAttackRange(CharacterData.Position);
        StatInfo.MoveSpeed = CharacterData.MOV_SPEED_BASE;




        // 장비로 인한 능력치
        StatInfo.CharInfo = CharacterInfo;

        // Hero decides which equipment slots count: heroes use the part list of their evolution
        // group, fellows use the fixed part IDs 1 to 6. Any other value skips equipment, jewels
        // and minimum damage entirely, since the switch has no default.
        switch ((CHARACTER_TYPE)CharacterData.Hero)
        {
            case CHARACTER_TYPE.HERO:
                // PartsSegs is read for its Length without a check, so every hero group needs a
                // part list.
                RowDataContainer.Char_BasicParts.DataSegment[] PartsSegs = TableManager.GetCharBasicPartsByGroupID(CharacterData.Evolution_Group_Index);
                for (int i = 0; i < PartsSegs.Length; i++)
                {
                    RowDataContainer.Equipment_Parts.DataSegment PartsData = TableManager.GetEquipmentPartsByPartID(PartsSegs[i].PartsCategory);

                    // The part's stat category picks which class constant feeds its value; the
                    // upgrade result and the advance bonus are then summed into one number applied
                    // to that stat.
                    int PartDataStatValue = Util.GetEquipPartDataStatValue(CharacterData, PartsData.StatC);

                    float PartValue = Util.GetEquipPartDataResultValue(CharacterInfo, PartsSegs[i].PartsCategory, PartDataStatValue, PartsData.UpgradeIndex);
                    PartValue += Util.GetEquipAdvanceResultValue(CharacterInfo, PartsSegs[i].PartsCategory, PartDataStatValue);
                    StatInfo.ApplyData(TypeConverter.ConvertType(PartsData.StatC), PartValue);

                    // Items are keyed by the part ID as a string, so part 3 uses key "3". A slot
                    // with no item, or an item with no jewel, adds no jewel stats.
                    if (CharacterInfo.items.ContainsKey((PartsSegs[i].PartsCategory).ToString()) && CharacterInfo.items[(PartsSegs[i].PartsCategory).ToString()].jewel != null)
                    {
                        LD.Jewel Jewel = CharacterInfo.items[(PartsSegs[i].PartsCategory).ToString()].jewel;

                        // A jewel adds a main and a sub stat from its EnchantStatus row, computed
                        // from its grade, level and super grade. It also adds one extra stat per
                        // entry in its stats list. Unknown row IDs are skipped rather than
                        // failing.
                        RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(Jewel.idx);
                        if (EnchantData != null)
                        {
                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.Ability_Status), Util.GetJewelDataMainResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.SubAbility_Status), Util.GetJewelDataSubResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                        }

                        for (int w = 0; w < Jewel.stats.Count; w++)
                        {
                            RowDataContainer.EnchantAbility.DataSegment EnchantAbility = TableManager.GetEnchantAbilityByIndex(Jewel.stats[w]);
                            if (EnchantAbility != null)
                            {
                                StatInfo.ApplyData(TypeConverter.ConvertType(EnchantAbility.Status), Util.GetJewelDataAddStatResultValue(EnchantAbility, Jewel.superGrade));

                            }
                        }
                    }

                    // Minimum damage sums one table value per part, using the equipped item's
                    // level as the grade, or 1 for an empty slot. For example, two parts giving 5
                    // and 7 add 12.
                    int Grade = 1;
                    LD.Character.Equip _item = null;
                    if (CharacterInfo.items.TryGetValue((PartsSegs[i].PartsCategory).ToString(), out _item))
                    {
                        Grade = _item.level;
                    }
                    StatInfo.MinAttackDamage += TableManager.GetItemMinDamage(PartsSegs[i].PartsCategory, CharacterData.ATK_C, Grade);
                }
                break;

            case CHARACTER_TYPE.FELLOW:
                // The bound of 7 means part IDs 1 through 6. The same per-slot steps as in the
                // hero branch follow, with i serving as both part ID and item key.
                for (int i = 1; i < 7; i++)
                {
                    RowDataContainer.Equipment_Parts.DataSegment PartsData = TableManager.GetEquipmentPartsByPartID(i);

                    int PartDataStatValue = Util.GetEquipPartDataStatValue(CharacterData, PartsData.StatC);

                    float PartValue = Util.GetEquipPartDataResultValue(CharacterInfo, i, PartDataStatValue, PartsData.UpgradeIndex);
                    PartValue += Util.GetEquipAdvanceResultValue(CharacterInfo, i, PartDataStatValue);
                    StatInfo.ApplyData(TypeConverter.ConvertType(PartsData.StatC), PartValue);

                    if (CharacterInfo.items.ContainsKey(i.ToString()) && CharacterInfo.items[i.ToString()].jewel != null)
                    {
                        LD.Jewel Jewel = CharacterInfo.items[i.ToString()].jewel;

                        RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(Jewel.idx);
                        if (EnchantData != null)
                        {
                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.Ability_Status), Util.GetJewelDataMainResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.SubAbility_Status), Util.GetJewelDataSubResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                        }

                        for (int w = 0; w < Jewel.stats.Count; w++)
                        {
                            RowDataContainer.EnchantAbility.DataSegment EnchantAbility = TableManager.GetEnchantAbilityByIndex(Jewel.stats[w]);
                            if (EnchantAbility != null)
                            {
                                StatInfo.ApplyData(TypeConverter.ConvertType(EnchantAbility.Status), Util.GetJewelDataAddStatResultValue(EnchantAbility, Jewel.superGrade));

                            }
                        }
                    }

                    int Grade = 1;
                    LD.Character.Equip _item = null;
                    if (CharacterInfo.items.TryGetValue((i).ToString(), out _item))
                    {
                        Grade = _item.level;
                    }
                    StatInfo.MinAttackDamage += TableManager.GetItemMinDamage(i, CharacterData.ATK_C, Grade);
                }

                break;
        }


        // HP 회복
        StatInfo.DeltaRegenHP = (StatInfo.GetMaxHP( ) * TableManager.GetFixCByParameter("HP_REGEN_C").Value) / TableManager.GetFixCByParameter("HP_REGEN_TICK").Value;
        // Like the other overloads, this regen is divided by the tick constants.
        StatInfo.DeltaRegenMP = (StatInfo.GetMaxMP( ) * TableManager.GetFixCByParameter("MP_REGEN_C").Value) / TableManager.GetFixCByParameter("MP_REGEN_TICK").Value;
       
        // 진급으로 인한 능력치
        RowDataContainer.Evolution_Grade_Bonus.DataSegment[] EvolutionGradeDatas = TableManager.GetEvolutionBonusDatas( CharacterData.Evolution_Stat_Bonus_Type , CharacterInfo.grade);

        // Promotion rows come from the class's bonus type and the owned character's grade; a null
        // result means no bonus. Regen was already fixed from max HP and MP above, so these
        // bonuses do not change it.
        if (EvolutionGradeDatas != null)
        {
            for (int i = 0; i < EvolutionGradeDatas.Length; i++)
            {
                // Type 1 applies the row's value as is. Type 2 applies the stat's current value
                // times the row's value, so with ATK at 200 and a value of 0.1, 20 is applied. Any
                // other type is ignored. Rows run in array order, so an earlier row changes what a
                // later type 2 row scales.
                switch (EvolutionGradeDatas[i].Evolution_Bonus_Type)
                {
                    case 1:
                        StatInfo.ApplyData(TypeConverter.ConvertType( EvolutionGradeDatas[i].Evolution_Bonus_Stat) , EvolutionGradeDatas[i].Evolution_Bonus_Value);
                        break;
                    case 2:
                        StatInfo.ApplyData(TypeConverter.ConvertType(EvolutionGradeDatas[i].Evolution_Bonus_Stat), StatInfo.GetData(TypeConverter.ConvertType(EvolutionGradeDatas[i].Evolution_Bonus_Stat)) * EvolutionGradeDatas[i].Evolution_Bonus_Value);
                        break;
                }
            }
        }


        // The battle-point result replaces the six core stats built above, so it decides their
        // final values; its stats must contain all six keys or the lookup fails. Characters at
        // level 0 skip this and keep the table-built stats.
        if (CharacterInfo != null && CharacterInfo.level > 0)
        {
            LD.LDBattlePoint.Result Result = LD.LDBattlePoint.CalculateBP(CharacterInfo, null, TableManager.BpTable);

            StatInfo.BasicAttackDamage = Result.stats["ATK"];
            StatInfo.BasicDefence = Result.stats["DEF"];
            StatInfo.MaxHP = Result.stats["HP"];
            StatInfo.MaxMP = Result.stats["MP"];
            StatInfo.StatSPC = Result.stats["SPC"];
            StatInfo.StatSPR = Result.stats["SPR"];
        }


        


        return StatInfo;

    }


    /// <summary>
    /// Same pipeline for an opponent's character, except that promotion uses the class row's grade.
    /// </summary>
    public static LDPawnStatInfo GenerateStatInfo(LDCharacterProperty CharacterData, LD.Opponent.Character CharacterInfo)
    {

        LDPawnStatInfo StatInfo = new LDPawnStatInfo();

        StatInfo.ClassID = CharacterData.ClassID;
        StatInfo.Name = CharacterData.ClassName;
		StatInfo.GroupIdx = CharacterData.Evolution_Group_Index;

        StatInfo.Level = CharacterInfo.level;

        StatInfo.AttackCoolDown = CharacterData.NormalAttackCooltime;

        StatInfo.AttributeIndex = CharacterData.Attribute;



        int Level = CharacterInfo.level;

        StatInfo.ApplyData(TypeConverter.TYPE.ATK, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.ATK, CharacterData.ATK_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.DEF, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.DEF, CharacterData.DEF_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.HP, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.HP, CharacterData.HP_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.MP, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.MP, CharacterData.MP_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.SPC, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.SPC, CharacterData.SPC_C, Level)));
        StatInfo.ApplyData(TypeConverter.TYPE.SPR, Convert.ToInt32(TableManager.GetStatConstantValue(TypeConverter.TYPE.SPR, CharacterData.SPR_C, Level)));

        StatInfo.DefaultCriticalRate = TableManager.GetFixCByParameter("DEFAULT_CRI_RAT").Value;
        StatInfo.DefaultCriticalDamage = TableManager.GetFixCByParameter("DEFAULT_CRI_DM").Value;


        StatInfo.RecognitionRange = CharacterData.INC_RNG;
        StatInfo.PositionType = CharacterData.Position;
        StatInfo.Target_Priority = CharacterData.Target_Priority;

        StatInfo.AttackRange = TableManager.GetAttackRange(CharacterData.Position);
        StatInfo.MoveSpeed = CharacterData.MOV_SPEED_BASE;




        // 장비로 인한 능력치
        StatInfo.CharInfo = CharacterInfo;

        // Slot selection matches the owned-character overload, and the opponent's items are read
        // through the same string part-ID keys.
        switch ((CHARACTER_TYPE)CharacterData.Hero)
        {
            case CHARACTER_TYPE.HERO:
                RowDataContainer.Char_BasicParts.DataSegment[] PartsSegs = TableManager.GetCharBasicPartsByGroupID(CharacterData.Evolution_Group_Index);
                for (int i = 0; i < PartsSegs.Length; i++)
                {
                    RowDataContainer.Equipment_Parts.DataSegment PartsData = TableManager.GetEquipmentPartsByPartID(PartsSegs[i].PartsCategory);

                    int PartDataStatValue = Util.GetEquipPartDataStatValue(CharacterData, PartsData.StatC);

                    float PartValue = Util.GetEquipPartDataResultValue(CharacterInfo, PartsSegs[i].PartsCategory, PartDataStatValue, PartsData.UpgradeIndex);
                    PartValue += Util.GetEquipAdvanceResultValue(CharacterInfo, PartsSegs[i].PartsCategory, PartDataStatValue);
                    StatInfo.ApplyData(TypeConverter.ConvertType(PartsData.StatC), PartValue);

                    if (CharacterInfo.items.ContainsKey((PartsSegs[i].PartsCategory).ToString()) && CharacterInfo.items[(PartsSegs[i].PartsCategory).ToString()].jewel != null)
                    {
                        LD.Jewel Jewel = CharacterInfo.items[(PartsSegs[i].PartsCategory).ToString()].jewel;

                        RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(Jewel.idx);
                        if (EnchantData != null)
                        {
                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.Ability_Status), Util.GetJewelDataMainResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.SubAbility_Status), Util.GetJewelDataSubResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                        }

                        for (int w = 0; w < Jewel.stats.Count; w++)
                        {
                            RowDataContainer.EnchantAbility.DataSegment EnchantAbility = TableManager.GetEnchantAbilityByIndex(Jewel.stats[w]);
                            if (EnchantAbility != null)
                            {
                                StatInfo.ApplyData(TypeConverter.ConvertType(EnchantAbility.Status), Util.GetJewelDataAddStatResultValue(EnchantAbility, Jewel.superGrade));

                            }
                        }
                    }

                    int Grade = 1;
                    LD.Character.Equip _item = null;
                    if (CharacterInfo.items.TryGetValue((PartsSegs[i].PartsCategory).ToString(), out _item))
                    {
                        Grade = _item.level;
                    }
                    StatInfo.MinAttackDamage += TableManager.GetItemMinDamage(PartsSegs[i].PartsCategory, CharacterData.ATK_C, Grade);
                }
                break;

            case CHARACTER_TYPE.FELLOW:
                for (int i = 1; i < 7; i++)
                {
                    RowDataContainer.Equipment_Parts.DataSegment PartsData = TableManager.GetEquipmentPartsByPartID(i);

                    int PartDataStatValue = Util.GetEquipPartDataStatValue(CharacterData, PartsData.StatC);

                    float PartValue = Util.GetEquipPartDataResultValue(CharacterInfo, i, PartDataStatValue, PartsData.UpgradeIndex);
                    PartValue += Util.GetEquipAdvanceResultValue(CharacterInfo, i, PartDataStatValue);
                    StatInfo.ApplyData(TypeConverter.ConvertType(PartsData.StatC), PartValue);

                    if (CharacterInfo.items.ContainsKey(i.ToString()) && CharacterInfo.items[i.ToString()].jewel != null)
                    {
                        LD.Jewel Jewel = CharacterInfo.items[i.ToString()].jewel;

                        RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(Jewel.idx);
                        if (EnchantData != null)
                        {
                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.Ability_Status), Util.GetJewelDataMainResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                            StatInfo.ApplyData(TypeConverter.ConvertType(EnchantData.SubAbility_Status), Util.GetJewelDataSubResultValue(EnchantData, Jewel.grade, Jewel.level, Jewel.superGrade));

                        }

                        for (int w = 0; w < Jewel.stats.Count; w++)
                        {
                            RowDataContainer.EnchantAbility.DataSegment EnchantAbility = TableManager.GetEnchantAbilityByIndex(Jewel.stats[w]);
                            if (EnchantAbility != null)
                            {
                                StatInfo.ApplyData(TypeConverter.ConvertType(EnchantAbility.Status), Util.GetJewelDataAddStatResultValue(EnchantAbility, Jewel.superGrade));

                            }
                        }
                    }

                    int Grade = 1;
                    LD.Character.Equip _item = null;
                    if (CharacterInfo.items.TryGetValue((i).ToString(), out _item))
                    {
                        Grade = _item.level;
                    }
                    StatInfo.MinAttackDamage += TableManager.GetItemMinDamage(i, CharacterData.ATK_C, Grade);
                }

                break;
        }


        // HP 회복
        StatInfo.DeltaRegenHP = (StatInfo.GetMaxHP( ) * TableManager.GetFixCByParameter("HP_REGEN_C").Value) / TableManager.GetFixCByParameter("HP_REGEN_TICK").Value;
        StatInfo.DeltaRegenMP = (StatInfo.GetMaxMP( ) * TableManager.GetFixCByParameter("MP_REGEN_C").Value ) / TableManager.GetFixCByParameter("MP_REGEN_TICK").Value;
       
        // 진급으로 인한 능력치
        RowDataContainer.Evolution_Grade_Bonus.DataSegment[] EvolutionGradeDatas = TableManager.GetEvolutionBonusDatas( CharacterData.Evolution_Stat_Bonus_Type , CharacterData.Evolution_Grade);

        if (EvolutionGradeDatas != null)
        {
            for (int i = 0; i < EvolutionGradeDatas.Length; i++)
            {
                switch (EvolutionGradeDatas[i].Evolution_Bonus_Type)
                {
                    case 1:
                        StatInfo.ApplyData(TypeConverter.ConvertType( EvolutionGradeDatas[i].Evolution_Bonus_Stat) , EvolutionGradeDatas[i].Evolution_Bonus_Value);
                        break;
                    case 2:
                        StatInfo.ApplyData(TypeConverter.ConvertType(EvolutionGradeDatas[i].Evolution_Bonus_Stat), StatInfo.GetData(TypeConverter.ConvertType(EvolutionGradeDatas[i].Evolution_Bonus_Stat)) * EvolutionGradeDatas[i].Evolution_Bonus_Value);
                        break;
                }
            }
        }


        if (CharacterInfo != null && CharacterInfo.level > 0)
        {
            // 상대방 캐릭터는 진급도 다를 수 있고, 현재의 Grade가 ORIGIN임.
            CharacterInfo.charGrp = CharacterData.Evolution_Group_Index;
            // Together with the line above, this writes into the caller's opponent object. After
            // the call its group and grade match the class row, not the values it arrived with.
            CharacterInfo.grade = CharacterData.Evolution_Grade;

            LD.LDBattlePoint.Result Result = LD.LDBattlePoint.CalculateBP(CharacterInfo, null, TableManager.BpTable);

            StatInfo.BasicAttackDamage = Result.stats["ATK"];
            StatInfo.BasicDefence = Result.stats["DEF"];
            StatInfo.MaxHP = Result.stats["HP"];
            StatInfo.MaxMP = Result.stats["MP"];
            StatInfo.StatSPC = Result.stats["SPC"];
            StatInfo.StatSPR = Result.stats["SPR"];
        }


        return StatInfo;

    }



    /// <summary>
    /// Builds stats for a monster from its class record plus an explicit grade and level; no
    /// equipment, jewel or promotion steps run. Base stats, crit values and minimum damage come
    /// from a single MonsterParameter row chosen by the class's monster type, grade and level.
    /// </summary>
    public static LDPawnStatInfo GenerateStatInfo(LDCharacterProperty CharacterData, int Grade, int Level)
    {

        LDPawnStatInfo StatInfo = new LDPawnStatInfo();

        StatInfo.ClassID = CharacterData.ClassID;
        StatInfo.Name = CharacterData.ClassName;
		StatInfo.GroupIdx = CharacterData.Evolution_Group_Index;

        StatInfo.Level = Level;

        StatInfo.AttackCoolDown = CharacterData.NormalAttackCooltime;

        StatInfo.AttributeIndex = CharacterData.Attribute;




        StatInfo.RecognitionRange = CharacterData.INC_RNG;
        StatInfo.PositionType = CharacterData.Position;
        StatInfo.Target_Priority = CharacterData.Target_Priority;

        StatInfo.AttackRange = TableManager.GetAttackRange(CharacterData.Position);


        // 몬스터 전용 파라미터 사용
        RowDataContainer.MonsterParameter.DataSegment MonsterParameter = TableManager.GetMonsterParameter(CharacterData.MonsterType, Grade, Level);
        // With no matching row, stats and crit values stay at LDPawnStatInfo's defaults, yet regen
        // below is still computed from whatever max HP and MP that leaves.
        if (MonsterParameter != null)
        {
            // The row's stats are the monster's base stats (as a hero's battle-point stats are), which the
            // raid panels read.
            StatInfo.ApplyData(TypeConverter.TYPE.ATK, MonsterParameter.ATK, true);
            StatInfo.ApplyData(TypeConverter.TYPE.DEF, MonsterParameter.DEF, true);
            StatInfo.ApplyData(TypeConverter.TYPE.HP, MonsterParameter.HP, true);
            StatInfo.ApplyData(TypeConverter.TYPE.MP, MonsterParameter.MP, true);

            StatInfo.DefaultCriticalRate = MonsterParameter.CRI_RAT;
            StatInfo.DefaultCriticalDamage = MonsterParameter.CRIDM_RAT;
            // Minimum damage is set directly from the row instead of being summed per part as it
            // is for characters.
            StatInfo.MinAttackDamage = MonsterParameter.MinDamage;
        }
        StatInfo.DeltaRegenHP = (StatInfo.GetMaxHP( ) * TableManager.GetFixCByParameter("HP_REGEN_C").Value) / TableManager.GetFixCByParameter("HP_REGEN_TICK").Value;
        StatInfo.DeltaRegenMP = (StatInfo.GetMaxMP( ) * TableManager.GetFixCByParameter("MP_REGEN_C").Value) / TableManager.GetFixCByParameter("MP_REGEN_TICK").Value;




        return StatInfo;
    }








    /// <summary>
    /// Plain instantiation with no layer, scale, material or shadow setup; the class-record
    /// overload does all of those.
    /// </summary>
    public static GameObject GenerateCharacter(GameObject CharacterPrefab )
    {

        GameObject Generated = (GameObject)GameObject.Instantiate(CharacterPrefab);

		return Generated;

    }


    /// <summary>
    /// Prepares a pawn for a class. The prefab must carry an LDPawn with a navigation agent, since
    /// both are used without a null check. The steps run in order: move speed, Player layer,
    /// uniform scale, graphics-level materials, shadow, then an optional spirit pawn.
    /// </summary>
    public static GameObject GenerateCharacter(LDCharacterProperty characterData, LD.Spirit spiritInfo = null)
    {

        GameObject character = LDResourceManager.LoadBundlePrefab(characterData.ClassResource);

        LDPawn pawn = character.GetComponent< LDPawn >();
        pawn.GetNavMeshAgent().speed = characterData.MOV_SPEED_BASE;

        // The layer is set on the root and then on each skinned mesh object, because a
        // GameObject's layer does not pass to its children. GetComponentsInChildren skips inactive
        // objects, so those keep their own layer.
        pawn.transform.gameObject.layer = LayerMask.NameToLayer( "Player" );

        SkinnedMeshRenderer[] targetRenderer = pawn.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in targetRenderer)
        {
            if (renderer == null)
                continue;

            renderer.gameObject.layer = LayerMask.NameToLayer("Player");
        }

        // ingamescale is used on all three axes and replaces the prefab's scale; a value of 1.2
        // makes the model 20% larger in every direction.
        character.transform.localScale = Variable.GetVector3( characterData.ingamescale , characterData.ingamescale , characterData.ingamescale );



        if (pawn.transform.gameObject != null)
        {
            // 그래픽 품질에 따른 Material 교체
            InitMaterialByGraphicLevel(pawn.transform.gameObject, Singleton<GameManager>.instance.OptionManager.enGraphicLevel);


            // Mid and high quality use a projected shadow sized from the collider; low quality
            // falls back to a blob projector.
            if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel != OptionManager.GraphicLevel.Level_Low)
            {                
                ProjectionShadowProp.TextureSize enSizeByCharacter = CalcShadowLevel(pawn.transform.gameObject);
                // At mid quality, sizes of Tex_256 and above are halved through their underlying
                // enum value, while Tex_128 passes through unchanged.
                if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel == OptionManager.GraphicLevel.Level_Mid && enSizeByCharacter >= ProjectionShadowProp.TextureSize.Tex_256)
                {
                    // 중급에서는 큰 크기는 하향, 최소사이즈는 128로 정의해서 덜 절삭됨.
                    enSizeByCharacter = (ProjectionShadowProp.TextureSize)((int)enSizeByCharacter / 2);
                }

                InitShadow(pawn.transform.gameObject, enSizeByCharacter, true, 0.5f);
            }
            else
            {
                GameObject ShadowProjerctor = LDResourceManager.LoadBundlePrefab("Effects/Sharing/BlobShadow");
                if (ShadowProjerctor != null)
                {
                    // The blob is parented to the skeleton root when one is found, so it moves
                    // with that bone; otherwise it is parented to the pawn root.
                    ShadowProjerctor.transform.parent = FindBipRoot( pawn.transform );
                    if (ShadowProjerctor.transform.parent == null)
                        ShadowProjerctor.transform.parent = pawn.transform;

                    Projector projector = ShadowProjerctor.gameObject.GetComponent<Projector>();
                    if (projector != null)
                    {
                        // Projector size is the collider's half-extent length clamped to 1..5. A
                        // length of 0.6 gives 1, 3.2 stays 3.2 and 8 gives 5. Without a collider
                        // the offset stays 0, so the size becomes 1.
                        float fOffsetY = 0.0f;
                        Collider mycollider = pawn.GetComponent<Collider>();
                        if (mycollider != null)
                        {
                            fOffsetY = mycollider.bounds.extents.magnitude;
                        }

                        projector.farClipPlane = 10.0f;
                        projector.orthographicSize = Mathf.Clamp(fOffsetY, 1.0f, 5.0f);
                    }
                }
            }

            // 정령 장비 입힘
            if (spiritInfo != null)
            {
                // Attached only when spirit data is passed; the default null skips it.
                Util.GenerateSpiritPawn(spiritInfo, pawn);
            }

        }


        return character;

    }

    /// <summary>
    /// Returns the first direct child whose name matches, trying the list in order so earlier names
    /// win. A bone nested under another child is not found by name alone. Returns null when nothing
    /// matches, and both callers then fall back to the root transform.
    /// </summary>
    public static Transform FindBipRoot(Transform kTransform)
    {
        List<string> ltTargetBip = new List<string>(){
            "Bip001"
            , "Bip01"
            , "bip001"
            , "bone_0001"
            , "Dummy01"
        };

        // 가장 비슷한 bip부터 탐색
        foreach (string lPivotName in ltTargetBip.ToArray())
        {
            Transform targetPivot = kTransform.FindChild(lPivotName);
            if (targetPivot == null)
                continue;

            if (targetPivot != null)
                return targetPivot;
        }

        return null;
    }


    /////////////////////////////////////////////////// Projection Value Section
    public static void InitShadow(GameObject kShadowRoot, ProjectionShadowProp.TextureSize enTexSize = ProjectionShadowProp.TextureSize.Tex_256, bool bAntialias = false, float fLightness = 0.5f)
    {
        // Any existing shadow component on this object or its children is released and destroyed
        // first. Destroy takes effect at the end of the frame, while the new component is added to
        // the root right away.
        LDProjectionShadow projShadow = kShadowRoot.transform.GetComponentInChildren<LDProjectionShadow>();
        if (projShadow != null)
        {
            projShadow.Release();
            GameObject.Destroy(projShadow);
        }

        projShadow = kShadowRoot.AddComponent<LDProjectionShadow>();
        if (projShadow != null)
        {
            projShadow.bUseShadowProp = false;
            projShadow.bUseAntiAliasing = bAntialias;

            // The root's layer is read at this moment, so it must already be set before this call,
            // as GenerateCharacter does.
            projShadow.iSourceLayer = kShadowRoot.layer;
            projShadow.enTextureSize = enTexSize;

            projShadow.fLightness = fLightness;
            // -1 minus one bit leaves every bit set except the CastShadow layer's; for layer 8,
            // for example, the mask is -257.
            projShadow.tIgnoreLayers = -1 - (1 << LayerMask.NameToLayer("CastShadow"));

            projShadow.enRenderType = ProjectionShadowProp.RenderType.Render_RealTime;

            projShadow.kRootMotionPivot = FindBipRoot(kShadowRoot.transform);
            if (projShadow.kRootMotionPivot == null)
            {
                projShadow.kRootMotionPivot = kShadowRoot.transform;
            }


            // 그림자가 단순 연산 블롭 적용을 해야하는 몬스터인지 체크
            // 인게임, 세라핌 배틀 중 블롭으로 대체
            foreach (Transform findObj in kShadowRoot.transform)
            {
                // Stops at the first direct child carrying monsterShadowCtrl and hides it, so at
                // most one such child is turned off.
                monsterShadowCtrl refCtrl = findObj.GetComponent<monsterShadowCtrl>();
                if (refCtrl != null)
                {
                    findObj.gameObject.SetActive(false);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Picks the texture size from the collider's half-extent length. A length above 1.5 gives
    /// Tex_256, so extents of (1,1,1), with a length of about 1.73, qualify. A length of 1.5 or
    /// less, or no collider, gives Tex_128. The length is also stored on the pawn for debugging.
    /// </summary>
    public static ProjectionShadowProp.TextureSize CalcShadowLevel(GameObject kShadowRoot)
    {
        Collider pawnCol = kShadowRoot.GetComponent<Collider>();
        if (pawnCol != null)
        {
            float fRenderBound = pawnCol.bounds.extents.magnitude;

            LDPawn refPawn = kShadowRoot.GetComponent<LDPawn>();
            if (refPawn != null)
            {
                // debug용
                refPawn.fDebug_RenderBound = fRenderBound;
            }
            

            if (fRenderBound > 1.5f)
            {
                return ProjectionShadowProp.TextureSize.Tex_256;
            }
        }

        return ProjectionShadowProp.TextureSize.Tex_128;
    }
    /////////////////////////////////////////////////// Projection Value Section

    public static void InitMaterialByGraphicLevel(GameObject kCharacterRoot, OptionManager.GraphicLevel enGraphicLevel)
    {
        // 캐릭터별 그래픽 레벨에 다른 Material Open
        GraphicVeriationSet[] kVeriations = kCharacterRoot.GetComponentsInChildren<GraphicVeriationSet>();
        if (kVeriations == null || kVeriations.Length <= 0)
            return;

        foreach (GraphicVeriationSet kvSet in kVeriations)
        {
            // A set with no material list for this level, or with an empty list, is skipped.
            GraphicVeriationSet.MaterialSet lSet = kvSet.GetMaterialSetByLevel(enGraphicLevel);
            if (kvSet == null || lSet == null || kvSet.ltMaterialSets.Count <= 0)
                continue;


            // Only a SkinnedMeshRenderer on the set's own object is handled; other renderer types
            // keep their materials.
            SkinnedMeshRenderer targetRenderer = kvSet.gameObject.GetComponent<SkinnedMeshRenderer>();
            // Skinmesh일때
            if (targetRenderer != null && targetRenderer.sharedMaterials.Length > 0)
            {
                // Unity returns a copy of the array, so the changes count only after it is
                // assigned back below.
                Material[] theMaterials = targetRenderer.sharedMaterials;
                for (int i = 0; i < theMaterials.Length; i++)
                {
                    // Slots are replaced up to the shorter of the two lists. A renderer with 3
                    // slots and a set with 2 materials gets slots 0 and 1 replaced and keeps slot
                    // 2.
                    if (i >= theMaterials.Length || i >= lSet.ltMaterials.Count)
                        break;

                    theMaterials[i] = lSet.ltMaterials[i];
                }
                targetRenderer.sharedMaterials = theMaterials;
            }
        }
    }
}
