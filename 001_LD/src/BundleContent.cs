/*
 * Holds the bundle layout as a registry of BundleGroup objects keyed by group name, each group
 * holding its BundleData entries. Add and remove methods mark the affected group dirty. Lookups by
 * bundle name scan the groups in dictionary enumeration order and return the first match. The
 * static CheckVerification compares two contents bundle by bundle and reports additions, removals
 * and changes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class BundleContent
{
    public int iBundleVersion;
    public int iBundleCollectionVersion;
    /// <summary>
    /// Counts every dictionary entry, including any null values that GetBundleGroupsToArray skips.
    /// </summary>
    public int iGroupCount { get { return dicBundleGroupRegistry.Count; } }

    public Dictionary<string, BundleGroup> dicBundleGroupRegistry = new Dictionary<string, BundleGroup>();

    public BundleContent()
    {
    }

    /// <summary>
    /// Returns null for a name already present. Otherwise it creates the group and registers it
    /// through the overload below.
    /// </summary>
    public BundleGroup AddBundleGroup(string strGroupName)
    {
        if (dicBundleGroupRegistry.ContainsKey(strGroupName) == true)
        {
            return null;
        }

        return AddBundleGroup(new BundleGroup(strGroupName));
    }

    /// <summary>
    /// Rejects a null group, an empty name or a duplicate name with null. On success the group is
    /// marked dirty and returned.
    /// </summary>
    public BundleGroup AddBundleGroup(BundleGroup kBundleGroup)
    {
        if((kBundleGroup == null) || (string.IsNullOrEmpty(kBundleGroup.strGroupName) == true))
        {
            return null;
        }

        if (dicBundleGroupRegistry.ContainsKey(kBundleGroup.strGroupName) == true)
        {
            return null;
        }

        kBundleGroup.bWasDirty = true;

        dicBundleGroupRegistry.Add(kBundleGroup.strGroupName, kBundleGroup);

        return kBundleGroup;
    }

    /// <summary>
    /// Finds the owning group by scanning for the bundle name, then delegates to the group-name
    /// overload. It returns false when no group holds that bundle.
    /// </summary>
    public bool AddContentAsset(string strBundleName, string strAssetPath, Type kAssetType)
    {
        BundleGroup pBundleGroup = GetBundleGroupByBundleName(strBundleName);

        if(pBundleGroup == null)
        {
            return false;
        }

        return AddContentAsset(pBundleGroup.strGroupName, strBundleName, strAssetPath, kAssetType);
    }

    public bool AddContentAsset(string strGroupName, string strBundleName, string strAssetPath, Type kAssetType)
    {
        BundleGroup kBundleGroup = GetBundleGroup(strGroupName);

        if(kBundleGroup == null)
        {
            return false;
        }

        BundleData kBundleData = kBundleGroup.GetBundleData(strBundleName);

        if (kBundleData == null)
        {
            return false;
        }

        // The group is marked dirty before the add, so it stays dirty even when AddBundleAsset
        // rejects the path, for example a path with no extension.
        kBundleGroup.bWasDirty = true;

        return kBundleData.AddBundleAsset(strAssetPath, kAssetType);
    }

    /// <summary>
    /// Removes the group along with all of its BundleData.
    /// </summary>
    public bool RemoveBundleGroup(string strGroupName)
    {
        BundleGroup kBundleGroup = GetBundleGroup(strGroupName);
        if (kBundleGroup == null)
        {
            return false;
        }

        dicBundleGroupRegistry.Remove(kBundleGroup.strGroupName);

        return true;
    }

    /// <summary>
    /// The owning group is found by scan and marked dirty before the removal result is known.
    /// </summary>
    public bool RemoveBundleData(string strBundleName)
    {
        BundleGroup kBundleGroup = GetBundleGroupByBundleName(strBundleName);

        if (kBundleGroup == null)
        {
            return false;
        }

        kBundleGroup.bWasDirty = true;

        return kBundleGroup.RemoveBundleData(strBundleName);
    }

    public BundleData GetBundleData(string strGroupName, string strBundleName)
    {
        BundleGroup kBundleGroup = null;

        if (dicBundleGroupRegistry.TryGetValue(strGroupName, out kBundleGroup) == false)
        {
            return null;
        }

        return kBundleGroup.GetBundleData(strBundleName);
    }

    /// <summary>
    /// If the same bundle name exists in several groups, whichever group the dictionary enumerates
    /// first wins.
    /// </summary>
    public BundleData GetBundleData(string strBundleName)
    {
        foreach (var iter in dicBundleGroupRegistry)
        {
            BundleGroup kBundleGroup = iter.Value;
            if (kBundleGroup == null)
            {
                continue;
            }

            BundleData kBundleData = kBundleGroup.GetBundleData(strBundleName);

            if (kBundleData != null)
            {
                return kBundleData;
            }
        }

        return null;
    }

    /// <summary>
    /// Flattens all groups' bundles into one array and skips null groups.
    /// </summary>
    public BundleData[] GetBundleDatasToArray()
    {
        List<BundleData> ltReturnBundleData = new List<BundleData>();

        BundleGroup[] arrBundleGroup = GetBundleGroupsToArray();

        foreach (var iter in arrBundleGroup)
        {
            BundleData[] arrBundleData = iter.GetBundleDatasToArray();

            foreach (var jter in arrBundleData)
            {
                ltReturnBundleData.Add(jter);
            }
        }

        return ltReturnBundleData.ToArray();
    }

    public BundleGroup GetBundleGroup(string strGroupName)
    {
        BundleGroup kBundleGroup = null;

        if (dicBundleGroupRegistry.TryGetValue(strGroupName, out kBundleGroup) == false)
        {
            return null;
        }

        return kBundleGroup;
        
    }

    public BundleGroup GetBundleGroupByBundleName(string strBundleName)
    {
        foreach (var iter in dicBundleGroupRegistry)
        {
            BundleGroup kBundleGroup = iter.Value;

            if (kBundleGroup == null)
            {
                continue;
            }

            BundleData kBundleData = kBundleGroup.GetBundleData(strBundleName);

            if (kBundleData != null)
            {
                return kBundleGroup;
            }
        }

        return null;
    }

    public BundleGroup[] GetBundleGroupsToArray()
    {
        List<BundleGroup> ltReturnBundleGroup = new List<BundleGroup>();

        foreach (var iter in dicBundleGroupRegistry)
        {
            BundleGroup kBundleGroup = iter.Value;
            if (kBundleGroup == null)
            {
                continue;
            }

            ltReturnBundleGroup.Add(kBundleGroup);
        }

        return ltReturnBundleGroup.ToArray();
    }

    public string[] GetBundleGroupNamesToArray()
    {
        List<string> ltReturnBundleGroupName = new List<string>();

        BundleGroup[] arrBundleGroup = GetBundleGroupsToArray();

        foreach (var iter in arrBundleGroup)
        {
            ltReturnBundleGroupName.Add(iter.strGroupName);
        }

        return ltReturnBundleGroupName.ToArray();
    }

    /// <summary>
    /// Bundles of Style_AssetBundle are skipped, so both scene and atlas bundles are searched. The
    /// name match ignores case, but the type must equal typeof(UnityEngine.Object) exactly, so an
    /// asset registered under a more specific type does not match.
    /// </summary>
    public BundleData FindSceneBundleBySceneName(string strSceneName)
    {
        BundleGroup[] kBundleGroups = GetBundleGroupsToArray();

        foreach (BundleGroup kBundleGroup in kBundleGroups)
        {
            BundleData[] kBundleDatas = kBundleGroup.GetBundleDatasToArray();

            foreach (BundleData kBundleData in kBundleDatas)
            {
                if ((kBundleData == null) || (kBundleData.enBundleStyle == BundleData.BundleStyle.Style_AssetBundle))
                {
                    continue;
                }

                BundleAsset[] kBundleAssets = kBundleData.FindBundleAssetsByNameWithType(strSceneName, typeof(UnityEngine.Object));

                if (kBundleAssets.Length > 0)
                {
                    return kBundleData;
                }
            }
        }

        return null;
    }

    public class VerificationResult
    {
        public List<string> ltAddedBundles = new List<string>();
        public List<string> ltRemovedBundles = new List<string>();
        public List<string> ltChangedBundles = new List<string>();
    }

    // 캐시 폴더 내에 저장되어 있는 컨탠츠와 서버에 있는 컨텐츠와 비교하는 루틴...
    public static VerificationResult CheckVerification(BundleContent kComparePrev, BundleContent kCompareNext)
    {
        // Returns null when either side is null.
        if (kComparePrev == null || kCompareNext == null)
        {
            return null;
        }

        VerificationResult kVerificationResult = new VerificationResult();

        List<BundleData> ltPrevBundleDatas = new List<BundleData>(kComparePrev.GetBundleDatasToArray());
        List<BundleData> ltNextBundleDatas = new List<BundleData>(kCompareNext.GetBundleDatasToArray());
               
        // 이전 컨텐츠에 추가되어진게 있는지 확인하자..(바뀐것, 삭제된것, 추가된것) - 변경 체크..
        foreach (BundleData kNextBundleData in ltNextBundleDatas.ToArray())
        {
            if (kNextBundleData == null)
            {
                continue;
            }

            // Bundles are paired by exact, case-sensitive bundle name.
            BundleData kPrevBundleData = ltPrevBundleDatas.Find(x => x.strBundleName == kNextBundleData.strBundleName);

            if (kPrevBundleData != null) // 이전 정보에도 존재하고 있나 보네..
            {
                // A bundle counts as changed when its file is absent from the cache directory, or
                // when the file is present and the previous and next hashes differ. It is reported
                // under the next content's name.
                if (BundleLoader.CheckExistBundleFromCacheDir(kPrevBundleData.strBundleName) == false ||
                    BundleLoader.CheckExistBundleFromCacheDir(kPrevBundleData.strBundleName) == true && EncryptionUtility.CheckCompareHash(kPrevBundleData.strBundleHash, kNextBundleData.strBundleHash) == false)
                {                    
                    kVerificationResult.ltChangedBundles.Add(kNextBundleData.strBundleName);
                }
            }
            else // 지금 새로 들어온놈인가 보네..
            {
                // The bundle exists only in the next content.
                kVerificationResult.ltAddedBundles.Add(kNextBundleData.strBundleName);
            }
        }

        // 현재 컨텐츠(서버 컨텐츠)에서 삭제되어진게 있는지 확인하자..
        foreach (BundleData kPrevBundleData in ltPrevBundleDatas.ToArray())
        {
            if (kPrevBundleData == null)
            {
                continue;
            }

            BundleData kNextBundleData = ltNextBundleDatas.Find(x => x.strBundleName == kPrevBundleData.strBundleName);

            // The bundle exists only in the previous content.
            if (kNextBundleData == null) // 여기서 리무브 당했다네?? 
            {
                kVerificationResult.ltRemovedBundles.Add(kPrevBundleData.strBundleName);
            }
        }

        // Returns null when no list has entries, so null means either a null input or no
        // differences.
        return (kVerificationResult.ltAddedBundles.Count > 0 || kVerificationResult.ltRemovedBundles.Count > 0 || kVerificationResult.ltChangedBundles.Count > 0) ? kVerificationResult : null;
    }
}
