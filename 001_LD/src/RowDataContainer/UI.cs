/*
 * Files UI string rows under a string code so that a code can be turned into its rows.
 * SetParseUICodeByCode appends a row position under a code, and GetParseUICodeByCode maps the
 * positions to data units through GetDataUnit. SetFieldValuesByMethodName lets a loader reach the
 * setter by name with converted inputs. DataSegment holds a code and its string, set by name
 * through reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [UI]
    [ProtoContract]
    public class UI : SheetData
    {
        /// <summary>
        /// Serialized with the sheet; each list keeps positions in the order they were filed,
        /// duplicates included.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, List<int>> dicParseUICodeByCodeRegistry = new Dictionary<string, List<int>>();
        
        public UI()
        {
        }
        
        /// <summary>
        /// Returns null when the registry is null or the code is unknown, and otherwise a fresh
        /// chunk, which is empty if GetDataUnit returns null for each position; a null code throws
        /// ArgumentNullException.
        /// </summary>
        public virtual ResultDataChunk GetParseUICodeByCode( string FindKey )
        {
            if ( dicParseUICodeByCodeRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicParseUICodeByCodeRegistry.TryGetValue( FindKey, out listData ) == false )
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
        /// Creates the list on the first use of a code: filing positions 1 then 5 under "A" leaves
        /// [1, 5].
        /// </summary>
        public virtual void SetParseUICodeByCode( string FindKey, int iDataIndex )
        {
            if ( dicParseUICodeByCodeRegistry == null )
                dicParseUICodeByCodeRegistry = new Dictionary<string, List<int>>();
                
            List<int> listData = null;
            
            if ( dicParseUICodeByCodeRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicParseUICodeByCodeRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Failures from lookup, conversion or the call itself are logged and swallowed, so the
        /// method returns normally both after a failure and when no method matched.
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
                Debug.LogError( "InvokeException - Table_General::UI / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [UI::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public string Code; // 코드 eh
            
            [ProtoMember(2)]
            public string String; // 변환 문자열 eh
            
            public DataSegment()
            {
            }
            
            /// <summary>
            /// Sets Code or String by exact name after converting the value with
            /// ConvToSystemTypeObject for the field's type; unknown names and null values are
            /// dropped silently.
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
                    Debug.LogError( "SetValueException - Table_General::UI::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
