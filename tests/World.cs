using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// What every test starts from: the start's own world (the resource map read into the placeholder prefabs, scene
// "Start": the GameManager object with GameManager and UIManager, the UI root with its camera), and the ways the tests
// reach the repository's files and the server stand-in, log in and enter the lobby. The job test classes share their
// set-up through JobTests (below).
public static class World
{
	public static GameManager Start(params string[] arrSettings)
	{
		// No request leaves this machine: until a test serves one, the game points at a closed local port.
		NetworkMessenger.LocalServerAddress = "127.0.0.1";
		NetworkMessenger.LocalServerPort = "1";
		NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);
		Launch(arrSettings);
		// Its first state (the logo, then on to the login) is left out: the tests log in by the requests themselves.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("APP_STATE_START"));
		return Singleton<GameManager>.instance;
	}

	// Scene "Start" as the Player opens it: the GameManager's inspector values from the Player's settings, arrSettings
	// (key=value) over them; its first state (the logo, then the launch: the table download and the login) runs on.
	public static GameManager Launch(params string[] arrSettings)
	{
		Engine.Clear();
		// A new start of the program: no handler of an earlier test's panels stays registered (their Destroy skips the
		// removal once the game manager is gone).
		((System.Collections.IDictionary)typeof(EventListener).GetField("dicEvents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		// Nor the platform's addresses or signed-in user of an earlier launch on WELMEZA.
		NetworkMessenger.WelmezaSys = string.Empty;
		DradevoUser.Instance.LocalUser = null;
		Resources.Folder = RepoPath("001_LD/src/Resources");
		Player.Prefabs.ReadResourceMap(File.ReadAllLines(RepoPath("001_LD/data/resource_map.txt")));
		Player.Program.dicSettings.Clear();
		Player.Program.ReadSettings(File.ReadAllLines(RepoPath("stubs/Player/Player.settings")));
		Player.Program.ReadSettings(arrSettings);
		Player.Scenes.Register();
		Application.LoadLevel("Start");
		Engine.RunFrame(0.02f);
		return Singleton<GameManager>.instance;
	}

	public static string RepoPath(string strRelative)
	{
		string strDir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(strDir, "LD.sln")))
			strDir = Path.GetDirectoryName(strDir.TrimEnd('/', '\\'));
		return Path.Combine(strDir, strRelative);
	}

	// The server stand-in on a free port of 127.0.0.1, its CDN files in strCdnDir, and the game pointed at it (the
	// platform's branch server too, as the Player's empty branch= setting does).
	public static GameServer.Server Serve(string strCdnDir)
	{
		GameServer.Server kServer = GameServer.Server.Create(RepoPath("001_LD/data"), strCdnDir, 0);
		NetworkMessenger.LocalServerAddress = "127.0.0.1";
		NetworkMessenger.LocalServerPort = kServer.Port.ToString();
		NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);
		Welmeza.DradevoManager.BranchServer = "127.0.0.1:" + kServer.Port;
		return kServer;
	}

	// A request as the panels send it, through the game's own NetworkManager; the reply decoded as T.
	public static T Send<T>(LD.ReqBase req, bool bEncrypt = false)
	{
		string strReply = null;
		req.SetLoading(INDICATOR_TYPE.NONE_INDICATOR);
		req.SetCallBack(data => strReply = data);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, bEncrypt);
		Pump(() => strReply != null);
		return NJson.Decode<T>(strReply);
	}

	// Logged in through the server stand-in as the login panels leave it: the client login's session and versions, the
	// typed ID's server time and the account in NetDataManager.
	public static LD.Account LogIn(string strUserKey = "guest01")
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		LD.EFClientLogin.Ack kLogin = Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" });
		kNetData.SetSessionKey(kLogin.appSessionKey);
		kNetData.SetService(kLogin.service);
		kNetData.SetServerGroupVersion(kLogin.serverGroupVersion);
		kNetData.SetEventVersion(kLogin.eventVersion);
		kNetData.SetDataVersion(kLogin.dataVersion);
		kNetData.SetServerTime(Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = strUserKey, language = Util.GetLanguageString() }).serverTime);
		return Account();
	}

	// The account as the server keeps it now, in NetDataManager.
	public static LD.Account Account()
	{
		LD.Account kAccount = Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		Singleton<GameManager>.instance.NetdataManager.SetAccount(kAccount);
		return kAccount;
	}

	// The lobby as the login leaves it (logged in first unless the world is): the account and its heroes stored as the
	// login stores them, then scene "Lobby_02" as the login loads it, until its main panel is open.
	public static LD.Account EnterLobby()
	{
		bool bLoggedIn = !string.IsNullOrEmpty(Singleton<GameManager>.instance.NetdataManager.GetNetData().SessionKey);
		LD.Account kAccount = bLoggedIn ? Account() : LogIn();
		LD.EFCharacterDetail.Req req = new LD.EFCharacterDetail.Req();
		req.charGrps.AddRange(kAccount.charGrps);
		Singleton<GameManager>.instance.NetdataManager.SetCharacterList(Send<LD.EFCharacterDetail.Ack>(req).characters);
		Application.LoadLevel("Lobby_02");
		UIManager kUI = Singleton<GameManager>.instance.UIManager;
		Pump(() => kUI.GetPanel(UI_PANEL.MAIN_PANEL) != null && kUI.GetPanel(UI_PANEL.QUEST_PANEL) != null);
		// The quest guide greets the lobby as a popup, behind which the game holds its message popups: closed, as a user does.
		kUI.HidePanel(UI_PANEL.QUEST_PANEL);
		WaitIdle();
		return kAccount;
	}

	// Frames until the game's request indicator is gone: a user's first click waits for the requests a panel sent on
	// opening (the lobby's callbacks read its buttons, gone once another page hides it).
	public static void WaitIdle()
	{
		Pump(() => Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INDICATOR_PANEL) == null);
	}

	// Frames until bDone holds (at most 30 s: a loaded CI machine runs a launch slower).
	public static void Pump(Func<bool> bDone)
	{
		DateTime limit = DateTime.Now.AddSeconds(30);
		while (!bDone() && DateTime.Now < limit)
		{
			Engine.RunFrame(0.02f);
			Thread.Sleep(5);
		}
		Assert.True(bDone());
	}
}

