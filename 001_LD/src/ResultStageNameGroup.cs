using UnityEngine;

/// <summary>
/// Names of the dungeon and stage just played, on the result screen.
/// </summary>
public class ResultStageNameGroup : MonoBehaviour
{
	public UILabel DungeonNameLabel;
	public UILabel StageNameLabel;

	public void Set(int iDungeonMode, RowDataContainer.StageInfo.DataSegment stageData)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);

		if (DungeonNameLabel != null)
			DungeonNameLabel.text = dungeonData != null ? dungeonData.Name : string.Empty;

		if (StageNameLabel != null)
			StageNameLabel.text = stageData.StageName;

		gameObject.SetActive(true);
	}
}
