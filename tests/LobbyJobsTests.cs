using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Lobby jobs through the game's own panels against the game server stand-in: the nickname change, the main
// quest step and the shop's purchase path (an in-app product stays unpaid).
public class LobbyJobsTests : JobTests
{
	[Fact]
	public void NicknameChangePanelRenamesTheAccount()
	{
		UIManager kUIManager = Singleton<GameManager>.instance.UIManager;
		NicknameChangePanel kPanel = kUIManager.ShowPanel(UI_PANEL.NICKNAME_CHANGE_PANEL).GetComponent<NicknameChangePanel>();
		Engine.RunFrame(0.02f);
		Assert.True(UICamera.Type(kPanel.nickInput.gameObject, "Hero"));
		Assert.True(UICamera.Click(kPanel.checkButton));
		// The server finds the name free: the panel says so, and only then does OK send the change.
		World.Pump(() => kPanel.nickDescriptionLabel.text == TableManager.ParseUICode("AO_UI_47", true));
		Assert.True(UICamera.Click(kPanel.okButton));
		World.Pump(() => Singleton<GameManager>.instance.NetdataManager.GetNickName() == "Hero");
		Assert.Null(kUIManager.GetPanel(UI_PANEL.NICKNAME_CHANGE_PANEL));
	}

	// The seed's quest step told in the lobby (quest 2, step 1) moves on to the step that sends the player to the Boar
	// Den: the lobby no longer tells it, the stage's last link cleared (GameBase.LinkClear) does, and its
	// end rewards the quest.
	[Fact]
	public void MainQuestStepIsToldAndRewarded()
	{
		QuestManager kQuests = Singleton<GameManager>.instance.QuestManager;
		UIManager kUIManager = Singleton<GameManager>.instance.UIManager;
		int iEnded = 0;
		kQuests.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, (bRefresh, iQuest, iStep) => ++iEnded);
		QuestPanel kPanel = kUIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>();
		Assert.Equal("Your heroes are ready.", kPanel.LeftTextLabel.text);
		kPanel.SelectSkip();
		World.Pump(() => iEnded == 1);
		Assert.Equal(2, Singleton<GameManager>.instance.NetdataManager.GetQuest().value1);
		Assert.False(kQuests.CheckMainQuest());

