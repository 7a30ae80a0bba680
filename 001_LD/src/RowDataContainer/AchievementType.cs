/*
 * Holds the achievement-type sheet. Two serialized registries map an integer key to a list of row
 * indexes, one keyed by category and one by ID, so a row can be found by either key. The Set
 * methods append an index under a key, and the Get methods turn that key's index list back into a
 * chunk of rows through GetDataUnit. SetFieldValuesByMethodName calls any public method by name,
 * using a key and a value parsed from strings, so string input can reach the Set methods. The
 * nested DataSegment is one row, whose fields are filled by name in the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace RowDataContainer
{
    /// <summary>
    /// AchievementType Set Class Code
    /// </summary>
    [global::ProtoBuf.ProtoContractAttribute()]
    public class AchievementType : SheetData
    {
        /// <summary>
        /// Protobuf tag 1. Keys are category values, and each list holds row indexes in the order
        /// they were registered. Changing the tag would stop data serialized under tag 1 from
        /// loading into this field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.Dictionary<global::System.Int32, System.Collections.Generic.List<global::System.Int32>> dicAchievementTypeByCategoryRegistry = new Dictionary<int, System.Collections.Generic.List<global::System.Int32>>();

        /// <summary>
        /// Same shape as the category registry, but keyed by ID under tag 2; nothing here stops one
        /// ID from listing several indexes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2)]
        public System.Collections.Generic.Dictionary<global::System.Int32, System.Collections.Generic.List<global::System.Int32>> dicAchievementTypeByIDRegistry = new Dictionary<int, System.Collections.Generic.List<global::System.Int32>>();
        
        /// <summary>
        /// Returns null when the registry is missing or the key was never registered. Returns an
        /// empty chunk when the key exists but GetDataUnit gives null for every index, so callers
        /// must handle both. Example: after SetAchievementTypeByCategory(3, 0) and (3, 5), a call
        /// with 3 collects the units at 0 and 5 in that order, and a call with 4 returns null.
        /// </summary>
        public virtual ResultDataChunk GetAchievementTypeByCategory(int FindKey)
        {
            if (dicAchievementTypeByCategoryRegistry == null)
            {
                return null;
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicAchievementTypeByCategoryRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                return null;
            }

            ResultDataChunk kChunk = new ResultDataChunk();
            // Loops over a copy of the list, so an append under the same key while the loop runs
            // cannot disturb the enumeration.
            global::System.Int32[] pIndexArry = dicIndexList.ToArray();
            foreach (global::System.Int32 iIndex in pIndexArry)
            {
                DataUnit kDataUnit = GetDataUnit(iIndex);
                if (kDataUnit != null)
                {
                    kChunk.AddDataUnit(kDataUnit);
                }
            }

            return kChunk;
        }

        /// <summary>
        /// Creates the registry if it is null, then appends the index under the key, creating the
        /// list on first use. Duplicates are not filtered, so registering the same index twice
        /// makes the lookup return that row twice.
        /// </summary>
        public virtual void SetAchievementTypeByCategory(global::System.Int32 FindKey, global::System.Int32 iDataIndex)
        {
            if(dicAchievementTypeByCategoryRegistry == null)
            {
                dicAchievementTypeByCategoryRegistry = new Dictionary<int, List<global::System.Int32>>();
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicAchievementTypeByCategoryRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                dicIndexList = new List<global::System.Int32>();
                dicAchievementTypeByCategoryRegistry.Add(FindKey, dicIndexList);
            }

            dicIndexList.Add(iDataIndex);
        }

        /// <summary>
        /// Same steps as the category lookup, but against the ID registry: null for an unknown key,
        /// otherwise a chunk of the units that exist.
        /// </summary>
        public virtual ResultDataChunk GetAchievementTypeByID(int FindKey)
        {
            if (dicAchievementTypeByIDRegistry == null)
            {
                return null;
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicAchievementTypeByIDRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                return null;
            }

            ResultDataChunk kChunk = new ResultDataChunk();
            global::System.Int32[] pIndexArry = dicIndexList.ToArray();
            foreach (global::System.Int32 iIndex in pIndexArry)
            {
                DataUnit kDataUnit = GetDataUnit(iIndex);
                if (kDataUnit != null)
                {
                    kChunk.AddDataUnit(kDataUnit);
                }
            }

            return kChunk;
        }

        public virtual void SetAchievementTypeByID(global::System.Int32 FindKey, global::System.Int32 iDataIndex)
        {
            if(dicAchievementTypeByIDRegistry == null)
            {
                dicAchievementTypeByIDRegistry = new Dictionary<int, List<global::System.Int32>>();
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicAchievementTypeByIDRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                dicIndexList = new List<global::System.Int32>();
                dicAchievementTypeByIDRegistry.Add(FindKey, dicIndexList);
            }

            dicIndexList.Add(iDataIndex);
        }

        /// <summary>
        /// Finds a public method by name on the runtime type and converts both strings with
        /// ConvToSystemTypeObject, using the given types. It then invokes the method with those two
        /// arguments. An unknown name does nothing. A wrong argument count, an overloaded name or a
        /// failed conversion throws inside the try, where it is only logged.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo kMethod = GetType().GetMethod(strMethodName);

                if (kMethod != null)
                {
                    kMethod.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (Exception kException)
            {
                Debug.LogError("InvokeException - Table_SubSystems::AchievementType / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
            }
        }

		/// <summary>
		/// One row of the sheet. The ProtoMember numbers are its wire tags and must stay fixed so
		/// existing serialized data keeps mapping to the right fields.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute()]
		public class DataSegment : DataUnit
		{
			public DataSegment ()
			{
			}
        
            [global::ProtoBuf.ProtoMember(1)]
            public global::System.Int32 ID = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(2)]
            public global::System.Int32 AchivGroup = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(3)]
            public global::System.Int32 Category = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(4)]
            public global::System.Int32 Sorting = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(5)]
            public global::System.Int32 Kind = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(6)]
            public global::System.Int32 Type = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(7)]
            public global::System.String Type_Condition1 = default(global::System.String);
            [global::ProtoBuf.ProtoMember(8)]
            public global::System.Int64 Type_Condition2 = default(global::System.Int64);
            [global::ProtoBuf.ProtoMember(9)]
            public global::System.Int64 Type_Condition3 = default(global::System.Int64);
            [global::ProtoBuf.ProtoMember(10)]
            public global::System.Int32 DirectionType = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(11)]
            public global::System.String DirectionValue = default(global::System.String);
            [global::ProtoBuf.ProtoMember(12)]
            public global::System.String DirectionValue2 = default(global::System.String);
            [global::ProtoBuf.ProtoMember(13)]
            public global::System.String Description = default(global::System.String);
            /// <summary>
            /// Starts as an empty array rather than null, so a row whose AdvValue is never set by
            /// name still has a zero-length value.
            /// </summary>
            [global::ProtoBuf.ProtoMember(14)]
            public global::System.Int32[] AdvValue = new global::System.Int32[]{};

            /// <summary>
            /// Looks up a public field by its exact name and sets it to the value converted to that
            /// field's type. An unknown name or a null value leaves the field unchanged. A failed
            /// conversion or assignment is logged, not thrown.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo kField = GetType().GetField(strName);

                    if (kField != null && kValue != null)
                    {
                        kField.SetValue(this, SheetData.ConvToSystemTypeObject(kField.FieldType, kValue));
                    }
                }
                catch (Exception kException)
                {
                    Debug.LogError("SetValueException - Table_SubSystems::AchievementType::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
                }
            }
        }
	}
}
