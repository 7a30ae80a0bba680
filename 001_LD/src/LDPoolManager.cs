/*
 * Extends the base pool with string keys and with a reset of reused effect objects.
 * GetPoolGameObject takes an object from a non-empty list, reactivates it and restarts its effect,
 * particle and animation components. ReturnPoolObject matches the object's name to the last path
 * segment of a key and files the object back, inactive, under that key.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDPoolManager : PoolManager
{
    public override void AddPool(UnityEngine.Object obj)
    {
        base.AddPool(obj);
    }

    /// <summary>
    /// Creates an empty list for a new key; an existing key keeps its pooled objects.
    /// </summary>
    public virtual void AddPoolKey(string Key)
    {
        if (!PoolDic.ContainsKey(Key))
        {
            PoolDic.Add(Key, new List<UnityEngine.Object>());
        }
    }

    /// <summary>
    /// ObjName은 prefabname경로를 그대로 쓰는 것이 가장 좋음
    /// </summary>
    /// <param name="ObjName"></param>
    /// <returns>pool되지 않은 오브젝트면 항상 null임</returns>
    public override UnityEngine.Object GetPoolObject(string ObjName)
    {
        return base.GetPoolObject(ObjName);
    }

    public virtual bool HasPoolKey(string ObjName)
    {
        return PoolDic.ContainsKey(ObjName);
    }

    /// <summary>
    /// Returns null when the key is missing or its list is empty, leaving the caller to handle the
    /// null.
    /// </summary>
    public virtual GameObject GetPoolGameObject(string ObjName)
    {
        if (PoolDic.ContainsKey(ObjName) && PoolDic[ObjName].Count > 0)
        {
            GameObject go = GetPoolObject(ObjName) as GameObject;
            if (go == null)
                return null;

            go.SetActive(true);

            LDEFXAttachment[] efxes = go.GetComponentsInChildren<LDEFXAttachment>(true);
            foreach(LDEFXAttachment efx in efxes)
                efx.OnInitialize();

            EFXScaler[] scalers = go.GetComponentsInChildren<EFXScaler>(true);
            foreach (EFXScaler scaler in scalers)
                scaler.Reset();

            // This call omits the include-inactive flag, so only active behaviours are reset.
            NcEffectAniBehaviour[] aniBehaviours = go.GetComponentsInChildren<NcEffectAniBehaviour>();
            foreach (NcEffectAniBehaviour behaviour in aniBehaviours)
                behaviour.ResetAnimation();

            ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem ep in particles)
            {
                ep.Clear();
                ep.Play();
            }

            UnityEngine.Animation[] animations = go.GetComponentsInChildren<UnityEngine.Animation>(true);
            foreach (UnityEngine.Animation ani in animations)
            {
                ani.enabled = true;
                ani.Play();
            }

            return go;
        }
        else
        {
            return null;
        }
    }

	/// <summary>
	/// Example: key "Effect/Hit/Spark" matches an object named "Spark(Clone)", because "(Clone)" is
	/// stripped and "Spark" equals the key's last segment. The first matching key in dictionary
	/// enumeration order wins. False means no key matched and the object is left unchanged.
	/// </summary>
	public virtual bool ReturnPoolObject(GameObject GO)
	{
		string name = GO.name;
		name = name.Replace ("(Clone)", string.Empty);

		foreach (string key in PoolDic.Keys)
		{
			string[] token = key.Split(new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);
			if(token[token.Length - 1] == name)
			{
				// Detaching before deactivating keeps the pooled object from being destroyed along
				// with its old parent.
				GO.transform.parent = null;
				GO.SetActive(false);
				PoolDic[key].Add(GO);
				return true;
			}
		}

		return false;
	}
}
