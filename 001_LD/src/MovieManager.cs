using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads movie files from the CDN into persistentDataPath/Movies, where the movie players read
/// them, reporting progress and the finished content.
/// </summary>
public class MovieManager : Singleton<MovieManager>
{
	public delegate void OnEvent_LoadFinished(ContentPackage kLoadedContents);
	public delegate void OnEvent_LoadingProgress(string strContentName, float fProgress);

	/// <summary>
	/// A downloaded movie: its file name and where it was saved (null when the download failed).
	/// </summary>
	public class ContentPackage
	{
		public string strContentName;
		public string strLocalPath;
	}

	public static string strMoviePath { get { return Application.persistentDataPath + "/Movies"; } }

	public void DownloadStreamAssetAsync(string strURL, OnEvent_LoadFinished kCallback_Finished, OnEvent_LoadingProgress kCallback_Progress)
	{
		StartCoroutine(DownloadStreamAsset(strURL, kCallback_Finished, kCallback_Progress));
	}

	private IEnumerator DownloadStreamAsset(string strURL, OnEvent_LoadFinished kCallback_Finished, OnEvent_LoadingProgress kCallback_Progress)
	{
		ContentPackage kContent = new ContentPackage();
		kContent.strContentName = Path.GetFileName(strURL);

		WWW kWWW = new WWW(strURL);
		while (kWWW.isDone == false)
		{
			if (kCallback_Progress != null)
				kCallback_Progress(kContent.strContentName, kWWW.progress);
			yield return null;
		}

		if (string.IsNullOrEmpty(kWWW.error))
		{
			Directory.CreateDirectory(strMoviePath);
			kContent.strLocalPath = strMoviePath + "/" + kContent.strContentName;
			File.WriteAllBytes(kContent.strLocalPath, kWWW.bytes);
		}
		else
		{
			Debug.LogWarning("MovieManager::DownloadStreamAsset failed : " + strURL + " / " + kWWW.error);
		}

		if (kCallback_Progress != null)
			kCallback_Progress(kContent.strContentName, 1.0f);

		if (kCallback_Finished != null)
			kCallback_Finished(kContent);
	}
}
