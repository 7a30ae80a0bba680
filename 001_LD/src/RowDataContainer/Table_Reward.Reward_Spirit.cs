/*
 * Keeps the spirit reward sheet, along with an index from item ID to row positions, and picks a
 * sheet out of the reward table by its enum name. A loader fills the index through
 * SetFieldValuesByMethodName. That method finds a public setter by name, converts the key and
 * value strings, and invokes the setter. GetRewardSpiritByItemID later turns the stored positions
 * back into rows through the base class's GetDataUnit. DataSegment is one row, which is filled
 * field by field by name.
 */
namespace RowDataContainer {
    using ICSharpCode.SharpZipLib;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    [ProtoBuf.ProtoContract]
    public class Reward_Spirit : SheetData
    {
        /// <summary>
        /// Each item ID maps to the row positions registered for it, in the order they were added,
        /// and protobuf tag 1 identifies this map when it is serialized.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<long, List<int>> dicRewardSpiritByItemIDRegistry = new Dictionary<long, List<int>>();

        /// <summary>
        /// Returns null when the map is null and also when the key was never registered. A found
        /// key can still give an empty chunk if GetDataUnit returns null for every stored position.
        /// </summary>
        public virtual ResultDataChunk GetRewardSpiritByItemID(long FindKey)
        {
            if (this.dicRewardSpiritByItemIDRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicRewardSpiritByItemIDRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            // Loops over a copy of the list, so a change to the list during the loop cannot
            // invalidate it. A position registered twice is looked up and added twice.
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// Looks the method up on the runtime type by its exact public name, for example
        /// "SetRewardSpiritByItemID" with a long key type. An unknown name does nothing. Conversion
        /// errors and exceptions from the invoked setter are logged and swallowed, not rethrown.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo method = base.GetType().GetMethod(strMethodName);
                if (method != null)
                {
                    object objKey = SheetData.ConvToSystemTypeObject(kTypeKey, strKey);
                    object objValue = SheetData.ConvToSystemTypeObject(kTypeValue, strValue);
                    method.Invoke(this, new object[] { objKey, objValue });
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("InvokeException - " + "Table_Reward::Reward_Spirit" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + exception.Message);
            }
        }

        /// <summary>
        /// Creates the map when it is null and a list on the first use of a key, then appends
        /// without any duplicate check.
        /// </summary>
        public virtual void SetRewardSpiritByItemID(long FindKey, int iDataIndex)
        {
            if (this.dicRewardSpiritByItemIDRegistry == null)
            {
                this.dicRewardSpiritByItemIDRegistry = new Dictionary<long, List<int>>();
            }
            List<int> list = null;
            if (!this.dicRewardSpiritByItemIDRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicRewardSpiritByItemIDRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        [ProtoBuf.ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// The tags run from 1 to 9 but are declared out of order. The tag numbers, not the
            /// declaration order, define the serialized layout.
            /// </summary>
            [ProtoBuf.ProtoMember(4)]
            public int Action;
            [ProtoBuf.ProtoMember(7)]
            public int Count;
            [ProtoBuf.ProtoMember(1)]
            public int Index;
            [ProtoBuf.ProtoMember(2)]
            public long ItemId;
            [ProtoBuf.ProtoMember(3)]
            public string ItemName;
            [ProtoBuf.ProtoMember(8)]
            public int Rate;
            [ProtoBuf.ProtoMember(9)]
            public int Sorting;
            [ProtoBuf.ProtoMember(5)]
            public int Type;
            [ProtoBuf.ProtoMember(6)]
            public long Value;

            /// <summary>
            /// Resolves a public field by its exact name and converts the value to that field's
            /// declared type. An unknown name or a null value leaves the field unchanged and logs
            /// nothing.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo field = base.GetType().GetField(strName);
                    if ((field != null) && (kValue != null))
                    {
                        field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError("SetValueException - " + "Table_Reward::Reward_Spirit" + "::" + "DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + exception.Message);
                }
            }
        }
    }

    [ProtoBuf.ProtoContract]
    public class Table_Reward : TableData
    {
        /// <summary>
        /// The lookup string is the member's name, so SheetType.Reward_Spirit becomes
        /// "Reward_Spirit". A value outside the enum makes Enum.GetName return null.
        /// </summary>
        public virtual SheetData GetSheetDataByType(SheetType enSheetType)
        {
            return base.GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
        }

        [ProtoBuf.ProtoContract]
        public enum SheetType
        {
            /// <summary>
            /// The members take the implicit values 0 to 4 in declaration order, so inserting or
            /// reordering a member renumbers every member after it.
            /// </summary>
            Reward,
            RankReward,
            Reward_Character,
            Reward_Jewel,
            Reward_Spirit
        }
    }
}
