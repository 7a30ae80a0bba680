/*
 * Represents one bundle: its style, name, hash and a registry of BundleAsset entries keyed by both
 * a path key and an asset type. Every add and remove sets bWasDirty. The find methods scan all
 * registered values instead of using the keys.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

[Serializable]	
public class BundleData
{
    public enum BundleStyle
    {
        Style_AssetBundle,
        Style_SceneBundle,
        Style_AtlasBundle,
    }

    public BundleStyle enBundleStyle;
    public string strBundleName;    

    /// <summary>
    /// The string key is strAssetPath + "$" + strAssetName, with no extension. For example,
    /// "Assets/Prefabs/pf_a.prefab" is stored under ("Prefabs$pf_a", type), so CheckContains,
    /// GetBundleAsset and RemoveBundleAsset need that form.
    /// </summary>
    public MultiKeyDictionary<string, Type, BundleAsset> dicBundleRegistry = new MultiKeyDictionary<string, Type, BundleAsset>();
    public List<string> arrBuildPaths = new List<string>();

    public string strBundleHash;

    /// <summary>
    /// Not serialized, so after deserialization it takes the field initializer's value of true.
    /// </summary>
    [NonSerialized]
    public bool bWasDirty = true;

    public BundleData()
    {
    }

    public BundleData(string _strBundleName, BundleStyle _enBundleStyle)
    {
        strBundleName = _strBundleName;
        enBundleStyle = _enBundleStyle;
    }

    /// <summary>
    /// Always returns true. It does not check for an existing key itself, so a repeated key is
    /// handled by the registry's own Add.
    /// </summary>
    public bool AddBundleAsset(BundleAsset kBundleAsset)
    {        
        dicBundleRegistry.Add(kBundleAsset.strAssetPath + BundleDefinition.strBundlePathSeperator + kBundleAsset.strAssetName, kBundleAsset.kAssetType, kBundleAsset);
        bWasDirty = true;
        return true;
    }

    public bool AddBundleAsset(string strAssetPath, Type kAssetType)
    {
        // A path with no extension is rejected with false and nothing is added.
        if(string.IsNullOrEmpty(Path.GetExtension(strAssetPath)))
        {
            return false;
        }

        return AddBundleAsset(new BundleAsset(strBundleName, strAssetPath, kAssetType));
    }

    public bool CheckContains(string strAssetPath, Type kAssetType)
    {
        return dicBundleRegistry.ContainsKey(strAssetPath, kAssetType);
    }

    public BundleAsset GetBundleAsset(string strAssetPath, Type kAssetType)
    {
        BundleAsset outValue = null;

        if( dicBundleRegistry.TryGetValue(strAssetPath, kAssetType, out outValue) == false)
        {
            return null;
        }

        return outValue;
    }

    public BundleAsset[] GetBundleAssetsToArray()
    {
        List<BundleAsset> ltReturnBundleAssets = new List<BundleAsset>();

        IEnumerator<BundleAsset> kEnumerator = dicBundleRegistry.GetValueEnumerator();

        while(kEnumerator.MoveNext() == true)
        {
            ltReturnBundleAssets.Add(kEnumerator.Current);
        }

        return ltReturnBundleAssets.ToArray();
    }

    // 서비스 및 테스트의 용이성을 위한 목적의 함수..
    public bool RemoveBundleAsset(string strAssetPath, Type kAssetType)
    {
        bWasDirty = true;
        return dicBundleRegistry.Remove(strAssetPath, kAssetType);
    }

    public void RemoveAll()
    {
        bWasDirty = true;
        dicBundleRegistry.Clear();
    }

    public BundleAsset[] FindBundleAssetsByName(string strAssetName)
    {
        List<BundleAsset> ltReturnBundleAssets = new List<BundleAsset>();

        IEnumerator<BundleAsset> kEnumerator = dicBundleRegistry.GetValueEnumerator();

        while (kEnumerator.MoveNext() == true)
        {
            BundleAsset kBundleAsset = kEnumerator.Current;

            // Matching ignores case, and the stored name has its extension stripped again before
            // comparison.
            if (kBundleAsset != null && BundleDefinition.GetFileNameWithoutExtension(kBundleAsset.strAssetName).ToLower() == strAssetName.ToLower())
            {
                ltReturnBundleAssets.Add(kBundleAsset);
            }
        }

        return ltReturnBundleAssets.ToArray();
    }

    public BundleAsset[] FindBundleAssetsByType(Type kAssetType)
    {
        List<BundleAsset> ltReturnBundleAssets = new List<BundleAsset>();

        IEnumerator<BundleAsset> kEnumerator = dicBundleRegistry.GetValueEnumerator();

        while (kEnumerator.MoveNext() == true)
        {
            BundleAsset kBundleAsset = kEnumerator.Current;

            // The type must match exactly. Derived types are not included.
            if (kBundleAsset != null && kBundleAsset.kAssetType == kAssetType)
            {
                ltReturnBundleAssets.Add(kBundleAsset);
            }
        }

        return ltReturnBundleAssets.ToArray();
    }

    /// <summary>
    /// Filters by name first, then keeps only exact type matches.
    /// </summary>
    public BundleAsset[] FindBundleAssetsByNameWithType(string strAssetName, Type kAssetType)
    {
        List<BundleAsset> ltReturnBundleAssets = new List<BundleAsset>();

        BundleAsset[] arrFindByNames = FindBundleAssetsByName(strAssetName);
        
        foreach( BundleAsset iter in arrFindByNames )
        {
            if( iter.kAssetType == kAssetType )
            {
                ltReturnBundleAssets.Add(iter);
            }
        }

        return ltReturnBundleAssets.ToArray();
    }
}
