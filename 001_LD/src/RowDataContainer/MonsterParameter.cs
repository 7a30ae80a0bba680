/*
 * Stores the rows of a monster parameter table and one index from an int MonsterType key to the
 * row indexes registered under it. SetMonsterParameterByMonsterType fills the index, called
 * directly or by name through SetFieldValuesByMethodName after string conversion.
 * GetMonsterParameterByMonsterType turns a type back into its rows via the inherited GetDataUnit.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class MonsterParameter : SheetData
	{
		/// <summary>
		/// Keyed by the int MonsterType, not by the long Index field, so many rows can share one
		/// key. This field is serialized as protobuf tag 1.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicMonsterParameterByMonsterTypeRegistry = new Dictionary<int, List<int>>();


		public MonsterParameter() : base()
		{
		}


		/// <summary>
		/// Returns null for a null registry or an unregistered type. Otherwise it returns a new
		/// chunk of the units that resolve, in registration order. Example: a type registered as
		/// [10, 11, 12] where unit 11 does not resolve yields units 10 and 12.
		/// </summary>
		public virtual ResultDataChunk GetMonsterParameterByMonsterType(int FindKey)
		{
			if(dicMonsterParameterByMonsterTypeRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicMonsterParameterByMonsterTypeRegistry.TryGetValue(FindKey, out listIndex))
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
		/// Creates the registry and the key's list as needed, then appends. Repeated indexes are
		/// kept, so they repeat in Get results.
		/// </summary>
		public virtual void SetMonsterParameterByMonsterType(int FindKey, int iDataIndex)
		{
			if(dicMonsterParameterByMonsterTypeRegistry == null)
				dicMonsterParameterByMonsterTypeRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicMonsterParameterByMonsterTypeRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicMonsterParameterByMonsterTypeRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// The target method receives exactly two converted arguments, key first and value second.
		/// An unknown name is a no-op, and exceptions are logged, not rethrown.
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
				Debug.LogError("InvokeException - Table_Character::MonsterParameter / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one parameter row whose 13 fields use protobuf tags 1 to 13. The stat fields
		/// are long and the two rate fields are float. The `new` modifier hides SheetData's
		/// DataSegment member.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public long Index = default(long);
			[ProtoMember(2)]
			public int MonsterType = default(int);
			[ProtoMember(3)]
			public int MonsterGrade = default(int);
			[ProtoMember(4)]
			public int MonsterLevel = default(int);
			[ProtoMember(5)]
			public long ATK = default(long);
			[ProtoMember(6)]
			public long DEF = default(long);
			[ProtoMember(7)]
			public long HP = default(long);
			[ProtoMember(8)]
			public long MP = default(long);
			[ProtoMember(9)]
			public long SPC = default(long);
			[ProtoMember(10)]
			public long SPR = default(long);
			[ProtoMember(11)]
			public float CRI_RAT = default(float);
			[ProtoMember(12)]
			public float CRIDM_RAT = default(float);
			[ProtoMember(13)]
			public long MinDamage = default(long);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// Converts the value to the field's declared type, long or float here, before
			/// assigning. A value that cannot convert is logged and leaves the field unchanged.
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
					Debug.LogError("SetValueException - Table_Character::MonsterParameter::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
