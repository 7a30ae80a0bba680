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
		Player.Prefabs.ReadResourceMap(File.ReadAllLines(World.RepoPath("001_LD/data/resource_map.txt")));
		while (kGameManager.UIManager.UISoundList.Count < UISound.MAX + 2)
			kGameManager.UIManager.UISoundList.Add(new AudioClip());
		// What the map can't say: the option tab's OptionSetting holds its groups.
		Transform kTab = ((GameObject)Resources.Load("UI/OptionPanel")).GetComponent<OptionPanel>().optionGroup.transform;
		OptionSetting kSetting = kTab.GetComponent<OptionSetting>();
		kSetting.GameOptionGroup = kSetting.GameOptionButton = kTab.Find("GameOptionGroup").gameObject;
		kSetting.GameInfoGroup = kSetting.GameInfoButton = kTab.Find("GameInfoGroup").gameObject;
		kSetting.languagePopupList = kTab.Find("LanguagePopupList").GetComponent<UIPopupList>();
		kSetting.WebCheckSprite = kTab.Find("WebCheckSprite").GetComponent<UISprite>();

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
		// As the start holds them: the UI root kept with the GameManager, the scenes the logout passes through.
		GameObject.Find("UIRoot").transform.parent = kGameManager.transform;
		Engine.RegisterScene("ReStart", () => new GameObject("APP_STATE_RESTART").AddComponent<APP_STATE_RESTART>());
		Engine.RegisterScene("GameLoading", () => new GameObject("APP_STATE_GAMELOADING").AddComponent<APP_STATE_GAMELOADING>());
		Engine.RegisterScene("Login", () => new GameObject("APP_STATE_LOGIN").AddComponent<APP_STATE_LOGIN>());
		NetDataManager kLoggedIn = kGameManager.NetdataManager;
		ShowOptionTab().LogoutButtonClick();
		PopupPanel2 kQuestion = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.True(UICamera.Click(kQuestion.ButtonList[0]));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LOGO_PANEL) != null);
		Assert.NotSame(kLoggedIn, kGameManager.NetdataManager);
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LOGIN_PANEL) != null);
	}
}
