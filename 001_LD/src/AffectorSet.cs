using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The affectors of one type held by an AffectorsController.
/// </summary>
public class AffectorSet
{
	public List<Affector> ltAffectors = new List<Affector>();
	public AffectorsController kAffectorsOwner;

	public AffectorsController GetAffectorOwner()
	{
		return kAffectorsOwner;
	}

	public virtual bool AddAffector(Affector kAffector)
	{
		ltAffectors.Add(kAffector);
		kAffector.kAffectorSet = this;
		kAffector.OnPostInitialize();
		kAffector.OnEnterAffector();

		return true;
	}

	/// <summary>
	/// Removing an affector finishes it, as if its time had run out.
	/// </summary>
	public virtual void RemoveAffector(Affector kAffector)
	{
		if (kAffector == null || !ltAffectors.Contains(kAffector))
			return;

		OnAffectorWasFinished(kAffector);
	}

	/// <summary>
	/// The affector leaves the list before its OnFinishAffector runs, so it can see what remains.
	/// </summary>
	public virtual void OnAffectorWasFinished(Affector kAffector)
	{
		ltAffectors.Remove(kAffector);
		kAffector.OnFinishAffector();
	}

	public Affector[] GetAffectorsToArray()
	{
		return ltAffectors.ToArray();
	}

	public T[] GetAffectorsToArray<T>() where T : Affector
	{
		return ltAffectors.OfType<T>().ToArray();
	}

	public virtual void UpdateAffectors(float fDeltaTime)
	{
		foreach (Affector kAffector in ltAffectors.ToArray())
		{
			if (ltAffectors.Contains(kAffector))
				kAffector.OnUpdateAffector(fDeltaTime);
		}
	}
}
