/*
 * Keeps a string-keyed lookup from a parameter name to row positions, and answers lookups by
 * turning those positions into data units through GetDataUnit. SetFixcByParameter files a position
 * under a key, and GetFixcByParameter reads a key's positions back in the order they were filed.
 * SetFieldValuesByMethodName lets a loader call a setter by name with string inputs converted to
 * the needed types, while DataSegment holds one row, each field written by name through
 * reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [FixC]
    [ProtoContract]
    public class FixC : SheetData
    {
        /// <summary>
        /// Serialized with the sheet, so lookups work after loading without being rebuilt; a list
        /// may hold the same position more than once, and GetFixcByParameter then returns that unit
        /// twice.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, List<int>> dicFixcByParameterRegistry = new Dictionary<string, List<int>>();
        
        public FixC()
        {
        }
        
        /// <summary>
        /// Returns null when the registry is null or the key is absent, but an empty chunk when
        /// GetDataUnit returns null for every stored position; a null key makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public virtual ResultDataChunk GetFixcByParameter( string FindKey )
        {
            if ( dicFixcByParameterRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicFixcByParameterRegistry.TryGetValue( FindKey, out listData ) == false )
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
        
        public virtual void SetFixcByParameter( string FindKey, int iDataIndex )
        {
            if ( dicFixcByParameterRegistry == null )
                dicFixcByParameterRegistry = new Dictionary<string, List<int>>();
                
            List<int> listData = null;
            
            if ( dicFixcByParameterRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                // Add runs only after TryGetValue failed, so it cannot hit an existing key; the
                // new list is then filled by the Add below.
                dicFixcByParameterRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Finds a public method by name on the runtime type and calls it with the key and value
        /// converted to the given types, e.g. ("SetFixcByParameter", string, "k", int, "3") calls
        /// SetFixcByParameter("k", 3); an unknown name does nothing, and any failure is logged
        /// rather than thrown.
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
                Debug.LogError( "InvokeException - Table_General::FixC / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [FixC::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public string Parameter; // 변수 설명 eh
            
            [ProtoMember(2)]
            public float Value = 0.0f; // 고정값 hf
            
            public DataSegment()
            {
            }
            
            /// <summary>
            /// Skips an unknown public field name or a null value; otherwise converts the value to
            /// the field's own type before setting it.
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
                    Debug.LogError( "SetValueException - Table_General::FixC::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
