/*
 * Stores one sheet's rows together with an index from an integer group key to the positions of the
 * rows that carry it. Loading code fills the index through SetChar_ChangeByEvolution_Group_Index,
 * called directly or by name through SetFieldValuesByMethodName.
 * GetChar_ChangeByEvolution_Group_Index later maps those positions back to rows through the
 * inherited GetDataUnit. The nested DataSegment is the row type, filled one field at a time by
 * name.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using RowDataContainer;

using UnityEngine;

/// <summary>
/// Data class. Define DataSegment and SheetData.
/// </summary>
namespace RowDataContainer
{
	///  FileName : Char_Change
	///  SheetName : Char_Change
	[ProtoContract]
	public class Char_Change : SheetData
	{

        [ProtoMember(1)]
		public Dictionary<int, List<int>> dicChar_ChangeByEvolution_Group_IndexRegistry= new Dictionary<int,List<int>>();
		public Char_Change() {
		}
		/// <summary>
		/// Returns null when the index is null or the key is absent. When the key exists it returns
		/// a chunk, which may be empty, and skips positions that GetDataUnit cannot resolve. After
		/// Set(3, 10) and Set(3, 12), a call with 3 looks up 10 and then 12.
		/// </summary>
		public virtual ResultDataChunk GetChar_ChangeByEvolution_Group_Index( int FindKey ) {
			if( dicChar_ChangeByEvolution_Group_IndexRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			if( dicChar_ChangeByEvolution_Group_IndexRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
				return null;
			}
			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int iDataIndex in kSearchResult.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if( kDataUnit != null ){
					resultDataChunk.AddDataUnit(kDataUnit);
				}
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Creates the index if it is null, then appends the position with no duplicate check, so
		/// the same pair added twice yields that row twice in a lookup.
		/// </summary>
		public virtual void SetChar_ChangeByEvolution_Group_Index( int FindKey, int iDataIndex ) {
			
			if( dicChar_ChangeByEvolution_Group_IndexRegistry == null ){
				dicChar_ChangeByEvolution_Group_IndexRegistry = new Dictionary<int, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicChar_ChangeByEvolution_Group_IndexRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicChar_ChangeByEvolution_Group_IndexRegistry.Add(FindKey, kSearchTarget);
			}
			kSearchTarget.Add(iDataIndex);
		}
		
		/// <summary>
		/// Finds a public method by name, converts both strings to the given types and invokes it
		/// with two arguments. An unknown name is ignored, and any exception is logged rather than
		/// rethrown.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_Character::Char_Change / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		/// <summary>
		/// Member Item define class.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			///  DataName : Index
			[ProtoMember(1)]
			public int Index;
			///  DataName : Evolution_Group_Index
			[ProtoMember(2)]
			public int Evolution_Group_Index;
			///  DataName : BeginDate
			[ProtoMember(3)]
			public string BeginDate;
			///  DataName : EndDate
			[ProtoMember(4)]
			public string EndDate;
			///  DataName : ImageGroup
			[ProtoMember(5)]
			public string ImageGroup;
			///  DataName : URL
			[ProtoMember(6)]
			public string URL;

			public DataSegment() {
			}
			public override void SetFieldValueByName(string strName, object kValue) {
				try {
					System.Reflection.FieldInfo fi = GetType().GetField( strName );
					if( fi != null && kValue != null ){
						fi.SetValue( this, ConvToSystemTypeObject(fi.FieldType, kValue) );
					}
				}
				catch( Exception e ) {
					Debug.LogError("SetValueException - Table_Character::Char_Change::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}
