using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Daily quests, achievements and events through their lobby panels against the game server stand-in.
public class DailyJobsTests : JobTests
{
	// The list comes back with both quests achieved; a row's reward button takes its reward (its reward row: 100 gold) and
	// a second tap before the row shows it done is refused with the game's message; the claim-all button takes the other
	// (10 gems).
	[Fact]
	public void DailyQuestRewardIsClaimedOnceFromThePanel()
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		DailyQuestPanel kPanel = kUI.ShowPanel(UI_PANEL.DAILY_QUEST_PANEL).GetComponent<DailyQuestPanel>();
		DailyQuestItem kItem = kPanel.dailyQuestGrid.GetComponentInChildren<DailyQuestItem>();
		World.Pump(() => kItem.RewardButton.activeSelf);
		Assert.Equal("Clear 3 stages(3/3)", kItem.TitleLabel.text);
		Assert.True(UICamera.Click(kItem.RewardButton));
		Assert.True(UICamera.Click(kItem.RewardButton));
		World.Pump(() => kItem.CompleteImage.activeSelf && kUI.GetPanel(UI_PANEL.COMMON_REWARD_PANEL) != null);
		Assert.Equal(iGold + 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		kUI.HidePanel(UI_PANEL.COMMON_REWARD_PANEL);
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Not available any more.", kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		kUI.HidePanel(UI_PANEL.POPUP_PANEL);
		Assert.True(UICamera.Click(kPanel.AllReceiveButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.DIA) == iDia + 10);
		World.Pump(() => !kPanel.AllReceiveButton.collider.enabled);
		Assert.Equal(iGold + 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The list opens on its dungeon tab, showing the achievements reached, marked new; the first row's reward
	// button takes its reward (100 gold), the claim-all button (idx 0) the other (10 gems), and the tab is no longer
	// marked new.
	[Fact]
	public void AchievementRewardsAreClaimedFromTheList()
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		AchievementPanel kPanel = kUI.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL).GetComponent<AchievementPanel>();
		AchievementItem kItem = null;
		World.Pump(() => (kItem = kPanel.warpContent.GetComponentInChildren<AchievementItem>()) != null && kItem.RewardButton.activeSelf);
		Assert.Equal("5 / 5", kItem.ProgressLabel.text);
		Assert.True(UICamera.Click(kItem.RewardButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 100);
		Assert.NotNull(kPanel.DugeonTab.transform.FindChild("NewObject"));
		kUI.HidePanel(UI_PANEL.COMMON_REWARD_PANEL);
		Assert.True(UICamera.Click(kPanel.AllReceiveButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.DIA) == iDia + 10);
		World.Pump(() => kPanel.DugeonTab.transform.FindChild("NewObject") == null);
	}

	// The CDN's event, done and not yet rewarded, is listed and shown; its reward is taken once (its reward: 100 gold):
	// a double tap's second claim is refused with the game's message, and it leaves the list.
	[Fact]
	public void EventRewardIsTakenOnceFromTheEventList()
	{
		int iGold = Singleton<GameManager>.instance.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		LoadEvents();
		EventMainPanel kPanel = kUI.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL).GetComponent<EventMainPanel>();
		World.Pump(() => kPanel.selectEventItem != null);
		// Each row shows its title's text (event.json's language).
		Assert.Equal(new[] { "Fun event", "Attend 1 day", "Daily login" }, Enumerable.Range(0, 3).Select(i => kPanel.grid.GetChild(i).GetComponent<EventMainListItem>().titleLabel.text));
		// The fun event is listed first; this event's row is the next.
		Assert.True(UICamera.Click(kPanel.grid.GetChild(1).gameObject));
		Assert.True(kPanel.eventRewardGroup.rewardButton.isEnabled);
		kPanel.eventRewardGroup.SelectReward();
		kPanel.eventRewardGroup.SelectReward();
		World.Pump(() => !kPanel.eventRewardGroup.rewardButton.isEnabled && kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Not available any more.", kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		Assert.Equal(iGold + 100, Singleton<GameManager>.instance.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
		// The attendance stays listed, after the fun event.
		World.Pump(() => kPanel.grid.transform.childCount == 2);
		Assert.Equal(2, kPanel.grid.GetChild(1).GetComponent<EventMainListItem>().eventItem.idx);
		kUI.HidePanel(UI_PANEL.POPUP_PANEL);
		// Opened again, the list shows the attendance (after the fun event), whose layout, chosen,
		// offers no reward button, and the panel's buttons answer (the coupon).
		kUI.HidePanel(UI_PANEL.EVENT_MAIN_PAENL);
		kPanel = kUI.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL).GetComponent<EventMainPanel>();
		World.Pump(() => kPanel.selectEventItem != null);
		Assert.True(UICamera.Click(kPanel.grid.GetChild(1).gameObject));
		Assert.False(UICamera.Click(kPanel.eventRewardGroup.rewardButton.gameObject));
		// Nor the fun event's buttons, which stand in its group; nor its time ("The event is over.").
		Assert.False(kPanel.funRewardButton.gameObject.activeInHierarchy || kPanel.funExitButton.gameObject.activeInHierarchy || kPanel.timeLabel.gameObject.activeInHierarchy);
		// Nor the normal event's title.
		Assert.False(kPanel.eventTitleLabel.gameObject.activeInHierarchy);
		Assert.True(UICamera.Click(kPanel.transform.Find("CouponButton").gameObject));
		Assert.NotNull(kUI.GetPanel(UI_PANEL.COUPON_PANEL));
	}

