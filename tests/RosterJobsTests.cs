using System;
using UnityEngine;
using Xunit;

// Roster, inventory and currency top-up jobs through their own panels, logged in against the game server stand-in.
public class RosterJobsTests : JobTests
{
	// The inventory tab of the hero list, an item's sell button, the sell panel's button: the item is sold for gold.
	[Fact]
	public void InventoryItemIsSoldForGold()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		CharacterListPanel kList = kUI.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
		kList.ChangeListType(CharacterListPanel.CharacterListTabType.INVEN);
		Common_ItemSimple kRow = Array.Find(kList.ItemListParent.GetComponentsInChildren<Common_ItemSimple>(true), c => c.ItemInfo != null && c.ItemInfo.idx == 4001);
		kRow.SellButtonClicked();
		ItemSellPanel kSell = kUI.GetPanel(UI_PANEL.ITEM_SELL_PANEL).GetComponent<ItemSellPanel>();
		Assert.True(UICamera.Click(kSell.sellButton));
		World.Pump(() => kNetData.GetAccItemCountByItemID(4001) == 4);
		Assert.Equal(iGold + 10, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal("4", kSell.sellSliderMaxLabel.text);
	}

	// The gold shop's buy button: the gold row's diamonds are paid and its gold gained.
	[Fact]
	public void GoldShopBuysGoldWithDiamonds()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		GoldShopPanel kPanel = kUI.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL).GetComponent<GoldShopPanel>();
		Assert.Equal("x 10,000", kPanel.goldCountLabel.text);
		Assert.True(UICamera.Click(kPanel.buyButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold + 10000);
		Assert.Equal(iDia - 20, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		Assert.Equal("+10,000", kPanel.buyEffCountLabel.text);
		Assert.True(kPanel.buyEffIconSprite.GetComponent<TweenScale>().enabled);
	}
}
