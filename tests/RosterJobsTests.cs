using System;
using System.IO;
using UnityEngine;
using Xunit;

// Roster, inventory and currency top-up jobs through their own panels, logged in against the game server stand-in.
public class RosterJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-roster-" + Guid.NewGuid().ToString("N"));
	readonly NetDataManager kNetData;
	readonly UIManager kUI;

	public RosterJobsTests()
	{
		World.Start();
		kNetData = Singleton<GameManager>.instance.NetdataManager;
		kUI = Singleton<GameManager>.instance.UIManager;

		kServer = World.Serve(strCdnDir);
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		World.LogIn();
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository();
	}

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

	// The energy shop's buy button: the energy row's diamonds are paid and its energy gained.
	[Fact]
	public void EnergyShopBuysEnergyWithDiamonds()
	{
		int iEnergy = kNetData.GetEnergyCount(), iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		EnergyShopPanel kPanel = kUI.ShowPanel(UI_PANEL.ENERGY_SHOP_PANEL).GetComponent<EnergyShopPanel>();
		Assert.True(UICamera.Click(kPanel.buyButton));
		World.Pump(() => kNetData.GetEnergyCount() == iEnergy + 50);
		Assert.Equal(iDia - 10, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		Assert.True(kPanel.buyEffIconSprite.GetComponent<TweenScale>().enabled);
	}
}
