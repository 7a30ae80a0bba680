using System;
using System.IO;
using UnityEngine;
using Xunit;

// Friends and the mailbox against the game server stand-in, whose seed account has two friends with hearts waiting,
// one friend request received, one other user, two unread mails and three gifts (100 and 50 gold, two items).
public class SocialJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-social-" + Guid.NewGuid().ToString("N"));
	readonly bool bTablesLoaded;
	readonly NetDataManager kNetData;
	readonly UIManager kUI;

	public SocialJobsTests()
	{
		World.Start();
		kNetData = Singleton<GameManager>.instance.NetdataManager;
		kUI = Singleton<GameManager>.instance.UIManager;
		kServer = World.Serve(strCdnDir);
		RowDataContainer.Repository kRepository = Singleton<GameManager>.instance.LDRepository.kRepository;
		bTablesLoaded = kRepository.GetTableDataCount() == 0 && kRepository.LoadAllTablesFromPath(strCdnDir);
		kNetData.SetSessionKey(World.Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" }).appSessionKey);
		kNetData.SetServerTime(World.Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = "guest01" }).serverTime);
		kNetData.SetAccount(World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account);
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		if (bTablesLoaded)
			Singleton<GameManager>.instance.LDRepository.kRepository.RemoveContentsFromCache();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
	}

	// The friend screen opens on the friend list; a heart sent closes that friend's send button, the request
	// accepted from the approve tab makes a second friend, and a recommended user asked becomes a request sent.
	[Fact]
	public void FriendPanelSendsHeartsAndAcceptsRequests()
	{
		kUI.ShowFriendPanel();
		World.Pump(() => kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		FriendMainPanel kPanel = kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		Assert.Equal("2/30", kPanel.friendCountLabel.text);
		FriendListItem kRow = kPanel.friendGrid.GetComponentInChildren<FriendListItem>();
		Assert.Equal("Friend2002", kRow.nameLabel.text);
		Assert.True(kRow.sendButton.isEnabled);
		kRow.SelectSend();
		World.Pump(() => !kRow.sendButton.isEnabled);

		kPanel.SelectTab(kPanel.tabButton[1]);
		kPanel.approveGrid.GetComponentInChildren<FriendApproveListItem>().SelectApprove();
		World.Pump(() => kNetData.GetFriendsList().friends.Count == 3);
		Assert.Equal("0/30", kPanel.approveCountLabel.text);

		kPanel.SelectTab(kPanel.tabButton[2]);
		World.Pump(() => kPanel.recommendGrid.GetComponentInChildren<FriendRecommendItem>() != null);
		kPanel.recommendGrid.GetComponentInChildren<FriendRecommendItem>().SelectRequest();
		World.Pump(() => kPanel.requestCountLabel.text == "1/30");
	}

	// The mailbox counts come from the server; reading a mail leaves one unread, and taking all gifts
	// adds the gifts' gold to the account.
	[Fact]
	public void MailIsReadAndGiftsAreTaken()
	{
		MailManager kMail = Singleton<GameManager>.instance.MailManager;
		LD.EFMailBoxList.Ack.Inbox[] arrMails = null, arrGifts = null;
		kMail.CheckMailInfo(kMails => arrMails = kMails, kGifts => arrGifts = kGifts);
		World.Pump(() => arrMails != null && arrGifts != null);
		Assert.Equal(5, kMail.NewMailCount());
		Assert.Equal("Hello!", arrMails[0].context);

		bool bRead = false;
		kMail.ReadMail(1, arrMails[0].idx, () => bRead = true);
		World.Pump(() => bRead);
		Assert.Equal(1, kMail.NewMailCount(1));

		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		kMail.RewardAllGift();
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 150);
		Assert.Empty(kMail.GiftList);
	}
}
