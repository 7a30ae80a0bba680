/*
 * Stores one sheet's rows with a lookup from a string key to the positions of its rows.
 * SetVariationStat registers positions, and GetVariationStat resolves them back into rows through
 * GetDataUnit. SetFieldValuesByMethodName invokes a setter by name after converting text inputs.
 * DataSegment defines a row.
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
	///  FileName : Char_Stat
	///  SheetName : Char_Stat
	[ProtoContract]
	public class Char_Stat : SheetData
	{

        [ProtoMember(1)]
		public Dictionary<string, List<int>> dicVariationStatRegistry= new Dictionary<string,List<int>>();
		public Char_Stat() {
		}
		/// <summary>
		/// Returns null when the lookup is null or the key is absent, while a null key throws
		/// ArgumentNullException from the dictionary.
		/// </summary>
		public virtual ResultDataChunk GetVariationStat( string FindKey ) {
			if( dicVariationStatRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			if( dicVariationStatRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
				return null;
			}
			ResultDataChunk resultDataChunk = new ResultDataChunk();
			// Iterating an array copy keeps enumeration off the stored list. Unresolved positions
			// are left out, so a found key may still give an empty chunk.
			foreach( int iDataIndex in kSearchResult.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if( kDataUnit != null ){
					resultDataChunk.AddDataUnit(kDataUnit);
				}
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Unlike the getter, this setter recovers from a null lookup by creating it. It then
		/// appends the position to the key's list, creating that list on first use.
		/// </summary>
		public virtual void SetVariationStat( string FindKey, int iDataIndex ) {
			
			if( dicVariationStatRegistry == null ){
				dicVariationStatRegistry = new Dictionary<string, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicVariationStatRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicVariationStatRegistry.Add(FindKey, kSearchTarget);
			}
			kSearchTarget.Add(iDataIndex);
		}
		
		/// <summary>
		/// Exceptions from method lookup, conversion or the invoked method itself are caught and
		/// logged with the key and value text, so nothing propagates to the caller.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_Character::Char_Stat / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		/// <summary>
		/// Member Item define class.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			///  DataName : index
			[ProtoMember(1)]
			public int index;
			///  DataName : Stat
			[ProtoMember(2)]
			public string Stat;
			///  DataName : Stat_C
			[ProtoMember(3)]
			public int Stat_C;
			///  DataName : Level
			[ProtoMember(4)]
			public int Level;
			///  DataName : Value
			[ProtoMember(5)]
			public int Value;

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
					Debug.LogError("SetValueException - Table_Character::Char_Stat::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}
