using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches the redirection sheet from the CDN and hands it over decoded; a failed download or a
/// sheet that does not decode gives an empty sheet.
/// </summary>
public class RedirectionPropLoader : Singleton<RedirectionPropLoader>
{
	public delegate void OnEvent_LoadFinished(ForwardContent kLoadedContent);

	public const string strForwardContentName = "ForwardContent.json";

	public void LoadForwardContentAsync(string strURL, OnEvent_LoadFinished kCallback_Finished)
	{
		StartCoroutine(LoadForwardContent(strURL, kCallback_Finished));
	}

	private IEnumerator LoadForwardContent(string strURL, OnEvent_LoadFinished kCallback_Finished)
	{
		WWW kWWW = new WWW(strURL);
		yield return kWWW;

		ForwardContent kContent = null;
		if (string.IsNullOrEmpty(kWWW.error))
			kContent = NJson.Decode<ForwardContent>(kWWW.text);
		else
			Debug.LogWarning("RedirectionPropLoader::LoadForwardContent failed : " + strURL + " / " + kWWW.error);

		if (kCallback_Finished != null)
			kCallback_Finished(kContent != null ? kContent : new ForwardContent());
	}
}
