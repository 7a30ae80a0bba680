/*
 * Files stage-design rows under a string background key so that designs can be looked up by
 * background. SetStageDesignByBackground appends a row position, and GetStageDesignByBackground
 * turns the stored positions into data units through GetDataUnit. SetFieldValuesByMethodName lets
 * a loader call the setter by name with converted string inputs. DataSegment holds one row's text
 * fields, set by name through reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [StageDesign]
    [ProtoContract]
    public class StageDesign : SheetData
    {
        /// <summary>
        /// Serialized with the sheet; keys are compared case-sensitively, so a lookup key must
        /// match the background string exactly.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, List<int>> dicStageDesignByBackgroundRegistry = new Dictionary<string, List<int>>();
        
        public StageDesign()
        {
        }
        
        /// <summary>
        /// A null key throws ArgumentNullException from TryGetValue; a null registry or absent key
        /// returns null, and an empty chunk comes back when none of the positions resolves.
        /// </summary>
        public virtual ResultDataChunk GetStageDesignByBackground( string FindKey )
        {
            if ( dicStageDesignByBackgroundRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicStageDesignByBackgroundRegistry.TryGetValue( FindKey, out listData ) == false )
                return null;
            
            ResultDataChunk kResultDataChunk = new ResultDataChunk();
            
            foreach ( int iDataIndex in listData.ToArray() )
            {
                DataUnit kDataUnit = GetDataUnit( iDataIndex );
                
                if ( kDataUnit != null ) {
                    kResultDataChunk.AddDataUnit( kDataUnit );
                }
            }
            
            return kResultDataChunk;
        }
        
        /// <summary>
        /// Appends without a duplicate check, so two designs sharing a background both come back,
        /// in the order they were filed.
        /// </summary>
        public virtual void SetStageDesignByBackground( string FindKey, int iDataIndex )
        {
            if ( dicStageDesignByBackgroundRegistry == null )
                dicStageDesignByBackgroundRegistry = new Dictionary<string, List<int>>();
                
            List<int> listData = null;
            
            if ( dicStageDesignByBackgroundRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicStageDesignByBackgroundRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Converts the key with kTypeKey and the value with kTypeValue before the call; for
        /// SetStageDesignByBackground these must come out as string and int, otherwise Invoke
        /// throws and the error is only logged.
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
                Debug.LogError( "InvokeException - Table_GameData::StageDesign / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [StageDesign::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public string Background; // 배경 S001BG00.jpg eh
            
            [ProtoMember(2)]
            public string Position; // 위World Position(Width, Height) eh
            
            /// <summary>
            /// Starts as an empty array, not null, so it can be enumerated even when no value was
            /// set.
            /// </summary>
            [ProtoMember(3)]
            public string[] Icon_Position = new string[] {}; // 아이콘위치World Position(Width, Height) eh
            
            [ProtoMember(4)]
            public string Object_Background; // 오브젝트배경Resources/UI/Background/BG_Object/BatteryPlate eh
            
            [ProtoMember(5)]
            public string Object_Position; // 오브젝트위치World Position(Width, Height) eh
            
            public DataSegment()
            {
            }
            
            /// <summary>
            /// Skips null values, so a null input leaves the field at its default: null for the
            /// string fields and an empty array for Icon_Position.
            /// </summary>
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
                    Debug.LogError( "SetValueException - Table_GameData::StageDesign::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
