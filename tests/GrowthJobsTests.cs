using System;
using System.IO;
using UnityEngine;
using Xunit;

// Growth jobs of the lobby through their own panels, logged in against the game server stand-in: a training slot,
// a spirit's level-up and an inventory jewel's enchant. What the prefabs hold that these screens reach for is set first.
public class GrowthJobsTests : IDisposable
{
	readonly GameServer.Server kServer;
	readonly string strCdnDir = Path.Combine(Path.GetTempPath(), "ld-growth-" + Guid.NewGuid().ToString("N"));
	readonly NetDataManager kNetData;
	readonly UIManager kUI;

	public GrowthJobsTests()
	{
		World.Start();
		kNetData = Singleton<GameManager>.instance.NetdataManager;
		kUI = Singleton<GameManager>.instance.UIManager;
		IndicatorPanel kIndicator = ((GameObject)Resources.Load("UI/IndicatorPanel")).GetComponent<IndicatorPanel>();
		kIndicator.panelType = BasePanel.PANEL_TYPE.INDICATOR;
		if (kIndicator.backGround.GetComponent<UISprite>() == null)
			kIndicator.backGround.AddComponent<UISprite>().gameObject.AddComponent<BoxCollider>();
		while (kUI.UISoundList.Count < UISound.MAX + 2)
			kUI.UISoundList.Add(new AudioClip());

		// The training screen's slot and hero prefabs, and the page dots' background.
		TrainingPanel_N kTraining = ((GameObject)Resources.Load("UI/Training/TrainingPanel_N")).GetComponent<TrainingPanel_N>();
		kTraining.trainingListItemPref = (GameObject)Resources.Load("UI/Training/TrainingListItem");
		kTraining.commonCharacterPref = kTraining.trainingListItemPref.GetComponent<TrainingListItem>().commonCharacterPref = (GameObject)Resources.Load("UI/Common/Common_Character");
		TrainingListItem kSlot = kTraining.trainingListItemPref.GetComponent<TrainingListItem>();
		if (kTraining.dotListItemPref.transform.childCount == 0)
		{
			Child(kTraining.dotListItemPref, "Background").AddComponent<UISprite>();
			kTraining.trainingScrollView.gameObject.AddComponent<UIPanel>();
			Child(Child(kTraining.commonCharacterPref, "CharacterGroup"), "SelectSprite");
			kTraining.commonCharacterPref.GetComponent<Common_Character>().gradeGroup.AddComponent<LDGrade>();
			Child(kSlot.lockGroup, "Label").AddComponent<UILabel>();
			Child(kSlot.lockGroup, "OpenButton");
			kSlot.trainingButton.AddComponent<BoxCollider>().gameObject.AddComponent<UIButton>();
			kSlot.openGroup.name = "OpenGroup";
			kSlot.trainingButton.name = "TrainingButton";
			kSlot.trainingButton.transform.parent = kSlot.openGroup.transform;
		}
		// The spirit screen's info and cell prefabs, its buttons' labels, and the level-up show's background.
		SpiritAdminPanel kSpirit = ((GameObject)Resources.Load("UI/SpiritAdminPanel")).GetComponent<SpiritAdminPanel>();
		kSpirit.SpiritInfoPref = (GameObject)Resources.Load("UI/Common/Common_SpiritInfoSmall");
		kSpirit.SpiritInfoPref.GetComponent<Common_SpiritInfoSmall>().CommonSpiritPrefab = (GameObject)Resources.Load("UI/Common/Common_SpiritSmall");
		kSpirit.SpiritItemPrefab = (GameObject)Resources.Load("UI/Common/Common_SpiritSimple");
		if (kSpirit.CenterButton.GetComponentInChildren<UILabel>() == null)
		{
			Child(kSpirit.CenterButton.gameObject, "Label").AddComponent<UILabel>();
			kSpirit.SpiritScrollView.gameObject.AddComponent<UIPanel>();
			kSpirit.SpiritScrollView.movement = UIScrollView.Movement.Horizontal;
			kSpirit.SpiritWarpcotent.transform.parent = kSpirit.SpiritScrollView.transform;
			SpiritDirectionPanel kDirection = ((GameObject)Resources.Load("UI/SpiritDirectionPanel")).GetComponent<SpiritDirectionPanel>();
			kDirection.panelType = BasePanel.PANEL_TYPE.POPUP;
			kDirection.BgCollider.AddComponent<BoxCollider>();
		}
		// The jewel screen likewise, with the panels whose depth it sets.
		JewelAdminPanel kJewel = ((GameObject)Resources.Load("UI/JewelAdminPanel")).GetComponent<JewelAdminPanel>();
		kJewel.JewelInfoPref = (GameObject)Resources.Load("UI/Common/Common_JewelInfo");
		kJewel.JewelItemPrefab = (GameObject)Resources.Load("UI/Common/Common_JewelSimple");
		if (kJewel.SortingButtonPanel.GetComponent<UIPanel>() == null)
		{
			Child(kJewel.JewelInfoPref.GetComponent<Common_JewelInfo>().CarveButton, "Label").AddComponent<UILabel>();
			Child(kJewel.CenterButton.gameObject, "Label").AddComponent<UILabel>();
			Child(kJewel.RightButton.gameObject, "Label").AddComponent<UILabel>();
			foreach (string strLabel in new[] { "CenterLabel", "CostLabel" })
				Child(kJewel.LeftCostButton.gameObject, strLabel).AddComponent<UILabel>();
			Child(kJewel.LeftCostButton.gameObject, "Icon").AddComponent<UISprite>();
			kJewel.JewelryExtendButton.gameObject.AddComponent<BoxCollider>();
			foreach (GameObject kObj in new[] { kJewel.SortingButtonPanel, kJewel.JewelryScrollView.gameObject })
				kObj.AddComponent<UIPanel>();
			kJewel.JewelryScrollView.movement = UIScrollView.Movement.Horizontal;
			kJewel.JewelryWarpcotent.transform.parent = kJewel.JewelryScrollView.transform;
			JewelDirectionPanel kJewelDirection = ((GameObject)Resources.Load("UI/JewelDirectionPanel")).GetComponent<JewelDirectionPanel>();
			kJewelDirection.panelType = BasePanel.PANEL_TYPE.POPUP;
			kJewelDirection.BgCollider.AddComponent<BoxCollider>();
		}

		kServer = World.Serve(strCdnDir);
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		LD.Account account = World.LogIn();
		LD.EFCharacterDetail.Req detailReq = new LD.EFCharacterDetail.Req();
		detailReq.charGrps.AddRange(account.charGrps);
		kNetData.SetCharacterList(World.Send<LD.EFCharacterDetail.Ack>(detailReq).characters);
	}

	static GameObject Child(GameObject kParent, string strName)
	{
		GameObject kChild = new GameObject(strName);
		kChild.transform.parent = kParent.transform;
		return kChild;
	}

	public void Dispose()
	{
		kUI.HideAllPanel(true);
		kServer.Stop();
		Directory.Delete(strCdnDir, true);
		Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository();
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
		Assert.Equal("1 / 100", kPanel.SpiritCount.text);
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
		Assert.Equal("1 / 100", kPanel.JewelryCount.text);
	}
}
