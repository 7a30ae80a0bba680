/*
 * Holds a price-rate table as a protobuf-serializable sheet and fills it by reflection from named
 * string data. Field writes go through DataSegment.SetFieldValueByName, which finds a public field
 * by name and converts the value to that field's type. Method calls go through
 * SetFieldValuesByMethodName, which finds a public method by name and passes it a converted key
 * and value. Failures in either path are logged, not thrown, so a bad cell leaves that field or
 * call unapplied and loading goes on.
 */
using System;
using System.Reflection;
using UnityEngine;
using ProtoBuf;

namespace RowDataContainer
{
    [ProtoContract]
    public class PRICE_RATE : SheetData
    {
        /// <summary>
        /// Each ProtoMember number is the field's wire tag, so renumbering or reusing one would
        /// misread data serialized under the old numbers.
        /// </summary>
        [ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            [ProtoMember(1)]
            public Int32 Buy_Count;
            [ProtoMember(2)]
            public Int32 Gold_Add_Rate;
            [ProtoMember(3)]
            public Int32 Energy_Add_Rate;
            [ProtoMember(4)]
            public Int32 Normal_Shop_Rate;
            [ProtoMember(5)]
            public Int32 Heart_Shop_Rate;
            [ProtoMember(6)]
            public Int32 Guild_Shop_Rate;
            [ProtoMember(7)]
            public Int32 PvP_Shop_Rate;
            [ProtoMember(8)]
            public Int32 TeamPvP_Shop_Rate;
            [ProtoMember(9)]
            public Int32 Secret_Shop_Rate;
            [ProtoMember(10)]
            public Int32 Dark_Shop_Rate;
            [ProtoMember(11)]
            public Int32 Training_Ticket_Rate;
            [ProtoMember(12)]
            public Int32 PvP_Re_Enter_Rate;
            [ProtoMember(13)]
            public Int32 TeamPvP_Re_Enter_Rate;
            [ProtoMember(14)]
            public Int32 TOH_Re_Enter_Rate;
            [ProtoMember(15)]
            public Int32 Jewel_Inven_Expand_Rate;
            [ProtoMember(16)]
            public Int32 Spirit_Inven_Expand_Rate;
            [ProtoMember(17)]
            public Int32 Spirit_Sanctum_Expand_Rate;

            /// <summary>
            /// The name must match a public field exactly, including case. An unknown name or a
            /// null value makes the call do nothing, and nothing is logged.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo FoundFieldInfo = GetType().GetField(strName);
                    if(FoundFieldInfo != null && kValue != null)
                    {
                        // The value goes through the base class's converter with the field's
                        // declared type before assignment. A value that cannot be converted lands
                        // in the catch below.
                        FoundFieldInfo.SetValue(this, ConvToSystemTypeObject(FoundFieldInfo.FieldType, kValue));
                    }
                }
                catch( Exception e )
                {
                    Debug.LogError( "SetValueException - Table_VIP::PRICE_RATE::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
                }
            }
        }

        /// <summary>
        /// Both strings are converted with their given types before the call, so the named method
        /// must take exactly two parameters that accept those converted values. A method with
        /// another signature makes Invoke throw, which is logged here. An unknown name does
        /// nothing.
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
                Debug.LogError("InvokeException - Table_VIP::PRICE_RATE / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }
    }
}
