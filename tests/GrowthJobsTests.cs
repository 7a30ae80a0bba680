using System;
using System.IO;
using UnityEngine;
using Xunit;

// Growth jobs of the lobby through their own panels, logged in against the game server stand-in: the training slots.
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
			Child(kSlot.lockGroup, "Label").AddComponent<UILabel>();
			Child(kSlot.lockGroup, "OpenButton");
			kSlot.trainingButton.AddComponent<BoxCollider>().gameObject.AddComponent<UIButton>();
			kSlot.openGroup.name = "OpenGroup";
			kSlot.trainingButton.name = "TrainingButton";
			kSlot.trainingButton.transform.parent = kSlot.openGroup.transform;
		}

		kServer = World.Serve(strCdnDir);
		Assert.True((Singleton<GameManager>.instance.LDRepository.kRepository = new RowDataContainer.Repository()).LoadAllTablesFromPath(strCdnDir));
		kNetData.SetSessionKey(World.Send<LD.EFClientLogin.Ack>(new LD.EFClientLogin.Req { platform = "privitia", deviceId = "test-device" }).appSessionKey);
		LD.Account account = World.Send<LD.EFAccountData.Ack>(new LD.EFAccountData.Req()).account;
		kNetData.SetAccount(account);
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
}
