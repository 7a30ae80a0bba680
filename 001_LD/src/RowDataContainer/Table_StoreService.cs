/*
 * Looks up this table's only sheet by passing the StoreService member's name to the inherited
 * GetSheetData.
 */
using RowDataContainer;
using System;
using ProtoBuf;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RowDataContainer
{
	[global::ProtoBuf.ProtoContract()]
	public class Table_StoreService : TableData
	{
		[global::ProtoBuf.ProtoContract ()]
		public enum SheetType
		{
			StoreService,
			
		}
		
		public virtual SheetData GetSheetDataByType( SheetType enSheetType )
		{
			return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
		}
	}
}
