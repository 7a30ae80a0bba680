/*
 * Describes a sheet whose rows pair a stage ID with a dictionary of other stages, and unlike the
 * sibling sheets it declares no lookup registry. DataSegment fills each row field by name through
 * reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [FriendStage]
    [ProtoContract]
    public class FriendStage : SheetData
    {
        public FriendStage()
        {
        }
        
        /// <summary>
        /// No setters are declared here, so a method name resolves only to a public method that
        /// SheetData or object exposes; an unknown name is ignored, and exceptions such as a
        /// parameter-count mismatch are logged, not thrown.
        /// </summary>
        public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
        {
            try
            {
                MethodInfo kMethodInfo = GetType().GetMethod( strMethodName );

                if ( kMethodInfo != null )
                    kMethodInfo.Invoke( this, new object [] { SheetData.ConvToSystemTypeObject( kTypeKey, strKey ), SheetData.ConvToSystemTypeObject( kTypeValue, strValue ) } );
            }
            catch ( Exception kE )
            {
                Debug.LogError( "InvokeException - Table_GameData::FriendStage / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [FriendStage::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            /// <summary>
            /// Tag numbers are protobuf field numbers; changing them makes already serialized data
            /// read into the wrong fields.
            /// </summary>
            [ProtoMember(1)]
            public long StageID = 0L; // 스테이지 Index hi
            
            /// <summary>
            /// Starts as an empty dictionary, not null, so readers can enumerate it when the row
            /// gives no value; SetFieldValueByName replaces it with a converted object.
            /// </summary>
            [ProtoMember(2)]
            public Dictionary<long, int> FriendStage = new Dictionary<long, int>(); // 다른 스테이지 Stageindex, 입장 필요 Friendly hi
            
            public DataSegment()
            {
            }
            
            public override void SetFieldValueByName( string strName, object kValue )
            {
                try
                {
                    FieldInfo kFieldInfo = GetType().GetField( strName );
                    
                    if ( kFieldInfo != null && kValue != null )
                        kFieldInfo.SetValue( this, SheetData.ConvToSystemTypeObject( kFieldInfo.FieldType, kValue ) );
                }
                catch ( Exception kE )
                {
                    Debug.LogError( "SetValueException - Table_GameData::FriendStage::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
