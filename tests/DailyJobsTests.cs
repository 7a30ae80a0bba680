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
}
