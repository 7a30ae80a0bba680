/*
 * Stores the rows of a character type table and one index from a TypeID key to the row indexes
 * registered under it. The Set method, called directly or by name through
 * SetFieldValuesByMethodName, appends to the index. The Get method resolves a key into rows
 * through the inherited GetDataUnit.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class Char_Type_ID : SheetData
	{
		/// <summary>
		/// The key type matches DataSegment.Type_ID. This field is serialized as protobuf tag 1
		/// together with the rows.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicCharTypeIDByTypeIDRegistry = new Dictionary<int, List<int>>();


		public Char_Type_ID() : base()
		{
		}


		/// <summary>
		/// Returns null for a null registry or an unknown key. Otherwise it returns a new chunk of
		/// the units that resolve, which may be empty. Example: key 2 registered as [7] returns a
		/// chunk with unit 7 if GetDataUnit finds it.
		/// </summary>
		public virtual ResultDataChunk GetCharTypeIDByTypeID(int FindKey)
		{
			if(dicCharTypeIDByTypeIDRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicCharTypeIDByTypeIDRegistry.TryGetValue(FindKey, out listIndex))
				return null;

			ResultDataChunk kResult = new ResultDataChunk();
			int[] cachedIndexArray = listIndex.ToArray();
			int iCachedIndexLen = cachedIndexArray.Length;
			for(int i=0; i<iCachedIndexLen; ++i)
			{
				SheetData.DataUnit kDataUnit = GetDataUnit(cachedIndexArray[i]);
				if(kDataUnit != null)
				{
					kResult.AddDataUnit(kDataUnit);
				}
			}

			return kResult;
		}

		/// <summary>
		/// Null-safe setup first, then an append. Registering the same pair twice makes Get return
		/// the unit twice.
		/// </summary>
		public virtual void SetCharTypeIDByTypeID(int FindKey, int iDataIndex)
		{
			if(dicCharTypeIDByTypeIDRegistry == null)
				dicCharTypeIDByTypeIDRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicCharTypeIDByTypeIDRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicCharTypeIDByTypeIDRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// The named method receives the converted key and value as its two arguments. An unknown
		/// name does nothing, and exceptions go only to Debug.LogError.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { SheetData.ConvToSystemTypeObject(kTypeKey, strKey), SheetData.ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception e)
			{
				Debug.LogError("InvokeException - Table_Character::Char_Type_ID / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one type row with four fields under protobuf tags 1 to 4. The `new` modifier
		/// hides SheetData's DataSegment member.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public int Type_ID = default(int);
			[ProtoMember(2)]
			public string Type_ID_Desc = default(string);
			[ProtoMember(3)]
			public string Type_Icon = default(string);
			[ProtoMember(4)]
			public int Type_Class = default(int);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// Sets a field by exact name after type conversion. Null values and unknown names are
			/// ignored, and errors are logged.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo kFieldInfo = GetType().GetField(strName);
					if(kFieldInfo != null && kValue != null)
						kFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(System.Exception e)
				{
					Debug.LogError("SetValueException - Table_Character::Char_Type_ID::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
