/*
 * Builds the entry popup for one stage from the stage row passed to Init. Init looks up the
 * stage's dungeon row, then fills the header, story text, thumbnail, tower icon, difficulty
 * colors, monster list and reward list from the tables and network data. The reward list switches
 * between first-clear and common rewards, and RewardChangeLabel's text is the state that
 * SelectRewardTypeChange reads to decide which to show. Update shows a guide arrow to low-level
 * accounts after an idle delay, and every OnShowPanel event restarts that delay. Init subscribes
 * to that event, and Hide or Destroy removes the handler once, guarded by HideAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageMapEnterPanel : BasePanel {

	public UILabel 				chapterLabel;
	public UILabel 				chapterBackLabel;
	public UILabel 				stageNameLabel;
	public UISprite				stageNameBackground;
	public UILabel				towerEnterCountLabel;
	public UILabel				difficultyLabel;
	public UILabel 				stageStoryLabel;
	public UITexture			stageStoryImage;
	public List<Texture>		stageStoryImageList;
	public UISprite				stageIcon;
	
	public UIGrid			    monsterListRoot;
	
	public UIScrollView			rewardListScrollView;
	public UIGrid			    rewardListRoot;
	public UILabel 				rewardListTitleLabel;
	
	public GameObject 			characterPref;
	public GameObject			itemPref;
	
	public GameObject			enterButton;
	
	public GameObject 			RewardChangeButton;
	public UILabel				RewardChangeLabel;
	
	public GameObject 			AchieveRewardGroup;	
	public UISprite				AchieveRewardIcon;
	public UILabel				AchieveRewardLabel;
	
	/// <summary>
	/// Set from Init's data; every other method reads it, so nothing here works before Init.
	/// </summary>
	RowDataContainer.StageInfo.DataSegment 		SelectStage;
	RowDataContainer.DungeonInfo.DataSegment	dungeonData;
	
	public GameObject			GuideArrowRoot;
	/// <summary>
	/// Time.time when the guide delay last restarted; Update measures elapsed time from here
	/// against GUIDE_SHOW_TIME.
	/// </summary>
	float						GuideCheckStartTime = 0f;
	
	/// <summary>
	/// True once the OnShowPanel handler has been removed or the application is quitting, so Hide
	/// and Destroy together unsubscribe at most once.
	/// </summary>
	bool						HideAction = false;
	
	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);
		
		// The data object must be a StageInfo row; any other type throws InvalidCastException
		// here.
		SelectStage = (RowDataContainer.StageInfo.DataSegment)data;
		
		dungeonData = TableManager.GetDungeonInfoByDungeonID(SelectStage.DungeonID);
		
		
		
		// Normal stages show the chapter prefix plus dungeon ID and "-" plus stage order, e.g.
		// dungeon 3, stage order 5 gives prefix+"3" and "-5".
		if(dungeonData.Type == GAME_MODE.NORMAL)
		{
			chapterLabel.text = TableManager.ParseUICode("Main_UI_21", true) + SelectStage.DungeonID.ToString();
			chapterBackLabel.text = "-"+SelectStage.StageOrder.ToString();
			stageNameLabel.text = SelectStage.StageName;
			
			towerEnterCountLabel.text = string.Empty;
		}
		else if(dungeonData.Type == GAME_MODE.WEEKLY)
		{
			chapterLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_1", true);
			chapterBackLabel.text = string.Empty;
			stageNameLabel.text = SelectStage.StageName;
			towerEnterCountLabel.text = string.Empty;
		}
		else if(dungeonData.Type == GAME_MODE.ST_DUNGEON)
		{
			chapterLabel.text = TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_1", true);
			chapterBackLabel.text = string.Empty;
			stageNameLabel.text = SelectStage.StageName;
			towerEnterCountLabel.text = string.Empty;
		}
		else
		{
			// Every other mode lands here and shows remaining and added entry counts;
			// towerEnterCountLabel is not touched in this branch.
			int remainTicketCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, SelectStage.StageID);
			int remainAddedTickketCount = Singleton<GameManager>.instance.NetdataManager.GetTowerAddedRemainJoinCount(dungeonData.DungeonID, SelectStage.StageID);
			
			chapterLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Tower_Remain_Ticket", false), remainTicketCount.ToString(), remainAddedTickketCount.ToString());
		
			chapterBackLabel.text = string.Empty;
			stageNameLabel.text = SelectStage.StageName;
		}
			
		// Non-tower explanations are formatted without arguments; tower explanations receive the
		// class name and story of the first BOSS-grade monster in the stage's appear list, and
		// with no boss the label keeps its previous text.
		if(dungeonData.Type !=  GAME_MODE.TOWER)		
		{
			stageStoryLabel.text = TextInterpretor.LDStringParser.Format(SelectStage.Explanation);
		}
		else
		{
			RowDataContainer.LinkInfo.DataSegment[] 	source = TableManager.GetLikInfosByStageID_AppearInfo(SelectStage.StageID);
			
			for(int i = 0 ; i < source.Length ; i++)
			{
				if(source[i].Monster_Grade == (int)MONSTER_GRADE.BOSS)
				{
					LDCharacterProperty        unitData = new LDCharacterProperty(source[i].MonsterID);
					
					stageStoryLabel.text = TextInterpretor.LDStringParser.Format(SelectStage.Explanation, unitData.ClassName, unitData.Character_Story);
					
					break;
				}
			}
		}
		
		// Picks the texture whose asset name equals the dungeon's Thumbnail; with several matches
		// the last one wins, with none the texture is left unchanged.
		for(int i = 0 ; i < stageStoryImageList.Count ; i++)
		{
			if(dungeonData.Thumbnail == stageStoryImageList[i].name)
				stageStoryImage.mainTexture = stageStoryImageList[i];
		}
		
		if(dungeonData.Type == GAME_MODE.WEEKLY)
		{
			// Weekly dungeons always use the third list entry, so the list must hold at least
			// three textures.
			stageStoryImage.mainTexture = stageStoryImageList[2];
		}
		
		if(dungeonData.Type == GAME_MODE.TOWER)		
		{
			stageIcon.gameObject.SetActive(true);
			
			RowDataContainer.DailyStage.DataSegment	dailyStageData = TableManager.GetDailyStageByValue(dungeonData.DungeonID);
			int 	index = dailyStageData.Attribute;
			
			// The sprite name is built from the daily-stage Attribute padded to two digits, e.g.
			// Attribute 3 gives "tower_enter_03".
			stageIcon.spriteName = "tower_enter_" + index.ToString("00");
		}
		else
		{
			stageIcon.gameObject.SetActive(false);
		}
		
		SetDifficutyLabel();
		
		SetMonsterList();
		
		// SetRewardList turns the button back on when first-clear rewards apply.
		RewardChangeButton.SetActive(false);
		SetRewardList();
		
		// Starts the guide delay with the arrow hidden; Update shows it once the delay passes.
		GuideCheckStartTime = Time.time;			
		GuideArrowRoot.SetActive(false);
		
		// Removed again in Hide or Destroy.
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;		
	}
	
	void	OnShowPanel(BasePanel.PANEL_TYPE pType)
	{
		// Any panel being shown restarts the guide delay and hides the arrow, unless bDestroy is
		// set.
		if(bDestroy == false)
		{
			GuideCheckStartTime = Time.time;			
			GuideArrowRoot.SetActive(false);
		}
	}

	void SetDifficutyLabel()
	{		
		// The text comes from the UI code "Difficulty_" plus the number, e.g. difficulty 2 reads
		// "Difficulty_2"; values outside the four cases keep the current colors.
		difficultyLabel.text = TableManager.ParseUICode("Difficulty_" + dungeonData.Difficulty, true);
			
		switch(dungeonData.Difficulty)
		{
		case (int)STAGE_DIFFICULTY.EAZY:
			chapterLabel.color = Variable.GetColor(111, 188, 12);
			chapterBackLabel.color = Variable.GetColor(111, 188, 12);
			difficultyLabel.color = Variable.GetColor(111, 188, 12);
			stageNameBackground.color = Variable.GetColor(88, 188, 12);
			break;
		case (int)STAGE_DIFFICULTY.NORMAL:
			chapterLabel.color = Variable.GetColor(15, 167, 255);
			chapterBackLabel.color = Variable.GetColor(15, 167, 255);
			difficultyLabel.color = Variable.GetColor(15, 167, 255);
			stageNameBackground.color = Variable.GetColor(0, 105, 176);
			break;
		case (int)STAGE_DIFFICULTY.HARD:
			chapterLabel.color = Variable.GetColor(255, 43, 15);
			chapterBackLabel.color = Variable.GetColor(255, 43, 15);
			difficultyLabel.color = Variable.GetColor(255, 43, 15);
			stageNameBackground.color = Variable.GetColor(175, 48, 0);
			break;
		case (int)STAGE_DIFFICULTY.HELL:
			chapterLabel.color = Variable.GetColor(161, 70, 209);
			chapterBackLabel.color = Variable.GetColor(161, 70, 209);
			difficultyLabel.color = Variable.GetColor(161, 70, 209);
			stageNameBackground.color = Variable.GetColor(111, 41, 134);
			break;
		}
		
		if(dungeonData.Type == GAME_MODE.WEEKLY)  // 이벤트 던전인 경우 
		{
			// Weekly dungeons replace the difficulty text with the recommended-level caption and
			// level.
			difficultyLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_0", true) + " " + SelectStage.RecommLevel.ToString();
		}
	}
	
	void SetMonsterList()
	{
		// Old entries are removed first, so repeated calls do not stack; each appear-info row
		// becomes a character at 70% scale whose press and drag go to its own info handlers.
		NGUITools.RemoveAllChild(monsterListRoot.gameObject);
		
		RowDataContainer.LinkInfo.DataSegment[] 	source = TableManager.GetLikInfosByStageID_AppearInfo(SelectStage.StageID);
		
		for(int i = 0 ; i < source.Length ; i++)
		{
			GameObject characterObject = NGUITools.AddChild(monsterListRoot.gameObject, characterPref);
			
			characterObject.GetComponent<Common_Character>().SetAppearInfo(source[i]);
			
			characterObject.transform.localScale = characterObject.transform.localScale * 0.7f;
			
			UIEventListener.Get(characterObject).onPress = characterObject.GetComponent<Common_Character>().CharInfoOnPress;
			UIEventListener.Get(characterObject).onDrag = characterObject.GetComponent<Common_Character>().CharInfoOnDrag;
		}
	}
	
	void SetRewardList()
	{
		// First-clear rewards are shown only when a stage item row exists, its FirstReward
		// resolves to a reward array, and IsFirstClearStage returns false for this stage;
		// otherwise the common list is shown and the switch button stays hidden.
		RowDataContainer.StageItem.DataSegment stageItemData = TableManager.GetStageItemByStageID(SelectStage.StageID);
				
		RowDataContainer.Reward.DataSegment[] rewardData = null;
		if(stageItemData != null)
		{
			rewardData = TableManager.GetRewardByRewardIndex(stageItemData.FirstReward);
		}
		if(stageItemData != null && rewardData != null && !Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(SelectStage.StageID))
		{
			RewardChangeButton.SetActive(true);
			SetRewardList(STAGE_REWARD_TYPE.FIRST_REWARD);
		}
		else
		{
			RewardChangeButton.SetActive(false);
			SetRewardList(STAGE_REWARD_TYPE.COMMON_REWARD);
		}
		
		// Hidden by default; shown only when the network has no stage record for this dungeon and
		// order, and both Reward_Info_Icon and Reward_Info_Name are non-empty and not "0".
		AchieveRewardGroup.SetActive(false);		

		LD.Dungeon.Stage	curInfo = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(dungeonData.DungeonID, SelectStage.StageOrder);					

		if(curInfo == null && (string.IsNullOrEmpty(SelectStage.Reward_Info_Icon) == false && SelectStage.Reward_Info_Icon != "0") && (string.IsNullOrEmpty(SelectStage.Reward_Info_Name) == false && SelectStage.Reward_Info_Name != "0"))
		{		
			AchieveRewardGroup.SetActive(true);		
			
			AchieveRewardLabel.text = TextInterpretor.LDStringParser.Format(SelectStage.Reward_Info_Name);			
			Singleton<GameManager>.instance.UIManager.SetIcon(AchieveRewardIcon, SelectStage.Reward_Info_Icon);		
		}			
		
		
	}
	
	public void SelectRewardTypeChange()
	{
		// The label holds the caption of the list the button switches to: the first-clear list
		// writes the common caption into it and the common list writes the first-clear caption, so
		// comparing it toggles between the two.
		if(RewardChangeLabel.text == TableManager.ParseUICode("First_Clear_UI_1", true))
		{
			SetRewardList(STAGE_REWARD_TYPE.FIRST_REWARD);
		}
		else
		{
			SetRewardList(STAGE_REWARD_TYPE.COMMON_REWARD);
		}
	}
	
	void SetRewardList(STAGE_REWARD_TYPE rewardType)
	{
		// Clearing first keeps a switch between lists from appending to the old entries.
		NGUITools.RemoveAllChild(rewardListRoot.gameObject);
		
		RowDataContainer.StageItem.DataSegment stageItemData = TableManager.GetStageItemByStageID(SelectStage.StageID);
		// A stage without a stage item row shows an empty list.
		RowDataContainer.Reward.DataSegment[] rewardData = stageItemData != null ? TableManager.GetRewardByRewardIndex(stageItemData.FirstReward) : null;
		
		switch(rewardType)
		{
		case STAGE_REWARD_TYPE.FIRST_REWARD:
			rewardListTitleLabel.text = TableManager.ParseUICode("First_Clear_UI_1", true);
			RewardChangeLabel.text = TableManager.ParseUICode("N_D_UI_2", true);
			
			// The null check in the loop condition gives an empty first-clear list when no reward
			// array resolves.
			for(int i = 0 ; rewardData != null && i < rewardData.Length ; i++)
			{
				GameObject itemObject = NGUITools.AddChild(rewardListRoot.gameObject, itemPref);			
				itemObject.GetComponent<Common_Item>().SetCurrency(rewardData[i].Type, (int)rewardData[i].Count, rewardData[i].Value);
				UIEventListener.Get(itemObject).onClick = ComomnItemOnClick;
				itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
				
			}
			break;
		case STAGE_REWARD_TYPE.COMMON_REWARD:
			rewardListTitleLabel.text = TableManager.ParseUICode("N_D_UI_2", true);
			RewardChangeLabel.text = TableManager.ParseUICode("First_Clear_UI_1", true);
			// Common rewards are added in a fixed order: soul stones, gold, exp, spirit stones,
			// training ticket, items; zero entries are skipped, and in this branch only soul-stone
			// entries get the tooltip click handler.
			if(stageItemData == null)
				break;
			// 대표 영웅
			for(int i = 0 ; i < stageItemData.SoulStone.Length ; i++)
			{
				if(stageItemData.SoulStone[i] != 0)
				{
					LDCharacterProperty			monsterProperty = new LDCharacterProperty(stageItemData.SoulStone[i]);
					
					if(monsterProperty != null)
					{
						GameObject itemObject =  NGUITools.AddChild(rewardListRoot.gameObject, itemPref);
						
						itemObject.GetComponent<Common_Item>().SetSoulStoneData(monsterProperty);
						UIEventListener.Get(itemObject).onClick = ComomnItemOnClick;
						
						itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
					}
				}
			}
			// 골드
			if(stageItemData.Gold != 0)
			{
				GameObject itemObject = NGUITools.AddChild(rewardListRoot.gameObject, itemPref);
				itemObject.GetComponent<Common_Item>().SetGold(stageItemData.Gold);
				itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
			}
			// 경험치
			if(stageItemData.Exp != 0)
			{
				GameObject itemObject = NGUITools.AddChild(rewardListRoot.gameObject, itemPref);
				itemObject.GetComponent<Common_Item>().SetExp(stageItemData.Exp);
				itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
			}
			// 정령석
			for(int i = 0 ; i < stageItemData.Spirit.Length ; i++)
			{
				if(stageItemData.Spirit[i] != 0)
				{
					RowDataContainer.Spirit.DataSegment		spiritData = TableManager.GetSpiritByIndex(stageItemData.Spirit[i]);
					
					if(spiritData != null)
					{
						GameObject itemObject = NGUITools.AddChild(rewardListRoot.gameObject, itemPref);
						itemObject.GetComponent<Common_Item>().SetItemData(spiritData);
						itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
					}
				}
			}
			
			// 연습권
			if(stageItemData.TrainingTicket != 0)
			{
				GameObject itemObject = NGUITools.AddChild(rewardListRoot.gameObject, itemPref);
				itemObject.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.TRAINING_TICKET, (int)stageItemData.TrainingTicket, 0);
				itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
			}
			// 아이템
			for(int i = 0 ; i < stageItemData.Item.Length ; i++)
			{
				if(stageItemData.Item[i] != 0)
				{
					RowDataContainer.ItemList.DataSegment		itemData = TableManager.GetItemListByItemID(stageItemData.Item[i]);
					
					if(itemData != null)
					{
						GameObject itemObject = NGUITools.AddChild(rewardListRoot.gameObject, itemPref);
						itemObject.GetComponent<Common_Item>().SetItemData(itemData);
						itemObject.transform.localScale = itemObject.transform.localScale * 0.9f;
					}
				}
			}
			break;
		}
		
        // The grid is re-laid out after its children change, and the scroll view is reset so the
        // new list starts at its beginning.
        rewardListRoot.Reposition();
        rewardListScrollView.ResetPosition();
	}
	
	void ComomnItemOnClick(GameObject go)
	{
		// Only objects carrying Common_Item open a tooltip.
		if(go == null) return;
		if(go.GetComponent<Common_Item>() == null) return;
		
		go.GetComponent<Common_Item>().ShowAssetInfoTooltip();
	}
	
	public void SelectEnter()
	{
		// The dungeon's game mode is passed as the team-setup panel's data.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, dungeonData.Type);
	}
	
	public override void OnEscape ()
	{
		CloseClick();
	}
	
	void Update()
	{
		// The arrow shows when account level is at most GUIDE_LIMIT_LEVEL_2, more than
		// GUIDE_SHOW_TIME seconds have passed, and no ending popup, popup or asset sub-page is
		// open; e.g. with a show time of 5 it appears on the first frame past 5 s. The activeSelf
		// check makes ShowGuideArrow run once per delay cycle.
		if(Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_LIMIT_LEVEL_2").Value 
			&& (Time.time - GuideCheckStartTime) > TableManager.GetFixCByParameter("GUIDE_SHOW_TIME").Value 
			&& Singleton<GameManager>.instance.UIManager.GetEndingPopupPanel() == null
			&& Singleton<GameManager>.instance.UIManager.GetPopupPanel() == null 
			&& Singleton<GameManager>.instance.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL, UI_PANEL.STAGE_MAP_ENTER_PAENL) == null 
			&& GuideArrowRoot.activeSelf == false)
		{
			GuideArrowRoot.SetActive(true);
			Singleton<GameManager>.instance.UIManager.ShowGuideArrow(GuideArrowRoot.transform, transform);
		}
	}
	
	public override void Destroy ()
	{
		base.Destroy ();
	
		// HasReferences keeps Destroy from reaching GameManager once that singleton reports no
		// references.
		if(HideAction == false && Singleton<GameManager>.HasReferences())
		{
			HideAction = true;			
			Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
		}
	}
	
	public override void Hide ()
	{
		base.Hide ();
		
		if(HideAction == false)
		{
			HideAction = true;
			Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
		}
	}
	
	void OnApplicationQuit()
	{
		// Marks the handler as handled so Destroy during quit skips the unsubscribe.
		HideAction = true;
	}
}
