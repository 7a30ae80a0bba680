/*
 * Builds a tree of path segments from every asset in a BundleContent. Each node holds one segment
 * name and the bundle name given when the node was created. Initialize clears the root, walks
 * groups, bundles and assets, splits each asset's extensionless bundle path on '$' and inserts the
 * segments, creating nodes that are missing. Segment lookups ignore case. Later assets reuse nodes
 * that already exist, so a node shared by several bundles keeps the bundle name of whichever asset
 * created it first.
 */
using System.Collections.Generic;

public class BundleCacheTree
{
    public class CacheTreeItem
    {
        public string strItemName;
        public string strPossessBundle;
        public List<CacheTreeItem> ltSubItems = new List<CacheTreeItem>();

        public CacheTreeItem(string strTreeItemName, string strPossessedBundle)
        {
            strItemName = strTreeItemName;
            strPossessBundle = strPossessedBundle;
        }

        /// <summary>
        /// Returns null when a child with the same name, compared without case, already exists, so
        /// callers that need the node must look it up instead.
        /// </summary>
        public CacheTreeItem AddSubTreeItem(string strTreeItemName, string strAffectedBundle)
        {
            if (ltSubItems.Find(x => x.strItemName.ToLower() == strTreeItemName.ToLower()) != null)
            {
                return null;
            }

            CacheTreeItem pTreeItem = new CacheTreeItem(strTreeItemName, strAffectedBundle);

            if (pTreeItem == null)
            {
                return null;
            }

            ltSubItems.Add(pTreeItem);

            return pTreeItem;
        }

        /// <summary>
        /// Descends one segment per call, consuming args from the front. An existing child is
        /// reused, and a missing one is created only when bNoExistCreate is true; otherwise it
        /// returns null. An empty args array throws on the [0] access.
        /// </summary>
        public CacheTreeItem AddSubNodeByParams(bool bNoExistCreate, string strAffectedBundle, params string[] args)
        {
            List<string> ltParamSplitter = new List<string>(args);

            CacheTreeItem pDepthNode = GetSubTreeItem(ltParamSplitter[0]);

            if (pDepthNode == null && bNoExistCreate == true)
            {
                pDepthNode = AddSubTreeItem(ltParamSplitter[0], strAffectedBundle);
            }

            if (pDepthNode == null)
            {
                return null;
            }

            ltParamSplitter.RemoveAt(0);

            if (ltParamSplitter.Count <= 0)
            {
                return pDepthNode;
            }

            return pDepthNode.AddSubNodeByParams(bNoExistCreate, strAffectedBundle, ltParamSplitter.ToArray());
        }

        public CacheTreeItem GetSubTreeItem(string strTreeItemName)
        {
            return ltSubItems.Find(x => x.strItemName.ToLower() == strTreeItemName.ToLower());
        }

        /// <summary>
        /// Walks the same way as AddSubNodeByParams but never creates nodes, returning null at the
        /// first missing segment.
        /// </summary>
        public CacheTreeItem GetSubTreeItemByParams(params string[] args)
        {
            List<string> ltParamSplitter = new List<string>(args);

            CacheTreeItem pDepthNode = GetSubTreeItem(ltParamSplitter[0]);

            if (pDepthNode == null)
            {
                return null;
            }

            ltParamSplitter.RemoveAt(0);

            if (ltParamSplitter.Count <= 0)
            {
                return pDepthNode;
            }

            return pDepthNode.GetSubTreeItemByParams(ltParamSplitter.ToArray());
        }
    }

    /// <summary>
    /// The root is a fixed sentinel, and its own name and bundle are never matched against asset
    /// segments.
    /// </summary>
    public CacheTreeItem kCacheRootItem = new CacheTreeItem("TreeRoot", "NoParent");

    public BundleCacheTree()
    {
    }

    /// <summary>
    /// Returns false only for null content. Each call rebuilds the tree from scratch.
    /// </summary>
    public bool Initialize(BundleContent kBundleContent)
    {
        if(kBundleContent == null)
        {
            return false;
        }

        kCacheRootItem.ltSubItems.Clear();

        BundleGroup[] arrBundleGroup = kBundleContent.GetBundleGroupsToArray();

        foreach (var iter in arrBundleGroup)
        {
            BundleData[] arrBundleData = iter.GetBundleDatasToArray();

            foreach (var jter in arrBundleData)
            {
                BundleAsset[] arrBundleAsset = jter.GetBundleAssetsToArray();

                // 에셋을 처리함..
                foreach (var kter in arrBundleAsset)
                {
                    if (kter == null)
                    {
                        continue;
                    }

                    // Example: an asset path "Prefabs$Units$pf_a" in bundle "B1" yields the
                    // segments "Prefabs", "Units" and "pf_a", which create root→Prefabs→Units→pf_a
                    // tagged "B1" if those nodes are absent.
                    AddSubTreeItemByParams(true, jter.strBundleName, kter.GetFullBundlePath(true).Split(BundleDefinition.strBundlePathSeperator.ToCharArray()[0]));
                }
            }
        }

        return true;
    }

    public CacheTreeItem AddSubTreeItem(string strItemPath, string strPossessBundle)
    {
        return kCacheRootItem.AddSubTreeItem(strItemPath, strPossessBundle);
    }

    public CacheTreeItem AddSubTreeItemByParams(bool bNoExistCreate, string strAffectedBundle, params string[] args)
    {
        return kCacheRootItem.AddSubNodeByParams(bNoExistCreate, strAffectedBundle, args);
    }

    /// <summary>
    /// With a single string this overload is chosen and searches only the root's direct children.
    /// </summary>
    public CacheTreeItem GetSubTreeItemByParams(string strTreeItemName)
    {
        return kCacheRootItem.GetSubTreeItem(strTreeItemName);
    }

    public CacheTreeItem GetSubTreeItemByParams(params string[] args)
    {
        return kCacheRootItem.GetSubTreeItemByParams(args);
    }
}
