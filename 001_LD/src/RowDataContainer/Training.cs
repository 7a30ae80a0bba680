/*
 * Declares the training table, which fetches its sheets by enum member name, and the training
 * sheet, which indexes rows by level. SetTrainingByLevel appends a row index under a level key.
 * GetTrainingByLevel returns a chunk of the rows found for a level through GetDataUnit.
 * SetFieldValuesByMethodName calls public methods by name with values converted from strings.
 * DataSegment is one level row.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace RowDataContainer
{
    [global::ProtoBuf.ProtoContractAttribute()]
	public class Table_Training : TableData 
	{
		public Table_Training ()
		{
        }

        /// <summary>
        /// Passes the member name from Enum.GetName to GetSheetData; for example,
        /// SheetType.FriendEffect looks up "FriendEffect". Member names must match the sheet names
        /// exactly.
        /// </summary>
        public virtual SheetData GetSheetDataByType(RowDataContainer.Table_Training.SheetType enSheetType)
        {
            return GetSheetData(Enum.GetName(typeof(RowDataContainer.Table_Training.SheetType), enSheetType));
        }
    
        /// <summary>
        /// Training is 0 and FriendEffect is 1. Renaming either one changes which sheet name is
        /// looked up.
        /// </summary>
        [global::ProtoBuf.ProtoContractAttribute()]
        public enum SheetType
        {
            Training,
            FriendEffect,
        }
    }

    [global::ProtoBuf.ProtoContractAttribute()]
    public class Training : SheetData
    {
        /// <summary>
        /// Tag 1. Maps each level to the indexes of its rows; nothing here forces one row per
        /// level.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.Dictionary<global::System.Int32, System.Collections.Generic.List<global::System.Int32>> dicTrainingByLevelRegistry = new Dictionary<int, System.Collections.Generic.List<global::System.Int32>>();

        public Training() 
		{
		}

        /// <summary>
        /// Returns null when the registry is null or the level was never registered. Otherwise it
        /// returns a chunk of the existing rows, which is empty if GetDataUnit finds none. Example:
        /// level 5 registered with index 4 returns a chunk with that single row, while level 6,
        /// never registered, returns null.
        /// </summary>
        public virtual ResultDataChunk GetTrainingByLevel(int FindKey)
        {
            if (dicTrainingByLevelRegistry == null)
            {
                return null;
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicTrainingByLevelRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                return null;
            }

            ResultDataChunk kChunk = new ResultDataChunk();
            // Iterates a copy, so appends to this list during the loop cannot break the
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
        /// Recreates a null registry, creates the list on first use of a level, and appends with no
        /// duplicate check.
        /// </summary>
        public virtual void SetTrainingByLevel(global::System.Int32 FindKey, global::System.Int32 iDataIndex)
        {
            if(dicTrainingByLevelRegistry == null)
            {
                dicTrainingByLevelRegistry = new Dictionary<int, List<global::System.Int32>>();
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicTrainingByLevelRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                dicIndexList = new List<global::System.Int32>();
                dicTrainingByLevelRegistry.Add(FindKey, dicIndexList);
            }

            dicIndexList.Add(iDataIndex);
        }

        /// <summary>
        /// Invokes a public method by name with the converted key and value. A missing method is
        /// ignored, and exceptions are logged, not rethrown.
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
                Debug.LogError("InvokeException - Table_Training::Training / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
            }
        }

		/// <summary>
		/// One level row; tags 1 to 10 fix the serialized layout.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute()]
		public class DataSegment : DataUnit
		{
			public DataSegment ()
			{
			}
        
            [global::ProtoBuf.ProtoMember(1)]
            public global::System.Int32 Level = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(2)]
            public global::System.Int32 Training_EXP = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(3)]
            public global::System.Int32 Training_EXP_Period = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(4)]
            public global::System.Int32 Training_Ticket_EXP = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(5)]
            public global::System.Int32 Currency_Type = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(6)]
            public global::System.Int32 Upgrade_Price = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(7)]
            public global::System.Int32 Need_A_Level = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(8)]
            public global::System.Int32 OutLine_R = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(9)]
            public global::System.Int32 OutLine_G = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(10)]
            public global::System.Int32 OutLine_B = default(global::System.Int32);

            /// <summary>
            /// Assigns a public field found by exact name after converting the value to the field's
            /// type. A null value or an unknown name changes nothing, and a failed conversion is
            /// only logged.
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
                    Debug.LogError("SetValueException - Table_Training::Training::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
                }
            }
        }
	}
}
