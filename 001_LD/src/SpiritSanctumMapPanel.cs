/*
 * Builds the sanctum stage map once the opponent list arrives. Init selects the sanctum dungeon
 * and requests the list with ShowStages as its callback, and ShowStages fills the grid with one
 * button per stage. SelectStage checks each click against the same list before it opens the ready
 * panel.
 */
using UnityEngine;
using LD;

/// <summary>
/// The Spirit Sanctum's map: one button a stage of the sanctum dungeon (4001), in stage order, with the
/// opponent EFSanctumList keeps at that position. The stage the list is at opens the ready panel.
/// </summary>
public class SpiritSanctumMapPanel : BasePanel
{
	public UIGrid grid;
	public GameObject stageItemPref;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(GAME_MODE.SPIRIT_SANCTUM));
		Singleton<GameManager>.instance.GamedataManager.SpiritSanctumListReq(SANCTUMLIST_RESET.NONE_RESET, ShowStages);
	}

	private void ShowStages()
	{
		EFSanctumList.Ack listAck = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck();

		NGUITools.RemoveAllChild(grid.gameObject);
		foreach (RowDataContainer.StageInfo.DataSegment stage in TableManager.GetStageInfoByDungeonID(GAME_MODE.SPIRIT_SANCTUM))
		{
			GameObject item = NGUITools.AddChild(grid.gameObject, stageItemPref);
			// The button's name carries the stage order; ShowStages uses it as the key into
			// listInfo, and SelectStage parses it back into a position.
			item.name = stage.StageOrder.ToString();

			EFSanctumList.opInfo opInfo;
			string opponent = listAck.listInfo.TryGetValue(item.name, out opInfo) ? opInfo.nick : string.Empty;
			item.GetComponentInChildren<UILabel>().text = stage.StageName + " " + opponent;
			UIEventListener.Get(item).onClick = SelectStage;
		}
		grid.Reposition();
	}

	public void SelectStage(GameObject go)
	{
		EFSanctumList.opInfo opInfo;
		int pos = int.Parse(go.name);
		// The click is ignored unless the list has an entry at this position whose stage state
		// includes the JOIN_ABLE flag.
		if (!Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().listInfo.TryGetValue(go.name, out opInfo)
			|| (Singleton<GameManager>.instance.GamedataManager.GetSanctumStageState(opInfo, pos) & SANCTUM_STAGE_STATE.JOIN_ABLE) == 0)
			return;

		// If several stages share this order, the last one stays selected.
		foreach (RowDataContainer.StageInfo.DataSegment stage in TableManager.GetStageInfoByDungeonID(GAME_MODE.SPIRIT_SANCTUM))
		{
			if (stage.StageOrder == pos)
				Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(stage);
		}
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_READY_PANEL);
	}
}
