using System;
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

	// The training screen (open once its cover is gone), a slot showing its join or not.
	TrainingListItem TrainingSlot(string strSlot, bool bJoinShown)
	{
		TrainingPanel_N kPanel = kUI.ShowPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		World.Pump(() => !kPanel.cover.activeSelf);
		TrainingListItem kSlot = kPanel.trainingGrid.transform.FindChild(strSlot).GetComponent<TrainingListItem>();
		Assert.Equal(bJoinShown, kSlot.emptyGroup.activeInHierarchy);
		return kSlot;
	}

	// The open slot's join, then a hero from the list.
	TrainingListItem JoinTraining(string strSlot, string strHero)
	{
		TrainingListItem kSlot = TrainingSlot(strSlot, true);
		kSlot.SelectJoin();
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>().characterGrid.transform.FindChild(strHero).gameObject));
		return kSlot;
	}

	// The open slot's join button, then a hero from the list: the hero trains in the slot. The slot's upgrade button, the
	// popup's: the slot rises to level 2 for its Training row's 3,000 gold, and with no row above it offers no upgrade.
	[Fact]
	public void TrainingSlotTakesThePickedHeroAndIsUpgraded()
	{
		TrainingListItem kSlot = JoinTraining("0", "102");
		World.Pump(() => kSlot.selectGroup.activeSelf);
		Assert.Same(kNetData.GetCharacter(102), kSlot.character);
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		Assert.Equal("Upgrade to Lv.2", kSlot.upgradeDescLabel.text);
		Assert.True(UICamera.Click(kSlot.upgradeButton));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL).transform.Find("UpgradeButton").gameObject));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold - 3000);
		Assert.Equal("Lv.2", kSlot.levelLabel.text);
		Assert.False(kSlot.upgradeDescLabel.gameObject.activeInHierarchy);
		Assert.False(kSlot.upgradeToolTipLabel.gameObject.activeInHierarchy);
	}

	// The Squire summoned and joined to the open slot, three tickets bought from the slot's button (asked once a tap) and
	// spent there (the Training row's 100 exp each): he rises to level 2 in the slot, its level-up mark shown.
	[Fact]
	public void TrainingHeroLevelsUpInItsSlot()
	{
		CharacterDetailPanel kDetail = DetailFromList("104");
		Assert.True(UICamera.Click(kDetail.LevelInfo.transform.FindChild("EvolutionButton").gameObject));
		World.Pump(() => kNetData.GetCharacter(104).grade == 1);
		TrainingListItem kSlot = JoinTraining("0", "104");
		World.Pump(() => kSlot.trainingButton.activeSelf);
		// With no tickets the press asks to buy them, once: the release lands on the question, so no click asks again.
		Assert.False(UICamera.Click(kSlot.trainingButton));
		Assert.False(kUI.IsReservedPopup(UI_PANEL.POPUP_PANEL));
		Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		World.Pump(() => kNetData.GetTrainingTicket() == 5);
		for (int i = 0; i < 3; ++i)
			Assert.True(UICamera.Click(kSlot.trainingButton));
		Assert.Equal(2, kSlot.character.level);
		Assert.True(kSlot.commonCharacter.levelUpSprite.activeSelf);
	}

	// The guild slot without a guild is locked and shows no join. The strip's arrows: the right one springs it to where
	// its end meets the view's right edge (its two slots fit the view), the left one to where its first slot meets the
	// left edge, the last slot a cell right of it.
	[Fact]
	public void LockedGuildSlotShowsNoJoinAndTheArrowsSpringTheStrip()
	{
		TrainingSlot("99", false);
		TrainingPanel_N kPanel = kUI.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		Transform kStrip = kPanel.trainingScrollView.transform;
		float fHalfView = kPanel.trainingScrollView.panel.GetViewSize().x / 2f, fCell = kPanel.trainingGrid.cellWidth;
		Assert.True(UICamera.Click(kPanel.midGroup.transform.Find("RightButton").gameObject));
		World.Pump(() => !kStrip.GetComponent<SpringPanel>().enabled);
		Assert.Equal(fHalfView + fCell / 2f - kPanel.trainingScrollView.bounds.size.x, kStrip.localPosition.x);
		Assert.True(UICamera.Click(kPanel.midGroup.transform.Find("LeftButton").gameObject));
		World.Pump(() => !kStrip.GetComponent<SpringPanel>().enabled);
		Assert.Equal(fCell / 2f - fHalfView + fCell, kPanel.transform.InverseTransformPoint(kPanel.trainingGrid.transform.FindChild("0").position).x);
	}

	// A new ID's slot 0 is closed, priced at its goods row's 100 gold. With no gold its open button shows the game's
	// shortage prompt; once a won stage pays gold, the buy prompt's OK opens it for the 100 and a hero joins it.
	[Fact]
	public void NewAccountsClosedSlotIsBoughtAndTakesAHero()
	{
		// The lobby as the prologue's end opens it (its heroes asked for first), the guide's first step skipped.
		Assert.True(UICamera.Click(NewAccountsGuide().SkipButton));
		World.WaitIdle();
		TrainingListItem kSlot = TrainingSlot("0", false);
		Assert.True(kSlot.openCurrencyLabel.gameObject.activeInHierarchy);
		Assert.Equal("100", kSlot.openCurrencyLabel.text);
		Assert.True(UICamera.Click(kSlot.openButton));
		PopupPanel2 kPrompt = kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal("Not enough Gold. Go to the Gold shop?", kPrompt.messageLabel.text);
		Assert.True(UICamera.Click(kPrompt.ButtonList[1]));
		StageWon(100101);
		World.Account();
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		Assert.True(UICamera.Click(kSlot.openButton));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().ButtonList[0]));
		World.Pump(() => kSlot.emptyGroup.activeInHierarchy);
		Assert.Equal(iGold - 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.True(UICamera.Click(kSlot.emptyGroup));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>().characterGrid.transform.FindChild("101").gameObject));
		World.Pump(() => kSlot.selectGroup.activeSelf);
		Assert.Same(kNetData.GetCharacter(101), kSlot.character);
	}

	// The spirit tab's row, the level-up view, another spirit ticked, its button: the spirit rises a level, the ticked one
	// is used up. Another spirit picked and levelled up with that one burnt: the list, sorted by the panel's options
	// (level, ascending), shows the level 1 spirit left before it.
	[Fact]
	public void SpiritLevelUpUsesTheTickedSpirit()
	{
		CharacterListPanel kList = kUI.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
		kList.ChangeListType(CharacterListPanel.CharacterListTabType.SPIRIT);
		Assert.True(UICamera.Click(Array.Find(kList.SpiritListObject.GetComponentsInChildren<Common_SpiritSimple>(), kRow => kRow.spiritInfo.gid == 5001).gameObject));
		SpiritAdminPanel kPanel = kUI.GetPanel(UI_PANEL.SPIRIT_ADMIN_PANEL).GetComponent<SpiritAdminPanel>();
		Assert.True(UICamera.Click(kPanel.CenterButton.gameObject));
		foreach (Common_SpiritSimple kCell in kPanel.SpiritWarpcotent.GetComponentsInChildren<Common_SpiritSimple>())
			if (kCell.spiritInfo.gid == 5002)
				Assert.True(UICamera.Click(kCell.gameObject));
		Assert.True(UICamera.Click(kPanel.LeftButton.gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL).GetComponent<SpiritDirectionPanel>().BgCollider));
		Assert.Equal(2, kNetData.GetAccSpirit(5001).level);
		Assert.Equal("3 / 100", kPanel.SpiritCount.text);

		Assert.True(UICamera.Click(Array.Find(kPanel.SpiritWarpcotent.GetComponentsInChildren<Common_SpiritSimple>(), kCell => kCell.spiritInfo.gid == 5003).gameObject));
		Assert.True(UICamera.Click(kPanel.CenterButton.gameObject));
		Assert.True(UICamera.Click(Array.Find(kPanel.SpiritWarpcotent.GetComponentsInChildren<Common_SpiritSimple>(), kCell => kCell.spiritInfo.gid == 5001).gameObject));
		Assert.True(UICamera.Click(kPanel.LeftButton.gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL).GetComponent<SpiritDirectionPanel>().BgCollider));
		Assert.Equal(new long[] { 5004, 5003 }, Array.ConvertAll(kPanel.SpiritWarpcotent.GetComponentsInChildren<Common_SpiritSimple>(), kCell => kCell.spiritInfo.gid));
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

	// The hero's spirit swapped for a price: another spirit picked, the cost button, the question's OK: the
	// SpiritExchangePrice row of the worn spirit's grade and level (20 gems) is paid and the worn one is back in the
	// inventory; with fewer gems than that, the same swap shows the game's shortage prompt.
	[Fact]
	public void HeroSpiritPaidSwapPaysItsRowAndIsRefusedWhenShort()
	{
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(102), CharacterDetailPanel.CharacterDetailPanelType.LevelInfo).GetComponent<CharacterDetailPanel>();
		CharacterDetailSettingSpirit kSpirit = kDetail.SettingSpirit;
		Action swap = () =>
		{
			kDetail.SetRightSpiritSetting();
			Assert.True(UICamera.Click(kSpirit.RightButton.gameObject));
			Assert.True(UICamera.Click(kSpirit.SpiritWarpcotent.GetComponentInChildren<Common_SpiritSimple>().gameObject));
			Assert.True(UICamera.Click(kSpirit.RightCostButton.gameObject));
			Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		};
		kDetail.SetRightSpiritSetting();
		Assert.True(UICamera.Click(kSpirit.SpiritWarpcotent.GetComponentInChildren<Common_SpiritSimple>().gameObject));
		Assert.True(UICamera.Click(kSpirit.CenterButton.gameObject));
		World.Pump(() => kNetData.GetCharacter(102).spirit != null && kNetData.GetCharacter(102).spirit.gid != 0);
		long lWorn = kNetData.GetCharacter(102).spirit.gid;
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		swap();
		World.Pump(() => kNetData.GetAccSpirit(lWorn) != null);
		Assert.Equal(iDia - 20, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		Assert.NotEqual(lWorn, kNetData.GetCharacter(102).spirit.gid);
		SwapIsRefusedWhenShort(swap);
	}

	// The gems spent below a paid swap's price (a gem box of ten: 270), the swap again: the game's shortage prompt.
	void SwapIsRefusedWhenShort(Action swap)
	{
		World.Send<LD.EFShopBuyGoods.Ack>(new LD.EFShopBuyGoods.Req { category = 63, idx = 6302 });
		World.Account();
		swap();
		Assert.Equal("Not enough Gems. Go to the Gems shop?", kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
	}

	// A part's jewel swapped for a price: Change, another jewel picked, the cost button, the question's OK: the
	// EnchantExchangePrice row of the set jewel's grade and Shine (20 gems) is paid and the set one is back in the
	// inventory; with fewer gems than that, the same swap shows the game's shortage prompt.
	[Fact]
	public void PartJewelPaidSwapPaysItsRowAndIsRefusedWhenShort()
	{
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(101), CharacterDetailPanel.CharacterDetailPanelType.LevelInfo).GetComponent<CharacterDetailPanel>();
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		kDetail.Equipment.InfoObject.SettingJewelryClicked();
		CharacterDetailEquipmentSettingJewelry kJewels = kDetail.Equipment.SettingJewelryObject;
		Action swap = () =>
		{
			Assert.True(UICamera.Click(kJewels.RightButton.gameObject));
			Assert.True(UICamera.Click(kJewels.JewelryWarpcotent.GetComponentInChildren<Common_JewelSimple>().gameObject));
			Assert.True(UICamera.Click(kJewels.RightCostButton.gameObject));
			Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		};
		Assert.True(UICamera.Click(Array.Find(kJewels.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>(), kCell => kCell.JewelInfo.gid == 6001).gameObject));
		Assert.True(UICamera.Click(kJewels.CenterButton.gameObject));
		World.Pump(() => kNetData.GetCharacterEquip(101, 1).jewel.gid == 6001);
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		swap();
		World.Pump(() => kNetData.GetAccJewel(6001) != null);
		Assert.Equal(iDia - 20, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
		Assert.NotEqual(6001, kNetData.GetCharacterEquip(101, 1).jewel.gid);
		SwapIsRefusedWhenShort(swap);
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

	// The seed's jewel with added stats (6005: ATK, DEF) socketed into the priest's weapon; back in the hero
	// list and the priest's weapon opened again, its info view shows them, an icon each.
	[Fact]
	public void PartHoldingAJewelWithAddedStatsOpens()
	{
		CharacterDetailPanel kDetail = DetailFromList("103");
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		kDetail.Equipment.InfoObject.SettingJewelryClicked();
		CharacterDetailEquipmentSettingJewelry kJewels = kDetail.Equipment.SettingJewelryObject;
		Common_JewelSimple kCell = null;
		World.Pump(() => (kCell = Array.Find(kJewels.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>(), c => c.JewelInfo.gid == 6005)) != null);
		Assert.True(UICamera.Click(kCell.gameObject));
		Assert.True(UICamera.Click(kJewels.CenterButton.gameObject));
		World.Pump(() => kNetData.GetCharacterEquip(103, 1).jewel.gid == 6005);
		kDetail.BackClick();
		Assert.True(UICamera.Click(Player.Display.Find("103")));
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		CharacterDetailEquipmentInfo kInfo = kDetail.Equipment.InfoObject;
		Assert.Equal("[B78E58]ATK: 5\nATK: 10\n", kInfo.JewelryStat2.text);
		Assert.Equal(2, kInfo.JewelStatIconGrid.GetComponentsInChildren<UISprite>().Length);
	}

	// The jewel screen's level-up button, another jewel ticked, the enchant button: the jewel rises a level for the
	// ticked one's NeedUpgradeGold (100), which is used up.
	[Fact]
	public void JewelEnchantUsesTheTickedJewel()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		JewelAdminPanel kPanel = kUI.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, kNetData.GetAccJewel(6001)).GetComponent<JewelAdminPanel>();
		Assert.True(UICamera.Click(kPanel.CenterButton.gameObject));
		foreach (Common_JewelSimple kCell in kPanel.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>())
			if (kCell.JewelInfo.gid == 6002)
				Assert.True(UICamera.Click(kCell.gameObject));
		Assert.True(UICamera.Click(kPanel.LeftCostButton.gameObject));
		World.Pump(() => kUI.GetPanel(UI_PANEL.JEWEL_DIRECTION_PANEL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.JEWEL_DIRECTION_PANEL).GetComponent<JewelDirectionPanel>().BgCollider));
		Assert.Equal(1, kNetData.GetAccJewel(6001).level);
		Assert.Equal("5 / 100", kPanel.JewelryCount.text);
		Assert.Equal(iGold - 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The jewel screen's carve button, the first stat kept, the carve: the other stat (the seed's 4, which its group no
	// longer draws: StatusRate 0) is drawn again from the jewel's EnchantAbility group by StatusRate, for the carve goods
	// row of one stat kept (2,000 gold); closed, the carve goes back to the jewel screen.
	[Fact]
	public void JewelCarveDrawsTheStatsNotKeptForItsRow()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		JewelAdminPanel kAdmin = kUI.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, kNetData.GetAccJewel(6005)).GetComponent<JewelAdminPanel>();
		Assert.True(UICamera.Click(kAdmin.JewelInfoRoot.GetComponentInChildren<Common_JewelInfo>().CarveButton));
		JewelCarvePanel kCarve = kUI.GetPanel(UI_PANEL.JEWEL_CARVE_PANEL).GetComponent<JewelCarvePanel>();
		Assert.True(UICamera.Click(kCarve.JewelStatGrid.GetChild(0).GetComponent<Common_JewelCarveStat>().AbleButton));
		Assert.True(UICamera.Click(kCarve.CarveButton));
		World.Pump(() => kNetData.GetCurrency(CURRENCY_TYPE.GOLD) == iGold - 2000);
		Assert.Equal(1, kNetData.GetAccJewel(6005).stats[0]);
		Assert.InRange(kNetData.GetAccJewel(6005).stats[1], 1, 3);
		kCarve.OnEscape();
		Assert.Null(kUI.GetPanel(UI_PANEL.JEWEL_CARVE_PANEL));
		Assert.NotNull(kUI.GetPanel(UI_PANEL.JEWEL_ADMIN_PANEL));
	}

	// A jewel at its top grade: the jewel screen's transcend button, the warning's OK, a shining jewel ticked, the
	// button: the jewel rises a super grade for its EnchantStatusSuper row's one shining jewel, which is used up;
	// closed, the screen goes back to the jewel screen.
	[Fact]
	public void JewelTranscendsWithTheShiningJewelsOfItsRow()
	{
		JewelAdminPanel kAdmin = kUI.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, kNetData.GetAccJewel(6005)).GetComponent<JewelAdminPanel>();
		Assert.True(UICamera.Click(kAdmin.CenterButton.gameObject));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().ButtonList[0]));
		JewelSuperGradePanel kPanel = kUI.GetPanel(UI_PANEL.JEWEL_SUPER_GRADE_PANEL).GetComponent<JewelSuperGradePanel>();
		Assert.True(UICamera.Click(Array.Find(kPanel.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>(), kCell => kCell.JewelInfo.gid == 6006).gameObject));
		Assert.True(UICamera.Click(kPanel.SuperGradeUpButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.JEWEL_DIRECTION_PANEL) != null);
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.JEWEL_DIRECTION_PANEL).GetComponent<JewelDirectionPanel>().BgCollider));
		Assert.Equal(1, kNetData.GetAccJewel(6005).superGrade);
		Assert.Null(kNetData.GetAccJewel(6006));
		// The screen sets its sort again, which refills its list: the used-up jewel is no longer offered.
		Assert.Empty(kPanel.JewelryWarpcotent.GetComponentsInChildren<Common_JewelSimple>());
		kPanel.OnEscape();
		Assert.NotNull(kUI.GetPanel(UI_PANEL.JEWEL_ADMIN_PANEL));
	}

	// The forest's first tree planted for its JewelTree row's 1000 gold, then harvested at once (past the 3 s the tree
	// ignores taps after a buy) for the price of the minutes left (JewelTreePrice minute 1: 20 gold): the level 1 row's
	// one or two jewels arrive.
	[Fact]
	public void JewelTreeIsPlantedAndHarvestedAtOnce()
	{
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
