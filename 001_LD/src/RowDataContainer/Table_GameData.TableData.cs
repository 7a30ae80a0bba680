/*
 * Names the sheets of one table and fetches a sheet by turning its enum member into the name that
 * GetSheetData looks up.
 */
namespace RowDataContainer
{
	using System;
	using System.Security.Cryptography;
	using ProtoBuf;

	[ProtoContract]
    public class Table_GameData : TableData 
	{
		[ProtoContract]
        public enum SheetType
        {
			LinkInfo = 0,
			StageInfo = 1,
			DungeonInfo = 2,
			StageItem = 3,
			StartLink = 4,
			DailyStage = 5,
			StageDesign = 6,
			ImmotalTempleMob = 7,
			RecoProperty = 8,
			FriendStage = 9,
			RecoSkill = 10,
        }
		
        public Table_GameData()
        {
        }
        
        public virtual SheetData GetSheetDataByType( Table_GameData.SheetType enSheetType )
        {
            // Enum.GetName gives e.g. "StageDesign" for 6, and null for an undefined value.
            return GetSheetData( Enum.GetName( typeof( Table_GameData.SheetType ), enSheetType ) );
        }
    }
}