		kQuests.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, (bRefresh, iQuest, iStep) => ++iEnded, 100102, 2, 1);
		kPanel = kUIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>();
		Assert.Equal("Enter the forest from the battle map.", kPanel.RightTextLabel.text);
		kPanel.SelectSkip();
		World.Pump(() => iEnded == 2);
		Assert.Equal(3, Singleton<GameManager>.instance.NetdataManager.GetQuest().idx);
		Assert.Null(kUIManager.GetPanel(UI_PANEL.QUEST_PANEL));
	}

	// A new ID sees the server's other players, as the seed account does, and holds its own copy of the seed's bingo
	// board with every cell unmarked: its sanctum names an opponent, its PVP list holds the seed's players, and its full
	// tickets start a fight with either.
	[Fact]
	public void NewAccountSeesTheOtherPlayersAndTheSeedsBingoBoardUnmarked()
	{
		long[] arrPlayers = World.Send<LD.EFPvPBattleList.Ack>(new LD.EFPvPBattleList.Req()).members.Select(k => k.uid).ToArray();
		string[] arrCells = World.Send<LD.EFBingoInfo.Ack>(new LD.EFBingoInfo.Req()).boardList.SelectMany(k => k).Select(k => k.type + "," + k.value + "," + k.count + ",0").ToArray();
		World.LogIn("players-newcomer");
		LD.EFSanctumList.Ack kSanctum = World.Send<LD.EFSanctumList.Ack>(new LD.EFSanctumList.Req());
		Assert.NotNull(kSanctum.opponent.nick);
		Assert.Equal("success", World.Send<LD.EFSanctumStart.Ack>(new LD.EFSanctumStart.Req { stageIdx = 400101, opUid = kSanctum.opponent.uid }).result);
		Assert.Equal(arrPlayers, World.Send<LD.EFPvPBattleList.Ack>(new LD.EFPvPBattleList.Req()).members.Select(k => k.uid));
		Assert.Equal((int)TableManager.GetFixCByParameter("PVP_DAY_ENTER_COUNT").Value - 1, World.Send<LD.EFPvPGameStart.Ack>(new LD.EFPvPGameStart.Req { stageIdx = 170101, opponent = arrPlayers[1], currency = CURRENCY_TYPE.PVP_TICKET }).ticket);
		Assert.Equal(arrCells, World.Send<LD.EFBingoInfo.Ack>(new LD.EFBingoInfo.Req()).boardList.SelectMany(k => k).Select(k => k.type + "," + k.value + "," + k.count + "," + k.enable));
	}

	// A new account's lobby opens the first guide's told steps; the last one done moves the guide value on.
	[Fact]
	public void NewAccountsLobbyShowsTheFirstGuideStep()
	{
		TutorialPanel kPanel = NewAccountsGuide();
		Assert.True(UICamera.Click(kPanel.DescBack));
		World.Pump(() => kPanel.DescLabel.text == "Your heroes wait on the battle map.");
		World.Pump(() => Singleton<GameManager>.instance.NetdataManager.GetGuide() == 1);
	}

	[Fact]
	public void GoodsBoughtFromTheShopPopupArePaidAndGained()
	{
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		ShopPopupPanel kPopup = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
		// The gold pouch: 1000 gold for 10 diamonds.
		kPopup.SetGoodsData(TableManager.GetGoodsByIndex(1), SHOP_CATEGORY_GROUP.RESOURCE);
		Assert.True(UICamera.Click(kPopup.shopBasePopup.buyButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 1000);
		Assert.Equal(iDia - 10, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
	}

	[Fact]
	public void InAppPurchaseWithoutPaymentIsCancelledAndGrantsNothing()
	{
		GameManager kGameManager = Singleton<GameManager>.instance;
		SDK_PLATFORM_TYPE enPlatform = kGameManager.CurPlatformType;
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.WELMEZA;
		kGameManager.IsInAppInitSucceed = true;
		try
		{
			int iDia = kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.DIA);
			ShopPopupPanel kPopup = kGameManager.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
			kPopup.SetGoodsData(TableManager.GetGoodsByIndex(5), SHOP_CATEGORY_GROUP.DIA);
			Assert.True(UICamera.Click(kPopup.shopBasePopup.buyButton));
			// The check goes to the server, the purchase to the store, which cancels it: the indicator closes.
			Assert.NotNull(kGameManager.UIManager.GetPanel(UI_PANEL.INDICATOR_PANEL));
			World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.INDICATOR_PANEL) == null);
			Assert.Equal(iDia, kGameManager.NetdataManager.GetCurrency(CURRENCY_TYPE.DIA));
			// The game's own message says so.
			Assert.Equal("The purchase was cancelled.", kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		}
		finally
		{
			kGameManager.CurPlatformType = enPlatform;
			kGameManager.IsInAppInitSucceed = false;
		}
	}

	// A nickname another ID holds (the seed account's) is found taken by a second ID's check: the panel says so
	// with the game's message.
	[Fact]
	public void NicknameAnotherIdHoldsIsRefused()
	{
		string strHeld = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		World.LogIn("second-id");
		NicknameChangePanel kPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NICKNAME_CHANGE_PANEL).GetComponent<NicknameChangePanel>();
		Engine.RunFrame(0.02f);
		Assert.True(UICamera.Type(kPanel.nickInput.gameObject, strHeld));
		Assert.True(UICamera.Click(kPanel.checkButton));
		World.Pump(() => kPanel.nickDescriptionLabel.text == TableManager.ParseUICode("AO_UI_6", true));
		Assert.Equal("This nickname cannot be used.", kPanel.nickDescriptionLabel.text);
	}

	// The quest reward is paid for the quest the account is on, once: the seed's quest paid from another
	// device (the account now on the next quest there), this one's guide still tells its last step at the Boar Den;
	// its skip asks the reward again, which is refused with the game's message, and the gold stays.
	[Fact]
	public void QuestRewardIsPaidOnce()
	{
		QuestManager kQuests = Singleton<GameManager>.instance.QuestManager;
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		kQuests.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, (bRefresh, iQuest, iStep) => { });
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>().SelectSkip();
		World.Pump(() => kNetData.GetQuest().value1 == 2);
		World.Send<LD.EFQuestReward.Ack>(new LD.EFQuestReward.Req { idx = 2 });
		kQuests.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, (bRefresh, iQuest, iStep) => { }, 100102, 2, 1);
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>().SelectSkip();
		World.Pump(() => Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Not available any more.", Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		Assert.Equal(iGold, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The guide's skip saves the step and closes the dialogue. The new account's hero list then shows the Priest it
	// lacks at its SoulStone row's 10 stones, and his summon takes no click.
	[Fact]
	public void GuideSkipSavesTheStepAndClosesTheDialogue()
	{
		Assert.True(UICamera.Click(NewAccountsGuide().SkipButton));
		World.Pump(() => Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null);
		Assert.Equal(1, Singleton<GameManager>.instance.NetdataManager.GetGuide());
		CharacterDetailLevelInfo kPriest = DetailFromList("103").LevelInfo;
		Assert.Equal("0 / 10", kPriest.SoulStoneValue.text);
		Assert.False(UICamera.Click(kPriest.EvolutionButton.gameObject));
	}

	// Launched on the WELMEZA platform, the lobby asks the platform's notice service (this server, as the
	// launch's zone lookup names it) for its image notices: the first shows, its picture served; its next button shows
	// the second.
	[Fact]
	public void WelmezaLobbyShowsItsNoticesOneByOne()
	{
		World.Launch("CurPlatformType=WELMEZA");
		World.Pump(() => kUI.GetPanel(UI_PANEL.LOGIN_PANEL) != null);
		World.EnterLobby();
		World.Pump(() => kUI.GetPanel(UI_PANEL.NOTICE_POPUP_PANEL) != null);
		NoticePopupPanel kNotice = kUI.GetPanel(UI_PANEL.NOTICE_POPUP_PANEL).GetComponent<NoticePopupPanel>();
		Assert.Equal(kGameManager.PluginManager.GetWelmezaNoticeInfo(0).imagePath, kNotice.UrlTexture.GetComponent<DownloadTexture>().url);
		World.Pump(() => kNotice.UrlTexture.GetComponent<UITexture>().mainTexture != null);
		Assert.True(UICamera.Click(kNotice.transform.Find("RightButton").gameObject));
		World.Pump(() => kNotice.UrlTexture.GetComponent<DownloadTexture>().url == kGameManager.PluginManager.GetWelmezaNoticeInfo(1).imagePath);
	}
}
