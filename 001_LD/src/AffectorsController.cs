using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BuffIFF values as the buff table gives them; RemoveAffector(NegativeBuff) clears the debuffs.
/// </summary>
public static class AffectorController
{
	public const int NegativeBuff = 1;
}

/// <summary>
/// A controller's affectors, one set per affector type name. A type with no set class registered
/// gets a plain AffectorSet.
/// </summary>
public class AffectorsController
{
	public Controller kController;
	public Dictionary<string, AffectorSet> dicAffectorSets = new Dictionary<string, AffectorSet>();
	protected Dictionary<string, Type> dicAffectorSetClasses = new Dictionary<string, Type>();

	public void Initialize(Controller kInitController)
	{
		kController = kInitController;
		OnInitialize();
	}

	public virtual void OnInitialize()
	{
	}

	public void AddAffectorSetClasses(string strAffectorTypeName, Type kAffectorSetClass)
	{
		dicAffectorSetClasses[strAffectorTypeName] = kAffectorSetClass;
	}

	public virtual bool AddAffector(Affector kAffector)
	{
		if (kAffector == null)
			return false;

		string strAffectorTypeName = kAffector.GetType().ToString();
		AffectorSet kAffectorSet = GetAffectorSet(strAffectorTypeName);
		if (kAffectorSet == null)
		{
			Type kAffectorSetClass;
			if (!dicAffectorSetClasses.TryGetValue(strAffectorTypeName, out kAffectorSetClass))
				kAffectorSetClass = typeof(AffectorSet);

			kAffectorSet = Activator.CreateInstance(kAffectorSetClass) as AffectorSet;
			kAffectorSet.kAffectorsOwner = this;
			dicAffectorSets.Add(strAffectorTypeName, kAffectorSet);
		}

		return kAffectorSet.AddAffector(kAffector);
	}

	public virtual void RemoveAffector(Affector kAffector)
	{
		if (kAffector != null && kAffector.kAffectorSet != null)
			kAffector.kAffectorSet.RemoveAffector(kAffector);
	}

	public AffectorSet GetAffectorSet(string strAffectorTypeName)
	{
		AffectorSet kAffectorSet;
		dicAffectorSets.TryGetValue(strAffectorTypeName, out kAffectorSet);
		return kAffectorSet;
	}

	public AffectorSet[] GetAffectorSetsToArray()
	{
		return new List<AffectorSet>(dicAffectorSets.Values).ToArray();
	}

	/// <summary>
	/// Told by a set when it gets its first affector.
	/// </summary>
	public virtual void OnWasAppeared(AffectorSet kAffectorSet)
	{
	}

	public virtual void Update()
	{
		foreach (AffectorSet kAffectorSet in GetAffectorSetsToArray())
			kAffectorSet.UpdateAffectors(Time.deltaTime);
	}

	/// <summary>
	/// Finishes every affector; the sets stay.
	/// </summary>
	public virtual void OnDestroy()
	{
		foreach (AffectorSet kAffectorSet in GetAffectorSetsToArray())
		{
			foreach (Affector kAffector in kAffectorSet.GetAffectorsToArray())
				kAffectorSet.RemoveAffector(kAffector);
		}
	}
}
