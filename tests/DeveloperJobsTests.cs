using System;
using System.IO;
using UnityEngine;
using Xunit;

// The developer test panel (TEST_PANEL) opened as a developer opens it, against the game server stand-in: a nick found
// by EFFriendFind is fought through EFPvPTest with the team the server keeps for that player. The asset bundle launch
// (bBundleLoad) against the CDN stand-in's bundle collection (issue 29).
public class DeveloperJobsTests : JobTests
{
	// A player the server keeps no team of is refused with the server's message; one with a team becomes the fight's
	// opponent, its first team the versus data.
	[Fact]
	public void TestPanelFightsTheFoundPlayersTeam()
	{
		kUI.ShowPanel(UI_PANEL.TEST_PANEL);
		TestPanel kPanel = kUI.GetPanel(UI_PANEL.TEST_PANEL).GetComponent<TestPanel>();
		World.Pump(() => kPanel.currentType == "PVP Single");
		GameObject kOK = kPanel.transform.Find("OKButton").gameObject;

		UICamera.Type(kPanel.input.gameObject, "Guest2003");
		UICamera.Click(kOK);
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Something went wrong.", kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		Assert.Null(Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());

		UICamera.Type(kPanel.input.gameObject, "Friend2002");
		UICamera.Click(kOK);
		World.Pump(() => Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData() != null);
		Assert.Equal("Friend2002", PVPReadyPanel.selectPVPMember.nick);
		Assert.Equal(new[] { 101, 102, 103 }, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData().slots.ConvertAll(k => k.charGrp).ToArray());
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