	// The fun event (category 91), done in the seed, shows its picture; its survey goes through its four
	// confirmations to the survey's link; its reward (500 gold) is taken after it, and the event leaves the list.
	[Fact]
	public void FunEventsSurveyAndRewardAreTakenFromItsTab()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		LoadEvents();
		EventMainPanel kPanel = kUI.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL).GetComponent<EventMainPanel>();
		World.Pump(() => kPanel.selectEventItem != null && kPanel.funUrlTexture.GetComponent<UITexture>().mainTexture != null);
		Assert.Equal(3, kPanel.selectEventItem.idx);
		TextWriter kOut = Console.Out, kLog = new StringWriter();
		Console.SetOut(kLog);
		try
		{
			Assert.True(UICamera.Click(kPanel.funExitButton.gameObject));
			for (int i = 1; i <= 4; ++i)
			{
				PopupPanel2 kPopup = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
				Assert.Equal(TableManager.GetMessageByCode("FunEvent_No_Message_0" + i).Message, kPopup.messageLabel.text);
				Assert.True(UICamera.Click(kPopup.ButtonList[0]));
			}
			World.Pump(() => !kPanel.funExitButton.isEnabled);
		}
		finally
		{
			Console.SetOut(kOut);
		}
		Assert.Contains("Application.OpenURL: " + TableManager.ParseUICode("FunEvent_UI_05", true), kLog.ToString());
		Assert.True(UICamera.Click(kPanel.funRewardButton.gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().ButtonList[0]));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 500 && kPanel.grid.transform.childCount == 2);
		Assert.Equal(1, kPanel.selectEventItem.idx);
	}

	// The login's attendance calendar shows today marked (a third day, as the seed attended two) once, however
	// often the list is asked; today's reward (300 gold) waits in the gift box.
	[Fact]
	public void AttendanceMarksTodayOnce()
	{
		LoadEvents();
		// Shown once a day on a device: this run's device has not shown it today.
		PlayerPrefs.DeleteKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "AttendanceDayOfYear");
		kUI.ShowAttendancePanel();
		World.Pump(() => kUI.GetPanel(UI_PANEL.ATTENDANCE_PANEL) != null);
		Assert.Equal("Days attended: 3", kUI.GetPanel(UI_PANEL.ATTENDANCE_PANEL).GetComponent<AttendancePanel>().descLabel.text);
		Assert.Equal(3, World.Send<LD.EFEventList.Ack>(new LD.EFEventList.Req()).iList.Find(kItem => kItem.idx == 2).value);
		LD.EFMailBoxList.Ack.Inbox kGift = World.Send<LD.EFMailBoxList.Ack>(new LD.EFMailBoxList.Req { category = 2 }).items.Find(kMail => kMail.context == "Daily login");
		Assert.Equal(300, kGift.items[0].count);
	}

	// A bingo run spends its energy and marks a cell (its 50 gold) that completes two lines (5 gems each).
	[Fact]
	public void BingoRunPaysTheCellAndItsLines()
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		BingoPanel kPanel = kUI.ShowPanel(UI_PANEL.BINGO_PANEL).GetComponent<BingoPanel>();
		World.Pump(() => kPanel.runButtonLabel.text == "Run (2)");
		Assert.True(UICamera.Click(kPanel.transform.Find("RunButton").gameObject));
		World.Pump(() => kPanel.runButtonLabel.text == "Run (1)");
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 50);
		Assert.Equal(iDia + 10, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		// The other run and a special run mark the last cells: the clear result opens over the board with the
		// clear prize (100 gems) among its rewards, and its close goes back to the board.
		World.Pump(() => kUI.GetPanel(UI_PANEL.COMMON_REWARD_PANEL) != null);
		kUI.HidePanel(UI_PANEL.COMMON_REWARD_PANEL);
		Assert.True(UICamera.Click(kPanel.transform.Find("RunButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.COMMON_REWARD_PANEL) != null);
		kUI.HidePanel(UI_PANEL.COMMON_REWARD_PANEL);
		Assert.True(UICamera.Click(kPanel.specailRunButton.gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().ButtonList[0]));
		World.Pump(() => kUI.GetPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL) != null);
		BingoClearResultPanel kClear = kUI.GetPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL).GetComponent<BingoClearResultPanel>();
		Assert.Contains(kClear.rewardGrid.GetComponentsInChildren<Common_Item>(), kItem => kItem.itemCountLabel.text == "100" && kItem.itemNameLabel.text == "Gems");
		Assert.True(UICamera.Click(kClear.transform.Find("CloseButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL) == null);
		Assert.True(kPanel.gameObject.activeInHierarchy);
	}

	// The game's event data as the login loads it: the server group and the CDN's event.json of the login's versions.
	void LoadEvents()
	{
		GameManager kGame = Singleton<GameManager>.instance;
		kGame.NetdataManager.SetServerGroup(NJson.Decode<LD.ServerGroup>(File.ReadAllText(Path.Combine(strCdnDir, "groups." + kNetData.GetServerGroupVersion() + ".json"))));
		kGame.EventManager.SetEventVersion(kNetData.GetEventVersion());
		World.Pump(() => kGame.EventManager.eventData.data.Count > 0);
	}

	// The event screen's coupon takes a good code once (its reward row's gold arrives) and shows UNKNOWN_COUPON
	// for one the server does not know.
	[Fact]
	public void CouponFromTheEventScreenPaysItsReward()
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		kUI.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL);
		World.Pump(() => kUI.GetPanel(UI_PANEL.EVENT_MAIN_PAENL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.EVENT_MAIN_PAENL).transform.Find("CouponButton").gameObject));
		CouponPanel kCoupon = kUI.GetPanel(UI_PANEL.COUPON_PANEL).GetComponent<CouponPanel>();
		kCoupon.input.value = "WRONG-CODE-0000-0000";
		Assert.True(UICamera.Click(kCoupon.transform.Find("OKButton").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("This coupon code is not valid.", kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		kUI.HidePanel(UI_PANEL.POPUP_PANEL);
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		kCoupon.input.value = "LDCOUPON-2026-GOLD";
		Assert.True(UICamera.Click(kCoupon.transform.Find("OKButton").gameObject));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 100 && kUI.GetPanel(UI_PANEL.COUPON_PANEL) == null);
	}

	// The ranking opens on the PVP ranking: the server's accounts by points, this account third. A row's view
	// shows that player's PVP team (Friend2002's two heroes), once the PVP tab is back after the other tabs:
	// the multi-PVP tab lists them by their multi-PVP points, the temple tab the temples' ranking (after an Earth
	// run to its first floor, the total tab lists this account alone, its own row with the same floors; the Aqua tab,
	// a temple not run, nobody).
	[Fact]
	public void RankingListsTheAccountsInOrder()
	{
		LD.EFImmortalLinkStart.Req kEarth = TempleRunStarted(110101);
		World.Send<LD.EFImmortalLinkStart.Ack>(kEarth);
		World.Send<LD.EFImmortalLinkStart.Ack>(kEarth);
		kGameManager.NetworkManager.SetImmortalGameEndInfo(World.Send<LD.EFImmortalGameEnd.Ack>(new LD.EFImmortalGameEnd.Req { attribute = kEarth.attribute }));
		RankingPanel kPanel = kUI.ShowPanel(UI_PANEL.RANKING_PANEL).GetComponent<RankingPanel>();
		World.Pump(() => kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>().Length == 5);
		string[] arrNicks = Array.ConvertAll(kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>(), k => k.topLabel.text);
		Assert.Equal(new[] { "Friend2005", "Friend2002", "Guest1001", "Guest2004", "Guest2003" }, arrNicks);
		Assert.Equal("Guest1001", kPanel.myRankRoot.GetComponentInChildren<PVPUserListItem>().topLabel.text);
		Assert.True(UICamera.Click(kPanel.transform.Find("Buttons/16,0").gameObject));
		World.Pump(() => kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>().Length == 5);
		Assert.Equal(new[] { "Honor : 1080", "Honor : 1040", "Honor : 1000", "Honor : 980", "Honor : 960" }, Array.ConvertAll(kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>(), k => k.botLabel.text));
		Assert.True(UICamera.Click(kPanel.transform.Find("Buttons/1,0").gameObject));
		World.WaitIdle();
		PVPUserListItem kRow = kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>().Single();
		Assert.Equal("Guest1001", kRow.topLabel.text);
		Assert.StartsWith("Floor 1[FFFFFF] / ", kRow.botLabel.text);
		Assert.Equal(kRow.botLabel.text, kPanel.myRankRoot.GetComponentInChildren<PVPUserListItem>().botLabel.text);
		Assert.True(UICamera.Click(kPanel.transform.Find("Buttons/1,2").gameObject));
		World.WaitIdle();
		Assert.Empty(kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>());
		Assert.True(UICamera.Click(kPanel.transform.Find("Buttons/6,0").gameObject));
		World.Pump(() => kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>().Length == 5);
		Assert.True(UICamera.Click(kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>()[1].transform.Find("button").gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.PVP_VIEW_PANEL) != null);
		UIGrid kTeam = kUI.GetPanel(UI_PANEL.PVP_VIEW_PANEL).GetComponent<PVPViewPanel>().viewOtherGroup.grid;
		World.Pump(() => kTeam.GetComponentsInChildren<Common_Character>().Length == 2);
	}

	// The collection lists the heroes; a hero's detail shows its skills and a skill its tooltip.
	[Fact]
	public void CollectionShowsAHerosSkillTooltip()
	{
		CollectionPanel kPanel = kUI.ShowPanel(UI_PANEL.COLLECTION_PANEL, 0).GetComponent<CollectionPanel>();
		Assert.True(UICamera.Click(kPanel.listGrid.transform.Find("101").gameObject));
		CollectionDetailPanel kDetail = kUI.GetPanel(UI_PANEL.COLLECTION_DETAIL_PANEL).GetComponent<CollectionDetailPanel>();
		Assert.True(UICamera.Click(kDetail.skillGrid.transform.Find("101002").gameObject));
		SkillTooltipPanel kTooltip = UnityEngine.Object.FindObjectOfType<SkillTooltipPanel>();
		Assert.Equal(new LDSkillProperty(101002, 1).SkillName, kTooltip.skillNameLabel.text);
	}
}
