/*
 * Follows the same BundleManager sequence as DemoBundleManager but skips processing the collection
 * package and passes no verification progress callback. After all bundles load, it asynchronously
 * loads the scene "BundleScene_C" and logs its progress and completion.
 */
using UnityEngine;

public class DemoSceneBundle : MonoBehaviour {

    // Use this for initialization
    void Start () {

        BundleManager bundleManager = Singleton<BundleManager>.instance;

        if (bundleManager == null)
        {
            return;
        }

        bundleManager.SetBundlePath("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + "/cdn/DevDirectory/Bundles");
        // Null is passed for the verification progress callback, so only completion is reported.
        bundleManager.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished, null);
    }

    public void OnEvent_VerificationWasFinished()
    {
        Debug.Log("OnEvent_VerificationWasFinished - OnFinished Verification..");

        Singleton<BundleManager>.instance.LoadAllBundles(OnEvent_LoadFinished, OnEvent_LoadingProgress);
    }

    public void OnEvent_LoadingProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log(string.Format("OnEvent_LoadingProgress - strLoadingBundle: {0} / fLoadingProgress: {1} / {2}", strLoadingBundle, fLoadingProgress, fTotalLoadingProgress));
    }

    public void OnEvent_LoadFinished()
    {
        Debug.Log("OnEvent_LoadFinished:: Loading was finished..");

        // The scene is requested only after every bundle has finished loading.
        Singleton<BundleManager>.instance.LoadSceneAsync("BundleScene_C", OnEvent_LoadSceneFinished, OnEvent_LoadingSceneProgress);
    }

    public void OnEvent_LoadSceneFinished()
    {
        Debug.Log("OnEvent_LoadSceneFinished:: Loading was finished..");
    }

    public void OnEvent_LoadingSceneProgress(float fProgress)
    {
        Debug.Log(string.Format("OnEvent_LoadingSceneProgress - fProgress: {0}", fProgress));
    }
}
