using System;
using System.IO;
using UnityEngine;
using Xunit;

// The launch on the WELMEZA platform and the exit popup through the game's own code against the game server stand-in
// (issue 28).
public class LaunchJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-launch-" + Guid.NewGuid().ToString("N"));
	readonly GameManager kGameManager;

	public LaunchJobsTests()
	{
		kGameManager = World.Start();
		kServer = World.Serve(strCdnDir);
		Assert.True((kGameManager.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
	}

	public void Dispose()
	{
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.PRIVITIA;
		DradevoUser.Instance.LocalUser = null;
		kGameManager.UIManager.HideAllPanel(true);
		PlayerPrefs.DeleteAll();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		kGameManager.LDRepository.kRepository = new RowDataContainer.Repository();
	}

	[Fact]
	public void WelmezaLaunchAsksThisMachineForItsZoneAndSignsInAsALocalGuestBeforeLoading()
	{
		// As the start's settings give them.
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.WELMEZA;
		kGameManager.bPassGoogleLogo = kGameManager.bPassUrgentNotice = true;
		Welmeza.DradevoManager.BranchServer = "127.0.0.1:" + kServer.Port;
		new GameObject("APP_STATE_START").AddComponent<APP_STATE_START>();
		// The logo goes on to the table download and the login only once the platform part is through.
		World.Pump(() => Application.loadedLevelName == "GameLoading");
		// The platform addresses are this server's; the session is the local guest's, billing set up.
		Assert.Equal("http://127.0.0.1:" + kServer.Port, NetworkMessenger.WelmezaSys);
		Assert.NotNull(DradevoUser.Instance.LocalUser);
		Assert.True(kGameManager.IsInAppInitSucceed);
	}

	[Fact]
	public void BackKeyExitPopupShowsItsTextAndCloses()
	{
		// Its texts are table codes, read once the tables are loaded.
		kGameManager.LDRepository.isLoadDone = true;
		EndingPopupPanel kExit = kGameManager.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL).GetComponent<EndingPopupPanel>();
		Assert.Contains(kExit.GetComponentsInChildren<UILabel>(), l => l.text == "Quit the game?");
		Assert.True(UICamera.Click(kExit.transform.Find("CloseButton").gameObject));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.ENDING_POPUP_PANEL));
	}
}
