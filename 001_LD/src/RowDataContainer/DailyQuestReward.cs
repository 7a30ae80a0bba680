/*
 * Holds the daily quest reward sheet, with one serialized registry that maps a reward key to the
 * indexes of its rows. SetDailyQuestRewardByDailyReward appends indexes under a key, and
 * GetDailyQuestRewardByDailyReward turns them back into a chunk of rows through GetDataUnit.
 * SetFieldValuesByMethodName lets string input call either method by name. DataSegment is one row,
 * filled field by field.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace RowDataContainer
{
    /// <summary>
    /// DailyQuestReward Set Class Code
    /// </summary>
    [global::ProtoBuf.ProtoContractAttribute()]
    public class DailyQuestReward : SheetData
    {
        /// <summary>
        /// Tag 1. Each list keeps row indexes in registration order, and several rows may share one
        /// key.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.Dictionary<global::System.Int32, System.Collections.Generic.List<global::System.Int32>> dicDailyQuestRewardByDailyRewardRegistry = new Dictionary<int, System.Collections.Generic.List<global::System.Int32>>();
        
        /// <summary>
        /// Null means there is no registry or the key was never registered. An empty chunk means
        /// the key exists, but GetDataUnit found no unit for any of its indexes. Example: indexes
        /// [2, 7] with no unit at 7 yield a chunk holding only the row at 2.
        /// </summary>
        public virtual ResultDataChunk GetDailyQuestRewardByDailyReward(int FindKey)
        {
            if (dicDailyQuestRewardByDailyRewardRegistry == null)
            {
                return null;
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicDailyQuestRewardByDailyRewardRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                return null;
            }

            ResultDataChunk kChunk = new ResultDataChunk();
            // Loops over a copy, so appends to this list during the loop do not break the
            // enumeration.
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
        /// Recreates a null registry, then appends the index; the same index added twice is
        /// returned twice by the getter.
        /// </summary>
        public virtual void SetDailyQuestRewardByDailyReward(int FindKey, int iDataIndex)
        {
            if(dicDailyQuestRewardByDailyRewardRegistry == null)
            {
                dicDailyQuestRewardByDailyRewardRegistry = new Dictionary<int, List<global::System.Int32>>();
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicDailyQuestRewardByDailyRewardRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                dicIndexList = new List<global::System.Int32>();
                dicDailyQuestRewardByDailyRewardRegistry.Add(FindKey, dicIndexList);
            }

            dicIndexList.Add(iDataIndex);
        }

        /// <summary>
        /// Invokes the public method named by the caller with the key and value converted from
        /// strings. A missing method is ignored, and any exception is logged and swallowed.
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
                Debug.LogError("InvokeException - Table_SubSystems::DailyQuestReward / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
            }
        }

		[global::ProtoBuf.ProtoContractAttribute()]
		public class DataSegment : DataUnit
		{
			public DataSegment ()
			{
			}
        
            /// <summary>
            /// Tags 1 to 6 fix this row's serialized layout. SetFieldValueByName matches these
            /// public field names exactly, including case.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1)]
            public global::System.Int32 index = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(2)]
            public global::System.Int32 DailyReward = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(3)]
            public global::System.Int32 Type = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(4)]
            public global::System.Int32 Value = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(5)]
            public global::System.Int32 RewardID = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(6)]
            public global::System.String Description = default(global::System.String);

            /// <summary>
            /// A null value or an unknown field name changes nothing; a failed conversion is only
            /// logged.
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
                    Debug.LogError("SetValueException - Table_SubSystems::DailyQuestReward::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
                }
            }
        }
	}
}
