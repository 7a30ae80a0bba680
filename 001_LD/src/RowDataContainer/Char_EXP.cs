/*
 * Wraps one sheet of rows with an index from an integer group key to row positions, so every row
 * sharing a group can be fetched in one call. SetCharExpByExpGroup builds the index, and
 * GetCharExpByExpGroup reads it back through GetDataUnit. SetFieldValuesByMethodName reaches a
 * setter by name with string inputs.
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
	///  FileName : Char_EXP
	///  SheetName : Char_EXP
	[ProtoContract]
	public class Char_EXP : SheetData
	{

        /// <summary>
        /// protobuf-net matches this field by tag 1 in stored data, so renumbering it stops
        /// previously serialized data from filling the index.
        /// </summary>
        [ProtoMember(1)]
		public Dictionary<int, List<int>> dicCharExpByExpGroupRegistry= new Dictionary<int,List<int>>();
		public Char_EXP() {
		}
		/// <summary>
		/// Null means there is no index or no such key; otherwise each stored position is resolved
		/// in list order and non-null rows are added. With positions [4, 7, 9] where 7 resolves to
		/// null, the chunk receives rows 4 and 9.
		/// </summary>
		public virtual ResultDataChunk GetCharExpByExpGroup( int FindKey ) {
			if( dicCharExpByExpGroupRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			if( dicCharExpByExpGroupRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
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
		/// A missing key gets a new list first, and the position is then appended even if it is
		/// already present.
		/// </summary>
		public virtual void SetCharExpByExpGroup( int FindKey, int iDataIndex ) {
			
			if( dicCharExpByExpGroupRegistry == null ){
				dicCharExpByExpGroupRegistry = new Dictionary<int, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicCharExpByExpGroupRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicCharExpByExpGroupRegistry.Add(FindKey, kSearchTarget);
			}
			kSearchTarget.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				// Type.GetMethod with only a name finds public methods and throws
				// AmbiguousMatchException when overloads share the name; that exception is caught
				// below and logged.
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_Character::Char_EXP / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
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
			///  DataName : EXPGroup
			[ProtoMember(2)]
			public int EXPGroup;
			///  DataName : Level
			[ProtoMember(3)]
			public int Level;
			///  DataName : EXP
			[ProtoMember(4)]
			public long EXP;
			///  DataName : AccEXP
			[ProtoMember(5)]
			public long AccEXP;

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
					Debug.LogError("SetValueException - Table_Character::Char_EXP::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}
