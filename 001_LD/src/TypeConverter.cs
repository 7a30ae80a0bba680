/*
 * Turns stat names given as strings into TYPE values and formats stat values as display text.
 * ConvertType resolves a name through a lazily built name-to-TYPE table. GetValToTypeString then
 * uses that type to pick the format: a two-decimal percentage for ratio stats and a floored
 * integer for everything else. ATTRIBUTE_TYPE numbers the elements that the per-element TYPE
 * members refer to.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TypeConverter
{
    /// <summary>
    /// Members are numbered implicitly from 0 in declaration order, so inserting one shifts every
    /// later value. ConvertType matches the member names themselves, so renaming a member changes
    /// which strings are recognised.
    /// </summary>
    public enum TYPE
    {
        /// <summary>
        /// ConvertType returns this for null, empty or unknown strings, and it is the only type
        /// GetString maps to an empty string.
        /// </summary>
        UNDIFINED = 0,
        HP,
        CUR_HP,
        MP,
        CUR_MP,
        DEF,
        ATK,
        SPC,    // 마법공격력..
        SPR,    // 마법저항력..
        ATKSPD,
        SILENCE,
        STUN,
        STONE,
        SHOCK,
        FREEZE,
        IGNITE,
        DISEASE,
        BLEED,
        POISON,
        CONFUSION,
        SILENCE_IMMUNE,
        STUN_IMMUNE,
        STONE_IMMUNE,
        SHOCK_IMMUNE,
        FREEZE_IMMUNE,
        IGNITE_IMMUNE,
        DISEASE_IMMUNE,
        BLEED_IMMUNE,
        POISON_IMMUNE,
        CONFUSION_IMMUNE,
        CRI_RAT,
        CRIDM_RAT,
        CRI_AVOID,
        CRI_DEF,
        AVD,
        ACC,
        SHIELD,
        VAMP,
        DR,
        DEBUFF_IMMUNE,
        DOT_IMMUNE,
        ALLSTUN_IMMUNE,
        /// <summary>
        /// Attack and defence entries alternate per element, so ME_n_ATK is ME_1_ATK + 2*(n-1) and
        /// ME_n_DEF follows it directly; the YOU_n pairs below use the same layout.
        /// </summary>
        ME_1_ATK,
        ME_1_DEF,
        ME_2_ATK,
        ME_2_DEF,
        ME_3_ATK,
        ME_3_DEF,
        ME_4_ATK,
        ME_4_DEF,
        ME_5_ATK,
        ME_5_DEF,
        ME_6_ATK,
        ME_6_DEF,
        YOU_1_ATK,
        YOU_1_DEF,
        YOU_2_ATK,
        YOU_2_DEF,
        YOU_3_ATK,
        YOU_3_DEF,
        YOU_4_ATK,
        YOU_4_DEF,
        YOU_5_ATK,
        YOU_5_DEF,
        YOU_6_ATK,
        YOU_6_DEF,
        /// <summary>
        /// Six consecutive entries for elements 1 to 6; the YOU_n_SPC, YOU_n_CRI_RAT and
        /// YOU_n_CRIDM_RAT blocks below are laid out the same way.
        /// </summary>
        TO_ATTRIBUTE_1,
        TO_ATTRIBUTE_2,
        TO_ATTRIBUTE_3,
        TO_ATTRIBUTE_4,
        TO_ATTRIBUTE_5,
        TO_ATTRIBUTE_6,
        BLIND,
        BLIND_IMMUNE,
        GOING_HEAL,
        COMING_HEAL,
        COOLTIME_RATE,
        MANACOST_RATE,
        HP_PER_HIT,
        MP_PER_HIT,
        MIN_DAMAGE_UP,
        MIN_DAMAGE_DOWN,
        HP_REGEN_PER_TICK,
        MP_REGEN_PER_TICK,
        DEF_PEN,
        YOU_1_SPC,
        YOU_2_SPC,
        YOU_3_SPC,
        YOU_4_SPC,
        YOU_5_SPC,
        YOU_6_SPC,

        YOU_1_CRI_RAT,
        YOU_2_CRI_RAT,
        YOU_3_CRI_RAT,
        YOU_4_CRI_RAT,
        YOU_5_CRI_RAT,
        YOU_6_CRI_RAT,
        
        YOU_1_CRIDM_RAT,
        YOU_2_CRIDM_RAT,
        YOU_3_CRIDM_RAT,
        YOU_4_CRIDM_RAT,
        YOU_5_CRIDM_RAT,
        YOU_6_CRIDM_RAT,

        DAMAGE_IMMUNE,
        IMMORTAL,
        STOP,
        TAKE_IGNITE,
        TAKE_DISEASE,
        TAKE_BLEED,
        TAKE_POISON,
        TAKE_DOT,
        TARGET_ORDER,
        TO_ATTRIBUTE_WEAKEN,
        GIVE_IGNITE,
        GIVE_DISEASE,
        GIVE_BLEED,
        GIVE_POISON,
        GIVE_DOT,
        DAMAGE_TIMES,
        FREEZE_AFTER,
        STONE_AFTER,
        SHOCK_AFTER,
        STUN_AFTER,

        /// <summary>
        /// Count sentinel, not a stat: the name table stops before it, so the string MAX converts
        /// to UNDIFINED.
        /// </summary>
        MAX
    }

    /// <summary>
    /// Index of the per-element stat arrays: the n of ME_n / YOU_n is the element number n, the
    /// same number as the pawn's AttributeIndex (ATTRIBUTE value), so 0 (no element) is kept free.
    /// </summary>
    public enum ATTRIBUTE_TYPE
    {
        NONE = 0,
        FIRE,
        WATER,
        WIND,
        EARTH,
        ELECTRICITY,
        LIGHT_DARK,

        /// <summary>
        /// Equals 7, one past LIGHT_DARK, so an array sized by it takes element numbers 1 to 6 as
        /// direct indices.
        /// </summary>
        ATTRIBUTE_MAX
    }

    /// <summary>
    /// Built on the first use of TypeByStringDic and then kept for the life of the process.
    /// </summary>
    private static Dictionary<string, TYPE> mTypeByStringDic = null;
    private static Dictionary<string, TYPE> TypeByStringDic
    {
        get
        {
            // Adds one entry per member from 0 up to MAX - 1, keyed by the member name. The lookup
            // is case-sensitive, so atk does not match ATK.
            if (mTypeByStringDic==null){
            mTypeByStringDic = new Dictionary<string, TYPE>();
            for (int i = 0; i<(int)TYPE.MAX; ++i){
                mTypeByStringDic.Add(((TYPE)i).ToString(),(TYPE)i);
            }
            }
            return mTypeByStringDic;
        }
    }
    
    /// <summary>
    /// OPTION TABLE 에서 해당 스트링값으로 GetValue시 나오는 속성의 타입 추출...
    /// </summary>
    /// <param name="strType"> OPTION TABLE 속성 타입 결과</param>
    /// <returns></returns>

    public static TYPE ConvertType(string strType)
    {
        // Example: DEF gives TYPE.DEF, while Def, an empty string or null give UNDIFINED.
        if (!String.IsNullOrEmpty(strType) && TypeByStringDic.ContainsKey(strType))
        {
            return TypeByStringDic[strType];
        }

        return TYPE.UNDIFINED;
    }

    public static string GetString(TYPE type)
    {
        // Every type except UNDIFINED returns the literal text NULL.
        string ret = "NULL";
        switch (type)
        {
            case TYPE.UNDIFINED:
                ret = string.Empty;
                break;
        }
        return ret;
    }

    public static string GetValToTypeString(string strType, float fValue, bool bAbs = false)
    {
        // Applied before any formatting, so -0.25 with bAbs prints like 0.25.
        if (bAbs)
            fValue = Mathf.Abs(fValue);

        switch (ConvertType(strType))
        {
            // Ratio stats: the value is scaled by 100 and printed with two decimals, e.g. 0.155
            // becomes 15.50%. The decimal separator follows the current culture.
            case TYPE.ATKSPD:                   //[1.15f]
            case TYPE.SILENCE_IMMUNE:           //[1.15f]
            case TYPE.STUN_IMMUNE:              //[1.15f]
            case TYPE.STONE_IMMUNE:             //[1.15f]
            case TYPE.SHOCK_IMMUNE:             //[1.15f]
            case TYPE.FREEZE_IMMUNE:            //[1.15f]
            case TYPE.IGNITE_IMMUNE:            //[1.15f]
            case TYPE.DISEASE_IMMUNE:           //[1.15f]
            case TYPE.BLEED_IMMUNE:             //[1.15f]
            case TYPE.POISON_IMMUNE:            //[1.15f]
            case TYPE.CONFUSION_IMMUNE:         //[1.15f]
            case TYPE.CRI_RAT:                  //[1.05f]
            case TYPE.CRIDM_RAT:                //[1.05f]
            case TYPE.CRI_AVOID:                //[1.05f]
            case TYPE.CRI_DEF:                  //[1.05f]
            case TYPE.AVD:                      //[1.05f]
            case TYPE.ACC:                      //[1.05f]
            case TYPE.VAMP:                     //[1.05f]
            case TYPE.DR:                       //[1.05f]
            case TYPE.DEBUFF_IMMUNE:            //[1.05f]
            case TYPE.DOT_IMMUNE:               //[1.05f]
            case TYPE.ALLSTUN_IMMUNE:           //[1.05f]
            case TYPE.BLIND_IMMUNE:             //[1.05f]
            case TYPE.GOING_HEAL:               //[1.05f]
            case TYPE.COMING_HEAL:              //[1.05f]
            case TYPE.COOLTIME_RATE:            //[1.05f]
            case TYPE.MANACOST_RATE:            //[1.05f]
            case TYPE.DEF_PEN:                  //[1.05f]
            case TYPE.YOU_1_CRI_RAT:            //[1.05f]
            case TYPE.YOU_2_CRI_RAT:            //[1.05f]
            case TYPE.YOU_3_CRI_RAT:            //[1.05f]
            case TYPE.YOU_4_CRI_RAT:            //[1.05f]
            case TYPE.YOU_5_CRI_RAT:            //[1.05f]
            case TYPE.YOU_6_CRI_RAT:            //[1.05f]
            case TYPE.YOU_1_CRIDM_RAT:          //[1.05f]
            case TYPE.YOU_2_CRIDM_RAT:          //[1.05f]
            case TYPE.YOU_3_CRIDM_RAT:          //[1.05f]
            case TYPE.YOU_4_CRIDM_RAT:          //[1.05f]
            case TYPE.YOU_5_CRIDM_RAT:          //[1.05f]
            case TYPE.YOU_6_CRIDM_RAT:          //[1.05f]
                return string.Format("{0:0.00}%", fValue * 100.0f);

            // Flat stats: the value is rounded down, e.g. 12.9 prints 12 and -2.3 prints -3.
            case TYPE.HP:
            case TYPE.DEF:
            case TYPE.ATK:
            case TYPE.SILENCE:
            case TYPE.STUN:
            case TYPE.STONE:
            case TYPE.SHOCK:
            case TYPE.FREEZE:
            case TYPE.IGNITE:
            case TYPE.DISEASE:
            case TYPE.BLEED:
            case TYPE.POISON:
            case TYPE.CONFUSION:
            case TYPE.SHIELD:
            case TYPE.ME_1_ATK:
            case TYPE.ME_1_DEF:
            case TYPE.ME_2_ATK:
            case TYPE.ME_2_DEF:
            case TYPE.ME_3_ATK:
            case TYPE.ME_3_DEF:
            case TYPE.ME_4_ATK:
            case TYPE.ME_4_DEF:
            case TYPE.ME_5_ATK:
            case TYPE.ME_5_DEF:
            case TYPE.ME_6_ATK:
            case TYPE.ME_6_DEF:
            case TYPE.YOU_1_ATK:
            case TYPE.YOU_1_DEF:
            case TYPE.YOU_2_ATK:
            case TYPE.YOU_2_DEF:
            case TYPE.YOU_3_ATK:
            case TYPE.YOU_3_DEF:
            case TYPE.YOU_4_ATK:
            case TYPE.YOU_4_DEF:
            case TYPE.YOU_5_ATK:
            case TYPE.YOU_5_DEF:
            case TYPE.YOU_6_ATK:
            case TYPE.YOU_6_DEF:
            case TYPE.TO_ATTRIBUTE_1:
            case TYPE.TO_ATTRIBUTE_2:
            case TYPE.TO_ATTRIBUTE_3:
            case TYPE.TO_ATTRIBUTE_4:
            case TYPE.TO_ATTRIBUTE_5:
            case TYPE.TO_ATTRIBUTE_6:
            case TYPE.BLIND:                    //[1.05f]
            case TYPE.HP_PER_HIT:               //[1.05f]
            case TYPE.MP_PER_HIT:               //[1.05f]
            case TYPE.MIN_DAMAGE_UP:            //[1.05f]
            case TYPE.MIN_DAMAGE_DOWN:          //[1.05f]
            case TYPE.HP_REGEN_PER_TICK:        //[1.05f]
            case TYPE.MP_REGEN_PER_TICK:        //[1.05f]
            case TYPE.YOU_1_SPC:                //[1.05f]
            case TYPE.YOU_2_SPC:                //[1.05f]
            case TYPE.YOU_3_SPC:                //[1.05f]
            case TYPE.YOU_4_SPC:                //[1.05f]
            case TYPE.YOU_5_SPC:                //[1.05f]
            case TYPE.YOU_6_SPC:                //[1.05f]
                return string.Format("{0:0}", Mathf.FloorToInt(fValue));

            // Types not listed above, such as MP, SPC or CUR_HP, and unknown strings print the
            // same way as flat stats.
            case TYPE.UNDIFINED:
            default:
                return string.Format("{0:0}", Mathf.FloorToInt(fValue));
        }
    }

    public static string GetValToTypeStringMinMax(string strType, float fMinValue, float fMaxValue)
    {
        // Only the default branch exists, so every input yields string.Empty whatever its min and
        // max values.
        switch (ConvertType(strType))
        {
            case TYPE.UNDIFINED:
            default:
                return string.Empty;
        }
    }
}
