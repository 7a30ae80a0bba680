/*
 * On Start, reuses or adds a BundleLoader on the same GameObject and asynchronously loads one
 * bundle from a URL built from the CDN address and port. Progress is logged. When loading
 * finishes, a prefab is loaded from the bundle by its "$"-joined name, instantiated, and the
 * instance is passed to BundleManager.ReFlushMaterialShaders.
 */
using UnityEngine;

public class DemoBundleLoader : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        BundleLoader bundleLoader = gameObject.GetComponent<BundleLoader>();

        if (bundleLoader == null)
        {
            bundleLoader = gameObject.AddComponent<BundleLoader>();
        }

        bundleLoader.LoadBundleByURLAsync("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + "/cdn/DevDirectory/Bundles/CollectionBundleA.unity3d", OnEvent_LoadFinished, OnEvent_LoadingProgress);
    }

    public void OnEvent_LoadFinished(BundleLoader.BundleLoadHandle kBundleHandle)
    {
        Debug.Log(string.Format("OnEvent_LoadFinished - BundleName: {0}", System.IO.Path.GetFileNameWithoutExtension(kBundleHandle.kBundleURI.LocalPath)));

        // The asset name is given in the "$"-joined bundle path form, without an extension.
        GameObject prefabAsset = kBundleHandle.kAssetBundle.Load("AssistSolution$BundleManager$Resources$Prefabs$pf_wildboar01", typeof(GameObject)) as GameObject;

        if (prefabAsset != null)
        {
            BundleManager.ReFlushMaterialShaders(Instantiate(prefabAsset) as GameObject);
        }
    }

    public void OnEvent_LoadingProgress(BundleLoader.BundleLoadHandle kLoadingBundle, float fLoadingProgress)
    {
        Debug.Log(string.Format("OnEvent_LoadingProgress - strBundleName: {0} / fLoadingProgress: {1}", System.IO.Path.GetFileNameWithoutExtension(kLoadingBundle.kBundleURI.LocalPath), fLoadingProgress));
    }
}
