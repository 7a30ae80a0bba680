/*
 * Maps spirit grades 1 to 5 to icon sprite names, localized class labels and three UI colors. It
 * also builds spirit skill title and description text by chaining table lookups, and loads a
 * spirit's effect prefab and attaches it to an owner pawn. It holds small shared helpers too: a
 * dungeon type label, random number wrappers and an English ordinal suffix. The text helpers fall
 * back to an empty string when a table row or case is missing, the color helpers fall back to
 * white for an unknown grade, and the pawn helper returns null on any failed step.
 */
using UnityEngine;


public partial class Util {
    /**
     *  등급 아이콘 Sprite 이름 리턴.
    */
    public static string GetSpiritGradeIconSpriteName(int grade) {
        // The suffix numbering runs opposite to the grade: grade 1 uses "_05" and grade 5 uses
        // "_01". Grades outside 1 to 5, including 0, return an empty name.
        switch (grade) {
        case 1:
            return "icon_elerank_05";
        case 2:
            return "icon_elerank_04";
        case 3:
            return "icon_elerank_03";
        case 4:
            return "icon_elerank_02";
        case 5:
            return "icon_elerank_01";
        default:
            return string.Empty;
        }
    }


    /**
     *  등급에 따른 문자열 리턴.
    */
    public static string GetSpiritGradeLabel(int grade) {
        // Grades 1 to 5 map to UI codes for C, B, A, S and SS in that order, resolved through
        // TableManager.ParseUICode. Any other grade returns an empty string without a lookup.
        switch (grade) {
        case 1:
            return TableManager.ParseUICode("Spirit_Class_C");
        case 2:
            return TableManager.ParseUICode("Spirit_Class_B");
        case 3:
            return TableManager.ParseUICode("Spirit_Class_A");
        case 4:
            return TableManager.ParseUICode("Spirit_Class_S");
        case 5:
            return TableManager.ParseUICode("Spirit_Class_SS");
        default:
            return string.Empty;
        }
    }


    /**
     *  등급별 배경색 리턴.
    */
    public static Color GetSpiritBackColor(int grade) {
        // Each channel is a byte value divided by 255f to give the 0 to 1 range Color uses; for
        // example, 131 / 255f is about 0.514. An unknown grade gets Color.white, the same color as
        // grade 1.
        switch (grade) {
        case 1:
            return Variable.GetColor(255 / 255f, 255 / 255f, 255 / 255f);
        case 2:
            return Variable.GetColor(131 / 255f, 255 / 255f, 100 / 255f);
        case 3:
            return Variable.GetColor(100 / 255f, 224 / 255f, 255 / 255f);
        case 4:
            return Variable.GetColor(1.25f, 190 / 255f, 255 / 255f);
        case 5:
            return Variable.GetColor(255 / 255f, 100 / 255f, 100 / 255f);
        default:
            return Color.white;
        }
    }

    /**
     *  등급별 이름색 리턴.
    */
    public static Color GetSpiritNameColor(int grade) {
        // Uses the same byte-over-255 scheme as the background colors; grade 1 and unknown grades
        // both come out white.
        switch (grade) {
        case 1:
            return Variable.GetColor(255 / 255f, 255 / 255f, 255 / 255f);
        case 2:
            return Variable.GetColor(231 / 255f, 255 / 255f, 29 / 255f);
        case 3:
            return Variable.GetColor(149 / 255f, 255 / 255f, 234 / 255f);
        case 4:
            return Variable.GetColor(255 / 255f, 190 / 255f, 242 / 255f);
        case 5:
            return Variable.GetColor(255 / 255f, 185 / 255f, 84 / 255f);
        default:
            return Color.white;
        }
    }


    /**
     *  등급별 이름 배경색 리턴.
    */
    public static Color GetSpiritNameBackColor(int grade) {
        // Dark tones per grade; for example, grade 3 is (35, 49, 90) over 255. An unknown grade
        // returns white rather than a dark tone, so it differs from every listed grade.
        switch (grade) {
        case 1:
            return Variable.GetColor(60 / 255f, 60 / 255f, 60 / 255f);
        case 2:
            return Variable.GetColor(11 / 255f, 58 / 255f, 12 / 255f);
        case 3:
            return Variable.GetColor(35 / 255f, 49 / 255f, 90 / 255f);
        case 4:
            return Variable.GetColor(64 / 255f, 9 / 255f, 102 / 255f);
        case 5:
            return Variable.GetColor(84 / 255f, 20 / 255f, 20 / 255f);
        default:
            return Color.white;
        }
    }


