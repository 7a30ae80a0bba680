using System;
using System.IO;
using UnityEngine;
using Xunit;

// The shop screens through the game's own panels against the game server stand-in (issue 27): the tabs and goods
// from the table, a buy paid by the row's price, the shortage prompt on to the gold top-up, the weekly box's pull,
// a lucky box opened, the sale shop's offers, the bless and fund offers.
public class ShopJobsTests : JobTests
{
	// The shop on a tab of server goods (as the tab click sets it), its n-th goods clicked.
	ShopPopupPanel ShowGoods(int iCategoryGroup, int iGoods)
	{
		// In the lobby scene, whose shop group holds the shop's NPC.
		World.EnterLobby();
		ShopPanel kShop = kGameManager.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, iCategoryGroup).GetComponent<ShopPanel>();
		World.Pump(() => kShop.grid.transform.childCount > iGoods);
		Assert.True(UICamera.Click(kShop.grid.transform.GetChild(iGoods).gameObject));
		return kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
	}

	[Fact]
	public void ShopTabListsTheTableGoodsAndABuyPaysTheRowPrice()
	{
		NetDataManager kNetData = kGameManager.NetdataManager;
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		// The resource tab: three goods of category 25; the first, 5000 gold for 15 gems.
		ShopPopupPanel kPopup = ShowGoods(SHOP_CATEGORY_GROUP.RESOURCE, 0);
		Assert.Equal(3, kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_PANEL).GetComponent<ShopPanel>().grid.transform.childCount);
		Assert.True(UICamera.Click(kPopup.shopBasePopup.buyButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 5000);
		Assert.Equal(iDia - 15, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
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
		Assert.NotNull(kGameManager.UIManager.GetPanel(UI_PANEL.GOLD_SHOP_PANEL));
		Assert.Null(kGameManager.UIManager.GetPanel(UI_PANEL.SHOP_POPUP_PANEL));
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
		Assert.True(UICamera.Click(kGameManager.UIManager.GetPanel(UI_PANEL.ENERGY_SHOP_PANEL).GetComponent<EnergyShopPanel>().buyButton));
		World.Pump(() => kNetData.GetEnergyCount() == 50);
		Assert.Equal(iDia - 10, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		kGameManager.UIManager.HidePanel(UI_PANEL.ENERGY_SHOP_PANEL);
		kTeam.SelectEnter();
		World.Pump(() => kNetData.GetEnergyCount() == 45);
		Assert.Equal(45, kNetData.GetEnergyCount());
	}

	// The lobby shows the weekly box's button once its goods come; the box's open pays the open goods' price (30 gems),
	// starts the reveal and wins one prize of the box.
	[Fact]
	public void WeeklyGachaButtonShowsAndAPullPaysTheOpenPrice()
	{
		World.EnterLobby();
		GameObject kButton = kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().BtnArr[MainPanel.BTN_TYPE.WEEKLY_GACHA];
		Assert.True(kButton.activeSelf);
		long lDia = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()];
		Assert.True(UICamera.Click(kButton));
		WeeklyGachaPanel kGacha = kGameManager.UIManager.GetPanel(UI_PANEL.WEEKLY_GACHA_PANEL).GetComponent<WeeklyGachaPanel>();
		Assert.True(UICamera.Click(kGacha.OpenButton));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null);
		// One prize of the box won (drawn by rate: gems among them come back on top).
		LD.EFShopGetSoulBoxGoods.Ack kBox = World.Send<LD.EFShopGetSoulBoxGoods.Ack>(new LD.EFShopGetSoulBoxGoods.Req());
		LD.EFShopGetGoods.Ack.Goods kWon = kBox.goodsList.Find(kGoods => kGoods.sold == 1);
		Assert.Equal(1, kBox.pickCount);
		Assert.Equal(lDia - 30 + (kWon.type == CURRENCY_TYPE.DIA ? kWon.count : 0), World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account.assets[CURRENCY_TYPE.DIA.ToString()]);
	}

	// The lucky shop's focused gem box opened: its row price (30 gems) paid, its item (one Iron Ore) arrives and shows on
	// the result card.
	[Fact]
	public void LuckyBoxOpenPaysTheRowPriceAndShowsTheItem()
	{
		// The boxes' lookup table, as the game's loading reads it from the CDN.
		TableManager.LoadLookupTable(NJson.Decode<LD.LookUpTable>(File.ReadAllText(Directory.GetFiles(strCdnDir, "tables.*.json")[0])));
		LD.Account kAccount = World.EnterLobby();
		long lDia = kAccount.assets[CURRENCY_TYPE.DIA.ToString()], lOre = kAccount.items["4101"].count;
		Assert.True(UICamera.Click(kGameManager.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().BtnArr[MainPanel.BTN_TYPE.LUCKY_SHOP]));
		Assert.True(UICamera.Click(kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL).GetComponent<LuckyBoxPanel>().BuyButton));
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null);
		LD.Account kAfter = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		Assert.Equal(lDia - 30, kAfter.assets[CURRENCY_TYPE.DIA.ToString()]);
		Assert.Equal(lOre + 1, kAfter.items["4101"].count);
		LuckyBoxResultItem kCard = kGameManager.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL).GetComponentInChildren<LuckyBoxResultItem>();
		// The card is touched once it stands ready (the game's input block off).
		World.Pump(() => kGameManager.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
		Assert.True(UICamera.Click(kCard.HideObj));
		World.Pump(() => kCard.ResultItemRoot.activeSelf);
		Assert.Equal("Iron Ore", kCard.ResultItemRoot.GetComponentInChildren<Common_Item>().itemNameLabel.text);
	}

	[Fact]
	public void SaleShopListsItsOffersAndBlessAndFundOpen()
	{
		// The offers run by date: the server's time, as the user login sets it (World.LogIn).
		SaleShopPanel kSale = kGameManager.UIManager.ShowPanel(UI_PANEL.SALE_SHOP_PANEL).GetComponent<SaleShopPanel>();
		Assert.Equal(2, kSale.Grid.transform.childCount);
		kGameManager.UIManager.HidePanel(UI_PANEL.SALE_SHOP_PANEL);
		ShopPeriodPanel kBless = kGameManager.UIManager.ShowPanel(UI_PANEL.SHOP_PERIOD_PANEL).GetComponent<ShopPeriodPanel>();
		Assert.Equal("Bless 30 days", kBless.nameLabel.text);
		kGameManager.UIManager.HidePanel(UI_PANEL.SHOP_PERIOD_PANEL);
		// The growth fund with its seven tiers, not yet bought.
		Assert.NotNull(kGameManager.UIManager.ShowPanel(UI_PANEL.FUND_PANEL));
		Assert.True(kGameManager.UIManager.GetPanel(UI_PANEL.FUND_PANEL).GetComponent<FundPanel>().stateGroup[0].activeSelf);
	}
}
