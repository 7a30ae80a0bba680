// A normal stage battle through the game's own GameBase/NormalGame: two heroes against one link of
// monsters, frame by frame to its end and the GameEnd request.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const int iStageID = 100101;

	static GameObject Child(GameObject kParent, string strName, Vector3 vPosition)
	{
		GameObject kChild = new GameObject(strName);
		kChild.transform.parent = kParent.transform;
		kChild.transform.position = vPosition;
		return kChild;
	}

	// The stage scene: the state object, the mode's GameBase with its team, one link with its team
	// (the stage's Link_2 has no scene link, so it is skipped), the start point and the camera.
	static NormalGame BuildStageScene()
	{
		new GameObject("APP_STATE_GAME").AddComponent<APP_STATE_GAME>();

		GameObject kCamera = new GameObject("Main Camera");
		kCamera.tag = "MainCamera";
		kCamera.AddComponent<Camera>();
		LDCameraController kCameraController = kCamera.AddComponent<LDCameraController>();
		kCameraController.StartPos1 = new GameObject("StartPos1");
		kCameraController.StartPos2 = new GameObject("StartPos2");
		kCameraController.CCTV1_Pos = new GameObject("CCTV1_Pos");
		kCameraController.CCTV2_Pos = new GameObject("CCTV2_Pos");

		GameObject kGame = new GameObject("NormalGame");
		kGame.SetActive(false);
		NormalGame kNormalGame = kGame.AddComponent<NormalGame>();
		kNormalGame.teamController = kGame.AddComponent<NormalGameTeamController>();
		kNormalGame.teamController.TeamNumber = 1;
		kNormalGame.CameraController = kCameraController;

		GameObject kStartLink = new GameObject("StartLink");
		Child(kStartLink, "Link_1", Vector3.zero);
		kNormalGame.StartLink = kStartLink.transform;

		GameObject kLink = new GameObject("Link_1");
		kLink.transform.position = new Vector3(0f, 0f, 12f);
		kLink.SetActive(false);
		kLink.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 8f);
		LinkGroup kLinkGroup = kLink.AddComponent<LinkGroup>();
		kLinkGroup.LinkTeam = Child(kLink, "LinkTeam", kLink.transform.position).AddComponent<TeamController>();
		kLinkGroup.LinkTeam.TeamNumber = 2;
		kLinkGroup.StartBlock = Child(kLink, "StartBlock", kLink.transform.position).AddComponent<NavMeshObstacle>();
		kLinkGroup.EndBlock = Child(kLink, "EndBlock", kLink.transform.position).AddComponent<NavMeshObstacle>();
		kNormalGame.LinkList = new List<LinkGroup> { kLinkGroup };

		kLink.SetActive(true);
		kGame.SetActive(true);
		return kNormalGame;
	}

	[Fact]
	public void NormalStageBattleWithTwoHeroesEndsAndSendsGameEnd()
	{
		string strRoot = Path.Combine(Path.GetTempPath(), "ld-battle-" + Guid.NewGuid().ToString("N"));
		Engine.SetDataPath(strRoot);

		// The tables as the CDN serves them, loaded from a folder.
		string strTables = Path.Combine(strRoot, "Tables");
		Cdn.TableBuilder.Build(World.RepoPath("001_LD/data/tables"), strTables);
		GameManager kGameManager = World.Start();
		Assert.True(kGameManager.LDRepository.kRepository.LoadAllTablesFromPath(strTables));

		// The game's Resources folder and the resource map (prefabs named otherwise, what their objects carry), as the
		// start gives them.

		// Two heroes of the account, their skills, and the stage, as the lobby and GameStart leave them.
		kGameManager.NetdataManager.SetAccount(new LD.Account());
		int[] arrHeroes = { 101, 102 };
		var dicActive = new Dictionary<int, List<long>>();
		var dicPassive = new Dictionary<int, List<long>>();
		var dicNormal = new Dictionary<int, long>();
		foreach (int iGroup in arrHeroes)
		{
			LD.Character kHero = new LD.Character { charGrp = iGroup, grade = 1, level = 1 };
			kHero.active[(iGroup * 1000 + 1).ToString()] = new LD.Character.Skill { level = 1 };
			kHero.active[(iGroup * 1000 + 2).ToString()] = new LD.Character.Skill { level = 1 };
			kGameManager.NetdataManager.SetCharacter(kHero);
			dicActive[iGroup] = new List<long> { iGroup * 1000 + 2 };
			dicPassive[iGroup] = new List<long>();
			dicNormal[iGroup] = iGroup * 1000 + 1;
		}

		RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(iStageID);
		kGameManager.GamedataManager.SetDungeonMode((int)GAME_MODE.NORMAL);
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kStage.DungeonID));
		kGameManager.GamedataManager.SetSelectStageData(kStage);
		kGameManager.GamedataManager.SetSelectCharacterList(arrHeroes, kStage.DungeonID.ToString());
		kGameManager.GamedataManager.SetSelectCharacterSkillList(new List<int>(arrHeroes), dicActive, dicPassive, dicNormal);
		kGameManager.GamedataManager.GameReady();

		// The game server: a local endpoint that takes the one request of the battle, its GameEnd, and answers it.
		string strRequest = null;
		bool bAnswered = false;
		var kListener = new System.Net.HttpListener();
		int iPort = new System.Random().Next(20000, 40000);
		kListener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
		kListener.Start();
		kListener.BeginGetContext(kResult =>
		{
			System.Net.HttpListenerContext kContext = kListener.EndGetContext(kResult);
			strRequest = kContext.Request.Url.AbsolutePath;
			byte[] arrAck = System.Text.Encoding.UTF8.GetBytes("{\"result\":\"success\"}");
			kContext.Response.ContentLength64 = arrAck.Length;
			kContext.Response.OutputStream.Write(arrAck, 0, arrAck.Length);
			kContext.Response.Close();
			bAnswered = true;
		}, null);
		NetworkMessenger.LocalServerAddress = "127.0.0.1";
		NetworkMessenger.LocalServerPort = iPort.ToString();
		NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);

		NormalGame kGame = BuildStageScene();

		// Frame by frame, at most ten minutes of game time, and on until the answer has come back.
		for (int iFrame = 0; iFrame < 36000 && kGameManager.NetdataManager.GetGameEndState() == 0; ++iFrame)
			Engine.RunFrame(1.0f / 60.0f);
		for (DateTime kLimit = DateTime.Now.AddSeconds(10); !bAnswered && DateTime.Now < kLimit; System.Threading.Thread.Sleep(5))
			Engine.RunFrame(1.0f / 60.0f);
		for (int iFrame = 0; iFrame < 100; ++iFrame, System.Threading.Thread.Sleep(5))
			Engine.RunFrame(1.0f / 60.0f);
		kListener.Close();

		Assert.Equal("/EFDungeonGameEnd", strRequest);
		Assert.True(kGame.IsGameClear());
		Assert.Equal(1, kGameManager.NetdataManager.GetGameEndState());
		Assert.Empty(kGame.LinkList[0].LinkTeam.PlayerList);
		Assert.Single(kGameManager.GamedataManager.GetDeathInfoList());
		Assert.Equal(2, kGame.teamController.PlayerList.Count);
	}
}
