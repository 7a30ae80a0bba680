/*
 * Holds one sheet of rows and an index from a long key to the positions of rows sharing it.
 * SetLinkInfoByStageID records positions, and GetLinkInfoByStageID converts them back into rows
 * through GetDataUnit. SetFieldValuesByMethodName reaches a setter by name from string inputs. The
 * row type, DataSegment, also carries two long-to-int dictionaries that start empty, so they are
 * non-null on a new row.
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
	///  FileName : LinkInfo
	///  SheetName : LinkInfo
	[ProtoContract]
	public class LinkInfo : SheetData
	{

        [ProtoMember(1)]
		public Dictionary<long, List<int>> dicLinkInfoByStageIDRegistry= new Dictionary<long,List<int>>();
		public LinkInfo() {
		}
		/// <summary>
		/// Null signals a missing index or key. A found key yields a new chunk holding only the
		/// positions that resolve, so positions [0, 3] that both resolve give two units.
		/// </summary>
		public virtual ResultDataChunk GetLinkInfoByStageID( long FindKey ) {
			if( dicLinkInfoByStageIDRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			if( dicLinkInfoByStageIDRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
				return null;
			}
			ResultDataChunk resultDataChunk = new ResultDataChunk();
			// The loop enumerates the copy made by ToArray, not the stored list itself.
			foreach( int iDataIndex in kSearchResult.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if( kDataUnit != null ){
					resultDataChunk.AddDataUnit(kDataUnit);
				}
			}
			return resultDataChunk;
		}
		/// <summary>
		/// A new key gets a fresh list added to the index before the position is appended. Repeated
		/// calls with the same pair store duplicate positions.
		/// </summary>
		public virtual void SetLinkInfoByStageID( long FindKey, int iDataIndex ) {
			
			if( dicLinkInfoByStageIDRegistry == null ){
				dicLinkInfoByStageIDRegistry = new Dictionary<long, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicLinkInfoByStageIDRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicLinkInfoByStageIDRegistry.Add(FindKey, kSearchTarget);
			}
			kSearchTarget.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					// Both strings are converted with their matching types, key first. The invoked
					// method must therefore accept the converted key as its first parameter and
					// the converted value as its second.
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_GameData::LinkInfo / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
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
			///  DataName : StageID
			[ProtoMember(2)]
			public long StageID;
			///  DataName : LinkID
			[ProtoMember(3)]
			public int LinkID;
			///  DataName : LinkPosition
			[ProtoMember(4)]
			public string LinkPosition;
			///  DataName : PartID
			[ProtoMember(5)]
			public int PartID;
			///  DataName : ColumnDistance
			[ProtoMember(6)]
			public int ColumnDistance;
			///  DataName : MonsterID
			[ProtoMember(7)]
			public long MonsterID;
			///  DataName : MonsterLevel
			[ProtoMember(8)]
			public int MonsterLevel;
			///  DataName : Monster_Grade
			[ProtoMember(9)]
			public int Monster_Grade;
			///  DataName : Scale
			[ProtoMember(10)]
			public float Scale;
			///  DataName : Monster_Skill
			[ProtoMember(11)]
			public Dictionary<long, int> Monster_Skill = new Dictionary<long, int>();
			///  DataName : Monster_Aura
			[ProtoMember(12)]
			public Dictionary<long, int> Monster_Aura = new Dictionary<long, int>();

			public DataSegment() {
			}
			/// <summary>
			/// A missing field or null value makes this a no-op. Otherwise the value is converted
			/// to the field's type and assigned, and errors are logged rather than thrown.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue) {
				try {
					System.Reflection.FieldInfo fi = GetType().GetField( strName );
					if( fi != null && kValue != null ){
						fi.SetValue( this, ConvToSystemTypeObject(fi.FieldType, kValue) );
					}
				}
				catch( Exception e ) {
					Debug.LogError("SetValueException - Table_GameData::LinkInfo::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}
