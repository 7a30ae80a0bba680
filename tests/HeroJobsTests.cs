using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The hero growth jobs of the lobby's hero detail screen (CharacterDetailPanel), logged in through the game server
// stand-in: the panel's button sends its request, and the ack comes back into NetDataManager and the panel.
public class HeroJobsTests : JobTests
{
	public HeroJobsTests()
	{
		World.EnterLobby();
	}

	public override void Dispose()
	{
		CharacterDetailEquipment.CurrentEquipmentInfoState = CharacterDetailEquipment.EquipmentInfoState.Info;
		TableManager.BpTable = null;
		base.Dispose();
	}

	CharacterDetailPanel ShowDetail(int iCharGrp, CharacterDetailPanel.CharacterDetailPanelType eType)
	{
		return kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(iCharGrp), eType).GetComponent<CharacterDetailPanel>();
	}

	// The hero part's ChangeInfo button opens the skill tab on the hero's first skill; its upgrade button raises it one
	// level, and the slider starts there.
	[Fact]
	public void SkillUpgradeRaisesTheSelectedSkill()
	{
		CharacterDetailPanel kDetail = ShowDetail(101, CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
		Assert.True(UICamera.Click(kDetail.Basic.ChangeInfoButton));
		CharacterDetailSkillInfo kInfo = kDetail.SkillInfo;
		Assert.Equal("1", kInfo.reforgeMinLabel.text);
		Assert.True(UICamera.Click(kInfo.skillReforgeButton));
		World.Pump(() => kNetData.GetMyCharacterSkillLevel(101, 101002) == 2);
		Assert.Equal("2", kInfo.reforgeMinLabel.text);
	}

	// The evolution view's button: the Knight rises to grade 2 for its SoulStone row's 20 stones and Evolution_Grade's
	// 5000 gold, and the evolution show opens over the detail page.
	[Fact]
	public void HeroEvolutionSpendsStonesAndGold()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		CharacterDetailPanel kDetail = ShowDetail(101, CharacterDetailPanel.CharacterDetailPanelType.EvolutionInfo);
		Assert.True(UICamera.Click(kDetail.EvolutionObject.evolutionButton));
		World.Pump(() => kUI.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) != null);
		Assert.Equal(2, kNetData.GetCharacter(101).grade);
		Assert.Equal(5, kNetData.GetCharacter(101).soulStone);
		Assert.Equal(iGold - 5000, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.NotNull(kUI.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL));
	}

	// The suction button, the Squire's cell, the suction and its warning's OK: five of the Squire's stones give the
	// Knight one (its Char_List NeedTransCount and TransValue).
	[Fact]
	public void SuctionMovesAnotherHerosSoulStones()
	{
		CharacterDetailPanel kDetail = ShowDetail(101, CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
		Assert.True(UICamera.Click(kDetail.LevelInfo.SuctionButton));
		SoulStoneSuctionPanel kSuction = kUI.GetPanel(UI_PANEL.SOULSTONE_SUCTION_PANEL).GetComponent<SoulStoneSuctionPanel>();
		World.Pump(() => kSuction.CharacterWrapContent.GetComponentInChildren<Common_Character>() != null && kSuction.CharacterWrapContent.GetComponentInChildren<Common_Character>().characterInfo != null);
		Assert.True(UICamera.Click(kSuction.CharacterWrapContent.GetComponentInChildren<Common_Character>().gameObject));
		Assert.True(UICamera.Click(kSuction.SuctionButton));
		Assert.True(UICamera.Click(kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().ButtonList[0]));
		World.Pump(() => kNetData.GetCharacter(101).soulStone == 26);
		Assert.Equal(7, kNetData.GetCharacter(104).soulStone);
	}

	// The Squire summoned from its detail page (its SoulStone row's 10 stones) shows the stats and battle power
	// of its battle-point row at level 1, and its exp from 0% (Char_EXP's level 1 starts at AccEXP 0, as the seed's hero
	// not summoned and the game's own default hero do).
	[Fact]
	public void SummonedHeroShowsItsStatsAndPower()
	{
		TableManager.LoadBpTable(File.ReadAllText(Path.Combine(strCdnDir, "bpRef." + kNetData.GetDataVersion() + ".dat")));		// as the loading does
		// Opened as the hero list opens a hero not summoned: by its table data.
		CharacterDetailPanel kDetail = kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, new LDCharacterProperty(104)).GetComponent<CharacterDetailPanel>();
		Assert.True(UICamera.Click(kDetail.LevelInfo.EvolutionButton.gameObject));
		World.Pump(() => kNetData.GetCharacter(104).grade == 1 && kUI.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) != null);
		Assert.Equal(2, kNetData.GetCharacter(104).soulStone);
		Assert.Contains("HP: [EAEAEA] 500", kDetail.LevelInfo.StatInfo.text);
		Assert.Equal("Battle power: 295", kDetail.Basic.BattlePointLabel.text);
		Assert.Equal("0%", kDetail.LevelInfo.Exp.text);
		// The summon's notice (its SoulStone row broadcasts) is a chat row; a click on its text opens the Squire's tooltip.
		ChatPanel kChat = kUI.ShowPanel(UI_PANEL.CHAT_PANEL).GetComponent<ChatPanel>();
		Common_ChatLabel kRow = null;
		World.Pump(() => (kRow = Array.Find(kChat.chatListRoot.GetComponentsInChildren<Common_ChatLabel>(), c => c.ChatLabel.text.EndsWith("(grade 1) was summoned!"))) != null);
		Assert.True(UICamera.Click(kRow.ChatLabel.gameObject));
		Assert.Equal("Squire Squire", kUI.GetPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL).GetComponent<CharacterTooltipPanel>().nameLabel.text);
	}

	// A hero whose table row allows no suction: the game's own message.
	[Fact]
	public void SuctionOfAHeroThatAllowsNoneIsRefused()
	{
		CharacterDetailPanel kDetail = ShowDetail(103, CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
		Assert.True(UICamera.Click(kDetail.LevelInfo.SuctionButton));
		Assert.Equal("This hero's soul stones cannot be absorbed.", kUI.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text);
	}

	// Every part raised to the hero's level, then the evolve-all: three parts evolve with the ore held, three with ore
	// made from scrap (100 gold each, EFItemAutoEvol); the advance button then raises the equipment advance.
	[Fact]
	public void EvolveAllMakesTheMissingOreAndTheAdvanceFollows()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		CharacterDetailPanel kDetail = KnightsPartsAtHisLevel();
		Assert.True(UICamera.Click(kDetail.Equipment.EvolutionObject.RightButton));
		World.Pump(() => kNetData.GetCharacterEquip(101, 6).grade == 2 && kDetail.Equipment.EvolutionObject.CenterButton.activeSelf);
		Assert.Equal(iGold - 8400 - 300, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
		Assert.Equal(1, kNetData.GetAccItemCountByItemID(4102));
		Assert.True(UICamera.Click(kDetail.Equipment.EvolutionObject.CenterButton));
		World.Pump(() => kNetData.GetItemAdvanceCount(101) == 2);
	}

	// The Knight's weapon, the level-up view's all-parts button (every part to the hero's level 5), the evolution view.
	CharacterDetailPanel KnightsPartsAtHisLevel()
	{
		CharacterDetailPanel kDetail = ShowDetail(101, CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		Assert.True(UICamera.Click(kDetail.Equipment.InfoObject.LevelUpButton));
		Assert.True(UICamera.Click(kDetail.Equipment.LevelUpObject.AllLevelUpButton));
		World.Pump(() => kNetData.GetCharacterEquip(101, 6).level == 5);
		Assert.True(UICamera.Click(kDetail.Equipment.InfoObject.EvolutionButton));
		return kDetail;
	}

	// The weapon picked while the level-up view is open; its level-up button raises the weapon one level.
	[Fact]
	public void EquipmentLevelUpRaisesThePart()
	{
		CharacterDetailPanel kDetail = ShowDetail(103, CharacterDetailPanel.CharacterDetailPanelType.SkillInfo);
		CharacterDetailEquipment.CurrentEquipmentInfoState = CharacterDetailEquipment.EquipmentInfoState.LevelUp;
		kDetail.EquipmentList.CharInfo = kNetData.GetCharacter(103);
		kDetail.SetRightEquipment(TableManager.GetCharBasicPartsByClassID(103L, 1), null);
		CharacterDetailEquipmentLevelUp kLevelUp = kDetail.Equipment.LevelUpObject;
		Assert.Equal("1", kLevelUp.BeforeLevel.text);
		string strAllCost = kLevelUp.AllLevelupPriceLabel.text;
		Assert.True(UICamera.Click(kLevelUp.LevelUpButton.gameObject));
		World.Pump(() => kNetData.GetCharacterEquip(103, 1) != null && kNetData.GetCharacterEquip(103, 1).level == 2);
		// The cost of raising every part to the hero's level is less by the level bought.
		Assert.NotEqual(strAllCost, kLevelUp.AllLevelupPriceLabel.text);
	}

	// The weapon's evolution view, its material, the make button: one iron ore is made from three scraps and 100 gold
	// (its Materials_Improvement row).
	[Fact]
	public void CraftingMakesTheMaterialFromItsRow()
	{
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		CharacterDetailPanel kDetail = ShowDetail(101, CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		Assert.True(UICamera.Click(kDetail.Equipment.InfoObject.EvolutionButton));
		Assert.True(UICamera.Click(kDetail.Equipment.EvolutionObject.MaterialItemGrid.GetComponentInChildren<Common_Item>().gameObject));
		Assert.True(UICamera.Click(kDetail.Equipment.MakeObject.MakeButton.gameObject));
		World.Pump(() => kNetData.GetAccItemCountByItemID(4101) == 4);
		Assert.Equal(7, kNetData.GetAccItemCountByItemID(4102));
		Assert.Equal(iGold - 100, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// Two parts evolved (one ore each), the first part's grade-2 material (an ingot of two ore) and its quick craft: the
	// ore it lacks is made from three scraps first (EFItemAutoMake), 100 and 200 gold by their rows.
	[Fact]
	public void QuickCraftMakesTheMissingMaterialFirst()
	{
		CharacterDetailPanel kDetail = KnightsPartsAtHisLevel();
		Assert.True(UICamera.Click(kDetail.Equipment.EvolutionObject.LeftButton));
		World.Pump(() => kNetData.GetCharacterEquip(101, 1).grade == 2);
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("2").gameObject));
		Assert.True(UICamera.Click(kDetail.Equipment.EvolutionObject.LeftButton));
		World.Pump(() => kNetData.GetCharacterEquip(101, 2).grade == 2);
		int iGold = kNetData.GetCurrency(CURRENCY_TYPE.GOLD);
		Assert.True(UICamera.Click(kDetail.EquipmentList.EquipmentGrid.transform.FindChild("1").gameObject));
		Assert.True(UICamera.Click(kDetail.Equipment.EvolutionObject.MaterialItemGrid.GetComponentInChildren<Common_Item>().gameObject));
		Assert.True(UICamera.Click(kDetail.Equipment.MakeObject.MakeButton.gameObject));
		World.Pump(() => kNetData.GetAccItemCountByItemID(4103) == 1);
		Assert.Equal(0, kNetData.GetAccItemCountByItemID(4101));
		Assert.Equal(7, kNetData.GetAccItemCountByItemID(4102));
		Assert.Equal(iGold - 300, kNetData.GetCurrency(CURRENCY_TYPE.GOLD));
	}

	// The hero list's attribute filters (on its first tab, all heroes) list only the heroes of the attributes on: fire
	// (the knight, the squire), aqua (the archer) added, aqua alone, with dark; dark alone none (the empty label
	// shows), and all off all four. Its front, middle and back tabs each list the heroes whose position label reads so
	// (Position 3, 2, 1).
	[Fact]
	public void PositionTabsAndAttributeFiltersListTheirHeroes()
	{
		CharacterListPanel kList = kUI.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
		string[] aFilters = { "1", "2", "1", "6", "2", "6" };
		int[][] aFiltered = { new[] { 101, 104 }, new[] { 101, 102, 104 }, new[] { 102 }, new[] { 102 }, new int[0], new[] { 101, 102, 103, 104 } };
		for (int i = 0; i < aFilters.Length; ++i)
		{
			Assert.True(UICamera.Click(kList.transform.Find("AttributeSort/" + aFilters[i]).gameObject));
			Assert.Equal(aFiltered[i], CharacterListPanel.CurrentCharacterInfoList.FindAll(kHero => kHero != null).ConvertAll(kHero => kHero.Evolution_Group_Index).OrderBy(iHero => iHero));
			Assert.Equal(aFiltered[i].Length == 0, kList.EmptyLabel.activeSelf);
		}
		string[] aLabels = { "Front", "Middle", "Back" };
		int[][] aHeroes = { new[] { 101, 104 }, new[] { 102 }, new[] { 103 } };
		for (int i = 0; i < 3; ++i)
		{
			Assert.True(UICamera.Click(kList.TabButton[i + 1]));
			List<LDCharacterProperty> ltHeroes = CharacterListPanel.CurrentCharacterInfoList.FindAll(kHero => kHero != null);
			Assert.Equal(aHeroes[i], ltHeroes.ConvertAll(kHero => kHero.Evolution_Group_Index).OrderBy(iHero => iHero));
			foreach (LDCharacterProperty kHero in ltHeroes)
				Assert.Equal(aLabels[i], TableManager.ParseUICode(Util.GetPositionLabelName((CHARACTER_POSITION)kHero.Position)));
		}
	}

	// The jewel tab opens sorted ascending (a plain grade 1 jewel first); its order popup's Descending puts the seed's
	// grade 5 jewel (6005) first. Its extend button, the buy popup's confirm: ten more jewel slots for 50 diamonds (the
	// expansion goods).
	[Fact]
	public void JewelSlotsGrowByTheExpansionGoods()
	{
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		CharacterListPanel kList = kUI.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
		kList.ChangeListType(CharacterListPanel.CharacterListTabType.JEWEL);
		CharacterListJewelInven kJewels = kList.JewelListObject.GetComponent<CharacterListJewelInven>();
		Assert.Equal(new[] { 1, 0 }, new[] { kJewels.JewelInfoList[0].grade, kJewels.JewelInfoList[0].level });
		Assert.True(UICamera.Type(kJewels.SortList1.gameObject, "Descending"));
		Assert.Equal(6005, kJewels.JewelInfoList[0].gid);
		Assert.Equal(" / 100", kJewels.JewelMaxCount.text);
		Assert.True(UICamera.Click(kJewels.ExtendButton));
		Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		World.Pump(() => kNetData.GetAccLimitJewel() == 110);
		Assert.Equal(iDia - 50, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
	}
}