    /**
     * spirit에 따른 스킬 타이틀 가져오기
     **/
    public static string GetSpiritSkillTilte(RowDataContainer.Spirit.DataSegment spiritData) {
        // spiritData is dereferenced without a check, so it must not be null. The title takes two
        // hops: the spirit's aura ID selects an aura row, whose ApplyID selects an apply row
        // holding Simple_Description.
        RowDataContainer.Skills_Aura.DataSegment aura = TableManager.GetSkillAuraByAuraIndex(spiritData.Skill_Aura_ID);
        if (aura ==null) {
            return string.Empty;
        }

        // A missing row at either hop returns an empty string.
        RowDataContainer.Skills_Aura_Apply.DataSegment skillApply = TableManager.GetSkillAuraApplyByApplyID(aura.ApplyID);
        if (skillApply == null) {
            return string.Empty;
        }

        return skillApply.Simple_Description;
    }


    /**
     * spirit에 따른 스킬 설명
     **/
    public static string GetSpiritSkillDesc(LD.Spirit spiritInfo) {
        // Looks up the static spirit row by the spirit's idx, then the level row by that row's
        // ExpGroup and the spirit's current level. The level row's Aura_Level sets the aura level
        // whose text is built.
        RowDataContainer.Spirit.DataSegment spiritData = TableManager.GetSpiritByIndex(spiritInfo.idx);
        if (spiritData == null) {
            return string.Empty;
        }

        RowDataContainer.Spirit_Level.DataSegment spiritLevelData = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup, spiritInfo.level);
        if (spiritLevelData == null) {
            return string.Empty;
        }

        LDAuraSkillProperty auraSkill = new LDAuraSkillProperty(spiritData.Skill_Aura_ID, spiritLevelData.Aura_Level);
        if (auraSkill == null) {
            return string.Empty;
        }

