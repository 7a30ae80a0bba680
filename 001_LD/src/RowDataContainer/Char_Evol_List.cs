/*
 * Holds one sheet of character evolution rows, each a DataSegment serialized with protobuf. It
 * also holds two serialized lookup registries that map a ClassID or an Evolution_Group_Index to
 * the positions of matching rows. Loading code fills rows field by field through
 * SetFieldValueByName and fills the registries by naming a setter in SetFieldValuesByMethodName.
 * Queries then turn the stored positions back into rows through the base sheet's GetDataUnit.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using ProtoBuf;
using ProtoBuf.Meta;

namespace RowDataContainer
{
	[ProtoContract]
	public class Char_Evol_List : SheetData
	{
		// 데이터 셋 클래스
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			/// <summary>
			/// Serialized data identifies each field by its ProtoMember number, not its name, so
			/// changing or reusing a number breaks reading tables that were already written.
			/// </summary>
			[ProtoMember(1)]
			public long ClassID;
			[ProtoMember(2)]
			public int Evolution_Group_Index;
			[ProtoMember(3)]
			public int Evolution_Grade;
			[ProtoMember(4)]
			public string CharacterIcon_C;
			[ProtoMember(5)]
			public string CharacterIcon_Sq;
			[ProtoMember(6)]
			public string ClassFirstName;
			[ProtoMember(7)]
			public string ClassResource;
			[ProtoMember(8)]
			public int Hero;

			// 리플렉션 : 해당 이름의 제네릭 타입으로 Value를 설정
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// GetField finds only public fields, by exact name. An unknown name or a null
					// value is ignored, and a failed conversion goes to the catch, where it is
					// logged rather than thrown.
					var kFieldInfo = GetType().GetField(strName);
					if ((kFieldInfo != null) && (kValue != null))
					{
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
					}
				}
				catch (Exception kException)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Character::Char_Evol_List::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
				}
			}
		}

		// 인덱스 : ClassID
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicChar_Evol_ListByClassIDRegistry = new Dictionary<long, List<int>>();

		// GetDataUnits 레퍼런스 : ClassID
		public virtual ResultDataChunk GetChar_Evol_ListByClassID(long FindKey)
		{
			if (dicChar_Evol_ListByClassIDRegistry == null)
				return null;

			List<int> ltSortedResult = null;
			// An unknown key returns null rather than an empty chunk, so callers must check for
			// null.
			if (!dicChar_Evol_ListByClassIDRegistry.TryGetValue(FindKey, out ltSortedResult))
				return null;

			var kReturns = new ResultDataChunk();
			// Each stored index is turned back into a row and indices with no row are skipped, so
			// the chunk can hold fewer entries than the list.
			foreach (var iResult in ltSortedResult.ToArray())
			{
				var kDataUnit = GetDataUnit(iResult);
				if (kDataUnit != null)
					kReturns.AddDataUnit(kDataUnit);
			}

			return kReturns;
		}

		// 색인 : dicChar_Evol_ListByClassIDRegistry
		public virtual void SetChar_Evol_ListByClassID(long FindKey, int iDataIndex)
		{
			if (dicChar_Evol_ListByClassIDRegistry == null)
				dicChar_Evol_ListByClassIDRegistry = new Dictionary<long, List<int>>();

			List<int> ltSortedResult = null;
			// The list is created the first time a key is used and later calls append to it.
			// Adding the same index twice stores it twice, and the order follows the order of
			// calls.
			if (!dicChar_Evol_ListByClassIDRegistry.TryGetValue(FindKey, out ltSortedResult))
			{
				ltSortedResult = new List<int>();
				dicChar_Evol_ListByClassIDRegistry.Add(FindKey, ltSortedResult);
			}

			ltSortedResult.Add(iDataIndex);
		}

		// 인덱스 : Evolution_Group_Index
		[ProtoMember(2)]
		public Dictionary<int, List<int>> dicChar_Evol_ListByEvolutionGroupIndexRegistry = new Dictionary<int, List<int>>();

		// GetDataUnits 레퍼런스 : Evolution_Group_Index
		public virtual ResultDataChunk GetChar_Evol_ListByEvolutionGroupIndex(int FindKey)
		{
			if (dicChar_Evol_ListByEvolutionGroupIndexRegistry == null)
				return null;

			List<int> ltSortedResult = null;
			if (!dicChar_Evol_ListByEvolutionGroupIndexRegistry.TryGetValue(FindKey, out ltSortedResult))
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

		// 색인 : dicChar_Evol_ListByEvolutionGroupIndexRegistry
		public virtual void SetChar_Evol_ListByEvolutionGroupIndex(int FindKey, int iDataIndex)
		{
			if (dicChar_Evol_ListByEvolutionGroupIndexRegistry == null)
				dicChar_Evol_ListByEvolutionGroupIndexRegistry = new Dictionary<int, List<int>>();

			List<int> ltSortedResult = null;
			if (!dicChar_Evol_ListByEvolutionGroupIndexRegistry.TryGetValue(FindKey, out ltSortedResult))
			{
				ltSortedResult = new List<int>();
				dicChar_Evol_ListByEvolutionGroupIndexRegistry.Add(FindKey, ltSortedResult);
			}

			ltSortedResult.Add(iDataIndex);
		}
		/// <summary>
		/// Calls a public method of this sheet by name, with the key and value converted from text.
		/// For example, "SetChar_Evol_ListByEvolutionGroupIndex" with key "5" and value "12" files
		/// row 12 under group 5. An unknown name does nothing, and errors are logged.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				var kMethodInfo = GetType().GetMethod(strMethodName);

				if (kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception kException)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Character::Char_Evol_List / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
			}
		}
    }
}
