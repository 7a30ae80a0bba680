using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads prefabs from Resources and makes a copy in the scene; LDResourceManager adds the bundle
/// side. Paths are Resources-relative, e.g. "UI/LoginPanel".
/// </summary>
public class ResourceManager
{
	/// <summary>
	/// Textures of preloaded effects, held so they stay loaded while the effect sits unused.
	/// </summary>
	protected static HashSet<Texture> hsCachedTextures = new HashSet<Texture>();

	public static Object ResourcesLoad(string strPath)
	{
		return Resources.Load(strPath);
	}

	/// <summary>
	/// A new instance of the prefab, or null when there is none at the path.
	/// </summary>
	public static GameObject LoadPrefap(string strPath)
	{
		Object kPrefab = Resources.Load(strPath);
		if (kPrefab == null)
			return null;

		return Object.Instantiate(kPrefab) as GameObject;
	}

	/// <summary>
	/// A new instance of a prefab the caller already holds.
	/// </summary>
	public static GameObject LoadPrefap(GameObject kPrefab)
	{
		if (kPrefab == null)
			return null;

		return Object.Instantiate(kPrefab) as GameObject;
	}

	public static GameObject LoadPrefap(string strPath, Vector3 vPosition, Quaternion qRotation)
	{
		Object kPrefab = Resources.Load(strPath);
		if (kPrefab == null)
			return null;

		return Object.Instantiate(kPrefab, vPosition, qRotation) as GameObject;
	}

	public static void Destroy(Object kObject, float fDelay = 0.0f)
	{
		Object.Destroy(kObject, fDelay);
	}

	public static void DestroyImmediate(Object kObject)
	{
		Object.DestroyImmediate(kObject);
	}

	/// <summary>
	/// Holds the textures of every renderer under the object (inactive ones too).
	/// </summary>
	public static void TextureCache(GameObject kObject)
	{
		if (kObject == null)
			return;

		foreach (Renderer kRenderer in kObject.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material kMaterial in kRenderer.sharedMaterials)
			{
				if (kMaterial != null && kMaterial.mainTexture != null)
					hsCachedTextures.Add(kMaterial.mainTexture);
			}
		}
	}
}
