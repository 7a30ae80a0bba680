using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The normal stage jobs against the game server stand-in: the stage entry (the stage's entry panel, the team
// panel, GameStart, the loading scene, the stage scene) and the battle result (the GameEnd ack, the result
// panel, the stage cleared in NetDataManager).
public class StageJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-stage-" + Guid.NewGuid().ToString("N"));
	readonly GameManager kGameManager;
	readonly RowDataContainer.StageInfo.DataSegment kStage;

	public StageJobsTests()
	{
		Engine.SetDataPath(strCdnDir + "-data");
		kGameManager = World.Start();
		kServer = World.Serve(strCdnDir);
		Assert.True((kGameManager.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));

		NetDataManager kNetData = kGameManager.NetdataManager;
		LD.Account account = World.LogIn();
		LD.EFCharacterDetail.Req detailReq = new LD.EFCharacterDetail.Req();
		detailReq.charGrps.AddRange(account.charGrps);
		kNetData.SetCharacterList(World.Send<LD.EFCharacterDetail.Ack>(detailReq).characters);

		// The lobby's state object with its groups (not started; the panels only notify it).
		GameObject kLobbyObj = new GameObject("APP_STATE_LOBBY");
		kLobbyObj.SetActive(false);
		APP_STATE_LOBBY kLobby = kLobbyObj.AddComponent<APP_STATE_LOBBY>();
		foreach (string strGroup in new[] { "UIGroupObj", "MainGroupObj", "LuckShopGroupObj", "SpiritLuckShopGroupObj", "NormalShopGroupObj", "CharGetDirectionGroup" })
			typeof(APP_STATE_LOBBY).GetField(strGroup).SetValue(kLobby, new GameObject(strGroup));
		kGameManager.AppStateManager.SetCurrentState(AppStateManager.APP_STATE.APP_STATE_LOBBY, kLobby);

		// The stage the map's stage button picked.
		kStage = TableManager.GetStageInfoByStageID(100101);
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kStage.DungeonID));
		kGameManager.GamedataManager.SetSelectStageData(kStage);
	}

	public void Dispose()
	{
		kGameManager.UIManager.HideAllPanel(true);
		kGameManager.AppStateManager.SetCurrentState(AppStateManager.APP_STATE.APP_STATE_NONE, null);
		Time.timeScale = 1f;
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Directory.Delete(strCdnDir + "-data", true);
		kGameManager.LDRepository.kRepository = new RowDataContainer.Repository();
	}

	// The second stage started as the team panel starts it (each hero with its skill and its normal attack), until
	// its scene holds the team.
	NormalGame StartSecondStage()
	{
		kGameManager.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(100102));
		var dicActive = new Dictionary<int, List<long>>();
		var dicPassive = new Dictionary<int, List<long>>();
		var dicNormal = new Dictionary<int, long>();
		List<LD.Character> ltTeam = kGameManager.NetdataManager.GetUseAbleCharacterList();
		foreach (LD.Character kHero in ltTeam)
		{
			dicActive[kHero.charGrp] = new List<long> { kHero.charGrp * 1000 + 2 };
			dicPassive[kHero.charGrp] = new List<long>();
			dicNormal[kHero.charGrp] = kHero.charGrp * 1000 + 1;
		}
		kGameManager.NetworkManager.GameStartReq(GAME_MODE.NORMAL, ltTeam, dicActive, dicPassive, dicNormal);
		NormalGame kGame = null;
		World.Pump(() => (kGame = UnityEngine.Object.FindObjectOfType<NormalGame>()) != null && kGame.teamController.PlayerList.Count > 0);
		return kGame;
	}

	// The stage's entry panel opens the team panel; its enter button starts the game (the stage's energy spent), and
	// the stage scene loads.
	[Fact]
	public void StageEntryStartsTheGameAndLoadsTheStage()
	{
		int iEnergy = kGameManager.NetdataManager.GetEnergyCount();
		StageMapEnterPanel kEnter = kGameManager.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kStage).GetComponent<StageMapEnterPanel>();
		kEnter.SelectEnter();
		EnterTeamPanel kTeam = kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		kTeam.SelectEnter();
		World.Pump(() => UnityEngine.Object.FindObjectOfType<NormalGame>() != null);
		Assert.Equal(AppStateManager.APP_STATE.APP_STATE_GAME, kGameManager.AppStateManager.GetAppState());
		Assert.Equal(iEnergy - kStage.EnergySpend, kGameManager.NetdataManager.GetEnergyCount());
	}

	// A won battle: its end request comes back as a victory with its stars, the stage's gold and its first-clear
	// reward (reward row 1: 100 gold) on the result panel, and leaving it stores the stage as cleared with those stars.
	[Fact]
	public void WonBattleShowsTheResultAndClearsTheStage()
	{
		int iGold = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		StartSecondStage();
		Assert.Null(kGameManager.NetdataManager.GetStageByDungeonID(1001, 2));
		// The battle won, the game sends its end (GameBase.DelayClearGame) with the team alive.
		kGameManager.NetworkManager.GameEndReq(1);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		// The title, then its stars drop in, then the buttons.
		ResultPanel kResult = kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>();
		World.Pump(() => kResult.ButtonGrid.gameObject.activeSelf);
		Assert.Equal(3, kResult.StarGrid.GetChildList().Count);
		Assert.Equal(2, kResult.RewardGrid.GetChildList().Count);
		Assert.Equal(iGold + 200 + 100, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
		kResult.ExitButtonClick(null);
		Assert.Equal(3, kGameManager.NetdataManager.GetStageByDungeonID(1001, 2).stars);
	}

	// A lost battle (the whole team fallen in the first link): the fail panel, no gold and the stage not cleared.
	[Fact]
	public void LostBattleShowsTheFailPanelAndClearsNothing()
	{
		int iGold = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		NormalGame kGame = StartSecondStage();
		// The first link opened (its box enabled as the team sets off to it).
		World.Pump(() => kGame.LinkList[0].GetComponent<Collider>().enabled);
		// The team fallen, as its controller tells the game (TeamController.OnTeamAllDie).
		foreach (LDPlayerController kHero in kGame.teamController.PlayerList)
			kHero.GetLDPawnStat().HP = 0f;
		kGame.OnAllTeamDie();
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_FAIL_PANEL) != null);
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL));
		Assert.Equal(iGold, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Null(kGameManager.NetdataManager.GetStageByDungeonID(1001, 2));
	}
}
