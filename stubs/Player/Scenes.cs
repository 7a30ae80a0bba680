// The start: what each scene holds (there are no scene files). Application.LoadLevel / the game's SceneManager run these.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public const string FIRST = "EmptyStart";

		public static void Register()
		{
			// The first scene of the build: it only loads "Start".
			Engine.RegisterScene(FIRST, () => new GameObject("EmptyStart").AddComponent<EmptyStart>());
			Engine.RegisterScene("Start", BuildStart);
			Engine.RegisterScene("Login", () => State<APP_STATE_LOGIN>());
			Engine.RegisterScene("GameLoading", BuildGameLoading);
			Engine.RegisterScene("intronew", BuildStage);
			Engine.RegisterScene("Lobby_02", BuildLobby);
			Engine.RegisterScene("ReStart", () => State<APP_STATE_RESTART>());
			// The demo scenes of the bundle and table loaders (opened by the setting scene=<name>): each holds its
			// loader's object, the network addresses set for the server type as the game's start sets them.
			foreach (Type t in new[] { typeof(DemoBundleLoader), typeof(DemoBundleManager), typeof(DemoSceneBundle), typeof(DemoRepo_FromCache), typeof(DemoRepo_FromCache_Fixed), typeof(DemoRepo_FromPath) })
				Engine.RegisterScene(t.Name, () =>
				{
					NetworkMessenger.SetServerPath((SERVER_TYPE)Program.Value(typeof(SERVER_TYPE), Program.dicSettings["CurServerType"]));
					new GameObject(t.Name).AddComponent(t);
				});
		}

		// The loading scene; the stage it may load next (the selected stage's scene) is registered with it.
		static void BuildGameLoading()
		{
			State<APP_STATE_GAMELOADING>();
			LastDungeonData kLast = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData();
			if (kLast != null && kLast.StageData != null) Engine.RegisterScene(kLast.StageData.Stage_Resource, BuildStage);
		}

		// A stage scene: the state object, the camera, the mode's GameBase with its team, the start links and one link
		// group (with its enemy team and blocks) for each link position of the stage, 12 m apart.
		static void BuildStage()
		{
			LastDungeonData kLast = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData();
			int iMode = kLast.DungeonData.Type;
			Type tGame = typeof(NormalGame), tTeam = typeof(NormalGameTeamController), tLink = typeof(LinkGroup), tCamera = typeof(LDCameraController);
			if (iMode == GAME_MODE.TUTORIAL) { tGame = typeof(IntroGameNew); tTeam = typeof(IntroGameTeamController); tLink = typeof(IntroLinkGroup); tCamera = typeof(LDIntroCameraController); }
			else if (iMode == GAME_MODE.IMMORTAL) { tGame = typeof(ImmortalTempleGame); tTeam = typeof(ImmortalTempleTeamController); tLink = typeof(ImmortalLinkGroup); tCamera = typeof(LDImmortalCameraController); }
			else if (iMode == GAME_MODE.GUILD_DUNGEON) { tGame = typeof(GuildraidGame); tLink = typeof(GuildraidLinkGroup); tCamera = typeof(LDGuildRaidCameraController); }
			else if (iMode == GAME_MODE.PVP || iMode == GAME_MODE.MULTI_PVP || iMode == GAME_MODE.SPIRIT_SANCTUM) tGame = typeof(PVPGame);

			State<APP_STATE_GAME>();
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			LDCameraController kCamera = (LDCameraController)cam.AddComponent(tCamera);
			kCamera.StartPos1 = new GameObject("StartPos1");
			kCamera.StartPos2 = new GameObject("StartPos2");
			kCamera.CCTV1_Pos = new GameObject("CCTV1_Pos");
			kCamera.CCTV2_Pos = new GameObject("CCTV2_Pos");

			GameObject go = new GameObject(tGame.Name);
			GameBase kGame = (GameBase)go.AddComponent(tGame);
			kGame.teamController = (TeamController)go.AddComponent(tTeam);
			kGame.teamController.TeamNumber = 1;
			kGame.CameraController = kCamera;
			if (kGame is IntroGameNew)
			{
				// The prologue's closing movie (the movie stand-in ends as soon as it plays).
				GameObject movie = Child(go, "IntroMoviePlayer");
				movie.AddComponent<MobileMoviePlayer>();
				movie.SetActive(false);
				((IntroGameNew)kGame).introMoviePlayer = movie;
			}
			if (kGame is ImmortalTempleGame)
			{
				// The temple's scrolling walls: their root, the list's root with three walls, one wall in the pool.
				ImmortalTempleGame kTemple = (ImmortalTempleGame)kGame;
				kTemple.WallRoot = Child(go, "WallRoot");
				kTemple.WallListRoot = Child(kTemple.WallRoot, "WallList");
				for (int i = 0; i < 3; i++) kTemple.WallList.Add(Child(kTemple.WallListRoot, "Wall" + i));
				kTemple.WallPool.Add(Child(null, "Wall3"));
				kTemple.WallPool[0].SetActive(false);
			}
			GameObject start = new GameObject("StartLink");
			foreach (RowDataContainer.StartLink.DataSegment kStart in TableManager.GetStartLinkInfos(kLast.StageData.Stage_Resource)) Child(start, kStart.StartLink);
			kGame.StartLink = start.transform;

			kGame.LinkList = new System.Collections.Generic.List<LinkGroup>();
			// The PVP modes fight in the one group named Link1 (PVPGame.InitLink).
			string[] arrLinks = tGame == typeof(PVPGame) ? new string[] { "Link1" } : Array.ConvertAll(TableManager.GetLinkInfosByStageID(kLast.StageData.StageID), kInfo => kInfo.LinkPosition);
			foreach (string strLink in arrLinks)
			{
				if (kGame.LinkList.Exists(kLink => kLink.name == strLink)) continue;	// a start link may carry the same name
				GameObject link = new GameObject(strLink);
				link.transform.position = new Vector3(0f, 0f, 12f * (kGame.LinkList.Count + 1));
				link.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 8f);
				LinkGroup kLink = (LinkGroup)link.AddComponent(tLink);
				kLink.LinkTeam = (TeamController)Child(link, "LinkTeam").AddComponent(iMode == GAME_MODE.IMMORTAL ? typeof(ImmortalTempleEnemyTeamController) : typeof(TeamController));
				kLink.LinkTeam.TeamNumber = 2;
				kLink.StartBlock = Child(link, "StartBlock").AddComponent<NavMeshObstacle>();
				kLink.EndBlock = Child(link, "EndBlock").AddComponent<NavMeshObstacle>();
				kGame.LinkList.Add(kLink);
			}
		}

		static T State<T>() where T : StateBase { return new GameObject(typeof(T).Name).AddComponent<T>(); }

		static GameObject Child(GameObject parent, string strName)
		{
			GameObject go = new GameObject(strName);
			if (parent != null) go.transform.parent = parent.transform;
			return go;
		}

		// The GameManager object (GameManager, UIManager; inspector values from the settings), the NGUI root with its
		// camera (kept with the GameManager across scenes) and the first state.
		static void BuildStart()
		{
			GameObject go = new GameObject("GameManager");
			GameManager kGameManager = go.AddComponent<GameManager>();
			UIManager kUIManager = go.AddComponent<UIManager>();
			kUIManager.NewObj = (GameObject)Resources.Load("UI/Common/NewObject");		// the "new" badge and the point marker
			kUIManager.PointObj = (GameObject)Resources.Load("UI/Common/PointObject");
			kUIManager.JewelEffectList = new System.Collections.Generic.List<GameObject> { (GameObject)Resources.Load("UI/Common/JewelEffect") };	// a shining jewel's glow
			// The UI sounds (blank placeholder clips): the common UISound entries, then the lobby's LobbyUIManager.UI_SOUND.
			while (kUIManager.UISoundList.Count <= (int)LobbyUIManager.UI_SOUND.FRIEND_ORE_RELIC_OPEN) kUIManager.UISoundList.Add(new AudioClip());
			foreach (var kv in Program.dicSettings)
			{
				FieldInfo f = typeof(GameManager).GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public);
				if (f == null) continue;
				f.SetValue(kGameManager, Program.Value(f.FieldType, kv.Value));
			}
			GameObject root = Child(go, "UIRoot");
			root.AddComponent<UIRoot>();
			GameObject cam = Child(root, "UICamera");
			cam.AddComponent<Camera>();
			cam.AddComponent<UICamera>();
			State<APP_STATE_START>();
		}

		// A camera preset: a camera with its vignette whose pose the info takes in Awake, then drops.
		static LobbyCameraInfo CameraInfo(GameObject parent, string strName)
		{
			GameObject go = Child(parent, strName);
			go.AddComponent<Camera>();
			go.AddComponent<IPS_Vignette>();
			LobbyCameraInfo kInfo = go.AddComponent<LobbyCameraInfo>();
			kInfo.bDestroyComponent = true;
			return kInfo;
		}

		// The lobby: its state with the input manager, the six groups, the main camera (tagged main) and the
		// character-get camera with their camera infos, and five character positions on the terrain.
		static void BuildLobby()
		{
			APP_STATE_LOBBY kLobby = State<APP_STATE_LOBBY>();
			GameObject go = kLobby.gameObject;
			go.AddComponent<InputManager>();
			kLobby.UIGroupObj = Child(go, "UIGroup");
			kLobby.MainGroupObj = Child(go, "MainGroup");
			kLobby.LuckShopGroupObj = Child(go, "LuckShopGroup");
			kLobby.SpiritLuckShopGroupObj = Child(go, "SpiritLuckShopGroup");
			kLobby.NormalShopGroupObj = Child(go, "NormalShopGroup");
			kLobby.CharGetDirectionGroup = Child(go, "CharGetDirectionGroup");
			GameObject main = Child(kLobby.MainGroupObj, "Main Camera");
			main.tag = "MainCamera";
			kLobby.MainCamera = main.AddComponent<Camera>();
			main.AddComponent<IPS_Vignette>();
			main.AddComponent<LobbyCameraController>();
			kLobby.MainCameraInfo = CameraInfo(kLobby.MainGroupObj, "MainCameraInfo");
			GameObject terrain = Child(kLobby.MainGroupObj, "Terrain");
			kLobby.TerrainInputs.Add(terrain.AddComponent<InputObject>());
			terrain.AddComponent<BoxCollider>();
			for (int i = 0; i < 5; i++)
			{
				GameObject pos = Child(kLobby.MainGroupObj, "CharacterPosition" + i);
				pos.AddComponent<BoxCollider>();
				pos.AddComponent<InputObject>();
				kLobby.CharacterPosition.Add(pos.transform);
				kLobby.CameraInfos.Add(CameraInfo(kLobby.MainGroupObj, "CameraInfo" + i));
			}
			GameObject dir = Child(kLobby.CharGetDirectionGroup, "CharGetDirectionCamera");
			kLobby.CharGetDirectionCamera = dir.AddComponent<Camera>();
			dir.AddComponent<IPS_Vignette>();
			dir.AddComponent<LobbyCameraController>();
			dir.AddComponent<LobbyCameraInfo>();	// its own pose, which the summon show moves it to
			kLobby.CharGetDirectionCameraInfos = CameraInfo(kLobby.CharGetDirectionGroup, "CharGetDirectionCameraInfo");
			kLobby.CharGetDirectionPosition = Child(kLobby.CharGetDirectionGroup, "CharGetDirectionPosition").transform;
			// The lucky shop's group: the box ring (the panel clears its children), its NPC and its camera (the main one
			// while the group shows).
			kLobby.JewelRoot = Child(kLobby.LuckShopGroupObj, "JewelRoot");
			kLobby.JewelNPC = Child(kLobby.LuckShopGroupObj, "JewelNPC");
			kLobby.JewelNPC.AddComponent<Animator>();
			kLobby.JewelCamera = Child(kLobby.LuckShopGroupObj, "JewelCamera");
			kLobby.JewelCamera.tag = "MainCamera";
			kLobby.JewelCamera.AddComponent<Camera>();
			kLobby.JewelCamera.AddComponent<Animator>();
			kLobby.NomarlShopNPC = Child(kLobby.NormalShopGroupObj, "NormalShopNPC");
			kLobby.NomarlShopNPC.AddComponent<Animator>();
		}
	}
}
