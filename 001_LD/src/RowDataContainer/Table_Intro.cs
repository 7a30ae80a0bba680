/*
 * Holds three sheets of the intro table, Intro, Tutorial_Intro_ChaData and Introtex, plus the
 * Table_Intro type that returns them by enum. The first two keep a proto-serialized registry from
 * a key (an int Index or a long ClassID) to row indexes. SetFieldValuesByMethodName fills that
 * registry by resolving a Set method by name and invoking it with converted strings, and the
 * matching Get method rebuilds a ResultDataChunk from the stored indexes. Introtex keeps no
 * registry of its own, and its rows are filled field by field through SetFieldValueByName like the
 * others.
 */
using System.Collections.Generic;
using ProtoBuf;
	
namespace RowDataContainer
{
    /// <summary>
    /// 기획테이블명: Table_Intro.xlsx
    /// 생성된 클래스: Intro
    /// </summary>
    [ProtoContractAttribute()]
    public class Intro : SheetData
    {

        /// <summary>
        /// Each Index value maps to the positions of its rows, kept in registration order. The list
        /// allows several rows to share one Index.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<int, List<int>> dicIntroByIndexRegistry = new Dictionary<int, List<int>>();

        public Intro() { }


        public virtual ResultDataChunk GetIntroByIndex(int FindKey)
        {
            // Both a null registry and an unknown key give null. A key that is present but whose
            // rows all fail to resolve gives an empty chunk instead.
            if(null == dicIntroByIndexRegistry)
                return null;
            
            List<int> listIndex = null;
            if (false == dicIntroByIndexRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // ToArray iterates over a snapshot of the list, so adding to the same key during the
            // loop cannot break the enumeration. Example: with a registry of {1: [2, 3]}, if
            // GetDataUnit returns null for 3, the chunk holds only row 2.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        public virtual void SetIntroByIndex(int FindKey, int iDataIndex)
        {
            // The registry is created here if it was null, so registration works even when the
            // getter would have returned null.
            if(null == dicIntroByIndexRegistry)
                dicIntroByIndexRegistry = new Dictionary<int, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicIntroByIndexRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicIntroByIndexRegistry.Add(FindKey, listIndex);
            }
            
            // Indexes are appended without a duplicate check, so the same pair registered twice is
            // returned twice.
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // The name must match a public method exactly. A name that resolves to nothing is
                // silently ignored, while a conversion or invocation exception is caught and
                // logged with both raw strings, so loading continues after a bad cell.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Intro::Intro / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            /// <summary>
            /// Tags 1–7 follow the field order; existing serialized data depends on these numbers
            /// staying fixed.
            /// </summary>
            [ProtoMemberAttribute(1)]
            public int Index;
            [ProtoMemberAttribute(2)]
            public int PositionType;
            [ProtoMemberAttribute(3)]
            public string Image;
            [ProtoMemberAttribute(4)]
            public string Name;
            [ProtoMemberAttribute(5)]
            public int ImagePosition;
            [ProtoMemberAttribute(6)]
            public string Story;
            [ProtoMemberAttribute(7)]
            public int FullSkip;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // GetField is case-sensitive, so a column name must match Index, PositionType,
                    // Image, Name, ImagePosition, Story or FullSkip exactly.
                    // ConvToSystemTypeObject is asked to produce the field's own declared type.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Intro::Intro::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}

    }

    
    /// <summary>
    /// 기획테이블명: Table_Intro.xlsx
    /// 생성된 클래스: Tutorial_Intro_ChaData
    /// </summary>
    [ProtoContractAttribute()]
    public class Tutorial_Intro_ChaData : SheetData
    {

        /// <summary>
        /// Uses long keys, unlike Intro's int keys, so the FindKey types of both accessors and the
        /// key type passed to SetFieldValuesByMethodName must stay long.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<long, List<int>> dicTutorialIntroChaDataByClassIDRegistry = new Dictionary<long, List<int>>();

        public Tutorial_Intro_ChaData() { }


        public virtual ResultDataChunk GetTutorialIntroChaDataByClassID(long FindKey)
        {
            if(null == dicTutorialIntroChaDataByClassIDRegistry)
                return null;
            
            List<int> listIndex = null;
            // An unregistered ClassID returns null, not an empty chunk.
            if (false == dicTutorialIntroChaDataByClassIDRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // Rows come back in the order their indexes were registered for this ClassID.
            // Unresolved indexes are dropped without any message.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        public virtual void SetTutorialIntroChaDataByClassID(long FindKey, int iDataIndex)
        {
            // The registry is created on demand if it was null, and each new ClassID gets its own
            // list before the first index is appended.
            if(null == dicTutorialIntroChaDataByClassIDRegistry)
                dicTutorialIntroChaDataByClassIDRegistry = new Dictionary<long, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicTutorialIntroChaDataByClassIDRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicTutorialIntroChaDataByClassIDRegistry.Add(FindKey, listIndex);
            }
            
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // Invoking with keys converted through kTypeKey only works when that type yields a
                // long, because the Set method here takes a long key.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Intro::Tutorial_Intro_ChaData / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            [ProtoMemberAttribute(1)]
            public long classid;
            [ProtoMemberAttribute(2)]
            public int level;
            [ProtoMemberAttribute(3)]
            public long Skill1;
            [ProtoMemberAttribute(4)]
            public int SkillLevel1;
            [ProtoMemberAttribute(5)]
            public long Skill2;
            [ProtoMemberAttribute(6)]
            public int SkillLevel2;
            [ProtoMemberAttribute(7)]
            public long Skill3;
            [ProtoMemberAttribute(8)]
            public int SkillLevel3;
            /// <summary>
            /// Starts as an empty dictionary, so a row whose Aura column is never set reads as
            /// empty rather than null. A set value replaces this instance with whatever
            /// ConvToSystemTypeObject returns.
            /// </summary>
            [ProtoMemberAttribute(9)]
            public Dictionary<long, int> Aura = new Dictionary<long, int>();
            [ProtoMemberAttribute(10)]
            public int PartsLevel;
            [ProtoMemberAttribute(11)]
            public int PartsEnchant;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Field names here are lowercase (classid, level), and because matching is
                    // exact, a column spelled ClassID would not be set.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Intro::Tutorial_Intro_ChaData::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}

    }

    
    /// <summary>
    /// 기획테이블명: Table_Intro.xlsx
    /// 생성된 클래스: Introtex
    /// </summary>
    [ProtoContractAttribute()]
    public class Introtex : SheetData
    {

        /// <summary>
        /// Introtex declares no Set or Get method, so a method name sent to
        /// SetFieldValuesByMethodName only resolves if the type inherits a matching public method.
        /// </summary>
        public Introtex() { }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Intro::Introtex / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            /// <summary>
            /// Tags 1–6 are numbered independently of Intro's DataSegment; the two share field
            /// names but not tag positions.
            /// </summary>
            [ProtoMemberAttribute(1)]
            public int Index;
            [ProtoMemberAttribute(2)]
            public string Image;
            [ProtoMemberAttribute(3)]
            public string Name;
            [ProtoMemberAttribute(4)]
            public int ImagePosition;
            [ProtoMemberAttribute(5)]
            public string DirectionLink;
            [ProtoMemberAttribute(6)]
            public string Story;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Intro::Introtex::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}


    }


    /// <summary>
    /// 기획테이블명: Table_Intro.xlsx
    /// 생성된 클래스: Table_Intro
    /// </summary>
    [ProtoContractAttribute()]
    public class Table_Intro : TableData
    {

        /// <summary>
        /// The members have the implicit values 0, 1 and 2. Reordering them changes those numbers,
        /// and changing a name changes the sheet key produced by GetSheetDataByType.
        /// </summary>
        [ProtoContractAttribute()]
        public enum SheetType
        {
            Intro,
            Tutorial_Intro_ChaData,
            Introtex,
            
        }

        public Table_Intro() { }

        /// <summary>
        /// The enum name, for example "Introtex", is the only link to the stored sheet, so the
        /// lookup key comes from the member name and not its number.
        /// </summary>
        public virtual SheetData GetSheetDataByType(Table_Intro.SheetType enSheetType)
        {
            return GetSheetData(System.Enum.GetName(typeof(Table_Intro.SheetType), enSheetType));
        }

    }

}
