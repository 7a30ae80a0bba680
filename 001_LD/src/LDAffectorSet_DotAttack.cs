/*
 * Holds damage-over-time affectors and passes each one the current list of same-type siblings on
 * entry and on finish. The owner is told when the first affector appears in the set.
 * FindSameAffectors groups entries by Parameter, and DotAttack uses the size of that group as its
 * stack count.
 */
using System;
using System.Collections.Generic;

public class LDAffectorSet_DotAttack : LDAffectorSet
{
    public override bool AddAffector(Affector kAffector)
    {
        {
            // The affector is linked and initialized before it joins the list, so its kProperty
            // and interval are ready when siblings are searched.
            kAffector.kAffectorSet = this;
            kAffector.OnPostInitialize();

            // The affector joins the list before OnEnterAffector, so the array passed on entry
            // already includes this new affector.
            ltAffectors.Add(kAffector);

            (kAffector as LDAffector_DotAttack).OnEnterAffector(FindSameAffectors(kAffector));

            
            // A count of 1 means this is the first affector in the set, so the owner is notified
            // only once until the set empties.
            if (ltAffectors.Count <= 1)
            {
                kAffectorsOwner.OnWasAppeared(this);
            }

            return true;
        }
    }
    /// <summary>
    /// The base handling runs first, then the DoT-specific OnFinishAffector overload, which returns
    /// the affector's effect object.
    /// </summary>
    public override void OnAffectorWasFinished(Affector kAffector)
    {
        base.OnAffectorWasFinished(kAffector);
        (kAffector as LDAffector_DotAttack).OnFinishAffector(FindSameAffectors(kAffector));
    }

    /// <summary>
    /// Matches damage-over-time affectors by kProperty.Parameter. It returns null for other
    /// affector types or an empty set, and otherwise an array that may be empty.
    /// </summary>
    public virtual LDAffector_DotAttack[] FindSameAffectors(Affector kAffector)
    {
        LDAffector_DotAttack kAddedAffector = kAffector as LDAffector_DotAttack;
        if (kAddedAffector == null)
        {
            return null;
        }

        List<LDAffector_DotAttack> kDotAttackList = new List<LDAffector_DotAttack>(GetAffectorsToArray<LDAffector_DotAttack>());
        if (kDotAttackList.Count <= 0)
        {
            return null;
        }

        return kDotAttackList.FindAll
            (delegate(LDAffector_DotAttack x) { return (x.kProperty.Parameter == kAddedAffector.kProperty.Parameter); }).ToArray();
    }
}
