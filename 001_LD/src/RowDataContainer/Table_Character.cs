using System;
using System.IO;
using System.Collections.Generic;
using ProtoBuf;
using RowDataContainer;

using UnityEngine;

/// <summary>
/// Data class. Define DataSegment and SheetData.
/// </summary>
namespace RowDataContainer
{
	///  FileName : Char_Skill;Char_EXP;Char_Stat;Evolution_Grade_Bonus;Char_Change;Char_Change_Image
	///  SheetName : Char_Skill;Char_EXP;Char_Stat;Evolution_Grade_Bonus;Char_Change;Char_Change_Image
	[ProtoContract]
	public class Table_Character : TableData
	{
		/// <summary>
		/// Sheet List in File Define Enumerator.
		/// </summary>
		[ProtoContract]
		public enum SheetType
		{
			/// <summary>
			/// Sheets are resolved by the enum member's name, so renaming a member breaks the
			/// lookup of its sheet.
			/// </summary>
			Char_Evol_List,
			Char_List,
			Char_Type_ID,
			Char_Category,
			Char_Enc_List,
			Evolution_Grade,
			Char_BasicParts,
			MonsterParameter,
			Char_Skill,
			Char_EXP,
			Char_Stat,
			Evolution_Grade_Bonus,
			Char_Change,
			Char_Change_Image,
		}

		public Table_Character() {
		}

		/// <summary>
		/// Maps the enum to its name, e.g. SheetType.Char_EXP to "Char_EXP", and returns the sheet
		/// stored under that name.
		/// </summary>
		public virtual SheetData GetSheetDataByType( SheetType enSheetType ) {
			return GetSheetData( Enum.GetName(typeof(SheetType), enSheetType));
		}

	}

}
