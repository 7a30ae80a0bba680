/*
 * Keeps one sheet of rows together with an index from a grade key to row indices.
 * SetSpiritExchangePriceByGrade appends a row index under a grade, and
 * GetSpiritExchangePriceByGrade maps those indices back to rows through the inherited GetDataUnit.
 * SetFieldValuesByMethodName lets a loader call such a setter by name with string arguments, and
 * the nested DataSegment sets its own fields by name the same way. The index dictionary is a
 * protobuf member, so it is written and read along with the sheet.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RowDataContainer
{
    [global::ProtoBuf.ProtoContract]
    public class SpiritExchangePrice : SheetData
    {
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<int, List<int>> dicSpiritExchangePriceByGradeRegistry = new Dictionary<int, List<int>>();

        public virtual ResultDataChunk GetSpiritExchangePriceByGrade(int FindKey)
        {
            // Null comes back both when the registry is null and when the grade has no entry, so a
            // caller cannot tell these cases apart from the result.
            if ( dicSpiritExchangePriceByGradeRegistry == null )
                return null;
            List<int> listResult = null;
            if ( dicSpiritExchangePriceByGradeRegistry.TryGetValue(FindKey, out listResult) == false )
                return null;

            ResultDataChunk kResultChunk = new ResultDataChunk();
            // Iterates over a copy, so the list stored in the registry is not enumerated directly.
            int[] arrayList = listResult.ToArray();
            foreach(int index in arrayList)
            {
                DataUnit kData = GetDataUnit(index);
                // GetDataUnit indices that do not resolve are dropped, so once the grade exists
                // the chunk may be empty but is not null.
                if ( kData != null )
                    kResultChunk.AddDataUnit(kData);
            }

            return kResultChunk;
        }

        public virtual void SetSpiritExchangePriceByGrade(int FindKey, int iDataIndex)
        {
            // Replaces a null registry instead of failing, so adding still works after the field
            // was cleared.
            if ( dicSpiritExchangePriceByGradeRegistry == null )
                dicSpiritExchangePriceByGradeRegistry = new Dictionary<int, List<int>>();

            List<int> listResult = null;
            if ( dicSpiritExchangePriceByGradeRegistry.TryGetValue(FindKey, out listResult) == false )
            {
                listResult = new List<int>();
                dicSpiritExchangePriceByGradeRegistry.Add(FindKey, listResult);
            }
            listResult.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                // Looks up by name only. An unknown name does nothing. An overloaded name throws
                // AmbiguousMatchException, which the catch below logs. Example: name
                // SetSpiritExchangePriceByGrade with key "3" and value "12" files row 12 under
                // grade 3, if those strings convert to ints.
                System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
                if ( kMethodInfo != null )
                    kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch(Exception e)
            {
                // An exception thrown inside the invoked setter arrives wrapped in
                // TargetInvocationException, so e.Message is the wrapper's text.
                Debug.LogError("InvokeException - Table_Spirit::SpiritExchangePrice / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
            }
        }

        [global::ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [global::ProtoBuf.ProtoMember(1)]
            public int Index;

            [global::ProtoBuf.ProtoMember(2)]
            public int Grade;

            [global::ProtoBuf.ProtoMember(3)]
            public int Level;

            [global::ProtoBuf.ProtoMember(4)]
            public int Exchange_Type;

            [global::ProtoBuf.ProtoMember(5)]
            public int Exchange_Value;

            [global::ProtoBuf.ProtoMember(6)]
            public int Exchange_Count;

        
            override public void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Finds a public field by exact, case-sensitive name. An unmatched name or a
                    // null value leaves the row unchanged and logs nothing.
                    System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
                    if ( kFieldInfo != null && kValue != null )
                        kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
                }
                catch(Exception e)
                {
                    Debug.LogError("SetValueException - Table_Spirit::SpiritExchangePrice::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
                }
            }
        }
    }
}
