using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The shop screens through the game's own panels against the game server stand-in: the tabs and goods
// from the table, a buy paid by the row's price, the shortage prompt on to the gold top-up, the weekly box's pull,
// a lucky box opened, the sale shop's offers, the bless and fund offers (closed back to the lobby).
public class ShopJobsTests : JobTests
{
	// The shop on a tab of server goods (as the tab click sets it), its n-th goods clicked.
	ShopPopupPanel ShowGoods(int iCategoryGroup, int iGoods)
	{
		// In the lobby scene, whose shop group holds the shop's NPC.
		World.EnterLobby();
		ShopPanel kShop = kGameManager.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, iCategoryGroup).GetComponent<ShopPanel>();
		// The shop's offers pop up over it as it opens: closed by their close button, as a user does.
		for (GameObject kOffer; (kOffer = kGameManager.UIManager.GetPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL)) != null; )
			Assert.True(UICamera.Click(kOffer.transform.Find("CloseButton").gameObject));
		// The first tab's goods go to the big cards' grid.
		Transform kGrid = iCategoryGroup == SHOP_CATEGORY_GROUP.DIA ? kShop.bigGrid.transform : kShop.grid.transform;
		World.Pump(() => kGrid.childCount > iGoods);
		Assert.True(UICamera.Click(kGrid.GetChild(iGoods).gameObject));
		return kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
	}

	[Fact]
	public void ShopTabListsTheTableGoodsAndABuyPaysTheRowPrice()
	{
		NetDataManager kNetData = kGameManager.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA), iEnergy = kNetData.GetEnergyCount();
		// The shop's first tab: three goods of category 1; the second, the Energy Drink, 50 energy for 5 gold.
		ShopPopupPanel kPopup = ShowGoods(SHOP_CATEGORY_GROUP.DIA, 1);
		Assert.Equal(3, kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_PANEL).GetComponent<ShopPanel>().bigGrid.transform.childCount);
		Assert.True(UICamera.Click(kPopup.shopBasePopup.buyButton));
		World.Pump(() => kNetData.GetEnergyCount() == iEnergy + 50);
		Assert.Equal(iGold - 5, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal(iDia, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
	}

	[Fact]
	public void ShortGoldShowsThePromptWhoseGoToShopOpensTheGoldTopUp()
	{
		// The potion crate costs 100,000 gold, more than the account holds.
		ShopPopupPanel kPopup = ShowGoods(SHOP_CATEGORY_GROUP.STUFF, 1);
		Assert.True(UICamera.Click(kPopup.shopBasePopup.buyButton));
		PopupPanel2 kPrompt = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal("Not enough Gold. Go to the Gold shop?", kPrompt.messageLabel.text);
		Assert.True(UICamera.Click(kPrompt.ButtonList[0]));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_POPUP_PANEL));
		// The gold shop counts its buys of the day down (the VIP row's 3) at 20 gems each, each buy paying 10%
		// more gold than the one before; past the last one the server's refusal shows the game's message.
		GoldShopPanel kGoldShop = kGameManager.UIManager.GetPanel(UI_PANEL.GOLD_SHOP_PANEL).GetComponent<GoldShopPanel>();
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		Assert.Equal("3 left", kGoldShop.leftCountLabel.text);
		for (int i = 0; i < 3; i++)
		{
			Assert.True(UICamera.Click(kGoldShop.buyButton));
			World.Pump(() => kGoldShop.leftCountLabel.text == (2 - i) + " left");
		}
		Assert.Equal(iGold + 10000 + 11000 + 12000, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal(iDia - 60, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		Assert.True(UICamera.Click(kGoldShop.buyButton));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Not available any more.", kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		Assert.Equal(iDia - 60, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
	}

	// A new ID's account holds its VIP grade's day counters as the seed holds them: its gold shop shows the day's
	// 3 buys (with no gems yet, a buy asks for the gem shop before it reaches the server).
	[Fact]
	public void NewAccountsGoldShopShowsTheDaysBuys()
	{
		World.LogIn("shop-newcomer");
		GoldShopPanel kGoldShop = kGameManager.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL).GetComponent<GoldShopPanel>();
		Assert.Equal("3 left", kGoldShop.leftCountLabel.text);
	}

	// Energy run short by playing (twelve starts of the first stage, 5 each of the seed's 60): the team panel's enter
	// shows the energy prompt, whose "go to shop" opens the energy top-up; a buy pays the row's 10 gems for its 50
	// energy, and the enter then starts the stage (its 5 spent).
	[Fact]
	public void ShortEnergyPromptOpensTheEnergyTopUpAndABuyLetsTheStageStart()
	{
		for (int i = 0; i < 12; i++)
			World.Send<LD.EFDungeonGameStart.Ack>(new LD.EFDungeonGameStart.Req { stageIdx = 100101 });
		World.EnterLobby();
		NetDataManager kNetData = kGameManager.NetdataManager;
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(100101);
		kGameManager.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(kStage.DungeonID));
		kGameManager.GamedataManager.SetSelectStageData(kStage);
		kGameManager.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, kStage).GetComponent<StageMapEnterPanel>().SelectEnter();
		EnterTeamPanel kTeam = kGameManager.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>();
		kTeam.SelectEnter();
		PopupPanel2 kPrompt = kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal("Not enough Energy. Go to the Energy shop?", kPrompt.messageLabel.text);
		Assert.True(UICamera.Click(kPrompt.ButtonList[0]));
		EnergyShopPanel kEnergyShop = kGameManager.UIManager.GetPanel(UI_PANEL.ENERGY_SHOP_PANEL).GetComponent<EnergyShopPanel>();
		Assert.Equal("5 left", kEnergyShop.leftCountLabel.text);
		Assert.True(UICamera.Click(kEnergyShop.buyButton));
		World.Pump(() => kNetData.GetEnergyCount() == 50);
		Assert.Equal(iDia - 10, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		// The buy counts down the shop's buys of the day on its label.
		Assert.Equal("4 left", kEnergyShop.leftCountLabel.text);
		kGameManager.UIManager.HidePanel(UI_PANEL.ENERGY_SHOP_PANEL);
		kTeam.SelectEnter();
		World.Pump(() => kNetData.GetEnergyCount() == 45);
		Assert.Equal(45, kNetData.GetEnergyCount());
	}

	// The lobby shows the weekly box's button once its goods come; the account's one free open (its VIP counter) pays
	// nothing; once its reveal ends the panel shows the next open, the paid one, which pays the open goods'
	// price (30 gems). Each open starts the reveal and wins one prize of the box.
	[Fact]
	public void WeeklyGachaFreePullOnlyOnceAndAPullPaysTheOpenPrice()
	{
		World.EnterLobby();
		GameObject kButton = kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().BtnArr[MainPanel.BTN_TYPE.WEEKLY_GACHA];
		Assert.True(kButton.activeSelf);
		long lDia = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()];
		Assert.True(UICamera.Click(kButton));
		WeeklyGachaPanel kGacha = kGameManager.UIManager.GetPanel(UI_PANEL.WEEKLY_GACHA_PANEL).GetComponent<WeeklyGachaPanel>();
		World.WaitIdle();
		Assert.True(UICamera.Click(kGacha.VIPFreeOpenButton));
		World.Pump(() => kNetData.GetWeeklyGachaBoxPickCount() == 1);
		Assert.False(kGacha.VIPFreeOpenButton.activeSelf);
		// The next free open comes within the week (its countdown in hours:minutes:seconds).
		World.Pump(() => kGacha.DescSubLabel.text.Contains("Next free open in "));
		Assert.InRange(int.Parse(System.Text.RegularExpressions.Regex.Match(kGacha.DescSubLabel.text, @"Next free open in (\d+):").Groups[1].Value), 1, 7 * 24);
		Assert.Equal("1 / 10", kGacha.GaugeLabel.text);
		Assert.True(UICamera.Click(kGacha.OpenButton));
		World.WaitIdle();
		// Two prizes of the box won (drawn by rate: gems among them come back on top).
		LD.EFShopGetSoulBoxGoods.Ack kBox = World.Send<LD.EFShopGetSoulBoxGoods.Ack>(new LD.EFShopGetSoulBoxGoods.Req());
		Assert.Equal(2, kBox.pickCount);
		long lWon = kBox.goodsList.FindAll(kGoods => kGoods.sold == 1 && kGoods.type == CURRENCY_TYPE.DIA).Sum(kGoods => (long)kGoods.count);
		Assert.Equal(lDia - 30 + lWon, World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()]);
	}

	// The weekly box's reset, asked and confirmed, pays its goods row's 50 gems and brings a new box, none of
	// its prizes won; with fewer gems than that, the reset button shows the game's shortage prompt.
	[Fact]
	public void WeeklyGachaResetPaysItsRowForANewBoxAndIsRefusedWhenShort()
	{
		World.Send<LD.EFShopBuySoulBoxGoods.Ack>(new LD.EFShopBuySoulBoxGoods.Req { free = 1 });
		World.EnterLobby();
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		WeeklyGachaPanel kGacha = kGameManager.UIManager.ShowPanel(UI_PANEL.WEEKLY_GACHA_PANEL).GetComponent<WeeklyGachaPanel>();
		World.WaitIdle();
		Assert.Equal(1, kNetData.GetWeeklyGachaBoxPickCount());
		Assert.True(UICamera.Click(kGacha.ResetButton));
		Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		World.Pump(() => kNetData.GetWeeklyGachaBoxPickCount() == 0);
		Assert.Equal(iDia - 50, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		// The gems spent below the reset's price on gold pouches (10 gems each).
		for (int iLeft = iDia - 50; iLeft >= 50;)
			iLeft = World.Send<LD.EFShopBuyGoods.Ack>(new LD.EFShopBuyGoods.Req { category = 1, idx = 1 }).asset.remain;
		World.Account();
		Assert.True(UICamera.Click(kGacha.ResetButton));
		Assert.Equal("Not enough Gems. Go to the Gems shop?", kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
	}

	// The seed's free opens of the lucky boxes taken by their goods rows, as the Free button sends them, so that
	// the ring stands on the paid boxes.
	static void FreeOpensTaken(params int[] arrGoods)
	{
		foreach (int iGoods in arrGoods)
			World.Send<LD.EFShopBuyGoods.Ack>(new LD.EFShopBuyGoods.Req { category = TableManager.GetGoodsByIndex(iGoods).Category, idx = iGoods });
	}

	// The lucky shop from the lobby's button, with the boxes' lookup table as the game's loading reads it from the CDN.
	LuckyBoxPanel OpenLuckyShop()
	{
		TableManager.LoadLookupTable(NJson.Decode<LD.LookUpTable>(File.ReadAllText(Directory.GetFiles(strCdnDir, "tables.*.json")[0])));
		Assert.True(UICamera.Click(kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().BtnArr[MainPanel.BTN_TYPE.LUCKY_SHOP]));
		return kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL).GetComponent<LuckyBoxPanel>();
	}

	// The lucky shop's ring turned by a drag on its middle from the gem box to the gold box, which is opened:
	// its row price (1,000 gold) paid, its item (one Potion) arrives and shows on the result card.
	[Fact]
	public void LuckyBoxTurnedByADragOpensForTheRowPriceAndShowsTheItem()
	{
		// The seed's two free gold opens taken first: the gold box is then the paid one.
		FreeOpensTaken(6001, 6001);
		LD.Account kAccount = World.EnterLobby();
		long lGold = kAccount.assets[CURRENCY_TYPE.GOLD.ToString()], lPotion = kAccount.items["4001"].count;
		LuckyBoxPanel kLucky = OpenLuckyShop();
		Assert.Equal("Gem Box", kLucky.TitleLabel.text);
		Assert.True(UICamera.Press(kLucky.MidBackObject, true) && UICamera.Drag(kLucky.MidBackObject, new Vector2(1f, 0f)));
		UICamera.Press(kLucky.MidBackObject, false);
		Assert.Equal("Gold Box", kLucky.TitleLabel.text);
		Assert.True(UICamera.Click(kLucky.BuyButton));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null);
		LD.Account kAfter = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		Assert.Equal(lGold - 1000, kAfter.assets[CURRENCY_TYPE.GOLD.ToString()]);
		Assert.Equal(lPotion + 1, kAfter.items["4001"].count);
		LuckyBoxResultItem kCard = kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL).GetComponentInChildren<LuckyBoxResultItem>();
		// The card is touched once it stands ready (the game's input block off).
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
		// One card offers no open-all: its label stands in its hidden button.
		Assert.False(kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL).GetComponent<LuckyBoxResultPanel>().AllOpenLabel.gameObject.activeInHierarchy);
		Assert.True(UICamera.Click(kCard.HideObj));
		World.Pump(() => kCard.ResultItemRoot.activeSelf);
		Assert.Equal("Potion", kCard.ResultItemRoot.GetComponentInChildren<Common_Item>().itemNameLabel.text);
	}

	// A fast drag on the lucky shop's ring steps it at once, and its end steps it no further: from the gem box to the
	// gold box.
	[Fact]
	public void LuckyBoxRingStepsOnceForAFastDrag()
	{
		World.EnterLobby();
		LuckyBoxPanel kLucky = OpenLuckyShop();
		Assert.Equal("Gem Box", kLucky.TitleLabel.text);
		Assert.True(UICamera.Press(kLucky.MidBackObject, true) && UICamera.Drag(kLucky.MidBackObject, new Vector2(8f, 0f)));
		UICamera.Press(kLucky.MidBackObject, false);
		Assert.Equal("Gold Box", kLucky.TitleLabel.text);
	}

	// The seed's two free gold opens (VIP counter 60) taken through the gold box's Free button: its Goods row of
	// price 0 pays a Potion each and no gold or gems, "Free opens left" counts down, and with none left the box is the
	// paid one.
	[Fact]
	public void FreeGoldOpensCostNothingCountDownAndLeaveThePaidBox()
	{
		LD.Account kAccount = World.EnterLobby();
		long lGold = kAccount.assets[CURRENCY_TYPE.GOLD.ToString()], lDia = kAccount.assets[CURRENCY_TYPE.DIA.ToString()], lPotion = kAccount.items["4001"].count;
		LuckyBoxPanel kLucky = OpenLuckyShop();
		Assert.True(UICamera.Press(kLucky.MidBackObject, true) && UICamera.Drag(kLucky.MidBackObject, new Vector2(1f, 0f)));
		UICamera.Press(kLucky.MidBackObject, false);
		for (int iLeft = 2; iLeft > 0; iLeft--)
		{
			Assert.Equal("Gold Box, Free opens left " + iLeft, kLucky.TitleLabel.text + ", " + kLucky.TimeTitleLabel.text + " " + kLucky.TimeLabel.text);
			Assert.True(UICamera.Click(kLucky.FreeButton));
			World.Pump(() => kUI.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null && kUI.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
			Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL).GetComponentInChildren<LuckyBoxResultItem>().HideObj));
			World.Pump(() => kUI.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
			Assert.True(UICamera.Click(Player.Display.Find("TouchNext")));
		}
		Assert.True(kLucky.BuyButton.activeSelf && !kLucky.FreeButton.activeSelf);
		LD.Account kAfter = World.Account();
		Assert.Equal(lGold, kAfter.assets[CURRENCY_TYPE.GOLD.ToString()]);
		Assert.Equal(lDia, kAfter.assets[CURRENCY_TYPE.DIA.ToString()]);
		Assert.Equal(lPotion + 2, kAfter.items["4001"].count);
	}

	// Once stage 2 (the UNLOCK_SUMMON_STONE stage) is won, the ring also holds the four special boxes, one of
	// which (affordable) it turns to; a pull of it pays its Goods row's 30 gems for one soul stone of the row's hero.
	[Fact]
	public void LuckyShopAfterStageTwoHoldsTheSpecialBoxesAndSellsTheirSoulStones()
	{
		World.EnterLobby();
		StageWon((long)TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);
		// The seed's free opens, which the ring turns to first, taken.
		FreeOpensTaken(6001, 6001, 6201, 6201);
		World.Account();
		LuckyBoxPanel kLucky = OpenLuckyShop();
		Assert.Equal(6, kLucky.JewelRoot.transform.childCount);
		RowDataContainer.Goods.DataSegment kGoods = TableManager.GetGoodsByIndex(Array.Find(new[] { 6401, 6501, 6601, 6701 }, iIndex => TableManager.GetGoodsByIndex(iIndex).Name == kLucky.TitleLabel.text));
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA), iStones = kNetData.GetCharacter(kGoods.ID).soulStone;
		Assert.True(UICamera.Click(kLucky.BuyButton));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null);
		Assert.Equal(iDia - 30, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		Assert.Equal(iStones + 1, kNetData.GetCharacter(kGoods.ID).soulStone);
	}

	// A buy button clicked on WELMEZA (billing set up): the buy goes to the store, which cancels it.
	void StoreCancels(GameObject kBuyButton)
	{
		SDK_PLATFORM_TYPE enPlatform = kGameManager.CurPlatformType;
		kGameManager.CurPlatformType = SDK_PLATFORM_TYPE.WELMEZA;
		kGameManager.IsInAppInitSucceed = true;
		try
		{
			World.WaitIdle();
			Assert.True(UICamera.Click(kBuyButton));
			World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
			Assert.Equal("The purchase was cancelled.", kGameManager.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
		}
		finally
		{
			kGameManager.CurPlatformType = enPlatform;
			kGameManager.IsInAppInitSucceed = false;
		}
		kGameManager.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
	}

	// Bless and fund open from the lobby's buttons over it and close back to it: bless by its close button,
	// the fund by the back key; the fund's buy on WELMEZA goes to the store, which cancels it. The shop's offers pop up
	// over it as it opens, the three-goods one first: its first Buy goes to the store too; nothing is paid.
	[Fact]
	public void SaleShopListsItsOffersAndBlessFundAndTheShopsOfferGoToTheStore()
	{
		// The offers run by date: the server's time, as the user login sets it (World.LogIn).
		SaleShopPanel kSale = kGameManager.UIManager.ShowPanel(UI_PANEL.SALE_SHOP_PANEL).GetComponent<SaleShopPanel>();
		Assert.Equal(2, kSale.Grid.transform.childCount);
		// Each offer's picture, named by its row, comes from the CDN.
		SaleShopItem[] arrOffers = kSale.Grid.GetComponentsInChildren<SaleShopItem>();
		Assert.Equal(new[] { "Sale_Gold_Pouch.png", "Sale_Energy_Drink.png" }, Array.ConvertAll(arrOffers, kOffer => Path.GetFileName(kOffer.TextureImg.GetComponent<DownloadTexture>().url)));
		World.Pump(() => Array.TrueForAll(arrOffers, kOffer => kOffer.TextureImg.mainTexture != null));
		kGameManager.UIManager.HidePanel(UI_PANEL.SALE_SHOP_PANEL);
		World.EnterLobby();
		MainPanel kMain = kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>();
		Assert.True(UICamera.Click(kMain.BtnArr[MainPanel.BTN_TYPE.BLESS]));
		ShopPeriodPanel kBless = kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_PERIOD_PANEL).GetComponent<ShopPeriodPanel>();
		Assert.Equal("Bless 30 days", kBless.nameLabel.text);
		Assert.True(UICamera.Click(kBless.closeButton));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_PERIOD_PANEL));
		Assert.NotNull(kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL));
		// The growth fund with its seven tiers, not yet bought.
		Assert.True(UICamera.Click(kMain.BtnArr[MainPanel.BTN_TYPE.FUND]));
		FundPanel kFund = kGameManager.UIManager.GetPanel(UI_PANEL.FUND_PANEL).GetComponent<FundPanel>();
		Assert.True(kFund.stateGroup[0].activeSelf);
		StoreCancels(kFund.stateGroup[0].transform.Find("BuyButton").gameObject);
		World.WaitIdle();
		Input.SimulateKeyDown(KeyCode.Escape);
		Engine.RunFrame(0.02f);
		Input.SimulateKeyUp(KeyCode.Escape);
		Engine.RunFrame(0.02f);
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.FUND_PANEL));
		Assert.NotNull(kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL));
		long lDia = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()];
		Assert.True(UICamera.Click(kMain.BtnArr[MainPanel.BTN_TYPE.SHOP]));
		InductionPaymentPanel kOffer = kGameManager.UIManager.GetPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL).GetComponent<InductionPaymentPanel>();
		Assert.Equal("5", kOffer.type0Button0.name);
		StoreCancels(kOffer.type0Button0.gameObject);
		// The cancel checks the shop's offers again: the one-goods offer shows, its Buy goes the same way, and none is left.
		kOffer = kGameManager.UIManager.GetPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL).GetComponent<InductionPaymentPanel>();
		Assert.True(kOffer.type1.activeSelf);
		StoreCancels(kOffer.type1Button);
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL));
		Assert.Equal(lDia, World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()]);
	}
}
