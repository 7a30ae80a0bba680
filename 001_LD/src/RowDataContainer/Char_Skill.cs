/*
 * Holds one sheet of rows and an integer-keyed index of row positions. The setter adds a position
 * under a key, and the getter rebuilds the matching rows from those positions with GetDataUnit.
 * The by-name entry point lets text-driven loading call the setter with a converted key and value.
 * Rows are the nested DataSegment, whose fields are assigned by name.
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
	///  FileName : Char_Skill
	///  SheetName : Char_Skill
	[ProtoContract]
	public class Char_Skill : SheetData
	{

        [ProtoMember(1)]
		public Dictionary<int, List<int>> dicCharSkillByGroupIndexRegistry= new Dictionary<int,List<int>>();
		public Char_Skill() {
		}
		/// <summary>
		/// A chunk is created only once the key is found, so null and an empty chunk mean different
		/// things. Null means no entry at all, while an empty chunk means entries exist but none of
		/// their positions resolve.
		/// </summary>
		public virtual ResultDataChunk GetCharSkillByGroupIndex( int FindKey ) {
			if( dicCharSkillByGroupIndexRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			if( dicCharSkillByGroupIndexRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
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
		/// Appending without a duplicate check means calling Set(2, 5) twice gives key 2 the list
		/// [5, 5].
		/// </summary>
		public virtual void SetCharSkillByGroupIndex( int FindKey, int iDataIndex ) {
			
			if( dicCharSkillByGroupIndexRegistry == null ){
				dicCharSkillByGroupIndexRegistry = new Dictionary<int, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicCharSkillByGroupIndexRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicCharSkillByGroupIndexRegistry.Add(FindKey, kSearchTarget);
			}
			kSearchTarget.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					// The argument array has exactly two elements, so the named method must take
					// two parameters; otherwise Invoke throws and the catch logs it.
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_Character::Char_Skill / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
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
			///  DataName : Group_Index
			[ProtoMember(2)]
			public int Group_Index;
			///  DataName : Evolution_Grade
			[ProtoMember(3)]
			public int Evolution_Grade;

			///  DataName : SkillType
			[ProtoMember(4)]
			public int SkillType;
			///  DataName : skill_index
			[ProtoMember(5)]
			public long skill_index;

			/// <summary>
			/// protobuf-net by default creates rows through this public parameterless constructor
			/// when deserializing.
			/// </summary>
			public DataSegment() {
			}
			/// <summary>
			/// A null value or a name with no public field is skipped silently. Otherwise the value
			/// is converted to the field's type before assignment, and failures are logged instead
			/// of thrown.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue) {
				try {
					System.Reflection.FieldInfo fi = GetType().GetField( strName );
					if( fi != null && kValue != null ){
						fi.SetValue( this, ConvToSystemTypeObject(fi.FieldType, kValue) );
					}
				}
				catch( Exception e ) {
					Debug.LogError("SetValueException - Table_Character::Char_Skill::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}
