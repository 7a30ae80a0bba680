/*
 * Stores the rows of a character category table with one index from a Category_Index key to the
 * row indexes registered under it. SetChar_CategoryByCategory_Index builds that index, either
 * called directly or by name through SetFieldValuesByMethodName. GetChar_CategoryByCategory_Index
 * maps a key back to rows through the inherited GetDataUnit.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class Char_Category : SheetData
	{
		/// <summary>
		/// This is protobuf tag 1. The list for each key keeps indexes in the order they were
		/// added.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicChar_CategoryByCategory_IndexRegistry = new Dictionary<int, List<int>>();


		public Char_Category() : base()
		{
		}


		/// <summary>
		/// Returns null when the registry is null or the key is absent. Otherwise it returns a new
		/// chunk, possibly empty, of the non-null units for that key's indexes. Example: a key
		/// registered as [4, 4] yields unit 4 twice.
		/// </summary>
		public virtual ResultDataChunk GetChar_CategoryByCategory_Index(int FindKey)
		{
			if(dicChar_CategoryByCategory_IndexRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicChar_CategoryByCategory_IndexRegistry.TryGetValue(FindKey, out listIndex))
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
		/// Creates the registry if it is null and creates the key's list on first use. Indexes are
		/// appended without checking for repeats.
		/// </summary>
		public virtual void SetChar_CategoryByCategory_Index(int FindKey, int iDataIndex)
		{
			if(dicChar_CategoryByCategory_IndexRegistry == null)
				dicChar_CategoryByCategory_IndexRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicChar_CategoryByCategory_IndexRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicChar_CategoryByCategory_IndexRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// The named method must take two parameters, which receive the converted key and value in
		/// that order. A name that matches no public method is ignored, and any exception is
		/// logged, not thrown.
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
				Debug.LogError("InvokeException - Table_Character::Char_Category / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one category row with protobuf tags 1 to 5. The `new` modifier hides the
		/// DataSegment member of SheetData.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public int Category_Index = default(int);
			[ProtoMember(2)]
			public string Category_Title = default(string);
			[ProtoMember(3)]
			public string Category_Image = default(string);
			[ProtoMember(4)]
			public string Category_Icon = default(string);
			[ProtoMember(5)]
			public string Category_String = default(string);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// Looks up the field by its exact, case-sensitive name. A null value or an unknown
			/// name leaves the row unchanged.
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
					Debug.LogError("SetValueException - Table_Character::Char_Category::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
