/*
 * Shows the normal-mode dungeon map as a carousel of five reused stage instances whose middle
 * slot, index 2, holds the selected dungeon. Init builds the difficulty drop-down tweens and the
 * five slots, then focuses the dungeon of the last-entered normal stage. Next and previous animate
 * stageRoot toward a neighbor slot; the animation callback then refills all five slots around the
 * new center. SetStage stores the center's dungeon row in GamedataManager, and SetDungeonDirection
 * reads it back through GetSelectDungeonData(1) to set the arrows, difficulty buttons and
 * asset-panel title. Button colliders stay off while a move animates.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePanel : BasePanel {
	
	public GameObject 		positionRoot;
	public GameObject		stageRoot;
	public GameObject 		stageMapPref;
	public GameObject		background;
	public GameObject 		backgroundRoot;
	public GameObject		cloud1;
	public GameObject		nextButton;
	public GameObject 		preButton;
	public GameObject		difficultyButton;
	public GameObject[]		difficultyButtonGroup;
	
	/// <summary>
	/// Five map instances; index 2 is the center slot that the map is positioned on.
	/// </summary>
	List<GameObject> 		stageMap = new List<GameObject>();
	
	/// <summary>
	/// All NORMAL dungeon rows; the first and last entries bound the neighbor IDs that SetStage
	/// computes by adding to the center ID.
	/// </summary>
	RowDataContainer.DungeonInfo.DataSegment[] dungeonDataAarry;
	
	int 					STAGE_CHILD_MAX = 5;
	
	/// <summary>
	/// Last background size derived from positionRoot; Update redoes the layout only when it
	/// changes.
	/// </summary>
	Vector3					backSize;

	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);
		
		closeDirectionStartActionList.Add(()=> { stageRoot.SetActive(false); background.SetActive(false); } );
			
		for(int i = 0 ; i < difficultyButtonGroup.Length ; i++)
		{
			// Each group button gets a toggle tween on the difficulty button that moves it from
			// the collapsed height to its laid-out position; it is then placed at the collapsed
			// height, so the first click expands the group. The collapsed y is the parent's y plus
			// the button's y, e.g. 100 and -20 give 80.
			UIPlayTween	tween = difficultyButton.AddComponent<UIPlayTween>();
			tween.playDirection = AnimationOrTween.Direction.Toggle;
			tween.tweenTarget = difficultyButtonGroup[i];

			TweenPosition	tweenPos = difficultyButtonGroup[i].AddComponent<TweenPosition>();
			tweenPos.to = difficultyButtonGroup[i].transform.localPosition;
			tweenPos.from = Variable.GetVector3(difficultyButtonGroup[i].transform.localPosition.x,  difficultyButton.transform.parent.transform.localPosition.y + difficultyButton.transform.localPosition.y, difficultyButtonGroup[i].transform.localPosition.z);	
			tweenPos.method = UITweener.Method.BounceOut;
			tweenPos.duration = 0.4f;
			tweenPos.enabled = false;	
			
			difficultyButtonGroup[i].transform.localPosition = Variable.GetVector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y + difficultyButton.transform.localPosition.y, difficultyButtonGroup[i].transform.localPosition.z);
		}
		
		for(int i = 0 ; i < STAGE_CHILD_MAX ; i++)
		{
			GameObject   childMap = NGUITools.AddChild(stageRoot, stageMapPref);
			
			stageMap.Add(childMap);
			
			childMap.transform.localScale = Vector3.one * 1.2f;
		}
		
		// The stored ID is a string; long.Parse throws if it is not numeric.
		long lastEnterStageID = long.Parse(Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID());
		RowDataContainer.StageInfo.DataSegment	stageData = TableManager.GetStageInfoByStageID(lastEnterStageID);
		dungeonDataAarry = TableManager.GetDungeonInfoByType(GAME_MODE.NORMAL);
		
		SetDungeon(stageData.DungeonID, stageData.StageDifficulty);
		SetDungeonDirection(nextButton, preButton);
	}
	
	void Update()
	{
		// The background spans twice positionRoot's offset, e.g. a position of (-640, 360) gives
		// 1280 x 720; the cloud tweens from 600 past the right edge to 600 past the left edge
		// along the top, and both roots sit one depth below this panel.
		if(backSize.x != positionRoot.transform.localPosition.x * -2 || backSize.y != positionRoot.transform.localPosition.y * 2)
		{
			backSize = Variable.GetVector3(positionRoot.transform.localPosition.x * -2, positionRoot.transform.localPosition.y * 2, 1);
			
			stageRoot.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth - 1;
			backgroundRoot.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth - 1;
			
			background.transform.localScale = backSize;
			
			cloud1.transform.localPosition = Variable.GetVector3((backSize.x / 2) + 600, backSize.y / 2, 1);
			
			cloud1.GetComponent<TweenPosition>().from = Variable.GetVector3((backSize.x / 2) + 600, backSize.y / 2, 1);
			cloud1.GetComponent<TweenPosition>().to = Variable.GetVector3(-(backSize.x / 2) - 600, backSize.y / 2, 1);
		}
	}
	
	void SetDungeon(long dungeonID, int difficulty = (int)STAGE_DIFFICULTY.EAZY)
	{
		SetStage(dungeonID);
		
		// Negating the center slot's position puts that slot at the origin.
		stageRoot.transform.localPosition = stageMap[2].transform.localPosition  * -1.0f;		
		SetDungeonDirection(nextButton, preButton);
		UpdateDifficultyButton(difficulty);
		UpdateDifficultyGroupButton(difficulty);
	}
	
	void SetStage(long dungeonID)
	{
		// Near the low end, missing lower neighbors are replaced by higher IDs, e.g. if the first
		// ID is 1 and the center is 1, slots 0 to 4 get 5, 4, 1, 2, 3.
		if(dungeonDataAarry[0].DungeonID <= dungeonID - 2)
			stageMap[0].GetComponent<StagePref>().Set(dungeonID - 2);
		else
			stageMap[0].GetComponent<StagePref>().Set(dungeonID + 4);
		
		if(dungeonDataAarry[0].DungeonID <= dungeonID - 1)
			stageMap[1].GetComponent<StagePref>().Set(dungeonID - 1);
		else
			stageMap[1].GetComponent<StagePref>().Set(dungeonID + 3);
		
		stageMap[2].GetComponent<StagePref>().Set(dungeonID);
		
		// Near the high end, missing higher neighbors are replaced by lower IDs: ID-3 for slot 3
		// and ID-4 for slot 4.
		if(dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID >= dungeonID + 1)
			stageMap[3].GetComponent<StagePref>().Set(dungeonID + 1);
		else
			stageMap[3].GetComponent<StagePref>().Set(dungeonID - 3);
		
		if(dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID >= dungeonID + 2)
			stageMap[4].GetComponent<StagePref>().Set(dungeonID + 2);
		else
			stageMap[4].GetComponent<StagePref>().Set(dungeonID - 4);
		
		// The center slot's ExtraObjectScript data, cast to a dungeon row, becomes the selected
		// dungeon that the rest of the panel reads.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData((RowDataContainer.DungeonInfo.DataSegment)stageMap[2].GetComponent<ExtraObjectScript>().data);
	}
	
	public void SetEnableButtonCollider(bool frag)
	{
		nextButton.collider.enabled = frag;
		preButton.collider.enabled = frag;
		
		for(int i = 0 ; i < difficultyButtonGroup.Length ; i++)
		{
			difficultyButtonGroup[i].collider.enabled = frag;
		}
	}
			
	public void SelectNextStage()
	{		
		SetEnableButtonCollider(false);
		
		// Moves only when the selected dungeon is not the last one; after the animation the
		// carousel is refilled around slot 3's dungeon and the colliders come back on.
		if(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).DungeonID != dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID)
		{
			SetMapPositionMove(stageMap[3],
				() => { 
					SetStage(((RowDataContainer.DungeonInfo.DataSegment)stageMap[3].GetComponent<ExtraObjectScript>().data).DungeonID); 
					SetDungeonDirection(nextButton, preButton);
					SetEnableButtonCollider(true);
				});
		}
	}
	
	public void SelectPreStage()
	{
		SetEnableButtonCollider(false);
		
		if(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).DungeonID != dungeonDataAarry[0].DungeonID)
		{
			SetMapPositionMove(stageMap[1],
				() => { 
					SetStage(((RowDataContainer.DungeonInfo.DataSegment)stageMap[1].GetComponent<ExtraObjectScript>().data).DungeonID); 
					SetDungeonDirection(nextButton, preButton);
					SetEnableButtonCollider(true);
				});
		}
	}
	
	void SetMapPositionMove(GameObject stage, System.Action endCallBack = null)
	{
		CUSTOM_ANIMATION_DATA 	anim_Data = new CUSTOM_ANIMATION_DATA();
		// The target is the negated slot position, the same rule SetDungeon uses to center slot 2.
		anim_Data.ToPosition = stage.transform.localPosition  * -1.0f;		
		UIDirectionManager.SetAnimation(stageRoot, UIDirectionManager.ANIMAIONTYPE.CUSTOM_MOVE, endCallBack, anim_Data);
	}	
	
	 void SetDungeonDirection(GameObject next, GameObject pre)
	{
		// The next arrow hides at the last dungeon and the previous arrow at the first.
		next.SetActive(!(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).DungeonID == dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID));
		pre.SetActive(!(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).DungeonID == dungeonDataAarry[0].DungeonID));
		
		UpdateDifficultyButton(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).Difficulty);
		UpdateDifficultyGroupButton(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).Difficulty);
		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetTitle(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(1).Name);
		}
	}

	public void SetDungeonFocus(long dungeonID)
	{
		RowDataContainer.DungeonInfo.DataSegment		dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);
		
		SetDungeon(dungeonID, dungeonData.Difficulty);
		
		SetDungeonDirection(nextButton, preButton);
	}
	
	public void SelectDifficulty(object difficulty)
	{
		// Sending OnClick to the difficulty button plays its toggle tweens to collapse the group,
		// then the first dungeon in array order with the chosen difficulty is focused; with no
		// match the dungeon stays the same.
		difficultyButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

		for(int i = 0 ; i < dungeonDataAarry.Length ; i++)
		{
			if(dungeonDataAarry[i].Difficulty == ((int)difficulty))
			{
				SetDungeon(dungeonDataAarry[i].DungeonID, dungeonDataAarry[i].Difficulty);
				return;
			}
		}
	}
	
	void UpdateDifficultyButton(int difficulty)
	{
		difficultyButton.GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(difficulty);
		difficultyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(difficulty);
		difficultyButton.transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(difficulty);
		difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(difficulty);
		difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_" + difficulty, true);
		
	}
	
	void UpdateDifficultyGroupButton(int currentDifficulty)
	{
		// The group lists every difficulty except the current one in ascending order, e.g. current
		// 2 with three buttons gives 1, 3, 4; each button keeps its value in
		// ExtraObjectScript.data.
		int difficulty = 0;
		
		for(int i = 0 ; i < difficultyButtonGroup.Length ; i++)
		{
			if((difficulty + 1) == currentDifficulty)
				difficulty = difficulty + 2;
			else
				difficulty = difficulty + 1;
			
			difficultyButtonGroup[i].GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_" + difficulty, true);
			
			difficultyButtonGroup[i].GetComponent<ExtraObjectScript>().data = difficulty;
		}
	}
	
	
}
