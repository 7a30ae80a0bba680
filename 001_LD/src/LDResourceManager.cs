/*
 * Loads game assets either from asset bundles through BundleManager or, when bundle loading is off
 * or the bundle yields nothing, through the inherited LoadPrefap, and hands back instantiated
 * objects. Character loads record their character and effect bundle names in a static list kept
 * newest-first, which UnloadUnusedCharacterBundle trims to LobbyMaxBundleCount entries, clearing
 * the pool before unloading the dropped bundles. Atlas textures come from "AtlasBundle", are
 * cached in a static dictionary by path, and are assigned to the material at the same Resources
 * path; Clear detaches them and drops both static collections. Each Load method catches exceptions
 * and records them through Util.AddCrashLog instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LDResourceManager : ResourceManager {
    public delegate void _OnLoadCharacterData(GameObject go, string name);
    public delegate void _OnLoadData(Object o);

    /// <summary>
    /// One character's bundle group: BundleName is the key AddBundle matches on, BundleNameList
    /// holds every bundle unloaded together when the entry is evicted, and LastAccessTime
    /// (Time.time) decides the eviction order.
    /// </summary>
    public class CharacterBundleInfo
    {
        public string BundleName;
        public List<string> BundleNameList = new List<string>();
        public float LastAccessTime;

        public CharacterBundleInfo() { }

		public CharacterBundleInfo(string kBundleName, float fLastAccessTime, string[] BundleArray)
        {
            BundleName = kBundleName;
            LastAccessTime = fLastAccessTime;
			BundleNameList.AddRange (BundleArray);
        }

		public void UpdateAccessTime(float fLastAccessTime)
		{
			LastAccessTime = fLastAccessTime;
		}
    }

	/// <summary>
	/// Created lazily by AddBundle and set to null by Clear, so every reader must null-check it;
	/// AddBundle keeps it sorted newest-first.
	/// </summary>
	public static List<CharacterBundleInfo> characterBundleList;
	/// <summary>
	/// Keyed by the path given to LoadAtlasTextureASync, which is also the Resources path of the
	/// material that receives the texture. A value is null when the loaded asset is not a Texture.
	/// </summary>
	public static Dictionary<string, Texture> AtlasTextureDic;

	/// <summary>
	/// Number of most recently used character entries kept by UnloadUnusedCharacterBundle; entries
	/// at index 7 and above are unloaded.
	/// </summary>
	public static int LobbyMaxBundleCount = 7;

	/// <summary>
	/// Comparison for List.Sort ordering by descending LastAccessTime, so index 0 is the newest;
	/// times 5 and 9 sort as 9 then 5. Equal times return 0, and List.Sort is not stable, so tied
	/// entries keep no fixed order.
	/// </summary>
	public static int SortLastesetBundle(CharacterBundleInfo a, CharacterBundleInfo b)
    {
        if(a.LastAccessTime > b.LastAccessTime )
        {
            return -1;
        }
        if(a.LastAccessTime < b.LastAccessTime)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A name already present only gets its access time bumped and its BundleList argument is
    /// ignored; a new name is stored with a copy of BundleList. The list is re-sorted afterwards so
    /// the touched entry moves to the front.
    /// </summary>
    public static void AddBundle(string BundleName, List<string> BundleList)
    {
        if(characterBundleList == null)
        {
            characterBundleList = new List<CharacterBundleInfo>();
        }
        bool bFind = false;
        for(int i = 0; i < characterBundleList.Count; ++i)
        {
            if(characterBundleList[i].BundleName == BundleName)
            {
                bFind = true;
                characterBundleList[i].LastAccessTime = Time.time;
                break;
            }
        }
        if(bFind == false)
        {
            CharacterBundleInfo kCharacterBundleInfo = new CharacterBundleInfo(BundleName, Time.time, BundleList.ToArray());
            characterBundleList.Add(kCharacterBundleInfo);
        }
        characterBundleList.Sort(SortLastesetBundle);
    }

    public static void UnloadUnusedCharacterBundle()
    {        
        if(characterBundleList == null)
        {
            return;
        }

		List<string> BundleNameList = new List<string>();

		// Walks from the end down to LobbyMaxBundleCount so RemoveAt never shifts an unvisited
		// index; with 9 entries and a limit of 7, indices 8 and 7 (the two oldest) go. This
		// depends on AddBundle's newest-first sort.
		for (int i = characterBundleList.Count - 1; i >= LobbyMaxBundleCount; --i)
        {
			for (int j = 0; j < characterBundleList[i].BundleNameList.Count; j++)
			{
				BundleNameList.Add(characterBundleList[i].BundleNameList[j]);
			}
            characterBundleList.RemoveAt(i);
        }
		// When the list held LobbyMaxBundleCount or fewer entries, nothing is collected, so the
		// pool is left alone and no unload call is made.
		if (BundleNameList.Count > 0)
		{
			GameManager.instance.LDPoolManager.ClearPool();
			BundleManager.instance.UnloadBundlesToArray(BundleNameList.ToArray(), true, false);
		}
    }
	//	1. CharacterBundle
	//	2. EffectBundle
	public static void LoadCharacterData(LDCharacterProperty characterData, _OnLoadCharacterData LoadEnd)
	{
		// Gives LoadEnd an instantiated character prefab, either at once or from a bundle load
		// callback, and passes null when the prefab is not in the bundles. An exception caught
		// here is only logged, so LoadEnd is not called for it.
		try
		{
			if (GameManager.instance.bBundleLoad)
			{
				string BundleName = string.Empty;
				// The bundle name joins every path segment but the last with "_":
				// "Character/Hero/Knight" gives "Character_Hero", and its effect bundle is
				// "Effects_Character_Hero".
				string[] BundleArray = characterData.ClassResource.Split (new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < BundleArray.Length-1; ++i) {
					if (i > 0) {
						BundleName += "_";
					}
					BundleName += BundleArray [i];
				}
				string CharacterBundleName = BundleName;
				string EffectBundleName = BundleName;
				EffectBundleName = "Effects_" + EffectBundleName;
				List<string> AddBundleList = new List<string> ();
				AddBundleList.Add (CharacterBundleName);
				AddBundleList.Add (EffectBundleName);
				// Registered before any loading, so the access time is refreshed even when both
				// bundles are already cached.
				AddBundle (CharacterBundleName, AddBundleList);
				
				//캐릭번들, 이펙트번들 모두 로딩끝나있는경우.
				if (BundleManager.instance.CheckBundleFromCache (CharacterBundleName)) {
					if (BundleManager.instance.CheckBundleFromCache (EffectBundleName)) {
						if (LoadEnd != null) {
							// Bundle asset paths are the Resources-relative path with "Resources/"
							// in front. The bundle asset is a template, so a copy is instantiated
							// and passed on.
							GameObject CheckPrefab = (BundleManager.instance.LoadAssetByPathWithType ("Resources/" + characterData.ClassResource, typeof(GameObject))) as GameObject;
							if(CheckPrefab)
							{
								LoadEnd (GameObject.Instantiate (CheckPrefab) as GameObject, characterData.ClassResource);
							}
							else
							{
								LoadEnd(null, characterData.ClassResource);
							}
						}
					} 
				//이펙트번들만 로딩안된경우
					else {
						// When LoadBundleByName returns null, the prefab is looked up right away,
						// the same as if the load callback had fired.
						if (BundleManager.instance.LoadBundleByName (EffectBundleName, () =>
							{
								if (LoadEnd != null) {
									GameObject CheckPrefab = (BundleManager.instance.LoadAssetByPathWithType ("Resources/" + characterData.ClassResource, typeof(GameObject))) as GameObject;
									if(CheckPrefab)
									{
										LoadEnd (GameObject.Instantiate (CheckPrefab) as GameObject, characterData.ClassResource);
									}
									else
									{
										LoadEnd(null, characterData.ClassResource);
									}
								}
							}, null) == null)
						{
							if (LoadEnd != null) {
								GameObject CheckPrefab = (BundleManager.instance.LoadAssetByPathWithType ("Resources/" + characterData.ClassResource, typeof(GameObject))) as GameObject;
								if(CheckPrefab)
								{
									LoadEnd (GameObject.Instantiate (CheckPrefab) as GameObject, characterData.ClassResource);
								}
								else
								{
									LoadEnd(null, characterData.ClassResource);
								}
							}
						}
					}
				} 
				//캐릭번들이 로딩안된경우
				else {
					// Effects load only after the character bundle's callback fires, so the prefab
					// is created only once both bundles are present. As in the cached branch, a
					// missing prefab here passes null to LoadEnd.
					BundleManager.instance.LoadBundleByName (CharacterBundleName, () => {
						if (BundleManager.instance.CheckBundleFromCache (EffectBundleName)) {
							if (LoadEnd != null) {
								GameObject CheckPrefab = (BundleManager.instance.LoadAssetByPathWithType ("Resources/" + characterData.ClassResource, typeof(GameObject))) as GameObject;
								if(CheckPrefab)
								{
									LoadEnd (GameObject.Instantiate (CheckPrefab) as GameObject, characterData.ClassResource);	
								}
								else
								{
									LoadEnd(null, characterData.ClassResource);
								}
							}
						} else {
							// Same null-return handling as in the cached-character branch above.
							if (BundleManager.instance.LoadBundleByName (EffectBundleName, () =>
								{
									if (LoadEnd != null) {
										GameObject CheckPrefab = (BundleManager.instance.LoadAssetByPathWithType ("Resources/" + characterData.ClassResource, typeof(GameObject))) as GameObject;
										if(CheckPrefab)
										{
											LoadEnd (GameObject.Instantiate (CheckPrefab) as GameObject, characterData.ClassResource);	
										}
										else
										{
											LoadEnd(null, characterData.ClassResource);
										}
									}
								}, null) == null)
							{
								if (LoadEnd != null) {
									GameObject CheckPrefab = (BundleManager.instance.LoadAssetByPathWithType ("Resources/" + characterData.ClassResource, typeof(GameObject))) as GameObject;
									if(CheckPrefab)
									{
										LoadEnd (GameObject.Instantiate (CheckPrefab) as GameObject, characterData.ClassResource);	
									}
									else
									{
										LoadEnd(null, characterData.ClassResource);
									}
								}
							}
						}
					}, null);
				}
			} else {
				// Without bundle loading, the inherited LoadPrefap supplies the object for the
				// same resource path.
				if (LoadEnd != null) {
					LoadEnd (ResourceManager.LoadPrefap (characterData.ClassResource), characterData.ClassResource);
				}
			}
		}
		catch (Exception ex)
		{
			// Failures become one crash-log line with date, time, message, stack trace and
			// resource path.
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadCharacterData error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", characterData.ClassResource);
			Util.AddCrashLog(CrashLog);
		}
	}

	/// <summary>
	/// Hands LoadEnd an asset from "AtlasBundle", loading that bundle first if it is not cached;
	/// the asset may be null when not found. The return of LoadBundleByName is not checked here.
	/// </summary>
	public static void LoadBundleObjectASync (string path, Type ktype, _OnLoadData LoadEnd)
	{
		try
		{
			if (BundleManager.instance.CheckBundleFromCache ("AtlasBundle")) {
				if (LoadEnd != null) {
					LoadEnd(BundleManager.instance.LoadAssetByPathWithType ("Resources/" + path, ktype));
				}
			} else {
				BundleManager.instance.LoadBundleByName("AtlasBundle", () => {
					if (LoadEnd != null) {
						LoadEnd(BundleManager.instance.LoadAssetByPathWithType ("Resources/" + path, ktype));
					}
				}, null);				
			}
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundleObject error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path, " type : " + ktype.ToString());
			Util.AddCrashLog(CrashLog);
		}
	}

	/// <summary>
	/// Loads an atlas texture and sets it as mainTexture on the material at the same Resources
	/// path, then runs EndAction. All of this work sits inside the EndAction null check, so a null
	/// EndAction loads and assigns nothing.
	/// </summary>
	public static void LoadAtlasTextureASync (string path, Type ktype, Action EndAction)
	{
		try
		{
			if(AtlasTextureDic == null) AtlasTextureDic = new Dictionary<string, Texture>();
			if (BundleManager.instance.CheckBundleFromCache ("AtlasBundle"))
			{
				if (EndAction != null)
				{
					// A cached non-null texture is reused without touching the bundle; otherwise
					// the texture is loaded, and Add runs only for a key not yet present.
					if(AtlasTextureDic.ContainsKey(path) && AtlasTextureDic[path] != null)
					{
						Material AtlasMaterial = (Resources.Load(path, typeof(Material))) as Material;
						if(AtlasMaterial != null)
						{
							AtlasMaterial.mainTexture = AtlasTextureDic[path];
						}
						EndAction.Invoke ();
					}
					else
					{
						Object AtlasTexture = BundleManager.instance.LoadAssetByPathWithType("Resources/" + path, ktype);
						if(!AtlasTextureDic.ContainsKey(path))
						{
							AtlasTextureDic.Add(path, AtlasTexture as Texture);
						}
						Material AtlasMaterial = (Resources.Load(path, typeof(Material))) as Material;
						if(AtlasMaterial != null)
						{
							AtlasMaterial.mainTexture = AtlasTextureDic[path];
						}						
						EndAction.Invoke ();
					}
				}
			}
			else
			{
				// After the bundle finishes loading, the callback repeats the same cache-or-load
				// steps as the cached branch.
				BundleManager.instance.LoadBundleByName("AtlasBundle", () => {
					if (EndAction != null)
					{
						if(AtlasTextureDic.ContainsKey(path) && AtlasTextureDic[path] != null)
						{
							Material AtlasMaterial = (Resources.Load(path, typeof(Material))) as Material;
							if(AtlasMaterial != null)
							{
								AtlasMaterial.mainTexture = AtlasTextureDic[path];
							}
							EndAction.Invoke ();
						}
						else
						{
							Object AtlasTexture = BundleManager.instance.LoadAssetByPathWithType("Resources/" + path, ktype);
							if(!AtlasTextureDic.ContainsKey(path))
							{
								AtlasTextureDic.Add(path, AtlasTexture as Texture);
							}							
							Material AtlasMaterial = (Resources.Load(path, typeof(Material))) as Material;
							if(AtlasMaterial != null)
							{
								AtlasMaterial.mainTexture = AtlasTextureDic[path];
							}	
							EndAction.Invoke ();
						}
					}
				}, null);				
			}
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundleObject error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path, " type : " + ktype.ToString());
			Util.AddCrashLog(CrashLog);
		}
	}

	/// <summary>
	/// Synchronous lookup with no check that the bundle is loaded; returns null when the asset is
	/// missing or an exception was logged.
	/// </summary>
	public static Object LoadBundleObject (string path, Type ktype)
	{
		try
		{
			Object result = null;
			result = BundleManager.instance.LoadAssetByPathWithType ("Resources/" + path, ktype);
			return result;
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundleObject error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path, " type : " + ktype.ToString());
			Util.AddCrashLog(CrashLog);
		}
		return null;
	}

	/// <summary>
	/// Tries the bundle only when bundle loading is on and instantiates what it finds; falls back
	/// to LoadPrefap when bundles are off or the asset is not found.
	/// </summary>
	public static GameObject LoadBundlePrefab (string path)
	{
		try
		{
			GameObject result = null;
			if (GameManager.instance.bBundleLoad)
			{
				result = BundleManager.instance.LoadAssetByPathWithType ("Resources/" + path, typeof(GameObject)) as GameObject;
			}
			
			if (result == null)
			{
				result = LoadPrefap (path);
			}
			else
			{
				result = GameObject.Instantiate (result) as GameObject;
			}
			return result;
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundlePrefab error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path);
			Util.AddCrashLog(CrashLog);
		}
		return null;
	}

	/// <summary>
	/// Same as the single-argument overload, with position and rotation applied when instantiating.
	/// </summary>
	public static GameObject LoadBundlePrefab (string path, Vector3 position, Quaternion rotation)
	{
		try
		{
			GameObject result = null;
			if (GameManager.instance.bBundleLoad)
			{
				result = BundleManager.instance.LoadAssetByPathWithType ("Resources/" + path, typeof(GameObject)) as GameObject;
			}
			
			if (result == null)
			{
				result = LoadPrefap (path, position, rotation);
			}
			else
			{
				result = GameObject.Instantiate (result, position, rotation) as GameObject;
			}
			return result;
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundlePrefab error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path);
			Util.AddCrashLog(CrashLog);
		}
		return null;
	}

	/// <summary>
	/// Returns a pooled object for the path if the pool has one, as is; otherwise registers the
	/// path as a pool key and makes a new instance.
	/// </summary>
	public static GameObject LoadBundlePrefabUsingPool(string path)
	{
		try
		{
			GameObject result = GameManager.instance.LDPoolManager.GetPoolGameObject(path);
			if (result == null)
			{
				GameManager.instance.LDPoolManager.AddPoolKey(path);
				result = LoadBundlePrefab(path);
			}
			return result;
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundlePrefabUsingPool error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path);
			Util.AddCrashLog(CrashLog);
		}
		return null;
	}

	public static GameObject LoadBundlePrefabUsingPool(string path, Vector3 position, Quaternion rotation)
	{
		try
		{
			// A pooled object is moved to the requested pose; a new one is instantiated directly
			// at it.
			GameObject result = GameManager.instance.LDPoolManager.GetPoolGameObject(path);
			if (result == null)
			{
				GameManager.instance.LDPoolManager.AddPoolKey(path);
				result = LoadBundlePrefab(path, position, rotation);
			}
			else
			{
				result.transform.position = position;
				result.transform.rotation = rotation;
			}
			return result;
		}
		catch (Exception ex)
		{
			string CrashLog = Variable.GetString(DateTime.Now.ToShortDateString(), ".", DateTime.Now.ToShortTimeString(), "-LoadBundlePrefabUsingPool error : message = ", ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path);
			Util.AddCrashLog(CrashLog);
		}
		return null;
	}

	/// <summary>
	/// Resets the static state: each cached texture is detached from its material, then both
	/// collections are nulled and get recreated on next use by AddBundle and LoadAtlasTextureASync.
	/// No bundle is unloaded here.
	/// </summary>
	public static void Clear()
	{
		if(characterBundleList != null)
		{
			characterBundleList.Clear();
		}
		characterBundleList = null;
		if(AtlasTextureDic != null)
		{
			foreach(string Path in AtlasTextureDic.Keys)
			{
				if(AtlasTextureDic[Path] != null)
				{
					// Only paths are stored, so the material is fetched again through
					// Resources.Load to clear its texture.
					Material AtlasMaterial = (Resources.Load(Path, typeof(Material))) as Material;
					if(AtlasMaterial != null)
					{
						AtlasMaterial.mainTexture = null;
					}
				}
			}
			AtlasTextureDic.Clear();
		}
		AtlasTextureDic = null;
	}

	/// <summary>
	/// AtlasName must be the path used with LoadAtlasTextureASync; null is returned when nothing is
	/// cached under it or after Clear.
	/// </summary>
	public static Texture GetAtlas(string AtlasName)
	{
		if(AtlasTextureDic != null && AtlasTextureDic.ContainsKey(AtlasName))
		{
			return AtlasTextureDic[AtlasName];
		}
		return null;
	}
}
