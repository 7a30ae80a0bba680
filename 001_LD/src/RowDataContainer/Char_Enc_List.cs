/*
 * Stores the rows of a character list table with one lookup index keyed by an int category value.
 * Each index entry lists the row indexes registered under that key. The Set method fills the index
 * during loading, either directly or through the by-name dispatcher, and the Get method turns a
 * key into a chunk of rows using the inherited GetDataUnit.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class Char_Enc_List : SheetData
	{
		/// <summary>
		/// The int key type matches DataSegment.CharacterCategory. This field is serialized as
		/// protobuf tag 1.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicChar_Enc_ListByCharacterCategoryRegistry = new Dictionary<int, List<int>>();


		public Char_Enc_List() : base()
		{
		}


		/// <summary>
		/// Example: with indexes [1, 5, 8] under a key and GetDataUnit returning null for 5, the
		/// chunk holds units 1 and 8. An unknown key gives null rather than an empty chunk, so
		/// callers must check for null.
		/// </summary>
		public virtual ResultDataChunk GetChar_Enc_ListByCharacterCategory(int FindKey)
		{
			if(dicChar_Enc_ListByCharacterCategoryRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicChar_Enc_ListByCharacterCategoryRegistry.TryGetValue(FindKey, out listIndex))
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
		/// Rebuilds a null registry before appending. Indexes are appended with no check for
		/// repeats.
		/// </summary>
		public virtual void SetChar_Enc_ListByCharacterCategory(int FindKey, int iDataIndex)
		{
			if(dicChar_Enc_ListByCharacterCategoryRegistry == null)
				dicChar_Enc_ListByCharacterCategoryRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicChar_Enc_ListByCharacterCategoryRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicChar_Enc_ListByCharacterCategoryRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// Example: the name SetChar_Enc_ListByCharacterCategory with two int types and the strings
		/// "3" and "12" appends index 12 under key 3, provided ConvToSystemTypeObject turns them
		/// into ints. Any exception, including one from an argument mismatch, is only logged.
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
				Debug.LogError("InvokeException - Table_Character::Char_Enc_List / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one row whose six fields carry fixed protobuf tags 1 to 6. The `new` modifier
		/// hides SheetData's DataSegment member.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public int Index = default(int);
			[ProtoMember(2)]
			public int Evolution_Group_Index = default(int);
			[ProtoMember(3)]
			public int Hero = default(int);
			[ProtoMember(4)]
			public int CharacterCategory = default(int);
			[ProtoMember(5)]
			public int Sort = default(int);
			[ProtoMember(6)]
			public string CharacterIcon_Sq = default(string);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// Conversion or assignment failures are caught and logged along with the field name
			/// and value.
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
					Debug.LogError("SetValueException - Table_Character::Char_Enc_List::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
