using System;
using System.IO;
using UnityEngine;
using Xunit;

// Growth jobs of the lobby through their own panels, logged in against the game server stand-in: a training slot,
// a spirit's level-up, a hero's spirit equipped and levelled up, a part's jewel socketed and enchanted, and an
// inventory jewel's enchant, a jewel tree planted and harvested.
public class GrowthJobsTests : JobTests
{
	public GrowthJobsTests()
	{
		World.EnterLobby();
	}

	// The open slot's join button, then a hero from the list: the hero trains in the slot.
	[Fact]
	public void TrainingSlotTakesThePickedHero()
	{
		TrainingPanel_N kPanel = kUI.ShowPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		World.Pump(() => !kPanel.cover.activeSelf);
		TrainingListItem kSlot = kPanel.trainingGrid.transform.FindChild("0").GetComponent<TrainingListItem>();
		Assert.True(kSlot.emptyGroup.activeSelf);
		kSlot.SelectJoin();
		Assert.True(UICamera.Click(kPanel.characterGrid.transform.FindChild("102").gameObject));
		World.Pump(() => kSlot.selectGroup.activeSelf);
		Assert.Same(kNetData.GetCharacter(102), kSlot.character);
	}

	// The level-up view, another spirit ticked, its button: the spirit rises a level, the ticked one is used up.
	[Fact]
	public void SpiritLevelUpUsesTheTickedSpirit()
	{
		SpiritAdminPanel kPanel = kUI.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, kNetData.GetAccSpirit(5001)).GetComponent<SpiritAdminPanel>();
		kPanel.SelectCenterButton();
		foreach (Common_SpiritSimple kCell in kPanel.SpiritWarpcotent.GetComponentsInChildren<Common_SpiritSimple>())
			if (kCell.spiritInfo.gid == 5002)
				Assert.True(UICamera.Click(kCell.gameObject));
		kPanel.SelectLeftButton();
		World.Pump(() => kUI.GetPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL).GetComponent<SpiritDirectionPanel>().BgCollider));
		Assert.Equal(2, kNetData.GetAccSpirit(5001).level);
		Assert.Equal("3 / 100", kPanel.SpiritCount.text);
	}

	// The hero's spirit view: a spirit picked and equipped (it leaves the inventory), then levelled up with another one
	// burnt (its Give_Exp reaches level 2 of Spirit_Level).
	[Fact]
	public void HeroSpiritIsEquippedAndLevelledUp()
	{
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(102), CharacterDetailPanel.CharacterDetailPanelType.LevelInfo).GetComponent<CharacterDetailPanel>();
		kDetail.SetRightSpiritSetting();
		CharacterDetailSettingSpirit kSpirit = kDetail.SettingSpirit;
		Assert.True(UICamera.Click(kSpirit.SpiritWarpcotent.GetComponentInChildren<Common_SpiritSimple>().gameObject));
		Assert.True(UICamera.Click(kSpirit.CenterButton.gameObject));
		World.Pump(() => kNetData.GetCharacter(102).spirit != null && kNetData.GetCharacter(102).spirit.gid != 0);
		Assert.Null(kNetData.GetAccSpirit(kNetData.GetCharacter(102).spirit.gid));
		kDetail.SetRightSpiritSetting();
		Assert.True(UICamera.Click(kSpirit.LeftButton.gameObject));
		Assert.True(UICamera.Click(kSpirit.SpiritWarpcotent.GetComponentInChildren<Common_SpiritSimple>().gameObject));
		Assert.True(UICamera.Click(kSpirit.LeftButton.gameObject));
		World.Pump(() => kNetData.GetCharacter(102).spirit.level == 2);
		Assert.Equal(2, kNetData.GetAccSpiritList().Count);
	}

	// A part's jewel view: the first jewel socketed into hero 101's weapon, then enchanted with the second one burnt (its
	// Point reaches level 1, its NeedUpgradeGold of 100 paid).
	[Fact]
	public void PartJewelIsSocketedAndEnchanted()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(101), CharacterDetailPanel.CharacterDetailPanelType.LevelInfo).GetComponent<CharacterDetailPanel>();
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		kDetail.Equipment.InfoObject.SettingJewelryClicked();
		CharacterDetailEquipmentSettingJewelry kJewels = kDetail.Equipment.SettingJewelryObject;
		Common_JewelSimple[] aCells = kJewels.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>();
		Assert.True(UICamera.Click(Array.Find(aCells, kCell => kCell.JewelInfo.gid == 6001).gameObject));
		Assert.True(UICamera.Click(kJewels.CenterButton.gameObject));
		World.Pump(() => kNetData.GetCharacterEquip(101, 1).jewel.gid == 6001);
		Assert.True(UICamera.Click(kJewels.LeftButton.gameObject));
		aCells = kJewels.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>();
		Assert.True(UICamera.Click(Array.Find(aCells, kCell => kCell.JewelInfo.gid == 6002).gameObject));
		Assert.True(UICamera.Click(kJewels.LeftCostButton.gameObject));
		World.Pump(() => kNetData.GetCharacterEquip(101, 1).jewel.level == 1);
		Assert.Equal(iGold - 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The enchant view of an inventory jewel, another jewel ticked, its button: the jewel rises a level, the other is used up.
	[Fact]
	public void JewelEnchantUsesTheTickedJewel()
	{
		JewelAdminPanel kPanel = kUI.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, kNetData.GetAccJewel(6001)).GetComponent<JewelAdminPanel>();
		kPanel.CenterButtonClicked();
		foreach (Common_JewelSimple kCell in kPanel.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>())
			if (kCell.JewelInfo.gid == 6002)
				Assert.True(UICamera.Click(kCell.gameObject));
		kPanel.LeftButtonClicked();
		World.Pump(() => kUI.GetPanel(UI_PANEL.JEWEL_DIRECTION_PANEL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.JEWEL_DIRECTION_PANEL).GetComponent<JewelDirectionPanel>().BgCollider));
		Assert.Equal(1, kNetData.GetAccJewel(6001).level);
		Assert.Equal("3 / 100", kPanel.JewelryCount.text);
	}

	// The forest's first tree planted for its JewelTree row's 1000 gold, then harvested at once (past the 3 s the tree
	// ignores taps after a buy) for the price of the minutes left (JewelTreePrice minute 1: 20 gold): the level 1 row's
	// one or two jewels arrive.
	[Fact]
	public void JewelTreeIsPlantedAndHarvestedAtOnce()
	{
		// The trees' times count from the server's clock, which the login panel's EFUserLogin sets (left out by World).
		kNetData.SetServerTime(World.Send<LD.EFHeartBeat.Ack>(new LD.EFHeartBeat.Req()).serverTime);
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD), iJewels = kNetData.GetAccJewelList().Count;
		JewelForestPanel kPanel = kUI.ShowPanel(UI_PANEL.JEWEL_FOREST_PANEL).GetComponent<JewelForestPanel>();
		World.Pump(() => kPanel.JewelTreeRootArray[0].GetComponentInChildren<Common_JewelTreeItem>() != null);
		Common_JewelTreeItem kTree = kPanel.JewelTreeRootArray[0].GetComponentInChildren<Common_JewelTreeItem>();
		Assert.True(UICamera.Click(kTree.Button));
		Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		World.Pump(() => kTree.CurrencyButton.activeSelf);
		Assert.Equal(iGold - 1000, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		float fBought = Time.realtimeSinceStartup;
		World.Pump(() => Time.realtimeSinceStartup - fBought > 3f);
		Assert.True(UICamera.Click(kTree.CurrencyButton));
		World.Pump(() => kNetData.GetAccJewelList().Count > iJewels);
		Assert.InRange(kNetData.GetAccJewelList().Count, iJewels + 1, iJewels + 2);
		Assert.Equal(iGold - 1020, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}
}
