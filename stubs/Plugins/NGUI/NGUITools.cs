// Stands in for NGUI's NGUITools helpers and its DownloadTexture script (outside code).
using System.Collections;
using UnityEngine;

public static class NGUITools
{
	static AudioSource mListener;

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (mListener == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mListener = go.AddComponent<AudioSource>();
		}
		mListener.clip = clip;
		mListener.Play();
		return mListener;
	}

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void RemoveAllChild(GameObject parent)
	{
		if (parent == null) return;
		Transform t = parent.transform;
		while (t.childCount > 0) Destroy(t.GetChild(0).gameObject);
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.ParentHasChanged();
	}
}

public class DownloadTexture : MonoBehaviour
{
	public string url;
	public bool pixelPerfect = true;
	Texture2D mTex;

	IEnumerator Start()
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) mTex = www.texture;
		www.Dispose();
		if (mTex == null) yield break;
		UITexture ut = GetComponent<UITexture>();
		if (ut == null) yield break;
		ut.mainTexture = mTex;
		if (pixelPerfect) ut.MakePixelPerfect();
	}

	void OnDestroy()
	{
		if (mTex != null) Destroy(mTex);
	}
}
