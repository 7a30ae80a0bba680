/*
 * Pairs the dungeon row and the stage row of the last selection.
 */
using UnityEngine;

public class LastDungeonData
{
    public RowDataContainer.DungeonInfo.DataSegment DungeonData;
    public RowDataContainer.StageInfo.DataSegment   StageData;
}
