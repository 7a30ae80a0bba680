/*
 * Holds the friend effect sheet of the training table. It keeps no key-to-index registry, so it
 * adds only the reflective method call and its row type. SetFieldValuesByMethodName calls a public
 * method by name with two values converted from strings, and it logs any failure instead of
 * throwing.
 */
using UnityEngine;
using System;
namespace RowDataContainer
{
    /// <summary>
    /// FriendEffect Set Class Code
    /// </summary>
    [global::ProtoBuf.ProtoContractAttribute()]
    public class FriendEffect : SheetData
    {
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
                Debug.LogError("InvokeException - Table_Training::FriendEffect / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kException.Message);
            }
        }

		/// <summary>
		/// One row; tags 1 to 4 fix the serialized layout, and the field names are the names
		/// SetFieldValueByName matches.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute()]
		public class DataSegment : DataUnit
		{
			public DataSegment ()
			{
			}
        
            [global::ProtoBuf.ProtoMember(1)]
            public global::System.Int32 Index = default(global::System.Int32);
            [global::ProtoBuf.ProtoMember(2)]
            public global::System.Int32 Effect_Type = default(global::System.Int32);
            /// <summary>
            /// The only float field in this row, so the conversion in SetFieldValueByName targets
            /// Single here.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3)]
            public global::System.Single Effect_Value = default(global::System.Single);
            [global::ProtoBuf.ProtoMember(4)]
            public global::System.Int32 Effect_Rate = default(global::System.Int32);

            /// <summary>
            /// Sets a public field by name after converting the value to the field's type. Null
            /// values and unknown names are ignored, and exceptions are logged.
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
                    Debug.LogError("SetValueException - Table_Training::FriendEffect::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kException.Message);
                }
            }
        }
	}
}
