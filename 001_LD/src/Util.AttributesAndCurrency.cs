/*
 * Maps character types, attributes, positions, grades and currency type numbers to sprite names,
 * bracketed color tags, Unity colors and localized strings, and works out how a character's
 * attribute relates to a stage's enemies. Most methods are independent switch lookups. The
 * attribute methods share one flag scheme, ToAttributeBit, which GetAttributeStrings,
 * GetAllAttributeBit, GetAttributeRelation and GetAttributeRelationBit use to combine attributes
 * with OR and test them with AND. Enemy roles come from the stage's monster tables, where a
 * distance of 8 marks a tanker, and class values 2 and 1 select defensive or attacking characters.
 * The currency helpers resolve icons and names through table lookups, SetCurrencySprite applies
 * them to sprites, and the shop helpers open or switch shop panels through the GameManager's
 * UIManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///-----------------------------------------------------------------
/// <summary>
/// Util. 유틸리티성 기능을 가진 클래스입니다.
/// </summary>
///-----------------------------------------------------------------
public partial class Util
{
    /// <summary>
    /// 통계정보의 %C에 해당하는 색을 반환한다.
    /// %C : 색상구분값
    /// </summary>
    public static string GetStatValueColor(string statC)
    {
        // Each statC key has a digit from 1 to 6 inside one of several prefixes, and every key
        // with the same digit gets the same tag. The digit order matches the Attribute_1 to
        // Attribute_6 UI codes used in GetAttriduteString. An unrecognized key, including null,
        // goes to the default white tag and does not throw.
        switch (statC)
        {
            case "YOU_1_SPC":
            case "TO_ATTRIBUTE_1":
            case "YOU_1_ATK":
            case "YOU_1_DEF":
            case "ME_1_ATK":
            case "ME_1_DEF":
                return "[FF9600]"; // Attribute: EARTH
            case "YOU_2_SPC":
            case "TO_ATTRIBUTE_2":
            case "YOU_2_ATK":
            case "YOU_2_DEF":
            case "ME_2_ATK":
            case "ME_2_DEF":
                return "[6DB2FF]";// Attribute : AQUA
            case "YOU_3_SPC":
            case "TO_ATTRIBUTE_3":
            case "YOU_3_ATK":
            case "YOU_3_DEF":
            case "ME_3_ATK":
            case "ME_3_DEF":
                return "[FF2020]";// Attribute : FIRE
            case "YOU_4_SPC":
            case "TO_ATTRIBUTE_4":
            case "YOU_4_ATK":
            case "YOU_4_DEF":
            case "ME_4_ATK":
            case "ME_4_DEF":
                return "[32FFDB]";// Attribute : WIND
            case "YOU_5_SPC":
            case "TO_ATTRIBUTE_5":
            case "YOU_5_ATK":
            case "YOU_5_DEF":
            case "ME_5_ATK":
            case "ME_5_DEF":
                return "[FFDF32]";// Attribute : LIGHT
            case "YOU_6_SPC":
            case "TO_ATTRIBUTE_6":
            case "YOU_6_ATK":
            case "YOU_6_DEF":
            case "ME_6_ATK":
            case "ME_6_DEF":
                return "[A282FF]";// Attribute : DARK
            default:
                return "[FFFFFF]"; // FAIL TO GET
        }
    }

    /// <summary>
    /// Picks the square frame sprite by character type. FELLOW and MONSTER share one frame, and an
    /// unlisted type yields an empty name.
    /// </summary>
    public static string GetCharacterFrameSpriteName(CHARACTER_TYPE type)
    {
        switch (type)
        {
            case CHARACTER_TYPE.HERO:
                return "square_edge_hero";
            case CHARACTER_TYPE.FELLOW:
            case CHARACTER_TYPE.MONSTER:
                return "square_edge_plw";
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "square_edge_boss";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// FELLOW, MONSTER and BOSS_MONSTER all resolve to the same icon name, so only HERO differs;
    /// any other type returns an empty string.
    /// </summary>
    public static string GetCharacterTypeIconSpriteName(CHARACTER_TYPE type)
    {
        switch (type)
        {
            case CHARACTER_TYPE.HERO:
                return "icon_hero_01";
            case CHARACTER_TYPE.FELLOW:
                return "icon_fellow_01";
            case CHARACTER_TYPE.MONSTER:
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "icon_fellow_01";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// HERO, FELLOW and MONSTER labels come from UI codes, while BOSS_MONSTER returns the literal
    /// text shown here without any table lookup.
    /// </summary>
    public static string GetCharacterTypeString(CHARACTER_TYPE type)
    {
        switch (type)
        {
            case CHARACTER_TYPE.HERO:
                return TableManager.ParseUICode("Main_UI_15", true);
            case CHARACTER_TYPE.FELLOW:
                return TableManager.ParseUICode("N_D_UI_16", true);
            case CHARACTER_TYPE.MONSTER:
                return TableManager.ParseUICode("Common_UI_8", true);
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "BOSS_MONSTER";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only HERO has its own rebirth sprite; the three other listed types share one name, and
    /// anything else gives an empty string.
    /// </summary>
    public static string GetRebirthSpriteName(CHARACTER_TYPE type)
    {
        switch (type)
        {
            case CHARACTER_TYPE.HERO:
                return "icon_rebirth_hero";
            case CHARACTER_TYPE.FELLOW:
            case CHARACTER_TYPE.MONSTER:
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "icon_rebirth_plw";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the background tint for an attribute from fixed RGBA components. NONE and any
    /// unlisted value get white with alpha 255, as in GetAttriduteColor below.
    /// </summary>
    public static Color GetAttriduteBgColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(109,37,26,255);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(32,67,110,255);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(109,67,26,255);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(23,96,95,255);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(96,89,23,255);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(74,64,103,255);
            default:
                return Variable.GetColor(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// A second, separate per-attribute color set; changing one set does not change the other. The
    /// default is again white with alpha 255.
    /// </summary>
    public static Color GetAttriduteColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(255, 0, 0, 255);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(86,154,255,255);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(255,162,0,255);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(0,255,198,255);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(222,255,0,255);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(152,130,221,255);
            default:
                return Variable.GetColor(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// Grades 1 to 6 each map to a color tag. Any other grade, including 0 or a negative number,
    /// returns "[-]", which is the tag GetAttriduteString places after colored text.
    /// </summary>
    public static string GetGradeColorTag(int grade)
    {
        switch (grade)
        {
            case 1:
                return "[FFFF00]";
            case 2:
                return "[FF9704]";
            case 3:
                return "[D21E4E]";
            case 4:
                return "[379D51]";
            case 5:
                return "[6157ED]";
            case 6:
                return "[951E92]";
            default:
                return "[-]";
        }
    }

    /// <summary>
    /// Circle background per character type. FELLOW and MONSTER return the same name through
    /// separate cases, and unlisted types get an empty string.
    /// </summary>
    public static string GetAttriduteCircleBGSpriteName(CHARACTER_TYPE type)
    {
        switch (type)
        {
            case CHARACTER_TYPE.HERO:
                return "icon_attribute_circle_hero";
            case CHARACTER_TYPE.FELLOW:
                return "icon_attribute_circle_plw";
            case CHARACTER_TYPE.MONSTER:
                return "icon_attribute_circle_plw";
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "icon_attribute_circle_boss";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Ruins icon numbers do not follow attribute order. The default returns the four-letter text
    /// "null", not a null reference, so a caller's null check will not catch it.
    /// </summary>
    public static string GetRuinsAttributeIconName(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return "icon_ruins_06";
            case ATTRIBUTE.AQUA:
                return "icon_ruins_05";
            case ATTRIBUTE.EARTH:
                return "icon_ruins_04";
            case ATTRIBUTE.WIND:
                return "icon_ruins_07";
            case ATTRIBUTE.LIGHT:
                return "icon_ruins_02";
            case ATTRIBUTE.DARK:
                return "icon_ruins_03";
            default:
                return "null";
        }
    }

    /// <summary>
    /// Effect names for the ruins popup, one per attribute. As above, an unknown attribute returns
    /// the text "null".
    /// </summary>
    public static string GetRuinsAttributeEffName(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return "eff_UI_ruins_popup_fire";
            case ATTRIBUTE.AQUA:
                return "eff_UI_ruins_popup_water";
            case ATTRIBUTE.EARTH:
                return "eff_UI_ruins_popup_land";
            case ATTRIBUTE.WIND:
                return "eff_UI_ruins_popup_wind";
            case ATTRIBUTE.LIGHT:
                return "eff_UI_ruins_popup_light";
            case ATTRIBUTE.DARK:
                return "eff_UI_ruins_popup_dark";
            default:
                return "null";
        }
    }

    /// <summary>
    /// Small attribute icons are numbered 01 to 06 in FIRE, AQUA, EARTH, WIND, LIGHT, DARK order.
    /// That differs from the EARTH-first order of the Attribute_N UI codes in GetAttriduteString,
    /// so check both when adding an attribute.
    /// </summary>
    public static string GetAttributeIconName(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return "icon_Attridute_small_01";
            case ATTRIBUTE.AQUA:
                return "icon_Attridute_small_02";
            case ATTRIBUTE.EARTH:
                return "icon_Attridute_small_03";
            case ATTRIBUTE.WIND:
                return "icon_Attridute_small_04";
            case ATTRIBUTE.LIGHT:
                return "icon_Attridute_small_05";
            case ATTRIBUTE.DARK:
                return "icon_Attridute_small_06";
            default:
                return "null";
        }
    }

    public static string[] GetAttributeStrings(int BitData)
    {
        List<string> strings = new List<string>();
        // Walks ATTRIBUTE values 1 through 6 and keeps each one whose flag is fully present in
        // BitData. With BitData 5 (4 | 1), only EARTH and FIRE can pass, since they alone map to 4
        // and 1. Names come out in enum value order, not bit order, and bits that no value 1 to 6
        // produces are ignored.
        for (int i = 1; i < 7; i++)
        {
            if((BitData & ToAttributeBit((ATTRIBUTE)i)) == ToAttributeBit((ATTRIBUTE)i))
            {
                // Uses the uncolored overload, so the returned names carry no color tags.
                strings.Add(GetAttriduteString((ATTRIBUTE)i));
            }
        }

        return strings.ToArray();
    }

	/// <summary>
	/// ORs the flags of ATTRIBUTE values 1 through 6 onto the NONE flag, which is 0. When those
	/// values are the six attributes listed in ToAttributeBit, the result is 1|2|4|8|16|32 = 63.
	/// </summary>
	public static int GetAllAttributeBit()
	{
        int bit = Util.ToAttributeBit(ATTRIBUTE.NONE);
        for (int i = 1; i < 7; i++)
        {
            bit |= ToAttributeBit((ATTRIBUTE)i);
        }
		return bit;
	}

    /// <summary>
    /// With color set, wraps the localized name in a per-attribute hex tag followed by the closing
    /// "[-]"; without it, returns the bare name. Both branches map EARTH to Attribute_1 through
    /// DARK to Attribute_6. An unknown type returns the untagged text "null" in either branch.
    /// </summary>
    public static string GetAttriduteString(ATTRIBUTE type, bool color = false)
    {
        if(color)
        {
            switch (type)
            {
                case ATTRIBUTE.EARTH:
                    return "[B37C53]" + TableManager.ParseUICode("Attribute_1", true) + "[-]";
                case ATTRIBUTE.AQUA:
                    return "[00CCFF]" + TableManager.ParseUICode("Attribute_2", true) + "[-]";
                case ATTRIBUTE.FIRE:
                    return "[B0040B]" + TableManager.ParseUICode("Attribute_3", true) + "[-]";
                case ATTRIBUTE.WIND:
                    return "[00FFCC]" + TableManager.ParseUICode("Attribute_4", true) + "[-]";
                case ATTRIBUTE.LIGHT:
                    return "[D6FF00]" + TableManager.ParseUICode("Attribute_5", true) + "[-]";
                case ATTRIBUTE.DARK:
                    return "[CBCACF]" + TableManager.ParseUICode("Attribute_6", true) + "[-]";
                default:
                    return "null";
            }
        }
        else
        {
            switch (type)
            {
                case ATTRIBUTE.EARTH:
                    return TableManager.ParseUICode("Attribute_1", true);
                case ATTRIBUTE.AQUA:
                    return TableManager.ParseUICode("Attribute_2", true);
                case ATTRIBUTE.FIRE:
                    return TableManager.ParseUICode("Attribute_3", true);
                case ATTRIBUTE.WIND:
                    return TableManager.ParseUICode("Attribute_4", true);
                case ATTRIBUTE.LIGHT:
                    return TableManager.ParseUICode("Attribute_5", true);
                case ATTRIBUTE.DARK:
                    return TableManager.ParseUICode("Attribute_6", true);
                default:
                    return "null";
            }
        }
    }

    /// <summary>
    /// Maps the three positions to icon names. ALL and any other value have no icon and get the
    /// text "null".
    /// </summary>
    public static string GetPositionIconSpriteName(CHARACTER_POSITION type)
    {
        switch (type)
        {
            case CHARACTER_POSITION.FIRST:
                return "icon_front_01";
            case CHARACTER_POSITION.SECOND:
                return "icon_mid_01";
            case CHARACTER_POSITION.THIRD:
                return "icon_rear_01";
            default:
                return "null";
        }
    }

    /// <summary>
    /// Unlike the icon lookup, this also handles ALL, which has its own UI code. The codes for
    /// FIRST to THIRD are the same ones GetPositionLabelName returns unlocalized.
    /// </summary>
    public static string GetPositionString(CHARACTER_POSITION type)
    {
        switch (type)
        {
            case CHARACTER_POSITION.ALL:
                return TableManager.ParseUICode("N_D_UI_9", true);
            case CHARACTER_POSITION.FIRST:
                return TableManager.ParseUICode("N_D_UI_10", true);
            case CHARACTER_POSITION.SECOND:
                return TableManager.ParseUICode("N_D_UI_11", true);
            case CHARACTER_POSITION.THIRD:
                return TableManager.ParseUICode("N_D_UI_12", true);
            default:
                return "null";
        }
    }

    /// <summary>
    /// Returns the UI code itself, not its localized text. ALL is not handled here and yields
    /// "null".
    /// </summary>
    public static string GetPositionLabelName(CHARACTER_POSITION type)
    {
        switch (type)
        {
            case CHARACTER_POSITION.FIRST:
                return "N_D_UI_10";
            case CHARACTER_POSITION.SECOND:
                return "N_D_UI_11";
            case CHARACTER_POSITION.THIRD:
                return "N_D_UI_12";
            default:
                return "null";
        }
    }

    /// <summary>
    /// EARTH, WIND, FIRE and AQUA form a four-step cycle (EARTH to WIND to FIRE to AQUA to EARTH),
    /// and LIGHT and DARK map to each other. NONE or any unknown value comes back unchanged.
    /// </summary>
    public static ATTRIBUTE GetStrongAttribute(ATTRIBUTE attribute)
    {
        switch (attribute)
        {
            case ATTRIBUTE.EARTH:
                return ATTRIBUTE.WIND;
            case ATTRIBUTE.AQUA:
                return ATTRIBUTE.EARTH;
            case ATTRIBUTE.FIRE:
                return ATTRIBUTE.AQUA;
            case ATTRIBUTE.WIND:
                return ATTRIBUTE.FIRE;
            case ATTRIBUTE.LIGHT:
                return ATTRIBUTE.DARK;
            case ATTRIBUTE.DARK:
                return ATTRIBUTE.LIGHT;
            default:
                return attribute;
        }
    }

    /// <summary>
    /// Decides whether a character shows UP, DOWN or NORMAL for a stage. Multi-attribute stages and
    /// unknown character types return NORMAL early. Two special stage patterns decide from the
    /// character's raw attribute and class alone. Otherwise a recommendation row is looked up, and
    /// its strong and weak flag sets are tested against the character's attribute flag.
    /// </summary>
    public static ATTRIBUTE_RELATION GetAttributeRelation(LastDungeonData dungeonData, LDCharacterProperty characterData, StageAttributeInfo stageAttributeInfo)
    {
        // NORMAL is the result on every path that finds no matching rule or data.
        ATTRIBUTE_RELATION attributeRelation = ATTRIBUTE_RELATION.NORMAL;

        // 다중 적 속성은 전체 약/강 표시 안함
        if (stageAttributeInfo.multiAttribute)
            return attributeRelation;

        // 캐릭터 공/탱 정보 가져오기
        RowDataContainer.Char_Type_ID.DataSegment charTypeIDData = TableManager.GetCharTypeIDByTypeID(characterData.TypeID);
        // Type_Class from this row decides which stage side the character is compared against.
        if(null == charTypeIDData)
            return attributeRelation;

        // Stays null when no branch below performs a lookup, and that makes the method return
        // NORMAL.
        RowDataContainer.RecoProperty.DataSegment recoPropertyData = null;

        // 전용 던전 - 신 사원은 Recommend 테이블 안씀
        if ((stageAttributeInfo.tankerAttribute == 0 && stageAttributeInfo.dealerAttribute == 32) ||
            (stageAttributeInfo.dealerAttribute == 0 && stageAttributeInfo.tankerAttribute == 32))
        {
            // Reached when one side has no attribute and the other is exactly 32, the flag
            // ToAttributeBit gives DARK. Only character attribute 5 is judged here: Type_Class 2
            // gives DOWN and Type_Class 1 gives UP. Any other attribute or class leaves
            // recoPropertyData null and ends in NORMAL with no table lookup.
            if (characterData.Attribute == 5 && charTypeIDData.Type_Class == 2)
            {
                attributeRelation = ATTRIBUTE_RELATION.DOWN;
                return attributeRelation;
            }
            else if (characterData.Attribute == 5 && charTypeIDData.Type_Class == 1)
            {
                attributeRelation = ATTRIBUTE_RELATION.UP;
                return attributeRelation;
            }
        }
        else if ((stageAttributeInfo.tankerAttribute == 0 && stageAttributeInfo.dealerAttribute == 16) ||
                 (stageAttributeInfo.dealerAttribute == 0 && stageAttributeInfo.tankerAttribute == 16))
        {
            // Same pattern for a side value of 16, the LIGHT flag, where attribute 6 is the one
            // judged. Type_Class 2 gives DOWN, 1 gives UP, and everything else ends NORMAL.
            if (characterData.Attribute == 6 && charTypeIDData.Type_Class == 2)
            {
                attributeRelation = ATTRIBUTE_RELATION.DOWN;
                return attributeRelation;
            }
            else if (characterData.Attribute == 6 && charTypeIDData.Type_Class == 1)
            {
                attributeRelation = ATTRIBUTE_RELATION.UP;
                return attributeRelation;
            }
        }
        // 혼합형
        else if(stageAttributeInfo.tankerAttribute == 0 && stageAttributeInfo.dealerAttribute != 0)
        {
            // Only the dealer side has an attribute, so the row is looked up with mob type 3 and
            // that attribute, whatever the character's class.
            recoPropertyData = TableManager.GetRecoPropertyByMobTypeMobProperty(3, stageAttributeInfo.dealerAttribute);
        }
        // 혼합형
        else if(stageAttributeInfo.tankerAttribute != 0 && stageAttributeInfo.dealerAttribute == 0)
        {
            // Mirror case: only the tanker side is set, so mob type 3 is used with the tanker
            // attribute.
            recoPropertyData = TableManager.GetRecoPropertyByMobTypeMobProperty(3, stageAttributeInfo.tankerAttribute);
        }
        else
        {
            // Both sides set, or both zero. Class 2 characters are checked against the dealer
            // attribute with mob type 1, and class 1 against the tanker attribute with mob type 2;
            // any other class leaves the row null. For example, tanker 4 and dealer 1 with a class
            // 2 character looks up (1, 1).
            if (charTypeIDData.Type_Class == 2)
            {
                recoPropertyData = TableManager.GetRecoPropertyByMobTypeMobProperty(1, stageAttributeInfo.dealerAttribute);
            }
            else if (charTypeIDData.Type_Class == 1)
            {
                recoPropertyData = TableManager.GetRecoPropertyByMobTypeMobProperty(2, stageAttributeInfo.tankerAttribute);
            }
        }

        // No matching recommendation row means no relation to show.
        if (recoPropertyData == null)
            return attributeRelation;

        if (recoPropertyData != null)
        {
            // Strong is tested before weak, so an attribute present in both sets reports UP. The
            // test requires the whole mask to match. ToAttributeBit returns 0 for NONE or an
            // unlisted value, and such an attribute passes this first test. Example: StrProperty 6
            // (2 | 4) with an EARTH character, flag 4, gives UP.
            if ((recoPropertyData.StrProperty & ToAttributeBit((ATTRIBUTE)characterData.Attribute)) == ToAttributeBit((ATTRIBUTE)characterData.Attribute))
            {
                attributeRelation = ATTRIBUTE_RELATION.UP;
            }
            else if ((recoPropertyData.WeakProperty & ToAttributeBit((ATTRIBUTE)characterData.Attribute)) == ToAttributeBit((ATTRIBUTE)characterData.Attribute))
            {
                // Reached only when the strong set does not contain the character's flag.
                attributeRelation = ATTRIBUTE_RELATION.DOWN;
            }
        }

        return attributeRelation;
    }

    /// <summary>
    /// Collects into one flag set the attributes of the stage enemies selected by a character
    /// class. Class 2 gathers tankers (distance 8), class 1 gathers all other enemies, and any
    /// other class returns 0. Immortal-mode stages read their mobs by stage order; other modes read
    /// link rows by stage ID.
    /// </summary>
    public static int GetAttributeRelationBit(LastDungeonData dungeonData, int characterTypeClass)
    {
        // Starts at the NONE flag, 0, which is also the result when stage data is missing.
        int bit = Util.ToAttributeBit(ATTRIBUTE.NONE);

        // 신 사원인 경우
        if (dungeonData.DungeonData.Type == GAME_MODE.IMMORTAL)
        {
            RowDataContainer.ImmotalTempleMob.DataSegment[] immotalTempleMobDatas = TableManager.GetImmotalTempleMobByAttribute(dungeonData.StageData.StageOrder);
            if (immotalTempleMobDatas == null)
                return bit;

            foreach (RowDataContainer.ImmotalTempleMob.DataSegment immotalTempleMobData in immotalTempleMobDatas)
            {
                // Each mob ID is wrapped in a new LDCharacterProperty, and only its Attribute is
                // read.
                LDCharacterProperty characterData = new LDCharacterProperty(immotalTempleMobData.MobID);
             
                // 신 속성은 제외
                if (characterData.Attribute == 5 || characterData.Attribute == 6)
                    continue;

                // 방어형
                if (characterTypeClass == 2)
                {
                    // Class 2 counts only mobs at distance 8. Because flags are ORed, duplicates
                    // are harmless: two EARTH tankers still add flag 4 once.
                    if (immotalTempleMobData.Distance != 8)
                        continue;

                    Util.AddAttributeBit(ref bit, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));

                }
                // 공격형
                else if (characterTypeClass == 1)
                {
                    // Class 1 counts every mob that is not at distance 8.
                    if (immotalTempleMobData.Distance == 8)
                        continue;

                    Util.AddAttributeBit(ref bit, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));
                }
            }

            return bit;
        }

        // Non-immortal stages use the link table keyed by stage ID instead of stage order.
        RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(dungeonData.StageData.StageID);

        // ERROR : 스테이지의 몬스터 정보를 찾을 수 없음
        if (linkInfos == null)
            return bit;

        foreach (RowDataContainer.LinkInfo.DataSegment linkInfo in linkInfos)
        {
            // Unlike the immortal branch, attributes 5 and 6 are not skipped here.
            if (characterTypeClass == 2)
            {
                if (linkInfo.ColumnDistance != 8)
                    continue;

                // The property is built only for rows that pass the distance filter.
                LDCharacterProperty characterData = new LDCharacterProperty(linkInfo.MonsterID);
                Util.AddAttributeBit(ref bit, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));

            }
            else if (characterTypeClass == 1)
            {
                if (linkInfo.ColumnDistance == 8)
                    continue;

                LDCharacterProperty characterData = new LDCharacterProperty(linkInfo.MonsterID);
                Util.AddAttributeBit(ref bit, Util.ToAttributeBit((ATTRIBUTE)characterData.Attribute));
            }
        }

        return bit;
    }

    /// <summary>
    /// Returns the link rows of a stage that match a class, using the same distance rule as
    /// GetAttributeRelationBit: class 2 keeps distance 8 and class 1 keeps the rest. The list is
    /// never null; it is empty for a missing stage or any other class value.
    /// </summary>
    public static List<RowDataContainer.LinkInfo.DataSegment> GetLinkInfoByTypeClass(long stageID, int typeClass)
    {
        List<RowDataContainer.LinkInfo.DataSegment> resultDatas = new List<RowDataContainer.LinkInfo.DataSegment>();

        RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(stageID);

        // ERROR : 스테이지의 몬스터 정보를 찾을 수 없음
        if (linkInfos == null)
            return resultDatas;

        foreach (RowDataContainer.LinkInfo.DataSegment linkInfo in linkInfos)
        {
            if (typeClass == 2 && linkInfo.ColumnDistance == 8)
            {
                resultDatas.Add(linkInfo);
            }
            else if(typeClass == 1 && linkInfo.ColumnDistance != 8)
            {
                resultDatas.Add(linkInfo);
            }
        }

        return resultDatas;
    }

    /// <summary>
    /// Gives each attribute its own power-of-two flag so sets can be combined with OR and tested
    /// with AND: FIRE 1, AQUA 2, EARTH 4, WIND 8, LIGHT 16, DARK 32. The flag order differs from
    /// the case order, so a flag cannot be derived from the enum value by shifting.
    /// </summary>
    public static int ToAttributeBit(ATTRIBUTE attribute)
    {
        switch (attribute)
        {
            case ATTRIBUTE.NONE:
                return 0;
            case ATTRIBUTE.EARTH:
                return 4;
            case ATTRIBUTE.AQUA:
                return 2;
            case ATTRIBUTE.FIRE:
                return 1;
            case ATTRIBUTE.WIND:
                return 8;
            case ATTRIBUTE.LIGHT:
                return 16;
            case ATTRIBUTE.DARK:
                return 32;
        }

        // NONE and any unlisted value share 0, and every full-mask test in this class treats 0 as
        // contained.
        return 0;
    }

    /// <summary>
    /// Takes the set by ref so the caller's variable is updated in place. Adding a flag that is
    /// already present leaves the set unchanged.
    /// </summary>
    public static void AddAttributeBit(ref int attribute, int bit)
    {
        attribute |= bit;
    }

    /// <summary>
    /// 탱/딜 여부 체크 - 레이드 던전에서
    /// 레이드에서 딜격수를 아군보다 2명 이상 많게 설정하더라도 딜격 속성 몬스터가 2명 이상 나오는 경우가 발생되므로
    /// 다중 속성이 나오는 딜격 속성을 찾아줌.
    /// </summary>
    public static bool IsMultiAttributeTankerDealer(LastDungeonData dungeonData)
    {
        // int.MaxValue means no tanker or dealer attribute has been recorded yet for that role.
        int tankerAttribute = int.MaxValue;
        int dealerAttribute = int.MaxValue;

        // 신 사원인 경우
        if (dungeonData.DungeonData.Type == GAME_MODE.IMMORTAL)
        {
            // Like the branch below and GetAttributeRelationBit, this result is checked for
            // null before the loop.
            RowDataContainer.ImmotalTempleMob.DataSegment[] immotalTempleMobDatas = TableManager.GetImmotalTempleMobByAttribute(dungeonData.StageData.StageOrder);
            if (immotalTempleMobDatas == null)
                return false;

            // Returns true on the first enemy whose attribute differs from the first one recorded
            // for its role. Tankers and dealers are tracked apart, so one tanker attribute plus a
            // different dealer attribute still returns false. Example: tanker attributes 3, 3, 4
            // return true at the third mob.
            foreach (RowDataContainer.ImmotalTempleMob.DataSegment immotalTempleMobData in immotalTempleMobDatas)
            {
                LDCharacterProperty characterData = new LDCharacterProperty(immotalTempleMobData.MobID);

                // 신 속성은 제외
                if (characterData.Attribute == 5 || characterData.Attribute == 6)
                    continue;

                // 탱커
                if (immotalTempleMobData.Distance == 8)
                {
                    // The first tanker seen fixes the attribute that later tankers are compared
                    // against.
                    if (tankerAttribute == int.MaxValue)
                    {
                        tankerAttribute = characterData.Attribute;
                    }
                    else if (tankerAttribute != characterData.Attribute)
                    {
                        return true;
                    }
                }
                // 딜러
                else
                {
                    if (dealerAttribute == int.MaxValue)
                    {
                        dealerAttribute = characterData.Attribute;
                    }
                    else if (dealerAttribute != characterData.Attribute)
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            // Same scan over link rows, except that attributes 5 and 6 are not skipped in this
            // branch.
            RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(dungeonData.StageData.StageID);
            if (linkInfos == null)
                return false;

            foreach (RowDataContainer.LinkInfo.DataSegment linkInfo in linkInfos)
            {
                LDCharacterProperty characterData = new LDCharacterProperty(linkInfo.MonsterID);
                // 탱커라면
                if (linkInfo.ColumnDistance == 8)
                {
                    if (tankerAttribute == int.MaxValue)
                    {
                        tankerAttribute = characterData.Attribute;
                    }
                    else if (tankerAttribute != characterData.Attribute)
                    {
                        return true;
                    }
                }
                // 딜러라면
                else
                {
                    if (dealerAttribute == int.MaxValue)
                    {
                        dealerAttribute = characterData.Attribute;
                    }
                    else if (dealerAttribute != characterData.Attribute)
                    {
                        return true;
                    }
                }
            }
        }

        // Every role held at most one attribute, or the tables listed no enemies.
        return false;
    }

    /// <summary>
    /// Uses the plain class name when the title field is null or empty, a single space, or the text
    /// "0". Otherwise it combines title and class name through the Text_Parameter_Character format,
    /// with the title as the first argument.
    /// </summary>
    public static string GetCharacterName(LDCharacterProperty charData)
    {
        string characterName = string.Empty;

        // 희귀 타이틀 이름이 없거나 " " 혹은 default값 0 인 경우
        if (string.IsNullOrEmpty(charData.ClassFirstName) || charData.ClassFirstName == " " || charData.ClassFirstName == "0")
        {
            characterName = charData.ClassName;
        }
        else
        {
            characterName = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Parameter_Character", false), charData.ClassFirstName, charData.ClassName);
        }

        return characterName;
    }

    /// <summary>
    /// Reads the type icon from the character type table. An unknown type ID yields an empty name,
    /// not null.
    /// </summary>
    public static string GetCharacterRangeTypeSpriteName(int typeID)
    {
        RowDataContainer.Char_Type_ID.DataSegment dataSegment = TableManager.GetCharTypeIDByTypeID(typeID);
        if (dataSegment == null)
        {
            return string.Empty;
        }

        return dataSegment.Type_Icon;
    }

    /// <summary>
    /// Same lookup as above, returning the description field, or an empty string when the type ID
    /// is unknown.
    /// </summary>
    public static string GetCharacterRangeTypeString(int typeID)
    {
        RowDataContainer.Char_Type_ID.DataSegment dataSegment = TableManager.GetCharTypeIDByTypeID(typeID);
        if (dataSegment == null)
        {
            return string.Empty;
        }

        return dataSegment.Type_ID_Desc;
    }

    /// <summary>
    /// Sorts grades into three types: 2 or lower (including 0 and negatives) is NORMAL, exactly 3
    /// is ELITE, and 4 or higher is BOSS. Example: grade 3 fails the first test and passes the
    /// second, so it is ELITE.
    /// </summary>
    public static MONSTER_TYPE GetMonsterType(int monsterGrade)
    {
        if (monsterGrade <= 2)
        {
            return MONSTER_TYPE.NORMAL;
        }
        else if (monsterGrade <= 3)
        {
            return MONSTER_TYPE.ELITE;
        }

        return MONSTER_TYPE.BOSS;
    }

    /// <summary>
    /// Builds the UI code by appending the grade number, so grade 4 looks up "Monster_Grade_UI_4".
    /// No range check is made.
    /// </summary>
    public static string GetMonsterGradeName(int monsterGrade)
    {
        return TableManager.ParseUICode("Monster_Grade_UI_" + monsterGrade, true);
    }

    /// <summary>
    /// NORMAL has no circle sprite and returns empty, the same as an unknown type.
    /// </summary>
    public static string GetMonsterGradeSpriteName(MONSTER_TYPE type)
    {
        switch (type)
        { 
            case MONSTER_TYPE.NORMAL:
                return string.Empty;
            case MONSTER_TYPE.ELITE:
                return "icon_circle_elite";
            case MONSTER_TYPE.BOSS:
                return "icon_circle_boss";
            default:
                return string.Empty;
        }

    }

    /// <summary>
    /// Unity Color takes channels from 0 to 1, so each 8-bit value is divided by 255, and the
    /// three-argument constructor sets alpha to 1. Unknown positions, including ALL, get white.
    /// </summary>
    public static Color GetPositionLabelColor(CHARACTER_POSITION type)
    {
        switch (type)
        {
            case CHARACTER_POSITION.FIRST:
                return new Color(132.0f / 255.0f, 9.0f / 255.0f, 21.0f / 255.0f);
            case CHARACTER_POSITION.SECOND:
                return new Color(9.0f / 255.0f, 103.0f / 255.0f, 132.0f / 255.0f);
            case CHARACTER_POSITION.THIRD:
                return new Color(9.0f / 255.0f, 143.0f / 255.0f, 9.0f / 255.0f);
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// 재화값 설정시 필수 데이터 가져오기
    /// </summary>
    public static void SetCurrencySprite(int currencyType, int currencyValue, UISprite itemIconSprite, UISprite bgSprite, UISprite itemBgSprite = null)
    {
        // Colors are reset to white first because only some branches below set a tint. Without
        // this reset, a sprite whose color was changed earlier would keep that tint.
        bgSprite.color = Color.white;
        if(itemBgSprite != null)
        {
            itemBgSprite.color = Color.white;
        }

        //Get Icon
        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, GetCurrencyIconSpriteName(currencyType, currencyValue, (itemIconSprite.width >= 33)));

        // The icon is set before the switch, using the large variant when the icon sprite is at
        // least 33 wide. The switch then only sets the frame and the optional item background.
        switch (currencyType)
        {
            // Type 5 shows an item: the plw square frame plus an item background tinted from the
            // color row of the item's sub-type. A missing item or color row leaves that background
            // white from the reset above.
            case 5:
                Singleton<GameManager>.instance.UIManager.SetIcon(bgSprite, "square_edge_plw");
                if(itemBgSprite != null)
                {
                    itemBgSprite.gameObject.SetActive(true);
                    Singleton<GameManager>.instance.UIManager.SetIcon(itemBgSprite, "material_bg_02");

                    // Get ItemListData
                    RowDataContainer.ItemList.DataSegment itemListData = TableManager.GetItemListByItemID(currencyValue);
                    // Get ColorSetData
                    RowDataContainer.ItemColor.DataSegment colorData = itemListData != null ? TableManager.GetItemColorByID(itemListData.ItemSubType) : null;
                    if (colorData != null)
                    {
                        itemBgSprite.color = GetItemColor(colorData);
                    }
                }
                break;
            // Types 9 and 21 use the goods bar frame and hide the item background.
            case 9:
            case 21:
                Singleton<GameManager>.instance.UIManager.SetIcon(bgSprite, "main_goods_info_bar");
                if (itemBgSprite != null)
                {
                    itemBgSprite.gameObject.SetActive(false);
                }
                break;
            
            // Types 2 and 6 share the twinkle frame, recolored here, and hide the item background.
            case 2:
            case 6:
                Singleton<GameManager>.instance.UIManager.SetIcon(bgSprite, "twinkle_frame");
                bgSprite.color = Variable.GetColor(0, 153f/255f, 223f/255f);
                if (itemBgSprite != null)
                {
                    itemBgSprite.gameObject.SetActive(false);
                }
                break;
            // Every other type uses the twinkle frame with an explicit white color and hides the
            // item background.
            default:
                Singleton<GameManager>.instance.UIManager.SetIcon(bgSprite, "twinkle_frame");
                bgSprite.color = Variable.GetColor(255, 255, 255);

                if (itemBgSprite != null)
                {
                    itemBgSprite.gameObject.SetActive(false);
                }
                break;
        }
    }

    // Get Resource Icon SpriteName
    public static string GetCurrencyIconSpriteName(int currencyType, int value = 0, bool isBigSize = false)
    {
        // Maps a currency type to an icon name. Some types have large and small variants chosen by
        // isBigSize, and types 5, 9 and 21 use value as a table key. Types 2 and 6 share icons, as
        // they do in the frame, name and shop helpers.
        switch (currencyType)
        {
            case 1:
                if (isBigSize)
                    return "icon_gold_02";
                else
                    return "icon_gold";
            case 2:
            case 6:
                if (isBigSize)
                    return "icon_market_diamond_01";
                else
                    return "icon_diamond";
            case 3:
                return "icon_heart";
            case 4:
                return "icon_cash";
            case 5:
                // 해당 아이템 이미지로
                RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(value);
                // Type 5 uses the item's own image and falls back to the large gold icon when the
                // item ID is unknown.
                if (itemData != null)
                {
                    return itemData.Image;
                }
                return "icon_gold_02";
            case 7:
                return "icon_VIP_coin";
            case 8:
                if (isBigSize)
                    return "icon_market_energy_01";
                else
                    return "icon_energy";
            case 9:
            case 21:
                // Types 9 and 21 treat value as a character group index and build a property at
                // the group's start grade to read its square icon; the table is queried twice. An
                // unknown group breaks out of the switch to the diagnostic return below.
                if (TableManager.GetChar_ListByCharGroupIndex(value) != null)
                {
                    LDCharacterProperty charData = new LDCharacterProperty(value, TableManager.GetChar_ListByCharGroupIndex(value).Start_Grade);
                    return charData.CharacterIcon_Sq;
                }
                break;
            case 22:
                return "icon_EVENT";
            case 10:
                return "guild_point";
            case 11:
                return string.Empty;
            case 12:
                return "icon_train_ticket";
            case 17:
                return "icon_skip_ticket";
            case 20:
                return "guild_dungeon_asset";
            case 15:
            case 16:
                return "icon_XP";
            case 19:
                return "icon_pvp_coin";
            case 18:
                return "icon_pvp_ticket";
            case 23:
                return "character_pick_ticket";
            case 24:
                return "3star_choice_ticket";
            case 29:
                return "jewel_gacha_ticket";
            case 30:
                return "jewel_choice_ticket";
            case 25:
            case 26:
                return "icon_ruins_box";
            case 27:
                return "icon_bless_stone";
            case 33:
                return "icon_refresh_coin";
            case 34:
                return "spirit_gatcha_ticket";
            case 35:
                return "spirit_choice_ticket";
            case 31:
                return "icon_pvpmulti_ticket";

            case 32:
                return "icon_victorycoin";

            // Unknown types return a readable text containing the number instead of an empty name;
            // for example, type 99 gives "GetCurrencyIconSpriteName : 99".
            default:
                return "GetCurrencyIconSpriteName : " + currencyType;
        }

        // Reached only through the break in the 9/21 case when no character group matches.
        return "GetCurrencyIconSpriteName : " + currencyType;
    }

    // Get Resource Name
    public static string GetCurrencyName(int currencyType, long Value = 0)
    {
        // Most types use "Currency_UI_" plus the type number; for example, type 12 reads
        // Currency_UI_12. Types not listed in any case end the same way, through the return after
        // the switch.
        switch (currencyType)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 7:
            case 8:
            case 10:
            case 11:
            case 12:
            case 16:
            case 17:
            case 19:
            case 20:
            case 25:
            case 26:
            case 27:
            case 32:
            case 33:
                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            // Type 6 uses the same name code as type 2.
            case 6:
                return TableManager.ParseUICode("Currency_UI_" + 2, true);
            case 9:
            case 21:
                // For 9 and 21, Value is narrowed to int and used as a character group index. The
                // name is the class name at the group's start grade, with the generic currency
                // name as fallback.
                if (TableManager.GetChar_ListByCharGroupIndex((int)Value) != null)
                {
                    LDCharacterProperty dialogCharData = new LDCharacterProperty((int)Value, TableManager.GetChar_ListByCharGroupIndex((int)Value).Start_Grade);
                    return dialogCharData.ClassName;
                }
                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            case 18:
                return TableManager.ParseUICode("Currency_UI_18", true);
            // For 23 and 24, a nonzero Value is an item ID in the reward-character table, and the
            // first row's ItemName is used. A zero Value, no rows or a null name falls back to the
            // generic name. The lookup runs up to three times and reads element 0, so a non-null
            // result must contain at least one row.
            case 23:
            case 24:
                if(Value != 0 && TableManager.GetRewardCharacterByItemID(Value) != null
                    && TableManager.GetRewardCharacterByItemID(Value)[0].ItemName != null)
                    return TableManager.GetRewardCharacterByItemID(Value)[0].ItemName;

                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            // Type 29 follows the same rule using the reward-jewel table.
            case 29:
                if (Value != 0 && TableManager.GetRewardJewelByItemID(Value) != null
                    && TableManager.GetRewardJewelByItemID(Value)[0].ItemName != null)
                    return TableManager.GetRewardJewelByItemID(Value)[0].ItemName;

                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            // Type 30 repeats the type 29 lookup on the reward-jewel table, with its own fallback
            // code.
            case 30:
                if (Value != 0 && TableManager.GetRewardJewelByItemID(Value) != null
                    && TableManager.GetRewardJewelByItemID(Value)[0].ItemName != null)
                    return TableManager.GetRewardJewelByItemID(Value)[0].ItemName;

                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            // Types 34 and 35 use the reward-spirit table in the same way.
            case 34:
                if (Value != 0 && TableManager.GetRewardSpiritByItemID(Value) != null
                    && TableManager.GetRewardSpiritByItemID(Value)[0].ItemName != null)
                    return TableManager.GetRewardSpiritByItemID(Value)[0].ItemName;

                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            case 35:
                if (Value != 0 && TableManager.GetRewardSpiritByItemID(Value) != null
                    && TableManager.GetRewardSpiritByItemID(Value)[0].ItemName != null)
                    return TableManager.GetRewardSpiritByItemID(Value)[0].ItemName;

                return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
            // Type 5 returns the item's name, or the fixed text "ITEM" when the ID has no row.
            case 5:
                // 해당 아이템 이름으로
                RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(Value);
                if (itemData != null)
                {
                    return itemData.Name;
                }
                return "ITEM";
        }

        // Types with no case above still get a name from their Currency_UI code.
        return TableManager.ParseUICode("Currency_UI_" + currencyType, true);
    }

    /// <summary>
    /// True exactly for the types that ShowCurrencyShop handles with their own cases (1, 2, 6 and
    /// 8). Any other type would reach its gold-shop default.
    /// </summary>
    public static bool IsCurrencyShop(int currencyType)
    {
        switch (currencyType)
        {
            case 1:
            case 2:
            case 6:
            case 8:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Types 1 and 8 open their own shop panels, 2 and 6 open shop category group 1, and any other
    /// type opens the gold shop panel.
    /// </summary>
    public static void ShowCurrencyShop(int currencyType)
    {
        switch(currencyType)
        {
            case 1:
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL);
                break;
            case 8:
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_SHOP_PANEL);
                break;
            case 2:
            case 6:
                ShowShop_CategoryGroup(1);
                break;
            default:
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL);
                break;
        }
    }

    /// <summary>
    /// When no shop panel exists, opens one on the requested category group. When one exists, it
    /// hides the shop popup panel and switches the existing panel's category without calling
    /// ShowPanel again. That panel object must carry a ShopPanel component.
    /// </summary>
    public static void ShowShop_CategoryGroup(int categoryGroup)
    {
        GameObject shopPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL);
        if (shopPanel == null)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, categoryGroup);
            return;
        }

        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
        shopPanel.GetComponent<ShopPanel>().ShowShopPanel(categoryGroup);
    }

    /// <summary>
    /// Wraps a single currency type and count into one-element arrays and forwards every other
    /// argument unchanged to RegistCurrencysButton, so the single and multiple forms share one code
    /// path.
    /// </summary>
    public static void RegistCurrencyButton(int currencyType, int currencyCount, long currencyValue = 0, GameObject button = null, UIEventListener.VoidDelegate buyAbleClick = null, UIEventListener.VoidDelegate buyNotAbleClick = null, int vipAbleButtonType = 0, int buyCheckPopupType = 0, int tutorialType = -1)
    {
        RegistCurrencysButton(new int[] { currencyType }, new int[] { currencyCount }, currencyValue, button, buyAbleClick, buyNotAbleClick, vipAbleButtonType, buyCheckPopupType, tutorialType);

    }
}
