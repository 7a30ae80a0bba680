using System;
using System.IO;
using UnityEngine;
using Xunit;

// The option screen against the game server stand-in: the logout back to the start.
public class OptionJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-option-" + Guid.NewGuid().ToString("N"));
	readonly GameManager kGameManager;

	public OptionJobsTests()
	{
		Engine.SetDataPath(strCdnDir + "-data");
		kGameManager = World.Start();

		kServer = World.Serve(strCdnDir);
		Assert.True((kGameManager.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		World.LogIn();
	}

	public void Dispose()
	{
		kGameManager.UIManager.HideAllPanel(true);
		PlayerPrefs.DeleteAll();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Directory.Delete(strCdnDir + "-data", true);
		kGameManager.LDRepository.kRepository = new RowDataContainer.Repository();
	}

	OptionSetting ShowOptionTab()
	{
		OptionPanel kPanel = kGameManager.UIManager.ShowPanel(UI_PANEL.OPTION_PANEL).GetComponent<OptionPanel>();
		kPanel.SetOption();
		Engine.RunFrame(0.02f);
		return kPanel.optionGroup.GetComponent<OptionSetting>();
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
}
