/*
 * Stores the rows of the main character table, with one index from an Evolution_Group_Index key to
 * the row indexes registered under it. SetChar_ListByEvolution_Group_Index builds the index,
 * called either directly or by name through SetFieldValuesByMethodName after string conversion.
 * GetChar_ListByEvolution_Group_Index resolves a key into rows through the inherited GetDataUnit.
 * Each row is a DataSegment whose public fields can be set by name during loading.
 */
using System;
using System.Reflection;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	[ProtoContract]
	public class Char_List : SheetData
	{
		/// <summary>
		/// The key type matches DataSegment.Evolution_Group_Index. Each list keeps indexes in
		/// registration order, so several rows can share one key.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicChar_ListByEvolution_Group_IndexRegistry = new Dictionary<int, List<int>>();


		public Char_List() : base()
		{
		}


		/// <summary>
		/// Returns null if the registry is null or the key is missing. Otherwise it returns a new
		/// chunk with the resolvable units in list order. Example: a key registered as [0, 3, 3]
		/// gives unit 0 and then unit 3 twice, assuming both resolve.
		/// </summary>
		public virtual ResultDataChunk GetChar_ListByEvolution_Group_Index(int FindKey)
		{
			if(dicChar_ListByEvolution_Group_IndexRegistry == null)
				return null;

			List<int> listIndex = null;
			if(!dicChar_ListByEvolution_Group_IndexRegistry.TryGetValue(FindKey, out listIndex))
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
		/// Creates the registry and the key's list on demand, then appends the index without
		/// checking for duplicates.
		/// </summary>
		public virtual void SetChar_ListByEvolution_Group_Index(int FindKey, int iDataIndex)
		{
			if(dicChar_ListByEvolution_Group_IndexRegistry == null)
				dicChar_ListByEvolution_Group_IndexRegistry = new Dictionary<int, List<int>>();

			List<int> listIndex = null;
			if(!dicChar_ListByEvolution_Group_IndexRegistry.TryGetValue(FindKey, out listIndex))
			{
				listIndex = new List<int>();
				dicChar_ListByEvolution_Group_IndexRegistry.Add(FindKey, listIndex);
			}
			listIndex.Add(iDataIndex);
		}


		/// <summary>
		/// Passes exactly two converted arguments, so the target method needs a (key, value)
		/// signature like the Set method above. A name that is not found is a silent no-op, and
		/// exceptions are logged and swallowed.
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
				Debug.LogError("InvokeException - Table_Character::Char_List / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue
					+ " / ExceptionDesc: " + e.Message);
			}
		}


		/// <summary>
		/// Represents one row with 33 fields serialized under protobuf tags 1 to 33. Changing a tag
		/// breaks reading of data that was written earlier. The `new` modifier hides SheetData's
		/// DataSegment member.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public int Evolution_Group_Index = default(int);
			[ProtoMember(2)]
			public int Start_Grade = default(int);
			[ProtoMember(3)]
			public int CharacterCategory = default(int);
			[ProtoMember(4)]
			public string ClassName = default(string);
			[ProtoMember(5)]
			public string Character_Story = default(string);
			[ProtoMember(6)]
			public string Type_Explain = default(string);
			[ProtoMember(7)]
			public int TypeID = default(int);
			[ProtoMember(8)]
			public int Attribute = default(int);
			[ProtoMember(9)]
			public int Position = default(int);
			[ProtoMember(10)]
			public int Target_Priority = default(int);
			[ProtoMember(11)]
			public int Hero = default(int);
			[ProtoMember(12)]
			public float NormalAttackCooltime = default(float);
			[ProtoMember(13)]
			public int ATK_C = default(int);
			[ProtoMember(14)]
			public int DEF_C = default(int);
			[ProtoMember(15)]
			public int HP_C = default(int);
			[ProtoMember(16)]
			public int MP_C = default(int);
			[ProtoMember(17)]
			public int SPC_C = default(int);
			[ProtoMember(18)]
			public int SPR_C = default(int);
			[ProtoMember(19)]
			public int MonsterType = default(int);
			[ProtoMember(20)]
			public int EXPGroup = default(int);
			[ProtoMember(21)]
			public float MOV_SPEED_BASE = default(float);
			[ProtoMember(22)]
			public float INC_RNG = default(float);
			[ProtoMember(23)]
			public float mainscale = default(float);
			[ProtoMember(24)]
			public float uiscale = default(float);
			[ProtoMember(25)]
			public float ingamescale = default(float);
			[ProtoMember(26)]
			public string ObtainString = default(string);
			[ProtoMember(27)]
			public int IsView = default(int);
			/// <summary>
			/// Starts as an empty array instead of null, so a newly constructed row has a non-null
			/// array to read.
			/// </summary>
			[ProtoMember(28)]
			public int[] RecommendJewelGroup = new int[0];
			[ProtoMember(29)]
			public int Evolution_Stat_Bonus_Type = default(int);
			[ProtoMember(30)]
			public string Rcm_Jewel_Text = default(string);
			[ProtoMember(31)]
			public int Transable = default(int);
			[ProtoMember(32)]
			public int NeedTransCount = default(int);
			[ProtoMember(33)]
			public int TransValue = default(int);


			public DataSegment() : base()
			{
			}


			/// <summary>
			/// For RecommendJewelGroup the value must convert to int[]. If conversion throws, the
			/// field keeps its previous value and only a log entry is written.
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
					Debug.LogError("SetValueException - Table_Character::Char_List::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString()
						+ " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}
