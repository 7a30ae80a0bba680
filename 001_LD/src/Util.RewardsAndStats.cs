/*
 * Builds reward icons, team line-ups, saved skill selections, stat text and battle-strength and
 * rating numbers for the game's UI and PvP screens. Stats come from
 * CharacterGenerator.GenerateStatInfo, and passive aura buffs can be layered on top through
 * AddStatInfoByPassive. Strength is computed by LDBattlePoint.CalculateBP, either on the character
 * itself or on a clone filled in with skills it lacks. Team and skill selection share one order of
 * sources: the PvP team when a PvP dungeon has no chosen members, then the per-dungeon saved data
 * if teamClientDataVaildCheck accepts it, then the account's last team. GetSelectCharaterTeam and
 * GetSelectSkillData must make the same choice so that the skill map lines up with the team.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;
using System.Linq;

public partial class Util
{
    /// <summary>
    /// Spawns the pooled start-aura effect for an attribute at (1000, 0, 1000), rotated by
    /// Quaternion.Euler(Vector3.one), which is one degree about each axis. Any attribute without a
    /// case returns null, so callers must handle a missing effect.
    /// </summary>
    public static GameObject LoadAuraEffect(ATTRIBUTE attribute)
    {
        switch (attribute)
        {
            case ATTRIBUTE.NONE:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_none", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.FIRE:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_fire", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.AQUA:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_water", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.EARTH:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_earth", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.WIND:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_wind", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.LIGHT:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_light", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.DARK:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_dark", Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            default:
                return null;
        }
    }
    /// <summary>
    /// Picks up to five hired characters whose attribute fits the team's attribute mask and who are
    /// assigned to TeamIndex. TeamType 0 reads the defence team assignment and any other value
    /// reads the attack team assignment.
    /// </summary>
    public static Character[] GetMultiPVPTeam(int TeamIndex, int TeamType = 0)
    {
        // The table value is read as a bit mask of allowed attributes, so several attributes can
        // share one team.
        int team_attribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + TeamIndex.ToString() + "_ATTRIBUTE").Value;

        List<LDCharacterProperty> allCharacter = new List<LDCharacterProperty>();

        foreach( var cha in Singleton<GameManager>.instance.NetdataManager.GetCharacterList())
        {
            if( cha.grade <= 0 ) continue; //Not Hire Character

            LDCharacterProperty cha_property = new LDCharacterProperty(cha.charGrp, cha.grade);

            int attributeBitvalue = ToAttributeBit( (ATTRIBUTE)cha_property.Attribute );

            // A character passes only when its attribute bit is fully inside the mask: with a mask
            // of 0b0110, a bit of 0b0010 passes and 0b1000 does not.
            if( (team_attribute & attributeBitvalue) == attributeBitvalue)
            {
                allCharacter.Add(cha_property);
            }
        }

        // Sorting comes before the cap below, so the five kept are the first five matching
        // characters in this sorted order.
        SortCharBattlePoints(allCharacter, true);

        List<Character> ret = new List<Character>();

        // The loop stops after five characters are collected or the candidates run out. Candidates
        // assigned to another team are skipped and do not count toward the five.
        for(int i =0; i < allCharacter.Count && ret.Count < 5; i++)
        {
            int charTeamType = 0;
            if (TeamType == 0)
            {
                charTeamType = Singleton<GameManager>.instance.NetdataManager.GetMultiPVPDeffenceTeamIndex(allCharacter[i].Evolution_Group_Index);
            }
            else
            {
                charTeamType = Singleton<GameManager>.instance.NetdataManager.GetMultiPVPAttackTeamIndex(allCharacter[i].Evolution_Group_Index);
            }

            if (charTeamType != TeamIndex)
                continue;

            // The returned entries are the live Character records from NetdataManager, not the
            // LDCharacterProperty used for filtering and sorting.
            Character c = Singleton<GameManager>.instance.NetdataManager.GetCharacter(allCharacter[i].Evolution_Group_Index);
            ret.Add(c);
        }

        return ret.ToArray();
    }

    /// <summary>
    /// Returns true only when the dungeon has saved characters and every one that still exists has
    /// saved skill data. A list made only of unknown characters also returns true, because those
    /// entries are skipped.
    /// </summary>
    public static bool teamClientDataVaildCheck(string dungeonID)
    {
        var gManager = GameManager.instance.GamedataManager;

        string[] charList = gManager.GetSaveCharacterListPlayerPrefData(dungeonID);

        if (charList.Length > 0)
        {
            foreach (string charGrp in charList)
            {
                // The saved entries are parsed as integers. A non-numeric entry throws, and an
                // unknown character is skipped.
                Character code = GameManager.instance.NetdataManager.GetCharacter(int.Parse(charGrp));
                if (code == null) continue;
                // The -1 arguments are passed unchanged to the saved-skill lookup. A null result
                // means the character has no saved skills, and the whole saved team is rejected.
                string[] skillData = gManager.GetSaveSkillPlayerPrefData(code.charGrp, -1, -1);

                if (skillData == null)
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Adds one reward icon under addRoot for each item, spirit, asset and jewel, then one for
    /// energy and one for the sanctum ticket when their gain is nonzero. Every icon gets the same
    /// scale, the same first-reward mark and the same four input handlers.
    /// </summary>
    public static void AddChilGameReward(GameReward rewards, GameObject addRoot, GameObject rewardCommon_ItemObj, float itemObjScale = 1f, UIEventListener.VoidDelegate onClick = null, UIEventListener.BoolDelegate onPress = null, UIEventListener.VectorDelegate onDrag = null, UIEventListener.FloatDelegate onScroll = null, RowDataContainer.StageItem.DataSegment stageItemData = null, bool bFirstReward = false)
    {
        foreach (GameReward.CItem item in rewards.items)
        {
            GameObject rewardItemObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            // The prefab's own local scale is multiplied after AddChild, so an itemObjScale of 0.8
            // on a prefab of scale 1 gives 0.8.
            rewardItemObj.transform.localScale = rewardItemObj.transform.localScale * itemObjScale;
            rewardItemObj.GetComponent<Common_Item>().SetCItemInfo(item);
            // The source reward object is stored on the icon so that the click handlers can tell
            // which reward was touched.
            rewardItemObj.GetComponent<ExtraObjectScript>().data = item;
            // The icon name is a three-digit priority string, so comparing names as text orders
            // icons by reward priority.
            rewardItemObj.name = GetRewardPriorityString(item);

            if (bFirstReward == true)
            {
                rewardItemObj.GetComponent<Common_Item>().OnFirstReward();
            }

            // All four handlers are assigned even when null, which replaces any listener the
            // prefab copy already had.
            UIEventListener.Get(rewardItemObj).onClick = onClick;
            UIEventListener.Get(rewardItemObj).onPress = onPress;
            UIEventListener.Get(rewardItemObj).onDrag = onDrag;
            UIEventListener.Get(rewardItemObj).onScroll = onScroll;
        }

        foreach (Spirit spirit in rewards.spirit)
        {
            GameObject rewardSpiritObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardSpiritObj.transform.localScale = rewardSpiritObj.transform.localScale * itemObjScale;
            // Spirits are shown through the currency display with an amount of 0 and the spirit's
            // idx.
            rewardSpiritObj.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.SPIRIT, 0, spirit.idx, true);
            rewardSpiritObj.GetComponent<ExtraObjectScript>().data = spirit;
            rewardSpiritObj.name = GetRewardPriorityString(spirit);

            if (bFirstReward == true)
            {
                rewardSpiritObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardSpiritObj).onClick = onClick;
            UIEventListener.Get(rewardSpiritObj).onPress = onPress;
            UIEventListener.Get(rewardSpiritObj).onDrag = onDrag;
            UIEventListener.Get(rewardSpiritObj).onScroll = onScroll;
        }

        foreach (Asset asset in rewards.assets)
        {
            // Assets with currency 15 or BINGO_COIN get no icon; every other asset does.
            if (asset.currency == 15) continue;
            if (asset.currency == CURRENCY_TYPE.BINGO_COIN) continue;

            GameObject rewardAssetObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardAssetObj.transform.localScale = rewardAssetObj.transform.localScale * itemObjScale;
            rewardAssetObj.GetComponent<Common_Item>().SetAssetInfo(asset, true);
            rewardAssetObj.GetComponent<ExtraObjectScript>().data = asset;
            rewardAssetObj.name = GetRewardPriorityString(asset);

            if (bFirstReward == true)
            {
                rewardAssetObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardAssetObj).onClick = onClick;
            UIEventListener.Get(rewardAssetObj).onPress = onPress;
            UIEventListener.Get(rewardAssetObj).onDrag = onDrag;
            UIEventListener.Get(rewardAssetObj).onScroll = onScroll;
        }

        foreach (Jewel jewel in rewards.jewels)
        {
            GameObject rewardJewelObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardJewelObj.transform.localScale = rewardJewelObj.transform.localScale * itemObjScale;
            rewardJewelObj.GetComponent<Common_Item>().SetJewelInfo(jewel);
            rewardJewelObj.GetComponent<ExtraObjectScript>().data = jewel;
            rewardJewelObj.name = GetRewardPriorityString(jewel);

            if (bFirstReward == true)
            {
                rewardJewelObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardJewelObj).onClick = onClick;
            UIEventListener.Get(rewardJewelObj).onPress = onPress;
            UIEventListener.Get(rewardJewelObj).onDrag = onDrag;
            UIEventListener.Get(rewardJewelObj).onScroll = onScroll;
        }

        // Energy and the sanctum ticket have no ExtraObjectScript data set, and they are named by
        // currency name instead of a priority string.
        if (rewards.energy.gain != 0)
        {
            GameObject rewardEnergyObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardEnergyObj.transform.localScale = rewardEnergyObj.transform.localScale * itemObjScale;
            rewardEnergyObj.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.ENERGY, rewards.energy.gain, 0, true);
            rewardEnergyObj.name = GetCurrencyName(CURRENCY_TYPE.ENERGY, 0);

            if (bFirstReward == true)
            {
                rewardEnergyObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardEnergyObj).onClick = onClick;
            UIEventListener.Get(rewardEnergyObj).onPress = onPress;
            UIEventListener.Get(rewardEnergyObj).onDrag = onDrag;
            UIEventListener.Get(rewardEnergyObj).onScroll = onScroll;
        }

       if (rewards.sanctumTicket.gain != 0)
       {
           GameObject rewardSanctumObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
           rewardSanctumObj.transform.localScale = rewardSanctumObj.transform.localScale * itemObjScale;
           // Currency 33 is passed as a bare number, both for the display and for the name.
           rewardSanctumObj.GetComponent<Common_Item>().SetCurrency(33, rewards.sanctumTicket.gain, 0, true);
           rewardSanctumObj.name = GetCurrencyName(33, 0);

           if (bFirstReward == true)
           {
               rewardSanctumObj.GetComponent<Common_Item>().OnFirstReward();
           }

           UIEventListener.Get(rewardSanctumObj).onClick = onClick;
           UIEventListener.Get(rewardSanctumObj).onPress = onPress;
           UIEventListener.Get(rewardSanctumObj).onDrag = onDrag;
           UIEventListener.Get(rewardSanctumObj).onScroll = onScroll;
       }
    }

    // 해당 아이템 갯수 구하기 (보상품 리스트에서)
    public static int GetItemCountFromGameRewardByItemID(GameReward rewards, long lItemID)
    {
        // Counts the entries in the list whose idx matches. It does not add up any quantities, so
        // two entries with the same ID give 2.
        return rewards.items.FindAll(x => x.idx == lItemID).Count;
    }

    /// <summary>
    /// Returns a sort key for a reward object. Assets with currency 1, 9, 17 or 5 map to "001" to
    /// "004", items map to "004", and every other asset or type, including spirits and jewels, maps
    /// to "999".
    /// </summary>
    public static string GetRewardPriorityString(System.Object Data)
    {
        // The "{0:000}" format pads to three digits, so 1 becomes "001". This keeps text order
        // equal to number order up to 999.
        string ret = string.Format("{0:000}", 999);

        if (Data is Asset)
        {
            Asset asset = Data as Asset;

            switch (asset.currency)
            {
                case 1:
                    ret = string.Format("{0:000}", 1);
                    break;
                case 9:
                    ret = string.Format("{0:000}", 2);
                    break;
                case 17:
                    ret = string.Format("{0:000}", 3);
                    break;
                case 5:
                    ret = string.Format("{0:000}", 4);
                    break;
            }
        }
        else if (Data is GameReward.CItem)
        {
            ret = string.Format("{0:000}", 4);
        }

        return ret;
    }

    /// <summary>
    /// Returns the count of the first asset whose currency equals type. A null reward, a null asset
    /// list or no match gives 0, and any later entries with the same currency are ignored.
    /// </summary>
    public static int GetAssets(GameReward reward, int type)
    {
        if (reward == null) return 0;
        if (reward.assets == null) return 0;

        foreach (var asset in reward.assets)
        {
            if (asset.currency == type)
            {
                return asset.count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds flat stat bonuses from the character's passive aura buffs at or below Grade to
    /// ldPawnStatInfo. Only AURA_PASSIVE auras of type AURA_BUFF that target friends count.
    /// </summary>
    public static void AddStatInfoByPassive(LDPawnStatInfo ldPawnStatInfo, Dictionary<string, Character.Skill> passive, int charGrp, int Grade, int defaultPassiveLevel = 1)
    {
        var passives = TableManager.GetCharSkillsByBelowGrade(charGrp, Grade, 2);
        foreach (var passiveData in passives)
        {
            // The level starts at defaultPassiveLevel and is replaced by the character's stored
            // level when one exists. A default of -1 then overrides both with the aura's table
            // maximum.
            int passiveLevel = defaultPassiveLevel;
            if (passive != null && passive.ContainsKey(passiveData.skill_index.ToString()))
            {
                passiveLevel = passive[passiveData.skill_index.ToString()].level;
            }
            if (defaultPassiveLevel == -1)
            {
                passiveLevel = TableManager.GetAuraMaxLevel(passiveData.skill_index);
            }
            var auraSkill = new LDAuraSkillProperty(passiveData.skill_index, passiveLevel);
            // Target is parsed as an integer index, so a non-numeric Target throws here, before
            // the condition check below.
            var target = TableManager.GetSkillTargetByTargetIndex(int.Parse(auraSkill.Target));
            if (auraSkill.Condition_Type == "AURA_PASSIVE" && auraSkill.Type == "AURA_BUFF")
            {
                bool bParam = false;

                // TARGET_NEAR_FRIEND also contains "FRIEND", so it has to be tested first. Here it
                // counts unless its first target value is "1", and an empty value list counts.
                if (target != null && target.Target_Type == "TARGET_NEAR_FRIEND")
                {
                    if (target.Target_Value.Length > 0)
                    {
                        if (target.Target_Value[0] != "1")
                        {
                            bParam = true;
                        }
                    }
                    else
                    {
                        bParam = true;
                    }
                }
                else if (target != null && target.Target_Type.Contains("FRIEND"))
                {
                    bParam = true;
                }

                if (bParam)
                {
                    // Each non-empty, non-"0" entry in Value is a buff ID, loaded at the same
                    // level as the aura.
                    for (int i = 0; auraSkill.Value != null && i < auraSkill.Value.Count; i++)
                    {
                        if (auraSkill.Value[i] == "0" || string.IsNullOrEmpty(auraSkill.Value[i])) { continue; }
                        LDBuffProperty buffProperty = new LDBuffProperty(long.Parse(auraSkill.Value[i]), passiveLevel);
                        if (buffProperty != null && buffProperty.Values != null && buffProperty.Values.Count > 0)
                        {
                            // Only the first buff value is applied, rounded to the nearest
                            // integer, and only for HP, DEF, ATK, SPC and SPR. Other parameter
                            // types are ignored.
                            var type = TypeConverter.ConvertType(buffProperty.Parameter);
                            switch (type)
                            {
                                case TypeConverter.TYPE.HP:
                                case TypeConverter.TYPE.DEF:
                                case TypeConverter.TYPE.ATK:
                                case TypeConverter.TYPE.SPC:
                                case TypeConverter.TYPE.SPR:
                                    {
                                        ldPawnStatInfo.ApplyData(type, Mathf.RoundToInt(buffProperty.Values[0]), true);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Generates stats from a copy of the character in which each equipment slot keeps only its
    /// level and grade. Jewels are left out, so the result shows the stats without jewel bonuses.
    /// </summary>
    private LDPawnStatInfo GetNoneJewelCharStatInfo(LDCharacterProperty charData, Character jewelCharInfo)
    {
        Character targetCharInfo = new Character();
        targetCharInfo.charGrp = jewelCharInfo.charGrp;
        targetCharInfo.grade = jewelCharInfo.grade;
        targetCharInfo.level = jewelCharInfo.level;
        targetCharInfo.exp = jewelCharInfo.exp;
        targetCharInfo.soulStone = jewelCharInfo.soulStone;
        targetCharInfo.itemAdvance = jewelCharInfo.itemAdvance;

        // New Equip objects are built so the copy's equipment holds no jewel, while the source
        // character is left unchanged.
        targetCharInfo.items = new Dictionary<string, Character.Equip>();
        if (jewelCharInfo.items.Count > 0)
        {
            foreach (string idx in jewelCharInfo.items.Keys)
            {
                Character.Equip targetEquip = jewelCharInfo.items[idx];
                Character.Equip sourceEquip = new Character.Equip();
                sourceEquip.level = targetEquip.level;
                sourceEquip.grade = targetEquip.grade;
                targetCharInfo.items.Add(idx, sourceEquip);
            }
        }
        targetCharInfo.active = jewelCharInfo.active;
        // The skill dictionaries are assigned, not rebuilt, so the copy and the source share the
        // same active and passive dictionaries.
        targetCharInfo.passive = jewelCharInfo.passive;

        LDPawnStatInfo ldPawnStatInfo = CharacterGenerator.GenerateStatInfo(charData, targetCharInfo);

        return ldPawnStatInfo;
    }

    /// <summary>
    /// Formats seven stat lines with NGUI colour tags: a label colour for the name and a value
    /// colour for the number. Passive auras are not included here.
    /// </summary>
    public static string GetCharacterStatsInfoString(LDCharacterProperty charData, Character charInfo)
    {
        LDPawnStatInfo ldPawnStatInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);

        float b_atk = ldPawnStatInfo.GetBasicAttackDamage();
        string dif_b_atk = string.Empty;
        // The green bracketed suffix repeats the same basic value and is left empty when the value
        // is 0. An ATK of 120 gives "120([6BEC62]120[EAEAEA])".
        if (b_atk != 0f)
        {
            dif_b_atk = dif_b_atk + "([6BEC62]" + b_atk.ToString() + "[EAEAEA])";
        }
        float b_def = ldPawnStatInfo.GetBasicDefence();
        string dif_b_def = string.Empty;
        if (b_def != 0f)
        {
            dif_b_def = dif_b_def + "([6BEC62]" + b_def.ToString() + "[EAEAEA])";
        }
        float b_maxHP = ldPawnStatInfo.GetBasicMaxHP();
        string dif_b_hp = string.Empty;
        if (b_maxHP != 0f)
        {
            dif_b_hp = dif_b_hp + "([6BEC62]" + b_maxHP.ToString() + "[EAEAEA])";
        }
        float b_SPA = ldPawnStatInfo.GetBasicMaxMP();
        string dif_b_mp = string.Empty;
        if (b_SPA != 0f)
        {
            dif_b_mp = dif_b_mp + "([6BEC62]" + b_SPA.ToString() + "[EAEAEA])";
        }
        float b_SPC = ldPawnStatInfo.GetBasicStatSPC();
        string dif_b_spc = string.Empty;
        if (b_SPC != 0f)
        {
            dif_b_spc = dif_b_spc + "([6BEC62]" + b_SPC.ToString() + "[EAEAEA])";
        }
        float b_SPR = ldPawnStatInfo.GetBasicStatSPR();
        string dif_b_spr = string.Empty;
        if (b_SPR != 0f)
        {
            dif_b_spr = dif_b_spr + "([6BEC62]" + b_SPR.ToString() + "[EAEAEA])";
        }

        // Attack speed is formatted from the attack cooldown by GetAttackSpeedParse. The other six
        // stats print the float values directly, followed by their suffixes.
        string retString =
            "[EEC891]" + GetStatValueString("ATKSPD") + ": [EAEAEA] " + GetAttackSpeedParse(ldPawnStatInfo.GetAttackCoolDown()) + "\n" +
            "[EEC891]" + GetStatValueString("ATK") + ": [EAEAEA] " + ldPawnStatInfo.GetBasicAttackDamage() + dif_b_atk + "\n" +
            "[EEC891]" + GetStatValueString("DEF") + ": [EAEAEA] " + ldPawnStatInfo.GetBasicDefence() + dif_b_def + "\n" +
            "[EEC891]" + GetStatValueString("HP") + ": [EAEAEA] " + ldPawnStatInfo.GetBasicMaxHP() + dif_b_hp + "\n" +
            "[EEC891]" + GetStatValueString("MP") + ": [EAEAEA] " + ldPawnStatInfo.GetBasicMaxMP() + dif_b_mp + "\n" +
            "[EEC891]" + GetStatValueString("SPC") + ": [EAEAEA] " + ldPawnStatInfo.GetBasicStatSPC() + dif_b_spc + "\n" +
            "[EEC891]" + GetStatValueString("SPR") + ": [EAEAEA] " + ldPawnStatInfo.GetBasicStatSPR() + dif_b_spr;

        return retString;
    }

    /// <summary>
    /// Same layout as GetCharacterStatsInfoString, with no suffixes, but friendly passive aura
    /// buffs are added first at their maximum aura level. Values are cast to int, which truncates:
    /// 123.9 shows as 123.
    /// </summary>
    public static string GetOnlyCharacterStatsInfoString(LDCharacterProperty charData, Character charInfo)
    {
        LDPawnStatInfo ldPawnStatInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
        AddStatInfoByPassive(ldPawnStatInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, -1);

        string retString =
            "[EEC891]" + GetStatValueString("ATKSPD") + ": [EAEAEA] " + GetAttackSpeedParse(ldPawnStatInfo.GetAttackCoolDown()) + "\n" +
            "[EEC891]" + GetStatValueString("ATK") + ": [EAEAEA] " + (int)ldPawnStatInfo.GetBasicAttackDamage() + "\n" +
            "[EEC891]" + GetStatValueString("DEF") + ": [EAEAEA] " + (int)ldPawnStatInfo.GetBasicDefence() + "\n" +
            "[EEC891]" + GetStatValueString("HP") + ": [EAEAEA] " + (int)ldPawnStatInfo.GetBasicMaxHP() + "\n" +
            "[EEC891]" + GetStatValueString("MP") + ": [EAEAEA] " + (int)ldPawnStatInfo.GetBasicMaxMP() + "\n" +
            "[EEC891]" + GetStatValueString("SPC") + ": [EAEAEA] " + (int)ldPawnStatInfo.GetBasicStatSPC() + "\n" +
            "[EEC891]" + GetStatValueString("SPR") + ": [EAEAEA] " + (int)ldPawnStatInfo.GetBasicStatSPR();

        return retString;
    }

    /// <summary>
    /// Returns the six basic stats, truncated to int, in the fixed order ATK, DEF, HP, MP, SPC,
    /// SPR. Anything that reads the array depends on this order.
    /// </summary>
    public static int[] GetCharacterVerifyStat(Character character, LDCharacterProperty charData, LDPawnStatInfo statInfo)
    {
        List<int> retList = new List<int>();

        retList.Add((int)statInfo.GetBasicAttackDamage());
        retList.Add((int)statInfo.GetBasicDefence());
        retList.Add((int)statInfo.GetBasicMaxHP());
        retList.Add((int)statInfo.GetBasicMaxMP());
        retList.Add((int)statInfo.GetBasicStatSPC());
        retList.Add((int)statInfo.GetBasicStatSPR());

        return retList.ToArray();

    }

    /// <summary>
    /// Returns the total battle points. With newActiveSkillLevel at -1, the character is scored as
    /// it is. Otherwise a deep copy is scored, with any table skills it lacks added, so the preview
    /// never changes the real character.
    /// </summary>
    public static int GetCharacterStatStrength(Character character, LDCharacterProperty charData, LDPawnStatInfo statInfo, List<long> SelectActiveSkill = null, int newActiveSkillLevel = -1)
    {
        if (newActiveSkillLevel != -1)
        {
            Character clone = new Character();
            clone.charGrp = character.charGrp;
            clone.level = character.level;
            clone.exp = character.exp;
            clone.grade = character.grade;
            clone.itemAdvance = character.itemAdvance;
            clone.soulStone = character.soulStone;

            // Skills, equipment, jewels and spirit are copied into new objects. Adding preview
            // skills to the clone then leaves the original dictionaries untouched.
            foreach (string key in character.active.Keys)
            {
                Character.Skill data = new Character.Skill();
                data.level = character.active[key].level;
                clone.active.Add(key, data);
            }
            foreach (string key in character.items.Keys)
            {
                Character.Equip data = new Character.Equip();
                data.grade = character.items[key].grade;
                data.level = character.items[key].level;
                if (character.items[key].jewel != null)
                {
                    Jewel jewelData = new Jewel();
                    jewelData.exp = character.items[key].jewel.exp;
                    jewelData.gid = character.items[key].jewel.gid;
                    jewelData.grade = character.items[key].jewel.grade;
                    jewelData.idx = character.items[key].jewel.idx;
                    jewelData.level = character.items[key].jewel.level;
                    jewelData.superGrade = character.items[key].jewel.superGrade;
                    // The jewel stats are copied through ToArray into the new jewel's own list.
                    jewelData.stats.AddRange(character.items[key].jewel.stats.ToArray());
                    data.jewel = jewelData;
                }

                clone.items.Add(key, data);
            }
            foreach (string key in character.passive.Keys)
            {
                Character.Skill data = new Character.Skill();
                data.level = character.passive[key].level;
                clone.passive.Add(key, data);
            }

            // The -1 argument is passed unchanged to GetCharSkills. Skills the character already
            // has are skipped, so only missing ones are added to the clone.
            var characterSkillData = TableManager.GetCharSkills(character.charGrp, character.grade, -1);
            foreach (var skillData in characterSkillData)
            {
                if (skillData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill) // Active
                {
                    if (character.active.ContainsKey(skillData.skill_index.ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        // Load the level of the skill you have already acquired
                        int lvl = 0;
                        lvl = GameManager.instance.NetdataManager.GetMyCharacterSkillLevel(character.charGrp, skillData.skill_index);

                        // This branch runs only when the key is absent, so lvl always ends as
                        // newActiveSkillLevel. A level of 0 is then raised to 1 in the line below.
                        if (!character.active.ContainsKey(skillData.skill_index.ToString()))
                        {
                            lvl = newActiveSkillLevel;
                        }

                        LDSkillProperty skillProperty = new LDSkillProperty(skillData.skill_index, lvl == 0 ? 1 : lvl);

                        // Do not add a basic attack
                        if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK) continue;


                        Character.Skill data = new Character.Skill();
                        data.level = skillProperty.Level;
                        clone.active.Add(skillData.skill_index.ToString(), data);
                    }
                }
                else if (skillData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura) // Passive
                {
                    if (character.passive.ContainsKey(skillData.skill_index.ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        // Load the level of the skill you have already acquired
                        int lvl = GameManager.instance.NetdataManager.GetMyCharacterAuraLevel(character.charGrp, skillData.skill_index);
                        // Missing auras take the owned aura level from NetdataManager, with 0
                        // raised to 1, rather than newActiveSkillLevel.
                        LDAuraSkillProperty skillProperty = new LDAuraSkillProperty(skillData.skill_index, lvl == 0 ? 1 : lvl);

                        Character.Skill data = new Character.Skill();
                        data.level = skillProperty.Level;
                        clone.passive.Add(skillData.skill_index.ToString(), data);
                    }
                }
            }
            if (character.spirit != null)
            {
                Spirit spiritData = new Spirit();
                spiritData.exp = character.spirit.exp;
                spiritData.gid = character.spirit.gid;
                spiritData.idx = character.spirit.idx;
                spiritData.level = character.spirit.level;
                clone.spirit = spiritData;
            }

            // SelectActiveSkill is passed through to the BP calculation together with the clone.
            // With a null list, the calculator's own default applies.
            LDBattlePoint.Result bp = LDBattlePoint.CalculateBP(clone, SelectActiveSkill, TableManager.BpTable);
            return bp.totalBp;
        }
        else
        {
            LDBattlePoint.Result bp = LDBattlePoint.CalculateBP(character, SelectActiveSkill, TableManager.BpTable);
            return bp.totalBp;
        }
    }

    /// <summary>
    /// Sums the battle points of every character, using that character's selected active skill list
    /// when activeSkillList has an entry for its charGrp. Passing -1 means each character is scored
    /// without preview skills.
    /// </summary>
    public static int GetTeamStrength(List<Character> charList, Dictionary<int, List<long>> activeSkillList)
    {
        int totalStrength = 0;

        foreach (LD.Character data in charList)
        {
            LDCharacterProperty charStat = new LDCharacterProperty(data.charGrp, data.grade);
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charStat, data);
            if (activeSkillList.ContainsKey(data.charGrp))
            {
                totalStrength += GetCharacterStatStrength(data, charStat, statInfo, activeSkillList[data.charGrp], -1);
            }
            else
            {
                totalStrength += GetCharacterStatStrength(data, charStat, statInfo, null, -1);
            }
        }
        return totalStrength;
    }

    /// <summary>
    /// Reads the honor reward for attack slots 1 to 4 from the table. Any other index gives 0.
    /// </summary>
    public static int GetPVPHonorPoint(int index)
    {
        switch (index)
        {
            case 1:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT1").Value;
            case 2:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT2").Value;
            case 3:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT3").Value;
            case 4:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT4").Value;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Same slot mapping as GetPVPHonorPoint, but read from the team PvP parameters.
    /// </summary>
    public static int GetPVPVictoryPoint(int index)
    {
        switch (index)
        {
            case 1:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT1").Value;
            case 2:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT2").Value;
            case 3:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT3").Value;
            case 4:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT4").Value;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads the rating reward for attack slots 1 to 4. Any other index gives 0.
    /// </summary>
    public static int GetPVPRatingPoint(int index)
    {
        switch (index)
        {
            case 1:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT1").Value;
            case 2:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT2").Value;
            case 3:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT3").Value;
            case 4:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT4").Value;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Rating gain from the Elo expected score E = 1/(1+10^((other-my)/400)). The result is
    /// floor(K*(1-E)), where K is the RATING2 factor once myPoint reaches PVP_RATING2_POINT and the
    /// RATING1 factor below it. With a K of 32 and equal ratings, E is 0.5, so the gain is 16.
    /// </summary>
    public static int GetPVPRatingPoint(int myPoint, int otherPoint)
    {
        int result = myPoint >= (int)TableManager.GetFixCByParameter("PVP_RATING2_POINT").Value
            ? Mathf.FloorToInt(TableManager.GetFixCByParameter("PVP_RATING2_K_FACTOR").Value * (1f - (1f / (1f + Mathf.Pow(10f, ((float)otherPoint - (float)myPoint) / 400f)))))
            : Mathf.FloorToInt(TableManager.GetFixCByParameter("PVP_RATING1_K_FACTOR").Value * (1f - (1f / (1f + Mathf.Pow(10f, ((float)otherPoint - (float)myPoint) / 400f)))));

        // The gain never drops below 1, even against a much weaker opponent where K*(1-E) floors
        // to 0.
        return Mathf.Max(result, 1);
    }
    /// <summary>
    /// Same Elo calculation as GetPVPRatingPoint, with the team PvP threshold and K factors.
    /// </summary>
    public static int GetTeamPVPRatingPoint(int myPoint, int otherPoint)
    {
        int result = myPoint >= (int)TableManager.GetFixCByParameter("TEAMPVP_RATING2_POINT").Value
            ? Mathf.FloorToInt(TableManager.GetFixCByParameter("TEAMPVP_RATING2_K_FACTOR").Value * (1f - (1f / (1f + Mathf.Pow(10f, ((float)otherPoint - (float)myPoint) / 400f)))))
            : Mathf.FloorToInt(TableManager.GetFixCByParameter("TEAMPVP_RATING1_K_FACTOR").Value * (1f - (1f / (1f + Mathf.Pow(10f, ((float)otherPoint - (float)myPoint) / 400f)))));

        return Mathf.Max(result, 1);
    }

    /// <summary>
    /// Returns the starting team for a dungeon. A PvP dungeon with no members chosen uses the
    /// stored PvP team. Otherwise the team saved for this dungeon is used if it passes
    /// teamClientDataVaildCheck, and the account's last team is used after that. If none applies,
    /// the list is empty.
    /// </summary>
    public static List<Character> GetSelectCharaterTeam(RowDataContainer.DungeonInfo.DataSegment dungeonData)
    {
        List<Character> charList = new List<Character>();
        if (dungeonData.Type == GAME_MODE.PVP && PVPReadyPanel.selectPVPMember == null)
        {
            foreach (Account.Team.Character data in GameManager.instance.NetdataManager.GetPVPTeamInfo().slots)
            {
                Character code = GameManager.instance.NetdataManager.GetCharacter(data.charGrp);
                if (code != null)
                {
                    charList.Add(code);
                }
            }
        }
        else
        {
            if (teamClientDataVaildCheck(dungeonData.DungeonID.ToString()))
            {
                var gManager = GameManager.instance.GamedataManager;
                string[] lastIndex = gManager.GetSaveCharacterListPlayerPrefData(dungeonData.DungeonID.ToString());
                foreach (string charIndex in lastIndex)
                {
                    // The saved list was already parsed by the validity check, so a bad entry
                    // would have thrown there first. Characters that no longer exist are skipped.
                    Character data = GameManager.instance.NetdataManager.GetCharacter(int.Parse(charIndex));
                    if (data != null)
                    {
                        charList.Add(data);
                    }
                }
            }
            else if (GameManager.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
            {
                foreach (Account.Team.Character data in GameManager.instance.NetdataManager.GetAccLastTeamInfo().slots)
                {
                    Character code = GameManager.instance.NetdataManager.GetCharacter(data.charGrp);
                    if (code != null)
                    {
                        charList.Add(code);
                    }
                }
            }
        }
        return charList;
    }

    /// <summary>
    /// Builds a map from charGrp to selected active skill IDs for the characters in list. It
    /// follows the same source order as GetSelectCharaterTeam, then tops each list up with active
    /// skills from the table.
    /// </summary>
    public static Dictionary<int, List<long>> GetSelectSkillData(RowDataContainer.DungeonInfo.DataSegment dungeonData, List<Character> list)
    {
        Dictionary<int, List<long>> retData = new Dictionary<int, List<long>>();

        foreach (Character data in list)
        {
            // Every character starts with an empty list. Duplicate charGrp values in list make Add
            // throw, and characters found by no source keep an empty list.
            retData.Add(data.charGrp, new List<long>());
        }

        if (dungeonData.Type == GAME_MODE.PVP && PVPReadyPanel.selectPVPMember == null)
        {
            foreach (Account.Team.Character accTeamCharInfo in GameManager.instance.NetdataManager.GetPVPTeamInfo().slots)
            {
                Character code = GameManager.instance.NetdataManager.GetCharacter(accTeamCharInfo.charGrp);
                if (code != null && retData.ContainsKey(code.charGrp))
                {
                    // The team slot's skills list is stored directly in the map, so the top-up
                    // below adds to that same list object.
                    retData[code.charGrp] = accTeamCharInfo.skills;

                    // Active 스킬이 2개가 넘지 않도록 검증
                    RowDataContainer.Char_Skill.DataSegment[] datas = TableManager.GetCharSkillsByBelowGrade(code.charGrp, code.grade);
                    for (int i = 0; i < datas.Length; i++)
                    {
                        if (datas[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                        {
                            LDSkillProperty sp = new LDSkillProperty(datas[i].skill_index, code.active.ContainsKey(datas[i].skill_index.ToString()) ? code.active[datas[i].skill_index.ToString()].level : 1);
                            // A table skill is added only if it is of type SKILL_ACTIVE, is not
                            // already present and the list holds fewer than two entries. A list
                            // that already holds two or more is left as it is.
                            if (sp.SkillType == SKILL_TYPE.SKILL_ACTIVE && retData[code.charGrp].Count < 2 && (!retData[code.charGrp].Contains(sp.SkillID)))
                            {
                                retData[code.charGrp].Add(sp.SkillID);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (teamClientDataVaildCheck(dungeonData.DungeonID.ToString()))
            {
                var gManager = GameManager.instance.GamedataManager;
                foreach (Character code in list)
                {
                    if (code == null) continue;

                    if (retData.ContainsKey(code.charGrp))
                    {
                        string[] lastActiveSkills = gManager.GetSaveSkillPlayerPrefData(code.charGrp, -1, -1);

                        foreach (string skillIndex in lastActiveSkills)
                        {
                            // A "0" entry is skipped and adds no skill ID. Every other entry is
                            // parsed as a long and throws if it is not numeric.
                            if (skillIndex != "0")
                            {
                                retData[code.charGrp].Add(long.Parse(skillIndex));
                            }
                        }

                        RowDataContainer.Char_Skill.DataSegment[] datas = TableManager.GetCharSkillsByBelowGrade(code.charGrp, code.grade);
                        for (int i = 0; i < datas.Length; i++)
                        {
                            if (datas[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                            {
                                LDSkillProperty sp = new LDSkillProperty(datas[i].skill_index, code.active.ContainsKey(datas[i].skill_index.ToString()) ? code.active[datas[i].skill_index.ToString()].level : 1);
                                if (sp.SkillType == SKILL_TYPE.SKILL_ACTIVE && retData[code.charGrp].Count < 2 && (!retData[code.charGrp].Contains(sp.SkillID)))
                                {
                                    retData[code.charGrp].Add(sp.SkillID);
                                }
                            }
                        }
                    }
                }
            }
            else if (GameManager.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
            {
                foreach (Account.Team.Character accTeamCharInfo in GameManager.instance.NetdataManager.GetAccLastTeamInfo().slots)
                {
                    Character code = GameManager.instance.NetdataManager.GetCharacter(accTeamCharInfo.charGrp);
                    if (code != null && retData.ContainsKey(code.charGrp))
                    {
                        // Same handling as the PvP branch, but the source is the account's last
                        // team.
                        retData[code.charGrp] = accTeamCharInfo.skills;

                        // Active 스킬이 2개가 넘지 않도록 검증
                        RowDataContainer.Char_Skill.DataSegment[] datas = TableManager.GetCharSkillsByBelowGrade(code.charGrp, code.grade);
                        for (int i = 0; i < datas.Length; i++)
                        {
                            if (datas[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                            {
                                LDSkillProperty sp = new LDSkillProperty(datas[i].skill_index, code.active.ContainsKey(datas[i].skill_index.ToString()) ? code.active[datas[i].skill_index.ToString()].level : 1);
                                if (sp.SkillType == SKILL_TYPE.SKILL_ACTIVE && retData[code.charGrp].Count < 2 && (!retData[code.charGrp].Contains(sp.SkillID)))
                                {
                                    retData[code.charGrp].Add(sp.SkillID);
                                }
                            }
                        }
                    }
                }
            }
        }
        return retData;
    }
}
