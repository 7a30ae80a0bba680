using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Two-level dictionary: a major key holds a dictionary of minor keys to values. Serializable, as
/// BundleData (saved with BinaryFormatter) holds one.
/// </summary>
[Serializable]
public class MultiKeyDictionary<TMajorKey, TMinorKey, TValue>
{
	private Dictionary<TMajorKey, Dictionary<TMinorKey, TValue>> dicMajor = new Dictionary<TMajorKey, Dictionary<TMinorKey, TValue>>();

	public int MajorKeyCount { get { return dicMajor.Count; } }

	/// <summary>
	/// Every value under every major key.
	/// </summary>
	public IEnumerable<TValue> Values
	{
		get { return dicMajor.Values.SelectMany(x => x.Values); }
	}

	/// <summary>
	/// Like Dictionary.Add, a pair of keys already present throws.
	/// </summary>
	public void Add(TMajorKey kMajorKey, TMinorKey kMinorKey, TValue kValue)
	{
		Dictionary<TMinorKey, TValue> dicMinor = null;
		if (dicMajor.TryGetValue(kMajorKey, out dicMinor) == false)
		{
			dicMinor = new Dictionary<TMinorKey, TValue>();
			dicMajor.Add(kMajorKey, dicMinor);
		}

		dicMinor.Add(kMinorKey, kValue);
	}

	public bool ContainsKey(TMajorKey kMajorKey, TMinorKey kMinorKey)
	{
		Dictionary<TMinorKey, TValue> dicMinor = null;
		return dicMajor.TryGetValue(kMajorKey, out dicMinor) && dicMinor.ContainsKey(kMinorKey);
	}

	public bool TryGetValue(TMajorKey kMajorKey, TMinorKey kMinorKey, out TValue kValue)
	{
		Dictionary<TMinorKey, TValue> dicMinor = null;
		if (dicMajor.TryGetValue(kMajorKey, out dicMinor) == false)
		{
			kValue = default(TValue);
			return false;
		}

		return dicMinor.TryGetValue(kMinorKey, out kValue);
	}

	public bool TryGetValue(TMajorKey kMajorKey, out Dictionary<TMinorKey, TValue> dicMinor)
	{
		return dicMajor.TryGetValue(kMajorKey, out dicMinor);
	}

	/// <summary>
	/// The minor keys under a major key, or null when the major key is absent.
	/// </summary>
	public TMinorKey[] GetMinorKeysByMajorKey(TMajorKey kMajorKey)
	{
		Dictionary<TMinorKey, TValue> dicMinor = null;
		if (dicMajor.TryGetValue(kMajorKey, out dicMinor) == false)
			return null;

		return dicMinor.Keys.ToArray();
	}

	/// <summary>
	/// A major key left with no minor keys is dropped as well.
	/// </summary>
	public bool Remove(TMajorKey kMajorKey, TMinorKey kMinorKey)
	{
		Dictionary<TMinorKey, TValue> dicMinor = null;
		if (dicMajor.TryGetValue(kMajorKey, out dicMinor) == false)
			return false;

		bool bRemoved = dicMinor.Remove(kMinorKey);
		if (dicMinor.Count == 0)
			dicMajor.Remove(kMajorKey);

		return bRemoved;
	}

	public void Clear()
	{
		dicMajor.Clear();
	}

	public IEnumerator<TValue> GetValueEnumerator()
	{
		return Values.GetEnumerator();
	}
}
