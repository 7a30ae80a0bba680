/*
 * Stores two guild sheets keyed by guild level. GuildMain rows hold Guild_Exp and Guild_AccExp,
 * and Guild_Buff rows hold five float Guild_Skill values, a daily reward and a description. Each
 * sheet maps a level key to a list of row indices. Its setter, reached by
 * SetFieldValuesByMethodName through reflection, appends to that list, and its getter turns the
 * indices back into rows through GetDataUnit. SetFieldValueByName fills row fields one at a time
 * by exact public field name.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace RowDataContainer
{
    /// <summary>
    /// 길드 레벨 경험치 테이블
    /// </summary>
    [ProtoContract]
    public class GuildMain : SheetData
    {
        #region Field
        /// <summary>
        /// The key is whatever level the setter receives. Nothing here compares it with a row's
        /// Guild_Level field, so the two agree only if the caller passes that field's value.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicGuildMainByGuildLevelRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Example: after SetGuildMainByGuildLevel(1, 0) and (2, 1), GetGuildMainByGuildLevel(2)
        /// holds row 1, while level 3 returns null rather than an empty chunk. Level lookups past
        /// the last registered key therefore need a null check.
        /// </summary>
        public virtual ResultDataChunk GetGuildMainByGuildLevel(int FindKey)
        {
            if (dicGuildMainByGuildLevelRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicGuildMainByGuildLevelRegistry.TryGetValue(FindKey, out DataIndexs) == false)
                return null;

            ResultDataChunk result = new ResultDataChunk();
            foreach(int DataIndex in DataIndexs.ToArray())
            {
                DataUnit dataUnit = GetDataUnit(DataIndex);
                if (dataUnit != null)
                    result.AddDataUnit(dataUnit);
            }

            return result;
        }

        /// <summary>
        /// Appends even if the index is already listed under that level, so registering the same
        /// rows twice doubles every entry.
        /// </summary>
        public virtual void SetGuildMainByGuildLevel(int FindKey, int iDataIndex)
        {
            if (dicGuildMainByGuildLevelRegistry == null)
                dicGuildMainByGuildLevelRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicGuildMainByGuildLevelRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicGuildMainByGuildLevelRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
                if (kMethodInfo != null)
                    kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                Debug.LogError("InvokeException - Table_Guild::GuildMain / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        /// <summary>
        /// Row type filled by column name. The first field is spelled index in lower case, so a
        /// column named Index would not be found and the field would stay 0.
        /// </summary>
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int index;
            [ProtoMember(2)]
            public int Guild_Level;
            [ProtoMember(3)]
            public int Guild_Exp;
            [ProtoMember(4)]
            public int Guild_AccExp;

        #region Function

            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kFieldInfo = GetType().GetField(strName);
                    if (kFieldInfo != null && kValue != null)
                        kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    Debug.LogError("SetValueException - Table_Guild::GuildMain::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }

    /// <summary>
    /// 길드 레벨 버프 문
    /// </summary>
    [ProtoContract]
    public class Guild_Buff : SheetData
    {
        #region Field
        /// <summary>
        /// The dictionary name drops the underscore in the class name. Reflective calls go through
        /// the method name SetGuildBuffByGuildLevel, not the class name.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, List<int>> dicGuildBuffByGuildLevelRegistry = new Dictionary<int, List<int>>();

        #endregion

        #region Function
        /// <summary>
        /// Same null-versus-chunk rule as GuildMain: several buff rows under one level come back in
        /// registration order, and an unknown level gives null.
        /// </summary>
        public virtual ResultDataChunk GetGuildBuffByGuildLevel(int FindKey)
        {
            if (dicGuildBuffByGuildLevelRegistry == null)
                return null;

            List<int> DataIndexs = null;
            if (dicGuildBuffByGuildLevelRegistry.TryGetValue(FindKey, out DataIndexs) == false)
                return null;

            ResultDataChunk result = new ResultDataChunk();
            foreach(int DataIndex in DataIndexs.ToArray())
            {
                DataUnit dataUnit = GetDataUnit(DataIndex);
                if (dataUnit != null)
                    result.AddDataUnit(dataUnit);
            }

            return result;
        }

        public virtual void SetGuildBuffByGuildLevel(int FindKey, int iDataIndex)
        {
            if (dicGuildBuffByGuildLevelRegistry == null)
                dicGuildBuffByGuildLevelRegistry = new Dictionary<int, List<int>>();

            List<int> DataIndexs = null;
            if (dicGuildBuffByGuildLevelRegistry.TryGetValue(FindKey, out DataIndexs) == false)
            {
                DataIndexs = new List<int>();

                dicGuildBuffByGuildLevelRegistry.Add(FindKey, DataIndexs);
            }

            DataIndexs.Add(iDataIndex);
        }

        /// <summary>
        /// A name that matches no public method is ignored without a log, so a misspelled setter
        /// name leaves this registry empty with no error shown.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
                if (kMethodInfo != null)
                    kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                Debug.LogError("InvokeException - Table_Guild::Guild_Buff / TypeKey: " + kTypeKey.ToString()
                                                                       + " / Key: " + strKey
                                                                       + " / TypeValue: " + kTypeValue.ToString()
                                                                       + " / Value: " + strValue
                                                                       + " / ExceptionDesc: " + e.Message);
            }
        }
        #endregion

        #region Proto member class

        /// <summary>
        /// Guild_Skill_1 through Guild_Skill_5 are floats and Guild_Daily_Reward is an int. Each
        /// must come from a value that ConvToSystemTypeObject can turn into that type.
        /// </summary>
        [ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoMember(1)]
            public int Index;
            [ProtoMember(2)]
            public int Guild_Level;
            [ProtoMember(3)]
            public float Guild_Skill_1;
            [ProtoMember(4)]
            public float Guild_Skill_2;
            [ProtoMember(5)]
            public float Guild_Skill_3;
            [ProtoMember(6)]
            public float Guild_Skill_4;
            [ProtoMember(7)]
            public float Guild_Skill_5;
            [ProtoMember(8)]
            public int Guild_Daily_Reward;
            [ProtoMember(9)]
            public string Guild_Skill_Description;

        #region Function

            /// <summary>
            /// A null kValue leaves the field untouched. An empty cell passed as null therefore
            /// keeps a Guild_Skill value at 0 and Guild_Skill_Description at null.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kFieldInfo = GetType().GetField(strName);
                    if (kFieldInfo != null && kValue != null)
                        kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    Debug.LogError("SetValueException - Table_Guild::Guild_Buff::DataSegment / FieldName: " + strName
                                                                       + " / FieldValue: " + kValue.ToString()
                                                                       + " / ExceptionDesc: " + e.Message);
                }
            }
        #endregion

        #endregion
        }
    }
}
