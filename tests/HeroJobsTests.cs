using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The hero growth jobs of the lobby's hero detail screen (CharacterDetailPanel), logged in through the game server
// stand-in: the panel's button sends its request, and the ack comes back into NetDataManager and the panel.
// (Evolution is left out: its ack reopens the level tab, whose equipment slots need ItemList/ItemColor rows the
// table data lacks, and a callback that throws stops the game's request queue for every later request.)
public class HeroJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-hero-" + Guid.NewGuid().ToString("N"));
	readonly bool bTablesLoaded;
	readonly NetDataManager kNetData;
	readonly UIManager kUI;

	public HeroJobsTests()
	{
		World.Start();
		kNetData = Singleton<GameManager>.instance.NetdataManager;
		kUI = Singleton<GameManager>.instance.UIManager;

		kServer = World.Serve(strCdnDir);
		// The tables as the CDN gives them.
		RowDataContainer.Repository kRepository = Singleton<GameManager>.instance.LDRepository.kRepository;
		bTablesLoaded = kRepository.GetTableDataCount() == 0 && kRepository.LoadAllTablesFromPath(strCdnDir);

		World.EnterLobby();
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		CharacterDetailEquipment.CurrentEquipmentInfoState = CharacterDetailEquipment.EquipmentInfoState.Info;
		if (bTablesLoaded)
			Singleton<GameManager>.instance.LDRepository.kRepository.RemoveContentsFromCache();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
	}

	CharacterDetailPanel ShowDetail(int iCharGrp, CharacterDetailPanel.CharacterDetailPanelType eType)
	{
		return kUI.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, kNetData.GetCharacter(iCharGrp), eType).GetComponent<CharacterDetailPanel>();
	}

	// The skill tab selects the hero's first skill; its upgrade button raises it one level, and the slider starts there.
	[Fact]
	public void SkillUpgradeRaisesTheSelectedSkill()
	{
		CharacterDetailSkillInfo kInfo = ShowDetail(101, CharacterDetailPanel.CharacterDetailPanelType.SkillInfo).SkillInfo;
		Assert.Equal("1", kInfo.reforgeMinLabel.text);
		Assert.True(UICamera.Click(kInfo.skillReforgeButton));
		World.Pump(() => kNetData.GetMyCharacterSkillLevel(101, 101002) == 2);
		Assert.Equal("2", kInfo.reforgeMinLabel.text);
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

	// The jewel tab's extend button, the buy popup's confirm: ten more jewel slots for 50 diamonds (the expansion goods).
	[Fact]
	public void JewelSlotsGrowByTheExpansionGoods()
	{
		int iDia = kNetData.GetCurrency(CURRENCY_TYPE.DIA);
		CharacterListPanel kList = kUI.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
		kList.ChangeListType(CharacterListPanel.CharacterListTabType.JEWEL);
		CharacterListJewelInven kJewels = kList.JewelListObject.GetComponent<CharacterListJewelInven>();
		Assert.Equal(" / 100", kJewels.JewelMaxCount.text);
		Assert.True(UICamera.Click(kJewels.ExtendButton));
		Assert.True(UICamera.Click(Player.Display.Find("commonCurrencyButtonPrf")));
		World.Pump(() => kNetData.GetAccLimitJewel() == 110);
		Assert.Equal(iDia - 50, kNetData.GetCurrency(CURRENCY_TYPE.DIA));
	}
}
