/*
 * Stores two tutorial sheets. Guide rows hold GuideType, a GuideValue array and skip fields, and
 * GuideStep rows hold NPC image, name, story text and a page key, with a GuideIndex field. Each
 * sheet keeps a dictionary from a key to row indices. SetFieldValuesByMethodName fills it by
 * calling the sheet's setter through reflection, and the sheet's getter reads it back through
 * GetDataUnit. Table_Guide turns its SheetType enum into the sheet name used to find either sheet.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace RowDataContainer
{
    /// <summary>
    /// 튜토리얼
    /// </summary>
    [ProtoContract]
    public class Guide : SheetData
    {
        #region Field
        /// <summary>
        /// Maps a guide index to row indices. Because it stores a list, several rows can share one
        /// key.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicGuideByIndexRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Returns null for a missing registry or key; otherwise it returns a chunk of the rows
        /// GetDataUnit resolves. Example: {10: [0]} makes GetGuideByIndex(10) hold row 0, while
        /// GetGuideByIndex(11) returns null.
        /// </summary>
        public virtual ResultDataChunk GetGuideByIndex(int FindKey)
        {
            if (dicGuideByIndexRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicGuideByIndexRegistry.TryGetValue(FindKey, out DataIndexs) == false)
                return null;

            ResultDataChunk result = new ResultDataChunk();
            foreach(int DataIndex in DataIndexs.ToArray())
            {
                DataUnit dataUnit = GetDataUnit(DataIndex);
                if (dataUnit != null)
                    result.AddDataUnit(dataUnit);
            }

            return result;
        }

        /// <summary>
        /// Appends without a duplicate check. The registry is rebuilt when null, so the method
        /// still works on an instance whose field was set to null.
        /// </summary>
        public virtual void SetGuideByIndex(int FindKey, int iDataIndex)
        {
            if (dicGuideByIndexRegistry == null)
                dicGuideByIndexRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicGuideByIndexRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicGuideByIndexRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        /// <summary>
        /// A call such as ("SetGuideByIndex", typeof(int), "10", typeof(int), "0") registers row 0
        /// under 10 when both strings convert to int. Failures are logged with the
        /// Table_Guide::Guide tag and do not reach the caller.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
                if (kMethodInfo != null)
                    kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                Debug.LogError("InvokeException - Table_Guide::Guide / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index;
            [ProtoMember(2)]
            public int GuideType;
            /// <summary>
            /// Starts as an empty array, so code reading a row whose GuideValue was never assigned
            /// sees Length 0 rather than null.
            /// </summary>
            [ProtoMember(3)]
            public long[] GuideValue = {};
            [ProtoMember(4)]
            public int FullSkip;
            [ProtoMember(5)]
            public int FullSkip_Reward;

        #region Function

            /// <summary>
            /// For GuideValue, the converted value has to be a long[]. Whatever
            /// ConvToSystemTypeObject returns for that field type is assigned as is, and a type
            /// mismatch from SetValue is caught and logged.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kFieldInfo = GetType().GetField(strName);
                    if (kFieldInfo != null && kValue != null)
                        kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    Debug.LogError("SetValueException - Table_Guide::Guide::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }

    /// <summary>
    /// 튜토리얼 스토리
    /// </summary>
    [ProtoContract]
    public class GuideStep : SheetData
    {
        #region Field
        /// <summary>
        /// Groups step rows by guide index, so one guide's steps come back together in the order
        /// their indices were registered.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicGuideStepByGuideIndexRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Example: SetGuideStepByGuideIndex(10, 3) then (10, 4) makes GetGuideStepByGuideIndex(10)
        /// fetch rows 3 then 4. The order comes only from registration, not from the rows' Index
        /// values.
        /// </summary>
        public virtual ResultDataChunk GetGuideStepByGuideIndex(int FindKey)
        {
            if (dicGuideStepByGuideIndexRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicGuideStepByGuideIndexRegistry.TryGetValue(FindKey, out DataIndexs) == false)
                return null;

            ResultDataChunk result = new ResultDataChunk();
            foreach(int DataIndex in DataIndexs.ToArray())
            {
                DataUnit dataUnit = GetDataUnit(DataIndex);
                if (dataUnit != null)
                    result.AddDataUnit(dataUnit);
            }

            return result;
        }

        /// <summary>
        /// Nothing here checks that FindKey equals the row's GuideIndex field; the two agree only
        /// if the caller passes that field's value.
        /// </summary>
        public virtual void SetGuideStepByGuideIndex(int FindKey, int iDataIndex)
        {
            if (dicGuideStepByGuideIndexRegistry == null)
                dicGuideStepByGuideIndexRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicGuideStepByGuideIndexRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicGuideStepByGuideIndexRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
                if (kMethodInfo != null)
                    kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                Debug.LogError("InvokeException - Table_Guide::GuideStep / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index;
            [ProtoMember(2)]
            public int GuideIndex;
            [ProtoMember(3)]
            public string NPCImage;
            [ProtoMember(4)]
            public string Name;
            [ProtoMember(5)]
            public string Story;
            [ProtoMember(6)]
            public string PageKey;
            /// <summary>
            /// Clear is a byte, so its column value must convert to a byte in the 0 to 255 range,
            /// or SetValue fails and the failure is logged.
            /// </summary>
            [ProtoMember(7)]
            public byte Clear;

        #region Function

            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kFieldInfo = GetType().GetField(strName);
                    if (kFieldInfo != null && kValue != null)
                        kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    Debug.LogError("SetValueException - Table_Guide::GuideStep::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }

    /// <summary>
    /// 테이블 데이터를 저장합니다.
    /// </summary>
    [ProtoContract]
    public class Table_Guide : TableData
    {
        /// <summary>
        /// The member names Guide and GuideStep are the sheet names handed to GetSheetData.
        /// </summary>
        [ProtoContract]
        public enum SheetType
        {
            Guide 
            , GuideStep 
        }

        #region Function
        /// <summary>
        /// Example: SheetType.GuideStep becomes "GuideStep" through Enum.GetName. An undefined
        /// value gives a null name.
        /// </summary>
        public virtual SheetData GetSheetDataByType(SheetType enSheetType)
        {
            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
        }


        #endregion
    }
}
