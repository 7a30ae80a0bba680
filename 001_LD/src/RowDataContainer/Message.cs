/*
 * Files message rows under a string code so that a message can be found by that code.
 * SetMessageByCode appends a row position under a code, and GetMessageByCode maps the stored
 * positions to data units through GetDataUnit. SetFieldValuesByMethodName lets a loader call the
 * setter by name with converted string inputs. DataSegment carries one message row, each field set
 * by name through reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [Message]
    [ProtoContract]
    public class Message : SheetData
    {
        /// <summary>
        /// Serialized with the sheet; keys compare with the default string comparer, so "OK" and
        /// "ok" are separate codes.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, List<int>> dicMessageByCodeRegistry = new Dictionary<string, List<int>>();
        
        public Message()
        {
        }
        
        /// <summary>
        /// Returns null for a null registry or an unknown code and an empty chunk when no stored
        /// position resolves; it throws ArgumentNullException for a null code because TryGetValue
        /// rejects null keys.
        /// </summary>
        public virtual ResultDataChunk GetMessageByCode( string FindKey )
        {
            if ( dicMessageByCodeRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicMessageByCodeRegistry.TryGetValue( FindKey, out listData ) == false )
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
        /// Several rows may share a code; each call appends, so a code filed by rows 2 and 7
        /// returns both units, in that order.
        /// </summary>
        public virtual void SetMessageByCode( string FindKey, int iDataIndex )
        {
            if ( dicMessageByCodeRegistry == null )
                dicMessageByCodeRegistry = new Dictionary<string, List<int>>();
                
            List<int> listData = null;
            
            if ( dicMessageByCodeRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicMessageByCodeRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Logs and swallows every exception; when the invoked setter itself throws, reflection
        /// wraps it in TargetInvocationException, so the logged message is the wrapper's rather
        /// than the setter's.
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
                Debug.LogError( "InvokeException - Table_General::Message / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [Message::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int index = 0; // 데이터 컬럼 번호 hi
            
            [ProtoMember(2)]
            public string Code; // 메시지 코드 eh
            
            [ProtoMember(3)]
            public string Icon; // 타이틀 앞에 들어갈 아이콘의 경로Resources/UI/Sprite/System eh
            
            [ProtoMember(4)]
            public string Title; // 제목 eh
            
            [ProtoMember(5)]
            public string Message; // 본문(\n)으로 줄바꿈 eh
            
            [ProtoMember(6)]
            public string BT1_Label; // 버튼 1 문구 eh
            
            /// <summary>
            /// Holds a plain int, not an enum, so SetFieldValueByName converts the sheet value
            /// using the int field type before storing it.
            /// </summary>
            [ProtoMember(7)]
            public int BT1_Act = 0; // 버튼 1 동작 defines_wnd.Wnd_Base.ButtonCtrl
            
            [ProtoMember(8)]
            public string BT2_Label; // 버튼 2 문구 eh
            
            [ProtoMember(9)]
            public int BT2_Act = 0; // 버튼 2 동작 defines_wnd.Wnd_Base.ButtonCtrl
            
            public DataSegment()
            {
            }
            
            /// <summary>
            /// Field names are matched case-sensitively against public fields, so "index" finds the
            /// index field but "Index" is skipped without a log.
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
                    Debug.LogError( "SetValueException - Table_General::Message::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
