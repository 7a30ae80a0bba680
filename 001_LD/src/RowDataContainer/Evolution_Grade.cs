/*
 * Stores the rows of an evolution grade table and one index from an Evolution_Grade key to the row
 * indexes registered under it. Loaders append to the index through
 * SetEvolution_GradeByEvolution_Grade, directly or by name through SetFieldValuesByMethodName.
 * GetEvolution_GradeByEvolution_Grade turns a key into rows via the inherited GetDataUnit.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class Evolution_Grade : SheetData
	{
		/// <summary>
		/// The key type matches DataSegment.Evolution_Grade. This field is serialized as protobuf
		/// tag 1.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicEvolution_GradeByEvolution_GradeRegistry = new Dictionary<int, List<int>>();


		public Evolution_Grade() : base()
		{
		}


		/// <summary>
		/// Returns null when the registry is null or lacks the key. Otherwise it returns a new
		/// chunk of the resolvable units in registration order. Example: after Set(1, 0) and Set(1,
		/// 4), key 1 yields units 0 and 4.
		/// </summary>
		public virtual ResultDataChunk GetEvolution_GradeByEvolution_Grade(int FindKey)
		{
			if(dicEvolution_GradeByEvolution_GradeRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicEvolution_GradeByEvolution_GradeRegistry.TryGetValue(FindKey, out listIndex))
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
		/// Recreates a null registry, creates the key's list on first use, and appends without
		/// checking for duplicates.
		/// </summary>
		public virtual void SetEvolution_GradeByEvolution_Grade(int FindKey, int iDataIndex)
		{
			if(dicEvolution_GradeByEvolution_GradeRegistry == null)
				dicEvolution_GradeByEvolution_GradeRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicEvolution_GradeByEvolution_GradeRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicEvolution_GradeByEvolution_GradeRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// Invokes the named public method with the converted key and value as its two arguments. A
		/// name with no match is ignored, and any exception is logged rather than propagated.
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
				Debug.LogError("InvokeException - Table_Character::Evolution_Grade / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one grade row with three fields under protobuf tags 1 to 3. The `new`
		/// modifier hides SheetData's DataSegment member.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public int Evolution_Grade = default(int);
			[ProtoMember(2)]
			public int SoulStone_Exchange = default(int);
			[ProtoMember(3)]
			public int NeedGold = default(int);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// Assigns by exact field name after converting to the field's type. Null values and
			/// unknown names change nothing.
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
					Debug.LogError("SetValueException - Table_Character::Evolution_Grade::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
