using System;
using System.IO;
using UnityEngine;
using Xunit;

// The developer test panel (TEST_PANEL) opened as a developer opens it, against the game server stand-in: a nick found
// by EFFriendFind is fought through EFPvPTest with the team the server keeps for that player.
public class DeveloperJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-developer-" + Guid.NewGuid().ToString("N"));
	readonly UIManager kUI;

	public DeveloperJobsTests()
	{
		World.Start();
		kUI = Singleton<GameManager>.instance.UIManager;
		kServer = World.Serve(strCdnDir);
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		World.LogIn();
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
	}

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
}
