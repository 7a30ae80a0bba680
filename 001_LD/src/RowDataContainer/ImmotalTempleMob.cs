/*
 * Indexes rows of a monster sheet twice, once by an Index key and once by an Attribute key, each
 * registry mapping an int key to a list of row positions. The Set methods append positions, the
 * Get methods turn a key's positions into a chunk of data units through GetDataUnit, and
 * SetFieldValuesByMethodName lets a loader reach either setter by name with converted arguments.
 * The two registries are independent, so one row position can be filed under both. DataSegment
 * holds one row's fields, set by name through reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [ImmotalTempleMob]
    [ProtoContract]
    public class ImmotalTempleMob : SheetData
    {
        /// <summary>
        /// Serialized with the sheet so lookups survive loading; an int key has no null case,
        /// unlike the string-keyed sheets.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicImmotalTempleMobByIndexRegistry = new Dictionary<int, List<int>>();
        
        [ProtoMember(2)]
        public Dictionary<int, List<int>> dicImmotalTempleMobByAttributeRegistry = new Dictionary<int, List<int>>();
        
        public ImmotalTempleMob()
        {
        }
        
        /// <summary>
        /// Gives null for a null registry or an absent key, and otherwise a new chunk whose units
        /// follow the list order; positions for which GetDataUnit returns null are left out, so the
        /// chunk can be empty.
        /// </summary>
        public virtual ResultDataChunk GetImmotalTempleMobByIndex( int FindKey )
        {
            if ( dicImmotalTempleMobByIndexRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicImmotalTempleMobByIndexRegistry.TryGetValue( FindKey, out listData ) == false )
                return null;
            
            ResultDataChunk kResultDataChunk = new ResultDataChunk();
            
            // Iterates over an array copy of the list, so the loop does not enumerate the
            // registry's own list.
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
        /// Appends without checking for duplicates: calling it twice with (5, 12) stores [12, 12]
        /// under key 5, and GetImmotalTempleMobByIndex(5) then yields that unit twice.
        /// </summary>
        public virtual void SetImmotalTempleMobByIndex( int FindKey, int iDataIndex )
        {
            if ( dicImmotalTempleMobByIndexRegistry == null )
                dicImmotalTempleMobByIndexRegistry = new Dictionary<int, List<int>>();
                
            List<int> listData = null;
            
            if ( dicImmotalTempleMobByIndexRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicImmotalTempleMobByIndexRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        public virtual ResultDataChunk GetImmotalTempleMobByAttribute( int FindKey )
        {
            if ( dicImmotalTempleMobByAttributeRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicImmotalTempleMobByAttributeRegistry.TryGetValue( FindKey, out listData ) == false )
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
        /// Recreates the registry when it is null, so appending works even when the field was never
        /// set or was cleared.
        /// </summary>
        public virtual void SetImmotalTempleMobByAttribute( int FindKey, int iDataIndex )
        {
            if ( dicImmotalTempleMobByAttributeRegistry == null )
                dicImmotalTempleMobByAttributeRegistry = new Dictionary<int, List<int>>();
                
            List<int> listData = null;
            
            if ( dicImmotalTempleMobByAttributeRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicImmotalTempleMobByAttributeRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Resolves strMethodName among public methods, e.g. "SetImmotalTempleMobByAttribute" with
        /// int key "3" and int value "40" becomes SetImmotalTempleMobByAttribute(3, 40); a name
        /// that matches nothing is skipped silently, and conversion or invocation errors are only
        /// logged.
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
                Debug.LogError( "InvokeException - Table_GameData::ImmotalTempleMob / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [ImmotalTempleMob::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index = 0; // Index hi
            
            [ProtoMember(2)]
            public int Grade = 0; // 난이도 hi
            
            [ProtoMember(3)]
            public int Attribute = 0; // 층Enum_MobAttribute hi
            
            [ProtoMember(4)]
            public long MobID = 0L; // 몬스터목록ID값으로 지정 hi
            
            [ProtoMember(5)]
            public int Distance = 0; // 소환영역 hi
            
            [ProtoMember(6)]
            public int MobRate = 0; // 몬스터스폰빈도수 hi
            
            /// <summary>
            /// Defaults to an empty array rather than null, so code reading MobSkill can loop over
            /// it without a null check when no value was set.
            /// </summary>
            [ProtoMember(7)]
            public long[] MobSkill = new long[] {}; // 몬스터Skill7 hi
            
            [ProtoMember(8)]
            public long[] MobAuraSkill = new long[] {}; // 몬스터 오라Skill7 hi
            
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
                    Debug.LogError( "SetValueException - Table_GameData::ImmotalTempleMob::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
