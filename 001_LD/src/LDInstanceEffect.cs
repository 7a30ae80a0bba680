/*
 * Evaluates and applies an instance effect tied to a skill entity. A condition part decides which
 * controllers qualify, and an affection part then grants buffs or shortens cooldowns. Initialize
 * must run first, because it stores the instigating entity and property and builds the two target
 * agents that every other method reads. OperationInstanceEffect drives a run: it filters targets
 * by the condition, runs a pre-action over them that may attach an effect prefab or remove a
 * matching buff, and applies the affection values only if that pre-action returns a non-empty
 * string. ValidateCondition answers the condition question without applying anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDInstanceEffect
{
    /// <summary>
    /// Plain data row for one instance effect. The target fields are table indexes read by
    /// CreateTargetAgent, and the type strings pick a branch, where "0" means no condition or no
    /// affection.
    /// </summary>
    public class InstEffectProperty
    {
        public long InstEffectID;

        public int iConditionTarget;
        public string strConditionType;
        public string[] arrConditionValues;

        public int iAffectionTarget;
        public string strAffectionType;
        public string[] arrAffectionValues;

        public InstEffectProperty()
        {

        }
    }

    public TargetBase kTargetAgent_Condition;
    public TargetBase kTargetAgent_Affection;
    public InstEffectProperty kInstEffectProperty;

    public LDSkillEntity kInstigator;

    /// <summary>
    /// Both target agents are built from the instigator's skill property. The fields are assigned
    /// either way, and the method returns false if either agent could not be built or the
    /// instigator is missing.
    /// </summary>
    public bool Initialize(InstEffectProperty kAffectionProperty, LDSkillEntity kInstigatedBy)
    {
        kInstigator = kInstigatedBy;

        kInstEffectProperty = kAffectionProperty;
        kTargetAgent_Condition = CreateTargetAgent(kAffectionProperty.iConditionTarget, kInstigatedBy.kProperty);
        kTargetAgent_Affection = CreateTargetAgent(kAffectionProperty.iAffectionTarget, kInstigatedBy.kProperty);
		
        return ((kTargetAgent_Condition != null) && (kTargetAgent_Affection != null) && kInstigator != null);
    }

    /// <summary>
    /// A negative index yields no agent. Index 0 reuses the skill's own target class, count and
    /// values. A positive index replaces all three with the Skills_Target row, and a missing row
    /// yields null.
    /// </summary>
    public TargetBase CreateTargetAgent(int iConditionIndex, LDSkillProperty kSkillProperty)
    {
        if(iConditionIndex < 0 || kSkillProperty == null)
            return null;

        int iTargetCount = kSkillProperty.TargetCount;
        string strTargetClasName = kSkillProperty.TargetClassName;
        // Copied into an array because the table row path supplies string[] and GenerateTarget
        // takes the same shape.
        string[] TargetValueList = kSkillProperty.TargetValueList.ToArray();

        if(iConditionIndex > 0)
        {
            RowDataContainer.Skills_Target.DataSegment ContitionTargetData = TableManager.GetSkillTargetByTargetIndex(iConditionIndex);
            if(ContitionTargetData == null)
                return null;

            iTargetCount = ContitionTargetData.Target_Count;
            strTargetClasName = ContitionTargetData.Target_Type;
            TargetValueList = ContitionTargetData.Target_Value;
        }

        return TargetGenerator.GenerateTarget(strTargetClasName, iTargetCount, TargetValueList);
    }

    /// <summary>
    /// Searches from the instigator's controller. Returns null when there is no agent or no
    /// controller, and callers treat that as nothing to do.
    /// </summary>
    public LDPlayerController[] FindTargets(TargetBase kTargetAgent)
    {
        if(kTargetAgent == null || kInstigator.kLDPlayerController == null)
            return null;

        return kInstigator.kLDPlayerController.FindTarget(kTargetAgent);
    }

    /// <summary>
    /// Walks the targets in order and returns on the first hit. For BUFF that is the icon of the
    /// first matching buff, and for AURA_HP_RATE it is "0" once a target's HP ratio is at or below
    /// the threshold. Returns null when no targets are found. Returns an empty string both for
    /// condition type "0" and when nothing matched.
    /// </summary>
    public string FindConditionValue(LDPlayerController[] kSkillTargetArray)
    {
        // When the condition target is OWNER, the caller's skill target array is used as given
        // instead of searching with the condition agent.
        LDPlayerController[] kTargets = (kInstEffectProperty.iConditionTarget == (int)TargetProperty.Target.OWNER)? kSkillTargetArray : FindTargets(kTargetAgent_Condition);
        if(kTargets == null)
            return null;

        if(kInstEffectProperty.strConditionType == "0")
            return string.Empty;

        foreach(LDPlayerController kControler in kTargets)
        {
            switch(kInstEffectProperty.strConditionType)
            {
                case "BUFF":
                {
                    LDAffectorsController kAffectorsController = kControler.affectorController;

                    if(kAffectorsController == null)
                        break;

                    AffectorSet[] curAffectorSet = kAffectorsController.GetAffectorSetsToArray();

                    List<string> arrAffectorParam = new List<string>();
                    // Index 0 holds a comma-separated list of buff parameters. For example, "A,B"
                    // matches a stat buff whose Parameter is A or B.
                    arrAffectorParam.AddRange(kInstEffectProperty.arrConditionValues[0].Split(','));

                    if(curAffectorSet != null)
                    {
                        for(int i = 0; i < curAffectorSet.Length; ++i)
                        {
                            Affector[] curAffector = curAffectorSet[i].GetAffectorsToArray();
                            if(curAffector == null)
                                continue;

                            for(int j = 0; j < curAffector.Length; ++j)
                            {
                                if(!(curAffector[j] is LDAffector_StatBuff))
                                    continue;

                                LDBuffProperty kLDAffectorProperty = (curAffector[j] as LDAffector_StatBuff).kProperty;
                                // Only stat buffs whose IE_Identity equals 1 take part in the
                                // match.
                                if(kLDAffectorProperty == null || kLDAffectorProperty.IE_Identity != 1)
                                    continue;

                                // Index 3 is an IFF filter: -1 accepts any BuffIFF, and any other
                                // value must equal it. A BUFF condition therefore needs at least
                                // four condition values.
                                if(arrAffectorParam.Contains(kLDAffectorProperty.Parameter))
                                {
                                    // IFF
                                    if(int.Parse(kInstEffectProperty.arrConditionValues[3]) == -1 || int.Parse(kInstEffectProperty.arrConditionValues[3]) == kLDAffectorProperty.BuffIFF)
                                    {
                                        return kLDAffectorProperty.BuffIcon;
                                    }
                                }
                            }
                        }
                    }
                }
                break;

                case "AURA_HP_RATE":
                {
                    // HP divided by max HP is compared against index 0. For example, 300 of 1000
                    // HP gives 0.3, which passes a threshold of "0.5".
                    if(kInstEffectProperty.arrConditionValues.Length > 0 && (kControler.GetLDPawnStat().HP / kControler.GetLDPawnStat().GetMaxHP()) <= float.Parse(kInstEffectProperty.arrConditionValues[0]))
                    {
                        return "0";
                    }
                }
                break;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs the same checks as FindConditionValue, but collects every qualifying target instead of
    /// stopping at the first. With condition type "0" every candidate qualifies, an unknown type
    /// yields an empty array, and null means no targets were found.
    /// </summary>
    public LDPlayerController[] FindConditionTargets(LDPlayerController[] kSkillTargetArray)
    {
        LDPlayerController[] kTargets = (kInstEffectProperty.iConditionTarget == (int)TargetProperty.Target.OWNER)? kSkillTargetArray : FindTargets(kTargetAgent_Condition);
        if(kTargets == null)
            return null;

        if(kInstEffectProperty.strConditionType == "0")
            return kTargets;

        List<LDPlayerController> TargetList = new List<LDPlayerController>();
        foreach(LDPlayerController kControler in kTargets)
        {
            switch(kInstEffectProperty.strConditionType)
            {
                case "BUFF":
                {
                    LDAffectorsController kAffectorsController = kControler.affectorController;
                    if(kAffectorsController == null)
                        continue;

                    AffectorSet[] curAffectorSet = kAffectorsController.GetAffectorSetsToArray();

                    List<string> arrAffectorParam = new List<string>();
                    arrAffectorParam.AddRange(kInstEffectProperty.arrConditionValues[0].Split(','));

                    if(curAffectorSet != null)
                    {
                        for(int i = 0; i < curAffectorSet.Length; ++i)
                        {
                            Affector[] curAffector = curAffectorSet[i].GetAffectorsToArray();
                            if(curAffector == null)
                                continue;

                            for(int j = 0; j < curAffector.Length; ++j)
                            {
                                if(!(curAffector[j] is LDAffector_StatBuff))
                                    continue;

                                LDBuffProperty kLDAffectorProperty = (curAffector[j] as LDAffector_StatBuff).kProperty;
                                if(kLDAffectorProperty == null || kLDAffectorProperty.IE_Identity != 1)
                                    continue;

                                if(arrAffectorParam.Contains(kLDAffectorProperty.Parameter))
                                {
                                    // IFF
                                    if(int.Parse(kInstEffectProperty.arrConditionValues[3]) == -1 || int.Parse(kInstEffectProperty.arrConditionValues[3]) == kLDAffectorProperty.BuffIFF)
                                    {
                                        TargetList.Add(kControler);
                                        // Leaves only the innermost loop while the loop over
                                        // affector sets continues, so a target whose matching
                                        // buffs sit in more than one set is added once per set.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                break;

                case "AURA_HP_RATE":
                {
                    if(kInstEffectProperty.arrConditionValues.Length > 0 && (kControler.GetLDPawnStat().HP / kControler.GetLDPawnStat().GetMaxHP()) <= float.Parse(kInstEffectProperty.arrConditionValues[0]))
                    {
                        TargetList.Add(kControler);
                    }
                }
                break;
            }
        }

        return TargetList.ToArray();
    }

    /// <summary>
    /// Applies one affection value to each target. BUFFID parses the value as a buff ID and
    /// generates that buff at the instigating skill's level. COOLTIME_REDUCE parses it as an amount
    /// passed to the target's DecreaseCoolDown together with this skill's ID. Any other type does
    /// nothing.
    /// </summary>
    public void ApplyToAffectionTargets(string strAffectionType, string strAffectionParam, LDPlayerController[] kSkillTargetArray)
    {
        LDPlayerController[] kTargets = (kInstEffectProperty.iAffectionTarget == (int)TargetProperty.Target.OWNER)? kSkillTargetArray : FindTargets(kTargetAgent_Affection);
        if(kTargets == null || strAffectionType == "0")
            return;

        // Uses the skill's own Attribute unless it is -1, in which case the instigator pawn's
        // AttributeIndex is used. For example, -1 with a pawn index of 2 gives 2.
        int iOperandType = kInstigator.kProperty.Attribute == -1 ? kInstigator.kLDPlayerController.GetLDPawnStat().AttributeIndex : kInstigator.kProperty.Attribute;

        foreach(LDPlayerController kControler in kTargets)
        {
            if(strAffectionType == "BUFFID")
            {
                // The instigator's SPC and GOING_HEAL stats are read at apply time and passed
                // along with the buff.
                BuffGenerator.Generatebuff(long.Parse(strAffectionParam), kInstigator.kProperty.Level, kControler, kInstigator.kLDPlayerController, iOperandType, 
                                                                                                            kInstigator.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC),
                                                                                                            kInstigator.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL));
            }
            else if(strAffectionType == "COOLTIME_REDUCE")
            {
                LDSkillController kLDSkillController = kControler.skillController;
                if(kLDSkillController == null)
                    continue;

                kLDSkillController.DecreaseCoolDown(float.Parse(strAffectionParam), kInstigator.kProperty.SkillID);
            }
        }
    }

    /// <summary>
    /// Its result gates the affection. It returns an empty string for no targets or affection type
    /// "0". It returns "NONE" when no buff matched or the type is not BUFFID. Otherwise it returns
    /// the Parameter of the first matching buff. The BUFFID match reads the condition values, not
    /// the affection values.
    /// </summary>
    private string ApplyToAffectionPreAction(string strAffectionType, LDPlayerController[] kSkillTargetArray)
    {
        if(kSkillTargetArray == null || kSkillTargetArray.Length <= 0 || strAffectionType == "0")
            return string.Empty;

        foreach(LDPlayerController kControler in kSkillTargetArray)
        {
            if(strAffectionType == "BUFFID")
            {
                LDAffectorsController kAffectorsController = kControler.affectorController;
                if(kAffectorsController == null)
                    continue;

                AffectorSet[] curAffectorSet = kAffectorsController.GetAffectorSetsToArray();

                List<string> arrAffectorParam = new List<string>();
                arrAffectorParam.AddRange(kInstEffectProperty.arrConditionValues[0].Split(','));

                if(curAffectorSet != null)
                {
                    for(int i = 0; i < curAffectorSet.Length; ++i)
                    {
                        Affector[] curAffector = curAffectorSet[i].GetAffectorsToArray();
                        if(curAffector == null)
                            continue;

                        for(int j = 0; j < curAffector.Length; ++j)
                        {
                            if(!(curAffector[j] is LDAffector_StatBuff))
                                continue;

                            LDBuffProperty kLDAffectorProperty = (curAffector[j] as LDAffector_StatBuff).kProperty;
                            if(kLDAffectorProperty == null || kLDAffectorProperty.IE_Identity != 1)
                                continue;

                            if(arrAffectorParam.Contains(kLDAffectorProperty.Parameter))
                            {
                                // IFF
                                if(int.Parse(kInstEffectProperty.arrConditionValues[3]) == -1 || int.Parse(kInstEffectProperty.arrConditionValues[3]) == kLDAffectorProperty.BuffIFF)
                                {
                                    // Index 1, when present and not "0", names an effect prefab
                                    // that is taken from the pool and attached to that target's
                                    // pawn locator.
                                    if(kInstEffectProperty.arrConditionValues.Length > 1 && !string.IsNullOrEmpty(kInstEffectProperty.arrConditionValues[1]) && kInstEffectProperty.arrConditionValues[1] != "0")
                                    {
                                        GameObject curGameObject = LDResourceManager.LoadBundlePrefabUsingPool(kInstEffectProperty.arrConditionValues[1], Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
                                        if(curGameObject != null)
                                        {
                                            kControler.GetLDPawn().EFXAttachToLocator(curGameObject);
                                        }
                                    }

                                    if(kInstEffectProperty.arrConditionValues.Length > 2 && !string.IsNullOrEmpty(kInstEffectProperty.arrConditionValues[2]) && kInstEffectProperty.arrConditionValues[2] != "0")
                                    {
                                        // Index 2 equal to 1 removes the matched buff from the
                                        // target before any affection is applied.
                                        if(int.Parse(kInstEffectProperty.arrConditionValues[2]) == 1)
                                        {
                                            kAffectorsController.RemoveAffector(curAffector[j]);
                                        }
                                    }

                                    // Returns at the first match, so at most one target gets the
                                    // prefab or the removal.
                                    return kLDAffectorProperty.Parameter;
                                }
                            }
                        }
                    }
                }
            }
        }

        // "NONE" is non-empty, so the affection still runs when targets passed the condition but
        // no buff matched, or when the affection type is not BUFFID.
        return "NONE";
    }

    /// <summary>
    /// Example: with two condition targets and a COOLTIME_REDUCE type, the pre-action returns
    /// "NONE" and each affection value is applied once to every affection target. The filtered list
    /// only decides whether the affection runs; the affection pass itself receives the original
    /// skill target array.
    /// </summary>
    public string OperationInstanceEffect(LDPlayerController[] kSkillTargetArray)
    {
        LDPlayerController[] TargetListArray = FindConditionTargets(kSkillTargetArray);
        string strPreAction = ApplyToAffectionPreAction(kInstEffectProperty.strAffectionType, TargetListArray);

        // A null result from FindConditionTargets counts as no targets.
        if(TargetListArray != null && TargetListArray.Length > 0 && strPreAction != string.Empty)
        {
            for(int i = 0; i < kInstEffectProperty.arrAffectionValues.Length; ++i)
            {
                ApplyToAffectionTargets(kInstEffectProperty.strAffectionType, kInstEffectProperty.arrAffectionValues[i], kSkillTargetArray);
            }
        }

        // With no condition the caller always gets an empty string, even when the affection ran.
        if(kInstEffectProperty.strConditionType == "0")
            strPreAction = string.Empty;

        return strPreAction;
    }

    public string ValidateCondition(LDPlayerController[] kSkillTargetArray)
    {
        return FindConditionValue(kSkillTargetArray);
    }
}
