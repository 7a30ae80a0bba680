/*
 * Summons companion characters and caps how many stay alive. Auto-use is blocked once live summons
 * reach the cap in TypeValueList[3]. Each cast adds new summons, then removes the oldest ones
 * beyond that cap. The finish hook and the per-frame hooks are overridden empty, so their base
 * versions do not run.
 */
using System.Collections.Generic;

public class SKILL_SUMMON : LDSkillEntity
{
    public List<LDPlayerController> SummonedList = new List<LDPlayerController>();

    public override void OnEnter_Ready()
    {
        base.OnEnter_Ready();
    }

    public override bool ValidateTimeOutAutoSkill()
    {
        return false;
    }

    public override bool ValidateAutoSkill()
    {
        bool bRetVal = base.ValidateAutoSkill();

        if (bRetVal == true)
        {
            for (int i = 0; i < SummonedList.Count; ++i)
            {
                // Removes null, pawnless or dead summons. The i-- keeps the index on the element
                // that shifted into place.
                if (SummonedList[i] == null || SummonedList[i].GetLDPawn() == null || SummonedList[i].GetLDPawnStat().HP <= 0)
                {
                    SummonedList.RemoveAt(i);
                    i--;
                }
            }

            // TypeValueList[3] must exist and parse as an int, or int.Parse throws.
            if (SummonedList.Count >= int.Parse(kProperty.TypeValueList[3]))
            {
                bRetVal = false;
            }
        }

        return bRetVal;
    }

    public override bool ValidateCondition()
    {
        bool bRetVal = base.ValidateCondition();

        if (bRetVal == true)
        {
            AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));

            if (arrAffectTargets == null || arrAffectTargets.Length <= 0)
            {
                bRetVal = false;
            }
        }

        return bRetVal;
    }

    public override void OnEnter_Casting()
    {
        base.OnEnter_Casting();
    }

    public override void OnEnter_Affecting()
    {
        if (arrAffectTargets != null)
        {
            if (kProperty.SkillDamageCount == 1 || (kProperty.SkillDamageCount > 1 && iAccumContinuousApplyedCount == 0))
                ProcessInstanceEffect();            

            long SummonCharIndex = long.Parse(kProperty.MainValue);
            // Summons use TypeValueList[0] and a level equal to the skill level plus
            // TypeValueList[1]. TypeValueList[2] is also passed, defaulting to 1 when the list has
            // only two entries.
            SummonedList.AddRange(Util.UseSkillSummon(SummonCharIndex, int.Parse(kProperty.TypeValueList[0]), kProperty.Level + int.Parse(kProperty.TypeValueList[1]), kLDPlayerController, (kProperty.TypeValueList.Count > 2) ? int.Parse(kProperty.TypeValueList[2]) : 1, kLDPlayerController.GetLDPawnStat().CharInfo));
                
            // Each pass removes index i and then steps back, so the oldest summon at index 0 is
            // always the one removed. With a cap of 3 and 5 entries, the two oldest go.
            for (int i = 0; i < SummonedList.Count - int.Parse(kProperty.TypeValueList[3]); ++i)
            {
                if(SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
                {
                    SummonedList[i].GetLDPawnStat().HP = 0;
                    // Die handlers are cleared before PlayDie so dismissing a summon does not run
                    // its death callbacks.
                    SummonedList[i].OnPlayDie = null;
                    SummonedList[i].OnDieCheck = null;                    
                    SummonedList[i].PlayDie();
                    SummonedList.RemoveAt(i);
                    i--;
                }
                else
                {
                    SummonedList.RemoveAt(i);
                    i--;
                }
            }

            // Sets the accumulated count to iContinuousApplyedCount, so a multi-hit skill does not
            // rerun the instance effect.
            iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;
        }

        base.OnEnter_Affecting();
    }

    public override void OnEnter_Finish()
    {

    }

    public override void OnUpdate_Ready()
    {

    }

    public override void OnUpdate_Casting()
    {

    }

    public override void OnUpdate_Affecting()
    {

    }

    public override void OnUpdate_Finish()
    {

    }
}
