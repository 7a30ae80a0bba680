using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// What every test starts from: the start's own world (the resource map read into the placeholder prefabs, scene
// "Start": the GameManager object with GameManager and UIManager, the UI root with its camera), and the ways the tests
// reach the repository's files and the server stand-in.
public static class World
{
	public static GameManager Start()
	{
		// No request leaves this machine: until a test serves one, the game points at a closed local port.
		NetworkMessenger.LocalServerAddress = "127.0.0.1";
		NetworkMessenger.LocalServerPort = "1";
		NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);
		Engine.Clear();
		// A new start of the program: no handler of an earlier test's panels stays registered (their Destroy skips the
		// removal once the game manager is gone).
		((System.Collections.IDictionary)typeof(EventListener).GetField("dicEvents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		Resources.Folder = RepoPath("001_LD/src/Resources");
		Player.Prefabs.ReadResourceMap(File.ReadAllLines(RepoPath("001_LD/data/resource_map.txt")));
		Player.Scenes.Register();
		Application.LoadLevel("Start");
		Engine.RunFrame(0.02f);
		// Its first state (the logo, then on to the login) is left out: the tests log in by the requests themselves.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("APP_STATE_START"));
		return Singleton<GameManager>.instance;
	}

	public static string RepoPath(string strRelative)
	{
		string strDir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(strDir, "LD.sln")))
			strDir = Path.GetDirectoryName(strDir.TrimEnd('/', '\\'));
		return Path.Combine(strDir, strRelative);
	}

	// The server stand-in on a free port of 127.0.0.1, its CDN files in strCdnDir, and the game pointed at it.
	public static GameServer.Server Serve(string strCdnDir)
	{
		GameServer.Server kServer = GameServer.Server.Create(RepoPath("001_LD/data"), strCdnDir, 0);
		NetworkMessenger.LocalServerAddress = "127.0.0.1";
		NetworkMessenger.LocalServerPort = kServer.Port.ToString();
		NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);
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

	// Logged in through the server stand-in as the login panels leave it: the session key and the account in NetDataManager.
	public static LD.Account LogIn()
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		kNetData.SetSessionKey(Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" }).appSessionKey);
		LD.Account kAccount = Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		kNetData.SetAccount(kAccount);
		return kAccount;
	}

	// Logged in with the account's heroes stored as the login stores them, then scene "Lobby_02" as the login loads it,
	// until its main panel is open.
	public static LD.Account EnterLobby()
	{
		LD.Account kAccount = LogIn();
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
