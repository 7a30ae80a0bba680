using System;
using UnityEngine;
using Xunit;

// Guild management, the guild raid and the guild chat against the game server stand-in, whose seed holds two guilds to
// find: Dragons (open to all, 300 guild points, master Friend2002) and Wolves (by approval).
public class GuildJobsTests : JobTests
{
	T Panel<T>(UI_PANEL ePanel) where T : Component
	{
		World.Pump(() => kUI.GetPanel(ePanel) != null);
		return kUI.GetPanel(ePanel).GetComponent<T>();
	}

	void Click(GameObject go)
	{
		Assert.True(UICamera.Click(go));
	}

	// The message popup a server refusal or a game check leaves open.
	string Message()
	{
		return Panel<PopupPanel2>(UI_PANEL.POPUP_PANEL).messageLabel.text;
	}

	// A guild found by name from the guild page: its page.
	GuildMainPanel FoundByName(string strName)
	{
		kUI.ShowGuildPanel();
		Click(Panel<GuildCreatePanel>(UI_PANEL.GUILD_CREATE_PANEL).transform.Find("FindButton").gameObject);
		GuildFindPopupPanel kFind = Panel<GuildFindPopupPanel>(UI_PANEL.GUILD_FIND_POPUP_PANEL);
		Assert.True(UICamera.Type(kFind.input.gameObject, strName));
		Click(kFind.transform.Find("FindButton").gameObject);
		World.Pump(() => kUI.GetPanel(UI_PANEL.GUILD_MAIN_PANEL) != null && kUI.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>().nameLabel.text == strName);
		return Panel<GuildMainPanel>(UI_PANEL.GUILD_MAIN_PANEL);
	}

	// Dragons found by name from the guild page and joined at once (it is open to all).
	GuildMainPanel JoinDragons()
	{
		Click(FoundByName("Dragons").button02.gameObject);
		// The page comes back as the member's own (its button leaves).
		World.Pump(() => kUI.GetPanel(UI_PANEL.GUILD_MAIN_PANEL) != null && kUI.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>().button02Label.text == "Leave");
		Assert.Equal((int)LD.Clan.eMemGrade.eGRD_NORMAL, kNetData.GetJoinClan().grade);
		Assert.Equal("2/30 members", Panel<GuildMainPanel>(UI_PANEL.GUILD_MAIN_PANEL).memberCountLabel.text);
		return Panel<GuildMainPanel>(UI_PANEL.GUILD_MAIN_PANEL);
	}

