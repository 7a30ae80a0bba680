/*
 * Describes one asset inside a bundle. The constructor splits an asset path into a name, an
 * extension and a '$'-joined directory path, and records the owning bundle name and asset type.
 * Dependencies are kept as nested BundleAsset entries, and GetFullBundlePath joins the parts back
 * together.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]	
public class BundleAsset
{
    public string strAssetName;
    public string strAssetExtention;
    public string strAssetPath;

    public string strProvideBundleName;
    public Type kAssetType;

    public List<BundleAsset> ltDependencys = new List<BundleAsset>();

    public BundleAsset(string strBundleName, string strObjectPath, Type kObjectType)
    {        
        kAssetType = kObjectType;

        strAssetName = BundleDefinition.GetFileNameWithoutExtension(strObjectPath);
        strAssetExtention = BundleDefinition.GetExtension(strObjectPath);
        // Example: "Assets/Prefabs/Units/pf_a.prefab" loses "Assets/" to give
        // "Prefabs/Units/pf_a.prefab", its directory "Prefabs/Units" becomes "Prefabs$Units", the
        // name is "pf_a" and the extension is ".prefab".
        strAssetPath = BundleDefinition.ConvSystemPathToBundlePath(BundleDefinition.GetDirectoryName(strObjectPath.Replace("Assets/", string.Empty)));
        strProvideBundleName = strBundleName;        
    }

    /// <summary>
    /// The duplicate check compares each existing dependency's full bundle path, with its
    /// extension, to the name exactly as passed. It returns false on a match and adds nothing.
    /// </summary>
    public bool AddDependencyAsset(string strBundleName, string strDependAssetName, Type kDependAssetType)
    {
        BundleAsset[] checkDuplicationAsset = ltDependencys.ToArray();

        foreach(BundleAsset iter in checkDuplicationAsset)
        {
            if (iter.GetFullBundlePath() == strDependAssetName)
            {
                return false;
            }
        }

        ltDependencys.Add(new BundleAsset(strBundleName, strDependAssetName, kDependAssetType));

        return true;
    }

    /// <summary>
    /// Adds without any duplicate check and always reports success.
    /// </summary>
    public bool AddDependencyAsset(BundleAsset kBundleAsset)
    {
        ltDependencys.Add(kBundleAsset);

        return true;
    }

    /// <summary>
    /// For the example above this gives "Prefabs$Units$pf_a.prefab", or "Prefabs$Units$pf_a" when
    /// bExceptExtention is true.
    /// </summary>
    public string GetFullBundlePath(bool bExceptExtention = false)
    {
        return strAssetPath + BundleDefinition.strBundlePathSeperator + strAssetName + (bExceptExtention == false ? strAssetExtention : string.Empty) ;
    }
}
