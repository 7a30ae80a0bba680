/*
 * Keeps one sheet of rows along with an index from an integer key to the positions of matching
 * rows. SetEvolutionGradeBonusByBonusType fills the index, and GetEvolutionGradeBonusByBonusType
 * maps a key's positions back to rows via GetDataUnit. SetFieldValuesByMethodName lets loaders
 * call a setter by name with string arguments. Rows are DataSegment instances assigned field by
 * field.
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
	///  FileName : Evolution_Grade_Bonus
	///  SheetName : Evolution_Grade_Bonus
	[ProtoContract]
	public class Evolution_Grade_Bonus : SheetData
	{

        /// <summary>
        /// The index is protobuf tag 1 of the sheet, so it travels with serialized data. If it
        /// comes back null, the getter returns null until the setter recreates it.
        /// </summary>
        [ProtoMember(1)]
		public Dictionary<int, List<int>> dicEvolutionGradeBonusByBonusTypeRegistry= new Dictionary<int,List<int>>();
		public Evolution_Grade_Bonus() {
		}
		/// <summary>
		/// With positions [1, 2] stored under key 0, the loop asks GetDataUnit for 1 and 2 and adds
		/// each non-null unit. With a key that was never set, the call returns null before any
		/// chunk is made.
		/// </summary>
		public virtual ResultDataChunk GetEvolutionGradeBonusByBonusType( int FindKey ) {
			if( dicEvolutionGradeBonusByBonusTypeRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			if( dicEvolutionGradeBonusByBonusTypeRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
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
		/// Each call appends one position, and entries are not deduplicated.
		/// </summary>
		public virtual void SetEvolutionGradeBonusByBonusType( int FindKey, int iDataIndex ) {
			
			if( dicEvolutionGradeBonusByBonusTypeRegistry == null ){
				dicEvolutionGradeBonusByBonusTypeRegistry = new Dictionary<int, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicEvolutionGradeBonusByBonusTypeRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicEvolutionGradeBonusByBonusTypeRegistry.Add(FindKey, kSearchTarget);
			}
			kSearchTarget.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				// GetMethod with only a name returns public methods and fails on overloaded names.
				// An absent method leaves the object untouched without logging.
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_Character::Evolution_Grade_Bonus / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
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
			///  DataName : Evolution_Stat_Bonus_Type
			[ProtoMember(2)]
			public int Evolution_Stat_Bonus_Type;
			///  DataName : Evolution_Grade
			[ProtoMember(3)]
			public int Evolution_Grade;
			///  DataName : Evolution_Bonus_Stat
			[ProtoMember(4)]
			public string Evolution_Bonus_Stat;
			///  DataName : Evolution_Bonus_Type
			[ProtoMember(5)]
			public int Evolution_Bonus_Type;
			///  DataName : Evolution_Bonus_Value
			[ProtoMember(6)]
			public float Evolution_Bonus_Value;

			public DataSegment() {
			}
			/// <summary>
			/// Conversion uses the field's declared type, so the incoming object is turned into,
			/// for example, a float for a float field before SetValue. Null values and unknown
			/// names are ignored.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue) {
				try {
					System.Reflection.FieldInfo fi = GetType().GetField( strName );
					if( fi != null && kValue != null ){
						fi.SetValue( this, ConvToSystemTypeObject(fi.FieldType, kValue) );
					}
				}
				catch( Exception e ) {
					Debug.LogError("SetValueException - Table_Character::Evolution_Grade_Bonus::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}
