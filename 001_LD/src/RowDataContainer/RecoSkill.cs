/*
 * Files skill rows under an int stage key so that the rows for one stage can be fetched together.
 * SetRecoSkillByStage appends a row position, and GetRecoSkillByStage resolves a stage's positions
 * into data units with GetDataUnit. SetFieldValuesByMethodName lets a loader call the setter by
 * name with converted arguments. DataSegment holds one row, its fields filled by name through
 * reflection.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using ProtoBuf;

    // [RecoSkill]
    [ProtoContract]
    public class RecoSkill : SheetData
    {
        /// <summary>
        /// Serialized with the sheet as tag 1, so loaded data already carries the
        /// stage-to-positions map.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicRecoSkillByStageRegistry = new Dictionary<int, List<int>>();
        
        public RecoSkill()
        {
        }
        
        /// <summary>
        /// Null for a null registry or a stage with no entry; otherwise a new chunk on each call,
        /// in insertion order, with unresolved positions dropped.
        /// </summary>
        public virtual ResultDataChunk GetRecoSkillByStage( int FindKey )
        {
            if ( dicRecoSkillByStageRegistry == null )
                return null;
                
            List<int> listData = null;
            
            if ( dicRecoSkillByStageRegistry.TryGetValue( FindKey, out listData ) == false )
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
        /// Allows repeats: filing position 3 under stage 1 twice makes GetRecoSkillByStage(1)
        /// return the same unit twice.
        /// </summary>
        public virtual void SetRecoSkillByStage( int FindKey, int iDataIndex )
        {
            if ( dicRecoSkillByStageRegistry == null )
                dicRecoSkillByStageRegistry = new Dictionary<int, List<int>>();
                
            List<int> listData = null;
            
            if ( dicRecoSkillByStageRegistry.TryGetValue( FindKey, out listData ) == false )
            {
                listData = new List<int>();
                
                dicRecoSkillByStageRegistry.Add( FindKey, listData );
            }
            
            listData.Add( iDataIndex );
        }
        
        /// <summary>
        /// Invokes the named public method with two converted arguments; a missing method is
        /// skipped, and any thrown error is logged, never passed to the caller.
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
                Debug.LogError( "InvokeException - Table_GameData::RecoSkill / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + kE.Message );
            }   
        }
        
        // [RecoSkill::DataSegment]
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index = 0; // Index hi
            
            [ProtoMember(2)]
            public int Stage = 0; // Stage hi
            
            /// <summary>
            /// Holds the type as an int; a value that fails conversion in SetFieldValueByName
            /// leaves the field unchanged and is logged.
            /// </summary>
            [ProtoMember(3)]
            public int SkillType = 0; // 상징구체SkillType slotSkillType 값
            // 0: NormalSkill
            // 1: SpecialSkill A
            // 2: SpecialSkill B
            // 3: SpecialSkill C hi
            
            [ProtoMember(4)]
            public long SkillId = 0L; // SkillIDSkill 시트의 ID 값 hi
            
            public DataSegment()
            {
            }
            
            /// <summary>
            /// Looks the field up on the runtime type, so the same code sets Index, Stage,
            /// SkillType or SkillId by name.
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
                    Debug.LogError( "SetValueException - Table_GameData::RecoSkill::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + kE.Message );
                }   
            }
        }
    }
}
