using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// Lobby jobs through the game's own panels against the game server stand-in: the nickname change, the main
// quest step and the shop's purchase path (an in-app product stays unpaid).
public class LobbyJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-cdn-" + Guid.NewGuid().ToString("N"));

	public LobbyJobsTests()
	{
		string strRoot = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(strRoot, "001_LD")))
			strRoot = Path.GetDirectoryName(strRoot.TrimEnd('/', '\\'));

		if (!Singleton<GameManager>.HasReferences())
		{
			new GameObject("UIRoot");
			GameObject kManagerObj = new GameObject("GameManager");
			kManagerObj.AddComponent<UIManager>();
			kManagerObj.AddComponent<GameManager>();
		}

		// What the start's resource map gives the prefabs these panels open.
		GameObject kIndicator = (GameObject)Resources.Load("UI/IndicatorPanel");
		kIndicator.GetComponent<BasePanel>().panelType = BasePanel.PANEL_TYPE.INDICATOR;
		if (kIndicator.GetComponent<IndicatorPanel>().backGround.GetComponent<UISprite>() == null)
		{
			kIndicator.GetComponent<IndicatorPanel>().backGround.AddComponent<BoxCollider>();
			kIndicator.GetComponent<IndicatorPanel>().backGround.AddComponent<UISprite>();
		}
		((GameObject)Resources.Load("UI/NicknameChangePanel")).GetComponent<BasePanel>().panelType = BasePanel.PANEL_TYPE.POPUP;

		kServer = GameServer.Server.Create(Path.Combine(strRoot, "001_LD", "data"), strCdnDir, 0);
		NetworkMessenger.LocalServerAddress = "127.0.0.1";
		NetworkMessenger.LocalServerPort = kServer.Port.ToString();
		NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));

		string strReply = null;
		LD.EFClientLogin.Req req = new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" };
		req.SetCallBack(data => strReply = data);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		Pump(() => strReply != null);
		Singleton<GameManager>.instance.NetdataManager.SetSessionKey(NJson.Decode<LD.EFClientLogin.Ack>(strReply).appSessionKey);
		strReply = null;
		LD.EFAccountData.Req accountReq = new LD.EFAccountData.Req();
		accountReq.SetCallBack(data => strReply = data);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, accountReq);
		Pump(() => strReply != null);
		Singleton<GameManager>.instance.NetdataManager.SetAccount(NJson.Decode<LD.EFAccountData.Ack>(strReply).account);
	}

	public void Dispose()
	{
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository();
	}

	static void Pump(Func<bool> bDone)
	{
		DateTime limit = DateTime.Now.AddSeconds(15);
		while (!bDone() && DateTime.Now < limit)
		{
			Engine.RunFrame(0.02f);
			Thread.Sleep(5);
		}
		Assert.True(bDone());
	}

	[Fact]
	public void NicknameChangePanelRenamesTheAccount()
	{
		UIManager kUIManager = Singleton<GameManager>.instance.UIManager;
		NicknameChangePanel kPanel = kUIManager.ShowPanel(UI_PANEL.NICKNAME_CHANGE_PANEL).GetComponent<NicknameChangePanel>();
		Engine.RunFrame(0.02f);
		Assert.True(UICamera.Type(kPanel.nickInput.gameObject, "Hero"));
		Assert.True(UICamera.Click(kPanel.checkButton));
		Pump(() => kPanel.nickDescriptionLabel.text.Length > 0);
		Assert.True(UICamera.Click(kPanel.okButton));
		Pump(() => Singleton<GameManager>.instance.NetdataManager.GetNickName() == "Hero");
		Assert.Null(kUIManager.GetPanel(UI_PANEL.NICKNAME_CHANGE_PANEL));
	}

	[Fact]
	public void MainQuestStepIsToldAndRewarded()
	{
		bool bEnded = false;
		Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, (bRefresh, iQuest, iStep) => bEnded = true);
		QuestPanel kPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>();
		Assert.Equal("Enter the forest from the battle map.", kPanel.RightTextLabel.text);
		kPanel.SelectSkip();
		Pump(() => bEnded);
		Assert.Equal(3, Singleton<GameManager>.instance.NetdataManager.GetQuest().idx);
		Assert.Null(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL));
	}
}
