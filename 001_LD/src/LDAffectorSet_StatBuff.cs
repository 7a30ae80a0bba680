/*
 * Tracks stat-buff affectors in a second list so buffs can be grouped by their Parameter string.
 * Adding and finishing an affector both hand it the other buffs that share its Parameter.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class LDAffectorSet_StatBuff : LDAffectorSet
{
    List<LDAffector_StatBuff> ltBuffAffectors = new List<LDAffector_StatBuff>();

    public override bool AddAffector(Affector kAffector)
    {
        // Order matters here. The set link and post-initialization come before the enter hook, and
        // the same-Parameter search runs before the new affector is listed, so the search never
        // finds the affector itself.
        kAffector.kAffectorSet = this;
        kAffector.OnPostInitialize();
        ((LDAffector_StatBuff)kAffector).OnEnterAffector(this.FindSameAffectors(kAffector));

        ltAffectors.Add(kAffector);

        // Only the first affector in the set tells the owner that the set appeared.
        if (ltAffectors.Count <= 1)
            kAffectorsOwner.OnWasAppeared(this);

        ltBuffAffectors.Add(((LDAffector_StatBuff)kAffector));

        return true;
    }

    public override void OnAffectorWasFinished(Affector kAffector)
    {
        // The affector leaves this list before the finish hook runs, so the same-Parameter buffs
        // passed to that hook never include it.
        ltBuffAffectors.Remove(((LDAffector_StatBuff)kAffector));

        base.OnAffectorWasFinished(kAffector);
        ((LDAffector_StatBuff)kAffector).OnFinishAffector(this.FindSameAffectors(kAffector));
    }

    /// <summary>
    /// 현 어펙터와 같은 어펙터 리스트를 구한다.
    /// </summary>
    public virtual LDAffector_StatBuff[] FindSameAffectors(Affector kAffector)
    {
        LDAffector_StatBuff kAddedAffector = kAffector as LDAffector_StatBuff;
        if (kAddedAffector == null)
            return null;

        // Returns null, not an empty array, when the affector is not a stat buff or when no buffs
        // are tracked.
        if (ltBuffAffectors.Count <= 0)
            return null;

        return ltBuffAffectors.FindAll(x => x.kProperty.Parameter == kAddedAffector.kProperty.Parameter).ToArray();
    }

    /// <summary>
    /// 해당 파라메터의 버프가 있는지 체크한다.
    /// </summary>
    public virtual bool HasParameter(string strParameter)
    {
        if (ltBuffAffectors.Find(x => x.kProperty.Parameter == strParameter) != null)
            return true;
        return false;
    }

    /// <summary>
    /// 해당 파라메터에 해당하는 버프 객체를 리턴한다.
    /// </summary>
    public virtual LDAffector_StatBuff GetAffectorByParameter(string strParameter)
    {
        return ltBuffAffectors.Find(x => x.kProperty.Parameter == strParameter);
    }
}
