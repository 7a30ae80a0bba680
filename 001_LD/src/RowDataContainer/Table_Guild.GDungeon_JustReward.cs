/*
 * Stores the rows of one guild sheet and lets them be looked up by StageID, and declares the table
 * type that hands out its sheets by enum. SetFieldValuesByMethodName takes a method name and two
 * strings, converts the strings and invokes a method such as SetGDungeon_JustRewardByStageID,
 * which appends a row index under its key. GetGDungeon_JustRewardByStageID later turns that index
 * list back into data units through GetDataUnit. The registry is a proto member, so it is
 * serialized together with the sheet.
 */
using System.Collections.Generic;
using ProtoBuf;
	
namespace RowDataContainer
{
    /// <summary>
    /// 기획테이블명: Table_Guild.xlsx
    /// 생성된 클래스: GDungeon_JustReward
    /// </summary>
    [ProtoContractAttribute()]
    public class GDungeon_JustReward : SheetData
    {

        /// <summary>
        /// Maps each StageID to the indexes of the rows that carry it, in the order they were
        /// registered; one StageID can own several rows, which is why the value is a list.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<int, List<int>> dicGDungeon_JustRewardByStageIDRegistry = new Dictionary<int, List<int>>();

        public GDungeon_JustReward() { }


        public virtual ResultDataChunk GetGDungeon_JustRewardByStageID(int FindKey)
        {
            // A null registry returns null, the same result as a missing key, so callers cannot
            // tell the two cases apart.
            if(null == dicGDungeon_JustRewardByStageIDRegistry)
                return null;
            
            List<int> listIndex = null;
            if (false == dicGDungeon_JustRewardByStageIDRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // Loops over an array copy of the list. Indexes that GetDataUnit returns null for are
            // skipped, so a key whose rows all fail yields an empty chunk rather than null.
            // Example: with a registry of {7: [0, 4]}, a lookup of 7 adds row 0 and then row 4.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        /// <summary>
        /// Nothing checks for duplicates: registering (7, 4) twice stores [4, 4], and the getter
        /// then adds that row twice.
        /// </summary>
        public virtual void SetGDungeon_JustRewardByStageID(int FindKey, int iDataIndex)
        {
            if(null == dicGDungeon_JustRewardByStageIDRegistry)
                dicGDungeon_JustRewardByStageIDRegistry = new Dictionary<int, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicGDungeon_JustRewardByStageIDRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicGDungeon_JustRewardByStageIDRegistry.Add(FindKey, listIndex);
            }
            
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // GetMethod(string) matches a public method by its exact, case-sensitive name and
                // returns null when none exists, in which case nothing happens. The key is
                // converted before the value to match the (key, index) parameter order of the Set
                // method.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Guild::GDungeon_JustReward / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        /// <summary>
        /// The tag numbers identify the fields in the serialized stream, so renumbering or reusing
        /// a tag makes existing data load into the wrong field.
        /// </summary>
        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            [ProtoMemberAttribute(1)]
            public int StageID;
            [ProtoMemberAttribute(2)]
            public float Reward_Rate;
            [ProtoMemberAttribute(3)]
            public int Reward_Max;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // GetField matches public fields by their exact name, so a column must be
                    // spelled StageID, Reward_Rate or Reward_Max to be set. An unknown name or a
                    // null value leaves the field at its default.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Guild::GDungeon_JustReward::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}


	}


    /// <summary>
    /// 기획테이블명: Table_Guild.xlsx
    /// 생성된 클래스: Table_Guild
    /// </summary>
    [ProtoContractAttribute()]
    public class Table_Guild : TableData
    {

        [ProtoContractAttribute()]
        public enum SheetType
        {
            GuildMain,
            Guild_Buff,
            GDungeon_JustReward,
            
        }

        public Table_Guild() { }

        /// <summary>
        /// Enum.GetName turns the member into its name, and that name is the key passed to
        /// GetSheetData. Each member name must therefore equal a sheet name exactly, and an
        /// undefined enum value yields a null name.
        /// </summary>
        public virtual SheetData GetSheetDataByType(Table_Guild.SheetType enSheetType)
        {
            return GetSheetData(System.Enum.GetName(typeof(Table_Guild.SheetType), enSheetType));
        }

    }

}
