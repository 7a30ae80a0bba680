/*
 * Holds condition affectors in a plain list. Each affector is added, linked to this set,
 * initialized and entered in that order. FindSameAffectors lets a condition check whether others
 * with the same Parameter exist.
 */
using System;
using System.Collections.Generic;

public class LDAffectorSet_Condition : LDAffectorSet
{
    public override bool AddAffector(Affector kAffector)
    {
        ltAffectors.Add(kAffector);
        kAffector.kAffectorSet = this;
        kAffector.OnPostInitialize();
        kAffector.OnEnterAffector();

        return true;
    }
    public override void OnAffectorWasFinished(Affector kAffector)
    {
        base.OnAffectorWasFinished(kAffector);
    }

    /// <summary>
    /// Returns every condition in this set whose kProperty.Parameter matches the given affector,
    /// which can include the given affector itself. Returns null for a non-condition or an empty
    /// set, and an empty array when nothing matches.
    /// </summary>
    public virtual LDAffector_Condition[] FindSameAffectors(Affector kAffector)
    {
        LDAffector_Condition kAddedAffector = kAffector as LDAffector_Condition;
        if (kAddedAffector == null)
        {
            return null;
        }

        List<LDAffector_Condition> kConditionList = new List<LDAffector_Condition>(GetAffectorsToArray<LDAffector_Condition>());
        if (kConditionList.Count <= 0)
        {
            return null;
        }

        return kConditionList.FindAll
            (delegate(LDAffector_Condition x) { return (x.kProperty.Parameter == kAddedAffector.kProperty.Parameter); }).ToArray();
    }


}
