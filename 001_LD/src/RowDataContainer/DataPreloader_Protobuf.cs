/*
 * Holds protobuf-net contracts for the rows and lookup indexes of the skill, soul-stone and spirit
 * tables. Each sheet class nests a DataSegment row whose public fields are filled one at a time by
 * name through reflection. Each sheet also keeps one or more registries that map a column value to
 * the list of row positions holding that value. Set* methods append a position to a key's list,
 * either when called directly or when reached by name through SetFieldValuesByMethodName with
 * string arguments. Get* methods turn a key's positions back into rows through GetDataUnit and
 * gather them in a ResultDataChunk, so lookups find nothing until registries are filled, and the
 * Table_* classes pick a sheet by the name of an enum member.
 */
namespace RowDataContainer
{
    /// <summary>
    /// Sheet whose rows are looked up through one long-keyed registry, filled with whatever key the
    /// caller passes to SetSkillInstanceEffectByIndex.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Skills_InstanceEffect : SheetData
    {
        /// <summary>
        /// One row of the sheet. The ProtoMember numbers, not field order or names, identify each
        /// field in the serialized data, so a number must never be changed or reused once data has
        /// been written with it, and a new field needs a fresh number.
        /// </summary>
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoBuf.ProtoMember(    1 )]public long    Skills_InstanceEffet_Index;
            [ProtoBuf.ProtoMember(    2 )]public string  Condition_Target;
            [ProtoBuf.ProtoMember(    3 )]public string  Condition_Type;
            /// <summary>
            /// Starts as a zero-length array, so a row whose condition values are never set gives
            /// loops zero elements instead of null.
            /// </summary>
            [ProtoBuf.ProtoMember(    4 )]public string[]  Condition_Value = new string[0];
            [ProtoBuf.ProtoMember(    5 )]public string  Target;
            [ProtoBuf.ProtoMember(    6 )]public string  Type;
            [ProtoBuf.ProtoMember(    7 )]public string[]  Value = new string[0];

            /// <summary>
            /// Parameterless constructor for protobuf-net and reflection-based creation; every
            /// column value arrives after construction.
            /// </summary>
            public DataSegment() { }

            /// <summary>
            /// Sets one column by the field's exact, case-sensitive name. For strName "Type",
            /// kValue goes through ConvToSystemTypeObject with typeof(string) and the result is
            /// stored in Type. An unknown name or a null kValue does nothing and logs nothing, so a
            /// misspelled column name silently leaves its field at the default.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Type.GetField(string) searches public fields only, so a column can map only
                    // to one of the public members declared above.
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    // A failed conversion or assignment is logged and swallowed. The field keeps
                    // its earlier value, and the caller goes on to the next column.
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_Skill::Skills_InstanceEffect::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>> dicSkillInstanceEffectByIndexRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

