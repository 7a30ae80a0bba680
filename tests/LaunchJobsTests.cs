using System;
using System.IO;
using UnityEngine;
using Xunit;

// The launch on the WELMEZA platform, the options from the top bar, the withdrawal and the exit popup through the
// game's own code against the game server stand-in (issue 28).
public class LaunchJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-launch-" + Guid.NewGuid().ToString("N"));
	readonly GameManager kGameManager;

	public LaunchJobsTests()
	{
		Engine.SetDataPath(strCdnDir + "-data");
		kGameManager = World.Start();
		kServer = World.Serve(strCdnDir);
		Assert.True((kGameManager.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
	}

	public void Dispose()
	{
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.PRIVITIA;
		DradevoUser.Instance.LocalUser = null;
		kGameManager.UIManager.HideAllPanel(true);
		PlayerPrefs.DeleteAll();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Directory.Delete(strCdnDir + "-data", true);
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

	// The option tab opened from the top bar's setting button.
	OptionSetting ShowOptionTab()
	{
		World.LogIn();
		AssetPanel kBar = kGameManager.UIManager.ShowPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>();
		Assert.True(UICamera.Click(kBar.transform.Find("Anchor_TopRight/SettingButton").gameObject));
		OptionPanel kPanel = kGameManager.UIManager.GetPanel(UI_PANEL.OPTION_PANEL).GetComponent<OptionPanel>();
		Assert.True(UICamera.Click(kPanel.optionButton));
		Engine.RunFrame(0.02f);
		return kPanel.optionGroup.GetComponent<OptionSetting>();
	}

	[Fact]
	public void SoundAndPushTogglesAreKeptWhenEntered()
	{
		OptionSetting kSetting = ShowOptionTab();
		Transform kGroup = kSetting.GameOptionGroup.transform.Find("GameOptionGroup");
		Assert.True(UICamera.Click(kGroup.Find("BGMGroup/0").gameObject));
		Assert.True(UICamera.Click(kGroup.Find("PushGroup/0").gameObject));
		Assert.False(kGroup.Find("BGMGroup/1").GetComponent<UIToggle>().value);
		Assert.True(UICamera.Click(kSetting.transform.Find("EnterButton").gameObject));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.OPTION_PANEL));
		// Kept where the next start reads them.
		Assert.False(kGameManager.OptionManager.bBGMStatus);
		Assert.Equal(0, PlayerPrefs.GetInt(kGameManager.OptionManager.strPrefsPrefix + "bPushStatus", 1));
	}

	[Fact]
	public void WithdrawAsksAndTheAccountIsWithdrawnUntilCancelled()
	{
		OptionSetting kSetting = ShowOptionTab();
		kSetting.WithDrawButtonClick();
		PopupPanel2 kAsk = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal(TableManager.GetMessageByCode("Game_Drop_Out").Message, kAsk.messageLabel.text);
		Assert.True(UICamera.Click(kAsk.ButtonList[0]));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null && kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text == TableManager.GetMessageByCode("Game_Drop_Out_Ok").Message);
		// What the next login reads to offer the cancel.
		Assert.Equal((int)LD.UserWithdrawStatus.WITHDRAW, World.Send<LD.EFUserWithdrawStatus.Ack>(new LD.EFUserWithdrawStatus.Req()).status);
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
}