// The world a job test runs in, one a test: its own data folder (Application.persistentDataPath, PlayerPrefs), scene
// "Start" as the start builds it, the server stand-in with its CDN files, the tables it built loaded as the game's
// loading loads them, and (unless bLogIn is false) logged in; a test that needs the lobby calls World.EnterLobby().
// Dispose closes the panels and the game's state and leaves no server, folder or table behind.
public abstract class JobTests : IDisposable
{
	protected readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-job-" + Guid.NewGuid().ToString("N"));
	protected readonly GameServer.Server kServer;
	protected readonly LD.Account kAccount;

	// The game's managers of the running world (a new launch builds new ones).
	protected GameManager kGameManager { get { return Singleton<GameManager>.instance; } }
	protected NetDataManager kNetData { get { return kGameManager.NetdataManager; } }
	protected UIManager kUI { get { return kGameManager.UIManager; } }

	protected JobTests(bool bLogIn = true)
	{
		Engine.SetDataPath(strCdnDir + "-data");
		World.Start();
		kServer = World.Serve(strCdnDir);
		Assert.True((kGameManager.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		if (bLogIn)
			kAccount = World.LogIn();
	}

	// The team panel's empty card opens the hero list: the heroes named are clicked in it and its OK sends the team.
	protected void TeamJoined(params string[] arrHeroes)
	{
		Assert.True(UICamera.Click(Array.Find(kUI.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponentsInChildren<Common_Character>(), c => c.GetComponent<ExtraObjectScript>().data == null).gameObject));
		Transform kHeroes = kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).transform.Find("characterScrollView/List");
		World.Pump(() => Array.TrueForAll(arrHeroes, strHero => kHeroes.Find(strHero) != null));
		foreach (string strHero in arrHeroes)
			Assert.True(UICamera.Click(kHeroes.Find(strHero).gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>().OkButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL) == null);
	}

	// The hero list's all tab, a hero's row clicked: its detail page.
	protected CharacterDetailPanel DetailFromList(string strHero)
	{
		Assert.True(UICamera.Click(kUI.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>().TabButton[0]));
		Assert.True(UICamera.Click(Player.Display.Find(strHero)));
		return kUI.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
	}

	// A new account's lobby as the prologue's end opens it (its heroes asked for first), up to the first guide's first told step.
	protected static TutorialPanel NewAccountsGuide()
	{
		World.LogIn("guide-newcomer");
		UIManager kUIManager = Singleton<GameManager>.instance.UIManager;
		Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
		World.Pump(() => kUIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null);
		TutorialPanel kPanel = kUIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL).GetComponent<TutorialPanel>();
		World.Pump(() => kPanel.DescLabel.text == "Welcome to the lobby, commander.");
		return kPanel;
	}

	// A stage won by its start and end requests, as the game sends them (the team alive at the end).
	protected static void StageWon(long lStage)
	{
		World.Send<LD.EFDungeonGameStart.Ack>(new LD.EFDungeonGameStart.Req { stageIdx = lStage });
		LD.EFDungeonGameEnd.Req kEnd = new LD.EFDungeonGameEnd.Req();
		kEnd.slots.Add(new LD.GameEnd.Req.Character { hp = 10 });
		World.Send<LD.EFDungeonGameEnd.Ack>(kEnd);
	}

	// A temple run started as the team panel's enter starts it (the knight alone): its floors' request.
	protected static LD.EFImmortalLinkStart.Req TempleRunStarted(long lStage)
	{
		LD.EFImmortalGameStart.Req kStart = new LD.EFImmortalGameStart.Req { stageIdx = lStage };
		kStart.team.slots.Add(new LD.GameStart.Req.Team.Character { charIdx = 10101 });
		return new LD.EFImmortalLinkStart.Req { attribute = World.Send<LD.EFImmortalGameStart.Ack>(kStart).attribute };
	}

	public virtual void Dispose()
	{
		kUI.HideAllPanel(true);
		kGameManager.AppStateManager.SetCurrentState(AppStateManager.APP_STATE.APP_STATE_NONE, null);
		Time.timeScale = 1f;
		kGameManager.LDRepository.kRepository = new RowDataContainer.Repository();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Directory.Delete(strCdnDir + "-data", true);
	}
}
