/*
 * Keeps a named, serializable set of BundleData entries keyed by bundle name, and works out which
 * bundles must be loaded along with a given one. The order in which dicBundleRegistry enumerates
 * its entries is treated as the bundle order. GetBundleDatasToArray, GetBundleDataByIndex and the
 * dependency lookup all walk that order, and SwapBundleData rebuilds the dictionary to change it.
 * Adds, removals, swaps and style changes set bWasDirty on the group, and swaps and style changes
 * also flag the affected BundleData entries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inner Group
/// </summary>
[System.Serializable]
public class BundleGroup
{
	/// <summary>
	/// Runtime-only change flag, left out of serialization, so a deserialized group starts with it
	/// false.
	/// </summary>
	[NonSerialized]
	public bool bWasDirty = false;

	public string strGroupName;
	/// <summary>
	/// Decides what GetDependencyBundleNamesToArray returns; change it through SetDependencyStyle
	/// so that the dirty flags get set.
	/// </summary>
	public DependencyStyle enDependencyStyle = DependencyStyle.Style_CollectionBundle;
	public Dictionary< string, BundleData > dicBundleRegistry = new Dictionary< string, BundleData >();

	/// <summary>
	/// With Style_CollectionBundle each bundle stands alone; with Style_DependencyBundle a bundle
	/// depends on every bundle ordered before it.
	/// </summary>
	public enum DependencyStyle
	{
		Style_CollectionBundle,
		Style_DependencyBundle,
	}


	/// <summary>
	/// Constructor
	/// </summary>
	public BundleGroup( string strBundleGroupName )
	{
		strGroupName = strBundleGroupName;
	}

	/// <summary>
	/// Add bundle data with bundle name
	/// </summary>
	public BundleData AddBundleData( string strBundleName, BundleData.BundleStyle enBundleStyle )
	{
		// The duplicate check runs here as well as in the overload, so a duplicate name fails
		// before a new BundleData is constructed.
		if( dicBundleRegistry.ContainsKey( strBundleName ) ) return null; // if already exist, just fail..

		return AddBundleData( new BundleData( strBundleName, enBundleStyle ) );
	}

	/// <summary>
	/// Add bundle data directly
	/// </summary>
	public BundleData AddBundleData( BundleData kBundleData )
	{
		// Null entries and empty names are rejected, and an existing entry is never replaced, so
		// callers must check for a null result.
		if( kBundleData == null || string.IsNullOrEmpty( kBundleData.strBundleName ) ) return null;
		if( dicBundleRegistry.ContainsKey( kBundleData.strBundleName ) ) return null; // if already exist, just fail..

		bWasDirty = true;
		dicBundleRegistry.Add( kBundleData.strBundleName, kBundleData );
		return kBundleData;
	}

	/// <summary>
	/// Add bundle content to bundle data
	/// </summary>
	public bool AddBundleContent( string strBundleName, string strAssetPath, Type kAssetType )
	{
		BundleData kBundleData = GetBundleData( strBundleName );
		if( kBundleData == null ) return false;

		return kBundleData.AddBundleAsset( strAssetPath, kAssetType );
	}

	/// <summary>
	/// Remove bundle data
	/// </summary>
	public bool RemoveBundleData( string strBundleName )
	{
		BundleData kBundleData = GetBundleData( strBundleName );
		if( kBundleData == null ) return false;

		bWasDirty = true;
		dicBundleRegistry.Remove( strBundleName );
		return true;
	}

	/// <summary>
	/// Swap bundle data
	/// </summary>
	public void SwapBundleData( string strSwapSource, string strSwapDest )
	{
		// Dictionary entries have no settable position, so the swap is done on a list copy and the
		// registry is then cleared and refilled in the swapped order.
		List< BundleData > itList = new List< BundleData >( GetBundleDatasToArray() );
		int iSwapIndex_Source = itList.FindIndex( x => x.strBundleName == strSwapSource );
		int iSwapIndex_Dest = itList.FindIndex( x => x.strBundleName == strSwapDest );

		// If either name is missing, nothing changes and no flag is set. Example: order A,B,C with
		// A swapped for C becomes C,B,A.
		if( iSwapIndex_Source >= 0 && iSwapIndex_Dest >= 0 )
		{
			BundleData kTempBundleData = itList[ iSwapIndex_Source ];
			BundleData kSwapBundleData = itList[ iSwapIndex_Dest ];
			itList[ iSwapIndex_Source ] = kSwapBundleData;
			itList[ iSwapIndex_Dest ] = kTempBundleData;

			kTempBundleData.bWasDirty = true;
			kSwapBundleData.bWasDirty = true;
			bWasDirty = true;

			dicBundleRegistry.Clear();
			foreach( BundleData itBundleData in itList.ToArray() )
			{
				dicBundleRegistry.Add( itBundleData.strBundleName, itBundleData );
			}
		}
	}

	public void SetDependencyStyle( DependencyStyle enDependency )
	{
		if( enDependencyStyle != enDependency )
		{
			enDependencyStyle = enDependency;

			// Every member is flagged because the style change alters every member's dependency
			// list.
			BundleData[] arrBundleData = GetBundleDatasToArray();
			for( int iBundleIndex = 0; iBundleIndex < arrBundleData.Length; ++iBundleIndex )
			{
				arrBundleData[ iBundleIndex ].bWasDirty = true;
			}
			bWasDirty = true;
		}
	}

	/// <summary>
	/// Get bundle data
	/// </summary>
	public BundleData GetBundleData( string strBundleName )
	{
		BundleData kBundleData = null;
		if( dicBundleRegistry.TryGetValue( strBundleName, out kBundleData ) ) return kBundleData;

		return null;
	}

	/// <summary>
	/// Convert to array
	/// </summary>
	public BundleData[] GetBundleDatasToArray()
	{
		List< BundleData > tempList = new List< BundleData >();
		IDictionaryEnumerator itEnum = ( IDictionaryEnumerator )dicBundleRegistry.GetEnumerator();
		while( itEnum.MoveNext() )
		{
			tempList.Add( itEnum.Value as BundleData );
		}

		return tempList.ToArray();
	}

	/// <summary>
	/// Convert to bundle data by index
	/// </summary>
	public BundleData GetBundleDataByIndex( int iBundleIndex )
	{
		// A negative index passes this check but never equals the counter, which starts at 0, so
		// it falls through to null after a full walk.
		if( iBundleIndex >= dicBundleRegistry.Count ) return null;

		int iEnumCount = 0;
		IDictionaryEnumerator itEnum = ( IDictionaryEnumerator )dicBundleRegistry.GetEnumerator();
		while( itEnum.MoveNext() )
		{
			if( iBundleIndex == iEnumCount )
			{
				return itEnum.Value as BundleData;
			}

			++iEnumCount;
		}

		return null;
	}

	/// <summary>
	/// Get dependency bundle names
	/// </summary>
	public string[] GetDependencyBundleNamesToArray( string strBundleName, bool bExceptInstigatedBundle = false )
	{
		// An unregistered name gives null, not an empty array.
		if( GetBundleData( strBundleName ) == null ) return null;

		List< string > tempList = new List< string >();
		// Example with order A,B,C and name B: the dependency style returns {A,B}, or {A} with
		// bExceptInstigatedBundle; the collection style returns {B}.
		if( enDependencyStyle == DependencyStyle.Style_DependencyBundle )
		{
			BundleData[] arrBundleData = GetBundleDatasToArray();
			for( int iBundleIndex = 0; iBundleIndex < arrBundleData.Length; ++iBundleIndex )
			{
				if( arrBundleData[ iBundleIndex ].strBundleName == strBundleName ) break;
				
				tempList.Add( arrBundleData[ iBundleIndex ].strBundleName );
			}

			if( bExceptInstigatedBundle == false ) tempList.Add( strBundleName );
		}
		else if( enDependencyStyle == DependencyStyle.Style_CollectionBundle )
		{
			tempList.Add( strBundleName );
		}

		return tempList.ToArray();
	}

	/// <summary>
	/// count
	/// </summary>
	public int GetBundleDataCount()
	{
		return dicBundleRegistry.Count;
	}
}
