using System;
using System.IO;
using UnityEngine;
using Xunit;

// Daily quests, achievements and events through their lobby panels against the game server stand-in.
public class DailyJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-daily-" + Guid.NewGuid().ToString("N"));
	readonly UIManager kUI;
	readonly LD.EFClientLogin.Ack kLogin;

	public DailyJobsTests()
	{
		World.Start();
		kUI = Singleton<GameManager>.instance.UIManager;
		kServer = World.Serve(strCdnDir);
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		kLogin = World.Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" });
		kNetData.SetSessionKey(kLogin.appSessionKey);
		kNetData.SetAccount(World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account);
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository();
	}

	// The list comes back with the quest achieved; the claim-all button takes its reward (its reward row: 100 gold)
	// and the row shows it done.
	[Fact]
	public void DailyQuestRewardIsClaimedFromThePanel()
	{
		int iGold = Singleton<GameManager>.instance.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD);
		DailyQuestPanel kPanel = kUI.ShowPanel(UI_PANEL.DAILY_QUEST_PANEL).GetComponent<DailyQuestPanel>();
		DailyQuestItem kItem = kPanel.dailyQuestGrid.GetComponentInChildren<DailyQuestItem>();
		World.Pump(() => kItem.RewardButton.activeSelf);
		Assert.Equal("Clear 3 stages(3/3)", kItem.TitleLabel.text);
		Assert.True(UICamera.Click(kPanel.AllReceiveButton));
		World.Pump(() => kItem.CompleteImage.activeSelf);
		Assert.False(kPanel.AllReceiveButton.collider.enabled);
		Assert.Equal(iGold + 100, Singleton<GameManager>.instance.NetdataManager.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The dungeon tab shows the achievement reached, marked new; its reward button takes it and the row shows it done.
	[Fact]
	public void AchievementRewardIsClaimedFromTheList()
	{
		AchievementPanel kPanel = kUI.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL).GetComponent<AchievementPanel>();
		Assert.True(UICamera.Click(kPanel.DugeonTab.gameObject));
		AchievementItem kItem = null;
		World.Pump(() => (kItem = kPanel.warpContent.GetComponentInChildren<AchievementItem>()).RewardButton.activeSelf);
		Assert.Equal("5 / 5", kItem.ProgressLabel.text);
		Assert.NotNull(kPanel.DugeonTab.transform.FindChild("NewObject"));
		Assert.True(UICamera.Click(kItem.RewardButton));
		World.Pump(() => kPanel.warpContent.GetComponentInChildren<AchievementItem>().CompleteGroup.activeSelf);
		Assert.Null(kPanel.DugeonTab.transform.FindChild("NewObject"));
	}

	// The CDN's event, done and not yet rewarded, is listed and shown; its reward is taken and it leaves the list.
	[Fact]
	public void EventRewardIsTakenFromTheEventList()
	{
		GameManager kGame = Singleton<GameManager>.instance;
		kGame.NetdataManager.SetServerTime(World.Send<LD.EFUserLogin.Ack>(new LD.EFUserLogin.Req { userKey = "guest01" }).serverTime);
		kGame.NetdataManager.SetServerGroup(NJson.Decode<LD.ServerGroup>(File.ReadAllText(Path.Combine(strCdnDir, "groups." + kLogin.serverGroupVersion + ".json"))));
		kGame.EventManager.SetEventVersion(kLogin.eventVersion);
		World.Pump(() => kGame.EventManager.eventData.data.Count > 0);
		EventMainPanel kPanel = kUI.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL).GetComponent<EventMainPanel>();
		World.Pump(() => kPanel.selectEventItem != null);
		Assert.True(kPanel.eventRewardGroup.rewardButton.isEnabled);
		kPanel.eventRewardGroup.SelectReward();
		World.Pump(() => !kPanel.eventRewardGroup.rewardButton.isEnabled);
		World.Pump(() => kPanel.grid.transform.childCount == 0);
		Assert.False(kPanel.eventInfoGroup.activeSelf);
	}

	// Issue 26: the event screen's coupon takes a good code once (its reward row's gold arrives) and shows UNKNOWN_COUPON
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

	// Issue 26: the ranking opens on the PVP ranking: the server's accounts by points, this account second.
	[Fact]
	public void RankingListsTheAccountsInOrder()
	{
		RankingPanel kPanel = kUI.ShowPanel(UI_PANEL.RANKING_PANEL).GetComponent<RankingPanel>();
		World.Pump(() => kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>().Length == 3);
		string[] arrNicks = Array.ConvertAll(kPanel.rankWrapContent.GetComponentsInChildren<PVPUserListItem>(), k => k.topLabel.text);
		Assert.Equal(new[] { "Friend2002", "Guest1001", "Guest2004" }, arrNicks);
		Assert.Equal("Guest1001", kPanel.myRankRoot.GetComponentInChildren<PVPUserListItem>().topLabel.text);
	}

	// Issue 26: the collection lists the heroes; a hero's detail shows its skills and a skill its tooltip.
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
