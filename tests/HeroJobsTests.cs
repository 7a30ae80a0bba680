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
	readonly GameObject kLobbyObj;
	readonly StateBase kLastState;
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

		// Login, the account and its characters, stored as the login screens store them.
		LD.Account account = World.LogIn();
		LD.EFCharacterDetail.Req detailReq = new LD.EFCharacterDetail.Req();
		detailReq.charGrps.AddRange(account.charGrps);
		kNetData.SetCharacterList(World.Send<LD.EFCharacterDetail.Ack>(detailReq).characters);

		// The lobby scene's state object with its groups (not started; the panels only notify it).
		kLobbyObj = new GameObject("APP_STATE_LOBBY");
		kLobbyObj.SetActive(false);
		APP_STATE_LOBBY kLobby = kLobbyObj.AddComponent<APP_STATE_LOBBY>();
		kLobby.UIGroupObj = Child(kLobbyObj, "UIGroup");
		kLobby.MainGroupObj = Child(kLobbyObj, "MainGroup");
		kLobby.LuckShopGroupObj = Child(kLobbyObj, "LuckShopGroup");
		kLobby.SpiritLuckShopGroupObj = Child(kLobbyObj, "SpiritLuckShopGroup");
		kLobby.NormalShopGroupObj = Child(kLobbyObj, "NormalShopGroup");
		kLobby.CharGetDirectionGroup = Child(kLobbyObj, "CharGetDirectionGroup");
		kLastState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase();
		Singleton<GameManager>.instance.AppStateManager.SetCurrentState(AppStateManager.APP_STATE.APP_STATE_LOBBY, kLobby);
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		CharacterDetailEquipment.CurrentEquipmentInfoState = CharacterDetailEquipment.EquipmentInfoState.Info;
		Singleton<GameManager>.instance.AppStateManager.SetCurrentState(AppStateManager.APP_STATE.APP_STATE_NONE, kLastState);
		UnityEngine.Object.Destroy(kLobbyObj);
		if (bTablesLoaded)
			Singleton<GameManager>.instance.LDRepository.kRepository.RemoveContentsFromCache();
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
	}

	static GameObject Child(GameObject kParent, string strName)
	{
		GameObject kChild = new GameObject(strName);
		kChild.transform.parent = kParent.transform;
		return kChild;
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

	// The weapon picked while the level-up view is open; its level-up button raises the weapon one level. (The
	// equipment list is given its hero only: its slots need ItemList rows the table data lacks.)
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
}
