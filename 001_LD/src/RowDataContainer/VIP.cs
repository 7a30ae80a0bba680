/*
 * Holds a VIP table as a protobuf-serializable sheet, with an index from each grade key to the
 * positions of its rows. SetVIPByGrade appends a row position under a key, and GetVIPByGrade turns
 * the positions stored under a key back into rows through GetDataUnit. Rows and registry entries
 * can also be filled by name through reflection: DataSegment.SetFieldValueByName sets a row field,
 * and SetFieldValuesByMethodName can call SetVIPByGrade with converted key and index strings.
 * Failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using ProtoBuf;

namespace RowDataContainer
{
    [ProtoContract]
    public class VIP : SheetData
    {
        /// <summary>
        /// Maps a key to the data-unit positions stored under it. It is serialized with the sheet,
        /// so lookups work after deserialization without rebuilding it. Positions are kept in
        /// insertion order and may repeat.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<Int32, List<Int32>> dicVIPByGradeRegistry = new Dictionary<Int32, List<Int32>>();

        /// <summary>
        /// Returns null when the registry is null or the key is absent, but returns an empty chunk
        /// when the key exists and none of its positions resolve. Callers must handle both cases.
        /// </summary>
        public virtual ResultDataChunk GetVIPByGrade(Int32 FindKey)
        {
            if(dicVIPByGradeRegistry == null)
            {
                return null;
            }
            List<Int32> PointedDataUnitIndexes = null;
            if(dicVIPByGradeRegistry.TryGetValue(FindKey, out PointedDataUnitIndexes) == false)
            {
                return null;
            }
            ResultDataChunk ReturningResultDataChunk = new ResultDataChunk();
            int[] iDataIndexesArray = PointedDataUnitIndexes.ToArray();
            for(int i = 0; i < iDataIndexesArray.Length; ++i)
            {
                int iDataIndex = iDataIndexesArray[i];
                // Positions that GetDataUnit cannot resolve are skipped silently. With positions
                // [0, 9] and only unit 0 present, the chunk holds one unit.
                DataUnit FindedDataUnit = GetDataUnit(iDataIndex);
                if(FindedDataUnit != null)
                {
                    ReturningResultDataChunk.AddDataUnit( FindedDataUnit );
                }
            }

            return ReturningResultDataChunk;
        }
        /// <summary>
        /// Creates the list for a new key on first use, then appends without checking for
        /// duplicates. For example, SetVIPByGrade(3, 0) followed by SetVIPByGrade(3, 5) leaves key
        /// 3 holding [0, 5], and repeating (3, 5) adds 5 again, so GetVIPByGrade(3) would return
        /// that unit twice.
        /// </summary>
        public virtual void SetVIPByGrade(Int32 FindKey, int iDataIndex)
        {
            // Recreates the registry if it is null, for example after deserializing data that had
            // no entries for it, so appending here never fails on a missing dictionary.
            if(dicVIPByGradeRegistry == null)
            {
                dicVIPByGradeRegistry = new Dictionary<Int32, List<Int32>>();
            }
            List<Int32> PointedDataUnitIndexes = null;
            if(dicVIPByGradeRegistry.TryGetValue(FindKey, out PointedDataUnitIndexes) == false)
            {
                PointedDataUnitIndexes = new List<Int32>();
                dicVIPByGradeRegistry.Add(FindKey, PointedDataUnitIndexes);
            }

            PointedDataUnitIndexes.Add( iDataIndex );
        }

        /// <summary>
        /// When strMethodName is "SetVIPByGrade", kTypeKey and kTypeValue must convert to Int32 and
        /// int so that Invoke matches its two parameters. Other types make Invoke throw, which is
        /// logged here.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo FoundMethodInfo = GetType().GetMethod(strMethodName);
                if(FoundMethodInfo != null)
                {
                    FoundMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
                }
            }
            catch(Exception e)
            {
                Debug.LogError("InvokeException - Table_VIP::VIP / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// <summary>
        /// ProtoMember numbers are wire tags and must stay stable for existing serialized data.
        /// </summary>
        [ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            [ProtoMember(1)]
            public Int32 Index;
            [ProtoMember(2)]
            public Int32 Grade;
            [ProtoMember(3)]
            public String Grade_Icon;
            [ProtoMember(4)]
            public Int32 View_Grade;
            [ProtoMember(5)]
            public Int32 Warning;
            [ProtoMember(6)]
            public Int32 Exp;
            [ProtoMember(7)]
            public Int32 Acc_Exp;
            [ProtoMember(8)]
            public String VIP_Grade_Name;
            [ProtoMember(9)]
            public String VIP_Advantage;
            [ProtoMember(10)]
            public Int32 Daily_Gold_Count;
            [ProtoMember(11)]
            public Int32 Daily_Energy_Count;
            [ProtoMember(12)]
            public Int32 Guild_Buff_Count;
            [ProtoMember(13)]
            public Int32 Guild_Point_Rate;
            [ProtoMember(14)]
            public Int32 Gold_Random_Box;
            [ProtoMember(15)]
            public Int32 Dia_Random_Box_Time;
            [ProtoMember(16)]
            public Int32 VIP_RandomBox_View;
            [ProtoMember(17)]
            public Int32 VIP_RandomBox_Buy;
            [ProtoMember(18)]
            public Int32 Normal_Shop_Renew;
            [ProtoMember(19)]
            public Int32 Heart_Shop_Renew;
            [ProtoMember(20)]
            public Int32 Guild_Shop_Renew;
            [ProtoMember(21)]
            public Int32 PvP_Shop_Renew;
            [ProtoMember(22)]
            public Int32 TeamPvP_Shop_Renew;
            [ProtoMember(23)]
            public Int32 Secret_Shop_View;
            [ProtoMember(24)]
            public Int32 Secret_Shop_Renew;
            [ProtoMember(25)]
            public Int32 Dark_Shop_View;
            [ProtoMember(26)]
            public Int32 Dark_Shop_Renew;
            [ProtoMember(27)]
            public Int32 Training_Slot_Buy;
            [ProtoMember(28)]
            public Int32 Training_Count;
            [ProtoMember(29)]
            public Int32 Training_Ticket_Count;
            [ProtoMember(30)]
            public Int32 TOH_Re_Enter;
            [ProtoMember(31)]
            public Int32 PvP_Re_Enter;
            [ProtoMember(32)]
            public Int32 TeamPvP_Re_Enter;
            [ProtoMember(33)]
            public Int32 Promptly_Result_Rate;
            [ProtoMember(34)]
            public Int32 Add_Flat_Things;
            /// <summary>
            /// This column is a long, unlike the Int32 columns around it, so the conversion in
            /// SetFieldValueByName uses Int64 for it.
            /// </summary>
            [ProtoMember(35)]
            public long Stimulant_Index;
            [ProtoMember(36)]
            public Int32 Stimulant_Count;
            [ProtoMember(37)]
            public Int32 Stimulant_Buy;
            [ProtoMember(38)]
            public Int32 Skip_Ticket_Buy;
            [ProtoMember(39)]
            public Int32 Skip_Ticket_Use;
            [ProtoMember(40)]
            public Int32 Immortal_Count;
            [ProtoMember(41)]
            public Int32 Immortal_ReEnter;
            [ProtoMember(42)]
            public Int32 Auto_Battle;
            [ProtoMember(43)]
            public Int32 Jewel_Inven_Expand;
            [ProtoMember(44)]
            public Int32 Ancient_ReEnter;
            [ProtoMember(45)]
            public Int32 Soul_Box_Free;
            [ProtoMember(46)]
            public Int32 Multiple_Gold_Buy;
            [ProtoMember(47)]
            public Int32 Spirit_Inven_Expand;
            [ProtoMember(48)]
            public Int32 Spirit_Sanctum;

            /// <summary>
            /// Lookup is by exact, case-sensitive public field name. An unknown name or a null
            /// value leaves the row unchanged, and nothing is logged.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo FoundFieldInfo = GetType().GetField(strName);
                    if(FoundFieldInfo != null && kValue != null)
                    {
                        FoundFieldInfo.SetValue(this, ConvToSystemTypeObject(FoundFieldInfo.FieldType, kValue));
                    }
                }
                catch( Exception e )
                {
                    Debug.LogError( "SetValueException - Table_VIP::VIP::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
                }
            }
        }
    }
}
