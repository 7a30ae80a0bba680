using UnityEngine;

/// <summary>
/// The Spirit Sanctum's ready panel: the player's sanctum team (PVPMyGroup reads the sanctum's team while this
/// panel is open) against the opponent of the stage the list is at; ready opens the team set as the other modes do.
/// </summary>
public class SpiritSanctumReadyPanel : BasePanel
{
	public PVPMyGroup myGroup;
	public PVPOtherGroup opponentGroup;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		opponentGroup.Set(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent);
	}

	public void SelectReady()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.SPIRIT_SANCTUM);
	}
}
