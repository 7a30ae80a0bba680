using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps unused objects by key for reuse.
/// </summary>
public class PoolManager
{
	public Dictionary<string, List<Object>> PoolDic = new Dictionary<string, List<Object>>();

	/// <summary>
	/// Pools the object under its name, less the "(Clone)" suffix.
	/// </summary>
	public virtual void AddPool(Object obj)
	{
		if (obj == null)
			return;

		string strKey = obj.name.Replace("(Clone)", string.Empty);
		if (!PoolDic.ContainsKey(strKey))
			PoolDic.Add(strKey, new List<Object>());

		PoolDic[strKey].Add(obj);
	}

	/// <summary>
	/// Takes one object out of the key's pool; null when it holds none.
	/// </summary>
	public virtual Object GetPoolObject(string ObjName)
	{
		List<Object> ltObjects;
		if (!PoolDic.TryGetValue(ObjName, out ltObjects))
			return null;

		while (ltObjects.Count > 0)
		{
			Object obj = ltObjects[ltObjects.Count - 1];
			ltObjects.RemoveAt(ltObjects.Count - 1);

			// Pooled objects destroyed with their scene are skipped.
			if (obj != null)
				return obj;
		}

		return null;
	}

	public void ClearPool()
	{
		foreach (List<Object> ltObjects in PoolDic.Values)
		{
			foreach (Object obj in ltObjects)
			{
				if (obj != null)
					Object.Destroy(obj);
			}
		}

		PoolDic.Clear();
	}
}
