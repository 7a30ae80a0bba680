/*
 * Stores the rows of a character basic-parts table and two indexes that map a column value to row
 * indexes: one keyed by the long Value2 and one by the int PartsCategory. Loaders fill the indexes
 * through the Set methods, either directly or by name through SetFieldValuesByMethodName. The Get
 * methods turn a key back into rows through the inherited GetDataUnit. Both indexes are protobuf
 * members, so they are serialized with the table.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class Char_BasicParts : SheetData
	{
		/// <summary>
		/// The key type matches DataSegment.Value2, and each list keeps indexes in the order they
		/// were registered. If a ProtoMember tag is renumbered, data serialized earlier no longer
		/// fills this field.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicCharBasicPartsByValue2Registry = new Dictionary<long, List<int>>();
		[ProtoMember(2)]
		public Dictionary<int, List<int>> dicCharBasicPartsByPartsCategoryRegistry = new Dictionary<int, List<int>>();


		public Char_BasicParts() : base()
		{
		}


		/// <summary>
		/// Returns null if the registry is null or has no entry for the key. Otherwise it returns a
		/// new chunk of the units that GetDataUnit resolves, in registration order. Example: after
		/// Set(5, 2) and Set(5, 9), key 5 asks for unit 2 and then unit 9, while key 6 returns
		/// null.
		/// </summary>
		public virtual ResultDataChunk GetCharBasicPartsByValue2(long FindKey)
		{
			if(dicCharBasicPartsByValue2Registry == null)
				return null;

			List<int> listIndex = null;
			if(!dicCharBasicPartsByValue2Registry.TryGetValue(FindKey, out listIndex))
				return null;

			ResultDataChunk kResult = new ResultDataChunk();
			int[] cachedIndexArray = listIndex.ToArray();
			int iCachedIndexLen = cachedIndexArray.Length;
			for(int i=0; i<iCachedIndexLen; ++i)
			{
				SheetData.DataUnit kDataUnit = GetDataUnit(cachedIndexArray[i]);
				// Indexes that do not resolve are skipped, so a key that exists can still give an
				// empty chunk.
				if(kDataUnit != null)
				{
					kResult.AddDataUnit(kDataUnit);
				}
			}

			return kResult;
		}

		/// <summary>
		/// Rebuilds the registry if it is null, then appends the index under the key, creating the
		/// key's list on first use.
		/// </summary>
		public virtual void SetCharBasicPartsByValue2(long FindKey, int iDataIndex)
		{
			if(dicCharBasicPartsByValue2Registry == null)
				dicCharBasicPartsByValue2Registry = new Dictionary<long, List<int>>();

			List<int> listIndex = null;
			if(!dicCharBasicPartsByValue2Registry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicCharBasicPartsByValue2Registry.Add(FindKey, listIndex);
			}
			// There is no duplicate check, so an index registered twice under one key is returned
			// twice by Get.
			listIndex.Add(iDataIndex);
		}

		public virtual ResultDataChunk GetCharBasicPartsByPartsCategory(int FindKey)
		{
			if(dicCharBasicPartsByPartsCategoryRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicCharBasicPartsByPartsCategoryRegistry.TryGetValue(FindKey, out listIndex))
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

		public virtual void SetCharBasicPartsByPartsCategory(int FindKey, int iDataIndex)
		{
			if(dicCharBasicPartsByPartsCategoryRegistry == null)
				dicCharBasicPartsByPartsCategoryRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicCharBasicPartsByPartsCategoryRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicCharBasicPartsByPartsCategoryRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// Converts both strings to the given types and invokes the named public method with them
		/// as its only two arguments, which fits the (key, index) shape of the Set methods. A name
		/// that matches nothing does nothing, and any exception is logged through Debug.LogError
		/// rather than rethrown.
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
				Debug.LogError("InvokeException - Table_Character::Char_BasicParts / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one table row. The `new` modifier hides the DataSegment member declared in
		/// SheetData.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public int Index = default(int);
			[ProtoMember(2)]
			public int Value1 = default(int);
			[ProtoMember(3)]
			public long Value2 = default(long);
			[ProtoMember(4)]
			public int PartsCategory = default(int);
			[ProtoMember(5)]
			public long PartsID = default(long);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// Assigns a public field by its exact name after converting the value to that field's
			/// type. Unknown names and null values are skipped, and failures are only logged.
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
					Debug.LogError("SetValueException - Table_Character::Char_BasicParts::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
