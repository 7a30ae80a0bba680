using System;
using UnityEngine;
using Xunit;

// The battle map's other modes against the game server stand-in, as their panels send them through the
// game's NetworkManager: the friend boss (its list, a fight's end paying relics, a relic opened only when held), PVP
// (a fight against another player moves the points and goes into the record), multi-PVP (three turns decide the
// match), the spirit sanctum (a fight spends its ticket, the skip its skip tickets), the heroes battle (the
// day's entries) and the immortal temple (its floors and ranking).
public class BattleModeJobsTests : JobTests
{
	// A request the server refuses: the game shows the refusal's message (the table's text for its code).
	string Refused(LD.ReqBase req)
	{
		req.SetLoading(INDICATOR_TYPE.NONE_INDICATOR);
		kGameManager.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		return kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text;
	}

	static LD.GameEnd.Req.Character Alive()
	{
		return new LD.GameEnd.Req.Character { charIdx = 10101, hp = 1 };
	}

	// The boss a friend found is listed; a fight's damage lowers its health and reaches the reward tier that pays two
	// relics; opening more relics than held is refused with the game's shortage message.
	[Fact]
	public void FriendBossFightPaysRelicsAndOpeningNeedsThem()
	{
		LD.EFFriendBossList.Boss kBoss = World.Send<LD.EFFriendBossList.Ack>(new LD.EFFriendBossList.Req()).iList[0];
		long lRelics = kAccount.assets["25"];
		World.Send<LD.EFFriendBossStart.Ack>(new LD.EFFriendBossStart.Req { uid = kBoss.owner.uid, stageIdx = kBoss.idx });
		LD.EFFriendBossEnd.Ack kEnd = World.Send<LD.EFFriendBossEnd.Ack>(new LD.EFFriendBossEnd.Req { damage = 1200 });
		Assert.Equal(kBoss.health - 1200, kEnd.boss.health);
		Assert.Equal(lRelics + 2, kEnd.rewards.assets[0].remain);

		Assert.Equal(TableManager.GetMessageByCode("Not_Enough_Capital").Message, Refused(new LD.EFRelicOpen.Req { currency = 25, count = (int)lRelics + 3 }));
	}

	// "Open all" in the depot with a blessed relic and normal ones held: one request opens them all, the
	// blessed one spent from its own currency (26) and the others from theirs (25), each paying the reward row's gold.
	[Fact]
	public void DepotOpensAllBlessedAndNormalRelicsEachFromItsOwnCurrency()
	{
		int iGold = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		int iRelics = (int)kAccount.assets["25"];
		FriendBossRuinsDepotPanel kDepot = kGameManager.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL).GetComponent<FriendBossRuinsDepotPanel>();
		World.Pump(() => kDepot.GetNormalStateItems().Length == iRelics);
		Assert.True(UICamera.Click(kDepot.GetNormalStateItems()[0].transform.Find("kBaseLayerGroup/BlessButton").gameObject));
		World.Pump(() => kDepot.GetBlessStateItems().Length == 1);
		Assert.True(UICamera.Click(kDepot.kBottomOpenAllButton.gameObject));
		World.Pump(() => kDepot.GetNotOpenStateItems().Length == 0);
		Assert.Equal(0, kGameManager.NetdataManager.GetCurrency(25));
		Assert.Equal(0, kGameManager.NetdataManager.GetCurrency(26));
		// Reward row 1 (FRIEND_DUNGEON_REWARD_DISPLAY): 100 gold a relic.
		Assert.Equal(iGold + iRelics * 100, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The fight (ruins, heroes battle) ended won (a new one loaded after kOld, its team in place): its result, once its buttons show.
	ResultPanel WonResult(NormalGame kOld, out NormalGame kGame)
	{
		NormalGame kLoaded = null;
		World.Pump(() => (kLoaded = UnityEngine.Object.FindObjectOfType<NormalGame>()) != null && kLoaded != kOld && kLoaded.teamController.PlayerList.Count > 0);
		kGame = kLoaded;
		kGameManager.NetworkManager.GameEndReq(1);
		World.Pump(() => kUI.GetPanel(UI_PANEL.RESULT_PANEL) != null && kUI.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>().ButtonGrid.gameObject.activeSelf);
		return kUI.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>();
	}

	// The result's Exit: the lobby opens on its main panel under the quest guide (closed, as EnterLobby closes it); then
	// the ruins, once their list is in.
	FriendBossMainPanel RuinsAfterExit(ResultPanel kResult)
	{
		Assert.True(UICamera.Click(kResult.ExitButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.QUEST_PANEL) != null);
		kUI.HidePanel(UI_PANEL.QUEST_PANEL);
		FriendBossMainPanel kMain = kUI.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL).GetComponent<FriendBossMainPanel>();
		World.WaitIdle();
		return kMain;
	}

