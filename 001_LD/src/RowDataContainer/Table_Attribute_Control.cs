/*
 * Defines the attribute control table, whose two sheets, Attribute_Control and
 * PvP_Attribute_Control, share one row layout: an index and seven float ATK_PLUS_RAT values,
 * serialized with protobuf. Each sheet keeps a serialized registry from Attribute_index to row
 * positions. The registry is filled by naming its setter through SetFieldValuesByMethodName and
 * read back through GetAttributeControlByAttributeIndex. Table_Attribute_Control groups the two
 * sheets and finds one by its SheetType value.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using ProtoBuf;
using ProtoBuf.Meta;

namespace RowDataContainer
{
	[ProtoContract]
	public class Attribute_Control : SheetData
	{
		// 데이터 셋 클래스
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			/// <summary>
			/// Field numbers 1 to 8 must stay fixed for data already serialized. Both sheets use
			/// the same numbers, so their rows have the same layout on the wire.
			/// </summary>
			[ProtoMember(1)]
			public int Attribute_index;
			[ProtoMember(2)]
			public float ATK_PLUS_RAT_0;
			[ProtoMember(3)]
			public float ATK_PLUS_RAT_1;
			[ProtoMember(4)]
			public float ATK_PLUS_RAT_2;
			[ProtoMember(5)]
			public float ATK_PLUS_RAT_3;
			[ProtoMember(6)]
			public float ATK_PLUS_RAT_4;
			[ProtoMember(7)]
			public float ATK_PLUS_RAT_5;
			[ProtoMember(8)]
			public float ATK_PLUS_RAT_6;

			// 리플렉션 : 해당 이름의 제네릭 타입으로 Value를 설정
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// Only a public field whose name matches exactly is set. Unknown names and
					// null values are skipped, and a conversion error is logged rather than
					// thrown.
					var kFieldInfo = GetType().GetField(strName);
					if ((kFieldInfo != null) && (kValue != null))
					{
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
					}
				}
				catch (Exception kException)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Attribute_Control::Attribute_Control::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
				}
			}
		}

		// 인덱스 : Attribute_index
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicAttributeControlByAttributeIndexRegistry = new Dictionary<int, List<int>>();

		// GetDataUnits 레퍼런스 : Attribute_index
		public virtual ResultDataChunk GetAttributeControlByAttributeIndex(int FindKey)
		{
			// A null registry or an unknown key returns null rather than an empty result.
			if (dicAttributeControlByAttributeIndexRegistry == null)
				return null;

			List<int> ltSortedResult = null;
			if (!dicAttributeControlByAttributeIndexRegistry.TryGetValue(FindKey, out ltSortedResult))
				return null;

			var kReturns = new ResultDataChunk();
			// Stored positions with no matching row are skipped, so the result can be shorter than
			// the list.
			foreach (var iResult in ltSortedResult.ToArray())
			{
				var kDataUnit = GetDataUnit(iResult);
				if (kDataUnit != null)
					kReturns.AddDataUnit(kDataUnit);
			}

			return kReturns;
		}

		// 색인 : dicAttributeControlByAttributeIndexRegistry
		public virtual void SetAttributeControlByAttributeIndex(int FindKey, int iDataIndex)
		{
			if (dicAttributeControlByAttributeIndexRegistry == null)
				dicAttributeControlByAttributeIndexRegistry = new Dictionary<int, List<int>>();

			List<int> ltSortedResult = null;
			// Creates the list the first time a key is used. Later calls append to it, so the same
			// position given twice appears twice.
			if (!dicAttributeControlByAttributeIndexRegistry.TryGetValue(FindKey, out ltSortedResult))
			{
				ltSortedResult = new List<int>();
				dicAttributeControlByAttributeIndexRegistry.Add(FindKey, ltSortedResult);
			}

			ltSortedResult.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Finds a public method by name and calls it with the key and value converted from
				// text. For example, "SetAttributeControlByAttributeIndex" with key "2" and value
				// "7" files row 7 under Attribute_index 2.
				var kMethodInfo = GetType().GetMethod(strMethodName);

				if (kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception kException)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Attribute_Control::Attribute_Control / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
			}
		}
	}

	[ProtoContract]
	public class PvP_Attribute_Control : SheetData
	{
		// 데이터 셋 클래스
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			/// <summary>
			/// Has the same fields as Attribute_Control's rows but is a separate nested class, so
			/// each sheet deserializes into its own row type.
			/// </summary>
			[ProtoMember(1)]
			public int Attribute_index;
			[ProtoMember(2)]
			public float ATK_PLUS_RAT_0;
			[ProtoMember(3)]
			public float ATK_PLUS_RAT_1;
			[ProtoMember(4)]
			public float ATK_PLUS_RAT_2;
			[ProtoMember(5)]
			public float ATK_PLUS_RAT_3;
			[ProtoMember(6)]
			public float ATK_PLUS_RAT_4;
			[ProtoMember(7)]
			public float ATK_PLUS_RAT_5;
			[ProtoMember(8)]
			public float ATK_PLUS_RAT_6;

			// 리플렉션 : 해당 이름의 제네릭 타입으로 Value를 설정
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					var kFieldInfo = GetType().GetField(strName);
					// Fields are matched by exact public name; an unknown name or a null value
					// leaves the row unchanged.
					if ((kFieldInfo != null) && (kValue != null))
					{
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
					}
				}
				catch (Exception kException)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Attribute_Control::PvP_Attribute_Control::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
				}
			}
		}

		// 인덱스 : Attribute_index
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicAttributeControlByAttributeIndexRegistry = new Dictionary<int, List<int>>();

		// GetDataUnits 레퍼런스 : Attribute_index
		public virtual ResultDataChunk GetAttributeControlByAttributeIndex(int FindKey)
		{
			// Returns null for a missing registry or key; otherwise positions are resolved through
			// GetDataUnit.
			if (dicAttributeControlByAttributeIndexRegistry == null)
				return null;

			List<int> ltSortedResult = null;
			if (!dicAttributeControlByAttributeIndexRegistry.TryGetValue(FindKey, out ltSortedResult))
				return null;

			var kReturns = new ResultDataChunk();
			foreach (var iResult in ltSortedResult.ToArray())
			{
				var kDataUnit = GetDataUnit(iResult);
				if (kDataUnit != null)
					kReturns.AddDataUnit(kDataUnit);
			}

			return kReturns;
		}

		// 색인 : dicAttributeControlByAttributeIndexRegistry
		public virtual void SetAttributeControlByAttributeIndex(int FindKey, int iDataIndex)
		{
			if (dicAttributeControlByAttributeIndexRegistry == null)
				dicAttributeControlByAttributeIndexRegistry = new Dictionary<int, List<int>>();

			// Positions are appended in call order with no check for duplicates.
			List<int> ltSortedResult = null;
			if (!dicAttributeControlByAttributeIndexRegistry.TryGetValue(FindKey, out ltSortedResult))
			{
				ltSortedResult = new List<int>();
				dicAttributeControlByAttributeIndexRegistry.Add(FindKey, ltSortedResult);
			}

			ltSortedResult.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// An unknown method name does nothing. A conversion or invocation error is logged
				// with the key and value text.
				var kMethodInfo = GetType().GetMethod(strMethodName);

				if (kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception kException)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Attribute_Control::PvP_Attribute_Control / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
			}
		}
	}

	[ProtoContract]
	public class Table_Attribute_Control : TableData
	{
		// 서브 테이블 인덱스
		[ProtoContract]
		public enum SheetType
		{
			/// <summary>
			/// The member names double as sheet names, so renaming a member changes which sheet it
			/// finds.
			/// </summary>
			Attribute_Control = 0,
			PvP_Attribute_Control = 1,
		}

		// 리플렉션 : 서브 테이블 데이터 액세스 GetSheetDataByType
		public virtual SheetData GetSheetDataByType(SheetType enSheetType)
		{
			// Enum.GetName turns a value into its member name, for example PvP_Attribute_Control
			// (1) becomes "PvP_Attribute_Control", which is used for the lookup by name.
			return GetSheetData(System.Enum.GetName(typeof(SheetType), enSheetType));
		}

	}
}
