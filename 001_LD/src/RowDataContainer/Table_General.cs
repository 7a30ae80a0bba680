/*
 * Stores the rows of several sheets, each as a SheetData subclass that pairs a nested DataSegment
 * row type with a dictionary from one key value to the list of row indices registered under it.
 * Filling goes by name. SetFieldValuesByMethodName finds a setter such as SetTipByType through
 * reflection and passes it converted key and value strings. DataSegment.SetFieldValueByName writes
 * one named public field of a row. The matching getter turns the stored indices back into rows
 * through GetDataUnit. Table_General maps its SheetType enum to the sheet name used by
 * GetSheetData.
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
    /// 테이블 키워드를 저장합니다.
    /// </summary>
    [ProtoContract]
    public class Prohibit : SheetData
    {
        #region Field
        /// <summary>
        /// Maps an Apply key to the indices of every row registered under it, in registration
        /// order. Many rows may share one key, and the same index may appear more than once. The
        /// ProtoMember number is the wire tag, so changing it leaves this field empty when reading
        /// data written with the old tag.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicProhibitByApplyRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Returns null in two cases: the registry itself is null, or FindKey was never registered,
        /// so callers must null-check. A known key yields a chunk of the rows GetDataUnit resolves.
        /// Example: with {2: [0, 4]} and GetDataUnit(4) returning null, GetProhibitByApply(2) holds
        /// only row 0, while GetProhibitByApply(7) returns null.
        /// </summary>
        public virtual ResultDataChunk GetProhibitByApply(int FindKey)
        {
            if (dicProhibitByApplyRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicProhibitByApplyRegistry.TryGetValue(FindKey, out DataIndexs) == false)
                return null;

            ResultDataChunk result = new ResultDataChunk();
            // Iterates a copy of the list, so the stored list can grow during the loop without
            // invalidating the enumerator.
            foreach(int DataIndex in DataIndexs.ToArray())
            {
                DataUnit dataUnit = GetDataUnit(DataIndex);
                // An index that resolves to no row is skipped rather than added as null, so a
                // registered key can still produce a chunk with nothing in it.
                if (dataUnit != null)
                    result.AddDataUnit(dataUnit);
            }

            return result;
        }

        /// <summary>
        /// Recreates the registry if it is null, then appends iDataIndex under FindKey, creating
        /// that key's list on first use. Nothing checks for duplicates: calling it twice with (2,
        /// 4) stores [4, 4], and the getter then fetches row 4 twice.
        /// </summary>
        public virtual void SetProhibitByApply(int FindKey, int iDataIndex)
        {
            if (dicProhibitByApplyRegistry == null)
                dicProhibitByApplyRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicProhibitByApplyRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicProhibitByApplyRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        /// <summary>
        /// Resolves a public method of the runtime type by name, converts strKey and strValue with
        /// ConvToSystemTypeObject to the given types, and invokes the method with those two
        /// arguments. For example, ("SetProhibitByApply", typeof(int), "2", typeof(int), "4") calls
        /// SetProhibitByApply(2, 4), provided the conversions yield the ints 2 and 4. A name that
        /// matches no method is ignored without a log. A wrong argument count or mismatched types
        /// throw inside the try and are only logged, so the exception never reaches the caller.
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
                Debug.LogError("InvokeException - Table_General::Prohibit / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        /// <summary>
        /// One row of the sheet. Each public field is matched to a column by its exact name, and
        /// the ProtoMember numbers fix the serialized layout.
        /// </summary>
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int index;
            [ProtoMember(2)]
            public string Slang;
            [ProtoMember(3)]
            public int Apply;

        #region Function

            /// <summary>
            /// Sets the public field named strName after converting kValue to that field's type.
            /// GetField is case-sensitive, so this row's first column must be spelled "index" in
            /// lower case, unlike ParameterLimit's "Index". A null value or an unknown name leaves
            /// the field at its default without any log. Conversion or assignment failures are
            /// caught and logged.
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
                    Debug.LogError("SetValueException - Table_General::Prohibit::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }

    /// <summary>
    /// 테이블 키워드를 저장합니다.
    /// </summary>
    [ProtoContract]
    public class ParameterLimit : SheetData
    {
        #region Field
        /// <summary>
        /// Keys are Parameter_Name strings compared with the default ordinal, case-sensitive
        /// comparer, so "Speed" and "speed" would be separate entries.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, List<int>> dicParameterLimitByParameter_NameRegistry = new Dictionary<string, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Returns null for a null registry or an unknown name; otherwise it returns the resolvable
        /// rows in registration order. A null FindKey makes TryGetValue throw
        /// ArgumentNullException, which this method does not catch.
        /// </summary>
        public virtual ResultDataChunk GetParameterLimitByParameter_Name(string FindKey)
        {
            if (dicParameterLimitByParameter_NameRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicParameterLimitByParameter_NameRegistry.TryGetValue(FindKey, out DataIndexs) == false)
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
        /// A null FindKey throws ArgumentNullException from TryGetValue before anything is stored.
        /// The registry is only rebuilt when the field itself is null.
        /// </summary>
        public virtual void SetParameterLimitByParameter_Name(string FindKey, int iDataIndex)
        {
            if (dicParameterLimitByParameter_NameRegistry == null)
                dicParameterLimitByParameter_NameRegistry = new Dictionary<string, List<int>>();

            List<int> DataIndexs = null;
            if (dicParameterLimitByParameter_NameRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicParameterLimitByParameter_NameRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        /// <summary>
        /// The target setter takes a string key, so kTypeKey must make ConvToSystemTypeObject
        /// return a string for Invoke to accept it. A mismatch is logged under the ParameterLimit
        /// tag and the row is not registered.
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
                Debug.LogError("InvokeException - Table_General::ParameterLimit / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        /// <summary>
        /// Parameter_Min and Parameter_Max are floats, so their column values have to convert to
        /// float when rows are filled by name. Otherwise SetValue throws and the field keeps 0.
        /// </summary>
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index;
            [ProtoMember(2)]
            public string Parameter_Name;
            [ProtoMember(3)]
            public float Parameter_Min;
            [ProtoMember(4)]
            public float Parameter_Max;

        #region Function

            /// <summary>
            /// Uses the same exact-name lookup, with the index column spelled "Index" with a
            /// capital I.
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
                    Debug.LogError("SetValueException - Table_General::ParameterLimit::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }

    /// <summary>
    /// 팁
    /// </summary>
    [ProtoContract]
    public class Tip : SheetData
    {
        #region Field
        /// <summary>
        /// Maps a type key to row indices, so all rows registered under one type come back
        /// together.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicTipByTypeRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Example: after SetTipByType(1, 0), SetTipByType(1, 3) and SetTipByType(2, 5),
        /// GetTipByType(1) fetches rows 0 then 3, GetTipByType(2) only row 5, and GetTipByType(9)
        /// returns null. Nothing here filters by MinLv or MaxLv; the chunk holds every resolvable
        /// row for the key.
        /// </summary>
        public virtual ResultDataChunk GetTipByType(int FindKey)
        {
            if (dicTipByTypeRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicTipByTypeRegistry.TryGetValue(FindKey, out DataIndexs) == false)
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

        public virtual void SetTipByType(int FindKey, int iDataIndex)
        {
            if (dicTipByTypeRegistry == null)
                dicTipByTypeRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicTipByTypeRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicTipByTypeRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        /// <summary>
        /// Resolving by name means "SetTipByType" and "GetTipByType" are both reachable. The getter
        /// takes one parameter, so invoking it with two arguments throws
        /// TargetParameterCountException, which is logged here.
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
                Debug.LogError("InvokeException - Table_General::Tip / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        /// <summary>
        /// Filled by column name: index is lower case here, as in Prohibit, while Type, Tip,
        /// BgImage, MinLv and MaxLv must match exactly as written.
        /// </summary>
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int index;
            [ProtoMember(2)]
            public int Type;
            [ProtoMember(3)]
            public string Tip;
            [ProtoMember(4)]
            public string BgImage;
            [ProtoMember(5)]
            public int MinLv;
            [ProtoMember(6)]
            public int MaxLv;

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
                    Debug.LogError("SetValueException - Table_General::Tip::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }

    /// <summary>
    /// 로딩화면 
    /// </summary>
    [ProtoContract]
    public class Loading : SheetData
    {
        #region Field
        /// <summary>
        /// The key is whatever the caller passes as the index. The registry still keeps a list, so
        /// several rows can share it.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicLoadingByIndexRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Example: with {5: [5]}, GetLoadingByIndex(5) returns a chunk holding the row
        /// GetDataUnit(5) yields, or a chunk with nothing added if that call gives null. An
        /// unregistered 6 returns null instead.
        /// </summary>
        public virtual ResultDataChunk GetLoadingByIndex(int FindKey)
        {
            if (dicLoadingByIndexRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicLoadingByIndexRegistry.TryGetValue(FindKey, out DataIndexs) == false)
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

        public virtual void SetLoadingByIndex(int FindKey, int iDataIndex)
        {
            if (dicLoadingByIndexRegistry == null)
                dicLoadingByIndexRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicLoadingByIndexRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicLoadingByIndexRegistry.Add(FindKey, DataIndexs);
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
                Debug.LogError("InvokeException - Table_General::Loading / TypeKey: " + kTypeKey.ToString()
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
            public string Context;
            [ProtoMember(3)]
            public string Image;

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
                    Debug.LogError("SetValueException - Table_General::Loading::DataSegment / FieldName: " + strName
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
    public class Table_General : TableData
    {
        /// <summary>
        /// Lookup uses each member's name text, so the names must equal the sheet names stored in
        /// the table. Renaming a member changes which sheet GetSheetDataByType finds.
        /// </summary>
        [ProtoContract]
        public enum SheetType
        {
            Message 
            , UI 
            , FixC 
            , Prohibit 
            , ParameterLimit 
            , Tip 
            , Loading 
        }

        #region Function
        /// <summary>
        /// Converts the enum to its member name with Enum.GetName, so SheetType.Tip becomes "Tip",
        /// and asks GetSheetData for that sheet. A value outside the enum, such as (SheetType)9,
        /// gives a null name. The result is typed as SheetData, so reaching GetTipByType needs a
        /// cast to Tip.
        /// </summary>
        public virtual SheetData GetSheetDataByType(SheetType enSheetType)
        {
            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
        }


        #endregion
    }
}
