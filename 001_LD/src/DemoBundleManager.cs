/*
 * Drives the BundleManager singleton in order: set the CDN bundle path, process the collection
 * package, then load and verify the bundle content. When verification finishes it loads all
 * bundles, and when those finish it loads a prefab by its "/" path and type, instantiates it and
 * passes it to ReFlushMaterialShaders.
 */
using UnityEngine;

public class DemoBundleManager : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        BundleManager bundleManager = Singleton<BundleManager>.instance;

        // Nothing is started if the singleton is unavailable.
        if(bundleManager == null)
        {
            return;
        }

        bundleManager.SetBundlePath("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + "/cdn/DevDirectory/Bundles");
        bundleManager.ProcessCollectionPackage(BundleDefinition.strBundleContentName, null, null);
        bundleManager.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished, OnEvent_VerificationProgress);
    }

    public void OnEvent_VerificationWasFinished()
    {
        Debug.Log("OnEvent_VerificationWasFinished - OnFinished Verification..");

        // Bundles are loaded only after verification reports completion.
        Singleton<BundleManager>.instance.LoadAllBundles(OnEvent_LoadFinished, OnEvent_LoadingProgress);
    }

    public void OnEvent_VerificationProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log("OnEvent_VerificationProgress - OnProgress Verification..");
    }

    public void OnEvent_LoadFinished()
    {
        Debug.Log("OnEvent_LoadFinished - Loading was Finished..");

        // Unlike DemoBundleLoader, the prefab is requested by "/" path with a GameObject type
        // instead of a "$"-joined name.
        GameObject prefabAsset = Singleton<BundleManager>.instance.LoadAssetByPathWithType("AssistSolution/BundleManager/Resources/Prefabs/pf_wildboar01", typeof(GameObject)) as GameObject;

        if (prefabAsset != null)
        {
            BundleManager.ReFlushMaterialShaders(Instantiate(prefabAsset) as GameObject);
        }
    }

    public void OnEvent_LoadingProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log(string.Format("OnEvent_LoadingProgress - strLoadingBundle: {0} / fLoadingProgress: {1} / {2}", strLoadingBundle, fLoadingProgress, fTotalLoadingProgress));
    }
}
