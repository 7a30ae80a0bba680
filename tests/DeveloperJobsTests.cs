using System;
using System.IO;
using UnityEngine;
using Xunit;

// The developer test panel (TEST_PANEL) opened as a developer opens it, against the game server stand-in: a nick found
// by EFFriendFind is fought through EFPvPTest with the team the server keeps for that player. The asset bundle launch
// (bBundleLoad) against the CDN stand-in's bundle collection.
public class DeveloperJobsTests : JobTests
{
	// Straight after the login (no PVP list opened first), a found player is fought: its first team is the
	// versus data, and the fight stands with the account's PVP team.
	[Fact]
	public void TestPanelFightsTheFoundPlayersTeamStraightAfterLogin()
	{
		World.EnterLobby();
		kUI.ShowPanel(UI_PANEL.TEST_PANEL);
		TestPanel kPanel = kUI.GetPanel(UI_PANEL.TEST_PANEL).GetComponent<TestPanel>();
		World.Pump(() => kPanel.currentType == "PVP Single");
		UICamera.Type(kPanel.input.gameObject, "Friend2002");
		UICamera.Click(kPanel.transform.Find("OKButton").gameObject);
		World.Pump(() => Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData() != null);
		Assert.Equal("Friend2002", PVPReadyPanel.selectPVPMember.nick);
		Assert.Equal(new[] { 101, 103 }, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData().slots.ConvertAll(k => k.charGrp).ToArray());
		PVPGame kGame = null;
		World.Pump(() => (kGame = UnityEngine.Object.FindObjectOfType<PVPGame>()) != null && kGame.teamController.PlayerList.Count > 0);
		Assert.Equal(3, kGame.teamController.PlayerList.Count);
	}

	// The launch downloads the collection and every bundle it lists into the cache before the login; a bundle is then
	// read from the cache alone (the server gone) and holds the hero the lobby loads from it.
	[Fact]
	public void BundleLaunchCachesTheCollectionsBundlesAndLoadsTheHeroFromThem()
	{
		string strContent = Path.Combine(Application.persistentDataPath, BundleDefinition.strBundleContentName);
		World.Launch("bBundleLoad=true");
		World.Pump(() => Application.loadedLevelName == "GameLoading");
		World.Pump(() => kUI.GetPanel(UI_PANEL.LOGIN_PANEL) != null);
		BundleData[] arrBundles = BundleContentLoader.LoadContentFromFile(strContent).GetBundleDatasToArray();
		Assert.Contains(arrBundles, b => b.strBundleName == "Character_Knight");
		Assert.All(arrBundles, b => Assert.True(BundleLoader.CheckExistBundleFromCacheDir(b.strBundleName), b.strBundleName));

		kServer.Stop();
		// Loaded whether this call starts the load or finds it under way from the launch.
		Singleton<BundleManager>.instance.LoadBundleByName("Character_Knight");
		World.Pump(() => Singleton<BundleManager>.instance.GetLoadedBundleFromCache("Character_Knight") != null);
		GameObject kHero = (GameObject)Singleton<BundleManager>.instance.LoadAssetByPathWithType("Resources/Character/Knight/Hero", typeof(GameObject));
		Assert.NotNull(kHero.GetComponent<LDPawn>());
		Assert.Null(Singleton<BundleManager>.instance.LoadAssetByPathWithType("Resources/Character/Archer/Hero", typeof(GameObject)));
	}
}