	// The ruins' first fight from the lobby (its heroes make the team) ends; its result's Retry shows the
	// energy on its button and the FRIEND_BOSS_REJOIN goods' PVP coins in its question; confirmed, the fight starts again
	// for exactly those. Another friend's ruins picked in the list, its first fight's Retry, those PVP coins spent, shows
	// the game's shortage message at once (no start is sent). The result's Exit leads to the lobby, from it the ruins,
	// whose team panel's Retry shows the two FRIEND_BOSS_ENTER goods' prices on its two-currency enter;
	// confirmed, the fight starts for them. Retried until the energy is short, the start is refused with the game's
	// message and spends nothing.
	[Fact]
	public void RuinsRetryChargesItsGoodsAndIsRefusedWhenShort()
	{
		World.EnterLobby();
		LD.EFFriendBossList.Boss kBoss = World.Send<LD.EFFriendBossList.Ack>(new LD.EFFriendBossList.Req()).iList[0];
		kUI.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL);
		World.WaitIdle();
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL).GetComponent<FriendBossMainPanel>().kBottomReadyToStartButton.gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().enterButton));
		NormalGame kGame;
		ResultPanel kResult = WonResult(null, out kGame);
		int iCoins = kNetData.GetCurrency(CURRENCY_TYPE.PVP_COIN), iEnergy = kNetData.GetCurrency(CURRENCY_TYPE.ENERGY), iGems = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		Assert.True(UICamera.Click(kResult.RetryButton));
		PopupPanel2 kConfirm = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		int iShown = int.Parse(kConfirm.messageLabel.text.Substring(kConfirm.messageLabel.text.LastIndexOf(' ') + 1));
		Assert.True(UICamera.Click(kConfirm.buttonRoot.GetComponentInChildren<Common_LabelButton>().gameObject));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.PVP_COIN) != iCoins);
		Assert.Equal(iCoins - iShown, kNetData.GetCurrency(CURRENCY_TYPE.PVP_COIN));
		Assert.Equal(iEnergy - int.Parse(kResult.RetryCurrencyLabel.text), kNetData.GetCurrency(CURRENCY_TYPE.ENERGY));
		Assert.Equal(iGems, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		LD.EFFriendBossStart.Req kRetry = new LD.EFFriendBossStart.Req { uid = kBoss.owner.uid, stageIdx = kBoss.idx, retry = 1 };
		kResult = WonResult(kGame, out kGame);

		// The other friend's ruins: the first fight free, its rejoin short of the PVP coins spent above.
		FriendBossMainPanel kMain = RuinsAfterExit(kResult);
		Assert.True(UICamera.Click(Array.Find(kMain.GetDungeonListItemsToArray(), kItem => kItem.GetSectionData().owner.uid != kBoss.owner.uid).gameObject));
		Assert.True(UICamera.Click(kMain.kBottomReadyToStartButton.gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().enterButton));
		kResult = WonResult(kGame, out kGame);
		Assert.True(UICamera.Click(kResult.RetryButton));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().buttonRoot.GetComponentInChildren<Common_LabelButton>().gameObject));
		kConfirm = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal(TableManager.GetMessageByCode("Not_Enough_Capital").Message, kConfirm.messageLabel.text);
		Assert.True(UICamera.Click(kConfirm.buttonRoot.GetComponentInChildren<Common_LabelButton>().gameObject));

		kMain = RuinsAfterExit(kResult);
		RowDataContainer.Goods.DataSegment[] aPrice = TableManager.GetGoodsByCategory(GOODS_CATEGORY.FRIEND_BOSS_ENTER);
		iEnergy = kNetData.GetCurrency(aPrice[0].Currency);
		Assert.True(UICamera.Click(kMain.kBottomReadyToStartButton.gameObject));
		EnterTeamPanel kTeam = kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		Assert.Equal(aPrice[1].Price_Max.ToString(), kTeam.enterCurrencyTwo_CurrencyCountLabel_B.text);
		Assert.True(UICamera.Click(kTeam.enterButton_Currency_Two));
		kConfirm = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.True(UICamera.Click(kConfirm.buttonRoot.GetComponentInChildren<Common_LabelButton>().gameObject));
		World.Pump(() => kNetData.GetCurrency(aPrice[1].Currency) != iGems);
		Assert.Equal(iGems - aPrice[1].Price_Max, kNetData.GetCurrency(aPrice[1].Currency));
		Assert.Equal(iEnergy - aPrice[0].Price_Max, kNetData.GetCurrency(aPrice[0].Currency));

		for (int i = 1; i < iEnergy / aPrice[0].Price_Max; ++i)
			World.Send<LD.EFFriendBossStart.Ack>(kRetry);
		Assert.Equal(TableManager.GetMessageByCode("__energy_count").Message, Refused(kRetry));
		Assert.Equal((long)(iGems - iEnergy / aPrice[0].Price_Max * aPrice[1].Price_Max), World.Account().assets[aPrice[1].Currency.ToString()]);
	}

	// A won fight against a listed player spends a ticket, raises the points by the gain the list showed and is
	// listed in the record, whose row's statistics button opens the fight's statistics.
	[Fact]
	public void PvPFightMovesThePointsAndIsRecorded()
	{
		LD.EFPvPBattleList.Ack kList = World.Send<LD.EFPvPBattleList.Ack>(new LD.EFPvPBattleList.Req());
		LD.EFPvPBattleList.Member kOther = kList.members[1];
		LD.EFPvPGameStart.Ack kStart = World.Send<LD.EFPvPGameStart.Ack>(new LD.EFPvPGameStart.Req { stageIdx = 170101, opponent = kOther.uid, currency = CURRENCY_TYPE.PVP_TICKET });
		Assert.Equal(kAccount.pvp.ticket - 1, kStart.ticket);
		LD.EFPvPGameEnd.Req kEndReq = new LD.EFPvPGameEnd.Req();
		kEndReq.slots.Add(Alive());
		LD.EFPvPGameEnd.Ack kEnd = World.Send<LD.EFPvPGameEnd.Ack>(kEndReq);
		int iGain = Util.GetPVPRatingPoint(kList.points, kOther.points);
		Assert.Equal(kList.points + iGain, kEnd.points);
		LD.EFPvPHistory.Result kRecord = World.Send<LD.EFPvPHistory.Ack>(new LD.EFPvPHistory.Req()).atkHistory[0];
		Assert.Equal(kOther.uid, kRecord.opUid);
		Assert.Equal(iGain, kRecord.points);

		PVPRecordPanel kRecords = kUI.ShowPanel(UI_PANEL.PVP_RECORD_PANEL, LD.EFTopRankerList.RankType.ePVP_SINGLE_MODE).GetComponent<PVPRecordPanel>();
		World.Pump(() => kRecords.grid.GetComponentInChildren<PVPRecordListItem>() != null);
		Assert.True(UICamera.Click(kRecords.grid.GetComponentInChildren<PVPRecordListItem>().transform.Find("StatsButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.BATTLE_STATS_PANEL) != null);
	}

	// With the seed's season end years away, the PVP list and the multi-PVP screen count it down in days, hours and
	// minutes.
	[Fact]
	public void PvPScreensCountTheSeasonEndDownInDays()
	{
		World.EnterLobby();
		PVPBattleListPanel kList = kUI.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL).GetComponent<PVPBattleListPanel>();
		World.Pump(() => kList.timeLabel.text != string.Empty);
		Assert.Matches(@"^Season ends in \d+d \d+h \d+m$", kList.timeLabel.text);
		MultiPVPPanel kMulti = kUI.ShowPanel(UI_PANEL.MULTI_PVP_PANEL).GetComponent<MultiPVPPanel>();
		World.Pump(() => kMulti.DescLabel.text != string.Empty);
		Assert.Matches(@"^Season ends in \d+d \d+h \d+m$", kMulti.DescLabel.text);
	}

	// The PVP list shows the four players the server keeps, each once; its team button edits the defence team:
	// the knight taken out in the hero list, OK sends the team. A new login gives that team back: the list shows it.
	[Fact]
	public void PvPListShowsFourPlayersAndItsDefenceTeamOutlastsALogin()
	{
		World.EnterLobby();
		PVPBattleListPanel kList = kUI.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL).GetComponent<PVPBattleListPanel>();
		World.Pump(() => Array.TrueForAll(kList.otherTeam, k => k.gameObject.activeSelf));
		Assert.Equal(4, new System.Collections.Generic.HashSet<string>(Array.ConvertAll(kList.otherTeam, k => k.nameLabel.text)).Count);
		Assert.True(UICamera.Click(kList.transform.Find("TeamButton").gameObject));
		TeamJoined("101");
		kUI.HideAllPanel(true);

		World.LogIn();
		World.EnterLobby();
		kList = kUI.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL).GetComponent<PVPBattleListPanel>();
		World.Pump(() => kList.myTeam.grid.GetComponentsInChildren<Common_Character>().Length > 0);
		Assert.Equal(new[] { 102, 103 }, Array.ConvertAll(kList.myTeam.grid.GetComponentsInChildren<Common_Character>(), c => c.characterInfo.charGrp));
	}

	// Multi-PVP's rank-reward button opens the rank rewards over its screen; the weekly tab lists the
	// multi-PVP weekly reward tiers of the table (class 17), and the close button goes back to the screen.
	[Fact]
	public void RankRewardsOpenOverTheListSwitchTabsAndClose()
	{
		GameObject kMulti = kUI.ShowPanel(UI_PANEL.MULTI_PVP_PANEL);
		World.WaitIdle();
		Assert.True(UICamera.Click(kMulti.transform.Find("RankRewardButton").gameObject));
		PVPRankRewardPanel kRewards = kUI.GetPanel(UI_PANEL.PVP_RANK_REWARD_PANEL).GetComponent<PVPRankRewardPanel>();
		World.WaitIdle();
		Assert.True(UICamera.Click(kRewards.transform.Find("Tab/1").gameObject));
		World.Pump(() => kRewards.rewardGroup.activeSelf);
		Assert.Equal(TableManager.GetRankRewardByRewardClassNRankType(17, 1).Count, Array.FindAll(kRewards.rankRewardRoot.GetComponentsInChildren<PVPRewardListItem>(), kRow => kRow.gameObject.activeSelf).Length);
		Assert.True(UICamera.Click(kRewards.transform.Find("CloseButton").gameObject));
		Assert.Null(kUI.GetPanel(UI_PANEL.PVP_RANK_REWARD_PANEL));
		Assert.NotNull(kUI.GetPanel(UI_PANEL.MULTI_PVP_PANEL));
	}

	// Multi-PVP's fight button opens the opponents' list over the multi-PVP screen; closed (its back key), the list goes
	// back to that screen. Opened again, an opponent opens the ready screen, whose team arrows show the next of the
	// three teams and wrap round (before team 1, team 3); its ready opens the team panel on the team shown, whose arrow
	// shows the next team and the opponent's team of that turn (after team 3, team 1).
	[Fact]
	public void MultiPvPOpponentsListClosesBackAndItsReadyStepsThroughTheTeams()
	{
		GameObject kMulti = kUI.ShowPanel(UI_PANEL.MULTI_PVP_PANEL);
		World.WaitIdle();
		Assert.True(UICamera.Click(kMulti.transform.Find("FightButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL) != null);
		kUI.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL).GetComponent<BasePanel>().OnEscape();
		Assert.Null(kUI.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL));
		Assert.NotNull(kUI.GetPanel(UI_PANEL.MULTI_PVP_PANEL));

		Assert.True(UICamera.Click(kMulti.transform.Find("FightButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL) != null);
		World.WaitIdle();
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL).transform.Find("List/0").gameObject));
		MultiPVPReadyPanel kReady = kUI.GetPanel(UI_PANEL.MULTI_PVP_READY_PANEL).GetComponent<MultiPVPReadyPanel>();
		World.WaitIdle();
		Assert.True(UICamera.Click(kReady.transform.Find("TeamRightButton").gameObject));
		Assert.Equal(new[] { "Team 2", "Team 1", "Team 3" }, new[] { kReady.CurrentTeamTitleLabel.text, kReady.LeftTeamTitleLabel.text, kReady.RightTeamTitleLabel.text });
		Assert.True(UICamera.Click(kReady.transform.Find("TeamLeftButton").gameObject));
		Assert.True(UICamera.Click(kReady.transform.Find("TeamLeftButton").gameObject));
		Assert.Equal("Team 3", kReady.CurrentTeamTitleLabel.text);
		Assert.True(UICamera.Click(kReady.transform.Find("ReadyButton").gameObject));
		EnterTeamPanel kTeam = kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		UILabel kOpponent = kTeam.attributeGroup.GetComponent<TeamSet_AttributeGroup>().monsterButtonLabel;
		World.Pump(() => kOpponent.text == "3 Opponent");
		Assert.Equal("Team 3", kTeam.CurrentTitleLabel.text);
		Assert.True(UICamera.Click(kTeam.RightArrowGroup));
		Assert.Equal(new[] { "Team 1", "1 Opponent" }, new[] { kTeam.CurrentTitleLabel.text, kOpponent.text });
	}

	// Multi-PVP's defence team: team 1 set through its button, the hero list and OK is kept by the server with
	// its power as the game reckons it (the knight's level-5 stats and his skill over the battle-power reference). A
	// new login gives the three teams back with their power, so the screen sends none again (whose power came back 0).
	// The knight's skill is raised on his hero screen after the screen sent its default teams (553 each) and
	// before team 1's OK, so that team alone comes back higher (573).
	// The team panel's arrows show the next team (team 2, the archer) and the one before; the hero list's arrows
	// send the team shown and show the one before (team 3, the priest; its attribute group set for that team) and the
	// next, and refuse an empty team.
	[Fact]
	public void MultiPvPDefenceTeamsOutlastALoginWithTheirPower()
	{
		World.EnterLobby();
		GameObject kMulti = kUI.ShowPanel(UI_PANEL.MULTI_PVP_PANEL);
		World.WaitIdle();
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(101), CharacterDetailPanel.CharacterDetailPanelType.LevelInfo).GetComponent<CharacterDetailPanel>();
		Assert.True(UICamera.Click(kDetail.Basic.ChangeInfoButton));
		Assert.True(UICamera.Click(kDetail.SkillInfo.skillReforgeButton));
		World.Pump(() => kNetData.GetMyCharacterSkillLevel(101, 101002) == 2);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopLeft/BackButton").gameObject));
		kMulti = kUI.GetPanel(UI_PANEL.MULTI_PVP_PANEL);
		World.WaitIdle();
		Assert.True(UICamera.Click(kMulti.transform.Find("Team/0").gameObject));
		EnterTeamPanel kTeam = kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		Func<Component, int[]> Shown = kPanel => Array.ConvertAll(Array.FindAll(kPanel.GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data is LD.Character), c => ((LD.Character)c.GetComponent<ExtraObjectScript>().data).charGrp);
		Assert.True(UICamera.Click(kTeam.RightArrowGroup));
		Assert.Equal("Team 2", kTeam.CurrentTitleLabel.text);
		Assert.Equal(new[] { 102 }, Shown(kTeam));
		Assert.True(UICamera.Click(kTeam.LeftArrowGroup));
		Assert.Equal("Team 1", kTeam.CurrentTitleLabel.text);
		Assert.True(UICamera.Click(Array.Find(kTeam.GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data == null).gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL) != null);
		EnterTeamSelectPanel kSelect = kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>();
		Assert.True(UICamera.Click(kSelect.LeftArrowGroup));
		World.Pump(() => kSelect.CurrentTitleLabel.text == "Team 3");
		Assert.Equal(new[] { 103 }, Shown(kSelect.characterListRoot.transform));
		Assert.Equal("3 Opponent", kSelect.attributeGroup.GetComponent<TeamSet_AttributeGroup>().monsterButtonLabel.text);
		Assert.True(UICamera.Click(kSelect.RightArrowGroup));
		World.Pump(() => kSelect.CurrentTitleLabel.text == "Team 1");
		Transform kHeroes = kSelect.transform.Find("characterScrollView/List");
		Assert.True(UICamera.Click(kHeroes.Find("101").gameObject));
		Assert.True(UICamera.Click(kSelect.RightArrowGroup));
		Assert.Equal(TableManager.GetMessageByCode("Team_Not_Select").Message, kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		Assert.Equal("Team 1", kSelect.CurrentTitleLabel.text);
		kUI.HidePanel(UI_PANEL.POPUP_PANEL);
		Assert.True(UICamera.Click(kHeroes.Find("101").gameObject));
		Assert.True(UICamera.Click(kSelect.OkButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL) == null);
		kUI.HideAllPanel(true);

		World.LogIn();
		World.EnterLobby();
		Assert.Equal(new[] { 101 }, kNetData.GetMultiPVPTeamInfo()["1"].slots.ConvertAll(kSlot => kSlot.charGrp).ToArray());
		Assert.Equal(new long[] { 573, 553, 553 }, new System.Collections.Generic.List<LD.Account.Team>(kNetData.GetMultiPVPTeamInfo().Values).ConvertAll(kTeam => kTeam.teamBP).ToArray());
	}

	// The opponent's teams come one by one; two turns won of three win the match, one won loses it and leaves the points.
	// The record row's statistics button shows each turn's team stats as the turn's end sent them: the first
	// turn's hero with his damage bar, the second turn (the arrow) none.
	[Fact]
	public void MultiPvPMatchIsDecidedByTheTurnsWon()
	{
		LD.EFMultiPvPBattleList.Ack kList = World.Send<LD.EFMultiPvPBattleList.Ack>(new LD.EFMultiPvPBattleList.Req());
		World.Send<LD.EFMultiPvPGameStart.Ack>(new LD.EFMultiPvPGameStart.Req { stageIdx = 190101, opponent = kList.members[0].uid, currency = CURRENCY_TYPE.MULTI_PVP_TICKET });
		LD.EFMultiPvPGameLinkEnd.Req kWon = new LD.EFMultiPvPGameLinkEnd.Req();
		kWon.slots.Add(Alive());
		kWon.teamStats["10101"] = new LD.CharacterStats { charIdx = 10101, hp = 1, damage = 700 };
		Assert.NotNull(World.Send<LD.EFMultiPvPGameLinkEnd.Ack>(kWon).opponent);
		World.Send<LD.EFMultiPvPGameLinkEnd.Ack>(new LD.EFMultiPvPGameLinkEnd.Req());
		LD.EFMultiPvPGameLinkEnd.Ack kEnd = World.Send<LD.EFMultiPvPGameLinkEnd.Ack>(new LD.EFMultiPvPGameLinkEnd.Req());
		Assert.Equal(1, kEnd.gameover);
		Assert.Equal(new[] { 1, 0, 0 }, kEnd.retList.ToArray());
		Assert.Equal(kList.points, kEnd.points);

		PVPRecordPanel kRecords = kUI.ShowPanel(UI_PANEL.PVP_RECORD_PANEL, LD.EFTopRankerList.RankType.ePVP_MULTI_MODE).GetComponent<PVPRecordPanel>();
		World.Pump(() => kRecords.grid.GetComponentInChildren<PVPRecordListItem>() != null);
		Assert.True(UICamera.Click(kRecords.grid.GetComponentInChildren<PVPRecordListItem>().transform.Find("StatsButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.BATTLE_STATS_PANEL) != null);
		BattleStatsPanel kStats = kUI.GetPanel(UI_PANEL.BATTLE_STATS_PANEL).GetComponent<BattleStatsPanel>();
		UISlider kDamage = kStats.statsGroup[0].transform.Find("DamageSlider").GetComponent<UISlider>();
		// 700 damage on the axis of 1,000 (the next 500 above it).
		World.Pump(() => kDamage.value == 0.7f);
		Assert.Equal(1, kStats.characterGrid.transform.childCount);
		Assert.True(UICamera.Click(kStats.RightArrowGroup));
		Assert.Equal(0, kStats.characterGrid.transform.childCount);
	}

	// The sanctum lists its stages; a fight spends the one ticket, the next is refused; the skip spends the stage's
	// skip tickets and wins the stage.
	[Fact]
	public void SanctumFightSpendsItsTicketAndSkipItsSkipTickets()
	{
		LD.EFSanctumList.Ack kList = World.Send<LD.EFSanctumList.Ack>(new LD.EFSanctumList.Req());
		Assert.Equal(3, kList.listInfo.Count);
		LD.EFSanctumStart.Req kStart = new LD.EFSanctumStart.Req { stageIdx = 400101, opUid = kList.opponent.uid };
		World.Send<LD.EFSanctumStart.Ack>(kStart);
		Assert.Equal(TableManager.GetMessageByCode("Not_Enough_Capital").Message, Refused(kStart));
		kGameManager.UIManager.HideAllPanel(true);

		long lSkipTickets = kAccount.assets[CURRENCY_TYPE.SKIP_TICKET.ToString()];
		LD.EFSanctumSkip.Ack kSkip = World.Send<LD.EFSanctumSkip.Ack>(new LD.EFSanctumSkip.Req { stageIdx = 400101, opUid = kList.opponent.uid });
		Assert.Equal(CURRENCY_TYPE.SKIP_TICKET, kSkip.asset.currency);
		Assert.Equal(lSkipTickets - (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_1").Value, kSkip.asset.remain);
		Assert.Equal(1, kSkip.info.bWin);
	}

	// The heroes battle's screen (the battle map's button opens it) counting the entries left and down to the day's
	// reset; its first stage's team panel, which counts the same entries.
	EnterTeamPanel HeroesBattleTeam(int iEntries)
	{
		HeroesBattleMainPanel kMap = kUI.ShowPanel(UI_PANEL.HEROES_BATTLE_MAIN_PANEL).GetComponent<HeroesBattleMainPanel>();
		Assert.Equal("Entries left: " + iEntries, kMap.countLabel.text);
		Assert.Matches(@"^Resets in \d+:\d+:\d+$", kMap.resetTimeLabel.text);
		Assert.True(UICamera.Click(kMap.heroesBattleList[0].gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL).GetComponent<StageMapEnterPanel>().enterButton));
		EnterTeamPanel kTeam = kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		Assert.Equal("Entries left: " + iEntries + " (+0)", kTeam.towerEnterCountLabel.text);
		return kTeam;
	}

	// The heroes battle gives the day's entries (its stages' Allcount) with the account at login. Entered from
	// its screen and team panel, a won fight pays the stage's gold (and its first clear's reward row 1: 100 gold) and
	// keeps the stars, and both count the entry; each retry counts one more, and past the entries the retry is refused
	// with the game's message.
	[Fact]
	public void HeroesBattleCountsTheDaysEntriesAndRefusesPastThem()
	{
		World.EnterLobby();
		RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(311101);
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		Assert.True(UICamera.Click(HeroesBattleTeam(kStage.Allcount).enterButton));
		NormalGame kGame;
		Assert.True(UICamera.Click(WonResult(null, out kGame).ExitButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		Assert.Equal(iGold + TableManager.GetStageItemByStageID(kStage.StageID).Gold + 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal(3, kNetData.GetAccount().stDungeons.stages[kStage.StageID.ToString()].stars);
		Assert.True(UICamera.Click(HeroesBattleTeam(kStage.Allcount - 1).enterButton));
		for (int i = 1; i < kStage.Allcount; ++i)
			Assert.True(UICamera.Click(WonResult(kGame, out kGame).RetryButton));
		Assert.Equal(TableManager.GetMessageByCode("Hero_Sparring_Dungeon_Retry").Message, kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
	}

	// A temple run hands out its floors (the attribute's ImmotalTempleMob rows by grade) until the last; its end pays
	// the stage, keeps the floors reached and ranks the account (also for the rank rewards); the same temple again that
	// day is refused.
	[Fact]
	public void ImmortalTempleRunClimbsItsFloorsAndIsRanked()
	{
		LD.EFImmortalGameStart.Req kStart = new LD.EFImmortalGameStart.Req { stageIdx = 110101 };
		kStart.team.slots.Add(new LD.GameStart.Req.Team.Character { charIdx = 10101 });
		LD.EFImmortalGameStart.Ack kStarted = World.Send<LD.EFImmortalGameStart.Ack>(kStart);
		Assert.Equal(101, kStarted.slots[0].charGrp);
		LD.EFImmortalLinkStart.Req kLink = new LD.EFImmortalLinkStart.Req { attribute = kStarted.attribute };
		Assert.Equal(1, World.Send<LD.EFImmortalLinkStart.Ack>(kLink).link.mons.Count);
		Assert.Equal(1, World.Send<LD.EFImmortalLinkStart.Ack>(kLink).link.mons.Count);
		Assert.Equal(1, World.Send<LD.EFImmortalLinkStart.Ack>(kLink).bEndLink);
		LD.EFImmortalGameEnd.Req kEndReq = new LD.EFImmortalGameEnd.Req { attribute = kStarted.attribute };
		kEndReq.slots.Add(new LD.EFImmortalLinkStart.Req.Character { charGrp = 101, health = 50 });
		LD.EFImmortalGameEnd.Ack kEnd = World.Send<LD.EFImmortalGameEnd.Ack>(kEndReq);
		Assert.Equal(2, kEnd.maxLink);
		Assert.Equal(1, kEnd.ranking);
		Assert.Equal(TableManager.GetStageItemByStageID(110101).Gold, kEnd.rewards.assets[0].count);
		LD.EFTopRankerList.Ack kRanking = World.Send<LD.EFTopRankerList.Ack>(new LD.EFTopRankerList.Req { rankType = 1, subKey = kStarted.attribute });
		Assert.Equal(2, ((LD.EFTopRankerList.ImmortalRank)kRanking.list[0]).maxLvl);
		Assert.Equal(TableManager.GetMessageByCode("Not_Available_Anymore").Message, Refused(kStart));
		// The temple map's reward button shows the account's best place: first, in all temples.
		Assert.True(UICamera.Click(kUI.ShowPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL).transform.Find("RewardButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.IMMORTAL_REWARD_PANEL) != null && kUI.GetPanel(UI_PANEL.IMMORTAL_REWARD_PANEL).GetComponentInChildren<Common_RankDescTooltip>() != null);
		Assert.Equal("1place\nAll", kUI.GetPanel(UI_PANEL.IMMORTAL_REWARD_PANEL).GetComponentInChildren<Common_RankDescTooltip>().descLabel.text);
	}

	// From the temple map as its fights leave the runs (the Aqua temple's won to its end, the Earth temple's
	// left on its second floor): the Aqua tab's retry bought opens the team panel, whose straight button spends the
	// stage's energy and pays the stage as a won run; the Earth tab asks to resume on the floor left, and the resumed
	// start spends nothing and brings the hero back at the health that floor found.
	[Fact]
	public void ImmortalTempleRunLeftIsResumedAndARetryTakenStraight()
	{
		LD.EFImmortalLinkStart.Req kAqua = TempleRunStarted(110102);
		for (int i = 0; i < 3; ++i)
			World.Send<LD.EFImmortalLinkStart.Ack>(kAqua);
		LD.EFImmortalGameEnd.Req kEndReq = new LD.EFImmortalGameEnd.Req { attribute = kAqua.attribute };
		kEndReq.slots.Add(new LD.EFImmortalLinkStart.Req.Character { charGrp = 101, health = 50 });
		World.Send<LD.EFImmortalGameEnd.Ack>(kEndReq);
		LD.EFImmortalLinkStart.Req kEarth = TempleRunStarted(110101);
		World.Send<LD.EFImmortalLinkStart.Ack>(kEarth);
		kEarth.slots.Add(new LD.EFImmortalLinkStart.Req.Character { charGrp = 101, health = 40, mana = 20 });
		World.Send<LD.EFImmortalLinkStart.Ack>(kEarth);
		World.EnterLobby();
		int iEnergy = kNetData.GetEnergyCount(), iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);

		ImmortalTempleMapPanel kMap = kUI.ShowPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL).GetComponent<ImmortalTempleMapPanel>();
		Assert.True(UICamera.Click(kMap.tapGroupList[1].gameObject));
		Assert.True(UICamera.Click(kMap.enterButton));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().ButtonList[0]));
		World.Pump(() => kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL) != null);
		EnterTeamPanel kTeam = kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		World.Pump(() => kTeam.straightButton.activeInHierarchy);
		Assert.True(UICamera.Click(kTeam.straightButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL) != null);
		Assert.Equal(iEnergy - 5, kNetData.GetEnergyCount());
		Assert.Equal(iGold + TableManager.GetStageItemByStageID(110102).Gold, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		kUI.HidePanel(UI_PANEL.SKIP_RESULT_ONE_PANEL);
		kUI.HidePanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL);

		kMap = kUI.ShowPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL).GetComponent<ImmortalTempleMapPanel>();
		Assert.True(UICamera.Click(kMap.tapGroupList[0].gameObject));
		Assert.True(UICamera.Click(kMap.enterButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		PopupPanel2 kResume = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal("Continue the run in Earth Temple from floor 2?", kResume.messageLabel.text);
		Assert.True(UICamera.Click(kResume.ButtonList[0]));
		World.Pump(() => kGameManager.GamedataManager.GetImmortalCharInfos().Length == 1);
		Assert.Equal(40, kGameManager.GamedataManager.GetImmortalCharInfos()[0].health);
		Assert.Equal(iEnergy - 5, kNetData.GetEnergyCount());
	}
}
