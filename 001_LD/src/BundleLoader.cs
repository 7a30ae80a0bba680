/*
 * Loads asset bundles one at a time from a queue of load handles, and uses a local copy under the
 * persistent data path when one exists. LoadBundleByURLAsync appends a handle, and it starts the
 * single worker coroutine only when the queue goes from empty to one entry. The coroutine keeps
 * the handle in progress at index 0 and removes it only when that load ends, so later requests
 * join the running loop. For each handle it tries the cache file first, falls back to the URL, and
 * writes downloaded bytes to the cache. Progress, completion and errors are reported through
 * per-handle callbacks and the global events, and Clear stops the coroutine and empties the queue.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Bundle loader 
/// </summary>
[RequireComponent( typeof( BundleManager ) )]
public class BundleLoader : MonoBehaviour
{
	#region SUBCLASS

	/// <summary>
	/// Carries one request through the queue: its URI and callbacks, plus the bundle, the error and
	/// the cache flag that the coroutine fills in.
	/// </summary>
	public class BundleLoadHandle
	{
		public BundleLoadHandle( string strBundleURL, OnEvent_LoadFinished kCallbackFinished, OnEvent_LoadingProgress kCallbackProgress )
		{
			// Uri's constructor throws UriFormatException on a string it can't parse, so a bad URL
			// fails inside LoadBundleByURLAsync before anything is queued.
			kBundleURI = new Uri( strBundleURL );
			kCallback_Finished = kCallbackFinished;
			kCallback_LoadingProgress = kCallbackProgress;
		}
		
		public Uri kBundleURI = null;
		public string strError = null;
		public bool bLoadedFromCache = false;

		public bool bSaveToCache = true;
		public AssetBundle kAssetBundle = null;

		public OnEvent_LoadFinished kCallback_Finished = null;
		public OnEvent_LoadingProgress kCallback_LoadingProgress = null;
	}
	#endregion SUBCLASS


	#region Event
	public delegate void OnEvent_LoadFinished( BundleLoadHandle kLoadedBundle );
	public delegate void OnEvent_LoadingProgress( BundleLoadHandle kLoadingBundle, float fLoadingProgress );
	public delegate void OnEvent_ErrorMessage( string strErrorMessage );
	
	public OnEvent_LoadFinished kGlobalEvent_LoadFinished = null;
	public OnEvent_LoadingProgress kGlobalEvent_LoadProgress = null;
	public OnEvent_ErrorMessage kGlobalEvent_ErrorNotification = null;
	#endregion Event


	#region Attribute
	/// <summary>
	/// First-in, first-out queue; index 0 is the handle in progress, and it stays in the list until
	/// its load finishes or fails.
	/// </summary>
	protected List< BundleLoadHandle > ltLoadingBundles = new List< BundleLoadHandle >();
	#endregion Attribute


	#region GLOBAL
	/// <summary>
	/// Loading count
	/// </summary>
	public int iLoadingBundleCount
	{
		// The count includes the handle currently loading.
		get { return ltLoadingBundles.Count; }
	}

	/// <summary>
	/// Cache path
	/// </summary>
	public static Uri GetBundleCachePath()
	{
		// File operations use this Uri's LocalPath; for example, a persistent data path of
		// /data/app gives /data/app/Bundles.
		return new Uri( Application.persistentDataPath + "/Bundles" );
	}

	/// <summary>
	/// Check whether the URL is already loading
	/// </summary>
	public bool CheckIsLoadingBundle( string strBundleURL )
	{
		// Compares, ignoring case, each queued handle's URI LocalPath with the string exactly as
		// passed in; the string itself is not parsed into a Uri.
		if( ltLoadingBundles.Find( x => x.kBundleURI.LocalPath.ToLower() == strBundleURL.ToLower() ) != null ) return true;
		return false;
	}

	/// <summary>
	/// Cache checking by bundle name
	/// </summary>
	public static bool CheckExistBundleFromCacheDir( string strBundleName )
	{
		string strCacheFilePath = Path.Combine( GetBundleCachePath().LocalPath, strBundleName + BundleDefinition.strBundleDataExtension );
		if( File.Exists( strCacheFilePath ) ) return true;

		return false;
	}

	/// <summary>
	/// Make cache file path by bundle name
	/// </summary>
	public static string MakeBundlePathFromCache( string strBundleName )
	{
		return Path.Combine( GetBundleCachePath().LocalPath, strBundleName + BundleDefinition.strBundleDataExtension );
	}

	/// <summary>
	/// Get loading handle by loading index
	/// </summary>
	public BundleLoadHandle GetBundleLoadHandle( int iHandleIndex )
	{
		if( iHandleIndex < 0 || iHandleIndex >= ltLoadingBundles.Count ) return null;
		return ltLoadingBundles[ iHandleIndex ];
	}

	/// <summary>
	/// Load bundle by URL
	/// </summary>
	public BundleLoadHandle LoadBundleByURLAsync( string strBundleURL, OnEvent_LoadFinished kCallbackFinished = null, OnEvent_LoadingProgress kCallbackProgress = null )
	{
		// A duplicate request returns null, so callers must check the result before using it.
		if( CheckIsLoadingBundle( strBundleURL ) ) return null; // already, Opened this Bundle..

		BundleLoadHandle kBundleHandle = new BundleLoadHandle( strBundleURL, kCallbackFinished, kCallbackProgress );
		if( kBundleHandle == null ) return null; // Failed to make Bundle Handle..

		ltLoadingBundles.Add( kBundleHandle );

		// A count of 1 means the queue was empty and no worker is running. With more entries, the
		// running coroutine will reach the new handle, and a second coroutine would also pick up
		// index 0.
		if( ltLoadingBundles.Count == 1 )
		{
			StartCoroutine( Coroutine_LoadBundleByHandleAsync() );
		}

		return kBundleHandle;
	}
	
	/// <summary>
	/// Validate bundle filecheck
	/// </summary>
	bool ValidateBundleData( BundleLoadHandle kBundleHandle, WWW www )
	{
		if( www.error != null ||
			www.assetBundle == null )
		{
			kBundleHandle.strError = "Failed to Load AssetBundle..";

			if( string.IsNullOrEmpty( www.error ) == false )
				kBundleHandle.strError = www.error;

			return false;
		}

		kBundleHandle.kAssetBundle = www.assetBundle;
		kBundleHandle.strError = null;

		return true;
	}

	/// <summary>
	/// Event setting
	/// </summary>
	public void SetCallbackAtLastLoadBundle( OnEvent_LoadFinished kCallback_LoadFinished, OnEvent_LoadingProgress kCallback_LoadingProgress )
	{
		// Targets the most recently queued handle. If it is the only one it may already be
		// loading, and the new callbacks apply from the next report onward, because the handle's
		// fields are read at each event.
		if( ltLoadingBundles.Count > 0 )
		{
			ltLoadingBundles[ ltLoadingBundles.Count - 1 ].kCallback_Finished = kCallback_LoadFinished;
			ltLoadingBundles[ ltLoadingBundles.Count - 1 ].kCallback_LoadingProgress = kCallback_LoadingProgress;
		}
	}

	/// <summary>
	/// Writing bundle to cache file
	/// </summary>
	bool WriteBundleToFile( byte[] bytes, string strFilePath )
	{
		bool bResult = true;
		try
		{
			// FileMode.Create truncates an existing cache file, so a fresh download replaces the
			// old copy.
			FileStream itCacheBundle = new FileStream( strFilePath, FileMode.Create );
			itCacheBundle.Seek( 0, SeekOrigin.Begin );
			itCacheBundle.Write( bytes, 0, bytes.Length );
			itCacheBundle.Close();
		}
		catch( System.Exception )
		{
			bResult = false;
		}

		return bResult;
	}

	/// <summary>
	/// Loaded event
	/// </summary>
	protected virtual void OnEvent_BundleWasLoaded( BundleLoadHandle kLoadedHandle )
	{
		if( kLoadedHandle.kCallback_Finished != null ) kLoadedHandle.kCallback_Finished( kLoadedHandle );
		if( kGlobalEvent_LoadFinished != null ) kGlobalEvent_LoadFinished( kLoadedHandle );
	}

	/// <summary>
	/// Loading event
	/// </summary>
	protected virtual void OnEvent_BundleWasProgress( BundleLoadHandle kLoadedHandle, float fProgress )
	{
		if( kLoadedHandle.kCallback_LoadingProgress != null )
			kLoadedHandle.kCallback_LoadingProgress( kLoadedHandle, fProgress );

		if( kGlobalEvent_LoadProgress != null ) kGlobalEvent_LoadProgress( kLoadedHandle, fProgress );
	}

	/// <summary>
	/// Loading coroutine
	/// </summary>
	IEnumerator Coroutine_LoadBundleByHandleAsync()
	{
		while( Caching.ready == false ) yield return null; // wait until caching is ready..

		// The loop runs until the queue is empty, so handles added by callbacks during a load are
		// handled by this same coroutine.
		while( ltLoadingBundles.Count > 0 )
		{
			BundleLoadHandle kLoadingHandle = ltLoadingBundles[ 0 ];
			if( kLoadingHandle == null )
			{
				ltLoadingBundles.RemoveAt( 0 );
				continue;
			}

			// load bundle by url..
			Uri kLoadingURL = kLoadingHandle.kBundleURI;

			// file is exist ?
			Uri kCachedPath = GetBundleCachePath();
			string strFilePath = Path.Combine( kCachedPath.LocalPath, Path.GetFileName( kLoadingURL.LocalPath ) );
			if( File.Exists( strFilePath ) )
			{
				using( WWW www = new WWW( "file:///" + strFilePath ) )
				{
					// First, Loading from cache
					float fPrevProgress = -1f;
					// fPrevProgress starts at -1, so the first poll reports even a progress of 0;
					// after that, only increases are reported.
					while( www.isDone == false )
					{
						if( fPrevProgress < www.progress )
						{
							fPrevProgress = www.progress;
							OnEvent_BundleWasProgress( kLoadingHandle, fPrevProgress );
						}

						yield return null;
					}

					// fail to load
					if( www == null || ( www != null && www.error != null ) )
					{
						if( kGlobalEvent_ErrorNotification != null ) kGlobalEvent_ErrorNotification( "file:///" + strFilePath + " error : " + (( www != null ) ? www.error : "www is null" ) );
						// A failed load drops the failing handle from the head of the queue and
						// moves on to the next one; no finished callback fires for it.
						if( ltLoadingBundles.Count > 0 ) ltLoadingBundles.RemoveAt( 0 );
						// The continue skips the removal at the end of the loop, so the handle
						// leaves the queue exactly once.
						continue;
					}

					// fine to load ?
					if( ValidateBundleData( kLoadingHandle, www ) == true )
					{
						// make completed event
						if( fPrevProgress < 1f ) OnEvent_BundleWasProgress( kLoadingHandle, 1f );

						// callback loaded event
						kLoadingHandle.bLoadedFromCache = true;
						OnEvent_BundleWasLoaded( kLoadingHandle );
					}

					www.Dispose();
				}
			}

			// A cache file that opens without error but yields no asset bundle leaves
			// bLoadedFromCache false, so the same handle is retried from the URL; a cache error
			// has already dropped the handle by this point.
			if( kLoadingHandle.bLoadedFromCache == false )
			{
				using( WWW www = new WWW( kLoadingURL.ToString() ) )
				{
					float fPrevProgress = -1f;
					while( www.isDone == false )
					{
						if( fPrevProgress < www.progress )
						{
							fPrevProgress = www.progress;
							OnEvent_BundleWasProgress( kLoadingHandle, www.progress );
						}
						yield return null;
					}

					// fail to load
					if( www == null || ( www != null && www.error != null ) )
					{
						// As with a cache error, the handle is removed here and the removal at the
						// end of the loop is skipped, and no finished callback fires.
						if( kGlobalEvent_ErrorNotification != null ) kGlobalEvent_ErrorNotification( kLoadingURL.ToString() + " error : " + (( www != null ) ? www.error : "www is null" ) );
						if( ltLoadingBundles.Count > 0 ) ltLoadingBundles.RemoveAt( 0 );
						continue;
					}

					// fine to load ?
					if( ValidateBundleData( kLoadingHandle, www ) == true )
					{
						// make completed event
						if( fPrevProgress < 1f ) OnEvent_BundleWasProgress( kLoadingHandle, 1f );

						// generate cache
						Directory.CreateDirectory( kCachedPath.LocalPath );
						// The directory is created even when saving is off; CreateDirectory does
						// nothing if it already exists.
						if( kLoadingHandle.bSaveToCache )
						{
							bool bResult = WriteBundleToFile( www.bytes, strFilePath );
							// Any exception from the write is reported as a lack of space and
							// drops this handle before the loaded callback runs.
							if( bResult == false )
							{
								if( kGlobalEvent_ErrorNotification != null )
									kGlobalEvent_ErrorNotification( kLoadingURL.ToString() + " error: Not enough empty space.." );
								if( ltLoadingBundles.Count > 0 ) ltLoadingBundles.RemoveAt( 0 );
								continue;
							}
						}
						
						// callback loaded event
						OnEvent_BundleWasLoaded( kLoadingHandle );
						kLoadingHandle.strError = null;
					}
					else
					{
						// A download that yields no bundle is reported with the message stored by
						// ValidateBundleData, then removed at the end of the loop without a
						// finished callback.
						if( kGlobalEvent_ErrorNotification != null ) kGlobalEvent_ErrorNotification( kLoadingURL.ToString() + " error : " + kLoadingHandle.strError );
					}

					www.Dispose();
				}
			}

			// complete
			if( ltLoadingBundles.Count > 0 ) ltLoadingBundles.RemoveAt( 0 );
		}
	}

	/// <summary>
	/// Reset Cached file
	/// </summary>
	public static void RemoveBundleFromCache( string strBundleName )
	{
		// Combines the name exactly as given, with no extension appended, unlike
		// CheckExistBundleFromCacheDir and MakeBundlePathFromCache.
		string strCacheFilePath = Path.Combine( GetBundleCachePath().LocalPath, strBundleName );

		if( File.Exists( strCacheFilePath ) )
		{
			File.Delete( strCacheFilePath );
		}
	}

	/// <summary>
	/// Reset Cached file as group
	/// </summary>
	public static void RemoveAllBundlesFromCache()
	{
		// Only files directly inside the cache directory are deleted; subdirectories and the
		// directory itself remain.
		string strCachePath = Path.Combine( GetBundleCachePath().LocalPath, "" );
		if( Directory.Exists( strCachePath ) == false ) return;

		string[] arrClearFiles = Directory.GetFiles( strCachePath );
		if( arrClearFiles == null || arrClearFiles.Length <= 0 ) return;

		List< string > ltFiles = new List< string >( arrClearFiles );
		foreach( string strIteratorFilePath in ltFiles.ToArray() )
		{
			if( File.Exists( strIteratorFilePath ) )
			{
				File.Delete( strIteratorFilePath );
			}
		}
	}

	/// <summary>
	/// print bundle data
	/// </summary>
	public void PrintAssetListFromBundle( AssetBundle kAssetBundle )
	{
		// Builds a single string from the main asset and every asset returned by LoadAll, then
		// logs it once.
		string strTemp = " >>> List of " + kAssetBundle.name + "\n";
		if( kAssetBundle.mainAsset != null )
		{
			strTemp += " MainAsset : " + kAssetBundle.mainAsset.name + " / " + kAssetBundle.mainAsset.GetType() + "\n";
		}

		foreach( UnityEngine.Object it in kAssetBundle.LoadAll() )
		{
			strTemp += " " + it.name + " / " + it.GetType()+ "\n";
		}

		Debug.Log( strTemp );
	}

	/// <summary>
	/// clear
	/// </summary>
	public void Clear()
	{
		// Once the coroutine stops, no callback fires for the cleared handles, and the next
		// LoadBundleByURLAsync finds an empty queue and starts a new coroutine.
		StopAllCoroutines();
		ltLoadingBundles.Clear();
	}
	#endregion GLOBAL
}