	// A guild founded for GUILD_OPEN_PRICE gold opens its page with the account as master; the master's notice shows
	// on the page; leaving clears the account's guild. (Finding and joining one: JoinDragons in the raid and chat
	// tests.)
	[Fact]
	public void GuildIsFoundedNoticedAndLeft()
	{
		long lGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		kUI.ShowGuildPanel();
		GuildCreatePanel kCreate = Panel<GuildCreatePanel>(UI_PANEL.GUILD_CREATE_PANEL);
		World.Pump(() => kCreate.grid.GetComponentsInChildren<GuildInfoListItem>().Length == 2);
		Click(kCreate.transform.Find("CreateButton").gameObject);
		GuildCreatePopupPanel kPopup = Panel<GuildCreatePopupPanel>(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
		Assert.True(UICamera.Type(kPopup.input.gameObject, "Knights"));
		Click(kPopup.createButton.gameObject);
		World.Pump(() => kUI.GetPanel(UI_PANEL.GUILD_MAIN_PANEL) != null);
		GuildMainPanel kMain = Panel<GuildMainPanel>(UI_PANEL.GUILD_MAIN_PANEL);
		Assert.Equal("Knights", kMain.nameLabel.text);
		Assert.Equal(lGold - 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal((int)LD.Clan.eMemGrade.eGRD_MASTER, kNetData.GetJoinClan().grade);

		Click(kMain.button02.gameObject);		// the manage page
		Click(kMain.button02.gameObject);		// its notice button
		GuildNoticePopupPanel kNotice = Panel<GuildNoticePopupPanel>(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
		Assert.True(UICamera.Type(kNotice.input.gameObject, "Raid at nine."));
		Click(kNotice.transform.Find("OkButton").gameObject);
		World.Pump(() => kMain.noticeLabel.text == "Raid at nine.");

		Click(kMain.grid.GetComponentInChildren<GuildMemberManagerListItem>().button02.gameObject);
		Click(Panel<PopupPanel2>(UI_PANEL.POPUP_PANEL).ButtonList[0]);
		World.Pump(() => kNetData.GetJoinClan().gid == 0);

	}

	// The game's own checks and the server's refusals show their messages: a one-letter name (once the create popup
	// closes), a name no guild has.
	[Fact]
	public void ShortNamesAndUnknownGuildsShowTheirMessages()
	{
		kUI.ShowGuildPanel();
		Click(Panel<GuildCreatePanel>(UI_PANEL.GUILD_CREATE_PANEL).transform.Find("CreateButton").gameObject);
		GuildCreatePopupPanel kPopup = Panel<GuildCreatePopupPanel>(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
		Assert.True(UICamera.Type(kPopup.input.gameObject, "A"));
		Click(kPopup.createButton.gameObject);
		Click(kPopup.transform.Find("CloseButton").gameObject);
		Assert.Equal("Guild names are 2 to 12 characters.", Message());
		Click(Panel<PopupPanel2>(UI_PANEL.POPUP_PANEL).ButtonList[0]);
		Assert.Equal(0, kNetData.GetJoinClan().gid);

		Click(Panel<GuildCreatePanel>(UI_PANEL.GUILD_CREATE_PANEL).transform.Find("FindButton").gameObject);
		GuildFindPopupPanel kFind = Panel<GuildFindPopupPanel>(UI_PANEL.GUILD_FIND_POPUP_PANEL);
		Assert.True(UICamera.Type(kFind.input.gameObject, "Nobody"));
		Click(kFind.transform.Find("FindButton").gameObject);
		World.Pump(() => kUI.IsReservedPopup(UI_PANEL.POPUP_PANEL));
		Click(kFind.transform.Find("CloseButton").gameObject);
		Assert.Equal("No guild has that name.", Message());
	}

	// A member opens a raid stage for its guild points, the boss loses what a try dealt, and the rank panel lists the
	// member's best damage. The enter panel shows the boss's health as a share of its MonsterParameter row's HP (5000),
	// and the reward popup names each place's reward (the box its Reward row names: gems, gold).
	[Fact]
	public void RaidStageIsOpenedTriedAndRanked()
	{
		Click(JoinDragons().dungeonButton.gameObject);
		GuildDungeonMapPanel kMap = Panel<GuildDungeonMapPanel>(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
		GuildStageButton kStage = null;
		World.Pump(() => (kStage = kMap.GetComponentInChildren<GuildStageButton>()) != null && kNetData.GetClanStage() != null);
		Click(kStage.gameObject);
		GuildDungeonEnterPanel kEnter = Panel<GuildDungeonEnterPanel>(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL);
		World.Pump(() => kEnter.resetButton.gameObject.activeSelf);
		Click(kEnter.resetButton.gameObject);
		World.Pump(() => kEnter.enterButton.gameObject.activeSelf && kEnter.enterButton.isEnabled);
		Assert.Equal(200, kNetData.GetClan().points);
		Click(kEnter.transform.Find("RewardButton").gameObject);
		GuildDungeonRewardListItem[] arrRewards = Panel<GuildDungeonRewardPanel>(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL).GetComponentsInChildren<GuildDungeonRewardListItem>();
		Assert.Equal(new[] { "Gems", "Gold" }, new[] { arrRewards[0].rewardNameLabel.text, arrRewards[1].rewardNameLabel.text });
		Assert.Equal("X 100", arrRewards[1].rewardCountLabel.text);
		kUI.HidePanel(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL);

		// One try as the raid's game start and end send it.
		LD.EFClanDungeonStart.Ack kStart = World.Send<LD.EFClanDungeonStart.Ack>(new LD.EFClanDungeonStart.Req { clanGid = kNetData.GetJoinClan().gid, stageIdx = 200101 }, true);
		Assert.Equal(5000, kStart.boss.health);
		Assert.Equal(1, kStart.joinNum);
		LD.EFClanDungeonEnd.Ack kEnd = World.Send<LD.EFClanDungeonEnd.Ack>(new LD.EFClanDungeonEnd.Req { clanGid = kNetData.GetJoinClan().gid, gameKey = kStart.gameKey, damage = 1200 }, true);
		Assert.Equal(3800, kEnd.health);
		Assert.Equal(1, kEnd.ranking);

		// Another account of the server joins Dragons and deals 800 in a try of its own.
		long lGid = kNetData.GetJoinClan().gid;
		World.LogIn("raider");
		World.Send<LD.EFNickUpdate.Ack>(new LD.EFNickUpdate.Req { nick = "Raider" });
		World.Send<LD.EFClanJoin.Ack>(new LD.EFClanJoin.Req { clanGid = lGid });
		kStart = World.Send<LD.EFClanDungeonStart.Ack>(new LD.EFClanDungeonStart.Req { clanGid = lGid, stageIdx = 200101 }, true);
		World.Send<LD.EFClanDungeonEnd.Ack>(new LD.EFClanDungeonEnd.Req { clanGid = lGid, gameKey = kStart.gameKey, damage = 800 }, true);
		World.LogIn();

		Click(kEnter.transform.Find("RankButton").gameObject);
		GuildDungeonRankPanel kRank = Panel<GuildDungeonRankPanel>(UI_PANEL.GUILD_DUNGEON_RANK_PANEL);
		World.Pump(() => kRank.grid.GetComponentsInChildren<GuildDungeonRankListItem>().Length == 2);
		GuildDungeonRankListItem[] arrRows = kRank.grid.GetComponentsInChildren<GuildDungeonRankListItem>();
		Assert.Equal(new[] { kNetData.GetAccount().nick, "Raider" }, Array.ConvertAll(arrRows, k => k.nickLabel.text));
		Assert.Equal("1200", arrRows[0].scoreLabel.text);
		Assert.Equal("Friend2002", kRank.guildMasterName.text);
		// The other member's Visit shows its summary.
		Click(arrRows[1].visitButton.gameObject);
		Assert.Equal("Raider", Panel<UserSummaryPopupPanel>(UI_PANEL.USER_SUMMARY_POPUP_PANEL).nameLabel.text);
		kUI.HidePanel(UI_PANEL.USER_SUMMARY_POPUP_PANEL);
		kUI.HidePanel(UI_PANEL.GUILD_DUNGEON_RANK_PANEL);
		kEnter.BackClick();		// back to the raid map, and the stage again: the boss at 3000 of 5000
		World.Pump(() => (kStage = Panel<GuildDungeonMapPanel>(UI_PANEL.GUILD_DUNGEON_MAP_PANEL).GetComponentInChildren<GuildStageButton>()) != null);
		Click(kStage.gameObject);
		UILabel kHealth = Panel<GuildDungeonEnterPanel>(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL).bossInfoGroup.transform.Find("HPLabel").GetComponent<UILabel>();
		World.Pump(() => kHealth.text == "60%");
	}

	// In the chat panel's guild tab two lines come back relayed on the guild channel; an empty line is not sent.
	[Fact]
	public void GuildChatSendsTwoLinesAndDropsAnEmptyOne()
	{
		JoinDragons();
		ChatManager kChat = Singleton<GameManager>.instance.ChatManager;
		World.Pump(() => kChat.messageClanList.Exists(o => o is LD.EFChannelJoin.Ack));		// the guild channel joined
		kUI.ShowPanel(UI_PANEL.CHAT_PANEL);
		ChatPanel kPanel = Panel<ChatPanel>(UI_PANEL.CHAT_PANEL);
		Click(kPanel.tabButton[2]);
		GameObject kSend = kPanel.inputGroup.transform.Find("SendButton").gameObject;
		foreach (string strLine in new[] { "Hello guild", "Raid at nine", "" })
		{
			Assert.True(UICamera.Type(kPanel.ChatInput.gameObject, strLine));
			Click(kSend);
		}
		World.Pump(() => kChat.messageClanList.FindAll(o => o is LD.EFChannelMsgRecv).Count == 2);
		for (int i = 0; i < 20; i++)
			Engine.RunFrame(0.02f);
		Assert.Equal(2, kChat.messageClanList.FindAll(o => o is LD.EFChannelMsgRecv).Count);
		World.Pump(() => Array.Exists(kPanel.chatListRoot.GetComponentsInChildren<Common_ChatLabel>(), c => c.ChatLabel.text.StartsWith("Raid at nine")));
	}

	// A member logging in again (the guild joined before) joins the guild channel once the login reaches the
	// lobby; a guild line comes back.
	[Fact]
	public void ReturningMemberJoinsTheGuildChatAtLogin()
	{
		World.Send<LD.EFClanJoin.Ack>(new LD.EFClanJoin.Req { clanGid = 101 });
		World.LogIn();
		ChatManager kChat = Singleton<GameManager>.instance.ChatManager;
		Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
		World.Pump(() => kChat.messageClanList.Exists(o => o is LD.EFChannelJoin.Ack));
		kChat.SetSendChatType((int)LD.EFChannelMessage.Req.CHANNELTYPE.GUILD);
		kChat.SendEFChannelMessage("Hello again");
		World.Pump(() => kChat.messageClanList.Exists(o => o is LD.EFChannelMsgRecv));
	}

	// The raid's rank and reward popups close back to the raid; the reward lists the stage's rank rows.
	[Fact]
	public void RaidRankAndRewardCloseBackToTheRaid()
	{
		Click(JoinDragons().dungeonButton.gameObject);
		GuildStageButton kStage = null;
		World.Pump(() => (kStage = Panel<GuildDungeonMapPanel>(UI_PANEL.GUILD_DUNGEON_MAP_PANEL).GetComponentInChildren<GuildStageButton>()) != null && kNetData.GetClanStage() != null);
		Click(kStage.gameObject);
		GuildDungeonEnterPanel kEnter = Panel<GuildDungeonEnterPanel>(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL);
		World.Pump(() => kEnter.resetButton.gameObject.activeSelf);
		Click(kEnter.transform.Find("RankButton").gameObject);
		Click(Panel<GuildDungeonRankPanel>(UI_PANEL.GUILD_DUNGEON_RANK_PANEL).transform.Find("CloseButton").gameObject);
		World.Pump(() => kUI.GetPanel(UI_PANEL.GUILD_DUNGEON_RANK_PANEL) == null);
		Assert.Same(kEnter.gameObject, kUI.GetPanel(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL));

		Click(kEnter.transform.Find("RewardButton").gameObject);
		GuildDungeonRewardPanel kReward = Panel<GuildDungeonRewardPanel>(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL);
		GuildDungeonRewardListItem[] aRows = kReward.rankRoot.GetComponentsInChildren<GuildDungeonRewardListItem>();
		Assert.Equal(new[] { "1place", "2place~\n30place" }, Array.ConvertAll(aRows, kRow => kRow.rankLabel.text));
		Click(kReward.transform.Find("CloseButton").gameObject);
		World.Pump(() => kUI.GetPanel(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL) == null);
		Assert.Same(kEnter.gameObject, kUI.GetPanel(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL));
	}

	// An applicant to Wolves (by approval) opens the guild page again and withdraws the request there.
	[Fact]
	public void ApplicantWithdrawsTheRequestFromTheGuildPage()
	{
		Click(FoundByName("Wolves").button02.gameObject);
		World.Pump(() => kNetData.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_WAIT);
		kUI.HidePanel(UI_PANEL.GUILD_MAIN_PANEL);

		kUI.ShowGuildPanel();
		World.Pump(() => kUI.GetPanel(UI_PANEL.GUILD_MAIN_PANEL) != null && kNetData.GetClan() != null && kNetData.GetClan().gid == kNetData.GetJoinClan().gid);
		Click(Panel<GuildMainPanel>(UI_PANEL.GUILD_MAIN_PANEL).button02.gameObject);
		World.Pump(() => kNetData.GetJoinClan().gid == 0);
	}
}
