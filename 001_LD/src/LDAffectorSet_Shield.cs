/// <summary>
/// Keeps shield affectors in a plain list, linking, initializing and entering each one as it is
/// added, with no merging of duplicates.
/// </summary>
public class LDAffectorSet_Shield : LDAffectorSet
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
}
