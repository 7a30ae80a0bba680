using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game server stand-in, started in-process on a free port, answers the game's own LDNetworkManager: the login
// sequence as the login panels send it, a request sent encrypted (mode=3) whose change the account keeps, and the
// chat over the WebSocket as ChatManager drives it.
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
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
	}

	static LD.EFClientLogin.Ack ClientLogin()
	{
		LD.EFClientLogin.Ack ack = World.Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" });
		Singleton<GameManager>.instance.NetdataManager.SetSessionKey(ack.appSessionKey);
		return ack;
	}

	[Fact]
	public void LoginSequenceReachesTheAccountAndItsCharacters()
	{
		LD.EFClientLogin.Ack loginAck = ClientLogin();
		Assert.Equal(0, loginAck.flag);
		Assert.False(string.IsNullOrEmpty(loginAck.appSessionKey));
		Assert.Equal(1L, loginAck.dataVersion);

		Assert.NotEqual(default(DateTime), World.Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = "guest01" }).serverTime);
		Assert.Equal("success", World.Send<LD.EFUserServerListIn.Ack>(new LD.EFUserServerListIn.Req { serverGroup = 1 }).result);

		LD.Account account = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		Assert.False(string.IsNullOrEmpty(account.nick));
		Assert.True(account.lastQuestIdx > 1 && account.quest.idx > 1 && account.quest.value1 > 1);

		LD.EFCharacterDetail.Req detailReq = new LD.EFCharacterDetail.Req();
		detailReq.charGrps.AddRange(account.charGrps);
		LD.EFCharacterDetail.Ack detailAck = World.Send<LD.EFCharacterDetail.Ack>(detailReq);
		Assert.Equal(account.charGrps.Count, detailAck.characters.Count);
		foreach (int iCharGrp in account.charGrps)
			Assert.Equal(iCharGrp, detailAck.characters[iCharGrp.ToString()].charGrp);
	}

	[Fact]
	public void EncryptedNickUpdateIsKeptByTheAccount()
	{
		ClientLogin();
		Assert.Equal("Renamed", World.Send<LD.EFNickUpdate.Ack>(new LD.EFNickUpdate.Req { nick = "Renamed" }, true).nick);
		Assert.Equal("Renamed", World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.nick);
	}

	[Fact]
	public void ChatJoinsTheChannelAndRelaysAMessage()
	{
		ClientLogin();
		ChatManager chat = Singleton<GameManager>.instance.ChatManager;
		// ConnectChannel asks EFGetChannelIdx first (with a loading indicator, which needs the UI).
		chat.SendEFChangeChannel(World.Send<LD.EFGetChannelIdx.Ack>(new LD.EFGetChannelIdx.Req()).idx);
		World.Pump(() => chat.ChannelID == 1);

		chat.SendEFChannelMessage("hello", LD.EFChannelMessage.Req.CHANNELTYPE.NORMAL);
		World.Pump(() => chat.messageNormalList.Exists(m => m is LD.EFChannelMsgRecv && ((LD.EFChannelMsgRecv)m).msg == "hello"));
	}
}