        // The description is formatted against a newly constructed LDPawnStatInfo rather than any
        // pawn's own stats.
        return LDStringWrapper.ParseAuraDescription(auraSkill, spiritLevelData.Aura_Level, new LDPawnStatInfo());
    }


    /**
     * spirit에 따른 스킬 설명
     **/
    public static string GetSpiritSkillDesc(RowDataContainer.Spirit.DataSegment spiritData, int level = 1) {
        // Takes a static row directly, so a description can be built without an LD.Spirit
        // instance, with the level defaulting to 1. spiritData is dereferenced at once and must
        // not be null.
        RowDataContainer.Spirit_Level.DataSegment spiritLevelData = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup, level);
        if (spiritLevelData == null) {
            return string.Empty;
        }

        LDAuraSkillProperty auraSkill = new LDAuraSkillProperty(spiritData.Skill_Aura_ID, spiritLevelData.Aura_Level);
        if (auraSkill == null) {
            return string.Empty;
        }

        return LDStringWrapper.ParseAuraDescription(auraSkill, spiritLevelData.Aura_Level, new LDPawnStatInfo());
    }


    /**
     * spirit 이펙드 생성
     **/
    public static LDPawnSpirit GenerateSpiritPawn(LD.Spirit kSpirit, LDPawn kSpiritOwner) {
        // Nothing is loaded unless TableManager.IsEmptySpirit reports the spirit as non-empty and
        // an owner is given.
        if (TableManager.IsEmptySpirit(kSpirit) == false && kSpiritOwner != null) {
            RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByIndex(kSpirit.idx);
            if (data != null) {
                // The path is the fixed folder plus the row's Effect value, so Effect must name a
                // prefab under that folder.
                GameObject kObj = LDResourceManager.LoadBundlePrefab("Effects/Sharing/spirit/" + data.Effect);
                if (kObj != null) {
                    LDPawnSpirit kPawnSpirit = kObj.GetComponent<LDPawnSpirit>();
                    if (kPawnSpirit != null) {
                        kPawnSpirit.SetSpiritOwner(kSpiritOwner);
                    }

                    // When the prefab has no LDPawnSpirit component, null is returned here as
                    // well, so callers must check the result in every case.
                    return kPawnSpirit;
                }
            }
        }
        return null;
    }


    /**
     *  던전 타입 텍스트.
    */
    public static string GetDungeonTypeString(int type) {
        string labelText = string.Empty;

        // These case labels require the GAME_MODE members to be compile-time constants. Modes that
        // are not listed keep the empty string set above.
        switch (type) {
            case GAME_MODE.NORMAL:
                labelText = TableManager.ParseUICode("Dungeon_Type_0001");
                break;
            case GAME_MODE.TOWER:
                labelText = TableManager.ParseUICode("Dungeon_Type_1001");
                break;
            case GAME_MODE.IMMORTAL:
                labelText = TableManager.ParseUICode("Dungeon_Type_1101");
                break;
            case GAME_MODE.WEEKLY:
                labelText = TableManager.ParseUICode("Dungeon_Type_3001");
                break;
            case GAME_MODE.PVP:
                labelText = TableManager.ParseUICode("Dungeon_Type_1701");
                break;
            case GAME_MODE.MULTI_PVP:
                labelText = TableManager.ParseUICode("Dungeon_Type_1901");
                break;
            case GAME_MODE.FRIEND_BOSS:
                labelText = TableManager.ParseUICode("Dungeon_Type_1401");
                break;
            case GAME_MODE.ST_DUNGEON:
                labelText = TableManager.ParseUICode("Dungeon_Type_3101");
                break;
            case GAME_MODE.SPIRIT_SANCTUM:
                labelText = TableManager.ParseUICode("Dungeon_Type_4001");
                break;
        }

        return labelText;
    }


    /**
     * 랜덤 값 리턴.
     **/
    public static int GetRandomValue(int Min, int Max) {
        // For ints, UnityEngine.Random.Range excludes Max, so (1, 3) returns 1 or 2.
        int result = UnityEngine.Random.Range(Min, Max);

        return result;
    }

    /**
     * 랜덤 값 리턴.
     **/
    public static float GetRandomValue(float Min, float Max) {
        // The float overload includes both ends, so Max itself can be returned.
        float result = UnityEngine.Random.Range(Min, Max);

        return result;
    }
    //=========================================================================.

    /// <summary>
    ///  서수 문자 리턴 1st, 2nd 등.
    /// </summary>
    public static string GetOrdinal(int number) {
        // Only English builds a suffix from the number; every other language returns one fixed UI
        // string whatever the number. In both cases the number itself is not part of the result.
        if (GetLanguage() == LANGUAGE_TYPE.ENG) {
            string strOrdinal = string.Empty;

            // nTen is the last digit and nDeciTen the tens digit: for 23, 23 % 10 = 3 and
            // floor(2.3) % 10 = 2, which gives "rd".
            int nTen = number % 10;
            int nDeciTen = (int)System.Math.Floor((decimal)number / 10) % 10;

            // A tens digit of 1 forces "th", so 11, 12, 13 and 112 become 11th, 12th, 13th and
            // 112th rather than taking st, nd or rd.
            if (nDeciTen == 1) {
                strOrdinal = "th";
            }
            else {
                switch (nTen) {
                case 1:
                    strOrdinal = "st";
                    break;
                case 2:
                    strOrdinal = "nd";
                    break;
                case 3:
                    strOrdinal = "rd";
                    break;
                default:
                    strOrdinal = "th";
                    break;
                }
            }


            return strOrdinal;
        }

        return TableManager.ParseUICode("PVP_UI_15");
    }

    /**
     * 팀 순위 정보.
     **/
    public class CharBattlePoints {
        public LDCharacterProperty charData;
        public LD.Character charInfo;

        public int BattlePoints;
    }


    /**
     *  제한 시간 타입.
    */
    public enum REMAINTIME_LIMIT {
        /// <summary>
        /// The values count up from 0, so LIMIT_HOUR is 1 and LIMIT_MINUTE is 2. Code that stores
        /// these as integers depends on this order.
        /// </summary>
        LIMIT_DAY = 0,
        LIMIT_HOUR,
        LIMIT_MINUTE
    }
}
