/*
 * Gives typed access to this table's sheets. The text of an enum member's name is the key passed
 * to the inherited GetSheetData.
 */
using RowDataContainer;
using System;
using ProtoBuf;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RowDataContainer
{
    [global::ProtoBuf.ProtoContract]
    public class Table_Spirit : TableData
    {
        [global::ProtoBuf.ProtoContract]
        public enum SheetType
        {
            Spirit,
            Spirit_Level,
            SpiritExchangePrice,
        }

        public virtual SheetData GetSheetDataByType(SheetType enSheetType)
        {
            // An undefined enum value yields a null name.
            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
        }
    }
}
