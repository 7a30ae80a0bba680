/*
 * Indexes rows of a monster-property sheet under two int keys, monster type and monster property,
 * each registry mapping a key to the row positions filed under it. The setters append positions,
 * the getters turn a key's positions into a ResultDataChunk via GetDataUnit, and
 * SetFieldValuesByMethodName lets a loader reach a setter by name with its arguments converted
 * from strings. The registries are separate, so filing a row under one does not file it under the
 * other. DataSegment keeps one row's values, set by field name through reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [RecoProperty]
    [ProtoContract]
    public class RecoProperty : SheetData
    {
        /// <summary>
        /// Serialized with the sheet as tag 1; the lists hold row positions for GetDataUnit, not
        /// the rows themselves.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicRecoPropertyByMobTypeRegistry = new Dictionary<int, List<int>>();
        
        [ProtoMember(2)]
        public Dictionary<int, List<int>> dicRecoPropertyByMobPropertyRegistry = new Dictionary<int, List<int>>();
        
        public RecoProperty()
        {
        }
        
        /// <summary>
        /// Null means the registry is null or the key is unknown; a non-null chunk can still be
        /// empty when GetDataUnit returns null for every stored position.
        /// </summary>
        public virtual ResultDataChunk GetRecoPropertyByMobType( int FindKey )
        {
            if ( dicRecoPropertyByMobTypeRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicRecoPropertyByMobTypeRegistry.TryGetValue( FindKey, out listData ) == false )
                return null;
            
            ResultDataChunk kResultDataChunk = new ResultDataChunk();
            
            foreach ( int iDataIndex in listData.ToArray() )
            {
                // Positions are resolved at lookup time, so the chunk reflects whatever
                // GetDataUnit returns now, not when the position was filed.
                DataUnit kDataUnit = GetDataUnit( iDataIndex );
                
                if ( kDataUnit != null ) {
                    kResultDataChunk.AddDataUnit( kDataUnit );
                }
            }
            
            return kResultDataChunk;
        }
        
        public virtual void SetRecoPropertyByMobType( int FindKey, int iDataIndex )
        {
            if ( dicRecoPropertyByMobTypeRegistry == null )
                dicRecoPropertyByMobTypeRegistry = new Dictionary<int, List<int>>();
                
            List<int> listData = null;
            
            if ( dicRecoPropertyByMobTypeRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicRecoPropertyByMobTypeRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        /// <summary>
        /// Works like GetRecoPropertyByMobType but against the property registry; e.g. with
        /// positions [0, 4] under key 2, GetRecoPropertyByMobProperty(2) returns up to two units,
        /// in that order.
        /// </summary>
        public virtual ResultDataChunk GetRecoPropertyByMobProperty( int FindKey )
        {
            if ( dicRecoPropertyByMobPropertyRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicRecoPropertyByMobPropertyRegistry.TryGetValue( FindKey, out listData ) == false )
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
        /// Creates the list for a new key before appending, so the first call for key 2 with
        /// position 0 leaves [0], and a second call with 4 leaves [0, 4].
        /// </summary>
        public virtual void SetRecoPropertyByMobProperty( int FindKey, int iDataIndex )
        {
            if ( dicRecoPropertyByMobPropertyRegistry == null )
                dicRecoPropertyByMobPropertyRegistry = new Dictionary<int, List<int>>();
                
            List<int> listData = null;
            
            if ( dicRecoPropertyByMobPropertyRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicRecoPropertyByMobPropertyRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Both setters take (int, int), so kTypeKey and kTypeValue must yield ints; a mismatch
        /// makes Invoke throw, and the catch logs it instead of rethrowing.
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
                Debug.LogError( "InvokeException - Table_GameData::RecoProperty / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [RecoProperty::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index = 0; // Index hi
            
            [ProtoMember(2)]
            public int MobType = 0; // 몬스터 타입enum_mobType hi
            
            [ProtoMember(3)]
            public int MobProperty = 0; // 몬스터 속성enum_mobproperty hi
            
            /// <summary>
            /// StrProperty and WeakProperty are stored as raw ints; nothing in this class relates
            /// them to the MobProperty registry.
            /// </summary>
            [ProtoMember(4)]
            public int StrProperty = 0; // 강한 속성Enum_MobProperty hi
            
            [ProtoMember(5)]
            public int WeakProperty = 0; // 약잘먹히는 속성Enum_MobProperty hi
            
            public DataSegment()
            {
            }
            
            /// <summary>
            /// Unknown names and null values are ignored without a log; only a failed conversion or
            /// assignment reaches the error log.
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
                    Debug.LogError( "SetValueException - Table_GameData::RecoProperty::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
