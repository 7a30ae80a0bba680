using System;
using System.IO;
using UnityEngine;
using Xunit;

// The launch on the WELMEZA platform, the exit popup and the account's level-up through the game's own code against the
// game server stand-in (issue 28).
public class LaunchJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-launch-" + Guid.NewGuid().ToString("N"));
	readonly GameManager kGameManager;

	public LaunchJobsTests()
	{
		kGameManager = World.Start();
		kServer = World.Serve(strCdnDir);
		Assert.True((kGameManager.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
	}

	public void Dispose()
	{
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.PRIVITIA;
		DradevoUser.Instance.LocalUser = null;
		kGameManager.UIManager.HideAllPanel(true);
		kGameManager.AppStateManager.SetCurrentState(AppStateManager.APP_STATE.APP_STATE_NONE, null);
		Time.timeScale = 1f;
		PlayerPrefs.DeleteAll();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		kGameManager.LDRepository.kRepository = new RowDataContainer.Repository();
	}

	[Fact]
	public void WelmezaLaunchAsksThisMachineForItsZoneAndSignsInAsALocalGuestBeforeLoading()
	{
		// As the start's settings give them.
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.WELMEZA;
		kGameManager.bPassGoogleLogo = kGameManager.bPassUrgentNotice = true;
		Welmeza.DradevoManager.BranchServer = "127.0.0.1:" + kServer.Port;
		new GameObject("APP_STATE_START").AddComponent<APP_STATE_START>();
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

	// A won stage pays the account its StageItem Exp (the seed account is 40 short of level 6, the second stage pays 40);
	// back in the lobby the level check finds level 6's row reached and the level-up popup shows it with its reward.
	[Fact]
	public void WonStageRaisesTheAccountLevelAndTheLobbyShowsTheLevelUp()
	{
		World.EnterLobby();
		RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(100102);
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kStage.DungeonID));
		kGameManager.GamedataManager.SetSelectStageData(kStage);
		kGameManager.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kStage).GetComponent<StageMapEnterPanel>().SelectEnter();
		kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().SelectEnter();
		NormalGame kGame = null;
		World.Pump(() => (kGame = UnityEngine.Object.FindObjectOfType<NormalGame>()) != null && kGame.teamController.PlayerList.Count > 0);
		// The battle won, the game sends its end with the team alive.
		kGameManager.NetworkManager.GameEndReq(1);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Equal(5, kGameManager.NetdataManager.GetAccLevel());
		kGameManager.UIManager.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>().ExitButtonClick(null);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL) != null);
		AccountLevelUpPanel kLevelUp = kGameManager.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL).GetComponent<AccountLevelUpPanel>();
		Assert.Equal("Lv.6", kLevelUp.levelLabel.text);
		Assert.Equal(6, kGameManager.NetdataManager.GetAccLevel());
		Assert.True(UICamera.Click(kLevelUp.okButton));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL));
	}

	// A new account's prologue (issue 34), started as the login starts it (StartIntro): its heroes fight its links'
	// monsters down (none held at a health), the last link cleared plays the closing movie and opens the end panel.
	[Fact]
	public void NewAccountsPrologueIsFoughtToItsEndPanel()
	{
		World.LogIn();
		UIManager kUI = kGameManager.UIManager;
		Application.LoadLevel("Login");
		World.Pump(() => kUI.GetPanel(UI_PANEL.LOGIN_PANEL) != null);
		typeof(LoginPanel).GetMethod("StartIntro", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(kUI.GetPanel(UI_PANEL.LOGIN_PANEL).GetComponent<LoginPanel>(), null);
		// The first link opens with its dialogue: a tap ends the line's typing, the next closes it and the fight goes on.
		World.Pump(() => kUI.GetPanel(UI_PANEL.DIALOGUE_PANEL) != null);
		GameObject kNext = kUI.GetPanel(UI_PANEL.DIALOGUE_PANEL).transform.Find("Background").gameObject;
		Assert.True(UICamera.Click(kNext) && UICamera.Click(kNext));
		for (int iFrame = 0; iFrame < 6000 && kUI.GetPanel(UI_PANEL.INTRO_END_PANEL) == null; ++iFrame)
			Engine.RunFrame(1.0f / 60.0f);
		Assert.NotNull(kUI.GetPanel(UI_PANEL.INTRO_END_PANEL));
	}
}
