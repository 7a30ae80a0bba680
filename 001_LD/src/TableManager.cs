/*
 * Static lookup layer over the game's spreadsheet data held in the GameManager repository. Nearly
 * every public method fetches one named sheet from a table group, runs a keyed query on it, and
 * returns either the first matching row or all matching rows as a typed array. It returns null, 0,
 * false or an empty collection when the repository, the sheet or a match is absent. Higher-level
 * helpers chain these lookups and then filter, deduplicate, sort or scan the arrays for a second
 * key, a maximum or a level bracket. Several sheets are copied lazily into static dictionaries on
 * first use, and Clear empties most of them. LoadLookupTable and LoadBpTable bring in two further
 * data sources from outside the sheets.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;
using LD;

// To handle data related to the game table.
public class TableManager
{
    /// <summary>
    /// Shop and character lookup table installed by LoadLookupTable and read by the lucky-box and
    /// mileage helpers. It is null until that call and again after Clear, and those helpers
    /// dereference it directly.
    /// </summary>
    public static LookUpTable CharacterGetTable;
    /// <summary>
    /// Decoded result of the last LoadBpTable call. Clear does not reset it, so it survives a Clear
    /// and is replaced only by the next LoadBpTable.
    /// </summary>
    public static BpRef BpTable;
    /// <summary>
    /// Returns the first DungeonInfo row the sheet's own id query yields for DungeonID, or null
    /// when the repository, the sheet or the row is missing. GetTodayWeeklyDungeonData relies on
    /// this single-row form.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment GetDungeonInfoByDungeonID(long DungeonID)
    {
        // Every sheet lookup in this class starts with this guard. Without a repository, the
        // method returns null and never touches sheet data.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // The `as` cast yields null rather than throwing when the named sheet is missing or is
            // of another type. The next line turns that case into a null result.
            RowDataContainer.DungeonInfo o2DetungeonInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DungeonInfo") as RowDataContainer.DungeonInfo;
            if (o2DetungeonInfo == null) return null;

            RowDataContainer.ResultDataChunk resultDungeonInfo = o2DetungeonInfo.GetDungeonInfoByDungeonID(DungeonID);

            // A null chunk and an empty chunk are treated alike, so callers cannot tell "no sheet"
            // from "no matching row".
            if (resultDungeonInfo != null && resultDungeonInfo.GetDataUnitCount() > 0)
            {
                // Only the first unit of the chunk is used. Any further rows with the same id are
                // ignored.
                return resultDungeonInfo.GetDataUnit(0) as RowDataContainer.DungeonInfo.DataSegment;
            }

        }

        return null;
    }
    /// <summary>
    /// Returns every DungeonInfo row of the given DungeonType as a typed array, or null when
    /// nothing matches. It never returns an empty array.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment[] GetDungeonInfoByType(int DungeonType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DungeonInfo o2DetungeonInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DungeonInfo") as RowDataContainer.DungeonInfo;
            if (o2DetungeonInfo == null) return null;

            RowDataContainer.ResultDataChunk resultDungeonInfo = o2DetungeonInfo.GetDungeonInfoByType(DungeonType);

            if (resultDungeonInfo != null && resultDungeonInfo.GetDataUnitCount() > 0)
            {
                return resultDungeonInfo.GetDataUnitsToArrayByType<RowDataContainer.DungeonInfo.DataSegment>();
            }

        }

        return null;
    }
    /// <summary>
    /// Returns every DungeonInfo row with the given Difficulty, or null when there is none.
    /// GetDungeonInfoByTypeAndDifficulty builds on this query.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment[] GetDungeonInfoByDifficulty(int Difficulty)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DungeonInfo o2DetungeonInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DungeonInfo") as RowDataContainer.DungeonInfo;
            if (o2DetungeonInfo == null) return null;

            RowDataContainer.ResultDataChunk resultDungeonInfo = o2DetungeonInfo.GetDungeonInfoByDifficulty(Difficulty);

            if (resultDungeonInfo != null && resultDungeonInfo.GetDataUnitCount() > 0)
            {
                return resultDungeonInfo.GetDataUnitsToArrayByType<RowDataContainer.DungeonInfo.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Narrows by two keys with one sheet query: it asks the sheet for the difficulty and then
    /// filters the result by Type in memory. Example: if difficulty 2 yields rows of types 1, 1 and
    /// 3, a request for type 1 returns those two rows. A request for type 5 returns an empty array,
    /// while an unknown difficulty returns null.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment[] GetDungeonInfoByTypeAndDifficulty(int DungeonType, int Difficulty)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // The difficulty query goes through the public helper, so this method repeats the same
            // null-on-empty rule for the first key.
            RowDataContainer.DungeonInfo.DataSegment[] dataSegment = GetDungeonInfoByDifficulty(Difficulty);
            if (dataSegment != null)
            {
                List<RowDataContainer.DungeonInfo.DataSegment> resultList = new List<RowDataContainer.DungeonInfo.DataSegment>();
                foreach (var item in dataSegment)
                {
                    if (item.Type == DungeonType)
                    {
                        resultList.Add(item);
                    }
                }
                // When rows exist for the difficulty but none has the requested Type, this returns
                // an empty array rather than null.
                return resultList.ToArray();
            }
            else return null;

        }

        return null;
    }

    /// <summary>
    /// Finds the weekly dungeon scheduled for a given day. It reads that day's DailyStage rows,
    /// treats each WEEKLY row's Value as a dungeon id, and returns the first DungeonInfo that
    /// exists and is itself marked WEEKLY. It returns null when no row passes both checks.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment GetTodayWeeklyDungeonData(int dayOfWeek)
    {
        RowDataContainer.DailyStage.DataSegment[] tableDungeonDatas = GetDailyStageByAvailable_Day(dayOfWeek);
        for (int i = 0; i < tableDungeonDatas.Length; i++)
        {
            // First filter: only schedule rows whose own Type is WEEKLY are considered. Rows of
            // other modes are skipped even if their Value happens to name a weekly dungeon.
            if (tableDungeonDatas[i].Type == GAME_MODE.WEEKLY)    // Weekly Dungeon
            {
                // A schedule row's Value is used as a DungeonID here, so the DailyStage and
                // DungeonInfo sheets must agree on ids.
                RowDataContainer.DungeonInfo.DataSegment weeklyDungeonData = GetDungeonInfoByDungeonID(tableDungeonDatas[i].Value);
                if (weeklyDungeonData != null)
                {
                    // Second filter: the dungeon row must also be WEEKLY. A schedule row that
                    // points at a dungeon of another type does not end the search, and the loop
                    // moves on to the next row.
                    if (weeklyDungeonData.Type == GAME_MODE.WEEKLY)     // Weekly Dungeon
                    {
                        return weeklyDungeonData;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns all StageInfo rows belonging to one dungeon, or null when the dungeon has none. The
    /// stage-order helpers below scan this array.
    /// </summary>
    public static RowDataContainer.StageInfo.DataSegment[] GetStageInfoByDungeonID(long DungeonID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StageInfo o2DetableStageInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "StageInfo") as RowDataContainer.StageInfo;
            if (o2DetableStageInfo == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableStageInfo.GetStageInfoByDungeonID(DungeonID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.StageInfo.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Picks the stage of a dungeon by its StageOrder with a linear scan, returning the first row
    /// whose order equals the argument or null when none does.
    /// </summary>
    public static RowDataContainer.StageInfo.DataSegment GetStageInfoByDungeonIDStageOrder(long DungeonID, int StageOrder)
    {
        RowDataContainer.StageInfo.DataSegment[] stageInfos = GetStageInfoByDungeonID(DungeonID);

        foreach (var item in stageInfos)
        {
            // int.Equals with a boxed-free int argument compares values. Duplicate orders inside
            // one dungeon resolve to whichever row comes first in the array.
            if (item.StageOrder.Equals(StageOrder))
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the stage after (DungeonID, StageOrder). It first tries StageOrder + 1 in the same
    /// dungeon, then falls back to stage order 1 of dungeon DungeonID + 1. Example: for dungeon
    /// 1001, order 5, when 1001 has five stages, the result is stage 1 of dungeon 1002. It returns
    /// null when neither exists.
    /// </summary>
    public static RowDataContainer.StageInfo.DataSegment GetNextStageInfoByDungeonIDStageOrder(long DungeonID, int StageOrder)
    {
        RowDataContainer.StageInfo.DataSegment[] stageInfos = GetStageInfoByDungeonID(DungeonID);
        // The next stage is found by order number, not by array position, so gaps in StageOrder
        // (for example 1, 2, 4) end the same-dungeon search early.
        int nextStageOrder = StageOrder + 1;

        foreach (var item in stageInfos)
        {
            if (item.StageOrder.Equals(nextStageOrder))
            {
                return item;
            }
        }

        // The fallback assumes consecutive dungeon ids. Whatever row dungeon DungeonID + 1 holds
        // is treated as the next dungeon, whatever its type.
        long nextDungeonID = DungeonID + 1;
        nextStageOrder = 1;

        stageInfos = GetStageInfoByDungeonID(nextDungeonID);

        // The second query is null-checked, so reaching the last dungeon yields null instead of an
        // exception.
        if (stageInfos != null)
        {
            foreach (var item in stageInfos)
            {
                if (item.StageOrder.Equals(nextStageOrder))
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Direct lookup of one StageInfo row by StageID, returning the first match or null.
    /// </summary>
    public static RowDataContainer.StageInfo.DataSegment GetStageInfoByStageID(long StageID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StageInfo o2DetableStageInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "StageInfo") as RowDataContainer.StageInfo;
            if (o2DetableStageInfo == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableStageInfo.GetStageInfoByStageID(StageID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.StageInfo.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the StartLink rows for a stage resource name, or null when the name has none.
    /// </summary>
    public static RowDataContainer.StartLink.DataSegment[] GetStartLinkInfos(string StageResourceName)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StartLink o2DetableStartLink = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "StartLink") as RowDataContainer.StartLink;
            if (o2DetableStartLink == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableStartLink.GetStartLinkByStageResource(StageResourceName);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.StartLink.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Maps a stage resource and a link id to its StartLink value. The match uses string equality,
    /// which is ordinal and case-sensitive. It returns string.Empty when no row has that LinkID, so
    /// callers check for an empty name rather than null.
    /// </summary>
    public static string GetStartLinkName(string StageResourceName, string FirstLinkName)
    {
        RowDataContainer.StartLink.DataSegment[] dataSegment = GetStartLinkInfos(StageResourceName);
        for (int i = 0; i < dataSegment.Length; i++)
        {
            if (dataSegment[i].LinkID == FirstLinkName)
            {
                return dataSegment[i].StartLink;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the single ImmotalTempleMob row for an Index, or null.
    /// </summary>
    public static RowDataContainer.ImmotalTempleMob.DataSegment GetImmotalTempleMobByIndex(int Index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ImmotalTempleMob o2ImmotalTempleMob = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "ImmotalTempleMob") as RowDataContainer.ImmotalTempleMob;
            if (o2ImmotalTempleMob == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2ImmotalTempleMob.GetImmotalTempleMobByIndex(Index);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.ImmotalTempleMob.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns all ImmotalTempleMob rows for one attribute index as an array, or null when there
    /// are none.
    /// </summary>
    public static RowDataContainer.ImmotalTempleMob.DataSegment[] GetImmotalTempleMobByAttribute(int AttributeIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ImmotalTempleMob o2ImmotalTempleMob = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "ImmotalTempleMob") as RowDataContainer.ImmotalTempleMob;
            if (o2ImmotalTempleMob == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2ImmotalTempleMob.GetImmotalTempleMobByAttribute(AttributeIndex);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.ImmotalTempleMob.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first StageItem row for a StageID, or null.
    /// </summary>
    public static RowDataContainer.StageItem.DataSegment GetStageItemByStageID(long StageID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StageItem o2DetableStageItem = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "StageItem") as RowDataContainer.StageItem;
            if (o2DetableStageItem == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableStageItem.GetStageItemByStageID(StageID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.StageItem.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the whole StageItem sheet without any query. Unlike the keyed lookups, the result is
    /// returned as the sheet gives it, with no count check.
    /// </summary>
    public static RowDataContainer.StageItem.DataSegment[] GetStageItemArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StageItem o2DetableStageItem = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "StageItem") as RowDataContainer.StageItem;
            if (o2DetableStageItem == null) return null;

            return o2DetableStageItem.GetDataUnitsToArrayByType<RowDataContainer.StageItem.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Looks up a StageDesign row by the background sprite name and returns the first match, so the
    /// name works as the key.
    /// </summary>
    public static RowDataContainer.StageDesign.DataSegment GetStageDesignByBackground(string spriteBackgroundName)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StageDesign o2DetableStageInfoBackground = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "StageDesign") as RowDataContainer.StageDesign;
            if (o2DetableStageInfoBackground == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableStageInfoBackground.GetStageDesignByBackground(spriteBackgroundName);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.StageDesign.DataSegment;
            }

        }
        return null;
    }

    /// <summary>
    /// Returns the DailyStage rows whose Available_Day equals dayOfWeek, or null when none. The
    /// day-based helpers below all build on this.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByAvailable_Day(int dayOfWeek)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DailyStage o2DetableDailyDungeon = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DailyStage") as RowDataContainer.DailyStage;
            if (o2DetableDailyDungeon == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableDailyDungeon.GetDailyStageByAvailable_Day(dayOfWeek);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.DailyStage.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Filters the day's DailyStage rows by Type. It returns an empty array when the day has rows
    /// but none of that type.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByWeekAndType(int dayOfWeek, int type)
    {
        List<RowDataContainer.DailyStage.DataSegment> resultList = new List<RowDataContainer.DailyStage.DataSegment>();
        foreach (RowDataContainer.DailyStage.DataSegment data in GetDailyStageByAvailable_Day(dayOfWeek))
        {
            if (type == data.Type)
            {
                resultList.Add(data);
            }
        }
        return resultList.ToArray();
    }
    /// <summary>
    /// Same as the type filter above, but keyed on Difficulty. It returns an empty array when
    /// nothing matches.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByWeekAndDifficulty(int dayOfWeek, int difficulty)
    {
        List<RowDataContainer.DailyStage.DataSegment> resultList = new List<RowDataContainer.DailyStage.DataSegment>();
        foreach (RowDataContainer.DailyStage.DataSegment data in GetDailyStageByAvailable_Day(dayOfWeek))
        {
            if (difficulty == data.Difficulty)
            {
                resultList.Add(data);
            }
        }
        return resultList.ToArray();
    }

    /// <summary>
    /// Filters the day's rows by Attribute and, unlike its siblings, returns a List rather than an
    /// array. The caller receives a fresh list it may modify.
    /// </summary>
    public static List<RowDataContainer.DailyStage.DataSegment> GetDailyStageByAttribute(int dayOfWeek, int attribute)
    {
        List<RowDataContainer.DailyStage.DataSegment> resultList = new List<RowDataContainer.DailyStage.DataSegment>();
        foreach (RowDataContainer.DailyStage.DataSegment data in GetDailyStageByAvailable_Day(dayOfWeek))
        {
            if (attribute == data.Attribute)
            {
                resultList.Add(data);
            }
        }
        return resultList;
    }

    /// <summary>
    /// Returns the first row of the day that matches both attribute and difficulty. Later rows with
    /// the same pair are never reached.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment GetDailyStageByAttributeAndDifficulty(int dayOfWeek, int attribute, int difficulty)
    {
        foreach (RowDataContainer.DailyStage.DataSegment data in GetDailyStageByAvailable_Day(dayOfWeek))
        {
            if (attribute == data.Attribute && difficulty == data.Difficulty)
            {
                return data;
            }
        }
        return null;
    }


    /// <summary>
    /// Collects the distinct Attribute values scheduled on a day, in first-seen order. Example:
    /// rows with attributes 3, 1, 3, 2 give [3, 1, 2].
    /// </summary>
    public static List<int> GetDailyStageInAttributeByAvailable_Day(int dayOfWeek)
    {
        List<int> attributeList = new List<int>();
        foreach (RowDataContainer.DailyStage.DataSegment data in GetDailyStageByAvailable_Day(dayOfWeek))
        {
            // List.Contains is a linear search, which is acceptable for the handful of rows one
            // day holds.
            if (!attributeList.Contains(data.Attribute))
            {
                attributeList.Add(data.Attribute);
            }
        }
        return attributeList;
    }

    /// <summary>
    /// Returns the first DailyStage row whose Value equals the argument, or null.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment GetDailyStageByValue(long value)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DailyStage o2DetableDailyDungeon = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DailyStage") as RowDataContainer.DailyStage;
            if (o2DetableDailyDungeon == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableDailyDungeon.GetDailyStageByValue(value);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.DailyStage.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Same query as GetDailyStageByValue, but returns every matching row as an array.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageArrByValue(long value)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DailyStage o2DetableDailyDungeon = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DailyStage") as RowDataContainer.DailyStage;
            if (o2DetableDailyDungeon == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableDailyDungeon.GetDailyStageByValue(value);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.DailyStage.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns every DailyStage row of a Type across all days, or null.
    /// </summary>
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByType(int type)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DailyStage o2DetableDailyDungeon = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "DailyStage") as RowDataContainer.DailyStage;
            if (o2DetableDailyDungeon == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableDailyDungeon.GetDailyStageByType(type);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.DailyStage.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Type-first counterpart of the day-based filters. It queries by type and then keeps the rows
    /// whose Available_Day equals dayOfWeek, returning a possibly empty list.
    /// </summary>
    public static List<RowDataContainer.DailyStage.DataSegment> GetDailyStageByTypeAndAvailable_Day(int type, int dayOfWeek)
    {
        System.Collections.Generic.List<RowDataContainer.DailyStage.DataSegment> resultList = new System.Collections.Generic.List<RowDataContainer.DailyStage.DataSegment>();
        RowDataContainer.DailyStage.DataSegment[] dailyStageData = GetDailyStageByType(type);

        foreach (RowDataContainer.DailyStage.DataSegment data in dailyStageData)
        {
            if (data.Available_Day == dayOfWeek)
            {
                resultList.Add(data);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Private lookup of a UI row by code in the General table. It is used only by ParseUICode.
    /// </summary>
    private static RowDataContainer.UI.DataSegment GetUIByCode(string Code)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.UI o2DetableUI = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "UI") as RowDataContainer.UI;
            if (o2DetableUI == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableUI.GetParseUICodeByCode(Code);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.UI.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Resolves a UI text code to display text. An unknown code is returned unchanged, so missing
    /// entries show their raw code instead of failing. A found entry is optionally run through
    /// TextInterpretor.LDStringParser.Format.
    /// </summary>
    public static string ParseUICode(string Code, bool isStringParse = true)
    {
        RowDataContainer.UI.DataSegment dataSegment = GetUIByCode(Code);
        if (dataSegment == null)
        {
            // Fallback for a missing row: the code itself becomes the text.
            return Code;
        }
        else
        {
            if (isStringParse == true)
            {
                // With isStringParse left at its default of true, the raw sheet string is
                // formatted before it is returned. Passing false returns the sheet text verbatim.
                string parseStr = TextInterpretor.LDStringParser.Format(dataSegment.String);

                return parseStr;
            }
            else
            {
                return dataSegment.String;
            }

        }
    }

    /// <summary>
    /// Returns the first Message row for a code from the General table, or null.
    /// </summary>
    public static RowDataContainer.Message.DataSegment GetMessageByCode(string Code)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Message o2DetableMessage = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "Message") as RowDataContainer.Message;
            if (o2DetableMessage == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableMessage.GetMessageByCode(Code);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Message.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Cache of FixC rows by parameter name, filled by GetFixCByParameter and emptied by Clear.
    /// Only hits are stored, so a missing parameter is queried again on every call.
    /// </summary>
    private static Dictionary<string, RowDataContainer.FixC.DataSegment> LoadedFixcValue = new Dictionary<string, RowDataContainer.FixC.DataSegment>();
    /// <summary>
    /// Returns a FixC row by parameter name, serving repeats from LoadedFixcValue. On a cache miss
    /// it queries the sheet and stores the first matching row under the name.
    /// </summary>
    public static RowDataContainer.FixC.DataSegment GetFixCByParameter(string Parameter)
    {
        // A cached entry is returned without checking the repository, so after a repository change
        // it goes on serving the old rows until Clear is called.
        if (LoadedFixcValue.ContainsKey(Parameter))
        {
            return LoadedFixcValue[Parameter]; 
        }
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.FixC o2DetableFixC = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "FixC") as RowDataContainer.FixC;
            if (o2DetableFixC == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableFixC.GetFixcByParameter(Parameter);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                // The cache keeps the first unit of the chunk, and the same unit is fetched again
                // for the return value, so caller and cache share one row object.
                LoadedFixcValue.Add(Parameter, resultDataChunk.GetDataUnit(0) as RowDataContainer.FixC.DataSegment);
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.FixC.DataSegment;
            }

        }

        return null;
    }
    
    /// <summary>
    /// Converts a character position (first, second or third column) into an attack distance read
    /// from the FixC parameters COLUMN_DISTANCE_1 to COLUMN_DISTANCE_3. Any other position value,
    /// or a missing parameter row, yields 0.
    /// </summary>
    public static float GetAttackRange(int PositionType)
    {
        RowDataContainer.FixC.DataSegment AttackRange = null;
        switch (PositionType)
        {
            case (int)CHARACTER_POSITION.THIRD:
                AttackRange = GetFixCByParameter("COLUMN_DISTANCE_3");
                break;
            case (int)CHARACTER_POSITION.SECOND:
                AttackRange = GetFixCByParameter("COLUMN_DISTANCE_2");
                break;
            case (int)CHARACTER_POSITION.FIRST:
                AttackRange = GetFixCByParameter("COLUMN_DISTANCE_1");
                break;
        }
        // AttackRange remains null both for unmatched positions and for absent FixC rows. Both
        // cases end in the 0.0f fallback.
        if (AttackRange != null)
        {
            return AttackRange.Value;
        }
        else return 0.0f;
    }

    /// <summary>
    /// Prohibited words grouped by their Apply value, which IsProhibitByApply and
    /// ParseProhibitByApply treat as a bit mask. LoadProhibit fills it and Clear empties it.
    /// </summary>
    private static Dictionary<int, List<string>> ProhibitDic = new Dictionary<int, List<string>>();
    /// <summary>
    /// Each character of this string is disallowed on its own in guild and nick names, including
    /// the space. Membership is tested one character at a time with string.Contains.
    /// </summary>
    private static string DiableWord = "[~!@#$%^&*()=+|/\\:;?\"<>' ]-.,_`";
    /// <summary>
    /// Copies every Prohibit row into ProhibitDic, appending the Slang word to the list for its
    /// Apply key. It adds without clearing, so the callers only call it while the dictionary is
    /// empty, which prevents duplicate words.
    /// </summary>
    public static void LoadProhibit()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Prohibit o2DetableProhibit = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "Prohibit") as RowDataContainer.Prohibit;
            if (o2DetableProhibit == null)
            {
                return;
            }

            RowDataContainer.Prohibit.DataSegment[] prohibitDataArr = o2DetableProhibit.GetDataUnitsToArrayByType<RowDataContainer.Prohibit.DataSegment>();

            foreach (RowDataContainer.Prohibit.DataSegment data in prohibitDataArr)
            {
                // The first word seen for an Apply value creates its list. Later words with the
                // same Apply are appended in sheet order.
                if (!ProhibitDic.ContainsKey(data.Apply))
                {
                    ProhibitDic.Add(data.Apply, new List<string>());
                }
                ProhibitDic[data.Apply].Add(data.Slang);
            }
        }
    }
    
    /// <summary>
    /// Checks name length against sheet limits. It returns true, meaning an error, when the length
    /// is outside [min, max] inclusive for guild or nick names, and false for any other apply
    /// value. Example: with limits 2 and 8, names of 2 to 8 characters pass, while 1 or 9
    /// characters fail.
    /// </summary>
    public static bool IsErrorLengthByApply(string strData, int apply)
    {
        if (apply == PROHIBIT.PROHIBIT_GUILD_NAME)
        {
            //업무에 의해서 형식이 변경되었으므로 기존 하드코딩값을 시트에서 가져오는 형식으로 변경함.
            int minLength = (int)GetFixCByParameter("GUILD_MIN_NAME_LEN").Value;
            // The FixC values are floats and the cast to int truncates them. Length is counted in
            // UTF-16 code units, so a character outside the Basic Multilingual Plane counts as
            // two.
            int maxLength = (int)GetFixCByParameter("GUILD_MAX_NAME_LEN").Value;
            
            // Both bounds are inclusive: a name of exactly minLength or maxLength characters
            // passes.
            if (minLength > strData.Length || strData.Length > maxLength)
            {
                return true;
            }
        }

        // Nick names follow the same inclusive rule using the USER_MIN_NAME_LEN and
        // USER_MAX_NAME_LEN parameters. The two apply checks are independent ifs, so an apply
        // value would need to equal both constants to be tested twice.
        if (apply == PROHIBIT.PROHIBIT_NICK_NAME)
        {
            //업무에 의해서 형식이 변경되었으므로 기존 하드코딩값을 시트에서 가져오는 형식으로 변경함.
            int minLength = (int)GetFixCByParameter("USER_MIN_NAME_LEN").Value;
            int maxLength = (int)GetFixCByParameter("USER_MAX_NAME_LEN").Value;

            if (minLength > strData.Length || strData.Length > maxLength)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the text contains forbidden content for the given apply mask. Guild and
    /// nick names are checked first for forbidden characters and bare Hangul jamo. Then, for every
    /// apply type, the text is checked for any listed word whose group mask covers the requested
    /// bits.
    /// </summary>
    public static bool IsProhibitByApply(string strData, int apply)
    {
        // The word list loads on first use. If the Prohibit sheet is empty, this load is attempted
        // on every call.
        if (ProhibitDic.Count <= 0)
        {
            LoadProhibit();
        }

        if (apply == PROHIBIT.PROHIBIT_GUILD_NAME || apply == PROHIBIT.PROHIBIT_NICK_NAME)
        {
            // Any single character from DiableWord rejects the name immediately, before the word
            // checks run.
            for (int i = 0; i < strData.Length; i++)
            {
                string disableText = DiableWord;

                if (disableText.Contains(strData[i].ToString()))
                {
                    return true;
                }
            }

            if (strData.Contains(" "))
            {
                return true;
            }

            // Rejects characters in the Hangul Jamo block (U+1100 to U+11FF) and the Hangul
            // Compatibility Jamo block (U+3130 to U+318F). These are loose consonants and vowels,
            // while composed syllables lie outside both ranges and are allowed.
            char[] strDataCharArr = strData.ToCharArray();
            foreach (char oneChar in strDataCharArr)
            {
                if (('\u1100' <= oneChar && oneChar <= '\u11FF') || ('\u3130' <= oneChar && oneChar <= '\u318F'))
                {
                    return true;
                }
            }
        }

        // 시트에 해당 기능에 먹이는 금칙어를 넣는다.
        foreach (int applyListKey in ProhibitDic.Keys)
        {
            // A word group applies when its key contains every bit of apply. Example: apply 2
            // matches keys 2, 3 and 6 but not key 1 or 4. Apply 0 matches every group.
            if ((applyListKey & apply) == apply)
            {
                for (int i = 0; i < ProhibitDic[applyListKey].Count; i++)
                {
                    // Detection is a case-sensitive ordinal substring test, so a listed word
                    // hidden inside a longer word also triggers a rejection.
                    if (strData.Contains(ProhibitDic[applyListKey][i]))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Masks every prohibited word in the text instead of rejecting it, using the same mask rule as
    /// IsProhibitByApply. Each hit is replaced by asterisks of the same length. Example: "bad"
    /// becomes "[FF0000]***[-]" for chat-type applies and plain "***" for nick names.
    /// </summary>
    public static string ParseProhibitByApply(string strData, int apply)
    {
        string parseStr = strData;

        // 캐쉬된게 없다면
        if (ProhibitDic.Count <= 0)
        {
            LoadProhibit();
        }

        // 시트에 해당 기능에 먹이는 금칙어를 넣는다.
        foreach (int applyListKey in ProhibitDic.Keys)
        {
            // The same bit-mask test as the checker decides which word groups apply, so both
            // methods stay consistent for a given apply value.
            if ((applyListKey & apply) == apply)
            {
                for (int i = 0; i < ProhibitDic[applyListKey].Count; i++)
                {
                    // The search runs on the partly masked string. A word already covered by an
                    // earlier replacement is no longer found, and asterisks themselves are never
                    // matched unless listed.
                    if (parseStr.Contains(ProhibitDic[applyListKey][i]))
                    {
                        string newStr = string.Empty;

                        // For any apply other than nick names, the stars are wrapped in bracketed
                        // red colour markup opened by [FF0000] and closed by [-], so the hidden
                        // part stands out.
                        if (apply != PROHIBIT.PROHIBIT_NICK_NAME)
                        {
                            newStr += "[FF0000]";
                        }

                        for (int j = 0; j < ProhibitDic[applyListKey][i].Length; j++)
                        {
                            newStr += "*";
                        }

                        if (apply != PROHIBIT.PROHIBIT_NICK_NAME)
                        {
                            newStr += "[-]";
                        }

                        // string.Replace swaps every occurrence, so one pass per word masks all
                        // repeats in the text.
                        parseStr = parseStr.Replace(ProhibitDic[applyListKey][i].ToString(), newStr);
                    }
                }
            }
        }

        return parseStr;
    }

    /// <summary>
    /// Parameter limit rows keyed by Parameter_Name. LoadParameterLimit fills it, and Clear does
    /// not empty it, so the rows persist across a Clear.
    /// </summary>
    private static Dictionary<string, RowDataContainer.ParameterLimit.DataSegment> ParameterLimitDic = new Dictionary<string, RowDataContainer.ParameterLimit.DataSegment>();
    /// <summary>
    /// Copies each ParameterLimit row into ParameterLimitDic once per name.
    /// </summary>
    public static void LoadParameterLimit()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ParameterLimit o2DetableParameterLimit = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "ParameterLimit") as RowDataContainer.ParameterLimit;
            if (o2DetableParameterLimit == null)
            {
                return;
            }

            RowDataContainer.ParameterLimit.DataSegment[] parameterArr = o2DetableParameterLimit.GetDataUnitsToArrayByType<RowDataContainer.ParameterLimit.DataSegment>();

            foreach (RowDataContainer.ParameterLimit.DataSegment data in parameterArr)
            {
                // For a duplicated Parameter_Name, the first row in sheet order wins. This differs
                // from the monster and equipment caches, where later rows overwrite earlier ones.
                if (!ParameterLimitDic.ContainsKey(data.Parameter_Name))
                {
                    ParameterLimitDic.Add(data.Parameter_Name, data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the cached limit row for a parameter name, loading the sheet the first time the
    /// cache is empty. It returns null for an unknown name.
    /// </summary>
    public static RowDataContainer.ParameterLimit.DataSegment GetParameterLimitByParameterName(string ParameterName)
    {
        if (ParameterLimitDic.Count <= 0)
        {
            LoadParameterLimit();
        }

        if (ParameterLimitDic.ContainsKey(ParameterName))
        {
            return ParameterLimitDic[ParameterName];
        }
        else
        {
            return null;
        }
    }
    
    /// <summary>
    /// Returns the Tip rows of one type, with type 0 as the default, or null when none exist.
    /// </summary>
    public static RowDataContainer.Tip.DataSegment[] GetTipByType(int iType = 0)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Tip o2DetableTip = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "Tip") as RowDataContainer.Tip;
            if (o2DetableTip == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableTip.GetTipByType(iType);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Tip.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the whole Loading sheet as an array with no filtering or count check.
    /// </summary>
    public static RowDataContainer.Loading.DataSegment[] GetLoadings()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Loading o2DetableLoading = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_General, "Loading") as RowDataContainer.Loading;
            if (o2DetableLoading == null) return null;

            return o2DetableLoading.GetDataUnitsToArrayByType<RowDataContainer.Loading.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns all LinkInfo rows for a stage, or null. The three LinkInfo helpers below build on
    /// this.
    /// </summary>
    public static RowDataContainer.LinkInfo.DataSegment[] GetLinkInfosByStageID(long StageID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.LinkInfo o2DetableLinkInfo = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "LinkInfo") as RowDataContainer.LinkInfo;
            if (o2DetableLinkInfo == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableLinkInfo.GetLinkInfoByStageID(StageID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.LinkInfo.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first LinkInfo row of a stage with the given Monster_Grade, or null when the
    /// stage or grade is absent.
    /// </summary>
    public static RowDataContainer.LinkInfo.DataSegment GetLinkInfosByStageID_MonsterGrade(long StageID, int Monster_Grade)
    {
        RowDataContainer.LinkInfo.DataSegment[] linkInfos = GetLinkInfosByStageID(StageID);
        if (linkInfos != null)
        {
            for (int i = 0; i < linkInfos.Length; i++)
            {
                if (linkInfos[i].Monster_Grade == Monster_Grade)
                {
                    return linkInfos[i];
                }
            }
        }
        return null;
    }

    // StagetInfo 테이블의 정보로 토벌시 나타나는 몬스터를 구분한다.
    public static RowDataContainer.LinkInfo.DataSegment[] GetLikInfosByStageID_AppearInfo(long StageID)
    {
        // Builds the list of distinct monsters that appear in a stage. Rows repeating a MonsterID,
        // grade and level combination are dropped, and the result is ordered by CompareOfLinkInfo,
        // with higher grades first and lower levels first within a grade.
        RowDataContainer.LinkInfo.DataSegment[] linkInfos = GetLinkInfosByStageID(StageID);

        List<RowDataContainer.LinkInfo.DataSegment> tobalLinkInfos = new List<RowDataContainer.LinkInfo.DataSegment>();

        // The inner loop decides whether the row is new. The first occurrence of each (MonsterID,
        // Monster_Grade, MonsterLevel) triple is kept, along with its other fields.
        for (int i = 0; i < linkInfos.Length; ++i)
        {
            bool isAdd = false;

            // isAdd means "already present" despite its name. The row is appended below only when
            // this scan finds no match.
            for (int j = 0; j < tobalLinkInfos.Count; ++j)
            {
                if (tobalLinkInfos[j].MonsterID == linkInfos[i].MonsterID && tobalLinkInfos[j].Monster_Grade == linkInfos[i].Monster_Grade && tobalLinkInfos[j].MonsterLevel == linkInfos[i].MonsterLevel)
                {
                    isAdd = true;
                    break;
                }
            }

            if (isAdd == false)
            {
                tobalLinkInfos.Add(linkInfos[i]);
            }
        }

        // List.Sort is unstable, so rows that compare equal (same grade and level but different
        // MonsterID) may come out in any order.
        tobalLinkInfos.Sort(new CompareOfLinkInfo());
        return tobalLinkInfos.ToArray();
    }

    /// <summary>
    /// Orders LinkInfo rows by descending Monster_Grade, then ascending MonsterLevel. Example:
    /// (grade 3, level 10), (grade 5, level 2), (grade 3, level 4) sort to (5, 2), (3, 4), (3, 10).
    /// </summary>
    public class CompareOfLinkInfo : IComparer<RowDataContainer.LinkInfo.DataSegment>
    {      	
		public int Compare(RowDataContainer.LinkInfo.DataSegment linkInfo1, RowDataContainer.LinkInfo.DataSegment linkInfo2)
		{
			// Within one grade, the lower level sorts first by returning 1 when the first row's
			// level is higher.
			if (linkInfo1.Monster_Grade == linkInfo2.Monster_Grade)
            {
				if (linkInfo1.MonsterLevel == linkInfo2.MonsterLevel)
                {
					return 0;
                }
				else if (linkInfo1.MonsterLevel > linkInfo2.MonsterLevel)
                {
					return 1;
                }
                else
                {
					return -1;
                }
			}
			else
            {
				// Across grades the sign is flipped: the row with the smaller grade compares as
				// greater, so higher grades come first.
				if (linkInfo1.Monster_Grade < linkInfo2.Monster_Grade)
                {
					return 1;
                }
                else
                {
					return -1;
                }
			}
		}
	}

    /// <summary>
    /// Returns the distinct MonsterIDs of a stage in first-seen order. The result is an empty list,
    /// never null, when the stage has no link rows.
    /// </summary>
    public static List<long> GetLinkInfoInMonsterIDBystageID(long StageID)
    {
        List<long> linkInfoMonsterIDs = new List<long>(); 

        RowDataContainer.LinkInfo.DataSegment[] linkInfos = GetLinkInfosByStageID(StageID);
        if (linkInfos != null && linkInfos.Length > 0)
        {
            foreach (RowDataContainer.LinkInfo.DataSegment oLinkInfo in linkInfos)
            {
                if (linkInfoMonsterIDs.Contains(oLinkInfo.MonsterID) == false)
                {
                    linkInfoMonsterIDs.Add(oLinkInfo.MonsterID);
                }
            }
        }

        return linkInfoMonsterIDs;
    }

    /// <summary>
    /// Returns the first Char_Type_ID row for a TypeID, or null.
    /// </summary>
    public static RowDataContainer.Char_Type_ID.DataSegment GetCharTypeIDByTypeID(int TypeID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Type_ID o2DetableChar_Type_ID = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Type_ID") as RowDataContainer.Char_Type_ID;
            if (o2DetableChar_Type_ID == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_Type_ID.GetCharTypeIDByTypeID(TypeID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Char_Type_ID.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first Char_Evol_List row for a ClassID, or null.
    /// </summary>
    public static RowDataContainer.Char_Evol_List.DataSegment GetChar_Evol_ListByClassID(long ClassID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Evol_List o2DetableChar_Evol_List = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Evol_List") as RowDataContainer.Char_Evol_List;
            if (o2DetableChar_Evol_List == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_Evol_List.GetChar_Evol_ListByClassID(ClassID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Char_Evol_List.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns every Char_Evol_List row sharing an evolution group index, one row per grade, or
    /// null.
    /// </summary>
    public static RowDataContainer.Char_Evol_List.DataSegment[] GetChar_Evol_ListByGroupIndex(int GroupIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Evol_List o2DetableChar_Evol_List = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Evol_List") as RowDataContainer.Char_Evol_List;
            if (o2DetableChar_Evol_List == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_Evol_List.GetChar_Evol_ListByEvolutionGroupIndex(GroupIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_Evol_List.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Picks the row of an evolution group whose Evolution_Grade equals Grade, returning null when
    /// the group or the grade is absent.
    /// </summary>
    public static RowDataContainer.Char_Evol_List.DataSegment GetChar_Evol_ListByGroupIndex_Grade(int GroupIndex, int Grade)
    { 
        RowDataContainer.Char_Evol_List.DataSegment[] evolData = GetChar_Evol_ListByGroupIndex(GroupIndex);
        if (evolData != null)
        {
            for (int i = 0; i < evolData.Length; i++)
            {
                if (evolData[i].Evolution_Grade == Grade)
                {
                    return evolData[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the highest Evolution_Grade in a group. The running maximum starts at 0, so a group
    /// whose grades are all 0 or negative reports 0.
    /// </summary>
    public static int GetCharMaxGrade(int GroupIndex)
    {
        RowDataContainer.Char_Evol_List.DataSegment[] evolData = GetChar_Evol_ListByGroupIndex(GroupIndex);

        int charMaxGrade = 0;
        for (int i = 0; i < evolData.Length; i++ )
        {
            if (charMaxGrade < evolData[i].Evolution_Grade)
            {
                charMaxGrade = evolData[i].Evolution_Grade;
            }
        }

        return charMaxGrade;
    }

    /// <summary>
    /// Returns the first Char_List row for an evolution group index. GetEquipmentImprovement reads
    /// Attribute and Position from it.
    /// </summary>
    public static RowDataContainer.Char_List.DataSegment GetChar_ListByCharGroupIndex(int charGroupIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_List o2DetableChar_List = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_List") as RowDataContainer.Char_List;
            if (o2DetableChar_List == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_List.GetChar_ListByEvolution_Group_Index(charGroupIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Char_List.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first Evolution_Grade row for a grade, or null.
    /// </summary>
    public static RowDataContainer.Evolution_Grade.DataSegment GetEvolution_GradeByGrade(int Grade)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Evolution_Grade o2DetableEvolution_Grade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Evolution_Grade") as RowDataContainer.Evolution_Grade;
            if (o2DetableEvolution_Grade == null)
            {
                return null;
            }

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEvolution_Grade.GetEvolution_GradeByEvolution_Grade(Grade);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Evolution_Grade.DataSegment;
            }
        }
        

        return null;
    }

    /// <summary>
    /// Two-key cache from (stat type, Stat_C constant) to a list of (Level, Value) pairs.
    /// LoadStatData fills it lazily, GetStatConstantValue reads it, and Clear empties it.
    /// </summary>
    private static MultiKeyDictionary<TypeConverter.TYPE, int, List <KeyValuePair<int, int>>> LoadedStatValues = new MultiKeyDictionary <TypeConverter.TYPE,int, List <KeyValuePair<int,int>>>();
    /// <summary>
    /// Loads every Char_Stat row into LoadedStatValues, grouping the rows by stat type and stat
    /// constant.
    /// </summary>
    private static void LoadStatData()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // 기초 능력치 테이블 정보 
            RowDataContainer.Char_Stat o2Dtable_Char_Stat = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Stat") as RowDataContainer.Char_Stat;
            if (o2Dtable_Char_Stat == null) return;

            RowDataContainer.Char_Stat.DataSegment[] dataSegments = o2Dtable_Char_Stat.GetDataUnitsToArrayByType<RowDataContainer.Char_Stat.DataSegment>();

            foreach (var item in dataSegments)
            {
                // Rows with no stat name are skipped, because the name is the only way to derive
                // the enum key.
                if (item == null || string.IsNullOrEmpty (item.Stat))
                    continue;
                
                List<KeyValuePair<int, int>> valuePairList = null;
                // The stat name is converted to TypeConverter.TYPE by name. The first row for a (stat,
                // Stat_C) pair creates the list, and later rows append to it.
                if (!LoadedStatValues.TryGetValue(item.Stat.GetEnumTypeByName<TypeConverter.TYPE>(), item.Stat_C, out valuePairList))
                {   // 찾지 못했다.
                    valuePairList = new List<KeyValuePair<int, int>>();
                    LoadedStatValues.Add(item.Stat.GetEnumTypeByName<TypeConverter.TYPE>(), item.Stat_C, valuePairList);
                }

                // Pairs are appended in sheet order. If a level appears twice under one key, both
                // are kept, and the lookup's FindIndex returns the earlier one.
                valuePairList.Add(new KeyValuePair<int, int>(item.Level, item.Value));
            }
        }
    }

    /// <summary>
    /// Returns the stat value for a stat kind, a stat constant and a level. It gives 0 when the
    /// repository is missing, the key pair is unknown or the level is absent. Example: if (ATK, 2)
    /// holds [(1, 10), (2, 15)], level 2 returns 15 and level 3 returns 0.
    /// </summary>
    public static int GetStatConstantValue(TypeConverter.TYPE enStatKind, int iStatConstant, int iLevel)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository == null)
            return 0;

        // The cache loads on first use, judged by its major key count. An empty Char_Stat sheet
        // makes every call attempt the load again.
        if (LoadedStatValues.MajorKeyCount <= 0)
        {
            LoadStatData();
        }
            
        List <KeyValuePair<int, int>> valuePairList = null;
        if (!LoadedStatValues.TryGetValue(enStatKind, iStatConstant, out valuePairList))
        {    
            // 찾지 못했다면
            return 0;
        }

        // The lookup is a linear search over the level list for that key. Level order in the sheet
        // does not matter.
        int findIndex = valuePairList.FindIndex(x => x.Key == iLevel);
        if (findIndex < 0)
        {
            return 0;
        }

        return valuePairList[findIndex].Value;
    }

    /// <summary>
    /// Returns the Char_BasicParts rows whose Value2 equals the argument, which this method calls
    /// GroupID, or null.
    /// </summary>
    public static RowDataContainer.Char_BasicParts.DataSegment[] GetCharBasicPartsByGroupID(long GroupID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_BasicParts o2DetableChar_BasicParts = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_BasicParts") as RowDataContainer.Char_BasicParts;
            if (o2DetableChar_BasicParts == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_BasicParts.GetCharBasicPartsByValue2(GroupID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_BasicParts.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Picks the part of a group whose PartsCategory equals PartID. The long first parameter
    /// distinguishes this overload: a call with two int arguments binds to the (int StatC, int
    /// PartID) overload below, not to this one.
    /// </summary>
    public static RowDataContainer.Char_BasicParts.DataSegment GetCharBasicPartsByClassID(long GroupID, int PartID)
    {
        RowDataContainer.Char_BasicParts.DataSegment[] evolData = GetCharBasicPartsByGroupID(GroupID);
        for (int i = 0; i < evolData.Length; i++)
        {
            if (evolData[i].PartsCategory == PartID)
            {
                return evolData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Char_BasicParts rows of one PartsCategory, or null.
    /// </summary>
    public static RowDataContainer.Char_BasicParts.DataSegment[] GetCharBasicPartsByPartID(int PartID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_BasicParts o2DetableChar_BasicParts = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_BasicParts") as RowDataContainer.Char_BasicParts;
            if (o2DetableChar_BasicParts == null) return null;
            
            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_BasicParts.GetCharBasicPartsByPartsCategory(PartID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_BasicParts.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Within one PartsCategory, returns the first row whose Value2 equals StatC. The array is
    /// null-checked, so an unknown part gives null.
    /// </summary>
    public static RowDataContainer.Char_BasicParts.DataSegment GetCharBasicPartsByPartID(int PartID, int StatC)
    {
        RowDataContainer.Char_BasicParts.DataSegment[] evolData = GetCharBasicPartsByPartID(PartID);
        if (evolData != null)
        {
            for (int i = 0; i < evolData.Length; i++)
            {
                if (evolData[i].Value2 == StatC)
                {
                    return evolData[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as the (PartID, StatC) overload above, with the arguments in the opposite order.
    /// Because both parameters are int, C# overload resolution sends int-int calls of
    /// GetCharBasicPartsByClassID here rather than to the (long, int) group version.
    /// </summary>
    public static RowDataContainer.Char_BasicParts.DataSegment GetCharBasicPartsByClassID(int StatC, int PartID)
    {
        RowDataContainer.Char_BasicParts.DataSegment[] evolData = GetCharBasicPartsByPartID(PartID);
        for (int i = 0; i < evolData.Length; i++)
        {
            if (evolData[i].Value2 == StatC)
            {
                return evolData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first MonsterParameter row for a monster type regardless of grade and level.
    /// GetMonsterParameter gives the exact row.
    /// </summary>
    public static RowDataContainer.MonsterParameter.DataSegment GetMonsterParameterByMonsterType (int MonsterType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.MonsterParameter o2DetableMonsterParameter = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "MonsterParameter") as RowDataContainer.MonsterParameter;
            if (o2DetableMonsterParameter == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableMonsterParameter.GetMonsterParameterByMonsterType(MonsterType);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.MonsterParameter.DataSegment;
            }
        }
        return null;
    }

    /// <summary>
    /// Three-level cache of MonsterParameter rows keyed by type, then grade, then level.
    /// LoadMonsterParameter fills it and Clear empties it.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Dictionary<int, RowDataContainer.MonsterParameter.DataSegment>>> MonsterParametersDic = new Dictionary<int, Dictionary<int, Dictionary<int, RowDataContainer.MonsterParameter.DataSegment>>>();
    /// <summary>
    /// Indexes every MonsterParameter row by type, grade and level, creating the inner dictionaries
    /// on first sight.
    /// </summary>
    private static void LoadMonsterParameter()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.MonsterParameter o2DetableMonsterParameter = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "MonsterParameter") as RowDataContainer.MonsterParameter;
            if (o2DetableMonsterParameter == null)
            {
                return;
            }

            RowDataContainer.MonsterParameter.DataSegment[] monsterParametersDataArr = o2DetableMonsterParameter.GetDataUnitsToArrayByType<RowDataContainer.MonsterParameter.DataSegment>();

            foreach (RowDataContainer.MonsterParameter.DataSegment monsterParameter in monsterParametersDataArr)
            {
                if (!MonsterParametersDic.ContainsKey (monsterParameter.MonsterType))
                {
                    MonsterParametersDic.Add (monsterParameter.MonsterType, new Dictionary<int, Dictionary<int, RowDataContainer.MonsterParameter.DataSegment>>());
                }
                if (!MonsterParametersDic[monsterParameter.MonsterType].ContainsKey(monsterParameter.MonsterGrade))
                {
                    MonsterParametersDic[monsterParameter.MonsterType].Add(monsterParameter.MonsterGrade, new Dictionary<int, RowDataContainer.MonsterParameter.DataSegment>());
                }
                // A repeated (type, grade, level) triple overwrites the earlier entry, so the last
                // row in sheet order wins.
                if (!MonsterParametersDic[monsterParameter.MonsterType][monsterParameter.MonsterGrade].ContainsKey(monsterParameter.MonsterLevel))
                {
                    MonsterParametersDic[monsterParameter.MonsterType][monsterParameter.MonsterGrade].Add(monsterParameter.MonsterLevel, monsterParameter);
                }
                else
                {
                    MonsterParametersDic[monsterParameter.MonsterType][monsterParameter.MonsterGrade][monsterParameter.MonsterLevel] = monsterParameter;
                }
            }
        }
    }

    /// <summary>
    /// Returns the exact monster parameters for (type, grade, level), loading the cache on first
    /// use. It returns null when any of the three keys is absent.
    /// </summary>
    public static RowDataContainer.MonsterParameter.DataSegment GetMonsterParameter(int MonsterType, int MonsterGrade, int MonsterLevel)
    {
        if (MonsterParametersDic.Count <= 0)
        {
            LoadMonsterParameter();
        }
        
        if (MonsterParametersDic.ContainsKey(MonsterType))
        {
            if (MonsterParametersDic[MonsterType].ContainsKey(MonsterGrade))
            {
                if(MonsterParametersDic[MonsterType][MonsterGrade].ContainsKey(MonsterLevel))
                {
                    return MonsterParametersDic[MonsterType][MonsterGrade][MonsterLevel];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns every Char_Skill row of a character group, across all grades and skill types, or
    /// null.
    /// </summary>
    public static RowDataContainer.Char_Skill.DataSegment[] GetCharSkillByGroupID(int GroupID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Skill o2DetableChar_Skill = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Skill") as RowDataContainer.Char_Skill;
            if (o2DetableChar_Skill == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_Skill.GetCharSkillByGroupIndex(GroupID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_Skill.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first skill of a group whose skill_index and SkillType both match, or null when
    /// no row matches.
    /// </summary>
    public static RowDataContainer.Char_Skill.DataSegment GetCharSkillByGroupID_SkillID(int GroupID, long SkillID, int CharSkillType)
    {
        RowDataContainer.Char_Skill.DataSegment[] evolData = GetCharSkillByGroupID(GroupID);

        for (int i = 0; i < evolData.Length; i++)
        {
            if (evolData[i].skill_index == SkillID && evolData[i].SkillType == CharSkillType)
            {
                return evolData[i];
            }

        }

        return null;
    }

    /// <summary>
    /// Keeps the group's skills whose Evolution_Grade equals Grade exactly. The result is an empty
    /// array, never null, even when the group is unknown.
    /// </summary>
    public static RowDataContainer.Char_Skill.DataSegment[] GetCharSkills(int GroupID, int Grade)
    {
        RowDataContainer.Char_Skill.DataSegment[] data = GetCharSkillByGroupID(GroupID);
        System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment> resultList = new System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment>();
        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].Evolution_Grade == Grade)
                {
                    resultList.Add(data[i]);
                }

            }
        }
        return resultList.ToArray();
    }

    /// <summary>
    /// Further filters the skills of exactly one grade by type. CharSkillTypeInt.All works as a
    /// wildcard that keeps every type.
    /// </summary>
    public static RowDataContainer.Char_Skill.DataSegment[] GetCharSkills(int GroupID, int Grade, int Type)
    {
        RowDataContainer.Char_Skill.DataSegment[] data = GetCharSkills(GroupID, Grade);
        System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment> resultList = new System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment>();
        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // With All, the whole grade list passes through unchanged. Any other value must
                // equal the row's SkillType.
                if (Type == LD.Protocol.Enum.CharSkillTypeInt.All || data[i].SkillType == Type)
                {
                    resultList.Add(data[i]);
                }

            }
        }
        return resultList.ToArray();
    }

    /// <summary>
    /// Returns the group's skills unlocked at or below a grade (Evolution_Grade &lt;= Grade).
    /// Example: Grade 3 keeps the skills of grades 1, 2 and 3.
    /// </summary>
    public static RowDataContainer.Char_Skill.DataSegment[] GetCharSkillsByBelowGrade(int GroupID, int Grade)
    {
        RowDataContainer.Char_Skill.DataSegment[] data = GetCharSkillByGroupID(GroupID);
        System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment> resultList = new System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment>();
        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].Evolution_Grade <= Grade)
                {
                    resultList.Add(data[i]);
                }

            }
        }
        return resultList.ToArray();
    }

    /// <summary>
    /// Type filter over the at-or-below-grade list. There is no All wildcard here, unlike the
    /// exact-grade overload.
    /// </summary>
    public static RowDataContainer.Char_Skill.DataSegment[] GetCharSkillsByBelowGrade(int GroupID, int Grade, int Type)
    {
        RowDataContainer.Char_Skill.DataSegment[] data = GetCharSkillsByBelowGrade (GroupID, Grade);
        System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment> resultList = new System.Collections.Generic.List<RowDataContainer.Char_Skill.DataSegment>();
        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].SkillType == Type)
                {
                    resultList.Add (data[i]);
                }

            }
        }
        return resultList.ToArray();
    }
    
    /// <summary>
    /// Returns the highest level defined for a skill. It follows the Skills row's ApplyID into
    /// Skills_TypeLevel and takes the largest Skills_Level, starting from 1. A skill with no
    /// type-level rows reports 1.
    /// </summary>
    public static int GetSkillMaxLevel (long SkillID)
    {
        // Starting at 1 makes 1 the floor: rows with level 0 or below never lower the result.
        int level = 1;
        RowDataContainer.Skills.DataSegment skillData = TableManager.GetSkillBySkillID (SkillID);
        RowDataContainer.Skills_TypeLevel.DataSegment[] typeLevelArr = TableManager.GetSkillTypeLevelBySkillID(skillData.ApplyID);
        if (typeLevelArr == null)
            return level;

        for (int i = 0; i < typeLevelArr.Length; i++)
        {
            if (level < typeLevelArr [i].Skills_Level)
            {
                level = typeLevelArr [i].Skills_Level;
            }
        }
        return level;
    }

    /// <summary>
    /// Aura counterpart of GetSkillMaxLevel. It follows the Skills_Aura row's ApplyID into
    /// Skills_Aura_Apply and returns the largest Level, with 1 as the floor.
    /// </summary>
    public static int GetAuraMaxLevel (long SkillID)
    {
        int level = 1;
        RowDataContainer.Skills_Aura.DataSegment skillData = TableManager.GetSkillAuraByAuraIndex (SkillID);
        RowDataContainer.Skills_Aura_Apply.DataSegment[] typeLevelArr = TableManager.GetAuraApplyBySkillID(skillData.ApplyID);
        if (typeLevelArr == null)
            return level;
        
        for (int i = 0; i < typeLevelArr.Length; i++)
        {
            if (level < typeLevelArr[i].Level)
            {
                level = typeLevelArr[i].Level;
            }
        }
        return level;
    }

    /// <summary>
    /// Lists the skills a character gains on reaching its current grade, each built at level 1. At
    /// grade 1 this is every Skill-type skill of grade 1 or below. At higher grades it is the
    /// Skill-type skills of exactly this grade that do not also appear at any lower grade. Normal
    /// attacks are always left out.
    /// </summary>
    public static LDSkillProperty[] GetRewardSkillDataListByCurGrade (Character charInfo)
    {
        System.Collections.Generic.List<LDSkillProperty> result = new System.Collections.Generic.List<LDSkillProperty>() ;

        // Grade 1 has no previous grade to compare against, so everything available so far counts
        // as newly gained.
        if (charInfo.grade == 1)
        {           
            // 해당 성급에서 스킬 리스트
            List<long> skillIdxList = new List<long>();
            RowDataContainer.Char_Skill.DataSegment[] lessGradeSkillList = TableManager.GetCharSkillsByBelowGrade (charInfo.charGrp, charInfo.grade, LD.Protocol.Enum.CharSkillTypeInt.Skill);
            for (int i = 0; i < lessGradeSkillList.Length; i++)
            {
                skillIdxList.Add (lessGradeSkillList [i].skill_index);
            }

            for (int i = 0; i < skillIdxList.Count; i++)
            {
                // Each candidate is wrapped as a level-1 LDSkillProperty before the type check,
                // because SkillType is read from that object.
                LDSkillProperty skill = new LDSkillProperty(skillIdxList [i], 1);

                // Normal attacks are never reported as rewards at either branch.
                if (skill.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                    continue;

                result.Add (skill);
            }
        }
        else
        {           
            // 이전 성급의 스킬 목록
            List<long> prevGradeIdxList = new List<long>();
            // The skills of every grade up to grade - 1 form the exclusion list. Example: at grade
            // 3, the skills of grades 1 and 2 are excluded.
            RowDataContainer.Char_Skill.DataSegment[] lessGradeSkillList = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade - 1, LD.Protocol.Enum.CharSkillTypeInt.Skill);
            for (int i = 0; i < lessGradeSkillList.Length; i++)
            {
                prevGradeIdxList.Add(lessGradeSkillList[i].skill_index);
            }
    
            // 해당 성급의 스킬 목록
            List<long> addGradeSkillIdxList = new List<long>();
            // The candidate list uses the exact-grade query, so only skills introduced at this
            // grade are considered.
            RowDataContainer.Char_Skill.DataSegment[] curGradeSkillList = TableManager.GetCharSkills(charInfo.charGrp, charInfo.grade, LD.Protocol.Enum.CharSkillTypeInt.Skill);
            for (int i = 0; i < curGradeSkillList.Length; i++)
            {
                addGradeSkillIdxList.Add(curGradeSkillList[i].skill_index);
            }

            // 이전 성급의 스킬과 동일한지 체크
            for (int i = 0; i < addGradeSkillIdxList.Count; i++)
            {
                LDSkillProperty skill = new LDSkillProperty(addGradeSkillIdxList [i], 1);

                if (skill.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                    continue;

                // 다르면 추가
                if (prevGradeIdxList.Find(x => x == addGradeSkillIdxList[i]) == 0)
                {
                    // Reached when List<long>.Find returned 0, the default for long when no
                    // element matches, which means the index is absent from all earlier grades.
                    result.Add (skill);
                }
            }
        }

        return result.ToArray ();
    }

    /// <summary>
    /// Aura counterpart of GetRewardSkillDataListByCurGrade. It fetches all skill types and keeps
    /// the Aura rows, and it has no normal-attack exclusion. New auras are built at level 1.
    /// </summary>
    public static LDAuraSkillProperty[] GetRewardAuraDataListByCurGrade (Character charInfo)
    {
        System.Collections.Generic.List<LDAuraSkillProperty> result = new System.Collections.Generic.List<LDAuraSkillProperty>(); 

        if (charInfo.grade == 1)
        {
            // 해당 성급에서 스킬 리스트
            List<long> auraIdxList = new List<long>();
            // The type-less overload is used here, and aura rows are selected by SkillType inside
            // the loop.
            RowDataContainer.Char_Skill.DataSegment[] lessGradeSkillList = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade);
            for (int i = 0; i < lessGradeSkillList.Length; i++)
            {
                if (lessGradeSkillList [i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                    auraIdxList.Add(lessGradeSkillList[i].skill_index);
            }

            for (int i = 0; i < auraIdxList.Count; i++)
            {
                LDAuraSkillProperty skill = new LDAuraSkillProperty (auraIdxList [i], 1);
                result.Add(skill);
            }
        }
        else
        {       
            // 이전 성급의 오라 목록
            List<long> prevGradeIdxList = new List<long>();
            // Auras of grades up to grade - 1 form the exclusion list, just like the skill
            // version.
            RowDataContainer.Char_Skill.DataSegment[] lessGradeSkillList = TableManager.GetCharSkillsByBelowGrade (charInfo.charGrp, charInfo.grade - 1);
            for (int i = 0; i < lessGradeSkillList.Length; i++)
            {
                if (lessGradeSkillList[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                    prevGradeIdxList.Add(lessGradeSkillList[i].skill_index);
            }

            // 해당 성급의 오라 목록
            List<long> addAuraIdxList = new List<long>();
            // Candidates are the auras introduced exactly at the current grade.
            RowDataContainer.Char_Skill.DataSegment[] curGradeSkillList = TableManager.GetCharSkills(charInfo.charGrp, charInfo.grade);
            for (int i = 0; i < curGradeSkillList.Length; i++)
            {
                if (curGradeSkillList[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                    addAuraIdxList.Add (curGradeSkillList[i].skill_index);
            }

            // 이전 성급의 스킬과 동일한지 체크
            for (int i = 0; i < addAuraIdxList.Count; i++)
            {
                // 다르면 추가
                if (prevGradeIdxList.Find(x => x == addAuraIdxList[i]) != 0)
                    continue;

                // An aura is added only when Find returned 0, meaning it was not present at any
                // earlier grade.
                LDAuraSkillProperty skill = new LDAuraSkillProperty(addAuraIdxList [i], 1);
                result.Add (skill);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns every Char_EXP row of an experience group (one per level), or null.
    /// </summary>
    public static RowDataContainer.Char_EXP.DataSegment[] GetCharExpByExpGroup(int ExpGroupID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_EXP o2DetableChar_EXP = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_EXP") as RowDataContainer.Char_EXP;
            if (o2DetableChar_EXP == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_EXP.GetCharExpByExpGroup(ExpGroupID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_EXP.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the row of an experience group whose Level equals Level, or null when the level is
    /// not listed.
    /// </summary>
    public static RowDataContainer.Char_EXP.DataSegment GetCharExpData(int ExpGroupID, int Level)
    {
        RowDataContainer.Char_EXP.DataSegment[] dataSegments = GetCharExpByExpGroup(ExpGroupID);
        for (int i = 0; i < dataSegments.Length; i++)
        {
            if (dataSegments[i].Level == Level)
            {
                return dataSegments[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Maps an experience total to the level row it falls in, reading rows in array order as if
    /// they ascend by AccEXP. It returns the row before the first one whose AccEXP exceeds exp, or
    /// the last row. Example: AccEXP 0, 100, 250, 500: exp 180 returns the row with 100, exp 50 the
    /// row with 0, exp 600 the row with 500.
    /// </summary>
    public static RowDataContainer.Char_EXP.DataSegment GetCharExpDataByInclusionExp(int ExpGroupID, int exp)
    {
        RowDataContainer.Char_EXP.DataSegment[] dataSegments = GetCharExpByExpGroup(ExpGroupID);
        // The scan starts at index 1 so that i - 1 always points at a real row. The first row is
        // returned only through that i - 1 path or when it is the only row.
        for (int i = 1; i < dataSegments.Length; i++)
        {
            if (dataSegments[i].AccEXP > exp)
            {
                return dataSegments[i-1];
            }
        }
        
        return dataSegments[dataSegments.Length - 1];
    }

    /// <summary>
    /// Returns the row with the highest Level in an experience group. It starts from the level-1
    /// row and replaces it whenever a row with a larger Level appears, so equal levels keep the
    /// earlier row.
    /// </summary>
    public static RowDataContainer.Char_EXP.DataSegment GetCharExpDataMaxLevel(int ExpGroupID)
    {
        RowDataContainer.Char_EXP.DataSegment[] dataSegments = GetCharExpByExpGroup(ExpGroupID);
        RowDataContainer.Char_EXP.DataSegment firstSegment = GetCharExpData(ExpGroupID, 1);

        for (int i = 0; i < dataSegments.Length; i++)
        {
            if (firstSegment.Level < dataSegments[i].Level)
            {
                firstSegment = dataSegments[i];
            }
        }
        return firstSegment;
    }

    /// <summary>
    /// Returns the Char_Enc_List rows of one character category, or null.
    /// </summary>
    public static RowDataContainer.Char_Enc_List.DataSegment[] GetCharEncListByCharacterCategory(int category)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Enc_List o2DetableChar_EXP = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Enc_List") as RowDataContainer.Char_Enc_List;
            if (o2DetableChar_EXP == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_EXP.GetChar_Enc_ListByCharacterCategory(category);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_Enc_List.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the whole Char_Category sheet as an array, or null when the sheet has no rows.
    /// </summary>
    public static RowDataContainer.Char_Category.DataSegment[] GetCharCategoty()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Category o2DetableChar_Category = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Category") as RowDataContainer.Char_Category;
            if (o2DetableChar_Category == null) return null;

            if (o2DetableChar_Category != null && o2DetableChar_Category.GetDataUnitCount() > 0)
            {
                return o2DetableChar_Category.GetDataUnitsToArrayByType<RowDataContainer.Char_Category.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first Char_Change row for an evolution group index, or null.
    /// </summary>
    public static RowDataContainer.Char_Change.DataSegment GetChar_ChangeByEvolution_Group_Index(int index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Change o2DetableChar_Change = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Change") as RowDataContainer.Char_Change;
            if (o2DetableChar_Change == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_Change.GetChar_ChangeByEvolution_Group_Index(index);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Char_Change.DataSegment;
            }

        }
        return null;
    }

    /// <summary>
    /// Chooses the Char_Change_Image row for an image file that suits the client. The row's
    /// Language must equal Util.GetLanguageString(), and its Market must be 0, which accepts any
    /// market, or equal the server market. The first qualifying row in array order wins.
    /// </summary>
    public static RowDataContainer.Char_Change_Image.DataSegment GetChar_Change_ImageByImageFile(string image, string language)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Char_Change_Image o2DetableChar_Change_Image = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Char_Change_Image") as RowDataContainer.Char_Change_Image;
            if (o2DetableChar_Change_Image == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableChar_Change_Image.GetChar_Change_ImageByImageFile(image);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                RowDataContainer.Char_Change_Image.DataSegment[] dataSegment = resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Char_Change_Image.DataSegment>();
                for (int i = 0; i < dataSegment.Length; i++)
                {
                    // Language matching uses string.Equals, so it is exact and case-sensitive
                    // against the client language string.
                    if (dataSegment[i].Language.Equals(Util.GetLanguageString()))
                    {
                        // Market 0 acts as a wildcard. A generic row listed before a
                        // market-specific one is therefore chosen first.
                        if (dataSegment[i].Market == 0)
                        {
                            return dataSegment[i];
                        }
                        else if (dataSegment[i].Market == Util.GetServerMarketTpye())
                        {
                            return dataSegment[i];
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Buffs row sharing a BuffID, one per buff level, or null. GetBuff brackets a
    /// level within this set.
    /// </summary>
    public static RowDataContainer.Buffs.DataSegment[] GetBuffByBuffID(long BuffID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Buffs o2DetableBuffs = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Buffs") as RowDataContainer.Buffs;
            if (o2DetableBuffs == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableBuffs.GetBuffsByBuffID(BuffID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Buffs.DataSegment>();
            }

        }

        return null;
    }

    //스킬 레벨 1 2 3 처럼 배열로 이루어 졌을 시 어떠한 레벨이든 어느정도 맞는 값이 리턴된다.
    // SynchroJoinSkill 에 사용하기 위한 Buff 테이블 리턴용 함수
    public static RowDataContainer.Buffs.DataSegment[] GetBuff(long BuffID, int Level)
    {
        // Brackets a requested level between defined buff levels and returns [lower, upper]. Lower
        // is the highest Buff_Level <= Level, and upper is the lowest Buff_Level >= Level. Example
        // with levels 1, 3 and 5: Level 4 gives [3, 5], Level 3 gives [3, 3], Level 7 gives [5, 5]
        // and Level 0 gives [null, 1].
        RowDataContainer.Buffs.DataSegment backword = null;
        RowDataContainer.Buffs.DataSegment forword = null;

		// The typed array is held as the base DataUnit type, and each element is cast back to a
		// Buffs row inside the loop.
		RowDataContainer.SheetData.DataUnit[] buffData = GetBuffByBuffID(BuffID);
        for (int i = 0; i < buffData.Length; i++)
        {
			RowDataContainer.Buffs.DataSegment buff = buffData[i] as RowDataContainer.Buffs.DataSegment;
            //요청 레벨 보다 낮을 경우
            if (buff.Buff_Level <= Level)
            {
                //백 워드 레벨을 정하지 않았다면
                //앞서 있던 레벨보다 현재 레벨이 클 경우
                if (backword == null || backword.Buff_Level < buff.Buff_Level)
                {
                    backword = buff;
                }
            }
            //요청 레벨 보다 높을 경우
            if(buff.Buff_Level >= Level)
            {
                //앞워드를 정하지 않았다면
                //앞서 있던 레벨보다 현재 레벨이 낮을경우
                if (forword == null || forword.Buff_Level > buff.Buff_Level)
                {
                    forword = buff;
                }
            }
        }

        //최대레벨일 경우
        if (forword == null)
        {
            // Above the highest defined level, the upper slot reuses the lower row, so callers see
            // a flat value at the top. Below the lowest level, the lower slot stays null.
            forword = backword;
        }

        // The result always has two slots, even when both rows are the same object.
        return new RowDataContainer.Buffs.DataSegment[] { backword, forword };
    }

    /// <summary>
    /// Returns the first Skills row for a SkillID, or null.
    /// </summary>
    public static RowDataContainer.Skills.DataSegment GetSkillBySkillID (long SkillID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills o2DetableSkills = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills") as RowDataContainer.Skills;
            if (o2DetableSkills == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills.GetSkillsByID(SkillID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills.DataSegment;
            }

        }

        return null;
    }
    
    /// <summary>
    /// Returns the first Skills_Apply row for an ApplyID, or null.
    /// </summary>
    public static RowDataContainer.Skills_Apply.DataSegment GetSkillApplyByApplyID(long ApplyID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_Apply o2DetableSkills_Apply = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Apply") as RowDataContainer.Skills_Apply;
            if (o2DetableSkills_Apply == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_Apply.GetSkills_ApplyByApplyID(ApplyID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_Apply.DataSegment;
            }

        }

        return null;
    }

/// <summary>
/// Returns the first Skills_Use row for a use index, or null.
/// </summary>
public static RowDataContainer.Skills_Use.DataSegment GetSkillUseByUseIndex (int UseIndex)
{
	if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
	{
		RowDataContainer.Skills_Use o2DetableSkills_Use = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Use") as RowDataContainer.Skills_Use;
		if (o2DetableSkills_Use == null) return null;

		RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_Use.GetSkillUseByUseIndex(UseIndex);

		if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
		{
			return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_Use.DataSegment;
		}
	}

	return null;
}

/// <summary>
/// Returns the first Skills_Target row for a target index, or null.
/// </summary>
public static RowDataContainer.Skills_Target.DataSegment GetSkillTargetByTargetIndex (int TargetIndex)
{
	if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
	{
		RowDataContainer.Skills_Target o2DetableSkills_Target = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Target") as RowDataContainer.Skills_Target;
		if (o2DetableSkills_Target == null) return null;

		RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_Target.GetSkillTargetByTargetIndex(TargetIndex);

		if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
		{
			return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_Target.DataSegment;
		}
	}

	return null;
}

    /// <summary>
    /// Despite its name, this method takes an ApplyID and queries Skills_TypeLevel by it. It
    /// returns every level row for that apply id, or null.
    /// </summary>
    public static RowDataContainer.Skills_TypeLevel.DataSegment[] GetSkillTypeLevelBySkillID(long ApplyID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_TypeLevel o2DetableSkills_TypeLevel = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_TypeLevel") as RowDataContainer.Skills_TypeLevel;
            if (o2DetableSkills_TypeLevel == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_TypeLevel.GetSkillTypeLevelByApplyID(ApplyID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Skills_TypeLevel.DataSegment>();
            }

        }

        return null;
    }

    //스킬 레벨 1 2 3 처럼 배열로 이루어 졌을 시 어떠한 레벨이든 어느정도 맞는 값이 리턴된다.
    public static RowDataContainer.Skills_TypeLevel.DataSegment[] FindSkillTypeLevelInfos(long ApplyID, int Level)
    {
        // Level bracketing for skill type levels, following the same rule as GetBuff: [highest
        // Skills_Level <= Level, lowest Skills_Level >= Level]. Unlike GetBuff, the source array
        // is null-checked, so an unknown ApplyID returns [null, null].
        RowDataContainer.Skills_TypeLevel.DataSegment backword = null;
        RowDataContainer.Skills_TypeLevel.DataSegment forword = null;

        RowDataContainer.Skills_TypeLevel.DataSegment[] skilltypelevelData = GetSkillTypeLevelBySkillID(ApplyID);
        if (skilltypelevelData != null)
        {
            for (int i = 0; i < skilltypelevelData.Length; i++)
            {
                //요청 레벨 보다 낮을 경우
                if (skilltypelevelData[i].Skills_Level <= Level)
                {
                    //백 워드 레벨을 정하지 않았다면
                    //앞서 있던 레벨보다 현재 레벨이 클 경우
                    if (backword == null || backword.Skills_Level < skilltypelevelData[i].Skills_Level)
                    {
                        backword = skilltypelevelData[i];
                    }
                }
                //요청 레벨 보다 높을 경우
                if (skilltypelevelData[i].Skills_Level >= Level)
                {
                    //앞워드를 정하지 않았다면
                    //앞서 있던 레벨보다 현재 레벨이 낮을경우
                    if (forword == null || forword.Skills_Level > skilltypelevelData[i].Skills_Level)
                    {
                        forword = skilltypelevelData[i];
                    }
                }
            }
        }

        //최대레벨일 경우
        if (forword == null)
        {
            // Above the top defined level, the upper slot falls back to the lower row. With no
            // rows at all, both stay null.
            forword = backword;
        }

        return new RowDataContainer.Skills_TypeLevel.DataSegment[] { backword, forword };
    }

    /// <summary>
    /// Returns the first Skills_Aura row for an aura index. Any miss, including a missing
    /// repository or sheet, is also written to the crash log and the Unity error log before null is
    /// returned.
    /// </summary>
    public static RowDataContainer.Skills_Aura.DataSegment GetSkillAuraByAuraIndex(long AuraIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_Aura o2DetableSkills_Aura = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Aura") as RowDataContainer.Skills_Aura;
            if (o2DetableSkills_Aura == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_Aura.GetSkillsAuraByID(AuraIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_Aura.DataSegment;
            }

        }

        // This logging runs for every path that reaches the end, so a null repository is reported
        // the same way as a missing aura row.
        Util.AddCrashLog("GetSkillAuraByAuraIndex NotFount AuraIndex: " + AuraIndex);
        Debug.LogError("NotFount AuraIndex: " + AuraIndex);
        return null;
    }

    /// <summary>
    /// Returns every Skills_Aura_Apply row for the given apply id (the parameter is named AuraID),
    /// one per level, or null.
    /// </summary>
    public static RowDataContainer.Skills_Aura_Apply.DataSegment[] GetAuraApplyBySkillID(long AuraID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_Aura_Apply o2DetableSkills_Aura_Apply = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Aura_Apply") as RowDataContainer.Skills_Aura_Apply;
            if (o2DetableSkills_Aura_Apply == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_Aura_Apply.GetSkills_Aura_ApplyByApplyID(AuraID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Skills_Aura_Apply.DataSegment>();
            }

        }

        return null;
    }

    //스킬 레벨 1 2 3 처럼 배열로 이루어 졌을 시 어떠한 레벨이든 어느정도 맞는 값이 리턴된다.
    public static RowDataContainer.Skills_Aura_Apply.DataSegment[] FindAuraApplys(long AuraID, int Level)
    {
        // Aura-apply version of the level bracket: [highest Level <= Level, lowest Level >=
        // Level], with a null-checked source. Example with levels 2 and 4: Level 3 gives [2, 4]
        // and Level 1 gives [null, 2].
        RowDataContainer.Skills_Aura_Apply.DataSegment backword = null;
        RowDataContainer.Skills_Aura_Apply.DataSegment forword = null;

        RowDataContainer.Skills_Aura_Apply.DataSegment[] auraData = GetAuraApplyBySkillID(AuraID);
        if (auraData != null)
        {
            for (int i = 0; i < auraData.Length; i++)
            {
                //요청 레벨 보다 낮을 경우
                if (auraData[i].Level <= Level)
                {
                    //백 워드 레벨을 정하지 않았다면
                    //앞서 있던 레벨보다 현재 레벨이 클 경우
                    if (backword == null || backword.Level < auraData[i].Level)
                    {
                        backword = auraData[i];
                    }
                }
                //요청 레벨 보다 높을 경우
                if (auraData[i].Level >= Level)
                {
                    //앞워드를 정하지 않았다면
                    //앞서 있던 레벨보다 현재 레벨이 낮을경우
                    if (forword == null || forword.Level > auraData[i].Level)
                    {
                        forword = auraData[i];
                    }
                }
            }
        }

        //최대레벨일 경우
        if (forword == null)
        {
            // Past the top level, the upper slot reuses the lower row, following the same rule as
            // the other bracket helpers.
            forword = backword;
        }

        return new RowDataContainer.Skills_Aura_Apply.DataSegment[] { backword, forword };
    }

    /// <summary>
    /// Returns only the first Skills_Aura_Apply row for an apply id, whatever its level. Use
    /// FindAuraApplys when a particular level matters.
    /// </summary>
    public static RowDataContainer.Skills_Aura_Apply.DataSegment GetSkillAuraApplyByApplyID(long applyID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_Aura_Apply o2DatableSkills_Aura_Apply = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Aura_Apply") as RowDataContainer.Skills_Aura_Apply;
            if (o2DatableSkills_Aura_Apply == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DatableSkills_Aura_Apply.GetSkills_Aura_ApplyByApplyID(applyID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_Aura_Apply.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the first Skills_Upgrade row for a skill level, or null.
    /// </summary>
    public static RowDataContainer.Skills_Upgrade.DataSegment GetSkillsUpgradeBySkillsLevel(int SkillLevel)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_Upgrade o2DetableSkills_Upgrade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_Upgrade") as RowDataContainer.Skills_Upgrade;
            if (o2DetableSkills_Upgrade == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkills_Upgrade.GetSkillsUpgradeBySkillsLevel(SkillLevel);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_Upgrade.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Sums Upgrade_Point over the levels StartLevel to EndSkillLevel, both inclusive. Missing
    /// levels add 0, and StartLevel &gt; EndSkillLevel gives 0. Example: points 10, 20 and 30 for
    /// levels 2 to 4 give 60. Each level fetches the sheet again.
    /// </summary>
    public static int GetSkillsTotalUpgradePointBySkills(int StartLevel, int EndSkillLevel)
    {
        int totalUpPoint = 0;
        for (int i = StartLevel; i <= EndSkillLevel; i++)
        {
            RowDataContainer.Skills_Upgrade.DataSegment skillData = TableManager.GetSkillsUpgradeBySkillsLevel(i);
            if (skillData != null)
            {
                totalUpPoint = totalUpPoint + skillData.Upgrade_Point;
            }
        }
        return totalUpPoint;
    }

    /// <summary>
    /// Returns the first Skill_Summon row for a summon index, or null.
    /// </summary>
    public static RowDataContainer.Skill_Summon.DataSegment GetSkillSummonByIndex(long SummonIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skill_Summon o2DetableSkill_Summon = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skill_Summon") as RowDataContainer.Skill_Summon;
            if (o2DetableSkill_Summon == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkill_Summon.GetSkill_SummonByIndex(SummonIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skill_Summon.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Narrows the starter rows of a SkillID to the one with the given SkillType. It returns null
    /// when the repository, the SkillID or the type is missing. The long-only overload below
    /// supplies the rows.
    /// </summary>
    public static RowDataContainer.Skill_Starter.DataSegment GetSkillStarterBySkillID(int SkillType, long SkillID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skill_Starter.DataSegment[] starterData = GetSkillStarterBySkillID(SkillID);
            if (starterData != null)
            {
                for (int i = 0; i < starterData.Length; i++)
                {
                    if (starterData [i].SkillType == SkillType)
                    {
                        return starterData [i];
                    }
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// Returns every Skill_Starter row for a SkillID, or null.
    /// </summary>
    public static RowDataContainer.Skill_Starter.DataSegment[] GetSkillStarterBySkillID(long SkillID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skill_Starter o2DetableSkill_Starter = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skill_Starter") as RowDataContainer.Skill_Starter;
            if (o2DetableSkill_Starter == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkill_Starter.GetSkill_StarterBySkillID(SkillID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Skill_Starter.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the Skill_Combo_Group rows whose starter group index equals the argument, or null.
    /// </summary>
    public static RowDataContainer.Skill_Combo_Group.DataSegment[] GetSkillComboGroupBySkillID(long GroupIndex)
    {
		if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Skill_Combo_Group o2DetableSkill_Combo_Group = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skill_Combo_Group") as RowDataContainer.Skill_Combo_Group;
			if (o2DetableSkill_Combo_Group == null) return null;

			RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkill_Combo_Group.GetSkill_Combo_GroupByStarterGroupIndex(GroupIndex);

			if (resultDataChunk != null && resultDataChunk.GetDataUnitCount () > 0)
			{
				return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Skill_Combo_Group.DataSegment> ();
			}
		}

        return null;
    }
    
    /// <summary>
    /// Returns the first Skills_InstanceEffect row for an id, or null.
    /// </summary>
    public static RowDataContainer.Skills_InstanceEffect.DataSegment GetInstanceEffectByID(long lInstEffectID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Skills_InstanceEffect o2DetableSkillsInstanceEffect = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Skill, "Skills_InstanceEffect") as RowDataContainer.Skills_InstanceEffect;
            if (o2DetableSkillsInstanceEffect == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSkillsInstanceEffect.GetSkillInstanceEffectByIndex(lInstEffectID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Skills_InstanceEffect.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first Account_Level row for a level, or null.
    /// </summary>
    public static RowDataContainer.Account_Level.DataSegment GetAccountLevelByLevel (int Level)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_Level o2DetableAccount_Level = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Account_Level") as RowDataContainer.Account_Level;
            if (o2DetableAccount_Level == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAccount_Level.GetAccountLevelByLevel(Level);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Account_Level.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Maps an experience total to an Account_Level row. It finds maxLevel and the smallest level
    /// whose AccEXP is at least TotalExp, then returns the row for that level + 1, or the max-level
    /// row when that lookup fails. Example: AccEXP 0, 100, 300, 600 and 1000 for levels 1 to 5 with
    /// TotalExp 150 gives minLevel 3 and returns level 4.
    /// </summary>
    public static RowDataContainer.Account_Level.DataSegment GetAccountLevelExp (int TotalExp)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_Level o2DetableAccount_Level = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Account_Level") as RowDataContainer.Account_Level;
            if (o2DetableAccount_Level == null) return null;
            
            RowDataContainer.Account_Level.DataSegment[] levelDataArr = o2DetableAccount_Level.GetDataUnitsToArrayByType<RowDataContainer.Account_Level.DataSegment>();
            
            int maxLevel = 0;
            int minLevel = int.MaxValue;

            foreach(RowDataContainer.Account_Level.DataSegment temp in levelDataArr)
            {
                // Tracks the largest Level in the sheet, used as the fallback row when the level
                // after minLevel does not exist.
                if(temp.Level >= maxLevel)
                    maxLevel = temp.Level;
                
                // When TotalExp exceeds every AccEXP, minLevel stays int.MaxValue. In the default
                // unchecked context, minLevel + 1 then wraps to int.MinValue, and unless such a
                // row exists, the max-level fallback is returned.
                if(temp.Level < minLevel && TotalExp <= temp.AccEXP)
                    minLevel = temp.Level;
            }

            RowDataContainer.Account_Level.DataSegment data = GetAccountLevelByLevel (minLevel + 1);
            if (data == null)
                return GetAccountLevelByLevel (maxLevel);
            else
                return data;
        }

        return null;
    }
    
    /// <summary>
    /// Returns the whole Account_Image sheet as an array.
    /// </summary>
    public static RowDataContainer.Account_Image.DataSegment[] GetAccountImgTotalList ()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_Image o2DetableAccount_Image = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Account_Image") as RowDataContainer.Account_Image;
            if (o2DetableAccount_Image == null) return null;

            return o2DetableAccount_Image.GetDataUnitsToArrayByType<RowDataContainer.Account_Image.DataSegment>();
        }
        
        return null;
    }
    /// <summary>
    /// Returns the first Account_Image row for an index. The long index is cast to int for the
    /// sheet query, so values outside the int range wrap.
    /// </summary>
    public static RowDataContainer.Account_Image.DataSegment GetAccountImgByIndex (long index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_Image o2DetableAccount_Image = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Account_Image") as RowDataContainer.Account_Image;
            if (o2DetableAccount_Image == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAccount_Image.GetAccountImageByIndex((int)index);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                RowDataContainer.Account_Image.DataSegment[] DataArr = resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Account_Image.DataSegment>();
                return DataArr[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the image name for an account image index. When the index has no row, it falls back
    /// to the image of the index stored in the FixC parameter DEFAULT_ACCOUNT_IMAGE.
    /// </summary>
    public static string GetAccountImgString(long index)
    {
        RowDataContainer.Account_Image.DataSegment data = GetAccountImgByIndex(index);
        if (data != null)
        {
            return data.Image;
        }
        else
        {
            // The FixC value is a float, and the int cast truncates it before it is used as an
            // image index.
            data = GetAccountImgByIndex((int)GetFixCByParameter("DEFAULT_ACCOUNT_IMAGE").Value);
            return data.Image;
        }
    }
    
    /// <summary>
    /// Returns the whole Account_BGColor sheet as an array.
    /// </summary>
    public static RowDataContainer.Account_BGColor.DataSegment[] GetAccountBgColorTotalList ()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_BGColor o2DetableAccount_BGColor = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Account_BGColor") as RowDataContainer.Account_BGColor;
            if (o2DetableAccount_BGColor == null) return null;

            return o2DetableAccount_BGColor.GetDataUnitsToArrayByType<RowDataContainer.Account_BGColor.DataSegment>();
        }
        
        return null;
    }
    /// <summary>
    /// Returns the first Account_BGColor row for a background index, or null.
    /// </summary>
    public static RowDataContainer.Account_BGColor.DataSegment GetAccountBGcolorByIndex (int bgIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_BGColor o2DetableAccount_BGColor = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Account_BGColor") as RowDataContainer.Account_BGColor;
            if (o2DetableAccount_BGColor == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAccount_BGColor.GetAccountBgColorByIndex(bgIndex);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                RowDataContainer.Account_BGColor.DataSegment[] DataArr = resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Account_BGColor.DataSegment>();
                return DataArr[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Converts a background index to a Unity Color through Variable.GetColor with the row's R, G
    /// and B values. An unknown index falls back to components 0, 0, 0.
    /// </summary>
    public static Color GetAccountBGColor (int bgIndex)
    {
        RowDataContainer.Account_BGColor.DataSegment data = GetAccountBGcolorByIndex (bgIndex);
        if (data != null)
        {
            return Variable.GetColor (data.R, data.G, data.B);
        }
        
        return Variable.GetColor (0, 0, 0);
    }

    /// <summary>
    /// Returns the first Quest row for a quest index, or null.
    /// </summary>
    public static RowDataContainer.Quest.DataSegment GetQuestByIndex(int QuestIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Quest o2DetableQuest = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Quest") as RowDataContainer.Quest;
            if (o2DetableQuest == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableQuest.GetQuestByIndex(QuestIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Quest.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the whole Questtex sheet as an array.
    /// </summary>
    public static RowDataContainer.Questtex.DataSegment[] GetQuesttexArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Questtex o2DetableQuest_Tex = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Questtex") as RowDataContainer.Questtex;
            if (o2DetableQuest_Tex == null) return null;

            return o2DetableQuest_Tex.GetDataUnitsToArrayByType<RowDataContainer.Questtex.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns every Questtex row whose pack matches QuestIndex, or null.
    /// </summary>
    public static RowDataContainer.Questtex.DataSegment[] GetQuesttexByPack(int QuestIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Questtex o2DetableQuest_Tex = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Questtex") as RowDataContainer.Questtex;
            if (o2DetableQuest_Tex == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableQuest_Tex.GetQuesttexByPack(QuestIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Questtex.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns one step of a quest's text rows, ordered by ascending Index. Each matching row is
    /// inserted before the first kept row with a larger Index. Example: rows with Index 7, 3 and 5
    /// come out as 3, 5, 7. An unknown quest gives null, and a step with no rows gives an empty
    /// array.
    /// </summary>
    public static RowDataContainer.Questtex.DataSegment[] GetQuesttex(int QuestIndex, int Step)
    {
        RowDataContainer.Questtex.DataSegment[] dataSegments = GetQuesttexByPack(QuestIndex);
        if (dataSegments != null)
        {
            List<RowDataContainer.Questtex.DataSegment> resultList = new List<RowDataContainer.Questtex.DataSegment>();
            for (int i = 0; i < dataSegments.Length; i++)
            {                            
                if (dataSegments[i].Step == Step)
                {
                    bool find = false;
                    for (int j = 0; j < resultList.Count; j++)
                    {                        
                        // The strict > keeps rows with equal Index in their original order,
                        // because a new equal row lands after the existing one.
                        if (resultList[j].Index > dataSegments[i].Index)
                        {
                            find = true;
                            resultList.Insert(j, dataSegments[i]);
                            break;
                        }
                    }  
                    if (!find)
                    {
                        resultList.Add(dataSegments[i]);
                    }
                }
            }
            return resultList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Returns the whole DailyQuest sheet as an array.
    /// </summary>
    public static RowDataContainer.DailyQuest.DataSegment[] GetDailyQuesttexArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DailyQuest o2DetableDaily_Quest_Tex = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "DailyQuest") as RowDataContainer.DailyQuest;
            if (o2DetableDaily_Quest_Tex == null) return null;

            return o2DetableDaily_Quest_Tex.GetDataUnitsToArrayByType<RowDataContainer.DailyQuest.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns the DailyQuestReward rows for one daily reward id, or null.
    /// </summary>
    public static RowDataContainer.DailyQuestReward.DataSegment[] GetDailyQuestRewardByDailyRewardID(int DailyRewardID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.DailyQuestReward o2DetableDailyQuestReward = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "DailyQuestReward") as RowDataContainer.DailyQuestReward;
            if (o2DetableDailyQuestReward == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableDailyQuestReward.GetDailyQuestRewardByDailyReward(DailyRewardID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.DailyQuestReward.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first AchievementType row for an id, read through the typed accessor rather than
    /// a cast.
    /// </summary>
    public static RowDataContainer.AchievementType.DataSegment GetAchievementTypeByID(int AchievementID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.AchievementType o2DetableAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "AchievementType") as RowDataContainer.AchievementType;
            if (o2DetableAchievementType == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAchievementType.GetAchievementTypeByID(AchievementID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitByType<RowDataContainer.AchievementType.DataSegment>(0);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the whole AchievementType sheet as an array.
    /// </summary>
    public static RowDataContainer.AchievementType.DataSegment[] GetAchievementTypeArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.AchievementType o2DetableAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "AchievementType") as RowDataContainer.AchievementType;
            if (o2DetableAchievementType == null) return null;

            return o2DetableAchievementType.GetDataUnitsToArrayByType<RowDataContainer.AchievementType.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns the AchievementType rows of a category, or null.
    /// </summary>
    public static RowDataContainer.AchievementType.DataSegment[] GetAchievementTypeByCategory(int Category)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.AchievementType o2DetableAchievementType = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "AchievementType") as RowDataContainer.AchievementType;
            if (o2DetableAchievementType == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAchievementType.GetAchievementTypeByCategory(Category);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.AchievementType.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Achievement row of a master id, one per level, or null.
    /// </summary>
    public static RowDataContainer.Achievement.DataSegment[] GetAchievementByMstID(int MstID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Achievement o2DetableAchievement = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SubSystems, "Achievement") as RowDataContainer.Achievement;
            if (o2DetableAchievement == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAchievement.GetAchievementByMstID(MstID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Achievement.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Achievement row of a master id at a given level. When that level is absent, it
    /// returns the highest-level row of the id instead. Example: levels 1, 2 and 3 with a request
    /// for 5 return level 3. An unknown master id returns null.
    /// </summary>
    public static RowDataContainer.Achievement.DataSegment GetAchievementByMstID(int MstID, int Level)
    {
        RowDataContainer.Achievement.DataSegment[] achievementData = GetAchievementByMstID(MstID);
        RowDataContainer.Achievement.DataSegment Max = null;
        if (achievementData != null)
        {
            for (int i = 0; i < achievementData.Length; i++)
            {
                // An exact level match returns at once, even if a higher level has already been
                // recorded in Max.
                if (achievementData[i].Level == Level)
                {
                    return achievementData[i];
                }
                else if (Max == null || Max.Level < achievementData[i].Level)
                {
                    Max = achievementData[i];
                }
            }
        }
        return Max;
    }
    
    /// <summary>
    /// Returns the SoulStone rows with the given CheckType, or null.
    /// </summary>
    public static RowDataContainer.SoulStone.DataSegment[] GetSoulStoneByCheckType(int CheckType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.SoulStone o2DetableSoul = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SoulStone, "SoulStone") as RowDataContainer.SoulStone;
            if (o2DetableSoul == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSoul.GetSoulStoneByCheckType(CheckType);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.SoulStone.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the SoulStone rows whose Value1 equals the argument. The helpers below pass a
    /// character group as Value1.
    /// </summary>
    public static RowDataContainer.SoulStone.DataSegment[] GetSoulStoneByValue1(int Value1)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.SoulStone o2DetableSoul = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_SoulStone, "SoulStone") as RowDataContainer.SoulStone;
            if (o2DetableSoul == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableSoul.GetSoulStoneByValue1(Value1);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.SoulStone.DataSegment>();
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the SoulStone row for a character group (Value1) whose Value2 equals grade, or null.
    /// </summary>
    public static RowDataContainer.SoulStone.DataSegment GetSoulStoneByCharGrpNGrade (int charGrp, int grade)
    {
        RowDataContainer.SoulStone.DataSegment[] soul = GetSoulStoneByValue1(charGrp);

        if (soul == null)
            return null;

        foreach (RowDataContainer.SoulStone.DataSegment iter in soul)
        {
            if(iter.Value2 == grade)
            {
                return iter;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Count field of the (charGrp, grade) SoulStone row. It gives 0 when the group or
    /// grade is absent, so a zero result does not distinguish "none needed" from "no row".
    /// </summary>
    public static int GetSoulStoneCount (int charGrp, int grade)
    {
        RowDataContainer.SoulStone.DataSegment[] soul = GetSoulStoneByValue1(charGrp);

        if (soul == null)
            return 0;

        foreach (RowDataContainer.SoulStone.DataSegment iter in soul)
        {
            if(grade == iter.Value2)
            {
                return iter.Count;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the first SoulStone row of a character group, whatever its Value2.
    /// </summary>
    public static RowDataContainer.SoulStone.DataSegment GetSoulStone (int charGrp)
    {
        RowDataContainer.SoulStone.DataSegment[] soul = GetSoulStoneByValue1(charGrp);

        if (soul == null)
            return null;

        foreach (RowDataContainer.SoulStone.DataSegment iter in soul)
        {
            if(charGrp == iter.Value1)
            {
                return iter;
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up a minimum damage value. MinDamageValue rows for an equipment index (Parts) are
    /// filtered to the one whose ATK_C and Level both match. Any miss along the way returns 0.
    /// </summary>
    public static int GetItemMinDamage(int Parts, int ATK_C, int Level)
    {
	    if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
	    {
		    RowDataContainer.MinDamageValue o2DetableMinDamageValue = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "MinDamageValue") as RowDataContainer.MinDamageValue;
		    if (o2DetableMinDamageValue == null) return 0;

		    RowDataContainer.ResultDataChunk resultData = o2DetableMinDamageValue.GetDamageValueByEquipmentsIndex(Parts);

		    if (resultData != null && resultData.GetDataUnitCount() > 0)
		    {
			    // The typed array is copied into a List only to use List.Find. The first row
			    // matching both fields wins.
			    System.Collections.Generic.List<RowDataContainer.MinDamageValue.DataSegment> DatasegList = new System.Collections.Generic.List<RowDataContainer.MinDamageValue.DataSegment>(resultData.GetDataUnitsToArrayByType<RowDataContainer.MinDamageValue.DataSegment>());
			    if (DatasegList.Count > 0)
			    {
				    RowDataContainer.MinDamageValue.DataSegment data = DatasegList.Find(x => x.ATK_C == ATK_C && x.Level == Level);
				    if (data != null)
				    {
					    return data.MinDamage;
				    }
			    }
		    }
	    }

	    return 0;
    }

    /// <summary>
    /// Returns the first ItemList row for an item id, or null.
    /// </summary>
    public static RowDataContainer.ItemList.DataSegment GetItemListByItemID(long ItemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ItemList o2DetableItemList = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ItemList") as RowDataContainer.ItemList;
            if (o2DetableItemList == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableItemList.GetItemListByID(ItemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.ItemList.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the whole Equipment_Parts sheet as an array.
    /// </summary>
    public static RowDataContainer.Equipment_Parts.DataSegment[] GetEquipmentPartsArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Parts o2DetableEquipment_Parts = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Parts") as RowDataContainer.Equipment_Parts;
            if (o2DetableEquipment_Parts == null) return null;

            return o2DetableEquipment_Parts.GetDataUnitsToArrayByType<RowDataContainer.Equipment_Parts.DataSegment>();
        }
        return null;
    }

    /// <summary>
    /// Returns the first Equipment_Parts row for a part id, or null.
    /// </summary>
    public static RowDataContainer.Equipment_Parts.DataSegment GetEquipmentPartsByPartID(int PartID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Parts o2DetableEquipment_Parts = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Parts") as RowDataContainer.Equipment_Parts;
            if (o2DetableEquipment_Parts == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEquipment_Parts.GetEquipmentPartsByParts(PartID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Equipment_Parts.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first Equipment_Status row of a part, regardless of stat value and grade.
    /// GetPartStatus gives the exact row.
    /// </summary>
    public static RowDataContainer.Equipment_Status.DataSegment GetEquipmentStatusByPartID(int PartID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Status o2DetableEquipment_Status = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Status") as RowDataContainer.Equipment_Status;
            if (o2DetableEquipment_Status == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEquipment_Status.GetEquipmentStatusByParts(PartID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Equipment_Status.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Three-level cache of Equipment_Status rows keyed by Parts, then Stat_Value, then Grade.
    /// LoadEquipmentStatus fills it and Clear empties it.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Dictionary<int, RowDataContainer.Equipment_Status.DataSegment>>> EquipmentStatusDic = new Dictionary<int, Dictionary<int, Dictionary<int, RowDataContainer.Equipment_Status.DataSegment>>>();
    /// <summary>
    /// Indexes every Equipment_Status row, building the inner dictionaries as new keys appear.
    /// </summary>
    private static void LoadEquipmentStatus()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Status o2DetableEquipment_Status = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Status") as RowDataContainer.Equipment_Status;
            if (o2DetableEquipment_Status == null)
            {
                return;
            }

            RowDataContainer.Equipment_Status.DataSegment[] equipmentStatusDataArr = o2DetableEquipment_Status.GetDataUnitsToArrayByType<RowDataContainer.Equipment_Status.DataSegment>();

            foreach (RowDataContainer.Equipment_Status.DataSegment equipmentStatus in equipmentStatusDataArr)
            {
                if (!EquipmentStatusDic.ContainsKey(equipmentStatus.Parts))
                {
                    EquipmentStatusDic.Add(equipmentStatus.Parts, new Dictionary<int, Dictionary<int, RowDataContainer.Equipment_Status.DataSegment>>());
                }
                if (!EquipmentStatusDic[equipmentStatus.Parts].ContainsKey(equipmentStatus.Stat_Value))
                {
                    EquipmentStatusDic[equipmentStatus.Parts].Add(equipmentStatus.Stat_Value, new Dictionary<int, RowDataContainer.Equipment_Status.DataSegment>());
                }
                // A repeated (Parts, Stat_Value, Grade) triple overwrites the earlier entry, so
                // the last row in the sheet wins.
                if (!EquipmentStatusDic[equipmentStatus.Parts][equipmentStatus.Stat_Value].ContainsKey(equipmentStatus.Grade))
                {
                    EquipmentStatusDic[equipmentStatus.Parts][equipmentStatus.Stat_Value].Add(equipmentStatus.Grade, equipmentStatus);
                }
                else
                {
                    EquipmentStatusDic[equipmentStatus.Parts][equipmentStatus.Stat_Value][equipmentStatus.Grade] = equipmentStatus;
                }
            }
        }
    }
    /// <summary>
    /// Returns the equipment status row for (part, stat value, grade), loading the cache the first
    /// time it is empty. It returns null if any key is missing.
    /// </summary>
    public static RowDataContainer.Equipment_Status.DataSegment GetPartStatus (int PartID, int StatValue, int Grade)
    {
        if(EquipmentStatusDic.Count <= 0)
        {
            LoadEquipmentStatus();
        }
        if (EquipmentStatusDic.ContainsKey(PartID))
        {
            if (EquipmentStatusDic[PartID].ContainsKey(StatValue))
            {
                if (EquipmentStatusDic[PartID][StatValue].ContainsKey(Grade))
                {
                    return EquipmentStatusDic[PartID][StatValue][Grade];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the largest Grade in Equipment_Grade. With no sheet or no rows it returns
    /// int.MinValue, so callers should treat that value as "unknown".
    /// </summary>
    public static int GetMaxEquipmentGrade()
    {
        RowDataContainer.Equipment_Grade.DataSegment[] equipmentGradeItems = GetEquipmentGradeArray();
        int maxOne = int.MinValue;
        for (int i = 0; equipmentGradeItems != null && i < equipmentGradeItems.Length; i++)
        {
            if (maxOne < equipmentGradeItems[i].Grade)
            {
                maxOne = equipmentGradeItems[i].Grade;
            }
        }
        return maxOne;
    }

    /// <summary>
    /// Returns the whole Equipment_Grade sheet as an array.
    /// </summary>
    public static RowDataContainer.Equipment_Grade.DataSegment[] GetEquipmentGradeArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Grade o2DetableEquipment_Grade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Grade") as RowDataContainer.Equipment_Grade;
            if (o2DetableEquipment_Grade == null) return null;

            return o2DetableEquipment_Grade.GetDataUnitsToArrayByType<RowDataContainer.Equipment_Grade.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns the first Equipment_Grade row for a grade through the sheet's by-parts query, or
    /// null.
    /// </summary>
    public static RowDataContainer.Equipment_Grade.DataSegment GetEquipmentGradeByGrade(int Grade)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Grade o2DetableEquipment_Grade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Grade") as RowDataContainer.Equipment_Grade;
            if (o2DetableEquipment_Grade == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEquipment_Grade.GetEquipmentGradeByParts(Grade);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Equipment_Grade.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first ItemColor row for an id, or null.
    /// </summary>
    public static RowDataContainer.ItemColor.DataSegment GetItemColorByID(int ID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ItemColor o2DetableItemColor = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ItemColor") as RowDataContainer.ItemColor;
            if (o2DetableItemColor == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableItemColor.GetItemColorByID(ID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.ItemColor.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every ItemUpgradeValue row of an upgrade index, one per level, or null.
    /// </summary>
    public static RowDataContainer.ItemUpgradeValue.DataSegment[] GetItemUpgradeValueByUpgradeIndex(int UpgradeIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ItemUpgradeValue o2DetableItemUpgradeValue = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ItemUpgradeValue") as RowDataContainer.ItemUpgradeValue;
            if (o2DetableItemUpgradeValue == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableItemUpgradeValue.GetItemUpgradeValueByUpgradeIndex(UpgradeIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.ItemUpgradeValue.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the ItemUpgradeValue row of an upgrade index at an exact Level, or null.
    /// </summary>
    public static RowDataContainer.ItemUpgradeValue.DataSegment GetItemUpgradeValueByUpgradeIndex(int UpgradeIndex, int Level)
    {
        RowDataContainer.ItemUpgradeValue.DataSegment[] upgradevalue = GetItemUpgradeValueByUpgradeIndex(UpgradeIndex);
        if (upgradevalue != null)
        {
            for (int i = 0; i < upgradevalue.Length; i++)
            {
                if (upgradevalue[i].Level == Level)
                {
                    return upgradevalue[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first Materials_Improvement row for an item id. The long id is cast to int for
    /// the query, so ids beyond the int range wrap.
    /// </summary>
    public static RowDataContainer.Materials_Improvement.DataSegment GetMaterialsImprovementByParts(long itemListID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Materials_Improvement o2DetableMaterials_Improvement = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement") as RowDataContainer.Materials_Improvement;
            if (o2DetableMaterials_Improvement == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableMaterials_Improvement.GetMaterialsImprovementByItemID((int)itemListID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Materials_Improvement.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Equipment_Improvement row of an attribute, or null. The cached three-key
    /// lookup below starts from it.
    /// </summary>
    public static RowDataContainer.Equipment_Improvement.DataSegment[] GetEquipmentImprovementByAttribute(int attribute)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Equipment_Improvement o2DetableEquipment_Improvement = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Improvement") as RowDataContainer.Equipment_Improvement;
            if (o2DetableEquipment_Improvement == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEquipment_Improvement.GetEquipmentImprovementByAttribute(attribute);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Equipment_Improvement.DataSegment>();
            }
        }
        return null;
    }

    /// <summary>
    /// Cache of Equipment_Improvement lists keyed by Grade, then Position, then Attribute, which is
    /// the reverse of the parameter order of the method that fills it. Clear empties the inner
    /// lists as well as the dictionaries.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>>> LoadedEquipment_Improvement = new Dictionary<int, Dictionary<int, Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>>>();
    /// <summary>
    /// Returns the improvement rows matching (Attribute, Position, Grade), caching each filtered
    /// list under Grade, Position and Attribute. The stored list itself is returned, so a caller
    /// that modifies it changes the cache for later callers.
    /// </summary>
    public static List<RowDataContainer.Equipment_Improvement.DataSegment> GetEquipmentImprovementByAttributePositionGrade(int Attribute, int Position, int Grade)
    {
        // The attribute query runs before the cache is consulted, so a cache hit still costs one
        // sheet query. An attribute with no rows returns null and is never cached.
        RowDataContainer.Equipment_Improvement.DataSegment[] equipmentImprovementData = GetEquipmentImprovementByAttribute(Attribute);
        if (equipmentImprovementData != null)
        {
            // Only the missing levels are created below. The three branches differ only in how
            // much of the Grade, Position and Attribute path already exists.
            if(LoadedEquipment_Improvement.ContainsKey(Grade))
            {
                if(LoadedEquipment_Improvement[Grade].ContainsKey(Position))
                {
                    if(LoadedEquipment_Improvement[Grade][Position].ContainsKey(Attribute))
                    {
                        return LoadedEquipment_Improvement[Grade][Position][Attribute];
                    }
                    else
                    {
                        // The filter re-checks Attribute although the query already matched it,
                        // then keeps the rows of this Position and Grade. An empty result is
                        // cached too, so later calls return the same empty list.
                        List<RowDataContainer.Equipment_Improvement.DataSegment> findDataSegment = new List<RowDataContainer.Equipment_Improvement.DataSegment>();
                        for (int i = 0; i < equipmentImprovementData.Length; ++i)
                        {
                            if (equipmentImprovementData[i].Attribute == Attribute
                            && equipmentImprovementData[i].Position == Position
                            && equipmentImprovementData[i].Grade == Grade)
                            {
                                findDataSegment.Add(equipmentImprovementData[i]);
                            }
                        }
                        LoadedEquipment_Improvement[Grade][Position].Add (Attribute, findDataSegment);
                        return findDataSegment;
                    }
                }
                else
                {
                    // The grade exists but the position does not: a new position dictionary
                    // holding just this attribute's list is added.
                    List<RowDataContainer.Equipment_Improvement.DataSegment> findDataSegment = new List<RowDataContainer.Equipment_Improvement.DataSegment>();
                    for (int i = 0; i < equipmentImprovementData.Length; ++i)
                    {
                        if (equipmentImprovementData[i].Attribute == Attribute
                        && equipmentImprovementData[i].Position == Position
                        && equipmentImprovementData[i].Grade == Grade)
                        {
                            findDataSegment.Add(equipmentImprovementData[i]);
                        }
                    }
                    Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>> dataByAttribute = new Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>();
                    dataByAttribute.Add (Attribute, findDataSegment);
                    LoadedEquipment_Improvement[Grade].Add (Position, dataByAttribute);
                    return findDataSegment;
                }
            }
            else
            {
                // Nothing is cached for this grade yet, so the whole Grade, Position and Attribute
                // path is built with the one list.
                List<RowDataContainer.Equipment_Improvement.DataSegment> findDataSegment = new List<RowDataContainer.Equipment_Improvement.DataSegment>();
                for (int i = 0; i < equipmentImprovementData.Length; ++i)
                {
                    if (equipmentImprovementData[i].Attribute == Attribute
                    && equipmentImprovementData[i].Position == Position
                    && equipmentImprovementData[i].Grade == Grade)
                    {
                        findDataSegment.Add(equipmentImprovementData[i]);
                    }
                }
                Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>> dataByAttribute = new Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>();
                dataByAttribute.Add (Attribute, findDataSegment);
                Dictionary<int, Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>> dataByPosition = new Dictionary<int, Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>>();
                dataByPosition.Add (Position, dataByAttribute);
                LoadedEquipment_Improvement.Add (Grade, dataByPosition);
                return findDataSegment;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the equipment improvement row for a character and equipment part at a grade. The
    /// character's Attribute and Position come from its Char_List row, and the cached improvement
    /// list is searched for the first row whose Parts matches.
    /// </summary>
    public static RowDataContainer.Equipment_Improvement.DataSegment GetEquipmentImprovement(int evolution_Group_Index, int parts, int grade)
    {
        RowDataContainer.Char_List.DataSegment charListData = GetChar_ListByCharGroupIndex(evolution_Group_Index);

        List<RowDataContainer.Equipment_Improvement.DataSegment> equipmentImprovementData = GetEquipmentImprovementByAttributePositionGrade(charListData.Attribute, charListData.Position, grade);
        if (equipmentImprovementData != null)
        {
            for (int i = 0; i < equipmentImprovementData.Count; i++)
            {
                if (equipmentImprovementData[i].Parts == parts)
                {
                    return equipmentImprovementData[i];
                }
            }
        }

        // A miss is written to both the crash log and the Unity error log with all three inputs,
        // then null is returned.
        Util.AddCrashLog("Can't Find Equipment_Improvement!!!!  evolution_Group_Index: " + evolution_Group_Index + "   parts: " + parts + "   grade: " + grade);
        Debug.LogError("Can't Find Equipment_Improvement!!!!  evolution_Group_Index: " + evolution_Group_Index + "   parts: " + parts + "   grade: " + grade);
        return null;
    }

   

    /// <summary>
    /// Returns the first Upgrade row for an upgrade step, or null.
    /// </summary>
    public static RowDataContainer.Upgrade.DataSegment GetUpgradeByUpgradeStep(int UpgradeStep)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Upgrade o2DetableUpgrade = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Upgrade") as RowDataContainer.Upgrade;
            if (o2DetableUpgrade == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableUpgrade.GetUpgradeByUpgradeStep(UpgradeStep);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Upgrade.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Box row for a box item id, or null.
    /// </summary>
    public static RowDataContainer.Box.DataSegment[] GetBoxByItemID(long itemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Box o2DetableBox = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Box") as RowDataContainer.Box;
            if (o2DetableBox == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableBox.GetBoxByItemID(itemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Box.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Gathers Box contents for a shop category by collecting the Goods in the category and
    /// appending the Box rows for each goods ID. Goods without box rows are skipped. The result is
    /// null, not empty, when nothing was collected.
    /// </summary>
    public static RowDataContainer.Box.DataSegment[] GetBoxByCategoryType(int categoryType)
    {
        List<RowDataContainer.Box.DataSegment> boxList = new List<RowDataContainer.Box.DataSegment>();
        RowDataContainer.Goods.DataSegment[] shopDatas = GetGoodsByCategory(categoryType);
        for (int i = 0; i < shopDatas.Length; i++)
        {
            RowDataContainer.Box.DataSegment[] boxs = GetBoxByItemID(shopDatas[i].ID);
            if (boxs != null)
            {
                boxList.AddRange(boxs);
            }
        }

        if (boxList.Count > 0)
        {
            return boxList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Sums the Rate of every Box row of an item. Example: rates 0.5, 0.3 and 0.2 give 1.0, subject
    /// to float rounding.
    /// </summary>
    public static float GetBoxSumRate(long itemID)
    {
        float total = 0.0f;
        RowDataContainer.Box.DataSegment[] boxs = GetBoxByItemID(itemID);
        for (int i = 0; i < boxs.Length; i++)
        {
            total += boxs[i].Rate;
        }
        return total;
    }
    
    /// <summary>
    /// Sums the Rate of the box rows whose Type and Value both match. Repeated matching rows add
    /// together, so the result is the combined chance for that reward.
    /// </summary>
    public static float GetBoxRate(long itemID, int type, long value)
    {
        float total = 0.0f;
        RowDataContainer.Box.DataSegment[] boxs = GetBoxByItemID(itemID);
        for (int i = 0; i < boxs.Length; i++)
        {
            if (boxs[i].Type == type && boxs[i].Value == value)
            {
                total += boxs[i].Rate;
            }
        }
        return total;
    }

    /// <summary>
    /// Returns every ShopBox row for an item id, or null.
    /// </summary>
    public static RowDataContainer.ShopBox.DataSegment[] GetShopBoxByItemID(long itemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ShopBox o2DetableShopBox = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "ShopBox") as RowDataContainer.ShopBox;
            if (o2DetableShopBox == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableShopBox.GetShopBoxByItemID(itemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.ShopBox.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Like GetBoxByCategoryType, but collects ShopBox rows for each goods ID in the category. It
    /// returns null when nothing was collected.
    /// </summary>
    public static RowDataContainer.ShopBox.DataSegment[] GetShopBoxByCategoryType(int categoryType)
    {
        List<RowDataContainer.ShopBox.DataSegment> shopBoxlist = new List<RowDataContainer.ShopBox.DataSegment>();
        RowDataContainer.Goods.DataSegment[] shopDatas = GetGoodsByCategory(categoryType);
        for (int i = 0; i < shopDatas.Length; i++)
        {
            RowDataContainer.ShopBox.DataSegment[] boxs = GetShopBoxByItemID(shopDatas[i].ID);
            if (boxs != null)
            {
                shopBoxlist.AddRange(boxs);
            }
        }
        if (shopBoxlist.Count > 0)
        {
            return shopBoxlist.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Resolves nested boxes in three steps: Goods of the category, then each goods ID's BoxInBox
    /// rows, then the ShopBox rows of each inner BoxID, all concatenated. It returns null when no
    /// ShopBox rows were found.
    /// </summary>
    public static RowDataContainer.ShopBox.DataSegment[] GetShopBoxInBoxInBoxInGoodsByCategory(int categoryType)
    {
        List<RowDataContainer.ShopBox.DataSegment> listItem = new List<RowDataContainer.ShopBox.DataSegment>();
        RowDataContainer.Goods.DataSegment[] shopDatas = GetGoodsByCategory(categoryType);
        for (int i = 0; i < shopDatas.Length; i++)
        {
            RowDataContainer.BoxInBox.DataSegment[] boxInBoxs = GetBoxInBoxByItemID(shopDatas[i].ID);
            for (int j = 0; j < boxInBoxs.Length; j++)
            {
                RowDataContainer.ShopBox.DataSegment[] boxs = GetShopBoxByItemID(boxInBoxs[j].BoxID);

                if (boxs != null)
                {
                    listItem.AddRange(boxs);
                }
            }
        }
        if (listItem.Count > 0)
        {
            return listItem.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Returns the first EnchantStatus row for an id, or null. GetJewelState reads the Shine flag
    /// from it.
    /// </summary>
    public static RowDataContainer.EnchantStatus.DataSegment GetEnchantStatusByID(long ID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.EnchantStatus o2DetableEnchantStatus = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "EnchantStatus") as RowDataContainer.EnchantStatus;
            if (o2DetableEnchantStatus == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEnchantStatus.GetEnchantStatusByID(ID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.EnchantStatus.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the EnchantExchangePrice row for a grade whose Shine matches, or null when either
    /// key is absent.
    /// </summary>
    public static RowDataContainer.EnchantExchangePrice.DataSegment GetEnchantExchangePriceByGrade(int Grade, int Shine)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.EnchantExchangePrice o2DetableEnchantExchange = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "EnchantExchangePrice") as RowDataContainer.EnchantExchangePrice;
            if (o2DetableEnchantExchange == null) return null;

            RowDataContainer.EnchantExchangePrice.DataSegment[] enchantExchangeDataSegment = null;
            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEnchantExchange.GetEnchantExchangePriceByGrade(Grade);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                enchantExchangeDataSegment = resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.EnchantExchangePrice.DataSegment>();
            }

            if (enchantExchangeDataSegment == null)
            {
                return null;
            }

            foreach (RowDataContainer.EnchantExchangePrice.DataSegment item in enchantExchangeDataSegment)
            {
                if (item.Shine == Shine)
                {
                    return item;
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns the first EnchantAbility row for an index, or null.
    /// </summary>
    public static RowDataContainer.EnchantAbility.DataSegment GetEnchantAbilityByIndex(int index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.EnchantAbility o2DetableEnchantStatus = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "EnchantAbility") as RowDataContainer.EnchantAbility;
            if (o2DetableEnchantStatus == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEnchantStatus.GetEnchantAbilityByIndex(index);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.EnchantAbility.DataSegment;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns every EnchantExp row of a grade, one per upgrade level, or null.
    /// </summary>
    public static RowDataContainer.EnchantExp.DataSegment[] GetEnchantExpByGrade(int grade)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.EnchantExp o2DetableEnchantExp = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "EnchantExp") as RowDataContainer.EnchantExp;
            if (o2DetableEnchantExp == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableEnchantExp.GetEnchantExpByGrade(grade);
            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.EnchantExp.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every EnchantExp row of one upgrade value across grades, or null.
    /// </summary>
    public static RowDataContainer.EnchantExp.DataSegment[] GetEnchantExpByUpgrade(int upgrade)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.EnchantExp o2DetableEnchantExp = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "EnchantExp") as RowDataContainer.EnchantExp;
            if (o2DetableEnchantExp == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableEnchantExp.GetEnchantExpByUpgrade(upgrade);
            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.EnchantExp.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the EnchantExp row for (grade, upgrade) from the grade's rows, or null when the
    /// upgrade value is absent.
    /// </summary>
    public static RowDataContainer.EnchantExp.DataSegment GetEnchantExp(int grade, int upgrade)
    {
        RowDataContainer.EnchantExp.DataSegment[] dataSegment = GetEnchantExpByGrade(grade);

        foreach (RowDataContainer.EnchantExp.DataSegment item in dataSegment)
        {
            if (item.Upgrade == upgrade)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the NeedShine of the next super grade. Example: curSuperGrade 2 reads the row for
    /// super grade 3. It returns -1 when no row exists for the next grade, which marks the top.
    /// </summary>
    public static int GetSuperGradeUpNeedCount(int curSuperGrade)
    {
        RowDataContainer.EnchantStatusSuper.DataSegment data = GetEnchantStatusSuper(curSuperGrade + 1);
        if (data == null)
        {
            return -1;
        }

        return data.NeedShine;
    }

    /// <summary>
    /// Returns the first EnchantStatusSuper row for a super grade, or null.
    /// </summary>
    public static RowDataContainer.EnchantStatusSuper.DataSegment GetEnchantStatusSuper(int superGrade)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.EnchantStatusSuper o2DetableEnchantStatusSuper = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "EnchantStatusSuper") as RowDataContainer.EnchantStatusSuper;
            if (o2DetableEnchantStatusSuper == null) return null;
            
            RowDataContainer.ResultDataChunk resultData = o2DetableEnchantStatusSuper.GetEnchantStatusSuperBySuperGrade(superGrade);
            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.EnchantStatusSuper.DataSegment>()[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every BoxInBox row for an item id, or null.
    /// </summary>
    public static RowDataContainer.BoxInBox.DataSegment[] GetBoxInBoxByItemID(long itemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.BoxInBox o2DetableBoxInBox = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "BoxInBox") as RowDataContainer.BoxInBox;
            if (o2DetableBoxInBox == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableBoxInBox.GetBoxInBoxByItemID(itemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.BoxInBox.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Treats a null jewel and one with idx 0 alike as an empty slot.
    /// </summary>
    public static bool IsEmptyJewel(Jewel JewelInfo)
    {
        if (JewelInfo == null ||
            JewelInfo.idx == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a bit set of JewelState flags for a jewel, optionally counting jewels selected as
    /// material. ENCHANT_ABLE comes from Shine == 1, GRADE_MAX from grade &gt;= 5, and
    /// SUPER_GRADE_MAX from superGrade &gt;= 5. LEVEL_UP_ABLE and GRADE_MAX_BY_SELECT are set when
    /// the exp plus the material points reach the next threshold. Empty jewels return NONE.
    /// </summary>
    public static int GetJewelState(Jewel JewelInfo, List<long> UseJewelInfoGIDList=null)
    {
        int enState = LD.Protocol.Enum.JewelState.NONE;

        if (IsEmptyJewel(JewelInfo))
        {
            return enState;
        }

        RowDataContainer.EnchantStatus.DataSegment Status = GetEnchantStatusByID(JewelInfo.idx);
        if (Status != null)
        {
            // Shine of 1 in the jewel's EnchantStatus row marks it enchantable. A jewel without a
            // status row never gets this flag.
            if (Status.Shine == 1)
            {
                enState |= LD.Protocol.Enum.JewelState.ENCHANT_ABLE;
            }
        }

        // Grade 5 is the cap, and it is hard-coded both here and in the threshold choice below.
        if (JewelInfo.grade >= 5)
        {
            enState |= LD.Protocol.Enum.JewelState.GRADE_MAX;
        }

        int needExpSum = 0;
        
        if (UseJewelInfoGIDList != null)
        {
            // Each selected material adds the Point of its EnchantExp row, looked up by the
            // material's own grade and level. Example: two materials worth 40 and 60 add 100.
            foreach(var jewelGID in UseJewelInfoGIDList)
            {                
                LD.Jewel UseJewel = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(jewelGID);               
                    
                RowDataContainer.EnchantExp.DataSegment NeedExpData = GetEnchantExp(UseJewel.grade, UseJewel.level);

                needExpSum += NeedExpData.Point;
            }
        }

        if (JewelInfo.grade < 5)
        {
            // Below the cap, the threshold is the accumulated exp of the next grade at upgrade 0.
            // Example: grade 3, exp 400, materials 100 and a threshold of 500 give LEVEL_UP_ABLE
            // plus GRADE_MAX_BY_SELECT.
            if (JewelInfo.exp + needExpSum >= GetEnchantExp(JewelInfo.grade + 1, 0).Accum_Need_Exp)
            {
                enState |= LD.Protocol.Enum.JewelState.LEVEL_UP_ABLE;
                
                // An exact hit on the threshold adds GRADE_MAX_BY_SELECT, meaning the selection
                // fills the grade exactly with no surplus.
                if (JewelInfo.exp + needExpSum == GetEnchantExp(JewelInfo.grade + 1, 0).Accum_Need_Exp)
                {
                    enState |= LD.Protocol.Enum.JewelState.GRADE_MAX_BY_SELECT;
                }
            }
        }
        else
        {
            // At or above the cap, the threshold is the (grade 5, upgrade 5) row, using the same
            // >= and == tests.
            if (JewelInfo.exp + needExpSum >= GetEnchantExp(5, 5).Accum_Need_Exp)
            {
                enState |= LD.Protocol.Enum.JewelState.LEVEL_UP_ABLE;
                
                if (JewelInfo.exp + needExpSum == GetEnchantExp(5, 5).Accum_Need_Exp)
                {
                    enState |= LD.Protocol.Enum.JewelState.GRADE_MAX_BY_SELECT;
                }
            }
        }

        if (JewelInfo.superGrade >= 5)
        {
            enState |= LD.Protocol.Enum.JewelState.SUPER_GRADE_MAX;
        }

        return enState;
    }

    /// <summary>
    /// Sums the gold needed to feed the selected jewels. Each jewel adds the NeedUpgradeGold of its
    /// (grade, level) EnchantExp row. GIDs with no account jewel are skipped, and a null list costs
    /// 0.
    /// </summary>
    public static int GetJewelNeedUpgradeGold(List<long> UseJewelInfoGIDList)
    {
        int sum = 0;

        if (UseJewelInfoGIDList == null)
            return sum;

        foreach(var jewelGID in UseJewelInfoGIDList)
        {
            LD.Jewel UseJewel = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(jewelGID);
            if (UseJewel == null)
                continue;

            //먹히는 녀석의 등급과 레벨에 따라 필요한 강화젬이 바뀜
            RowDataContainer.EnchantExp.DataSegment NeedExpData = GetEnchantExp(UseJewel.grade, UseJewel.level);
            sum += NeedExpData.NeedUpgradeGold;
        }

        return sum;
    }
    
    /// <summary>
    /// Returns LEVEL_UP_ABLE when the spirit's exp plus the Give_Exp of the selected material
    /// spirits reaches the maximum accumulated exp of its ExpGroup. This is the only flag it sets.
    /// Each material's Give_Exp comes from its own ExpGroup at its current level.
    /// </summary>
    public static int GetSpiritState (Spirit spiritInfo, List<long> UseSpiritInfoGIDList = null)
    {
        int enState = LD.Protocol.Enum.SpiritState.NONE;
        int needExpSum = 0;
        
        if (UseSpiritInfoGIDList != null)
        {
            foreach (long DataGID in UseSpiritInfoGIDList)
            {
                LD.Spirit UseSpiritData = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(DataGID);
                RowDataContainer.Spirit.DataSegment TableData = GetSpiritByIndex(UseSpiritData.idx);                
                RowDataContainer.Spirit_Level.DataSegment NeedExpData = GetSpiritLevelByExpGroup(TableData.ExpGroup, UseSpiritData.level);
                
                needExpSum += NeedExpData.Give_Exp;
            }
        }
        
        RowDataContainer.Spirit.DataSegment TableSpirit = GetSpiritByIndex(spiritInfo.idx);
        // The comparison is <=, so landing exactly on the maximum also counts as able to level up.
        if (Singleton<GameManager>.instance.NetdataManager.GetSpiritMaxAccumExp(TableSpirit.ExpGroup) <= spiritInfo.exp + needExpSum)
        {
            enState |= LD.Protocol.Enum.SpiritState.LEVEL_UP_ABLE;
        }
        return enState;
    }

    /// <summary>
    /// Checks whether a character group is among the basicGoods of a lucky-box entry.
    /// CharacterGetTable.shops is keyed by the goods index as a decimal string, so
    /// goodsIndex.ToString() must match that form.
    /// </summary>
    public static bool IsEventCharGrpByLuckyBox(int goodsIndex, int charGrp)
    {
        if (CharacterGetTable.shops.ContainsKey(goodsIndex.ToString()) && 
            CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count > 0)
        {
            for (int i = 0; i < CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count; ++i)
            {
                long CharID = CharacterGetTable.shops[goodsIndex.ToString()].basicGoods[i];
                if (CharID == charGrp)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A lucky box counts as a percent event when its lookup entry lists at least one basicGoods
    /// id.
    /// </summary>
    public static bool IsPercentEventByLuckyBox(int goodsIndex)
    {
        if (CharacterGetTable.shops.ContainsKey(goodsIndex.ToString()) &&
             CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count > 0)
            {
                return true;
            }

        return false;
    }

    /// <summary>
    /// Returns a random id to display for a lucky box. It draws from basicGoods when present,
    /// otherwise from items, and returns -1 when neither is available. UnityEngine.Random.Range
    /// with int arguments excludes the maximum, so every index stays within the list.
    /// </summary>
    public static long GetShowCharGrpByLuckyBox(int goodsIndex)
    {
        if (CharacterGetTable.shops.ContainsKey(goodsIndex.ToString()))
        {
            if (CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count > 0 )
            {
                int index = UnityEngine.Random.Range(0, CharacterGetTable.shops[goodsIndex.ToString()].basicGoods.Count);
                return CharacterGetTable.shops[goodsIndex.ToString()].basicGoods[index];
            }
            else if(CharacterGetTable.shops[goodsIndex.ToString()].items.Count > 0)
            {
                int indexItem = UnityEngine.Random.Range(0, CharacterGetTable.shops[goodsIndex.ToString()].items.Count);
                return CharacterGetTable.shops[goodsIndex.ToString()].items[indexItem];
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the specialGoods ids of a goods entry as a new array, or null when the entry is
    /// missing or the list is empty.
    /// </summary>
    public static long[] GetMileageCharGrpArray(int goodsIndex)
    {
        if (CharacterGetTable.shops.ContainsKey(goodsIndex.ToString()) && 
            CharacterGetTable.shops[goodsIndex.ToString()].specialGoods.Count > 0)
        {
            return CharacterGetTable.shops[goodsIndex.ToString()].specialGoods.ToArray();
        }

        return null;
    }

    /// <summary>
    /// Returns all JewelTree rows sorted by ascending Index, whatever order the sheet holds them
    /// in.
    /// </summary>
    public static RowDataContainer.JewelTree.DataSegment[] GetJewelTreeArray()
    {
        if(Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.JewelTree o2JewelTree = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTree") as RowDataContainer.JewelTree;
            if(o2JewelTree == null)
            {
                return null;
            }
            List<RowDataContainer.JewelTree.DataSegment> list = new List<RowDataContainer.JewelTree.DataSegment>();

            list.AddRange(o2JewelTree.GetDataUnitsToArrayByType<RowDataContainer.JewelTree.DataSegment>());

            list.Sort(delegate(RowDataContainer.JewelTree.DataSegment x, RowDataContainer.JewelTree.DataSegment y)
            {
                return x.Index.CompareTo(y.Index);
            });

            return list.ToArray();
        }

        return null;
    }

    /// <summary>
    /// Returns the first JewelTree row for an index, or null.
    /// </summary>
    public static RowDataContainer.JewelTree.DataSegment GetJewelTreeByIndex(int index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.JewelTree o2JewelTree = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTree") as RowDataContainer.JewelTree;
            if (o2JewelTree == null)
            {
                return null;
            }

            RowDataContainer.ResultDataChunk resultData = o2JewelTree.GetJewelTreeByIndex(index);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnit(0) as RowDataContainer.JewelTree.DataSegment;
            }
        }

        return null;
    }
    /// <summary>
    /// Picks the speed-up goods for a jewel tree type from the JEWELTREE shop category. Quick_Well
    /// maps to JEWEL_TREE_SPEED_0 and Energy_Well to JEWEL_TREE_SPEED_1. Any other tree type, or a
    /// missing goods row, yields null.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment GetJewelTreeFastGainGoodsData(int JewelTreeType)
    {
        RowDataContainer.Goods.DataSegment[] ShopDatas = GetGoodsByCategory(LD.Protocol.Enum.ShopCategoryCommodities.JEWELTREE);
        foreach (RowDataContainer.Goods.DataSegment item in ShopDatas)
        {
            if (JewelTreeType == LD.Protocol.Enum.JewelTreeTypeEnum.Quick_Well)
            {
                if (item.ID == (int)RowDataContainer.Goods.GoodsID.JEWEL_TREE_SPEED_0)
                {
                    return item;
                }
            }
            else if (JewelTreeType == LD.Protocol.Enum.JewelTreeTypeEnum.Energy_Well)
            {
                if (item.ID == (int)RowDataContainer.Goods.GoodsID.JEWEL_TREE_SPEED_1)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Queries JewelTreeLevel by level and then keeps the first row whose TreeType matches,
    /// returning null when either key is absent.
    /// </summary>
    public static RowDataContainer.JewelTreeLevel.DataSegment GetJewelTreeLevelByTypeLevel(int jewelTreeType, int level)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.JewelTreeLevel o2JewelTreeLevel = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTreeLevel") as RowDataContainer.JewelTreeLevel;
            if (o2JewelTreeLevel == null)
            {
                return null;
            }

            RowDataContainer.ResultDataChunk resultData = o2JewelTreeLevel.GetJewelTreeLevelByLevel(level);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                RowDataContainer.JewelTreeLevel.DataSegment[] List = resultData.GetDataUnitsToArrayByType<RowDataContainer.JewelTreeLevel.DataSegment>();

                foreach(var item in List)
                {
                    if(item.TreeType == jewelTreeType)
                    {
                        return item;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Chooses a JewelTreePrice row from the remaining time. leftSecond is converted to whole
    /// minutes by integer division, the rows are sorted by TimeInterval, and the row before the
    /// first interval above that minute count is returned. Example: intervals 0, 10, 30 and 60 with
    /// 1500 seconds (25 minutes) select the row for 10.
    /// </summary>
    public static RowDataContainer.JewelTreePrice.DataSegment GetJewelTreePriceByLeftSecond(int leftSecond)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.JewelTreePrice o2JewelTreeLevel = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_JewelTree, "JewelTreePrice") as RowDataContainer.JewelTreePrice;
            if (o2JewelTreeLevel == null)
            {
                return null;
            }

            List<RowDataContainer.JewelTreePrice.DataSegment> PriceDataSegments = new List<RowDataContainer.JewelTreePrice.DataSegment>(o2JewelTreeLevel.GetDataUnitsToArrayByType<RowDataContainer.JewelTreePrice.DataSegment>());

            // The rows are sorted first, so the bracket search works whatever order the sheet
            // uses.
            PriceDataSegments.Sort(delegate(RowDataContainer.JewelTreePrice.DataSegment x, RowDataContainer.JewelTreePrice.DataSegment y)
                {
                    return x.TimeInterval.CompareTo(y.TimeInterval);
                });

            for (int i = 0; i < PriceDataSegments.Count; ++i)
            {
                if (leftSecond / 60 < PriceDataSegments[i].TimeInterval)
                {
                    return PriceDataSegments[i - 1];
                }
            }

            if (PriceDataSegments.Count != 0)
            {
                return PriceDataSegments[PriceDataSegments.Count - 2];
            }            
        }

        return null;
    }

    /// <summary>
    /// Returns the first Training row for a level, or null.
    /// </summary>
    public static RowDataContainer.Training.DataSegment GetTraingByLevle(int level)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Training o2DetableTaining = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Training, "Training") as RowDataContainer.Training;
            if (o2DetableTaining == null)
            {
                return null;
            }
            RowDataContainer.ResultDataChunk resultData = o2DetableTaining.GetTrainingByLevel(level);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnit(0) as RowDataContainer.Training.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Fund row of a fund id, or null.
    /// </summary>
    public static RowDataContainer.Fund.DataSegment[] GetFundByFundID(int fundID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Fund o2DetableFund = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Fund") as RowDataContainer.Fund;
            if (o2DetableFund == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableFund.GetFundByFundID(fundID);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Fund.DataSegment>();
            }
        }

        return null;
    }

    ///////////////////////////////////////////////////////////////////////////
    /// shop
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByShopGroupType(int categoryGroup)
    {
        // Collects the Goods of every category in a shop category group. Categories without goods
        // are skipped. It returns null only when the group itself has no categories, and otherwise
        // a possibly empty array.
        RowDataContainer.ShopCategory.DataSegment[] shopCategoryDatas = GetShopCategoryByCategoryGroup(categoryGroup);
        if (shopCategoryDatas == null)
        {
            return null;
        }

        List<RowDataContainer.Goods.DataSegment> resultList = new List<RowDataContainer.Goods.DataSegment>();
        for (int i = 0; i < shopCategoryDatas.Length; i++)
        {
            RowDataContainer.Goods.DataSegment[] goodsDatas = GetGoodsByCategory(shopCategoryDatas[i].Category_Type);
            if (goodsDatas == null)
            {
                continue;
            }
            resultList.AddRange(goodsDatas);
        }

        return resultList.ToArray();
    }

    /// <summary>
    /// Returns the ShopCategory rows of one category type, or null.
    /// </summary>
    public static RowDataContainer.ShopCategory.DataSegment[] GetShopCategoryByCategoryType(int categoryType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ShopCategory o2DetableShopCategory = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "ShopCategory") as RowDataContainer.ShopCategory;
            if (o2DetableShopCategory == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableShopCategory.GetShopCategoryByCategory_Type(categoryType);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.ShopCategory.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the ShopCategory rows of one category group, or null.
    /// </summary>
    public static RowDataContainer.ShopCategory.DataSegment[] GetShopCategoryByCategoryGroup(int categoryGroup)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.ShopCategory o2DetableShopCategory = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "ShopCategory") as RowDataContainer.ShopCategory;
            if (o2DetableShopCategory == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableShopCategory.GetShopCategoryByCategory_Group(categoryGroup);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.ShopCategory.DataSegment>();
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns the first Goods row for a goods index, or null. LoadLookupTable uses it to map
    /// lookup keys to categories.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment GetGoodsByIndex(int goodsIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Goods o2DetableGoods = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (o2DetableGoods == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableGoods.GetGoodsByIndex(goodsIndex);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>()[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Goods row sharing a goods ID, or null.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByID(long goodsID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Goods o2DetableGoods = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (o2DetableGoods == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableGoods.GetGoodsByID(goodsID);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Goods row of a category, or null. Most shop and box helpers start from this
    /// query.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByCategory(int category)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Goods o2DetableGoods = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (o2DetableGoods == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableGoods.GetGoodsByCategory(category);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the goods of a category whose ID equals goodsID, or null.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment GetGoodsByCategory_GoodsID(int category, long goodsID)
    {
        RowDataContainer.Goods.DataSegment[] GoodsDatas = GetGoodsByCategory(category);
        if (GoodsDatas == null)
        {
            return null;
        }

        for (int i = 0; i < GoodsDatas.Length; ++i)
        {
            if (GoodsDatas[i].ID == goodsID)
            {
                return GoodsDatas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the goods of a category at a given Sorting value, or null. When several rows share a
    /// Sorting value, the first wins.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment GetGoodsByCategory_Sorting(int category, int Sorting)
    {
        RowDataContainer.Goods.DataSegment[] GoodsDatas = GetGoodsByCategory(category);
        if (GoodsDatas == null)
        {
            return null;
        }

        for (int i = 0; i < GoodsDatas.Length; ++i)
        {
            if (GoodsDatas[i].Sorting == Sorting)
            {
                return GoodsDatas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the goods of a kind whose ID equals id, comparing the long ID with the int argument.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment GetGoodsByKind_ID(int kind, int id)
    {
        RowDataContainer.Goods.DataSegment[] GoodsDatas = GetGoodsByKind(kind);
        for (int i = 0; i < GoodsDatas.Length; ++i)
        {
            if (GoodsDatas[i].ID == id)
            {
                return GoodsDatas[i];
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns every Goods row of a kind, or null.
    /// </summary>
    public static RowDataContainer.Goods.DataSegment[] GetGoodsByKind(int kind)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Goods o2DetableGoods = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
            if (o2DetableGoods == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableGoods.GetGoodsByKind(kind);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Market row of a goods ID, one per market type, or null.
    /// </summary>
    public static RowDataContainer.Market.DataSegment[] GetMarketByGoodsID(int goodsID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Market o2DetableMarket = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Market") as RowDataContainer.Market;
            if (o2DetableMarket == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableMarket.GetMarketByGoodsID(goodsID);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Market.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Despite taking only a goods ID, this method returns the first Market row of that goods whose
    /// MarketType is GEM. It returns null when the goods has no GEM row.
    /// </summary>
    public static RowDataContainer.Market.DataSegment GetMarketByGoodsIDAndMarketType(int goodsID)
    {
        RowDataContainer.Market.DataSegment[] marketDataSegment = GetMarketByGoodsID(goodsID);
        if (marketDataSegment == null)
        {
            return null;
        }

        foreach (RowDataContainer.Market.DataSegment item in marketDataSegment)
        {
            if (item.MarketType != (int)RowDataContainer.Market.MarketType.GEM)
            {
                continue;
            }

            return item;
        }

        return null;
    }

    /// <summary>
    /// Returns the first Market row for a store product id string, or null.
    /// </summary>
    public static RowDataContainer.Market.DataSegment GetMarketByProductID(string productID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Market o2DetableMarket = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Market") as RowDataContainer.Market;
            if (o2DetableMarket == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableMarket.GetMarketByProductID(productID);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Market.DataSegment>()[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the InductionPayment rows with the given start type, or null.
    /// </summary>
    public static RowDataContainer.InductionPayment.DataSegment[] GetInductionPaymentByStartType(int type1)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.InductionPayment o2DetableInductionPayment = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "InductionPayment") as RowDataContainer.InductionPayment;
            if (o2DetableInductionPayment == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableInductionPayment.GetInductionPaymentByStart_Type(type1);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.InductionPayment.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Scans the whole InductionPayment sheet for rows of a Category, since no keyed query is used.
    /// It returns null rather than an empty array when nothing matches.
    /// </summary>
    public static RowDataContainer.InductionPayment.DataSegment[] GetInductionPaymentByCategoryType(int category)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.InductionPayment o2DetableInductionPayment = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "InductionPayment") as RowDataContainer.InductionPayment;
            if (o2DetableInductionPayment == null) return null;

            RowDataContainer.InductionPayment.DataSegment[] datas = o2DetableInductionPayment.GetDataUnitsToArrayByType<RowDataContainer.InductionPayment.DataSegment>();

            if (datas != null && datas.Length > 0)
            {
                List<RowDataContainer.InductionPayment.DataSegment> list = new List<RowDataContainer.InductionPayment.DataSegment>();
                for (int i = 0; i < datas.Length; ++i)
                {
                    if (datas[i].Category == category)
                    {
                        list.Add(datas[i]);
                    }
                }
                if (list.Count > 0)
                {
                    return list.ToArray();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first FastSaleShop row of a category, or null.
    /// </summary>
    public static RowDataContainer.FastSaleShop.DataSegment GetFastSaleShopByCategory(int category)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.FastSaleShop o2DetableFastSaleShop = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "FastSaleShop") as RowDataContainer.FastSaleShop;
            if (o2DetableFastSaleShop == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableFastSaleShop.GetFastSaleShopByCategory(category);
            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.FastSaleShop.DataSegment>()[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the WeeklyCharacter rows of an event type, or null.
    /// </summary>
    public static RowDataContainer.WeeklyCharacter.DataSegment[] GetWeeklyCharacterByEvent_Type(int eventType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.WeeklyCharacter o2DetableWeeklyCharacter = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "WeeklyCharacter") as RowDataContainer.WeeklyCharacter;
            if (o2DetableWeeklyCharacter == null)
            {
                return null;
            }

            RowDataContainer.ResultDataChunk resultData = o2DetableWeeklyCharacter.GetWeeklyCharacterByEvent_Type(eventType);
            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.WeeklyCharacter.DataSegment>();
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first Account_Limit row for a limit value, or null.
    /// </summary>
    public static RowDataContainer.Account_Limit.DataSegment GetAccount_LimitByAccount_Limit(int accountLimit)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Account_Limit o2DetableAccount_Limit = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Account_Limit") as RowDataContainer.Account_Limit;
            if (o2DetableAccount_Limit == null)
            {
                return null;
            }
            RowDataContainer.ResultDataChunk resultData = o2DetableAccount_Limit.GetAccount_LimitByAccount_Limit(accountLimit);
            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Account_Limit.DataSegment>()[0];
            }
        }

        return null;
    }
    /// shop end
    ///////////////////////////////////////////////////////////////////////////
    
    public static RowDataContainer.VIP.DataSegment GetVIPByGrade(int grade)
    {
        // Returns the first VIP row for a grade, or null.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.VIP o2DetableVIP = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
            if (o2DetableVIP == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableVIP.GetVIPByGrade(grade);

            if (resultData != null && resultData.GetDataUnitCount() > 0)
            {
                return resultData.GetDataUnit(0) as RowDataContainer.VIP.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the lowest-grade VIP row that enables a given feature. For the requested type, rows
    /// whose matching column is 0 are skipped, and the lowest Grade among the rest wins. Example:
    /// if only grades 3 and 5 allow SKIP_TICKET_USE, grade 3 is returned. A type with no matching
    /// check leaves every row eligible.
    /// </summary>
    public static RowDataContainer.VIP.DataSegment GetMinAbleVipData(int vipAbleType)
    {
        RowDataContainer.VIP.DataSegment result = null;
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.VIP o2DetableVIP = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
            if (o2DetableVIP == null) return null;

            
            RowDataContainer.VIP.DataSegment[] vipDatas = o2DetableVIP.GetDataUnitsToArrayByType<RowDataContainer.VIP.DataSegment>();

            foreach (RowDataContainer.VIP.DataSegment item in vipDatas)
            {
                // Each check applies only when vipAbleType equals its constant, so exactly one
                // column is tested per call.
                if (vipAbleType == VIP_ABLE.VIP_LUKCY_BUY && item.VIP_RandomBox_Buy == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.NORMAL_SHOP_RENEW && item.Normal_Shop_Renew == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.SKIP_TICKET_BUY && item.Skip_Ticket_Buy == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.SKIP_TICKET_USE && item.Skip_Ticket_Use == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.HIDDEN_SHOP_RENEW && item.Secret_Shop_Renew == 0)
                {
                    continue;
                }
                if(vipAbleType == VIP_ABLE.DARK_SHOP_RENEW && item.Dark_Shop_Renew == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.CLAN_SHOP_RENEW && item.Guild_Shop_Renew == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.PVP_SHOP_RENEW && item.PvP_Shop_Renew == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.TOWER_RE_ENTER && item.TOH_Re_Enter == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.HEART_SHOP_RENEW && item.Heart_Shop_Renew == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.PVP_RE_ENTER && item.PvP_Re_Enter == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.IMMORTAL_RE_ENTER && item.Immortal_ReEnter == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.MULTI_PVP_SHOP_RENEW && item.TeamPvP_Shop_Renew == 0)
                {
                    continue;
                }
                if (vipAbleType == VIP_ABLE.MULTI_PVP_RE_ENTER&& item.TeamPvP_Re_Enter == 0)
                {
                    continue;
                }

                // Ties on Grade keep the earlier row, because only a strictly lower grade replaces
                // the current result.
                if (result == null)
                {
                    result = item;
                }
                else if (result.Grade > item.Grade)
                {
                    result = item;
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Returns the VIP row with the highest Grade. Ties keep the first row seen, and an empty or
    /// missing sheet gives null.
    /// </summary>
    public static RowDataContainer.VIP.DataSegment GetMaxVip()
    {
        RowDataContainer.VIP.DataSegment result = null;
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.VIP o2DetableVIP = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
            if (o2DetableVIP == null) return null;

            RowDataContainer.VIP.DataSegment[] vipDatas = o2DetableVIP.GetDataUnitsToArrayByType<RowDataContainer.VIP.DataSegment>();

            foreach (RowDataContainer.VIP.DataSegment item in vipDatas)
            {
                if (result == null)
                {
                    result = item;
                }
                else if (result.Grade < item.Grade)
                {
                    result = item;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the price rate of a given type for a purchase count. It uses the row whose Buy_Count
    /// equals buyCount, or else the row with the largest Buy_Count, and reads the column selected
    /// by priceRateType. An unlisted type yields 0.
    /// </summary>
    public static int GetPriceRate(int priceRateType, int buyCount)
    {
        int result = 0;
        RowDataContainer.PRICE_RATE.DataSegment priceRateData = null;
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.PRICE_RATE o2DetablePriceRate = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "PRICE_RATE") as RowDataContainer.PRICE_RATE;
            if (o2DetablePriceRate == null) return 0;

            RowDataContainer.PRICE_RATE.DataSegment[] priceRateDatas = o2DetablePriceRate.GetDataUnitsToArrayByType<RowDataContainer.PRICE_RATE.DataSegment>();

            // There is no break, so if several rows share a Buy_Count, the last one in the array
            // is used.
            foreach (RowDataContainer.PRICE_RATE.DataSegment item in priceRateDatas)
            {
                if (buyCount == item.Buy_Count)
                {
                    priceRateData = item;
                }
            }

            // Counts beyond the table reuse the row with the largest Buy_Count. Example: with rows
            // for counts 1 to 10, a buyCount of 15 reads the row for 10.
            if (priceRateData == null)
            {
                priceRateData = priceRateDatas[0];
                foreach (RowDataContainer.PRICE_RATE.DataSegment item in priceRateDatas)
                {
                    if (priceRateData.Buy_Count < item.Buy_Count)
                    {
                        priceRateData = item;
                    }
                }
            }

            switch (priceRateType)
            {
                case PRICE_RATE_TYPE.GOLD:
                    result = priceRateData.Gold_Add_Rate;
                    break;
                case PRICE_RATE_TYPE.ENERGY:
                    result = priceRateData.Energy_Add_Rate;
                    break;
                case PRICE_RATE_TYPE.NORMAL_SHOP:
                    result = priceRateData.Normal_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.CLAN_SHOP:
                    result = priceRateData.Guild_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.PVP_SHOP:
                    result = priceRateData.PvP_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.HIDDEN_SHOP:
                    result = priceRateData.Secret_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.DARK_SHOP:
                    result = priceRateData.Dark_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.CP_SHOP:
                    result = priceRateData.Heart_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.PVP_RE_ENTER:
                    result = priceRateData.PvP_Re_Enter_Rate;
                    break;
                case PRICE_RATE_TYPE.TRAINING_TICKET:
                    result = priceRateData.Training_Ticket_Rate;
                    break;
                case PRICE_RATE_TYPE.TOWER_RE_ENTER:
                    result = priceRateData.TOH_Re_Enter_Rate;

                    break;
                case PRICE_RATE_TYPE.ADD_JEWEL_SLOT:
                    result = priceRateData.Jewel_Inven_Expand_Rate;
                    break;

                case PRICE_RATE_TYPE.SANCTUM_TICKET:
                    result = priceRateData.Spirit_Sanctum_Expand_Rate;
                    break;
                case PRICE_RATE_TYPE.ADD_SPIRIT_STASH:
                    result = priceRateData.Spirit_Inven_Expand_Rate;
                    break;
                case PRICE_RATE_TYPE.MULTI_PVP_RE_ENTER:
                    result = priceRateData.TeamPvP_Re_Enter_Rate;
                    break;
                case PRICE_RATE_TYPE.MULTI_PVP_SHOP_RENEW:
                    result = priceRateData.TeamPvP_Shop_Rate;
                    break;

            }
        }

        // A zero rate past the peak is replaced by the peak rate. Example: the GOLD maximum of 50
        // sits at count 14 and count 18 has 0, so buyCount 18 returns 50.
        if (result == 0 && priceRateData.Buy_Count > GetMaxPriceRateData(priceRateType).Buy_Count)
        {
            result = GetMaxPriceRate(priceRateType);
        }
        return result;
    }

    /// <summary>
    /// Returns the largest value of the column chosen by priceRateType across all PRICE_RATE rows.
    /// Ties keep the earliest row because the comparison is strict. An unlisted type returns the
    /// first row's value for no column, which is 0.
    /// </summary>
    public static int GetMaxPriceRate(int priceRateType)
    {
        int result = 0;
        RowDataContainer.PRICE_RATE.DataSegment priceRateData = null;
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.PRICE_RATE o2DetablePriceRate = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "PRICE_RATE") as RowDataContainer.PRICE_RATE;
            if (o2DetablePriceRate == null) return 0;

            RowDataContainer.PRICE_RATE.DataSegment[] priceRateDatas = o2DetablePriceRate.GetDataUnitsToArrayByType<RowDataContainer.PRICE_RATE.DataSegment>();
            
            priceRateData = priceRateDatas[0];
            // Each iteration compares only the one column named by the type, so the chosen row can
            // differ from type to type.
            foreach (RowDataContainer.PRICE_RATE.DataSegment item in priceRateDatas)
            {
                bool isSelect = false;
                switch (priceRateType)
                {
                    case PRICE_RATE_TYPE.GOLD:
                        isSelect = priceRateData.Gold_Add_Rate < item.Gold_Add_Rate;
                        break;
                    case PRICE_RATE_TYPE.ENERGY:
                        isSelect = priceRateData.Energy_Add_Rate < item.Energy_Add_Rate;
                        break;
                    case PRICE_RATE_TYPE.NORMAL_SHOP:
                        isSelect = priceRateData.Normal_Shop_Rate < item.Normal_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.CLAN_SHOP:
                        isSelect = priceRateData.Guild_Shop_Rate < item.Guild_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.PVP_SHOP:
                        isSelect = priceRateData.PvP_Shop_Rate < item.PvP_Shop_Rate;
                        break;                    
                    case PRICE_RATE_TYPE.HIDDEN_SHOP:
                        isSelect = priceRateData.Secret_Shop_Rate < item.Secret_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.DARK_SHOP:
                        isSelect = priceRateData.Dark_Shop_Rate < item.Dark_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.PVP_RE_ENTER:
                        isSelect = priceRateData.PvP_Re_Enter_Rate < item.PvP_Re_Enter_Rate;
                        break;
                    case PRICE_RATE_TYPE.TRAINING_TICKET:
                        isSelect = priceRateData.Training_Ticket_Rate < item.Training_Ticket_Rate;
                        break;
                    case PRICE_RATE_TYPE.TOWER_RE_ENTER:
                        isSelect = priceRateData.TOH_Re_Enter_Rate < item.TOH_Re_Enter_Rate;
                        break;
                    case PRICE_RATE_TYPE.CP_SHOP:
                        isSelect = priceRateData.Heart_Shop_Rate < item.Heart_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.ADD_JEWEL_SLOT:
                        isSelect = priceRateData.Jewel_Inven_Expand_Rate < item.Jewel_Inven_Expand_Rate;
                        break;

                    case PRICE_RATE_TYPE.SANCTUM_TICKET:
                        isSelect = priceRateData.Spirit_Sanctum_Expand_Rate < item.Spirit_Sanctum_Expand_Rate;
                        break;
                    case PRICE_RATE_TYPE.ADD_SPIRIT_STASH:
                        isSelect = priceRateData.Spirit_Inven_Expand_Rate < item.Spirit_Inven_Expand_Rate;
                        break;
                    case PRICE_RATE_TYPE.MULTI_PVP_RE_ENTER:
                        isSelect = priceRateData.TeamPvP_Re_Enter_Rate < item.TeamPvP_Re_Enter_Rate;
                        break;
                    case PRICE_RATE_TYPE.MULTI_PVP_SHOP_RENEW:
                        isSelect = priceRateData.TeamPvP_Shop_Rate < item.TeamPvP_Shop_Rate;
                        break;
                }

                if (isSelect)
                {
                    priceRateData = item;
                }
            }
        }

        // priceRateData is null only when the repository is missing, and the result then stays 0.
        if (priceRateData != null)
        {
            switch (priceRateType)
            {
                case PRICE_RATE_TYPE.GOLD:
                    result = priceRateData.Gold_Add_Rate;
                    break;
                case PRICE_RATE_TYPE.ENERGY:
                    result = priceRateData.Energy_Add_Rate;
                    break;
                case PRICE_RATE_TYPE.NORMAL_SHOP:
                    result = priceRateData.Normal_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.CLAN_SHOP:
                    result = priceRateData.Guild_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.PVP_SHOP:
                    result = priceRateData.PvP_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.HIDDEN_SHOP:
                    result = priceRateData.Secret_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.DARK_SHOP:
                    result = priceRateData.Dark_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.PVP_RE_ENTER:
                    result = priceRateData.PvP_Re_Enter_Rate;
                    break;
                case PRICE_RATE_TYPE.TRAINING_TICKET:
                    result = priceRateData.Training_Ticket_Rate;
                    break;
                case PRICE_RATE_TYPE.TOWER_RE_ENTER:
                    result = priceRateData.TOH_Re_Enter_Rate;
                    break;
                case PRICE_RATE_TYPE.CP_SHOP:
                    result = priceRateData.Heart_Shop_Rate;
                    break;
                case PRICE_RATE_TYPE.ADD_JEWEL_SLOT:
                    result = priceRateData.Jewel_Inven_Expand_Rate;
                    break;

                case PRICE_RATE_TYPE.SANCTUM_TICKET:
                    result = priceRateData.Spirit_Sanctum_Expand_Rate;
                    break;
                case PRICE_RATE_TYPE.ADD_SPIRIT_STASH:
                    result = priceRateData.Spirit_Inven_Expand_Rate;
                    break;
                case PRICE_RATE_TYPE.MULTI_PVP_RE_ENTER:
                    result = priceRateData.TeamPvP_Re_Enter_Rate;
                    break;
                case PRICE_RATE_TYPE.MULTI_PVP_SHOP_RENEW:
                    result = priceRateData.TeamPvP_Shop_Rate;
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the PRICE_RATE row holding the largest value of the chosen column, using the same
    /// selection as GetMaxPriceRate. GetPriceRate compares its Buy_Count. For an unlisted type,
    /// nothing is selected and the first row is returned.
    /// </summary>
    public static RowDataContainer.PRICE_RATE.DataSegment GetMaxPriceRateData(int priceRateType)
    {
        RowDataContainer.PRICE_RATE.DataSegment priceRateData = null;
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.PRICE_RATE o2DetablePriceRate = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "PRICE_RATE") as RowDataContainer.PRICE_RATE;
            if (o2DetablePriceRate == null) return null;

            RowDataContainer.PRICE_RATE.DataSegment[] priceRateDatas = o2DetablePriceRate.GetDataUnitsToArrayByType<RowDataContainer.PRICE_RATE.DataSegment>();

            priceRateData = priceRateDatas[0];
            foreach (RowDataContainer.PRICE_RATE.DataSegment item in priceRateDatas)
            {
                bool isSelect = false;
                switch (priceRateType)
                {
                    case PRICE_RATE_TYPE.GOLD:
                        isSelect = priceRateData.Gold_Add_Rate < item.Gold_Add_Rate;
                        break;
                    case PRICE_RATE_TYPE.ENERGY:
                        isSelect = priceRateData.Energy_Add_Rate < item.Energy_Add_Rate;
                        break;
                    case PRICE_RATE_TYPE.NORMAL_SHOP:
                        isSelect = priceRateData.Normal_Shop_Rate < item.Normal_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.CLAN_SHOP:
                        isSelect = priceRateData.Guild_Shop_Rate < item.Guild_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.PVP_SHOP:
                        isSelect = priceRateData.PvP_Shop_Rate < item.PvP_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.HIDDEN_SHOP:
                        isSelect = priceRateData.Secret_Shop_Rate < item.Secret_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.DARK_SHOP:
                        isSelect = priceRateData.Dark_Shop_Rate < item.Dark_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.PVP_RE_ENTER:
                        isSelect = priceRateData.PvP_Re_Enter_Rate < item.PvP_Re_Enter_Rate;
                        break;
                    case PRICE_RATE_TYPE.TRAINING_TICKET:
                        isSelect = priceRateData.Training_Ticket_Rate < item.Training_Ticket_Rate;
                        break;
                    case PRICE_RATE_TYPE.TOWER_RE_ENTER:
                        isSelect = priceRateData.TOH_Re_Enter_Rate < item.TOH_Re_Enter_Rate;
                        break;
                    case PRICE_RATE_TYPE.CP_SHOP:
                        isSelect = priceRateData.Heart_Shop_Rate < item.Heart_Shop_Rate;
                        break;
                    case PRICE_RATE_TYPE.ADD_JEWEL_SLOT:
                        isSelect = priceRateData.Jewel_Inven_Expand_Rate < item.Jewel_Inven_Expand_Rate;
                        break;

                    case PRICE_RATE_TYPE.SANCTUM_TICKET:
                        isSelect = priceRateData.Spirit_Sanctum_Expand_Rate < item.Spirit_Sanctum_Expand_Rate;
                        break;
                    case PRICE_RATE_TYPE.ADD_SPIRIT_STASH:
                        isSelect = priceRateData.Spirit_Inven_Expand_Rate < item.Spirit_Inven_Expand_Rate;
                        break;
                    case PRICE_RATE_TYPE.MULTI_PVP_RE_ENTER:
                        isSelect = priceRateData.TeamPvP_Re_Enter_Rate < item.TeamPvP_Re_Enter_Rate;
                        break;
                    case PRICE_RATE_TYPE.MULTI_PVP_SHOP_RENEW:
                        isSelect = priceRateData.TeamPvP_Shop_Rate < item.TeamPvP_Shop_Rate;
                        break;
                }

                if (isSelect)
                {
                    priceRateData = item;
                }
            }
        }

        return priceRateData;
    }

    /// <summary>
    /// Returns the first Attribute_Control row for an attacker attribute index, or null.
    /// </summary>
    public static RowDataContainer.Attribute_Control.DataSegment GetAttributeControlByAttributeIndex(int AttributeIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Attribute_Control o2DetableAttribute_Control = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Attribute_Control, "Attribute_Control") as RowDataContainer.Attribute_Control;
            if (o2DetableAttribute_Control == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableAttribute_Control.GetAttributeControlByAttributeIndex(AttributeIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Attribute_Control.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the PvP Attribute_Control row for an attacker attribute index, or null.
    /// </summary>
    public static RowDataContainer.PvP_Attribute_Control.DataSegment GetPVPAttributeControlByAttributeIndex(int AttributeIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.PvP_Attribute_Control o2DetablePvP_Attribute_Control = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Attribute_Control, "PvP_Attribute_Control") as RowDataContainer.PvP_Attribute_Control;
            if (o2DetablePvP_Attribute_Control == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetablePvP_Attribute_Control.GetAttributeControlByAttributeIndex(AttributeIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.PvP_Attribute_Control.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the attack bonus ratio of an attacker attribute against a target attribute. PvP
    /// modes, as judged by Util.IsPVPGame, read the PvP table and other modes the normal one.
    /// ATK_PLUS_RAT_0 to ATK_PLUS_RAT_6 correspond to NONE, FIRE, AQUA, EARTH, WIND, LIGHT and
    /// DARK, and an unknown target or a missing row gives 0.
    /// </summary>
    public static float GetAttributeValue(int AttributeIndex, int TargetAttibuteIndex, int DungeonMode)
    {
        if (Util.IsPVPGame(DungeonMode))
        {
            RowDataContainer.PvP_Attribute_Control.DataSegment dataSegment = GetPVPAttributeControlByAttributeIndex(AttributeIndex);
            if (dataSegment != null)
            {
                switch (TargetAttibuteIndex)
                {                    
                    case (int)ATTRIBUTE.NONE:
                        return dataSegment.ATK_PLUS_RAT_0;
                    case (int)ATTRIBUTE.FIRE:
                        return dataSegment.ATK_PLUS_RAT_1;
                    case (int)ATTRIBUTE.AQUA:
                        return dataSegment.ATK_PLUS_RAT_2;
                    case (int)ATTRIBUTE.EARTH:
                        return dataSegment.ATK_PLUS_RAT_3;
                    case (int)ATTRIBUTE.WIND:
                        return dataSegment.ATK_PLUS_RAT_4;
                    case (int)ATTRIBUTE.LIGHT:
                        return dataSegment.ATK_PLUS_RAT_5;
                    case (int)ATTRIBUTE.DARK:
                        return dataSegment.ATK_PLUS_RAT_6;
                }
            }
        }
        else
        {
            RowDataContainer.Attribute_Control.DataSegment dataSegment = GetAttributeControlByAttributeIndex(AttributeIndex);
            if (dataSegment != null)
            {
                switch (TargetAttibuteIndex)
                {                    
                    case (int)ATTRIBUTE.NONE:
                        return dataSegment.ATK_PLUS_RAT_0;
                    case (int)ATTRIBUTE.FIRE:
                        return dataSegment.ATK_PLUS_RAT_1;
                    case (int)ATTRIBUTE.AQUA:
                        return dataSegment.ATK_PLUS_RAT_2;
                    case (int)ATTRIBUTE.EARTH:
                        return dataSegment.ATK_PLUS_RAT_3;
                    case (int)ATTRIBUTE.WIND:
                        return dataSegment.ATK_PLUS_RAT_4;
                    case (int)ATTRIBUTE.LIGHT:
                        return dataSegment.ATK_PLUS_RAT_5;
                    case (int)ATTRIBUTE.DARK:
                        return dataSegment.ATK_PLUS_RAT_6;
                }
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// Returns every Reward row of a reward index through the sheet's reward-id query, or null.
    /// </summary>
    public static RowDataContainer.Reward.DataSegment[] GetRewardByRewardIndex(int RewardIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Reward o2DetableReward = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward") as RowDataContainer.Reward;
            if (o2DetableReward == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableReward.GetRewardByRewardID(RewardIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Reward.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Reward_Character rows for an item id, or null.
    /// </summary>
    public static RowDataContainer.Reward_Character.DataSegment[] GetRewardCharacterByItemID(long itemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Reward_Character o2DetableReward_Character = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward_Character") as RowDataContainer.Reward_Character;
            if (o2DetableReward_Character == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableReward_Character.GetRewardCharacterByItemID(itemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Reward_Character.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Reward_Jewel rows for an item id, or null.
    /// </summary>
    public static RowDataContainer.Reward_Jewel.DataSegment[] GetRewardJewelByItemID(long itemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Reward_Jewel o2DetableReward_Jewel = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward_Jewel") as RowDataContainer.Reward_Jewel;
            if (o2DetableReward_Jewel == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableReward_Jewel.GetRewardJewelByItemID(itemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Reward_Jewel.DataSegment>();
            }
        }

        return null;
    }

  
    /// <summary>
    /// Returns the Reward_Spirit rows for an item id, or null.
    /// </summary>
    public static RowDataContainer.Reward_Spirit.DataSegment[] GetRewardSpiritByItemID (long itemID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Reward_Spirit o2DetableReward_Spirit = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward_Spirit") as RowDataContainer.Reward_Spirit;
            if (o2DetableReward_Spirit == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableReward_Spirit.GetRewardSpiritByItemID (itemID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Reward_Spirit.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the RankReward rows with a given RankTypeValue, or null.
    /// </summary>
    public static RowDataContainer.RankReward.DataSegment[] GetRankRewardByRankTypeValue(int RankTypeValue)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward o2DetableRankReward = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "RankReward") as RowDataContainer.RankReward;
            if (o2DetableRankReward == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableRankReward.GetRankRewardByRankTypeValue(RankTypeValue);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.RankReward.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Narrows the RankReward rows of a RankTypeValue to one RankType. It returns a new list, which
    /// is empty when nothing matches, while a missing repository gives null.
    /// </summary>
    public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRankTypeValueNType(int RankTypeValue, int Type)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward.DataSegment[] dataSegment = GetRankRewardByRankTypeValue(RankTypeValue);
            List<RowDataContainer.RankReward.DataSegment> list = new List<RowDataContainer.RankReward.DataSegment>();
            foreach(var item in dataSegment)
            {
                if(item.RankType == Type)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        return null;
    }

    /// <summary>
    /// Finds the reward bracket containing a value. Within the rows for (RankTypeValue, Type), the
    /// first row with Min &lt;= minValue &lt;= Max is returned, with both bounds inclusive.
    /// Example: brackets 1-10 and 11-50 with value 10 pick the first bracket.
    /// </summary>
    public static RowDataContainer.RankReward.DataSegment GetRankRewardByRankTypeValueNTypeNMinMax(int RankTypeValue, int Type, int minValue)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            List<RowDataContainer.RankReward.DataSegment> dataSegmentList = GetRankRewardByRankTypeValueNType(RankTypeValue, Type);

            foreach (var item in dataSegmentList)
            {
                if (item.Min <= minValue && item.Max >= minValue)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the RankReward rows of a reward class, or null. The class-based helpers below all
    /// filter this set.
    /// </summary>
    public static RowDataContainer.RankReward.DataSegment[] GetRankRewardByRewardClass(int RewardClass)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward o2DetableRankReward = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "RankReward") as RowDataContainer.RankReward;
            if (o2DetableRankReward == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableRankReward.GetRankRewardByRewardClass(RewardClass);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.RankReward.DataSegment>();
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the RankReward rows of a rank type, or null.
    /// </summary>
    public static RowDataContainer.RankReward.DataSegment[] GetRankRewardByRankType(int RankType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward o2DetableRankReward = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "RankReward") as RowDataContainer.RankReward;
            if (o2DetableRankReward == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableRankReward.GetRankRewardByRankType(RankType);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.RankReward.DataSegment>();
            }
        }
        return null;
    }

    /// <summary>
    /// Class-based version of the bracket search: it returns the first row of (RankClass, Type)
    /// whose inclusive Min to Max range contains minValue.
    /// </summary>
    public static RowDataContainer.RankReward.DataSegment GetRankRewardByRankClassNTypeNMinMax(int RankClass, int Type, int minValue)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            List<RowDataContainer.RankReward.DataSegment> dataSegmentList = GetRankRewardByRewardClassNRankType(RankClass, Type);

            foreach (var item in dataSegmentList)
            {
                if (item.Min <= minValue && item.Max >= minValue)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Filters a reward class's rows to one RankType and returns a new list.
    /// </summary>
    public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRewardClassNRankType(int RewardClass, int RankType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward.DataSegment[] dataSegment = GetRankRewardByRewardClass(RewardClass);
            List<RowDataContainer.RankReward.DataSegment> list = new List<RowDataContainer.RankReward.DataSegment>();
            foreach (var item in dataSegment)
            {
                if (item.RankType == RankType)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        return null;
    }

    /// <summary>
    /// Filters a reward class's rows by both RankType and RankTypeValue and returns a new list.
    /// </summary>
    public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRewardClassNRankTypeNRankTypeValue(int RewardClass, int RankType, int RankTypeValue)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward.DataSegment[] dataSegment = GetRankRewardByRewardClass(RewardClass);
            List<RowDataContainer.RankReward.DataSegment> list = new List<RowDataContainer.RankReward.DataSegment>();
            foreach (var item in dataSegment)
            {
                if (item.RankType == RankType && item.RankTypeValue == RankTypeValue)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        return null;
    }

    /// <summary>
    /// Filters a reward class's rows by RankTypeValue and sorts them by ascending Max, so the
    /// brackets come out from lowest to highest.
    /// </summary>
    public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRewardClassNRankTypeValue(int RewardClass, int RankTypeValue)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward.DataSegment[] dataSegment = GetRankRewardByRewardClass(RewardClass);
            List<RowDataContainer.RankReward.DataSegment> list = new List<RowDataContainer.RankReward.DataSegment>();
            foreach (var item in dataSegment)
            {
                if (item.RankTypeValue == RankTypeValue)
                {
                    list.Add(item);
                }
            }
            list.Sort(delegate (RowDataContainer.RankReward.DataSegment x, RowDataContainer.RankReward.DataSegment y)
            {
                return x.Max.CompareTo(y.Max);
            });
            return list;
        }

        return null;
    }

    /// <summary>
    /// Returns the reward bracket after the one containing curMaxValue. The rows of a class and
    /// RankTypeValue are sorted by Max, the bracket holding the value is located, and the next one
    /// is returned. A value below the first bracket returns that first bracket. Example: brackets
    /// 0-99, 100-199 and 200-299 with value 150 return 200-299, while 250 returns null.
    /// </summary>
    public static RowDataContainer.RankReward.DataSegment GetRankRewardByFriendBossNextReward(int RewardClass, int RankTypeValue, long curMaxValue)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RankReward.DataSegment[] dataSegment = GetRankRewardByRewardClass(RewardClass);
            List<RowDataContainer.RankReward.DataSegment> list = new List<RowDataContainer.RankReward.DataSegment>();
            foreach (var item in dataSegment)
            {
                if (item.RankTypeValue == RankTypeValue) 
                {
                    list.Add(item);
                }
            }

            list.Sort(delegate (RowDataContainer.RankReward.DataSegment x, RowDataContainer.RankReward.DataSegment y)
            {
                return x.Max.CompareTo(y.Max);
            });

            int curIndex = -1;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Min <= curMaxValue && curMaxValue <= list[i].Max)
                {
                    curIndex = i;
                    break;
                }
            }


            // This check precedes the found-bracket case, so a value under the first Min always
            // maps to the first bracket.
            if (list.Count > 0 && list[0].Min > curMaxValue)
            {
                return list[0];
            }
            else if (curIndex != -1 && list.Count >= curIndex + 2)
            {
                return list[curIndex + 1];
            }


        }

        return null;
    }

    /// <summary>
    /// Returns the first Guide row for a guide index, or null.
    /// </summary>
    public static RowDataContainer.Guide.DataSegment GetGuideByIndex(int GuideIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Guide o2DetableGuide = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "Guide") as RowDataContainer.Guide;
            if (o2DetableGuide == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableGuide.GetGuideByIndex(GuideIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Guide.DataSegment;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns every GuideStep row of a guide, or null.
    /// </summary>
    public static RowDataContainer.GuideStep.DataSegment[] GetGuideStepByIndex(int GuideIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.GuideStep o2DetableGuideStep = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "GuideStep") as RowDataContainer.GuideStep;
            if (o2DetableGuideStep == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableGuideStep.GetGuideStepByGuideIndex(GuideIndex);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.GuideStep.DataSegment>();
            }

        }
        return null;
    }

    /// <summary>
    /// Returns the GuildMain row for a level, clamping levels above the table's maximum down to it.
    /// Example: with a maximum of 10, level 12 reads level 10. Levels below the table are not
    /// raised.
    /// </summary>
    public static RowDataContainer.GuildMain.DataSegment GetGuildMain(int guildLevel)
    {
        int maxGuildLevel = GetGuildMaxLevel();
        if (guildLevel > maxGuildLevel)
        {
            guildLevel = maxGuildLevel;
        }

        return GetGuildMainByGuildLevel(guildLevel);
    }
    /// <summary>
    /// Scans every GuildMain row for the largest Guild_Level, starting from 0, and returns 0 when
    /// the sheet is missing.
    /// </summary>
    public static int GetGuildMaxLevel()
    {
        int maxLevel = 0;
        RowDataContainer.GuildMain o2DetableGuildMain = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guild, "GuildMain") as RowDataContainer.GuildMain;
        if (o2DetableGuildMain == null) return 0;

        RowDataContainer.SheetData.DataUnit[] dataUnits = o2DetableGuildMain.GetDataUnitsToArray();
        foreach (RowDataContainer.SheetData.DataUnit item in dataUnits)
        {
            // The untyped array is cast row by row to GuildMain rows.
            RowDataContainer.GuildMain.DataSegment data = item as RowDataContainer.GuildMain.DataSegment;
            if (data.Guild_Level > maxLevel)
            {
                maxLevel = data.Guild_Level;
            }
        }

        return maxLevel;
    }


    /// <summary>
    /// Returns the first GuildMain row for a guild level without clamping. GetGuildMain adds the
    /// clamp.
    /// </summary>
    public static RowDataContainer.GuildMain.DataSegment GetGuildMainByGuildLevel(int guildLevel)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.GuildMain o2DetableGuildMain = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guild, "GuildMain") as RowDataContainer.GuildMain;
            if (o2DetableGuildMain == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableGuildMain.GetGuildMainByGuildLevel(guildLevel);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.GuildMain.DataSegment;
            }

        }
        return null;
    }

    /// <summary>
    /// Returns the first Guild_Buff row for a guild level, or null.
    /// </summary>
    public static RowDataContainer.Guild_Buff.DataSegment GetGuildBuffByGuildLevel (int guildLevel)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Guild_Buff o2DetableGuildBuff = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guild, "Guild_Buff") as RowDataContainer.Guild_Buff;
            if (o2DetableGuildBuff == null) return null;
            
            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableGuildBuff.GetGuildBuffByGuildLevel(guildLevel);
            
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Guild_Buff.DataSegment;
            }
            
        }
        return null;
    }

    /// <summary>
    /// Returns the first Intro row for an index, or null.
    /// </summary>
    public static RowDataContainer.Intro.DataSegment GetIntroByIndex(int index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Intro o2DetableIntro = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Intro") as RowDataContainer.Intro;
            if (o2DetableIntro == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableIntro.GetIntroByIndex(index);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Intro.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the whole Intro sheet as an array.
    /// </summary>
    public static RowDataContainer.Intro.DataSegment[] GetIntrosArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Intro o2DetableIntro = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Intro") as RowDataContainer.Intro;
            if (o2DetableIntro == null) return null;

            return o2DetableIntro.GetDataUnitsToArrayByType<RowDataContainer.Intro.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns the first Tutorial_Intro_ChaData row for a class id, or null.
    /// </summary>
    public static RowDataContainer.Tutorial_Intro_ChaData.DataSegment GetTutorialIntroChaDataByClassID(long classID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Tutorial_Intro_ChaData o2DetableIntro = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Tutorial_Intro_ChaData") as RowDataContainer.Tutorial_Intro_ChaData;
            if (o2DetableIntro == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableIntro.GetTutorialIntroChaDataByClassID(classID);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnit(0) as RowDataContainer.Tutorial_Intro_ChaData.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the whole Tutorial_Intro_ChaData sheet as an array.
    /// </summary>
    public static RowDataContainer.Tutorial_Intro_ChaData.DataSegment[] GetTutorialIntroChaDatasArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Tutorial_Intro_ChaData o2DetableIntro = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Tutorial_Intro_ChaData") as RowDataContainer.Tutorial_Intro_ChaData;
            if (o2DetableIntro == null) return null;

            return o2DetableIntro.GetDataUnitsToArrayByType<RowDataContainer.Tutorial_Intro_ChaData.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Returns the StoreService rows of a type, or null.
    /// </summary>
    public static RowDataContainer.StoreService.DataSegment[] GetStoreServiceByType(int type)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.StoreService o2DetableStoreService = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_StoreService, "StoreService") as RowDataContainer.StoreService;
            if (o2DetableStoreService == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableStoreService.GetStoreServiceByType(type);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.StoreService.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first released StoreService row of a type whose Condition matches. A matching
    /// row not marked Release is skipped and the search continues, so a released row later in the
    /// array can still be returned.
    /// </summary>
    public static RowDataContainer.StoreService.DataSegment GetStoreServiceByTypeAndCondition(int type, long condition)
    {
        RowDataContainer.StoreService.DataSegment[] storeServices = GetStoreServiceByType(type);
        if (storeServices == null)
        {
            return null;
        }

        foreach (RowDataContainer.StoreService.DataSegment store in storeServices)
        {
            if (store.Condition == condition)
            {
                if (store.StoreType != StoreServiceShowType.Release)
                {
                    //unRelease
                    continue;
                }

                return store;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the RecoProperty rows of a mob type, or null.
    /// </summary>
    public static RowDataContainer.RecoProperty.DataSegment[] GetRecoPropertyByMobType(int mobType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RecoProperty o2DetableRecoProperty = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "RecoProperty") as RowDataContainer.RecoProperty;
            if (o2DetableRecoProperty == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableRecoProperty.GetRecoPropertyByMobType(mobType);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.RecoProperty.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first RecoProperty row of a mob type whose MobProperty matches, or null.
    /// </summary>
    public static RowDataContainer.RecoProperty.DataSegment GetRecoPropertyByMobTypeMobProperty(int mobType, int mobProperty)
    {
        RowDataContainer.RecoProperty.DataSegment[] recoPropertys = GetRecoPropertyByMobType(mobType);
        foreach (RowDataContainer.RecoProperty.DataSegment propertys in recoPropertys)
        {
            if(propertys.MobProperty == mobProperty)
            {
                return propertys;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the RecoSkill rows of a stage, or null.
    /// </summary>
    public static RowDataContainer.RecoSkill.DataSegment[] GetRecoSkillByStage(int stage)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.RecoSkill o2DetableRecoSkill = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_GameData, "RecoSkill") as RowDataContainer.RecoSkill;
            if (o2DetableRecoSkill == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableRecoSkill.GetRecoSkillByStage(stage);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.RecoSkill.DataSegment>();
            }
        }

        return null;
    }
    /// <summary>
    /// Chooses the InductionPayment_IMAGE_URL row for an image file using the same rule as
    /// Char_Change_Image. The Language must equal the client language string, and Market must be 0
    /// or the server market. The first qualifying row in array order wins.
    /// </summary>
    public static RowDataContainer.InductionPayment_IMAGE_URL.DataSegment GetInductionPayment_IMAGE_URLByImageFile(string image, string language)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.InductionPayment_IMAGE_URL o2DetableInductionPayment_IMAGE_URL = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "InductionPayment_IMAGE_URL") as RowDataContainer.InductionPayment_IMAGE_URL;
            if (o2DetableInductionPayment_IMAGE_URL == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableInductionPayment_IMAGE_URL.GetInductionPayment_IMAGE_URLByImageFile(image);
            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                RowDataContainer.InductionPayment_IMAGE_URL.DataSegment[] dataSegment = resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.InductionPayment_IMAGE_URL.DataSegment>();
                for (int i = 0; i < dataSegment.Length; i++)
                {
                    if (dataSegment[i].Language.Equals(Util.GetLanguageString()))
                    {
                        if (dataSegment[i].Market == 0)
                        {
                            return dataSegment[i];
                        }
                        else if (dataSegment[i].Market == Util.GetServerMarketTpye())
                        {
                            return dataSegment[i];
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Evolution_Grade_Bonus rows of a bonus type, or null.
    /// </summary>
    public static RowDataContainer.Evolution_Grade_Bonus.DataSegment[] GetEvolutionBonusDatas(int EvolutionType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Evolution_Grade_Bonus o2DetableEvolution_Grade_Bonus = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Character, "Evolution_Grade_Bonus") as RowDataContainer.Evolution_Grade_Bonus;
            if (o2DetableEvolution_Grade_Bonus == null) return null;

            RowDataContainer.ResultDataChunk resultDataChunk = o2DetableEvolution_Grade_Bonus.GetEvolutionGradeBonusByBonusType(EvolutionType);

            if (resultDataChunk != null && resultDataChunk.GetDataUnitCount() > 0)
            {
                return resultDataChunk.GetDataUnitsToArrayByType<RowDataContainer.Evolution_Grade_Bonus.DataSegment>();
            }
        }

        return null;
    }

    /// <summary>
    /// Narrows a bonus type's rows to one Evolution_Grade. It returns an empty array when the type
    /// exists but the grade does not, and null when the type is unknown.
    /// </summary>
    public static RowDataContainer.Evolution_Grade_Bonus.DataSegment[] GetEvolutionBonusDatas(int EvolutionType, int Grade)
    {
        RowDataContainer.Evolution_Grade_Bonus.DataSegment[] Data = GetEvolutionBonusDatas(EvolutionType);
        if (Data != null)
        {
            List<RowDataContainer.Evolution_Grade_Bonus.DataSegment> resultList = new List<RowDataContainer.Evolution_Grade_Bonus.DataSegment>();
            for (int i = 0; i < Data.Length; i++)
            {
                if (Data[i].Evolution_Grade == Grade)
                {
                    resultList.Add(Data[i]);
                }
            }
            return resultList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Installs a new lookup table and rebuilds ShopCategoryEventDic from it. For every shop entry
    /// with at least one basicGoods id, the key is parsed as a goods index and that goods' Category
    /// is marked true. Keys go through int.Parse, so each must be a decimal integer string, and a
    /// non-numeric key throws FormatException.
    /// </summary>
    public static void LoadLookupTable (LookUpTable NewLookupTable)
    {
        CharacterGetTable = NewLookupTable;
        // The event flags are cleared first, so categories flagged by a previous table do not
        // carry over.
        ShopCategoryEventDic.Clear ();
        foreach (string Key in CharacterGetTable.shops.Keys)
        {
            LookUpTable.Goods good = CharacterGetTable.shops [Key];
            if (good.basicGoods != null && good.basicGoods.Count > 0)
            {
                RowDataContainer.Goods.DataSegment goodsData = GetGoodsByIndex (int.Parse (Key));
                if (goodsData != null)
                {
                    // Flags are only ever set to true. Several goods in one category simply set
                    // the same flag again.
                    if (ShopCategoryEventDic.ContainsKey (goodsData.Category) == false)
                    {
                        ShopCategoryEventDic.Add (goodsData.Category, true);
                    }
                    else
                    {
                        ShopCategoryEventDic [goodsData.Category] = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-category event flags derived from the lookup table, read by IsCheckShopCategoryEvent. It
    /// is emptied by LoadLookupTable and by Clear.
    /// </summary>
    public static Dictionary<int, bool> ShopCategoryEventDic = new Dictionary<int, bool>();
    /// <summary>
    /// Returns the event flag of a shop category, with false for any category that was never
    /// flagged.
    /// </summary>
    public static bool IsCheckShopCategoryEvent (int ShopCategory)
    {
        if (ShopCategoryEventDic != null && 
            ShopCategoryEventDic.ContainsKey (ShopCategory) == true)
        {
            return ShopCategoryEventDic [ShopCategory];
        }

        return false;
    }


    /// <summary>
    /// Loads BpTable from an encrypted blob. The text is decrypted with NetworkManager.DecryptAES,
    /// the result is decoded from Base64, the bytes are gunzipped into a fixed buffer, zero bytes
    /// are stripped, and the UTF-8 text is JSON-decoded into a BpRef.
    /// </summary>
    public static void LoadBpTable(string NewBpData)
    {
        // The decrypted text must be Base64, because Convert.FromBase64String throws
        // FormatException on anything else.
        string bpText = Singleton<GameManager>.instance.NetworkManager.DecryptAES(NewBpData, "BP_DATA_AES_KEY_PLACEHOLDER");
        byte[] gzipBytes = new byte[bpText.Length];
        gzipBytes = Convert.FromBase64String(bpText);

        MemoryStream memoryStream = new MemoryStream();
        memoryStream = new MemoryStream(gzipBytes);

        // GZipInputStream from SharpZipLib reads the gzip-framed bytes from the in-memory stream.
        GZipInputStream gZipInputStream = new GZipInputStream(memoryStream);
        // The output buffer is sized at 100 times the compressed length. Example: 2,000 compressed
        // bytes give a 200,000-byte buffer. Output beyond that size is cut off when remaining
        // reaches 0.
        byte[] inflated = new byte[gzipBytes.Length * 100];
        int offset = 0;
        int remaining = inflated.Length;
        while (true)
        {
            // Read may return fewer bytes than asked for, so the loop advances the write offset
            // (offset) and shrinks the remaining space (remaining) until the stream ends or the buffer is
            // full.
            int bytesRead = gZipInputStream.Read(inflated, offset, remaining);
            if (bytesRead <= 0)
            {
                // A read of 0 or less marks the end of the gzip stream, and everything after
                // offset in the buffer is still zero.
                break;
            }
            offset += bytesRead;
            remaining -= bytesRead;
            if (remaining <= 0)
            {
                break;
            }
        }

        List<byte> list = new List<byte>();
        list.AddRange(inflated);
        // Removing every zero byte drops the unused tail of the buffer. Zero bytes inside the data
        // would be removed as well, which JSON text does not normally contain.
        list.RemoveAll((byte item) => item == 0);
        bpText = Encoding.UTF8.GetString(list.ToArray());

        // NJson.Decode maps the JSON text onto BpRef. BpTable is replaced only after every earlier
        // step has succeeded.
        BpTable = NJson.Decode<BpRef>(bpText);
    }

    // 정령 관련
    public static RowDataContainer.Spirit.DataSegment GetSpiritByIndex (long index)
    {
        // Returns the first Spirit row for an index, or null. GetSpiritState uses it for the
        // ExpGroup.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Spirit o2DetableSpirit = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Spirit, "Spirit") as RowDataContainer.Spirit;
            if (o2DetableSpirit == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableSpirit.GetSpiritByID (index);

            if (resultData != null && resultData.GetDataUnitCount () > 0)
            {
                return resultData.GetDataUnit (0) as RowDataContainer.Spirit.DataSegment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every Spirit_Level row of an experience group, or null.
    /// </summary>
    public static RowDataContainer.Spirit_Level.DataSegment[] GetSpiritLevelByExpGroup (int ExpGroupIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.Spirit_Level o2DetableSpiritLevel = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Spirit, "Spirit_Level") as RowDataContainer.Spirit_Level;
            if (o2DetableSpiritLevel == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableSpiritLevel.GetSpirit_LevelByExpGroup (ExpGroupIndex);

            if (resultData != null && resultData.GetDataUnitCount () > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.Spirit_Level.DataSegment> ();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Spirit_Level row of an experience group at an exact Spirit_level, or null.
    /// </summary>
    public static RowDataContainer.Spirit_Level.DataSegment GetSpiritLevelByExpGroup (int ExpGroupIndex, int Level)
    {
        RowDataContainer.Spirit_Level.DataSegment[] spiritLevel = GetSpiritLevelByExpGroup (ExpGroupIndex);
        if (spiritLevel != null)
        {
            for (int i = 0; i < spiritLevel.Length; i++)
            {
                if (spiritLevel [i].Spirit_level == Level)
                {
                    return spiritLevel [i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every SpiritExchangePrice row of a grade, or null.
    /// </summary>
    public static RowDataContainer.SpiritExchangePrice.DataSegment[] GetSpiritExchangePriceByGrade (int grade)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            RowDataContainer.SpiritExchangePrice o2DetableSpiritExchangePrice = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Spirit, "SpiritExchangePrice") as RowDataContainer.SpiritExchangePrice;
            if (o2DetableSpiritExchangePrice == null) return null;

            RowDataContainer.ResultDataChunk resultData = o2DetableSpiritExchangePrice.GetSpiritExchangePriceByGrade (grade);

            if (resultData != null && resultData.GetDataUnitCount () > 0)
            {
                return resultData.GetDataUnitsToArrayByType<RowDataContainer.SpiritExchangePrice.DataSegment> ();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the SpiritExchangePrice row for (grade, level), or null when the level is absent.
    /// </summary>
    public static RowDataContainer.SpiritExchangePrice.DataSegment GetSpiritExchangePrice (int grade, int level)
    {
        RowDataContainer.SpiritExchangePrice.DataSegment[] dataSegment = GetSpiritExchangePriceByGrade (grade);

        foreach (RowDataContainer.SpiritExchangePrice.DataSegment item in dataSegment)
        {
            if (item.Level == level)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Treats a null spirit and one with idx 0 alike as an empty slot, matching IsEmptyJewel.
    /// </summary>
    public static bool IsEmptySpirit (Spirit spiritInfo)
    {
        if (spiritInfo == null ||
            spiritInfo.idx == 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Resets the lazily filled caches and the lookup-table state so the next calls reload from the
    /// current repository. ParameterLimitDic and BpTable are not touched and keep their contents.
    /// </summary>
    public static void Clear()
    {
        LoadedStatValues.Clear();
        MonsterParametersDic.Clear();
        EquipmentStatusDic.Clear();
        ProhibitDic.Clear();
        LoadedFixcValue.Clear();

        if (CharacterGetTable != null)
        {
            // dropSoulStone is emptied on the shared LookUpTable object itself, so any other
            // holder of that object also sees it empty, not just this class.
            CharacterGetTable.dropSoulStone.Clear();
        }
        CharacterGetTable = null;
        ShopCategoryEventDic.Clear();

        // The nested improvement cache is emptied from the inside out, through the lists, then the
        // per-position maps, then the per-grade maps. Lists already handed to callers by
        // GetEquipmentImprovementByAttributePositionGrade therefore become empty too.
        foreach (var attributeValue in LoadedEquipment_Improvement.Values)
        {
            if (attributeValue == null)
            {
                continue;
            }
            foreach (var positionValue in attributeValue.Values)
            {
                if (positionValue == null)
                {
                    continue;
                }
                foreach (var value in positionValue.Values)
                {
                    if (value == null)
                    {
                        continue;
                    }
                    value.Clear();
                }
                positionValue.Clear();
            }
            attributeValue.Clear();
        }
        LoadedEquipment_Improvement.Clear();
    }
}
