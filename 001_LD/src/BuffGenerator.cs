/*
 * Creates a buff or debuff affector on a target from a buff ID and level, then attaches it to the
 * target's affector controller. Generatebuff loads an LDBuffProperty, converts its Parameter to a
 * TypeConverter type, and uses that type to pick the affector class: uncontrollable, slow, damage
 * over time, condition, shield or plain stat buff. Most branches check in the same order: a
 * use-probability roll, an optional LevelCheck, then a resistance roll built from the target's
 * stats. A rejection may show a RESISTANCE or FAIL text over the target pawn, and no affector is
 * attached.
 */
using UnityEngine;

public class BuffGenerator
{
    /// <summary>
    /// Returns the new affector after adding it to the target. Returns null when the target is
    /// missing or dead, the type is undefined, or a roll or level check fails. The caster is
    /// optional: without one, the attacker group and team stay 0 and damage-over-time affectors get
    /// no caster bonus. AttributeIndex, fSPC and fHealRate are assigned unchanged to every affector
    /// this creates.
    /// </summary>
    public static LDAffector_StatBuff Generatebuff(long BuffID, int Level, LDPlayerController kTargetController 
                                                    , LDPlayerController kCasterController = null, int AttributeIndex = 0, float fSPC = 0f, float fHealRate = 1f)
    {
        // A null target, a target in the die state, a target with no stat object, or a target with
        // HP at or below zero gets nothing and sees no feedback text.
        if (kTargetController == null || kTargetController.GetCurrentState() is LDControlState_Die || kTargetController.GetLDPawnStat() == null || kTargetController.GetLDPawnStat().HP <= 0)
        {
            return null;
        }

        // The property is built once from the ID and level, and every later check reads it:
        // probability, BuffIFF, Resistable and Parameter.
        LDBuffProperty mProperty = new LDBuffProperty(BuffID, Level);
        LDAffector_StatBuff result = null;

        // Parameter is converted again at each use below. The case that matches decides both the
        // affector class and which immunity stats go into the resist sum.
        switch (TypeConverter.ConvertType(mProperty.Parameter))
        {
            case TypeConverter.TYPE.UNDIFINED:
                //디버프에 없는 스킬
                break;
            // Crowd-control types all become LDAffector_UnControlable. If the probability roll
            // fails here, nothing is shown on screen.
            case TypeConverter.TYPE.STUN:
            case TypeConverter.TYPE.STONE:
            case TypeConverter.TYPE.SHOCK:
            case TypeConverter.TYPE.FREEZE:
            case TypeConverter.TYPE.STOP:
                // A roll at or below UseProbabillity passes. For example, with UseProbabillity
                // 0.3, a roll of 0.25 continues and a roll of 0.4 ends the case with a null
                // result.
                if (Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    // Only when BuffIFF is 1 does the level check run. For these control types, an
                    // immortal target is also rejected here, so with any other BuffIFF value an
                    // immortal target can still be stunned.
                    if (mProperty.BuffIFF == 1)
                    {
                        if (LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false
                            || kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL))
                        {
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                            return null;
                        }
                    }

                    // The three rates are added together. For example, DEBUFF_IMMUNE 0.1 plus
                    // ALLSTUN_IMMUNE 0.05 plus a stun resist of 0.15 gives 0.3, so a resist roll
                    // of 0.25 blocks the effect.
                    float ResistRate = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.ALLSTUN_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(mProperty.Parameter));
                    // The resist roll only happens when Resistable is 0. Any other value skips
                    // resistance entirely and always creates the affector. A resisted effect shows
                    // text but does not return early, so result stays null.
                    if (mProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= ResistRate)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                    }
                    else
                    {
                        result = new LDAffector_UnControlable();
                        // Without a caster, group index and team number default to 0.
                        result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                        result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                        result.iAttributeIndex = AttributeIndex;
                        result.AttackerSPC = fSPC;
                        result.AttackerHealRate = fHealRate;
                    }
                }
                break;
            // The after-effect variants go through the same gates as the control types but create
            // LDAffector_Slow. Their resist sum leaves out ALLSTUN_IMMUNE.
            case TypeConverter.TYPE.FREEZE_AFTER:
            case TypeConverter.TYPE.STONE_AFTER:
            case TypeConverter.TYPE.SHOCK_AFTER:
            case TypeConverter.TYPE.STUN_AFTER:
                if (Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    if (mProperty.BuffIFF == 1)
                    {
                        if (LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false
                            || kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL))
                        {
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                            return null;
                        }
                    }

                    float ResistRate = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(mProperty.Parameter));
                    if (mProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= ResistRate)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                    }
                    else
                    {
                        result = new LDAffector_Slow();
                        result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                        result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                        result.iAttributeIndex = AttributeIndex;
                        result.AttackerSPC = fSPC;
                        result.AttackerHealRate = fHealRate;
                    }
                }
                break;
            // Damage-over-time types check the immortal condition first, whatever BuffIFF is. An
            // immortal target and a failed probability roll both fall to the else branch below,
            // which shows RESISTANCE.
            case TypeConverter.TYPE.IGNITE:
            case TypeConverter.TYPE.DISEASE:
            case TypeConverter.TYPE.BLEED:
            case TypeConverter.TYPE.POISON:
                if (kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) == false
                    && Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    if (mProperty.BuffIFF == 1 && LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                        return null;
                    }

                    // DOT_IMMUNE takes the place of ALLSTUN_IMMUNE in this resist sum.
                    float ResistRate = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DOT_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(mProperty.Parameter));
                    if (mProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= ResistRate)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                    }
                    else
                    {
                        result = new LDAffector_DotAttack();
                        result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                        result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                        result.iAttributeIndex = AttributeIndex;
                        result.AttackerSPC = fSPC;
                        result.AttackerHealRate = fHealRate;

                        // The caster's bonus is its generic GIVE_DOT plus the GIVE stat for this
                        // element. For example, GIVE_DOT 5 plus GIVE_POISON 3 gives 8 for a poison
                        // effect.
                        if (kCasterController != null)
                        {
                            float AdditionalDamageValue = kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_DOT);
                            switch (TypeConverter.ConvertType(mProperty.Parameter))
                            {
                                case TypeConverter.TYPE.IGNITE:
                                    AdditionalDamageValue += kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_IGNITE);
                                    break;
                                case TypeConverter.TYPE.DISEASE:
                                    AdditionalDamageValue += kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_DISEASE);
                                    break;
                                case TypeConverter.TYPE.BLEED:
                                    AdditionalDamageValue += kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_BLEED);
                                    break;
                                case TypeConverter.TYPE.POISON:
                                    AdditionalDamageValue += kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_POISON);
                                    break;
                            }

                            // LDAffector_DotAttack.DotAttack reads the first AttackValue entry as
                            // this extra damage. With no caster nothing is appended, and that tick
                            // treats the bonus as 0.
                            result.AttackValue.Add(AdditionalDamageValue);
                        }
                    }
                }
                else
                {
                    // This one message covers both an immortal target and a failed probability
                    // roll.
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                }
                break;
            // Silence, confusion, blind and attribute weakening become LDAffector_Condition. They
            // skip the immortal target and show RESISTANCE on every failed gate, the same way the
            // damage-over-time case does.
            case TypeConverter.TYPE.SILENCE:
            case TypeConverter.TYPE.CONFUSION:
            case TypeConverter.TYPE.BLIND:
            case TypeConverter.TYPE.TO_ATTRIBUTE_WEAKEN:
                if (kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) == false
                    && Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    if (mProperty.BuffIFF == 1 && LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                        return null;
                    }


                    float ResistRate = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(mProperty.Parameter));
                    if (mProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= ResistRate)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                    }
                    else
                    {
                        result = new LDAffector_Condition();
                        result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                        result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                        result.iAttributeIndex = AttributeIndex;
                        result.AttackerSPC = fSPC;
                        result.AttackerHealRate = fHealRate;
                    }
                }
                else
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                }
                break;
            // Shields use the same gates but show FAIL instead of RESISTANCE. The level check and
            // the resist roll are still applied to the shield's target.
            case TypeConverter.TYPE.SHIELD:
                if (Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    if (mProperty.BuffIFF == 1 && LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn());
                        return null;
                    }

                    float ResistRate = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(mProperty.Parameter));
                    if (mProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= ResistRate)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn());
                    }
                    else
                    {
                        result = new LDAffector_Shield();
                        result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                        result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                        result.iAttributeIndex = AttributeIndex;
                        result.AttackerSPC = fSPC;
                        result.AttackerHealRate = fHealRate;
                    }
                }
                else
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn());
                }
                break;
            // Damage immunity and immortality also become LDAffector_Condition, which
            // ApplyCondition later turns into a stat condition. Every failed gate shows FAIL.
            case TypeConverter.TYPE.DAMAGE_IMMUNE:
            case TypeConverter.TYPE.IMMORTAL:
                if (Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    if (mProperty.BuffIFF == 1 && LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn());
                        return null;
                    }

                    float ResistRate = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE)
                        + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(mProperty.Parameter));
                    if (mProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= ResistRate)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn());
                    }
                    else
                    {
                        result = new LDAffector_Condition();
                        result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                        result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                        result.iAttributeIndex = AttributeIndex;
                        result.AttackerSPC = fSPC;
                        result.AttackerHealRate = fHealRate;
                    }
                }
                else
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn());
                }
                break;
            // Every other type becomes a plain LDAffector_StatBuff. There is no immortal check and
            // no resist roll, and a failed probability roll shows nothing.
            default:
                if (Util.GetRandomValue(0f, 1f) <= mProperty.UseProbabillity)
                {
                    if (mProperty.BuffIFF == 1 && LevelCheck(Level, kTargetController.GetLDPawnStat().Level) == false)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn());
                        return null;
                    }

                    result = new LDAffector_StatBuff();
                    result.iAttackerGroupIndex = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().GetGroupIndex;
                    result.iAttackerTeamNumber = (kCasterController == null) ? 0 : kCasterController.GetLDPawnStat().TeamNumber;
                    result.iAttributeIndex = AttributeIndex;
                    result.AttackerSPC = fSPC;
                    result.AttackerHealRate = fHealRate;
                }
                break;
        }


        // kProperty has to be set before AddAffector. The affector set AddAffector methods shown
        // here call OnPostInitialize and OnEnterAffector right away, and those read kProperty.
        if (result != null)
        {
            result.kProperty = mProperty;
            kTargetController.affectorController.AddAffector(result);
        }

        // Null here means nothing was attached, either through the rejection paths above or the
        // undefined type.
        return result;
    }


    /// <summary>
    /// Returns false when a buff of lower level than its target fails a random roll. The fail rate
    /// grows with the level gap beyond a table-defined section and is capped by a table limit.
    /// Equal or higher buff levels always pass.
    /// </summary>
    private static bool LevelCheck(int BuffLevel, int TargetLevel)
    {
        if (BuffLevel < TargetLevel)
        {
            // A level gap up to and including this section size never fails.
            int LevelSection = (int)TableManager.GetFixCByParameter("DEBUFF_FAIL_LEVEL_DIFF_SECTION_1").Value;
            if ((TargetLevel - BuffLevel) > LevelSection)
            {
                // For example, with section 5, constant 0.05 and limit 0.5, a level 10 buff on a
                // level 20 target gets (20 - 10 - 5) * 0.05 = 0.25. Min keeps that 0.25, because
                // it is under the limit.
                float FailRate = (TargetLevel - BuffLevel - LevelSection) * TableManager.GetFixCByParameter("DEBUFF_FAIL_LEVEL_DIFF_SECTION_CONSTANT").Value;
                FailRate = Mathf.Min(TableManager.GetFixCByParameter("DEBUFF_FAIL_LEVEL_DIFF_SECTION_LIMIT").Value, FailRate);

                // The comparison is strict, so a roll exactly equal to FailRate still passes, and
                // a FailRate of 0 never fails.
                if (Util.GetRandomValue(0f, 1f) < FailRate)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
