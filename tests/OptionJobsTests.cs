using System;
using System.IO;
using UnityEngine;
using Xunit;

// The option screen, opened from the top bar, against the game server stand-in: the logout back to the start, the
// sound and push toggles kept, the withdrawal, the language change.
public class OptionJobsTests : JobTests
{
	// The option tab opened from the top bar's setting button.
	OptionSetting ShowOptionTab()
	{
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
	public void LogoutRestartsTheGameBackToTheLogin()
	{
		NetDataManager kLoggedIn = kGameManager.NetdataManager;
		ShowOptionTab().LogoutButtonClick();
		PopupPanel2 kQuestion = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.True(UICamera.Click(kQuestion.ButtonList[0]));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LOGO_PANEL) != null);
		Assert.NotSame(kLoggedIn, kGameManager.NetdataManager);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LOGIN_PANEL) != null);
	}

	// The language list (open in a global build) asks before the change, then the game restarts in the chosen language;
	// the restart's state is the one the remade state manager holds while the old panels close.
	[Fact]
	public void LanguageChangeAsksAndRestartsInTheChosenLanguage()
	{
		kGameManager.bGlobalLanguage = true;
		OptionSetting kSetting = ShowOptionTab();
		Assert.True(UICamera.Type(kSetting.languagePopupList.gameObject, Util.GetLanguageUIString(LANGUAGE_TYPE.JPN)));
		PopupPanel2 kAsk = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal(TableManager.GetMessageByCode("Warning_Change_Language").Message, kAsk.messageLabel.text);
		Assert.True(UICamera.Click(kAsk.ButtonList[0]));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LOGO_PANEL) != null);
		Assert.Equal(AppStateManager.APP_STATE.APP_STATE_RESTART, kGameManager.AppStateManager.GetAppState());
		Assert.Equal(LANGUAGE_TYPE.JPN, kGameManager.CurLanguageType);
	}

	// A new ID's account starts at level 1 with none of the exp its next level needs (Account_Level's level 1
	// starts at AccEXP 0, as the server makes it).
	[Fact]
	public void NewAccountsTabShowsItsExpFromZero()
	{
		World.LogIn("options-newcomer");
		AssetPanel kBar = kGameManager.UIManager.ShowPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>();
		Assert.True(UICamera.Click(kBar.transform.Find("Anchor_TopRight/SettingButton").gameObject));
		AccountInfo kAccount = kGameManager.UIManager.GetPanel(UI_PANEL.OPTION_PANEL).GetComponent<OptionPanel>().accountGroup.GetComponent<AccountInfo>();
		World.Pump(() => kAccount.accountLevelLabel.text == "Lv.1");
		Assert.Equal("0/300", kAccount.accountExpLabel.text);
	}

	// The account tab shows the account (nickname, level, no guild) and its rename's price; the login tab lists
	// the server groups of the CDN's server list (as the server pick read it) and the server the account is on.
	[Fact]
	public void AccountAndLoginTabsShowTheAccountAndTheServers()
	{
		kGameManager.NetdataManager.SetServerGroup(NJson.Decode<LD.ServerGroup>(File.ReadAllText(Path.Combine(strCdnDir, "groups.1.json"))));
		AssetPanel kBar = kGameManager.UIManager.ShowPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>();
		Assert.True(UICamera.Click(kBar.transform.Find("Anchor_TopRight/SettingButton").gameObject));
		OptionPanel kPanel = kGameManager.UIManager.GetPanel(UI_PANEL.OPTION_PANEL).GetComponent<OptionPanel>();
		AccountInfo kAccount = kPanel.accountGroup.GetComponent<AccountInfo>();
		World.Pump(() => kAccount.nicknameLabel.text == kGameManager.NetdataManager.GetNickName());
		Assert.Equal("Lv.5", kAccount.accountLevelLabel.text);
		Assert.Equal("No guild", kAccount.guildNameLabel.text);
		Assert.Equal("100", kAccount.nickChangeCurrencyLabel.text);

		Assert.True(UICamera.Click(kPanel.loginInfoButton));
		LoginInfo kLogin = kPanel.loginInfoGroup.GetComponent<LoginInfo>();
		World.Pump(() => kLogin.serverItemPopupList.value == "Local");
		Assert.Equal(new[] { "1" }, kLogin.serverGroupPopupList.items.ToArray());
	}
}
