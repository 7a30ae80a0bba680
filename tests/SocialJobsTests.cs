using System;
using UnityEngine;
using Xunit;

// Friends and the mailbox against the game server stand-in, whose seed account has two friends with hearts waiting,
// one friend request received, one other user, two unread mails and three gifts (100 and 50 gold, two items).
public class SocialJobsTests : JobTests
{
	// The friend screen opens on the friend list, counting down to the day's reset; a heart sent closes that
	// friend's send button, the request accepted from the approve tab makes a second friend, and a recommended user
	// asked becomes a request sent.
	[Fact]
	public void FriendPanelSendsHeartsAndAcceptsRequests()
	{
		kUI.ShowFriendPanel();
		World.Pump(() => kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		FriendMainPanel kPanel = kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		Assert.Equal("2/30", kPanel.friendCountLabel.text);
		Assert.Matches(@"^Resets in \d+:\d+:\d+$", kPanel.friendTimeLabel.text);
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

	// The friend screen's search, hearts to all and delete, a friend's summary and visit down to his hero's
	// support board, and mail written from the top bar, through the screens' wired buttons.
	string Message()
	{
		return kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text;
	}

	// An unknown nick shows Search_Error, a known one is found; hearts go to all and waiting ones become points;
	// a friend is deleted only after the confirm.
	[Fact]
	public void FriendScreenFindsSendsToAllAndDeletes()
	{
		kUI.ShowFriendPanel();
		World.Pump(() => kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		FriendMainPanel kPanel = kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		Assert.True(UICamera.Click(kPanel.heartButton.gameObject));
		World.Pump(() => kNetData.GetFriendsList().cpDaySend == 2);
		int iPoints = kNetData.GetCurrency(CURRENCY_TYPE.CP);
		Assert.True(UICamera.Click(kPanel.heartButton.gameObject));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.CP) == iPoints + 8);

		Assert.True(UICamera.Click(kPanel.friendGrid.transform.Find("2002/DeleteButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Delete this friend? Deleted today: 0/10", Message());
		Assert.Equal(2, kNetData.GetFriendsList().friends.Count);
		Assert.True(UICamera.Click(Player.Display.Find("Common_LabelButton")));
		World.Pump(() => kNetData.GetFriendsList().friends.Count == 1 && kPanel.friendCountLabel.text == "1/30");

		kPanel.SelectTab(kPanel.tabButton[2]);
		kPanel.findInput.value = "Nobody";
		Assert.True(UICamera.Click(kPanel.transform.Find("Groups/2/FindButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("No player has that nickname.", Message());
		kUI.HidePanel(UI_PANEL.POPUP_PANEL);
		kPanel.findInput.value = "Guest2004";
		Assert.True(UICamera.Click(kPanel.transform.Find("Groups/2/FindButton").gameObject));
		World.Pump(() => kPanel.recommendGrid.GetComponentInChildren<FriendRecommendItem>(true) != null);
		Assert.Equal("Guest2004", kPanel.recommendGrid.GetComponentInChildren<FriendRecommendItem>(true).nameLabel.text);
	}

	// The summary opens from the friend's row and leads to his visit, his heroes, one hero and its support board,
	// whose latest tab shows another player's entry before any post, where an entry is written on the
	// guest-book address and another one recommended.
	[Fact]
	public void FriendsSummaryLeadsToHisHeroesSupportBoard()
	{
		Assert.Equal("127.0.0.1", NetworkMessenger.GuestBookAddress);
		// The visit stands in the lobby scene (its hero positions).
		World.EnterLobby();
		kUI.ShowFriendPanel();
		World.Pump(() => kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		FriendMainPanel kFriends = kUI.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		Assert.True(UICamera.Click(kFriends.friendGrid.transform.Find("2002/SummaryButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.USER_SUMMARY_POPUP_PANEL) != null);
		UserSummaryPopupPanel kSummary = kUI.GetPanel(UI_PANEL.USER_SUMMARY_POPUP_PANEL).GetComponent<UserSummaryPopupPanel>();
		Assert.Equal("Friend2002", kSummary.nameLabel.text);
		Assert.True(UICamera.Click(kSummary.transform.Find("VisitButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.VISIT_PANEL) != null);
		VisitPanel kVisit = kUI.GetPanel(UI_PANEL.VISIT_PANEL).GetComponent<VisitPanel>();
		Assert.Equal("Friend2002", kVisit.nameLabel.text);

		Assert.True(UICamera.Click(kVisit.transform.Find("CharacterButton").gameObject));
		VisitCharacterListPanel kHeroes = kUI.GetPanel(UI_PANEL.VISIT_CHARACTER_LIST_PANEL).GetComponent<VisitCharacterListPanel>();
		Common_CharacterSimple kHero = kHeroes.CharacterListParent.GetComponentInChildren<Common_CharacterSimple>();
		Assert.Equal(2, kHeroes.CharacterListParent.GetComponentsInChildren<Common_CharacterSimple>().Length);
		// The fire filter lists the knight alone; off again, both heroes.
		Assert.True(UICamera.Click(kHeroes.transform.Find("AttributeSort/1").gameObject));
		Assert.Equal(new[] { 101 }, kHeroes.CurrentCharacterInfoList.FindAll(k => k != null).ConvertAll(k => k.Evolution_Group_Index));
		Assert.True(UICamera.Click(kHeroes.transform.Find("AttributeSort/1").gameObject));
		Assert.Equal(2, kHeroes.CurrentCharacterInfoList.FindAll(k => k != null).Count);
		Assert.True(UICamera.Click(kHero.gameObject));
		VisitCharacterDetailPanel kDetail = kUI.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL).GetComponent<VisitCharacterDetailPanel>();
		Assert.True(UICamera.Click(kDetail.transform.Find("SupportBoardButton").gameObject));
		SupportBoardPanel kBoard = kUI.GetPanel(UI_PANEL.SUPPORT_BOARD_PANEL).GetComponent<SupportBoardPanel>();
		World.Pump(() => kBoard.listRoot.GetComponentsInChildren<SupportBoardListItem>().Length > 0);
		Assert.True(UICamera.Click(kBoard.transform.Find("LatelyButton").gameObject));
		World.Pump(() => Array.Exists(kBoard.listRoot.GetComponentsInChildren<SupportBoardListItem>(), k => k.descLabel.text == "Great tank."));

		kBoard.ChatInput.value = "Go!";
		Assert.True(UICamera.Click(kBoard.transform.Find("WriteButton").gameObject));
		World.Pump(() => Array.Exists(kBoard.listRoot.GetComponentsInChildren<SupportBoardListItem>(), k => k.descLabel.text == "Go!"));
		SupportBoardListItem kOther = Array.Find(kBoard.listRoot.GetComponentsInChildren<SupportBoardListItem>(), k => k.nickLabel.text == "Friend2005");
		Assert.True(UICamera.Click(kOther.transform.Find("MessageRoot/RecommendButton").gameObject));
		World.Pump(() => kOther.recommandCountLabel.text == "3");
	}

	// The top bar opens the mail; a nick no one has finds no one, a found friend is written to. The mail opens
	// on its mail tab, its rows with no empty-list text beside them; the gifts all taken, the gift tab shows its empty label.
	[Fact]
	public void MailFromTheTopBarIsWrittenToAFoundPlayer()
	{
		// The empty labels' texts are table codes, read once the tables are loaded.
		kGameManager.LDRepository.isLoadDone = true;
		kUI.ShowPanel(UI_PANEL.ASSET_PANEL);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/MailButton").gameObject));
		MailPanel kMail = kUI.GetPanel(UI_PANEL.MAIL_PANEL).GetComponent<MailPanel>();
		World.Pump(() => kMail.WriteButton.activeSelf && Array.Exists(kMail.GetComponentsInChildren<UILabel>(), k => k.text == "From: Friend2005"));
		Assert.DoesNotContain("No messages.", Array.ConvertAll(kMail.GetComponentsInChildren<UILabel>(), k => k.text));
		Assert.True(UICamera.Click(kMail.WriteButton));
		FindUserPanel kFind = kUI.GetPanel(UI_PANEL.FIND_USER_PANEL).GetComponent<FindUserPanel>();
		GameObject kWriteButton = kFind.transform.Find("ETCFindGroup/WriteButton").gameObject;
		kFind.ETCNickInput.value = "Nobody";
		EventDelegate.Execute(kFind.ETCNickInput.onSubmit);
		World.Pump(() => kFind.ETCNickResultLabel.text == "No player has that nickname.");
		Assert.True(UICamera.Click(kWriteButton));
		Assert.Null(kUI.GetPanel(UI_PANEL.MAIL_WRITE_PANEL));
		kFind.ETCNickInput.value = "Friend2005";
		EventDelegate.Execute(kFind.ETCNickInput.onSubmit);
		World.WaitIdle();
		// A nick typed over the one found is not written to before it is searched.
		Assert.True(UICamera.Type(kFind.ETCNickInput.gameObject, "Friend2002"));
		Assert.True(UICamera.Click(kWriteButton));
		Assert.Null(kUI.GetPanel(UI_PANEL.MAIL_WRITE_PANEL));
		kFind.ETCNickInput.value = "Friend2005";
		EventDelegate.Execute(kFind.ETCNickInput.onSubmit);
		World.Pump(() => UICamera.Click(kWriteButton) && kUI.GetPanel(UI_PANEL.MAIL_WRITE_PANEL) != null);
		MailWritePanel kWrite = kUI.GetPanel(UI_PANEL.MAIL_WRITE_PANEL).GetComponent<MailWritePanel>();
		Assert.Equal("To: Friend2005", kWrite.NameLabel.text);
		kWrite.ContextInput.value = "Hi";
		Assert.True(UICamera.Click(kWrite.transform.Find("SendButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.MAIL_WRITE_PANEL) == null && kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("The message was sent.", Message());
		kUI.HidePanel(UI_PANEL.POPUP_PANEL);
		Assert.True(UICamera.Click(kMail.GiftTap.gameObject));
		World.Pump(() => kMail.AllReceiveButton.activeSelf);
		Assert.True(UICamera.Click(kMail.AllReceiveButton));
		World.Pump(() => kMail.giftEmptyLabel.activeSelf);
		Assert.Equal("No gifts.", kMail.giftEmptyLabel.GetComponent<UILabel>().text);
		// The mail page leaves the game's event list as it found it (the next test's gifts refresh no old page).
		kUI.HidePanel(UI_PANEL.MAIL_PANEL);
	}
}
