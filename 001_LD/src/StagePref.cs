using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dungeon map of the adventure stage map: keeps its dungeon in ExtraObjectScript, sits where
/// StageDesign puts it and has a button per stage that opens the stage entry panel.
/// </summary>
public class StagePref : MonoBehaviour
{
	public GameObject stageButtonRoot;
	public GameObject stageButtonPref;

	private List<GameObject> stageButtonList = new List<GameObject>();

	public void Set(long dungeonID)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);
		// The map's window wraps to dungeon IDs past the table's: that slot shows no map (not the one it showed before).
		gameObject.SetActive(dungeonData != null);
		if (dungeonData == null)
			return;

		gameObject.GetComponent<ExtraObjectScript>().data = dungeonData;

		RowDataContainer.StageDesign.DataSegment design = TableManager.GetStageDesignByBackground(dungeonData.DungeonID.ToString());
		if (design == null)
			return;

		string[] position = design.Position.Split(new char[] { ',' });
		gameObject.transform.localPosition = Variable.GetVector3(float.Parse(position[0]), float.Parse(position[1]), gameObject.transform.localPosition.z);

		RowDataContainer.StageInfo.DataSegment[] stageDatas = TableManager.GetStageInfoByDungeonID(dungeonData.DungeonID);
		for (int i = 0; i < stageDatas.Length; ++i)
		{
			if (i >= stageButtonList.Count)
			{
				GameObject kButton = NGUITools.AddChild(stageButtonRoot, stageButtonPref);
				if (kButton.GetComponent<ExtraObjectScript>() == null)
					kButton.AddComponent<ExtraObjectScript>();
				UIEventListener.Get(kButton).onClick = SelectStage;
				stageButtonList.Add(kButton);
			}

			stageButtonList[i].SetActive(true);
			stageButtonList[i].name = stageDatas[i].StageOrder.ToString();
			stageButtonList[i].GetComponent<ExtraObjectScript>().data = stageDatas[i];

			string[] icon_position = design.Icon_Position[i].Split(new char[] { ',' });
			stageButtonList[i].transform.localPosition = Variable.GetVector3(float.Parse(icon_position[0]), float.Parse(icon_position[1]), stageButtonList[i].transform.localPosition.z);
		}

		for (int i = stageDatas.Length; i < stageButtonList.Count; ++i)
			stageButtonList[i].SetActive(false);
	}

	// A stage not yet open (the one before it not cleared) names the stage to clear first.
	private void SelectStage(GameObject go)
	{
		RowDataContainer.StageInfo.DataSegment stageData = (RowDataContainer.StageInfo.DataSegment)go.GetComponent<ExtraObjectScript>().data;
		if (!Util.EnterAbleNormalStageCheck(stageData))
		{
			RowDataContainer.StageInfo.DataSegment[] stageDatas = TableManager.GetStageInfoByDungeonID(stageData.DungeonID);
			RowDataContainer.StageInfo.DataSegment needStage = stageData.StageOrder > 1 ? stageDatas[stageData.StageOrder - 2] : TableManager.GetStageInfoByStageID(TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID).Need_Stage);
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Clear_Stage", new object[] { needStage == null ? string.Empty : needStage.StageName });
			return;
		}
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData((RowDataContainer.StageInfo.DataSegment)go.GetComponent<ExtraObjectScript>().data);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, go.GetComponent<ExtraObjectScript>().data);
	}
}
