/*
 * Declares the sub-systems table, which fetches one of its sheets from an enum value by passing
 * that member's name to GetSheetData. Also declares the achievement sheet, which indexes rows by
 * master ID. SetAchievementByMstID appends a row index under a key. GetAchievementByMstID returns
 * a chunk of the rows found through GetDataUnit. SetFieldValuesByMethodName reaches public methods
 * by name from string input.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace RowDataContainer
{
    [global::ProtoBuf.ProtoContractAttribute()]
	public class Table_SubSystems : TableData 
	{
		public Table_SubSystems ()
		{
        }

        /// <summary>
        /// Enum.GetName turns the value into its member name; for example, SheetType.Achievement
        /// becomes "Achievement". Each member name therefore has to match a sheet name exactly. A
        /// value outside the enum gives a null name.
        /// </summary>
        public virtual SheetData GetSheetDataByType(RowDataContainer.Table_SubSystems.SheetType enSheetType)
        {
            return GetSheetData(Enum.GetName(typeof(RowDataContainer.Table_SubSystems.SheetType), enSheetType));
        }
    
        /// <summary>
        /// Members take values 0 to 8 in declaration order. Renaming one changes the sheet name
        /// that is looked up, and inserting one shifts the numbers of every member after it.
        /// </summary>
        [global::ProtoBuf.ProtoContractAttribute()]
        public enum SheetType
        {
            Account_Level,
            Account_Image,
            Account_BGColor,
            Quest,
            Questtex,
            DailyQuest,
            DailyQuestReward,
            AchievementType,
            Achievement,
        }
    }

    [global::ProtoBuf.ProtoContractAttribute()]
    public class Achievement : SheetData
    {
        /// <summary>
        /// Tag 1. Maps each master ID to the indexes of its rows, and several rows may share one
        /// ID.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public System.Collections.Generic.Dictionary<global::System.Int32, System.Collections.Generic.List<global::System.Int32>> dicAchievementByMstIDRegistry = new Dictionary<int, System.Collections.Generic.List<global::System.Int32>>();

        public Achievement() 
		{
		}

        /// <summary>
        /// Returns null for a missing registry or an unknown ID. Otherwise it returns a chunk of
        /// the rows that GetDataUnit yields, which can be empty. Example: MstID 10 registered with
        /// indexes 0, 1 and 2 returns up to three rows, in that order.
        /// </summary>
        public virtual ResultDataChunk GetAchievementByMstID(int FindKey)
        {
            if (dicAchievementByMstIDRegistry == null)
            {
                return null;
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicAchievementByMstIDRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                return null;
            }

            ResultDataChunk kChunk = new ResultDataChunk();
            // Loops over a copy of the list, so an append during the loop does not break the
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
        /// Recreates the registry if it is null, then appends without a duplicate check, so a
        /// repeated index appears twice in lookups.
        /// </summary>
        public virtual void SetAchievementByMstID(global::System.Int32 FindKey, global::System.Int32 iDataIndex)
        {
            if(dicAchievementByMstIDRegistry == null)
            {
                dicAchievementByMstIDRegistry = new Dictionary<int, List<global::System.Int32>>();
            }

            List<global::System.Int32> dicIndexList = null;
            if (!dicAchievementByMstIDRegistry.TryGetValue(FindKey, out dicIndexList))
            {
                dicIndexList = new List<global::System.Int32>();
                dicAchievementByMstIDRegistry.Add(FindKey, dicIndexList);
            }

            dicIndexList.Add(iDataIndex);
        }

        /// <summary>
        /// Calls a public method named by the caller with the key and value converted from strings.
        /// An unknown name is skipped, and any thrown exception is logged rather than passed on.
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
                Debug.LogError("InvokeException - Table_SubSystems::Achievement / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
            }
        }

		/// <summary>
		/// One achievement row; tags 1 to 8 must stay stable for existing serialized data to load.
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
            public global::System.Int32 MstID = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(3)]
            public global::System.String Description = default(global::System.String);
            [global::ProtoBuf.ProtoMember(4)]
            public global::System.Int32 Level = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(5)]
            public global::System.Int64 Value = default(global::System.Int64);
            [global::ProtoBuf.ProtoMember(6)]
            public global::System.Int32 RewardID = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(7)]
            public global::System.Int32 IsPopup = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(8)]
            public global::System.String PopupString = default(global::System.String);

            /// <summary>
            /// Sets a public field by its exact name after converting the value to the field's
            /// type. Null values and unknown names leave the field as it was.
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
                    Debug.LogError("SetValueException - Table_SubSystems::Achievement::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
                }
            }
        }
	}
}
