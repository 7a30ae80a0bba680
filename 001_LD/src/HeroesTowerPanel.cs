/*
 * Shows the floor list of the selected attribute tower's dungeon for the current week, together
 * with the attribute tower buttons, a difficulty picker and a countdown to the next reset. Init
 * sets up the difficulty dropdown tweens and calls SetTowerPanel. SetTowerPanel enables only
 * available and unlocked attribute buttons, resolves the dungeon through GetDungeonID, builds the
 * floors with SetStage and scrolls to the last entered stage. SetStage fills StageInfoDataArray,
 * which OnInitializeItem, the focus methods and the difficulty buttons all read. The selected
 * attribute is kept in GamedataManager and read again by most methods.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HeroesTowerPanel : BasePanel
{
	public GameObject stageRoot;
	public GameObject stagePref;
	public GameObject[] attributeTower;
	public GameObject difficultyButton;
	public GameObject[] difficultyButtonGroup;
	public GameObject effectRoot;
	public GameObject[] effetPref;
	public UILabel timeLabel;

	/// <summary>
	/// Stage rows of the dungeon on display, filled by SetStage. OnInitializeItem reads it at
	/// realIndex - bottomEmptyFloor.
	/// </summary>
	private List<RowDataContainer.StageInfo.DataSegment> StageInfoDataArray = new List<RowDataContainer.StageInfo.DataSegment>();

	/// <summary>
	/// Number of leading wrap indexes that show an empty floor before the first stage.
	/// </summary>
	private int bottomEmptyFloor = 2;
	/// <summary>
	/// Empty floors added to the stage count when sizing the wrap list in SetStage.
	/// </summary>
	private int emptyTowerCount = 4;
	/// <summary>
	/// Lower bound on the floor count, and also the number of floor objects created once for
	/// EFUIWrapContent to recycle.
	/// </summary>
	private int minTowerCount = 8;
	private int TowerFloorCount;
	
	/// <summary>
	/// Cleared when the countdown reaches zero, so CheckResetDate is requested once rather than
	/// every frame. It stays false until SetTowerPanel runs again.
	/// </summary>
	private bool bUpdate = true;
	void Update()
	{
		if(!bUpdate)
			return;

		// Time left until one day after the reset date, measured against server time. For example,
		// 45 min 10 s left is shown as "00:45:10".
		TimeSpan t = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		timeLabel.text = string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]",
		                               t.Hours, 
		                               t.Minutes, 
		                               t.Seconds);

		// TotalSeconds/3600 is truncated by the int cast, so the label turns red once under a
		// whole hour remains: 3599 s gives 0 (red), 3600 s gives 1 (back to white).
		if((int)((t.TotalSeconds/60)/60) == 0)
		{
			timeLabel.color = Color.red;
		}
		else if((int)((t.TotalSeconds/60)/60) != 0)
		{
			if(timeLabel.color == Color.red)
			{
				timeLabel.color = Color.white;
			}
		}

		if(t.TotalSeconds <= 0)
		{
			bUpdate = false;
			Singleton<GameManager>.instance.NetworkManager.CheckResetDate();
		}
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		EventListener.RegistEvent(SetTowerPanel);

		// When the panel starts closing, the stage list is hidden.
		closeDirectionStartActionList.Add(()=>{
			stageRoot.SetActive(false);
		});

		// For each difficulty option, a toggle UIPlayTween on the main difficulty button drives a
		// BounceOut TweenPosition. The tween runs from the main button's height (its parent's
		// local y plus its own) to the option's designed position. The option is then moved to
		// that start height, so the group begins collapsed.
		for(int i=0; i<difficultyButtonGroup.Length; i++)
		{
			UIPlayTween tween = difficultyButton.AddComponent<UIPlayTween>();
			tween.playDirection = AnimationOrTween.Direction.Toggle;
			tween.tweenTarget = difficultyButtonGroup[i];

			TweenPosition pos = difficultyButtonGroup[i].AddComponent<TweenPosition>();
			pos.to = difficultyButtonGroup[i].transform.localPosition;
			pos.from = Variable.GetVector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y + difficultyButton.transform.localPosition.y ,difficultyButtonGroup[i].transform.localPosition.z);
			pos.method = UITweener.Method.BounceOut;
			pos.duration = 0.4f;
			pos.enabled = false;
			difficultyButtonGroup[i].transform.localPosition = Variable.GetVector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y + difficultyButton.transform.localPosition.y ,difficultyButtonGroup[i].transform.localPosition.z);
		}

		SetTowerPanel();
	}
	public override void Hide()
	{
		base.Hide ();
		EventListener.RemoveEvent(SetTowerPanel);
	}

	public void SetTowerPanel()
	{
		bUpdate = true;

		List<int> availableTower = TableManager.GetDailyStageInAttributeByAvailable_Day(Singleton<GameManager>.instance.NetdataManager.GetWeekID());

		// The order matters: all buttons are disabled, then the available ones are enabled, then
		// locked towers are disabled again. Running the lock pass before the enable pass would let
		// the enable pass undo it.
		for(int i=0; i<attributeTower.Length; i++)
		{
			attributeTower[i].collider.enabled = false;
			attributeTower[i].GetComponent<UIButton>().EnableColor(false);
		}
		
		for(int i=0; i<availableTower.Count; i++)
		{
			attributeTower[availableTower[i]-1].collider.enabled = true;
			attributeTower[availableTower[i]-1].GetComponent<UIButton>().EnableColor(true);
		}

		List<RowDataContainer.DungeonInfo.DataSegment> towerDungeonList = new List<RowDataContainer.DungeonInfo.DataSegment>();
		towerDungeonList.AddRange(TableManager.GetDungeonInfoByType(GAME_MODE.TOWER));
		towerDungeonList.Sort((x,y)=>x.DungeonID.CompareTo(y.DungeonID));

		for(int i=0; i<towerDungeonList.Count; i++)
		{
			// The lock goes to the button of the tower's DailyStage attribute, as the buttons are
			// enabled above; a tower with no DailyStage row is never enabled.
			RowDataContainer.DailyStage.DataSegment towerStage = TableManager.GetDailyStageByValue(towerDungeonList[i].DungeonID);
			// Need_Stage 0 means the tower has no lock. Otherwise the tower stays disabled until
			// that stage has been first-cleared.
			if(towerStage != null && towerDungeonList[i].Need_Stage != 0 && !Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(towerDungeonList[i].Need_Stage))
			{
				attributeTower[towerStage.Attribute-1].collider.enabled = false;
				attributeTower[towerStage.Attribute-1].GetComponent<UIButton>().EnableColor(false);
			}
		}

		// GetDungeonID can replace the stored attribute when it is not available this week, so it
		// has to run before the last entered stage is looked up. That stage ID comes back as a
		// string and must parse as a long.
		long dungeonID = GetDungeonID(Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute());
		long stageID = long.Parse(Singleton<GameManager>.instance.GamedataManager.GetLastEnterTowerStageID(dungeonID.ToString()));
		SetStage(dungeonID);
		SetFocusStage(stageID);
	
		// Draws the stage list's panel one depth above this panel.
		stageRoot.transform.parent.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth+1;
	}

	public long GetDungeonID(int attribute)
	{
		List<int> availableTower = TableManager.GetDailyStageInAttributeByAvailable_Day(Singleton<GameManager>.instance.NetdataManager.GetWeekID());
		// An attribute not available this week falls back to the first available one. If no tower
		// is available, indexing the empty list throws.
		if(!availableTower.Contains(attribute))
		{
			attribute = availableTower[0];
		}
		Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(attribute);
		SelectTowerButton(attribute);

		// The player's tower records, keyed by dungeon value. When the dictionary is null, the
		// first row is used.
		Dictionary<long, LD.Tower> towerStageDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
		List<RowDataContainer.DailyStage.DataSegment> dayStageSegmetList = TableManager.GetDailyStageByAttribute(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), attribute);
		RowDataContainer.DailyStage.DataSegment selectSegment = null;

		if(towerStageDic != null){
			// Scanning downward and stopping at the first match picks the highest-index entry the
			// player has a record for.
			for(int i=dayStageSegmetList.Count-1; i>=0; i--)
			{
				if(towerStageDic.ContainsKey(dayStageSegmetList[i].Value))
				{
					selectSegment = dayStageSegmetList[i];
					break;
				}
			}
		}

		// With no recorded row, the first DailyStage row for the attribute is used, so that list
		// must not be empty.
		if(selectSegment == null)
		{
			selectSegment = dayStageSegmetList[0];
		}

		return selectSegment.Value;
	}

	public long GetDungeonIDByDifficulty(int difficuty)
	{
		RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByAttributeAndDifficulty(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute(), difficuty);
		if(dailyStageData != null)
		{
			return dailyStageData.Value;
		}
		return 0;
	}
	public void SetStage(long dungeonID)
	{
		StageInfoDataArray.Clear();
		StageInfoDataArray.AddRange(TableManager.GetStageInfoByDungeonID(dungeonID));
	
		// Floor objects are created only while stageRoot has no children, so they are built once
		// and after that only refilled through OnInitializeItem.
		if(stageRoot.transform.childCount == 0)
		{
			for(int i=0; i<minTowerCount; i++)
			{
				NGUITools.AddChild(stageRoot, stagePref);
			}
			stageRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItem;
		}

		if(effectRoot.transform.childCount > 0)
		{
			NGUITools.RemoveAllChild(effectRoot);
		}
		// Replaces any previous effect with the selected attribute's prefab, found at index
		// attribute minus one.
		NGUITools.AddChild(effectRoot, effetPref[Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute()-1]);


		
		// Both branches give the larger of stage count + 4 and 8, because the first one simplifies
		// to minTowerCount. For example, 3 stages give 7 < 8, so 8 floors; 10 stages give 14.
		if (StageInfoDataArray.Count + emptyTowerCount < minTowerCount)
		{
			TowerFloorCount = minTowerCount - ((StageInfoDataArray.Count + emptyTowerCount)) + (StageInfoDataArray.Count + emptyTowerCount);
		}
		else
		{
			TowerFloorCount = StageInfoDataArray.Count + emptyTowerCount;
		}

	
		stageRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(TowerFloorCount);
		stageRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
		stageRoot.GetComponent<EFUIWrapContent>().ResetClipping();

		// The first stage row's difficulty sets the picker, so a dungeon with no stage rows throws
		// here.
		UpdateDifficultyButton(StageInfoDataArray[0].StageDifficulty);
		UpdateDifficultyGroupButton(StageInfoDataArray[0].StageDifficulty);

		RowDataContainer.DungeonInfo.DataSegment data = TableManager.GetDungeonInfoByDungeonID(dungeonID);
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(data);
		
		// The asset panel's title is updated only if that panel currently exists.
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetTitle(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.TOWER).Name);
		}
	}	

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		go.name = realIndex.ToString();
		// Indexes below bottomEmptyFloor and past the last stage get empty floors. With 5 stages,
		// realIndex 2 to 6 show stages 0 to 4 and the other indexes show empty floors. Floors are
		// activated in both cases.
		if (realIndex >= this.bottomEmptyFloor && realIndex - this.bottomEmptyFloor < this.StageInfoDataArray.Count)
		{
			go.SetActive(true);
			go.GetComponent<HeroesStageFloor>().Set(StageInfoDataArray[realIndex - bottomEmptyFloor],realIndex, Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute());
		}
		else
		{
			go.SetActive(true);
			go.GetComponent<HeroesStageFloor>().SetEmpty(realIndex, Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute());
		}
	}

	public void SetFocusStage(long dungeonID, long stageID)
	{
		// The row for dungeonID must exist. The stage list is rebuilt before the attribute is
		// stored.
		RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByValue(dungeonID);
		SetStage(dailyStageData.Value);
		Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageData.Attribute);


		// focusNum starts as minus the index of the last matching stage. Indexes below 2 give 0,
		// indexes past Count-3 give -(Count-3), and any other index gives -index+1. For example,
		// with 10 stages, index 5 gives -4, index 9 gives -7 and index 1 gives 0; a stage that is
		// not found gives 0.
		int focusNum = 0;
		for(int i=0; i<StageInfoDataArray.Count; i++)
		{
			if(StageInfoDataArray[i].StageID == stageID)
			{
				focusNum = -i;
			}
		}
		if(focusNum > -2)
		{
			focusNum = 0;
		}
		else if(focusNum < -(StageInfoDataArray.Count-3))
		{
			focusNum = -(StageInfoDataArray.Count-3);
		}
		else
		{
			focusNum ++;
		}

		stageRoot.GetComponent<EFUIWrapContent>().SetFocus(focusNum);
	}
		
	public void SetFocusStage(long stageID)
	{
		// Uses the same focus rule as the overload above, but does not rebuild the list, so it
		// relies on StageInfoDataArray having been filled by a preceding SetStage.
		int focusNum = 0;
		for(int i=0; i<StageInfoDataArray.Count; i++)
		{
			if(StageInfoDataArray[i].StageID == stageID)
			{
				focusNum = -i;
			}
		}
		if(focusNum > -2)
		{
			focusNum = 0;
		}
		else if(focusNum < -(StageInfoDataArray.Count-3))
		{
			focusNum = -(StageInfoDataArray.Count-3);
		}
		else
		{
			focusNum ++;
		}
		
		stageRoot.GetComponent<EFUIWrapContent>().SetFocus(focusNum);
	}

	public void TowerButtonClick(GameObject go)
	{
		// The button's name must be its attribute number. GetDungeonID selects the button again,
		// and when the attribute is unavailable it selects the fallback attribute instead.
		SelectTowerButton(int.Parse(go.name));
		SetStage(GetDungeonID(int.Parse(go.name)));
		// 해당 값을 이용해서 스테이지 리스트 재구성
	}

	private GameObject SelectButton;
	public void SelectTowerButton(int attribute)
	{
		// The previously selected button goes back to normal scale and its plain attribute label.
		// The newly matched button is scaled by 1.2 and given its "Tower_Name_" UI text. If no
		// button matches, SelectButton keeps its old reference.
		if(SelectButton != null)
		{
			SelectButton.transform.localScale = Vector3.one;
		
			SelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Util.GetAttriduteString((ATTRIBUTE)(int.Parse(SelectButton.name)),false);
		}
		
		for(int i=0; i<attributeTower.Length; i++)
		{
			if(attributeTower[i].name == attribute.ToString())
			{
				attributeTower[i].transform.localScale = Vector3.one*1.2f;

				attributeTower[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Tower_Name_"+attributeTower[i].name);
				
				SelectButton = attributeTower[i];
				break;
			}
		}
	}

	public void SelectTodayTowerInfo()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_TODAY_PANEL);
	}

	public void SelectDifficulty(object difficulty)
	{
		// Sending OnClick to the main difficulty button plays its toggle tweens, which collapses
		// the option group. The difficulty must arrive as a boxed int.
		difficultyButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		SetStage(GetDungeonIDByDifficulty((int)difficulty));
	}

	public void UpdateDifficultyButton(int difficulty)
	{
		difficultyButton.GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(difficulty);
		difficultyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(difficulty);
		difficultyButton.transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(difficulty);
		difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(difficulty);
		difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_"+difficulty);
	}

	public void UpdateDifficultyGroupButton(int currentDifficulty)
	{
		// Gives the options the difficulties from 1 upward, skipping currentDifficulty. For three
		// options with current 2: step 1 gives 1, step 2 matches 2 and jumps to 3, step 3 gives 4,
		// so the options are 1, 3 and 4.
		int setDiffivulty = 0;
		for(int i=0; i<difficultyButtonGroup.Length; i++)
		{
			if(setDiffivulty+1 == currentDifficulty)
			{
				setDiffivulty +=2;
			}
			else
			{
				setDiffivulty++;
			}

			difficultyButtonGroup[i].GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(setDiffivulty);
			difficultyButtonGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(setDiffivulty);
			difficultyButtonGroup[i].transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(setDiffivulty);
			difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(setDiffivulty);
			difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_"+setDiffivulty);

			difficultyButtonGroup[i].GetComponent<ExtraObjectScript>().data = setDiffivulty;
		}
	}
}
