using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game server stand-in's general rules, through the game's own LDNetworkManager: a request it has no handler for
// fails and the game shows its server error; each typed ID keeps its own account; a cost is checked against the
// account and spent, and refused with the game's shortage message when the account is short.
public class GameServerTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-cdn-" + Guid.NewGuid().ToString("N"));

	public GameServerTests()
	{
		World.Start();
		kServer = World.Serve(strCdnDir);
	}

	public void Dispose()
	{
		Singleton<GameManager>.instance.UIManager.HideAllPanel(true);
		Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
	}

	static LD.EFClientLogin.Ack ClientLogin()
	{
		LD.EFClientLogin.Ack ack = World.Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" });
		Singleton<GameManager>.instance.NetdataManager.SetSessionKey(ack.appSessionKey);
		return ack;
	}

	// A request the server refuses, sent as the panels send it: its callback never runs and the game's popup shows.
	string Refused(LD.ReqBase req)
	{
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		bool bCalled = false;
		req.SetLoading(INDICATOR_TYPE.NONE_INDICATOR);
		req.SetCallBack(data => bCalled = true);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		UIManager kUI = Singleton<GameManager>.instance.UIManager;
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.False(bCalled);
		return kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text;
	}

	[Fact]
	public void RequestWithoutHandlerShowsTheServerError()
	{
		ClientLogin();
		// An unknown code shows the game's common server message.
		Assert.Equal("Something went wrong.", Refused(new LD.EFBPTest.Req()));
	}

	// A new ID is a new account as the game makes one (level 1, no nick, the intro ahead); guest01 is the seed; each
	// keeps what it was told, the withdraw state too.
	[Fact]
	public void EachTypedIdKeepsItsOwnAccount()
	{
		ClientLogin();
		World.Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = "newcomer" });
		LD.Account kNew = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		Assert.True(kNew.level == 1 && string.IsNullOrEmpty(kNew.nick) && kNew.lastQuestIdx == 0 && kNew.quest.idx == 0);
		World.Send<LD.EFNickUpdate.Ack>(new LD.EFNickUpdate.Req { nick = "Newcomer" });
		World.Send<LD.EFUserWithDraw.Ack>(new LD.EFUserWithDraw.Req());

		World.Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = "guest01" });
		Assert.Equal("Guest1001", World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.nick);
		Assert.Equal((int)LD.UserWithdrawStatus.NONE, World.Send<LD.EFUserWithdrawStatus.Ack>(new LD.EFUserWithdrawStatus.Req()).status);

		World.Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = "newcomer" });
		Assert.Equal("Newcomer", World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.nick);
		Assert.Equal((int)LD.UserWithdrawStatus.WITHDRAW, World.Send<LD.EFUserWithdrawStatus.Ack>(new LD.EFUserWithdrawStatus.Req()).status);
		World.Send<LD.EFUserWithdrawCancel.Ack>(new LD.EFUserWithdrawCancel.Req());
		Assert.Equal((int)LD.UserWithdrawStatus.NONE, World.Send<LD.EFUserWithdrawStatus.Ack>(new LD.EFUserWithdrawStatus.Req()).status);
	}

	// The gold pouch (Goods 1: 10 gems) bought twice takes its price each time; twenty gold buys (Goods 8: 20 gems
	// each) cost more than the 280 gems left and are refused with the game's shortage message, nothing spent.
	[Fact]
	public void CostIsSpentAndRefusedWhenShort()
	{
		ClientLogin();
		Assert.Equal(290, World.Send<LD.EFShopBuyGoods.Ack>(new LD.EFShopBuyGoods.Req { category = 1, idx = 1 }).asset.remain);
		Assert.Equal(280, World.Send<LD.EFShopBuyGoods.Ack>(new LD.EFShopBuyGoods.Req { category = 1, idx = 1 }).asset.remain);
		Assert.Equal("Not enough currency.", Refused(new LD.EFShopChargeGold.Req { idx = 8, count = 20 }));
		Assert.Equal(280L, World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()]);
	}
}
