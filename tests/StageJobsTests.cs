using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The normal stage jobs against the game server stand-in: the stage entry (the stage's entry panel, the team
// panel, GameStart, the loading scene, the stage scene) and the battle result (the GameEnd ack, the result
// panel, the stage cleared in NetDataManager).
public class StageJobsTests : JobTests
{
	readonly RowDataContainer.StageInfo.DataSegment kStage;

	public StageJobsTests()
	{
		World.EnterLobby();

		// The stage the map's stage button picked.
		kStage = TableManager.GetStageInfoByStageID(100101);
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kStage.DungeonID));
		kGameManager.GamedataManager.SetSelectStageData(kStage);
	}

	// A stage (the second unless named) started as the team panel starts it (each hero with its skill and its normal
	// attack), until its scene holds the team.
	NormalGame StartStage(long lStageID = 100102, int iMode = GAME_MODE.NORMAL)
	{
		kGameManager.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(lStageID));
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
		kGameManager.NetworkManager.GameStartReq(iMode, ltTeam, dicActive, dicPassive, dicNormal);
		return NewGame(null);
	}

	// The game a stage start loads (another than kOld), once its scene holds the team.
	NormalGame NewGame(NormalGame kOld)
	{
		NormalGame kGame = null;
		World.Pump(() => (kGame = UnityEngine.Object.FindObjectOfType<NormalGame>()) != null && kGame != kOld && kGame.teamController.PlayerList.Count > 0);
		return kGame;
	}

	// A won game's result, once its buttons show.
	ResultPanel WonResult()
	{
		kGameManager.NetworkManager.GameEndReq(1);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		ResultPanel kResult = kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>();
		World.Pump(() => kResult.ButtonGrid.gameObject.activeSelf);
		return kResult;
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
	// The stage's StageItem Exp (40) brings the seed account (40 short) to level 6: back in the lobby the level-up popup
	// shows it.
	[Fact]
	public void WonBattleShowsTheResultAndClearsTheStage()
	{
		// Before, its entry lists the first-clear reward; the rewards switch changes the list to the clear rewards (the
		// stage's gold and exp) and back.
		StageMapEnterPanel kEnter = kGameManager.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, TableManager.GetStageInfoByStageID(100102)).GetComponent<StageMapEnterPanel>();
		Assert.Equal(1, kEnter.rewardListRoot.transform.childCount);
		Assert.True(UICamera.Click(kEnter.RewardChangeButton));
		Assert.Equal("Clear rewards", kEnter.rewardListTitleLabel.text);
		Assert.Equal(2, kEnter.rewardListRoot.transform.childCount);
		Assert.True(UICamera.Click(kEnter.RewardChangeButton));
		Assert.Equal("First clear reward", kEnter.rewardListTitleLabel.text);
		kGameManager.UIManager.HidePanel(UI_PANEL.STAGE_MAP_ENTER_PAENL);
		int iGold = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		StartStage();
		Assert.Null(kGameManager.NetdataManager.GetStageByDungeonID(1, 2));
		// The battle won, the game sends its end (GameBase.DelayClearGame) with the team alive.
		kGameManager.NetworkManager.GameEndReq(1);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		// The title, then its stars drop in, then the buttons.
		ResultPanel kResult = kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>();
		World.Pump(() => kResult.ButtonGrid.gameObject.activeSelf);
		Assert.Equal(3, kResult.StarGrid.GetChildList().Count);
		Assert.Equal(2, kResult.RewardGrid.GetChildList().Count);
		Assert.Equal(iGold + 200 + 100, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal(5, kGameManager.NetdataManager.GetAccLevel());
		kResult.ExitButtonClick(null);
		Assert.Equal(3, kGameManager.NetdataManager.GetStageByDungeonID(1, 2).stars);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL) != null);
		AccountLevelUpPanel kLevelUp = kGameManager.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL).GetComponent<AccountLevelUpPanel>();
		Assert.Equal("Lv.6", kLevelUp.levelLabel.text);
		Assert.Equal(6, kGameManager.NetdataManager.GetAccLevel());
		Assert.True(UICamera.Click(kLevelUp.okButton));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL));
	}

	// The result's statistics: a bar row for each hero of the team, over the result, and closed back to it.
	[Fact]
	public void ResultStatisticsShowTheTeamAndCloseBackToTheResult()
	{
		StartStage();
		ResultPanel kResult = WonResult();
		Assert.True(UICamera.Click(kResult.StatisticsButton));
		BattleStatsPanel kStats = kGameManager.UIManager.GetPanel(UI_PANEL.BATTLE_STATS_PANEL).GetComponent<BattleStatsPanel>();
		Assert.Equal(kGameManager.GamedataManager.GetSelectLDCharacterDATAList().Count, kStats.characterGrid.GetChildList().Count);
		Assert.True(UICamera.Click(kStats.transform.Find("CloseButton").gameObject));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.BATTLE_STATS_PANEL));
		Assert.True(kResult.gameObject.activeInHierarchy);
	}

	// The second stage fought frame by frame (at most ten minutes of game time): the team beats the link's monsters and
	// the game sends its end; the result panel shows the victory. The Archer carries the Wisp: its aura
	// (Skills_Aura 1) gives him its buff's attack +10 in the battle.
	[Fact]
	public void BattleIsFoughtToItsEndAndWon()
	{
		kGameManager.NetdataManager.SetCharacter(World.Send<LD.EFSpiritEquip.Ack>(new LD.EFSpiritEquip.Req { charGrp = 102, spiritGid = 5001 }).character);
		NormalGame kGame = StartStage();
		LDPawnStatInfo kArcher = kGame.teamController.PlayerList.Find(kHero => kHero.GetLDPawnStat().GetGroupIndex == 102).GetLDPawnStat();
		float fAttack = kArcher.GetAttackDamage();
		for (int iFrame = 0; iFrame < 60; ++iFrame)
			Engine.RunFrame(1.0f / 60.0f);
		Assert.Equal(fAttack + 10, kArcher.GetAttackDamage());
		for (int iFrame = 0; iFrame < 36000 && kGameManager.NetdataManager.GetGameEndState() == 0; ++iFrame)
			Engine.RunFrame(1.0f / 60.0f);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.True(kGame.IsGameClear());
		Assert.Empty(kGame.LinkList[0].LinkTeam.PlayerList);
	}

	// The fourth stage's ogres (level 60) are too strong for the team: fought frame by frame, the team falls, the game
	// sends its end and shows the fail panel; no gold is paid and the stage is not cleared.
	[Fact]
	public void TooStrongStageIsLostOnItsOwn()
	{
		int iGold = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		NormalGame kGame = StartStage(100104);
		for (int iFrame = 0; iFrame < 36000 && kGameManager.NetdataManager.GetGameEndState() == 0; ++iFrame)
			Engine.RunFrame(1.0f / 60.0f);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_FAIL_PANEL) != null);
		Assert.True(kGame.teamController.PlayerList.TrueForAll(kHero => kHero.GetLDPawnStat().HP <= 0f));
		Assert.Equal(iGold, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Null(kGameManager.NetdataManager.GetStageByDungeonID(1, 4));
	}

	// The Squire summoned from its detail page and put in the team's empty card from the hero list starts the
	// stage with the others: the team panel gives him a normal attack (his Char_Skill row: 101001), and he stands in the
	// game with it in his normal-attack slot.
	[Fact]
	public void SummonedHeroJoinsTheTeamAndFights()
	{
		UIManager kUI = kGameManager.UIManager;
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, new LDCharacterProperty(104)).GetComponent<CharacterDetailPanel>();
		Assert.True(UICamera.Click(kDetail.LevelInfo.EvolutionButton.gameObject));
		World.Pump(() => kGameManager.NetdataManager.GetCharacter(104).grade == 1);
		kUI.HideAllPanel(true);
		kUI.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kStage).GetComponent<StageMapEnterPanel>().SelectEnter();
		Assert.True(UICamera.Click(Array.Find(kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data == null).gameObject));
		Transform kList = kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).transform.Find("characterScrollView/List");
		World.Pump(() => kList.Find("104") != null);
		Assert.True(UICamera.Click(kList.Find("104").gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>().OkButton));
		kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().SelectEnter();
		NormalGame kGame = NewGame(null);
		Assert.Equal(4, kGame.teamController.PlayerList.Count);
		LDPlayerController kSquire = kGame.teamController.PlayerList.Find(kHero => kHero.GetLDPawnStat().GroupIdx == 104);
		Assert.Equal(101001, ((LDUsableSlotAgent)kSquire.skillController.GetUsableAgent(kSquire.NormalAttackSlotIndex)).kLDProperty.SkillID);
	}

	// The Squire summoned from the team's hero list (his spawn card) shows there, to be picked, once the summon
	// show closes: the show hides the list, which is rebuilt when it has closed.
	[Fact]
	public void HeroSummonedFromTheTeamListShowsThereOnceTheShowCloses()
	{
		kUI.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kStage).GetComponent<StageMapEnterPanel>().SelectEnter();
		Assert.True(UICamera.Click(Array.Find(kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data == null).gameObject));
		Transform kList = kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).transform.Find("characterScrollView/List");
		World.Pump(() => kList.Find("104") != null);
		Assert.True(UICamera.Click(kList.Find("104").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) != null);
		float fShown = Time.realtimeSinceStartup;
		World.Pump(() => Time.realtimeSinceStartup - fShown > 2f);
		kUI.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL).GetComponent<BasePanel>().OnEscape();
		World.Pump(() => kList.Find("104") != null);
		Assert.Equal(1, ((LD.Character)kList.Find("104").GetComponent<ExtraObjectScript>().data).grade);
	}

	// A hero swapped in the team panel: the knight's card opens its skill panel, whose release button takes it out and
	// opens the hero list; there the archer is taken out and the knight put back; OK returns to the team panel, and
	// its enter (the smaller team confirmed) starts the game with that team, the knight (front) before the priest (rear).
	[Fact]
	public void SwappedTeamIsTheOneStarted()
	{
		UIManager kUI = kGameManager.UIManager;
		kUI.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kStage).GetComponent<StageMapEnterPanel>().SelectEnter();
		Common_Character kKnight = Array.Find(kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data is LD.Character && ((LD.Character)c.GetComponent<ExtraObjectScript>().data).charGrp == 101);
		Assert.True(UICamera.Click(kKnight.gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.ENTER_TEAM_SKILL_SET_PANEL).transform.Find("TeamCancelButton").gameObject));
		Transform kList = kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).transform.Find("characterScrollView/List");
		World.Pump(() => kList.Find("101") != null);
		Assert.True(UICamera.Click(kList.Find("102").gameObject));
		Assert.True(UICamera.Click(kList.Find("101").gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>().OkButton));
		kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().SelectEnter();
		Assert.True(UICamera.Click(Array.Find(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Common_LabelButton")).gameObject));
		NormalGame kGame = null;
		World.Pump(() => (kGame = UnityEngine.Object.FindObjectOfType<NormalGame>()) != null && kGame.teamController.PlayerList.Count > 0);
		Assert.Equal(new[] { 101, 103 }, kGameManager.GamedataManager.GetSelectCharacterList());
		Assert.Equal(2, kGame.teamController.PlayerList.Count);
	}

	// On a stage cleared with fewer than 3 stars (and no VIP auto battle) the auto button's press shows its
	// tooltip, which says why, and its click leaves auto off.
	[Fact]
	public void AutoOnAStageUnderThreeStarsShowsWhyAndStaysOff()
	{
		kGameManager.NetdataManager.GetStageByDungeonID(1, 1).stars = 1;
		StartStage(kStage.StageID);
		BaseGamePanel kPanel = kGameManager.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL).GetComponent<BaseGamePanel>();
		Assert.True(UICamera.Click(kPanel.autoButton));
		Assert.Equal("[545454]" + TableManager.ParseUICode("Autoplay_Tooltip") + "[-]", UnityEngine.Object.FindObjectOfType<LDSimpleTooltip>().titleLabel.text);
		Assert.Equal("OFF", kPanel.AutoOnOffLabel.text);
	}

	// The stage map lists the first dungeon's stages from its StageDesign row: the stage after the last cleared one
	// opens its entry panel, the one after that names the stage to clear first; its difficulty button turns it to the
	// hard forest.
	[Fact]
	public void StageMapOpensTheNextStageAndLocksTheOneAfter()
	{
		GameObject kMap = kGameManager.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_PANEL);
		Func<string, GameObject> stageButton = strOrder => Array.Find(kMap.GetComponentsInChildren<Transform>(), t => t.name == strOrder && t.parent.name == "stageButtonRoot" && t.gameObject.activeInHierarchy).gameObject;
		Assert.True(UICamera.Click(stageButton("3")));
		Assert.Equal("Clear Boar Den first.", kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL));
		kGameManager.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
		Assert.True(UICamera.Click(stageButton("2")));
		Assert.Equal(100102, kGameManager.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID);
		Assert.NotNull(kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL));
		// The difficulty group's button turns the map to the hard forest, whose first stage waits for the normal forest's
		// last.
		kGameManager.UIManager.HidePanel(UI_PANEL.STAGE_MAP_ENTER_PAENL);
		Assert.True(UICamera.Click(kMap.transform.Find("DiffGroup/2").gameObject));
		Assert.Equal(2, kGameManager.GamedataManager.GetSelectDungeonData(1).DungeonID);
		Assert.True(UICamera.Click(Array.Find(kMap.GetComponentsInChildren<ExtraObjectScript>(),
			k => (k.data as RowDataContainer.StageInfo.DataSegment)?.StageID == 100201).gameObject));
		Assert.Equal("Clear Ogre Lair first.", kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		// The previous-dungeon arrow slides back to the normal forest: its stages and the hard forest's beside it, once
		// each (the window's slots past the table's dungeons show no map).
		kGameManager.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
		Assert.True(UICamera.Click(kMap.GetComponent<StagePanel>().preButton));
		World.Pump(() => kGameManager.GamedataManager.GetSelectDungeonData(1).DungeonID == 1);
		Assert.Equal("1 2 3 4 1 2", string.Join(" ", Array.ConvertAll(Array.FindAll(kMap.GetComponentsInChildren<Transform>(), t => t.parent != null && t.parent.name == "stageButtonRoot"), t => t.name)));
	}

	// A skip of the first stage as the team panel sends it: one run's reward on the skip result, its skip ticket and
	// its energy spent, the stage's gold paid.
	[Fact]
	public void SkipSpendsItsTicketAndEnergyAndPaysTheStageReward()
	{
		NetDataManager kNetData = kGameManager.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iTickets = kNetData.GetCurrency(CURRENCY_TYPE.SKIP_TICKET), iEnergy = kNetData.GetCurrency(CURRENCY_TYPE.ENERGY);
		List<LD.Character> ltTeam = kNetData.GetUseAbleCharacterList();
		var dicSkills = new Dictionary<int, List<long>>();
		var dicNormal = new Dictionary<int, long>();
		foreach (LD.Character kHero in ltTeam)
		{
			dicSkills[kHero.charGrp] = new List<long>();
			dicNormal[kHero.charGrp] = kHero.charGrp * 1000 + 1;
		}
		kGameManager.NetworkManager.GameStartReq(-(int)GAME_MODE.NORMAL, ltTeam, dicSkills, dicSkills, dicNormal, 1);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL) != null);
		Assert.Equal(iTickets - kStage.Skip_Price_Count, kNetData.GetCurrency(CURRENCY_TYPE.SKIP_TICKET));
		Assert.Equal(iEnergy - kStage.EnergySpend, kNetData.GetCurrency(CURRENCY_TYPE.ENERGY));
		Assert.Equal(iGold + 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// A request the server stand-in refuses, sent as the panels send it: the game shows the refusal's message.
	string Refusal(LD.ReqBase req)
	{
		kGameManager.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		string strMessage = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text;
		kGameManager.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
		return strMessage;
	}

	// The server stand-in refuses a start the account's energy does not cover, and spends nothing for it.
	[Fact]
	public void StartBeyondTheEnergyIsRefusedAndSpendsNothing()
	{
		Assert.Equal("Not enough energy to enter.", Refusal(new LD.EFDungeonGameSkip.Req { stageIdx = kStage.StageID, count = 20 }));
		LD.Account kAccount = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		Assert.Equal(kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.SKIP_TICKET), (int)kAccount.assets[CURRENCY_TYPE.SKIP_TICKET.ToString()]);
		Assert.Equal(kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.ENERGY), kAccount.energy.count);
	}

	// A tower floor takes as many entries a day as its Count: a won run clears the floor with its stars, the tower
	// info lists it, and the entry past the count is refused with the game's message.
	[Fact]
	public void TowerFloorClearsAndTakesItsDailyEntriesOnly()
	{
		RowDataContainer.StageInfo.DataSegment kFloor = TableManager.GetStageInfoByStageID(101101);
		World.Send<LD.EFTowerGameStart.Ack>(new LD.EFTowerGameStart.Req { stageIdx = kFloor.StageID });
		LD.EFTowerGameEnd.Req endReq = new LD.EFTowerGameEnd.Req();
		endReq.slots.Add(new LD.GameEnd.Req.Character { hp = 10 });
		LD.EFTowerGameEnd.Ack endAck = World.Send<LD.EFTowerGameEnd.Ack>(endReq);
		Assert.Equal(kFloor.StageID, endAck.clearIdx);
		Assert.Equal(1, endAck.count);
		Assert.Equal(3, endAck.stars);
		for (int i = 1; i < kFloor.Count; ++i)
			World.Send<LD.EFTowerGameStart.Ack>(new LD.EFTowerGameStart.Req { stageIdx = kFloor.StageID });
		Assert.Equal("No entries left on this floor today.", Refusal(new LD.EFTowerGameStart.Req { stageIdx = kFloor.StageID }));
		Assert.Equal(kFloor.Count, World.Send<LD.EFTowerInfo.Ack>(new LD.EFTowerInfo.Req()).towers[kFloor.DungeonID].stages[kFloor.StageID].count);
	}

	// The other towers' floors have their StageItem rows as the Fire Tower's: the Aqua Tower's first floor
	// shows its first-clear reward on its entry panel.
	[Fact]
	public void OtherTowerFloorShowsItsReward()
	{
		RowDataContainer.StageInfo.DataSegment kFloor = TableManager.GetStageInfoByStageID(102101);
		StageMapEnterPanel kEnter = kGameManager.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kFloor).GetComponent<StageMapEnterPanel>();
		Assert.Equal("100", kEnter.rewardListRoot.GetComponentInChildren<Common_Item>().itemCountLabel.text);
	}

	// The lobby tells its quest step (skipped): the quest then waits in a stage (the Boar Den).
	void TellQuestStep()
	{
		bool bTold = false;
		kGameManager.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, (bRefresh, iQuest, iStep) => bTold = true);
		kGameManager.UIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>().SelectSkip();
		World.Pump(() => bTold);
	}

	// Once the lobby has told its quest step, the quest waits in a stage (the Boar Den), so the first stage's
	// result offers Retry, which starts that stage again for its energy.
	[Fact]
	public void RetryAfterAWonStageStartsItAgain()
	{
		TellQuestStep();
		NormalGame kFirst = StartStage(kStage.StageID);
		ResultPanel kResult = WonResult();
		int iEnergy = kGameManager.NetdataManager.GetEnergyCount();
		Assert.True(UICamera.Click(kResult.RetryButton));
		NewGame(kFirst);
		Assert.Equal(kStage.StageID, kGameManager.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
		Assert.Equal(iEnergy - kStage.EnergySpend, kGameManager.NetdataManager.GetEnergyCount());
	}

	// A weekly stage's result left by Exit reopens the weekly map in the lobby; back from there leaves the
	// map for the lobby (the loading and battle screens are not pages to go back to).
	[Fact]
	public void WeeklyResultExitThenBackReachesTheLobby()
	{
		TellQuestStep();
		RowDataContainer.StageInfo.DataSegment kWeekly = TableManager.GetStageInfoByStageID(301101);
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kWeekly.DungeonID));
		StartStage(kWeekly.StageID, GAME_MODE.WEEKLY);
		WonResult().ExitButtonClick(null);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL) != null);
		kGameManager.UIManager.GetPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL).GetComponent<BasePanel>().BackClick();
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		Assert.Equal(AppStateManager.APP_STATE.APP_STATE_LOBBY, kGameManager.AppStateManager.GetAppState());
	}

	// A weekly stage's result with the week's entries used offers one more for the WEEKLY_REJOIN goods' price;
	// bought, the gems are paid and the stage starts again. With that rejoin (VIP 0's one) used too, Retry
	// says no entry is left and starts nothing. Left by Exit, the weekly map shows today's dungeon, no entry
	// left and none to buy, and so it does with the account as the next login brings it.
	[Fact]
	public void WeeklyRetryPastTheEntriesBuysOneAndStartsAgain()
	{
		TellQuestStep();
		RowDataContainer.StageInfo.DataSegment kWeekly = TableManager.GetStageInfoByStageID(301101);
		for (int i = 1; i < kWeekly.Allcount; ++i)
			World.Send<LD.EFAncientGameStart.Ack>(new LD.EFAncientGameStart.Req { stageIdx = kWeekly.StageID });
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kWeekly.DungeonID));
		NormalGame kFirst = StartStage(kWeekly.StageID, GAME_MODE.WEEKLY);
		ResultPanel kResult = WonResult();
		int iGems = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.DIA);
		Assert.True(UICamera.Click(kResult.RetryButton));
		PopupPanel2 kPopup = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.True(UICamera.Click(Array.Find(kPopup.buttonRoot.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("commonCurrencyButtonPrf")).gameObject));
		NormalGame kBought = NewGame(kFirst);
		Assert.Equal(iGems - TableManager.GetGoodsByCategory(GOODS_CATEGORY.WEEKLY_REJOIN)[0].Price_Max, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.DIA));
		kResult = WonResult();
		Assert.True(UICamera.Click(kResult.RetryButton));
		kPopup = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal(TableManager.GetMessageByCode("__game_enter_lack").Message, kPopup.messageLabel.text);
		Assert.Same(kBought, UnityEngine.Object.FindObjectOfType<NormalGame>());
		Assert.True(UICamera.Click(kPopup.ButtonList[0]));
		Assert.True(UICamera.Click(kResult.ExitButton));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL) != null);
		WeeklyDungeonMapPanel kMap = kGameManager.UIManager.GetPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL).GetComponent<WeeklyDungeonMapPanel>();
		Assert.Equal(TableManager.ParseUICode("DAY_OF_WEEK_" + (int)DateTime.Today.DayOfWeek), kMap.dayInfoTitleLabel.text);
		Assert.Equal("Entries left: 0 (+0)", kMap.leftInfoLabel.text);
		World.Account();
		kGameManager.UIManager.HidePanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL);
		kMap = kGameManager.UIManager.ShowPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL).GetComponent<WeeklyDungeonMapPanel>();
		Assert.Equal("Entries left: 0 (+0)", kMap.leftInfoLabel.text);
	}
}
