/*
 * Holds the static names, folders and extensions used for bundle content, plus path helpers.
 * Bundle paths use "$" where system paths use "/". The Get* helpers turn "$" back into "/" before
 * calling System.IO.Path, so directory, file name and extension are found the same way for both
 * forms. ConvRuntimePlatformToBuildTarget maps the running platform to a build target name.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

public class BundleDefinition
{
    public static string strBundleCollectionPackagePathName     = "ExtensionBundle";
    public static string strBundleCollectionPackageName         = "ExtentionContents";

    public static string strBundleContentExportPathInEditor     = "AssistSolution/BundleManager/BuildedContents";
    public static string strBundleContentName                   = "BundleContents.bcf";

    public static string strBundleDataExportPath                = "AssistSolution/BundleManager/BuildedContents/Bundles";
    public static string strBundleDataExtension                 = ".unity3d";
    public static string strCollectExtension_Scene              = ".unity";
    public static string strCollectExtention_Atlas              = ".png";
    public static string strCollectExtension_Material           = ".mat";

    /// <summary>
    /// Only the first character of this string is used in the char-based conversions.
    /// </summary>
    public static string strBundlePathSeperator                 = "$";

    public static string GetDirectoryName(string strPath)
    {
        string strDirectoryName = strPath;

        if (strDirectoryName.Contains(strBundlePathSeperator) == true)
        {
            strDirectoryName = ConvBundlePathToSystemPath(strDirectoryName);
        }

        return Path.GetDirectoryName(strDirectoryName);
    }

    public static string GetExtension(string strPath)
    {
        string strExtension = strPath;

        if (strExtension.Contains(strBundlePathSeperator) == true)
        {
            strExtension = ConvBundlePathToSystemPath(strExtension);
        }

        return Path.GetExtension(strExtension);
    }

    public static string GetFileName(string strPath)
    {
        string strFileName = strPath;

        if(strFileName.Contains(strBundlePathSeperator) == true)
        {
            strFileName = ConvBundlePathToSystemPath(strFileName);
        }

        return Path.GetFileName(strFileName);
    }

    public static string GetFileNameWithoutExtension(string strPath)
    {
        string strFileNameWihoutExtension = strPath;

        if (strFileNameWihoutExtension.Contains(strBundlePathSeperator) == true)
        {
            strFileNameWihoutExtension = ConvBundlePathToSystemPath(strFileNameWihoutExtension);
        }

        // Example: "Prefabs$Units$pf_a.prefab" becomes "Prefabs/Units/pf_a.prefab", which yields
        // "pf_a".
        return Path.GetFileNameWithoutExtension(strFileNameWihoutExtension);
    }

    /// <summary>
    /// Every "/" becomes the separator, and an "Assets/" prefix is kept. For example, "Assets/A"
    /// gives "Assets$A".
    /// </summary>
    public static string ConvSystemPathToBundlePath(string strPath)
    {
        if (strPath.Contains("Assets/"))
        {
            strPath = strPath.Replace("/", strBundlePathSeperator);
        }

        return strPath.Replace('/',strBundlePathSeperator.ToCharArray()[0]);
    }

    public static string ConvBundlePathToSystemPath(string strPath)
    {
        return strPath.Replace(strBundlePathSeperator.ToCharArray()[0], '/');
    }

    /// <summary>
    /// Splits on "/" and drops the last piece when the path has an extension. For example,
    /// "A/B/x.png" gives ["A", "B"], while "A/B" gives ["A", "B"] unchanged.
    /// </summary>
    public static string[] SplitDiretorysToArray(string strPath)
    {
        List<string> ltSplitedDirectorys = new List<string>(strPath.Split('/')) ;

        if(string.IsNullOrEmpty(GetExtension(strPath)) == false)
        {
            ltSplitedDirectorys.RemoveAt(ltSplitedDirectorys.Count - 1);
        }

        return ltSplitedDirectorys.ToArray();
    }

    /// <summary>
    /// Apple platforms and the macOS editor map to "iPhone", Android and Windows platforms map to
    /// "Android", and any other platform returns an empty string.
    /// </summary>
    public static string ConvRuntimePlatformToBuildTarget(RuntimePlatform enRuntimePlatform)
    {
        switch(enRuntimePlatform)
        {
            case (RuntimePlatform.IPhonePlayer):
            case (RuntimePlatform.OSXDashboardPlayer):
            case (RuntimePlatform.OSXEditor):
            case (RuntimePlatform.OSXPlayer):
            case (RuntimePlatform.OSXWebPlayer):
                return "iPhone";

            case (RuntimePlatform.Android):
            case (RuntimePlatform.WindowsWebPlayer):
            case (RuntimePlatform.WindowsEditor):
            case (RuntimePlatform.WindowsPlayer):
                return "Android";

            default:
                break;
        }

        return string.Empty;
    }
}
