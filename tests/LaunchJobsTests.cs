using System;
using UnityEngine;
using Xunit;

// The launch on the WELMEZA platform and the exit popup through the game's own code against the game server stand-in
// (the account's level-up: StageJobsTests' won battle).
public class LaunchJobsTests : JobTests
{
	public LaunchJobsTests() : base(false)
	{
	}

	[Fact]
	public void WelmezaLaunchAsksThisMachineForItsZoneAndSignsInAsALocalGuestBeforeLoading()
	{
		World.Launch("CurPlatformType=WELMEZA");
		// The logo goes on to the table download and the login only once the platform part is through.
		World.Pump(() => Application.loadedLevelName == "GameLoading");
		// The platform addresses are this server's; the session is the local guest's, billing set up.
		Assert.Equal("http://127.0.0.1:" + kServer.Port, NetworkMessenger.WelmezaSys);
		Assert.NotNull(DradevoUser.Instance.LocalUser);
		Assert.True(kGameManager.IsInAppInitSucceed);
	}

	[Fact]
	public void BackKeyExitPopupShowsItsTextAndCloses()
	{
		// Its texts are table codes, read once the tables are loaded.
		kGameManager.LDRepository.isLoadDone = true;
		EndingPopupPanel kExit = kGameManager.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL).GetComponent<EndingPopupPanel>();
		Assert.Contains(kExit.GetComponentsInChildren<UILabel>(), l => l.text == "Quit the game?");
		Assert.True(UICamera.Click(kExit.transform.Find("CloseButton").gameObject));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.ENDING_POPUP_PANEL));
	}

	// A new account's prologue, started as the login starts it: a new ID typed into the login panel, the
	// server picked, its nickname checked and taken; its heroes fight its links' monsters down (none held at a health),
	// the last link cleared plays the closing movie and opens the end panel, which shows its centre text.
	// Its logout button stops the fight to ask; the question's cancel closes it and the fight goes on.
	[Fact]
	public void NewAccountsPrologueIsFoughtToItsEndPanelAndItsTeamWinsTheFirstStage()
	{
		UIManager kUI = World.Launch().UIManager;
		World.Pump(() => kUI.GetPanel(UI_PANEL.LOGIN_PANEL) != null);
		Assert.True(UICamera.Type(Player.Display.Find("idInput"), "prologue-newcomer"));
		Assert.True(UICamera.Submit(Player.Display.Find("idInput")));
		World.Pump(() => Player.Display.Find("ServerSelectServerListItem") != null);
		Assert.True(UICamera.Click(Player.Display.Find("EnterButton")));
		World.Pump(() => kUI.GetPanel(UI_PANEL.NICKNAME_CHANGE_PANEL) != null);
		NicknameChangePanel kNick = kUI.GetPanel(UI_PANEL.NICKNAME_CHANGE_PANEL).GetComponent<NicknameChangePanel>();
		Assert.True(UICamera.Type(kNick.nickInput.gameObject, "Newcomer"));
		Assert.True(UICamera.Click(kNick.checkButton));
		World.Pump(() => kNick.nickDescriptionLabel.text == TableManager.ParseUICode("AO_UI_47", true));
		Assert.True(UICamera.Click(kNick.okButton));
		// The first link opens with its dialogue: a tap ends the line's typing, the next closes it and the fight goes on.
		World.Pump(() => kUI.GetPanel(UI_PANEL.DIALOGUE_PANEL) != null);
		GameObject kNext = kUI.GetPanel(UI_PANEL.DIALOGUE_PANEL).transform.Find("Background").gameObject;
		Assert.True(UICamera.Click(kNext) && UICamera.Click(kNext));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.BASE_GAME_PANEL).GetComponent<BaseGamePanel>().logOutButton));
		Assert.Equal(0f, Time.timeScale);
		PopupPanel2 kQuestion = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal(TableManager.GetMessageByCode("Login_Another").Message, kQuestion.messageLabel.text);
		Assert.True(UICamera.Click(kQuestion.ButtonList[1]));
		Assert.Null(kUI.GetPanel(UI_PANEL.POPUP_PANEL));
		Assert.Equal(1f, Time.timeScale);
		for (int iFrame = 0; iFrame < 6000 && kUI.GetPanel(UI_PANEL.INTRO_END_PANEL) == null; ++iFrame)
			Engine.RunFrame(1.0f / 60.0f);
		Assert.NotNull(kUI.GetPanel(UI_PANEL.INTRO_END_PANEL));
		// Its centre text is the prologue's first row, line by line.
		IntroEndPanel kEnd = kUI.GetPanel(UI_PANEL.INTRO_END_PANEL).GetComponent<IntroEndPanel>();
		World.Pump(() => kEnd.CenterTextGrid.transform.childCount > 0);
		Assert.Equal(TableManager.GetIntroByIndex(1).Story, kEnd.CenterTextGrid.transform.GetChild(0).GetComponent<UILabel>().text);
		// Its skip goes on to the lobby. The prologue's heroes are the account's: the map's first stage opens its entry,
		// "Chapter 1" "-1", whose team panel's empty card lists them to join the team; its enter spends the stage's energy
		// of the full bar, and the won game's end shows the result.
		Assert.True(UICamera.Click(kEnd.SkipButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		World.WaitIdle();
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().BtnArr[MainPanel.BTN_TYPE.BATTLE]));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.BATTLE_MAP_PANEL).GetComponent<BattleMapPanel>().ArrButton[0]));
		Transform[] arrMap = kUI.GetPanel(UI_PANEL.STAGE_MAP_PANEL).GetComponentsInChildren<Transform>();
		Assert.True(UICamera.Click(Array.Find(arrMap, t => t.name == "1" && t.parent.name == "stageButtonRoot" && t.gameObject.activeInHierarchy).gameObject));
		StageMapEnterPanel kEntry = kUI.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL).GetComponent<StageMapEnterPanel>();
		Assert.Equal("Chapter 1 -1", kEntry.chapterLabel.text + " " + kEntry.chapterBackLabel.text);
		Assert.True(UICamera.Click(kEntry.enterButton));
		TeamJoined("101", "102");
		EnterTeamPanel kTeam = kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		Assert.Equal(new[] { 101, 102 }, Array.ConvertAll(Array.FindAll(kTeam.GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data is LD.Character), c => ((LD.Character)c.GetComponent<ExtraObjectScript>().data).charGrp));
		Assert.True(UICamera.Click(kTeam.enterButton));
		NormalGame kGame = null;
		World.Pump(() => (kGame = UnityEngine.Object.FindObjectOfType<NormalGame>()) != null && kGame.teamController.PlayerList.Count > 0);
		RowDataContainer.StageInfo.DataSegment kStage = kGameManager.GamedataManager.GetSelectStage(GAME_MODE.NORMAL);
		Assert.Equal((int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT").Value - kStage.EnergySpend, kNetData.GetEnergyCount());
		kGameManager.NetworkManager.GameEndReq(1);
		World.Pump(() => kUI.GetPanel(UI_PANEL.RESULT_PANEL) != null);
	}
}