        /// <summary>
        /// The registry starts empty from its initializer; entries appear only through
        /// SetSkillInstanceEffectByIndex.
        /// </summary>
        public Skills_InstanceEffect() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSkillInstanceEffectByIndex(long FindKey)
        {
            // Returns null both when the registry is missing and when the key was never
            // registered, but returns a non-null, possibly empty chunk when the key exists.
            // Callers must test for null before they use the result.
            if (null == dicSkillInstanceEffectByIndexRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkillInstanceEffectByIndexRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            // The loop walks a copy of the list, so a position added under the same key while rows
            // are being fetched cannot raise a collection-modified exception.
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                // Positions with no row behind them, where GetDataUnit returns null, are dropped
                // quietly. With positions [0, 7] and only row 0 present, the chunk holds one unit.
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// Appends a row position under a key. Each key owns a list because several rows can share
        /// a key. The same position added twice is stored twice, and the Get method then returns
        /// that row twice. Positions keep insertion order, and that is the order in which rows come
        /// back.
        /// </summary>
        public virtual void SetSkillInstanceEffectByIndex(long FindKey, int iDataIndex)
        {
            // Recreates the registry if it was set to null, so registering still works in that
            // case.
            if (null == dicSkillInstanceEffectByIndexRegistry)
                dicSkillInstanceEffectByIndexRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkillInstanceEffectByIndexRegistry.TryGetValue(FindKey, out arrIndex))
            {
                // For the first position under a key, the list is created and stored before the
                // append, so the append below always targets the list held in the dictionary.
                arrIndex = new System.Collections.Generic.List<int>();
                dicSkillInstanceEffectByIndexRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// Lets a loader call a Set* method by name with text arguments. Take strMethodName
        /// "SetSkillInstanceEffectByIndex", kTypeKey typeof(long), strKey "3", kTypeValue
        /// typeof(int) and strValue "0": both strings are converted, and the call appends position
        /// 0 under key 3, provided ConvToSystemTypeObject returns objects of the requested types.
        /// An unknown method name does nothing and logs nothing.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // GetMethod finds public methods only. It throws AmbiguousMatchException if the
                // name is overloaded, and the catch below logs that.
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                // Invoke needs exactly as many arguments as the target declares, each of a
                // matching type. A mismatch raises ArgumentException or
                // TargetParameterCountException, which is logged below.
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // Exceptions thrown inside the invoked method arrive wrapped in
                // TargetInvocationException, so e.Message holds the wrapper's text and the inner
                // exception's message is not logged.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_Skill::Skills_InstanceEffect / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Summon sheet with one long-keyed registry, filled through SetSkill_SummonByIndex and read
    /// through GetSkill_SummonByIndex.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Skill_Summon : SheetData
    {
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoBuf.ProtoMember(    1 )]public long    Index;
            [ProtoBuf.ProtoMember(    2 )]public long    Monster_Index;
            [ProtoBuf.ProtoMember(    3 )]public int     Monster_Add_Level;
            /// <summary>
            /// Both skill lists start as empty arrays rather than null, so a row without skills
            /// iterates zero times.
            /// </summary>
            [ProtoBuf.ProtoMember(    4 )]public long[]  Monster_Skill = new long[0];
            [ProtoBuf.ProtoMember(    5 )]public long[]  Monster_Aura_Skill = new long[0];
            /// <summary>
            /// Scale and the four _C columns are floats, so their text goes through
            /// ConvToSystemTypeObject with typeof(float).
            /// </summary>
            [ProtoBuf.ProtoMember(    6 )]public float   Monster_Scale;
            [ProtoBuf.ProtoMember(    7 )]public string  Summon_Effect;
            [ProtoBuf.ProtoMember(    8 )]public float   Equipment_C;
            [ProtoBuf.ProtoMember(    9 )]public float   Jewel_Main_C;
            [ProtoBuf.ProtoMember(   10 )]public float   Jewel_Sub_C;
            [ProtoBuf.ProtoMember(   11 )]public float   Jewel_Enchant_C;

            public DataSegment() { }

            /// <summary>
            /// The declared type of the target field decides the conversion, so one setter serves
            /// long, int, float, string and long[] columns alike.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    // The message names Table_Skill and the sheet, which tells which table's load
                    // failed.
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_Skill::Skill_Summon::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>> dicSkill_SummonByIndexRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

        public Skill_Summon() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSkill_SummonByIndex(long FindKey)
        {
            // Null means there is no registry or no such key. An existing key yields a chunk even
            // when none of its positions resolves to a row.
            if (null == dicSkill_SummonByIndexRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkill_SummonByIndexRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                // If several rows were registered under one key, all of them are returned in
                // registration order.
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// Call once per row with its key and position. Calling again with the same pair stores a
        /// duplicate.
        /// </summary>
        public virtual void SetSkill_SummonByIndex(long FindKey, int iDataIndex)
        {
            if (null == dicSkill_SummonByIndexRegistry)
                dicSkill_SummonByIndexRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkill_SummonByIndexRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSkill_SummonByIndexRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// strMethodName must name a public method of this class with two parameters matching
        /// kTypeKey and kTypeValue, such as SetSkill_SummonByIndex with long and int.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // Logs the failing method's key and value types with the raw strings, so a bad
                // cell can be traced.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_Skill::Skill_Summon / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Starter sheet whose registry is named for SkillID, so a lookup takes a key value and may
    /// return several starter rows.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Skill_Starter : SheetData
    {
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoBuf.ProtoMember(    1 )]public long    Index;
            [ProtoBuf.ProtoMember(    2 )]public int     StarterType;
            [ProtoBuf.ProtoMember(    3 )]public int     SkillType;
            [ProtoBuf.ProtoMember(    4 )]public long    SkillID;
            /// <summary>
            /// StarterGroupIndex is a long, the same type as the key of Skill_Combo_Group's
            /// registry.
            /// </summary>
            [ProtoBuf.ProtoMember(    5 )]public long    StarterGroupIndex;
            /// <summary>
            /// Recommendation lists start empty rather than null.
            /// </summary>
            [ProtoBuf.ProtoMember(    6 )]public long[]  Recommend_SkillID = new long[0];
            [ProtoBuf.ProtoMember(    7 )]public long[]  Recommend_SkillAuraID = new long[0];

            public DataSegment() { }

            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Only public fields of this DataSegment are reachable by name.
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_Skill::Skill_Starter::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>> dicSkill_StarterBySkillIDRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

        public Skill_Starter() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSkill_StarterBySkillID(long FindKey)
        {
            // Returns null for an unregistered key and a chunk otherwise.
            if (null == dicSkill_StarterBySkillIDRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkill_StarterBySkillIDRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            // A snapshot of the positions is iterated, not the live list.
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// The key is whatever the caller passes. Nothing ties it to the row's SkillID field, so
        /// registration must pass that column for GetSkill_StarterBySkillID to mean a skill-id
        /// lookup.
        /// </summary>
        public virtual void SetSkill_StarterBySkillID(long FindKey, int iDataIndex)
        {
            if (null == dicSkill_StarterBySkillIDRegistry)
                dicSkill_StarterBySkillIDRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkill_StarterBySkillIDRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSkill_StarterBySkillIDRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// Reached with strMethodName "SetSkill_StarterBySkillID" and types long and int to
        /// register a row from text.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // Failures are logged, and the loader continues.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_Skill::Skill_Starter / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Combo-group sheet indexed under StarterGroupIndex keys, so one lookup can return every group
    /// row registered under a starter group value.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Skill_Combo_Group : SheetData
    {
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoBuf.ProtoMember(    1 )]public long  Index;
            [ProtoBuf.ProtoMember(    2 )]public long  StarterGroupIndex;
            /// <summary>
            /// Evolution_Group_Index is an int, while the other index columns here are long.
            /// </summary>
            [ProtoBuf.ProtoMember(    3 )]public int   Evolution_Group_Index;
            [ProtoBuf.ProtoMember(    4 )]public int   Gain_Grade;
            [ProtoBuf.ProtoMember(    5 )]public int   StarterSkillType;
            [ProtoBuf.ProtoMember(    6 )]public long  StarterSkillID;

            public DataSegment() { }

            /// <summary>
            /// The same name-driven setter; all six columns are value types, so a null kValue
            /// leaves them at zero.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_Skill::Skill_Combo_Group::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>> dicSkill_Combo_GroupByStarterGroupIndexRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

        public Skill_Combo_Group() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSkill_Combo_GroupByStarterGroupIndex(long FindKey)
        {
            // Null for a missing registry or key; a key whose positions all fail to resolve gives
            // an empty chunk instead.
            if (null == dicSkill_Combo_GroupByStarterGroupIndexRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkill_Combo_GroupByStarterGroupIndexRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                // Each stored position is resolved separately, and unresolved ones are skipped.
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// A key can hold any number of positions, each appended in call order.
        /// </summary>
        public virtual void SetSkill_Combo_GroupByStarterGroupIndex(long FindKey, int iDataIndex)
        {
            if (null == dicSkill_Combo_GroupByStarterGroupIndexRegistry)
                dicSkill_Combo_GroupByStarterGroupIndexRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSkill_Combo_GroupByStarterGroupIndexRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSkill_Combo_GroupByStarterGroupIndexRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// The two converted strings become the key and position passed to the named Set method.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // The original exception text is logged, and the call returns normally.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_Skill::Skill_Combo_Group / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Table grouping the skill sheets. A sheet is fetched by the text name of a SheetType member.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Table_Skill : TableData
    {
        /// <summary>
        /// Each member's name must equal the sheet name that GetSheetData expects, because lookup
        /// passes the name text. The enum is also a protobuf contract, so its numeric values,
        /// Skills = 0 through Skill_Combo_Group = 12, are what gets written, and inserting a member
        /// mid-list shifts every later number.
        /// </summary>
        [ProtoBuf.ProtoContract]
        public enum SheetType
        {
            Skills,
            Skills_Apply,
            Skills_Use,
            Skills_Target,
            Skills_TypeLevel,
            Buffs,
            Skills_Aura,
            Skills_Aura_Apply,
            Skills_Upgrade,
            /// <summary>
            /// These last four names match the sheet class names declared in this namespace.
            /// </summary>
            Skills_InstanceEffect,
            Skill_Summon,
            Skill_Starter,
            Skill_Combo_Group
        }

        /// <summary>
        /// Calls the base constructor with no added setup.
        /// </summary>
        public Table_Skill() : base() { }
        
        // === Search Member Functions

        public virtual SheetData GetSheetDataByType(Table_Skill.SheetType enSheetType)
        {
            // Enum.GetName turns SheetType.Skill_Starter into "Skill_Starter" for GetSheetData,
            // and a value outside the enum gives null. The result is typed as SheetData, so
            // callers cast to the concrete sheet class to reach its Get* methods.
            return GetSheetData(System.Enum.GetName(typeof(Table_Skill.SheetType), enSheetType));
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Soul-stone sheet with two independent int-keyed registries. A row can be registered in both,
    /// with one Set call per registry.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SoulStone : SheetData
    {
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            /// <summary>
            /// Every column is an int, so each value is converted with typeof(int).
            /// </summary>
            [ProtoBuf.ProtoMember(    1 )]public int  Index;
            [ProtoBuf.ProtoMember(    2 )]public int  Check_Type;
            [ProtoBuf.ProtoMember(    3 )]public int  Value1;
            [ProtoBuf.ProtoMember(    4 )]public int  Value2;
            [ProtoBuf.ProtoMember(    5 )]public int  Count;
            [ProtoBuf.ProtoMember(    6 )]public int  IsBroadCast;

            public DataSegment() { }

            /// <summary>
            /// Same reflection setter; with only value-type fields, a skipped column stays 0.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_SoulStone::SoulStone::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> dicSoulStoneByCheckTypeRegistry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
        /// <summary>
        /// Second registry, keyed by Value1. It is independent of the Check_Type registry, so
        /// filling one leaves the other untouched.
        /// </summary>
        [ProtoBuf.ProtoMember(    2 )]public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> dicSoulStoneByValue1Registry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

        public SoulStone() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSoulStoneByCheckType(int FindKey)
        {
            // Looks up by Check_Type keys and returns null when that registry has no entry.
            if (null == dicSoulStoneByCheckTypeRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSoulStoneByCheckTypeRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// Appends the position under its key in the Check_Type registry only.
        /// </summary>
        public virtual void SetSoulStoneByCheckType(int FindKey, int iDataIndex)
        {
            if (null == dicSoulStoneByCheckTypeRegistry)
                dicSoulStoneByCheckTypeRegistry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSoulStoneByCheckTypeRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSoulStoneByCheckTypeRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        public virtual ResultDataChunk GetSoulStoneByValue1(int FindKey)
        {
            // Same lookup over the Value1 registry. If rows at positions 2 and 5 were registered
            // under key 10, GetSoulStoneByValue1(10) returns those two rows in that order.
            if (null == dicSoulStoneByValue1Registry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSoulStoneByValue1Registry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// Appends the position under its key in the Value1 registry only.
        /// </summary>
        public virtual void SetSoulStoneByValue1(int FindKey, int iDataIndex)
        {
            if (null == dicSoulStoneByValue1Registry)
                dicSoulStoneByValue1Registry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSoulStoneByValue1Registry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSoulStoneByValue1Registry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// Either registry can be filled through here, since strMethodName selects
        /// SetSoulStoneByCheckType or SetSoulStoneByValue1, both taking (int, int).
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // The log names Table_SoulStone as owner.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_SoulStone::SoulStone / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Table with a single sheet, selected through its enum.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Table_SoulStone : TableData
    {
        [ProtoBuf.ProtoContract]
        public enum SheetType
        {
            /// <summary>
            /// Has value 0, and its name "SoulStone" is the text passed to GetSheetData.
            /// </summary>
            SoulStone
        }

        public Table_SoulStone() : base() { }
        
        // === Search Member Functions

        public virtual SheetData GetSheetDataByType(Table_SoulStone.SheetType enSheetType)
        {
            // Converts the enum member to its name and looks up that sheet; an undefined value
            // gives a null name.
            return GetSheetData(System.Enum.GetName(typeof(Table_SoulStone.SheetType), enSheetType));
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Spirit sheet with a long-keyed registry for IDs and an int-keyed one for Useable values.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Spirit : SheetData
    {
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoBuf.ProtoMember(    1 )]public long    Spirit_ID;
            [ProtoBuf.ProtoMember(    2 )]public string  Name;
            [ProtoBuf.ProtoMember(    3 )]public int     Useable;
            [ProtoBuf.ProtoMember(    4 )]public int     Grade;
            [ProtoBuf.ProtoMember(    5 )]public string  Thumbnail;
            [ProtoBuf.ProtoMember(    6 )]public string  Spirit_Icon;
            [ProtoBuf.ProtoMember(    7 )]public string  Effect;
            [ProtoBuf.ProtoMember(    8 )]public string  Description;
            [ProtoBuf.ProtoMember(    9 )]public long    Skill_Aura_ID;
            /// <summary>
            /// ExpGroup is an int, the same type as the key of Spirit_Level's registry.
            /// </summary>
            [ProtoBuf.ProtoMember(   10 )]public int     ExpGroup;

            public DataSegment() { }

            /// <summary>
            /// Name, Thumbnail and the other string columns receive text, and numeric columns
            /// receive converted values.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_Spirit::Spirit::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>> dicSpiritByIDRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();
        /// <summary>
        /// Keyed by the int Useable column. Any number of rows can share one key here.
        /// </summary>
        [ProtoBuf.ProtoMember(    2 )]public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> dicSpiritByUseableRegistry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

        public Spirit() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSpiritByID(long FindKey)
        {
            // Returns null when the ID registry is missing or has no entry for the key.
            if (null == dicSpiritByIDRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSpiritByIDRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// The key is the caller's. Nothing checks it against Spirit_ID.
        /// </summary>
        public virtual void SetSpiritByID(long FindKey, int iDataIndex)
        {
            if (null == dicSpiritByIDRegistry)
                dicSpiritByIDRegistry = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSpiritByIDRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSpiritByIDRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        public virtual ResultDataChunk GetSpiritByUseable(int FindKey)
        {
            // The Useable lookup follows the same rules: null for an absent key, and rows in
            // registration order otherwise.
            if (null == dicSpiritByUseableRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSpiritByUseableRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// Appends to the Useable registry, creating the key's list on first use.
        /// </summary>
        public virtual void SetSpiritByUseable(int FindKey, int iDataIndex)
        {
            if (null == dicSpiritByUseableRegistry)
                dicSpiritByUseableRegistry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSpiritByUseableRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSpiritByUseableRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// Accepts SetSpiritByID with long and int types or SetSpiritByUseable with int and int.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // Logs with the Table_Spirit prefix and swallows the exception.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_Spirit::Spirit / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}

namespace RowDataContainer
{
    /// <summary>
    /// Spirit level sheet keyed by ExpGroup, so one lookup returns every level row registered under
    /// that group value, in registration order.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Spirit_Level : SheetData
    {
        [ProtoBuf.ProtoContract]
        public class DataSegment : DataUnit
        {
            [ProtoBuf.ProtoMember(    1 )]public int  Index;
            [ProtoBuf.ProtoMember(    2 )]public int  ExpGroup;
            [ProtoBuf.ProtoMember(    3 )]public int  Spirit_level;
            [ProtoBuf.ProtoMember(    4 )]public int  Need_Exp;
            [ProtoBuf.ProtoMember(    5 )]public int  Accum_Need_Exp;
            [ProtoBuf.ProtoMember(    6 )]public int  Give_Exp;
            [ProtoBuf.ProtoMember(    7 )]public int  Aura_Level;

            public DataSegment() { }

            /// <summary>
            /// The same by-name setter, used for the seven int columns.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo aInfo = GetType().GetField(strName);
                    if (null != aInfo && null != kValue)
                        aInfo.SetValue(this, ConvToSystemTypeObject(aInfo.FieldType, kValue));
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(string.Format("SetValueException - Table_Spirit::Spirit_Level::DataSegment / FieldName: {0} / FieldValue: {1} / ExceptionDesc: {2}", strName, kValue.ToString(), e.Message));
                }
            }
        }

        // === Search Member Variables

        [ProtoBuf.ProtoMember(    1 )]public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> dicSpirit_LevelByExpGroupRegistry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

        public Spirit_Level() { }

        // === Search Member Functions

        public virtual ResultDataChunk GetSpirit_LevelByExpGroup(int FindKey)
        {
            // Returns null when the registry is missing or the group was never registered.
            if (null == dicSpirit_LevelByExpGroupRegistry)
                return null;

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSpirit_LevelByExpGroupRegistry.TryGetValue(FindKey, out arrIndex))
                return null;

            var aResult = new ResultDataChunk();
            // Iterates a copied array of positions.
            int[] arrIntIndex = arrIndex.ToArray();
            foreach (int iIndex in arrIntIndex)
            {
                var aData = GetDataUnit(iIndex);
                if (null != aData)
                    aResult.AddDataUnit(aData);
            }

            return aResult;
        }

        /// <summary>
        /// Appends one position under its ExpGroup key. Repeated calls with the same pair store
        /// duplicates.
        /// </summary>
        public virtual void SetSpirit_LevelByExpGroup(int FindKey, int iDataIndex)
        {
            if (null == dicSpirit_LevelByExpGroupRegistry)
                dicSpirit_LevelByExpGroupRegistry = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

            System.Collections.Generic.List<int> arrIndex = null;
            if (false == dicSpirit_LevelByExpGroupRegistry.TryGetValue(FindKey, out arrIndex))
            {
                arrIndex = new System.Collections.Generic.List<int>();
                dicSpirit_LevelByExpGroupRegistry.Add(FindKey, arrIndex);
            }

            arrIndex.Add(iDataIndex);
        }

        /// <summary>
        /// Routes a text-driven call, typically to SetSpirit_LevelByExpGroup with int and int.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo aInfo = GetType().GetMethod(strMethodName);
                if (null != aInfo)
                    aInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (System.Exception e)
            {
                // The log carries both type names and the raw strings.
                UnityEngine.Debug.LogError(string.Format("InvokeException - Table_Spirit::Spirit_Level / TypeKey: {0} / Key: {1} / TypeValue: {2} / Value: {3} / ExceptionDesc: {4}", kTypeKey.ToString(), strKey, kTypeValue.ToString(), strValue, e.Message));
            }
        }

    }
}
