/*
 * Table data with two sheets; GetSheetDataByType looks a sheet up by enum member name, so
 * PRICE_RATE asks for "PRICE_RATE".
 */
using System;
using ProtoBuf;

namespace RowDataContainer
{
  [ProtoContract()]
  public class Table_VIP : TableData
  {
    [ProtoContract()]
    public enum SheetType
    {
      VIP = 0,
      PRICE_RATE = 1,
    }
    public Table_VIP()
    {
    }


    public virtual SheetData GetSheetDataByType(SheetType enSheetType)
    {
      return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
    }
  }
}
