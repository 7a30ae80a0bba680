/*
 * Holds slow affectors in a plain list, adding them in the standard order, and exposes the
 * remaining ones for callers to inspect.
 */
using System.Linq;

public class LDAffectorSet_Slow : LDAffectorSet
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
    /// Returns the LDAffector_Slow entries in list order, skipping any other types. Returns an
    /// empty array when there are none.
    /// </summary>
    public virtual LDAffector_Slow[] GetRemainAffectors()
    {
        return ltAffectors.OfType<LDAffector_Slow>().ToArray();
    }
}
