/*
 * Holds the Skills sheet, whose rows describe a skill's name, icon, effects and a buff and limit
 * value, indexed under an Int64 key. SetSkillsByID appends row indices to the key's list,
 * SetFieldValuesByMethodName reaches it by name through reflection, and GetSkillsByID resolves the
 * stored indices through SheetData.GetDataUnit into a new ResultDataChunk.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using ProtoBuf;
    using UnityEngine;

    [ProtoContract, Serializable]
    public class Skills : SheetData
    {
        /// <summary>
        /// Keys are Int64, unlike the int-keyed shop tables. Tag 1 must stay fixed for serialized
        /// registries to load.
        /// </summary>
        [ProtoMember(1)] // Original Name : dicSkillsByIDRegistry, FieldName : ID
        public Dictionary<Int64, List<int>> dicSkillsByIDRegistry = new Dictionary<Int64, List<int>>();

        public Skills()
        {
        }

        /// <summary>
        /// Returns null for an unregistered key, and a possibly empty chunk for a registered one.
        /// Example: SetSkillsByID(1001, 0) called twice makes GetSkillsByID(1001) return row 0
        /// twice.
        /// </summary>
        public virtual ResultDataChunk GetSkillsByID(Int64 FindKey)
        {
            if (this.dicSkillsByIDRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicSkillsByIDRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// Creates the registry and the per-key list on first use, then appends without checking
        /// for duplicates.
        /// </summary>
        public virtual void SetSkillsByID(Int64 FindKey, int iDataIndex)
        {
            if (dicSkillsByIDRegistry == null)
                dicSkillsByIDRegistry = new Dictionary<Int64, List<int>>();

            List<int> kFindResult;

            if (!this.dicSkillsByIDRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicSkillsByIDRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// Any exception, whether from method lookup, conversion or the invoked method, is written
        /// to the Unity log and swallowed.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Skill::Skills / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// Tags 1 to 12 pin protobuf positions. ID and ApplyID are Int64, so their conversions
            /// must yield a long.
            /// </summary>
            [ProtoMember(1)] // Original Name : ID, FieldName : ID
            public Int64 ID;
            [ProtoMember(2)] // Original Name : 스킬이름, FieldName : Name
            public string Name;
            [ProtoMember(3)] // Original Name : 스킬아이콘, FieldName : Icon
            public string Icon;
            [ProtoMember(4)] // Original Name : 스킬연출코루틴, FieldName : Skill_IE_Produce
            public string Skill_IE_Produce;
            [ProtoMember(5)] // Original Name : 스킬캐스팅타입, FieldName : Skills_Casting
            public int Skills_Casting;
            [ProtoMember(6)] // Original Name : 스킬시전애니, FieldName : Skill_Anim
            public int Skill_Anim;
            [ProtoMember(7)] // Original Name : 스킬시전이펙트, FieldName : Skill_Effect
            public string Skill_Effect;
            [ProtoMember(8)] // Original Name : 스킬타겟이펙트, FieldName : Skill_Target_Effect
            public string Skill_Target_Effect;
            [ProtoMember(9)] // Original Name : 발사체 이펙트, FieldName : Projectile_Effect
            public string Projectile_Effect;
            [ProtoMember(10)] // Original Name : 스킬타격이펙트, FieldName : Damaged_Effect
            public string Damaged_Effect;
            [ProtoMember(11)] // Original Name : 스킬적용버프ID, FieldName : ApplyID
            public Int64 ApplyID;
            [ProtoMember(12)] // Original Name : 스킬사용제한카운트, FieldName : Cooltime_Limit
            public int Cooltime_Limit;

            public DataSegment()
            {
            }

            /// <summary>
            /// Unknown names and null values are skipped silently; conversion failures are logged
            /// and leave the field at its default.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Skill::Skills::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }
}
