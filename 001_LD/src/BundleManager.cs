/*
 * Loads asset bundles listed in a BundleContent description and keeps a table of the bundles that
 * finished loading, keyed by file name without extension. Callers get progress and completion
 * through LoadEventTrigger objects, which the lazily created BundleLoader feeds through the
 * OnEvent_* handlers. SetBundlePath must run before LoadBundleContent. Content must finish loading
 * before the name, group or scene loaders run, since they use _kBundleContent directly. Optional
 * verification reloads the content, evicts removed or changed bundles from the loader cache and
 * reloads added or changed ones. It also unpacks platform packages, loads scenes, reapplies atlas
 * textures and shaders, and unloads bundles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class BundleManager : Singleton<BundleManager>
{
	public delegate void						OnEvent_LoadFinished();
	/// <summary>
	/// Arguments are the bundle being reported, that bundle's own progress, and the overall
	/// progress across every bundle the receiver is waiting for.
	/// </summary>
	public delegate void						OnEvent_LoadingProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress);
	public delegate void						OnEvent_ErrorMessage(string strErrorMessage);

	/// <summary>
	/// Watches a set of bundle names and counts finish events for names in that set. Once the count
	/// reaches the set size it fires the finished callback. It counts events, not distinct names,
	/// so a name that finishes twice counts twice.
	/// </summary>
	public class								LoadEventTrigger
	{
		protected int							iLoadedCount		= 0;
		public List<string>						ltWatchingBundle	= null;
		public OnEvent_LoadFinished				kCallback_LoadFinished = null;
		public OnEvent_LoadingProgress			kCallback_LoadingProgress = null;

		public LoadEventTrigger(string[] arrWatchBundles, OnEvent_LoadFinished kCallback_Finished, OnEvent_LoadingProgress kCallback_Progress)
		{
			AddEventCallback(arrWatchBundles, kCallback_Finished, kCallback_Progress);
		}
		/// <summary>
		/// Replaces the watched list and both callbacks rather than adding to them; iLoadedCount is
		/// not reset.
		/// </summary>
		public virtual void							AddEventCallback(string[] arrWatchBundles, OnEvent_LoadFinished kCallback_Finished, OnEvent_LoadingProgress kCallback_Progress)
		{
			ltWatchingBundle		= new List<string>(arrWatchBundles);
			kCallback_LoadFinished	= kCallback_Finished;
			kCallback_LoadingProgress	= kCallback_Progress;
		}
		public virtual void							OperationProgress(string strBundleName, float fProgress)
		{
			// List.Find returns null when no entry matches, so IsNullOrEmpty means the name is not
			// watched; an empty name is never treated as watched.
			if(!string.IsNullOrEmpty(ltWatchingBundle.Find(x => x == strBundleName)))
			{
				if(kCallback_LoadingProgress != null)
				{
					float fEstimatePerBundle		= (1.0f / ltWatchingBundle.Count);
					// Overall progress gives each bundle an equal share. With 4 watched bundles, 1
					// already finished and the current one at 0.5: 0.25*1 + 0.25*0.5 = 0.375. A
					// single watched bundle passes its own progress through unchanged.
					kCallback_LoadingProgress(strBundleName, fProgress, (ltWatchingBundle.Count > 1) ? Mathf.Clamp01(fEstimatePerBundle * iLoadedCount + fEstimatePerBundle * fProgress) : fProgress);
				}
			}
		}
		/// <summary>
		/// Returns true only once the count reaches the watched count; the manager then drops the
		/// trigger from its list.
		/// </summary>
		public virtual bool						OperationFinished(string strBundleName)
		{
			if(string.IsNullOrEmpty(ltWatchingBundle.Find(x => x == strBundleName)))
				return false;

			iLoadedCount++;
			if(iLoadedCount < ltWatchingBundle.Count)
				return false;

			if(kCallback_LoadFinished != null)
				kCallback_LoadFinished();

			return true;
		}
	}

	/// <summary>
	/// Entry of the loaded-bundle table; bUnloaded lets an entry stay in the table after its
	/// AssetBundle was unloaded.
	/// </summary>
	public class								LoadedBundleInfo
	{
		public string		strBundleName	= null;
		public AssetBundle	kAssetBundle	= null;
		public bool			bUnloaded		= false;

		public LoadedBundleInfo(string strLoadBundleName, AssetBundle kLoadAssetBundle)
		{
			strBundleName = strLoadBundleName;
			kAssetBundle = kLoadAssetBundle;
		}
	}


	private BundleLoader						_kBundleLoader						= null;
	/// <summary>
	/// Null until a content load completes; LoadBundleByName, LoadBundleGroupByName,
	/// PreservationBundles and the atlas methods dereference it, so content must be loaded before
	/// they are called.
	/// </summary>
	private BundleContent						_kBundleContent						= null;
	private BundleCacheTree						_kBundleCacheTree					= new BundleCacheTree();
	/// <summary>
	/// Key is the bundle file name without extension, as derived in OnEvent_FinishedBundleLoading.
	/// </summary>
	private Dictionary<string, LoadedBundleInfo>	dicLoadedBundles 					= new Dictionary<string, LoadedBundleInfo>();
	/// <summary>
	/// Set by LoadBundleContent and cleared after verification finishes, so they fire for one
	/// verification run only.
	/// </summary>
	private OnEvent_LoadFinished				kCallback_FinishedVerification		= null;
	private OnEvent_LoadingProgress				kCallback_ProgressVerification		= null;
	public	OnEvent_ErrorMessage				kCallback_ErrorNotification			= null;

	private string								strBundleDataPath					= null;
	/// <summary>
	/// Full path of the last requested content, reused by both verification reloads.
	/// </summary>
	private string								strLatestBundleContentPath			= null;
	private bool								bNeedVerification					= false;
	/// <summary>
	/// Pending triggers; each is removed when OperationFinished reports completion.
	/// </summary>
	public List<LoadEventTrigger>				ltLoadingEventTriggers				= new List<LoadEventTrigger>();

	/// <summary>
	/// True once any content load has delivered a non-null BundleContent.
	/// </summary>
	public bool bLoadedBundleContents
	{
		get
		{
			return (_kBundleContent != null) ? true : false;
		}
	}
	
	/// <summary>
	/// The first access adds a BundleLoader to this GameObject and routes its finished, progress
	/// and error events into this class. The unload methods also go through this getter, so calling
	/// them creates the loader too.
	/// </summary>
	public BundleLoader kBundleLoader
	{
		get
		{
			if(_kBundleLoader == null)
			{
				_kBundleLoader = gameObject.AddComponent<BundleLoader>();
				_kBundleLoader.kGlobalEvent_LoadFinished = OnEvent_FinishedBundleLoading;
				_kBundleLoader.kGlobalEvent_LoadProgress = OnEvent_LoadingBundleProgress;
				_kBundleLoader.kGlobalEvent_ErrorNotification = OnEvent_ErrorMessageNotification;
			}
			return _kBundleLoader;
		}
	}

	/// <summary>
	/// When the singleton instance exists, keeps this component alive across scene loads.
	/// </summary>
	public override void Initialize ()
	{
		if(instance != null)
		{
			DontDestroyOnLoad(this);
		}
	}

	/// <summary>
	/// The registered callback runs first, and the warning is logged whether or not a callback
	/// exists.
	/// </summary>
	public virtual void OnEvent_ErrorMessageNotification(string strErrorMessage)
	{
		if(kCallback_ErrorNotification != null)
			kCallback_ErrorNotification(strErrorMessage);

		Debug.LogWarning(strErrorMessage);
	}

	public virtual void OnEvent_FinishedBundleLoading(BundleLoader.BundleLoadHandle kBundleLoadHandle)
	{
		if(kBundleLoadHandle != null && kBundleLoadHandle.kAssetBundle != null)
		{
			// Bundles are keyed by file name without extension, so a URI ending in
			// ".../foo.unity3d" is stored as "foo". Only the first load of a name is recorded,
			// unless the recorded bundle was unloaded.
			string strLoadedLocalPath = Path.GetFileNameWithoutExtension(kBundleLoadHandle.kBundleURI.LocalPath);
			if(!dicLoadedBundles.ContainsKey(strLoadedLocalPath) || dicLoadedBundles[strLoadedLocalPath].bUnloaded)
				dicLoadedBundles[strLoadedLocalPath] = new LoadedBundleInfo(strLoadedLocalPath, kBundleLoadHandle.kAssetBundle);

			// Iterates over a copy because completed triggers are removed inside the loop; one
			// finished bundle can complete several triggers.
			foreach(LoadEventTrigger triggerLoading in ltLoadingEventTriggers.ToArray())
			{
				if(triggerLoading.OperationFinished(strLoadedLocalPath))
					ltLoadingEventTriggers.Remove(triggerLoading);
			}
		}
	}
	public virtual void OnEvent_LoadingBundleProgress(BundleLoader.BundleLoadHandle kBundleLoadHandle, float fLoadingProgress)
	{
		if(kBundleLoadHandle != null)
		{
			// The name is derived the same way as on finish, so progress and finish events match
			// the same trigger entries.
			string strLoadedLocalPath = Path.GetFileNameWithoutExtension(kBundleLoadHandle.kBundleURI.LocalPath);

			foreach(LoadEventTrigger triggerLoading in ltLoadingEventTriggers.ToArray())
			{
				triggerLoading.OperationProgress(strLoadedLocalPath, fLoadingProgress);
			}
		}
	}
	/// <summary>
	/// For an atlas-style bundle, finds each listed asset's Texture among the bundle's objects and
	/// sets it as mainTexture on the Material at the matching Resources path. Unlike
	/// LoadFromLoadedAtlasBundle it does not touch UIAtlas prefabs.
	/// </summary>
	public virtual void OnEvent_PostLoadedOperation(string strBundleName, AssetBundle kLoadAssetBundle)
	{
		BundleData kBundleData		= _kBundleContent.GetBundleData(strBundleName);
		// Atlas Bundle
		{
			if(
				kBundleData != null
				&& kBundleData.enBundleStyle == BundleData.BundleStyle.Style_AtlasBundle
			)
			{
				// LoadAll loads every object in the bundle. Find returns the first object with the
				// asset's name, and a match that is not a Texture makes the cast null, so that
				// asset is skipped.
				List<UnityEngine.Object> ltObjects = new List<UnityEngine.Object>(kLoadAssetBundle.LoadAll());

				BundleAsset[] arrAssets = kBundleData.GetBundleAssetsToArray();
				foreach (var kBundleAsset in arrAssets) 
				{
					Texture kAssetTexture	= ltObjects.Find(x => x.name == kBundleAsset.strAssetName) as Texture;
					if(kAssetTexture == null)
						continue;

					string strResourceLoadPath		= BundleDefinition.ConvBundlePathToSystemPath(kBundleAsset.GetFullBundlePath(true));
					// Strips the prefixes so the path is relative to a Resources folder, as
					// Resources.Load expects: "Assets/Resources/UI/Atlas" becomes "UI/Atlas".
					// Replace removes every occurrence, not just a leading one.
					if(strResourceLoadPath.Contains("Assets/Resources/"))
					{
						strResourceLoadPath = strResourceLoadPath.Replace("Assets/Resources/", string.Empty);
					}

					if(strResourceLoadPath.Contains("Resources/"))
					{
						strResourceLoadPath = strResourceLoadPath.Replace("Resources/", string.Empty);
					}

					Material kMaterialPrefab	= Resources.Load(strResourceLoadPath, typeof(Material)) as Material;
					if(kMaterialPrefab != null)
					{
						kMaterialPrefab.mainTexture	= kAssetTexture;
					}
				}
			}
		}

	}

	/// <summary>
	/// Stores the content and rebuilds the cache tree used for path lookups. If verification was
	/// requested, it loads the same path again, with different flags, into the verification
	/// handler.
	/// </summary>
	public virtual void OnEvent_LoadFinishedBundleContent(BundleContent kLoadedBundleContent)
	{
		_kBundleContent			= kLoadedBundleContent;
		if(_kBundleContent != null)
			_kBundleCacheTree.Initialize(_kBundleContent);

		if(bNeedVerification)
		{
			BundleContentLoader.LoadBundleContent(strLatestBundleContentPath, OnEvent_LoadFinishedBundleContentCauseVerification, true, true);
		}
	}
	public virtual void OnEvent_LoadFinishedBundleContentCauseVerification(BundleContent kLoadedBundleContent)
	{
		// A null result is treated as nothing to update, and the run goes straight to the
		// finishing steps.
		BundleContent.VerificationResult kVerificationResult	= BundleContent.CheckVerification(_kBundleContent, kLoadedBundleContent);
		if(kVerificationResult != null)
		{
			// This is the same list object as ltRemovedBundles, so the AddRange and the later
			// Clear also change the verification result's list.
			List<string> ltBundleCheck	= kVerificationResult.ltRemovedBundles;
			ltBundleCheck.AddRange(kVerificationResult.ltChangedBundles.ToArray());
			for (int i = 0; i < ltBundleCheck.Count; i++) 
			{
				string strBundleName	= ltBundleCheck[i];
				if(string.IsNullOrEmpty(strBundleName))
					continue;

				// The extension is appended because the loader cache stores bundle files under
				// their full file names.
				BundleLoader.RemoveBundleFromCache(strBundleName + BundleDefinition.strBundleDataExtension);
			}

			// The content is swapped before reloading so that LoadBundleByName resolves groups and
			// dependencies against the new description.
			_kBundleContent			= kLoadedBundleContent;
			_kBundleCacheTree.Initialize(_kBundleContent);

			ltBundleCheck.Clear();
			ltBundleCheck.AddRange(kVerificationResult.ltAddedBundles.ToArray());
			ltBundleCheck.AddRange(kVerificationResult.ltChangedBundles.ToArray());

			if(ltBundleCheck.Count > 0)
			{
				if(!string.IsNullOrEmpty(strBundleDataPath))
				{
					for (int i = 0; i < ltBundleCheck.Count; i++) 
					{
						string strBundleName	= ltBundleCheck[i];
						if(string.IsNullOrEmpty(strBundleName))
							continue;

						// LoadBundleByName strips the extension again, so the name resolves to the
						// same group; it starts loads for each dependency not already cached.
						LoadBundleByName(strBundleName + BundleDefinition.strBundleDataExtension);
					}

					// Completion of the verification waits for finish events on the added and
					// changed names themselves.
					AddLoadEventTrigger(ltBundleCheck.ToArray(), OnEvent_LoadFinishedVerification, OnEvent_LoadProgressVerification);
				}
				else 
				{
					Debug.LogError ("OnEvent_LoadFinishedBundleContentCauseVerification - Was Not Initialize BundleManager::strBundleDataPath");
				}
			}
			else
			{
				// Nothing to reload, so full progress is reported and verification finishes at
				// once.
				OnEvent_LoadProgressVerification("LoadProgressVerification", 1.0f, 1.0f);
				OnEvent_LoadFinishedVerification();
			}
		}
		else
		{
			OnEvent_LoadProgressVerification("LoadProgressVerification", 1.0f, 1.0f);
			OnEvent_LoadFinishedVerification();
		}
	}
	
	public virtual void OnEvent_LoadFinishedVerification()
	{
		// Loads the content a third time, then fires the caller's callback. Both verification
		// callbacks are cleared so a later content load without callbacks does not reuse them.
		BundleContentLoader.LoadBundleContent(strLatestBundleContentPath, (BundleContent kLoadedBundleContent) =>
			{
				if(kCallback_FinishedVerification != null)
					kCallback_FinishedVerification();

				kCallback_FinishedVerification = null;
				kCallback_ProgressVerification = null;
			}
			, true, false);
	}

	public virtual void OnEvent_LoadProgressVerification(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
	{
		if(kCallback_ProgressVerification != null)
			kCallback_ProgressVerification(strLoadingBundle, fLoadingProgress, fTotalLoadingProgress);

		// Every verification progress event unloads all bundles with false and keeps the loader's
		// state. Entries stay in the table marked unloaded, so the next finished load of each name
		// replaces them.
		UnloadBundles(true, false);
	}

	/// <summary>
	/// Returns null for unknown names and for entries marked unloaded, so callers only see bundles
	/// whose AssetBundle is still usable.
	/// </summary>
	public virtual LoadedBundleInfo GetLoadedBundleFromCache(string strBundleName)
	{
		LoadedBundleInfo kOutBundleInfo		= null;
		if(!dicLoadedBundles.TryGetValue(strBundleName, out kOutBundleInfo) || kOutBundleInfo.bUnloaded)
			return null;

		return kOutBundleInfo;
	}

	/// <summary>
	/// Snapshot of every key, including entries marked unloaded.
	/// </summary>
	public virtual string[] GetLoadedBundleNamesToArray()
	{
		List<string> ltBundleNames		= new List<string>();
		System.Collections.IDictionaryEnumerator idcEnumerator = (System.Collections.IDictionaryEnumerator)dicLoadedBundles.GetEnumerator();
		while (idcEnumerator.MoveNext()) 
		{
			ltBundleNames.Add(idcEnumerator.Key as string);
		}

		return ltBundleNames.ToArray();
	}
	public virtual bool CheckBundleFromCache(string strBundleName)
	{
		if(GetLoadedBundleFromCache(strBundleName) != null)
			return true;

		return false;
	}

	/// <summary>
	/// Returns false without loading when SetBundlePath was never called or the name is empty.
	/// Otherwise the path is data path + "/" + name; a data path "D" and name "N" give "D/N".
	/// </summary>
	public virtual bool LoadBundleContent(string strBundleContentName, bool bWithVerification, OnEvent_LoadFinished kCallback_VerificationFinished, OnEvent_LoadingProgress kCallback_VerificationProgress)
	{
		if(string.IsNullOrEmpty(strBundleDataPath) || string.IsNullOrEmpty(strBundleContentName))
			return false;

		bNeedVerification				= bWithVerification;
		kCallback_FinishedVerification	= kCallback_VerificationFinished;
		kCallback_ProgressVerification = kCallback_VerificationProgress;
		strLatestBundleContentPath		= strBundleDataPath + "/" + strBundleContentName;
		BundleContentLoader.LoadBundleContent(strLatestBundleContentPath, OnEvent_LoadFinishedBundleContent, false, false);
		return true;
	}

	public virtual void SetBundlePath(string strContentPath)
	{
		strBundleDataPath = strContentPath;
	}

	/// <summary>
	/// Scans the package folder and reads the second dot-separated token of each file name as a
	/// version number. It returns true only when the highest version is greater than the content's
	/// iBundleCollectionVersion.
	/// </summary>
	private bool CheckCollectionVersion(BundleContent kBundleContents)
	{
		if(kBundleContents == null)return false;

		Debug.Log("CheckCollectionVersion ====================");
		string strPackagePath = GetCollectionPackagePath();
		if(string.IsNullOrEmpty(strPackagePath)) return false;

		List<int> ltVersionNums = new List<int>();
		if (!System.IO.Directory.Exists(strPackagePath))
			return false;

		// LOAD LATEST VERSION ZIP COLLECTIONS
		List<string> ltPackageFiles = new List<string>(System.IO.Directory.GetFiles(strPackagePath));
		foreach(string strPackageFile in ltPackageFiles.ToArray())
		{
			string strFileName = System.IO.Path.GetFileNameWithoutExtension(strPackageFile);
			// GetFileNameWithoutExtension removes only the last extension, so "main.12.pkg.zip"
			// becomes "main.12.pkg" and its token [1] is "12". Names without a dot are skipped,
			// and a token that does not parse is logged and skipped.
			if(!strFileName.Contains("."))continue;

			bool bError = false;
			try
			{
				ltVersionNums.Add(Convert.ToInt32(strFileName.Split('.')[1]));
			}
			catch(Exception ex)
			{
				bError = true;
				Debug.Log("CheckCollectionVersion - Convert( int iIntVersion = Convert.ToInt32(strFileName.Split('.')[1]); ) was error.. ex: "+ex);
			}
			if(bError)continue;
		}

		Debug.Log("CheckCollectionVersion - ltVersionNums.Count: " + ltVersionNums.Count + " / kBundleContents.iBundleCollectionVersion: " + kBundleContents.iBundleCollectionVersion);
		ltVersionNums.Sort();
		// With no parsable files the list is empty and the result is false.
		if(ltVersionNums.Count <= 0 || ltVersionNums[ltVersionNums.Count-1] <= kBundleContents.iBundleCollectionVersion)
		{		
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Rewrites the app's persistent data path into its expansion-package folder.
	/// "/storage/emulated/0/Android/data/com.example.game/files" becomes
	/// "/storage/emulated/0/Android/obb/com.example.game". It returns an empty string when either
	/// marker is missing, as on paths that do not follow this layout.
	/// </summary>
	private string GetCollectionPackagePath()
	{
		string[] strKeysFormApk = new string[]{"/data/com", "/files"};
		string strExtensionPath = Application.persistentDataPath;
		if (!strExtensionPath.Contains(strKeysFormApk[0])){
			Debug.Log ("Unity - Warring - " + strKeysFormApk[0] + " <== was not founded.. strExtensionPath: " + strExtensionPath);
			return string.Empty;
		}
		if (!strExtensionPath.Contains(strKeysFormApk[1])){
			Debug.Log ("Unity - Warring - " + strKeysFormApk[1] + " <== was not founded.. strExtensionPath: " + strExtensionPath);
			return string.Empty;
		}
		strExtensionPath = strExtensionPath.Replace(strKeysFormApk[0], "/obb/com");
		strExtensionPath = strExtensionPath.Replace(strKeysFormApk[1], string.Empty);

		return strExtensionPath;
	}

	/// <summary>
	/// Google Extension 패키지 압축해제..
	/// 구글 Extension 패키지를 처리하기 위해 Extension 폴더에 모아진 패키지들을 검사해 마지막 버전의 AssetBundle을 풀어준다.
	/// </summary>
	private void UnPackGoogleExtentionPackage()
	{
		// Uses the same folder lookup and version parsing as CheckCollectionVersion.
		Debug.Log("UnPackGoogleExtentionPackage ====================");
		string strPackagePath = GetCollectionPackagePath();
		if(string.IsNullOrEmpty(strPackagePath)) return;
		if (!System.IO.Directory.Exists(strPackagePath))
			return;

		Debug.Log("UnPackGoogleExtentionPackage #2 ==  / strPackagePath: " + strPackagePath);
		List<int> ltVersionNums = new List<int>();
		List<string> ltPackageFiles = new List<string>();

		// LOAD LATEST VERSION ZIP COLLECTIONS
		List<string> ltFiles = new List<string>(System.IO.Directory.GetFiles(strPackagePath));
		foreach(string strFilePath in ltFiles.ToArray())
		{
			string strFileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
			if(!strFileName.Contains("."))continue;

			bool bError = false;
			try
			{
				ltVersionNums.Add(Convert.ToInt32(strFileName.Split('.')[1]));
				// A file name is added only when its version parsed, so every name in
				// ltPackageFiles has a parsed version. Sorting breaks the index pairing, so the
				// lookup below searches by name instead.
				ltPackageFiles.Add(System.IO.Path.GetFileName(strFilePath));
			}
			catch(Exception ex)
			{
				bError = true;
				Debug.Log("UnPackGoogleExtentionPackage - Convert( int iIntVersion = Convert.ToInt32(strFileName.Split('.')[1]); ) was error.. ex: "+ex);
			}
			if(bError)continue;
		}

		Debug.Log("UnPackGoogleExtentionPackage #3 ==  / ltVersionNums: " + ltVersionNums.Count);
		ltVersionNums.Sort();
		if(ltVersionNums.Count > 0)
		{			
			// Picks the first file whose full name contains ".<highest version>."; with a highest
			// version of 12 that matches "main.12.pkg.zip". The extension is still on the name, so
			// the dot after the version is present.
			string strLatestPackage	= ltPackageFiles.Find(x => x.Contains("." + ltVersionNums[ltVersionNums.Count-1] + "."));
			Debug.Log("UnPackGoogleExtentionPackage #4 ==  / LatestPackage: " + strLatestPackage);
			if(!string.IsNullOrEmpty(strLatestPackage))
			{
				Debug.Log ("UnPackGoogleExtentionPackage #5 == Extract Source: "+System.IO.Path.GetFileName(strLatestPackage));
				Debug.Log ("UnPackGoogleExtentionPackage #6 == LoadPath: "+strPackagePath + "/" + strLatestPackage + " / LocalPath: " + BundleLoader.GetBundleCachePath().LocalPath);
				// Extracts the chosen package into the BundleLoader cache folder.
				CompressionUtility.ExtractFromFile (strPackagePath + "/" + strLatestPackage, string.Empty, 	BundleLoader.GetBundleCachePath().LocalPath);
			}
		}
	}
	
	/// <summary>
	/// Reads the content description cached on disk, then branches by platform. Android and other
	/// platforms only call EndCallBack. iOS compares the content embedded in Resources with the
	/// cached one and copies the embedded bundles into the cache when needed. Each branch ends with
	/// EndCallBack, called directly or from the copying coroutine.
	/// </summary>
	public virtual void ProcessCollectionPackage(string strBundleContentName, OnEvent_LoadingProgress progressCallback = null, Action EndCallBack = null)
	{
		Uri kBundleCacheURL = new Uri(BundleContentLoader.GetBundleContentPath());
		// The cached content is compared only in the iOS branch.
		BundleContent kInCachedBundleContent	= BundleContentLoader.LoadContentFromFile(System.IO.Path.Combine(kBundleCacheURL.LocalPath, Path.GetFileName(strBundleContentName)));

		#region Platform Android Processing
		if(Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("ProcessCollectionPackage ====================");

			if(EndCallBack != null)
				EndCallBack();
		}
		#endregion
		#region Platform iOS Processing
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			#region MemoryData Load - case of only build for stand alone
			bool bLoadedMemBundle							= false;
			TextAsset mInResBundleContent 					  	= Resources.Load(Path.GetFileNameWithoutExtension(BundleDefinition.strBundleContentName)) as TextAsset;
			if(mInResBundleContent != null && mInResBundleContent != null)
			{	// Generate 'kInResBundleContent'
				BundleContent kInResBundleContent				= BundleContentLoader.LoadContentFromMemory(mInResBundleContent.bytes);
				if(kInResBundleContent != null)
				{
					// Compare Data Fb
					if(kInCachedBundleContent == null || kInCachedBundleContent.iBundleVersion < kInResBundleContent.iBundleVersion)
					{
						List<string> ltExtractPathes		= new List<string>();
						BundleData[] arrBundleContents		= kInResBundleContent.GetBundleDatasToArray();

						foreach(BundleData kBundleData in arrBundleContents)
						{
							Debug.Log(kBundleData.strBundleName);
							ltExtractPathes.Add(kBundleData.strBundleName);
						}
						// The flag stops the direct EndCallBack below, since the coroutine calls
						// it when copying ends.
						bLoadedMemBundle				= true;

						StartCoroutine(LoadBundlesFromResourceData(ltExtractPathes.ToArray(), progressCallback, EndCallBack));
					}
				}
				else Debug.LogError("ProcessCollectionPackage - Warning!! - kInResBundleContent was not exist!!!");
			}
			#endregion

			if(!bLoadedMemBundle)
				if(EndCallBack != null)
					EndCallBack();
		}
		#endregion
		// Not Exist Platform
		else if(EndCallBack != null)
			EndCallBack();
	}
	/// <summary>
	/// Loads each bundle's bytes from Resources at "Bundles/&lt;name&gt;" and writes them into the
	/// cache folder as "&lt;name&gt;.unity3d". It yields once per bundle so the copying spreads
	/// over frames.
	/// </summary>
	private IEnumerator	LoadBundlesFromResourceData(string[] bundlenameArray, OnEvent_LoadingProgress progressCallback, Action EndCallBack)
	{
		int								iCount							= 0;
		foreach(string bundlename in bundlenameArray)
		{
			TextAsset kBinaryData		= Resources.Load("Bundles/"+bundlename) as TextAsset;
			EncryptionUtility.WriteBytesToFile(kBinaryData.bytes, BundleLoader.GetBundleCachePath().LocalPath + "/" + bundlename + ".unity3d");
			yield return kBinaryData;

			iCount++;
			if(progressCallback != null)
				progressCallback(bundlename, 1, (float)iCount / (float)bundlenameArray.Length);

			// Drops the reference and forces unloading and a collection after each bundle, which
			// keeps at most one bundle's bytes alive at a time.
			kBinaryData	= null;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		
		if(EndCallBack != null)
			EndCallBack();
	}

	/// <summary>
	/// Ignores empty name lists and triggers with no callbacks, since such a trigger would notify
	/// no one.
	/// </summary>
	public virtual void AddLoadEventTrigger(string[] arrBundleNames, OnEvent_LoadFinished kCallback_Finished, OnEvent_LoadingProgress kCallback_Progress)
	{
		if(
			arrBundleNames.Length <= 0
			|| (kCallback_Finished == null && kCallback_Progress == null)
		)
			return;

		LoadEventTrigger kLoadEventTrigger	= new LoadEventTrigger(arrBundleNames, kCallback_Finished, kCallback_Progress);
		if(kLoadEventTrigger != null)
			ltLoadingEventTriggers.Add(kLoadEventTrigger);
	}

	public virtual void PreservationBundles(string[] arrBundleNames, bool bUnloadExceptBundles, OnEvent_LoadFinished kCallback_Finished = null, OnEvent_LoadingProgress kCallback_Progress = null)
	{
		// Clears the loader before working out what to load.
		kBundleLoader.Clear();

		// 묶음 번들 속에 의존 번들 딸려가게 모두 묶기..
		List<string> ltWillingLoadBundles		= new List<string>();
		// Builds a duplicate-free list of every dependency of the requested bundles; names may be
		// given with or without an extension.
		foreach(string strBundleName in arrBundleNames)
		{
			string strTargetBundleName	= (Path.HasExtension(strBundleName) ? Path.GetFileNameWithoutExtension(strBundleName) : strBundleName);
			BundleGroup kBundleGroup		= _kBundleContent.GetBundleGroupByBundleName(strTargetBundleName);
			if(kBundleGroup == null)
				continue;

			string[] arrDependencyBundles		= kBundleGroup.GetDependencyBundleNamesToArray(strTargetBundleName, false);
			foreach(string strDependencyBundleName in arrDependencyBundles)
			{
				if(ltWillingLoadBundles.Find(x => x == strDependencyBundleName) != null)
					continue;
				
				ltWillingLoadBundles.Add(strDependencyBundleName);
			}
		}

		// 로드되어 있는 번들 중 안쓰이는 건 미리 정리해두기.
		List<string> ltUnnecessaryUnloadedBundleNames	= new List<string>(GetLoadedBundleNamesToArray());
		List<string> ltNotLoadedBundleYetNames				= new List<string>();
		foreach(string strLoadedBundle in ltUnnecessaryUnloadedBundleNames.ToArray())
		{
			if(ltWillingLoadBundles.Find(x => x == strLoadedBundle) != null)
				ltWillingLoadBundles.Remove(strLoadedBundle);
			else
			{
				ltNotLoadedBundleYetNames.Add(strLoadedBundle);
			}
		}

		// Unloading with true destroys loaded objects and removes the entries, and it clears the
		// loader again.
		if(bUnloadExceptBundles)
			UnloadBundlesToArray(
				ltNotLoadedBundleYetNames.ToArray()
				, true, true);

		if(ltWillingLoadBundles.Count > 0)
		{
			// These calls pass no callbacks, so LoadBundleByName adds no triggers of its own; the
			// single trigger below covers the whole set.
			foreach(string bundlename in ltWillingLoadBundles.ToArray())
			{
				LoadBundleByName(bundlename);
			}

			AddLoadEventTrigger(ltWillingLoadBundles.ToArray(), kCallback_Finished, kCallback_Progress);
		}
		else
		{
			// Nothing left to load, so the callbacks fire synchronously before returning.
			if(kCallback_Progress != null)
				kCallback_Progress("LoadFinished..", 1.0f, 1.0f);
			
			if(kCallback_Finished != null)
				kCallback_Finished();
		}
	}

	// 번들 불러오기 (-strBundleName : 번들네임)
	public virtual string[] LoadBundleByName(string strBundleName, OnEvent_LoadFinished kCallback_Finished = null, OnEvent_LoadingProgress kCallback_Progress = null)
	{
		List<string> ltAlreadyLoadedBundles	= new List<string>();
		List<string> ltWillingLoadBundles		= new List<string>();
		string strTargetBundleName				= (Path.HasExtension(strBundleName) ? Path.GetFileNameWithoutExtension(strBundleName) : strBundleName);
		BundleGroup kBundleGroup				= _kBundleContent.GetBundleGroupByBundleName(strTargetBundleName);
		if(kBundleGroup != null)
		{
			string[] arrDependencyBundles		= kBundleGroup.GetDependencyBundleNamesToArray(strTargetBundleName, false);
			foreach(string strDependencyBundleName in arrDependencyBundles)
			{
				// With data path "D", dependency "a" and extension E, the path is "D/a" + E. new
				// Uri below needs this to be an absolute path or URI.
				string strSystemPath		= strBundleDataPath + "/" + strDependencyBundleName + BundleDefinition.strBundleDataExtension;

				// check 1st
				if(GetLoadedBundleFromCache(strDependencyBundleName) != null)
					continue;

				// check 2nd
				if(kBundleLoader.CheckIsLoadingBundle(new Uri(strSystemPath).LocalPath))
					ltAlreadyLoadedBundles.Add(strDependencyBundleName);
				else
				{
					ltWillingLoadBundles.Add(strDependencyBundleName);
					kBundleLoader.LoadBundleByURLAsync(strSystemPath, null, null);
				}
			}

			// Every dependency is already cached, so the callbacks fire synchronously.
			if(ltWillingLoadBundles.Count <= 0 && ltAlreadyLoadedBundles.Count <= 0)
			{
				if(kCallback_Progress != null)
					kCallback_Progress(strBundleName, 1.0f, 1.0f);

				if(kCallback_Finished != null)
					kCallback_Finished();
			}
			else
			{
				// Watches the newly started loads if there are any. Only when none started does it
				// watch the loads already in flight.
				AddLoadEventTrigger(
					ltWillingLoadBundles.Count > 0 ? ltWillingLoadBundles.ToArray() : ltAlreadyLoadedBundles.ToArray(),
					kCallback_Finished, kCallback_Progress);
			}
		}
		else
		{
			return null;
		}

		return ltWillingLoadBundles.ToArray();
	}

	/// <summary>
	/// Collection-style groups load every bundle in the group. Other styles load only the group's
	/// last bundle and rely on its dependency list to bring in the rest. It returns the names that
	/// started loading, and an unknown group returns an empty array.
	/// </summary>
	public virtual string[] LoadBundleGroupByName(string strGroupName, OnEvent_LoadFinished kCallback_Finished = null, OnEvent_LoadingProgress kCallback_Progress = null)
	{
		List<string> ltWillingLoadBundles		= new List<string>();
		BundleGroup kFindBundleGroup		= _kBundleContent.GetBundleGroup(strGroupName);
		if(kFindBundleGroup != null)
		{
			BundleData[] arrBundleDatas		= kFindBundleGroup.GetBundleDatasToArray();
			if(arrBundleDatas.Length > 0)
			{
				if(kFindBundleGroup.enDependencyStyle == BundleGroup.DependencyStyle.Style_CollectionBundle)
				{
					foreach(BundleData kBundleData in arrBundleDatas)
					{
						// Here the bundle's own name is recorded, not the dependency names
						// LoadBundleByName returned.
						if(LoadBundleByName(kBundleData.strBundleName).Length > 0)
							ltWillingLoadBundles.Add(kBundleData.strBundleName);
					}
				}
				else
				{
					string[] bundlenames			= LoadBundleByName(arrBundleDatas[arrBundleDatas.Length-1].strBundleName);
					if(bundlenames.Length > 0)
					{
						// The list is still empty here, so the names go in at index 0.
						ltWillingLoadBundles.InsertRange(ltWillingLoadBundles.Count > 0 ? ltWillingLoadBundles.Count-1 : 0, bundlenames);
					}
				}

				// Nothing new started, so the callbacks fire at once with the group's last bundle
				// name.
				if(ltWillingLoadBundles.Count <= 0)
				{
					if(kCallback_Progress != null)
						kCallback_Progress(arrBundleDatas[arrBundleDatas.Length-1].strBundleName, 1.0f, 1.0f);

					if(kCallback_Finished != null)
						kCallback_Finished();
				}
				else
					AddLoadEventTrigger(ltWillingLoadBundles.ToArray(), kCallback_Finished, kCallback_Progress);
			}
		}

		return ltWillingLoadBundles.ToArray();
	}

	/// <summary>
	/// Returns false when no content is loaded or when nothing new started. In the second case the
	/// callbacks still fire before returning.
	/// </summary>
	public virtual bool LoadAllBundles(OnEvent_LoadFinished kCallback_Finished = null, OnEvent_LoadingProgress kCallback_Progress = null)
	{
		if(_kBundleContent == null)
		{
			return false;
		}

		List<string> ltWillingLoadBundles		= new List<string>();
		BundleGroup[] arrBundleGroups		= _kBundleContent.GetBundleGroupsToArray();
		foreach(BundleGroup kBundleGroup in arrBundleGroups)
		{
			string[] bundlenames				= LoadBundleGroupByName(kBundleGroup.strGroupName);
			if(bundlenames.Length > 0)
				ltWillingLoadBundles.InsertRange(ltWillingLoadBundles.Count > 0 ? ltWillingLoadBundles.Count-1 : 0, bundlenames);
		}

		if(ltWillingLoadBundles.Count <= 0)
		{
			if(kCallback_Progress != null)
				kCallback_Progress("LoadAllBundles", 1.0f, 1.0f);

			if(kCallback_Finished != null)
				kCallback_Finished();
		}
		else
			AddLoadEventTrigger(ltWillingLoadBundles.ToArray(), kCallback_Finished, kCallback_Progress);

		return ltWillingLoadBundles.Count > 0 ? true : false;
	}

	/// <summary>
	/// Reapplies atlas textures for every table entry that still has a loaded AssetBundle.
	/// </summary>
	public virtual void LoadFromAllLoadedAtlasBundles()
	{
		System.Collections.IDictionaryEnumerator idcEnumerator = (System.Collections.IDictionaryEnumerator)dicLoadedBundles.GetEnumerator();
		while(idcEnumerator.MoveNext()) 
		{
			LoadedBundleInfo kBundleInfo	= idcEnumerator.Value as LoadedBundleInfo;
			if(kBundleInfo == null)
				continue;

			if(
				kBundleInfo.kAssetBundle == null
				|| kBundleInfo.bUnloaded
			)
				continue;

			LoadFromLoadedAtlasBundle(idcEnumerator.Key as string, kBundleInfo.kAssetBundle);
		}
	}

	/// <summary>
	/// Same texture-to-material step as OnEvent_PostLoadedOperation. It also loads a GameObject at
	/// the same Resources path and, when that prefab has a UIAtlas, sets its spriteMaterial to the
	/// Material found there.
	/// </summary>
	public virtual void LoadFromLoadedAtlasBundle(string strBundleName, AssetBundle kLoadAssetBundle)
	{
		BundleData kBundleData		= _kBundleContent.GetBundleData(strBundleName);

		if(
			kBundleData == null
			|| kBundleData.enBundleStyle != BundleData.BundleStyle.Style_AtlasBundle
		)
			return;

		List<UnityEngine.Object> ltObjects = new List<UnityEngine.Object>(kLoadAssetBundle.LoadAll());

		BundleAsset[] arrAssets = kBundleData.GetBundleAssetsToArray();
		foreach (var kBundleAsset in arrAssets) 
		{
			Texture kAssetTexture	= ltObjects.Find(x => x.name == kBundleAsset.strAssetName) as Texture;
			if(kAssetTexture == null)
				continue;

			string strResourceLoadPath		= BundleDefinition.ConvBundlePathToSystemPath(kBundleAsset.GetFullBundlePath(true));
			if(strResourceLoadPath.Contains("Assets/Resources/"))
			{
				strResourceLoadPath = strResourceLoadPath.Replace("Assets/Resources/", string.Empty);
			}

			if(strResourceLoadPath.Contains("Resources/"))
			{
				strResourceLoadPath = strResourceLoadPath.Replace("Resources/", string.Empty);
			}

			Material kMaterialPrefab	= Resources.Load(strResourceLoadPath, typeof(Material)) as Material;
			if(kMaterialPrefab != null)
			{
				kMaterialPrefab.mainTexture	= kAssetTexture;
			}

			GameObject kUIAtlasPrefab	= Resources.Load(strResourceLoadPath, typeof(GameObject)) as GameObject;
			if(kUIAtlasPrefab != null)
			{
				UIAtlas kUIAtlas	= kUIAtlasPrefab.GetComponent<UIAtlas>();
				if(kUIAtlas != null)
				{
					kUIAtlas.spriteMaterial		= kMaterialPrefab;
				}
			}
		}
	}

	public virtual UnityEngine.Object LoadAssetByPathWithType(string strAssetPath, Type kAssetType)
	{
		if(_kBundleContent == null)
		{
			Debug.LogWarning("LoadAssetByPathWithType - _kBundleContent was not loaded..");
			return null;
		}

		// "UI/Icons/Sword" becomes the tokens UI, Icons, Sword for the cache-tree walk.
		List<string> ltPathTokens		= new List<string>(strAssetPath.Contains("/") ? strAssetPath.Split('/') : new string[]{ strAssetPath });
		// The tree node names the bundle that holds the path; the asset loads only when that
		// bundle is in the table and not marked unloaded.
		BundleCacheTree.CacheTreeItem kSubTreeItem	= _kBundleCacheTree.GetSubTreeItemByParams(ltPathTokens.ToArray());
		if(kSubTreeItem == null)
			return null;

		LoadedBundleInfo kBundleInfo	= GetLoadedBundleFromCache(kSubTreeItem.strPossessBundle);
		if(kBundleInfo == null)
			return null;

		return kBundleInfo.kAssetBundle.Load(BundleDefinition.ConvSystemPathToBundlePath(strAssetPath));
	}

	public virtual bool LoadSceneAsync(string strSceneName, Action kCallback_Finished = null, Action<float> kCallback_Progress = null)
	{
		if(_kBundleContent == null)
		{
			Debug.LogWarning("LoadSceneAsset - _kBundleContent was not loaded..");
			return false;
		}

		// Finds the bundle that holds the scene by scene name, then loads it as a replacement.
		BundleData kFindSceneBundle	= _kBundleContent.FindSceneBundleBySceneName(strSceneName);
		if(kFindSceneBundle == null)
			return false;

		return LoadSceneAssetAsync(kFindSceneBundle.strBundleName, strSceneName, false, kCallback_Finished, kCallback_Progress);
	}

	public virtual bool LoadSceneAdditiveAsync(string strSceneName, Action kCallback_Finished = null, Action<float> kCallback_Progress = null)
	{
		if(_kBundleContent == null)
		{
			Debug.LogWarning("LoadSceneAssetAdditive - _kBundleContent was not loaded..");
			return false;
		}

		// Same lookup as LoadSceneAsync, but the scene is added to the scenes already open.
		BundleData kFindSceneBundle	= _kBundleContent.FindSceneBundleBySceneName(strSceneName);
		if(kFindSceneBundle == null)
			return false;

		return LoadSceneAssetAsync(kFindSceneBundle.strBundleName, strSceneName, true, kCallback_Finished, kCallback_Progress);
	}

	/// <summary>
	/// Fails when the scene's bundle is not in the table or is marked unloaded. True means the
	/// coroutine started, not that the scene loaded.
	/// </summary>
	protected	bool		LoadSceneAssetAsync(string strBundleName, string strSceneName, bool bAdditive, Action kCallback_Finished, Action<float> kCallback_Progress)
	{
		if(_kBundleContent == null)
		{
			Debug.LogWarning("LoadSceneAssetByName - _kBundleContent was not loaded..");
			return false;
		}

		LoadedBundleInfo kBundleInfo		= GetLoadedBundleFromCache(strBundleName);
		if(kBundleInfo == null)
		{
			Debug.LogWarning("LoadSceneAssetByName - strBundleName:  - Bundle was not loaded to cache..");
			return false;
		}

		StartCoroutine(Coroutine_LoadSceneAsset(strSceneName, bAdditive, kCallback_Finished, kCallback_Progress));
		return true;
	}

	private		IEnumerator	Coroutine_LoadSceneAsset(string strSceneName, bool bAdditive, Action kCallback_Finished, Action<float> kCallback_Progress)
	{
		AsyncOperation kASyncOperation	= (bAdditive ? Application.LoadLevelAdditiveAsync(strSceneName) : Application.LoadLevelAsync(strSceneName));
		// Starts at -1 so that a final 1.0 is still sent when the operation finishes before the
		// loop ever reads progress.
		float fLoadedProgress					= -1.0f;
		while(!kASyncOperation.isDone)
		{
			fLoadedProgress		= kASyncOperation.progress;

			if(kCallback_Progress != null)
				kCallback_Progress(fLoadedProgress);

			yield return null;
		}

		// Guarantees callers see 1.0 once, since the last polled value can end below 1.
		if(fLoadedProgress < 1.0f && kCallback_Progress != null)
			kCallback_Progress(1.0f);

		if(kCallback_Finished != null)
			kCallback_Finished();
	}



	/// <summary>
	/// Reassigns each shared material's shader from Shader.Find by the same name, for every
	/// renderer on the object and its children. Because shared materials change, every other
	/// renderer using them sees the new shader too.
	/// </summary>
	public static void ReFlushMaterialShaders(GameObject kRenderObject)
	{
		Renderer[] arrRenderers		= kRenderObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer kRenderer in arrRenderers)
		{
			if(kRenderer == null)
				continue;

			Material[] arrMaterials		= kRenderer.sharedMaterials;
			foreach(Material kMaterial in arrMaterials)
			{
				if(kMaterial == null || kMaterial.shader == null)
					continue;

				kMaterial.shader		= Shader.Find(kMaterial.shader.name);
			}
		}
	}

	public static void ReFlushMaterialShaders(GameObject[] arrRenderObjects)
	{
		foreach(GameObject kRenderObject in arrRenderObjects)
		{
			ReFlushMaterialShaders(kRenderObject);
		}
	}

	public static void ReFlushMaterialShadersOnScene()
	{
		// Each object also walks its children, so renderers under nested objects are processed
		// once per ancestor.
		GameObject[] arrRenderObjects	= UnityEngine.Object.FindObjectsOfType<GameObject>();
		foreach(GameObject kRenderObject in arrRenderObjects)
		{
			ReFlushMaterialShaders(kRenderObject);
		}
	}

	/// <summary>
	/// Unloads the named bundles. With true, entries are removed from the table; entries whose
	/// AssetBundle is already null are removed in either case. Unknown or empty names are skipped.
	/// </summary>
	public virtual void UnloadBundlesToArray(string[] arrUnloadBundleNames, bool bUnloadAllLoadedObjects, bool bResetLoader = true)
	{
		if(kBundleLoader != null && bResetLoader)
			kBundleLoader.Clear();

		foreach(string strBundleName in arrUnloadBundleNames)
		{
			if(string.IsNullOrEmpty(strBundleName))
				continue;

			LoadedBundleInfo kFindLoadedBundleInfo = null;
			// With bUnloadAllLoadedObjects false, the entry stays, marked bUnloaded. It no longer
			// counts as loaded for GetLoadedBundleFromCache and CheckBundleFromCache.
			if(!dicLoadedBundles.TryGetValue(strBundleName, out kFindLoadedBundleInfo))
				continue;

			if(kFindLoadedBundleInfo.kAssetBundle == null)
			{
				dicLoadedBundles.Remove(strBundleName);
				continue;
			}
			else
			{
				kFindLoadedBundleInfo.kAssetBundle.Unload(bUnloadAllLoadedObjects);
				kFindLoadedBundleInfo.bUnloaded	= true;

				if(bUnloadAllLoadedObjects)
					dicLoadedBundles.Remove(strBundleName);
			}
		}

		UnloadUnusedAssets();
	}

	/// <summary>
	/// Unloads every loaded bundle in the table. With true the table is then cleared; with false
	/// the entries stay marked unloaded until a new load of the same name replaces them.
	/// </summary>
	public virtual void UnloadBundles(bool bUnloadAllLoadedObjects, bool bResetLoader = true)
	{
		if(kBundleLoader != null && bResetLoader)
			kBundleLoader.Clear();

		foreach(LoadedBundleInfo kBundleInfo in dicLoadedBundles.Values)
		{
			if(kBundleInfo == null || kBundleInfo.kAssetBundle == null)
				continue;

			kBundleInfo.kAssetBundle.Unload(bUnloadAllLoadedObjects);
			kBundleInfo.bUnloaded	= true;
		}

		dicLoadedBundles.Values.ToList().RemoveAll(x => x.kAssetBundle == null);

		if(bUnloadAllLoadedObjects)
			dicLoadedBundles.Clear();

		UnloadUnusedAssets();
	}

	/// <summary>
	/// Runs a managed collection, then asks Unity to unload assets nothing references. Unity's call
	/// returns an AsyncOperation that is not awaited here.
	/// </summary>
	public virtual void UnloadUnusedAssets()
	{
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
}
