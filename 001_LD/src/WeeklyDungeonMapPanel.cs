/*
 * Shows the weekly dungeon schedule and today's dungeon. Init first calls SetScroll, which builds
 * one list row per weekly entry and keeps the row whose day equals the server week ID as
 * todayScrollItem. The title, stage buttons and entry counts are then filled from that row's
 * dungeon. Each stage button stores its stage ID in its name, which StageButtonClick parses to
 * select the dungeon and stage before opening the enter panel. Update asks the network manager to
 * check the reset date about once a second.
 */
using UnityEngine;
using TextInterpretor;
using System.Collections.Generic;
using LD;

public class WeeklyDungeonMapPanel : BasePanel
{
	public UIScrollView		scrollView;
	public UIGrid			grid;
	public GameObject		scrollListItemPref;

	public UILabel			dayInfoTitleLabel;
	public UILabel			dayInfoDescLabel;
	public UISprite			dayInfoIcon;
	public UILabel			leftTimeLabel;

	public GameObject[]		stageButtonRoot;
	public GameObject		stageButtonPref;

	public UILabel			leftInfoLabel;
	public UILabel			vipInfoLabel;

	WeeklyDungeonScrollItem todayScrollItem;


	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// Must run first: the three calls below read todayScrollItem, which only SetScroll
		// assigns.
		SetScroll();
		SetTitle(todayScrollItem.dungeonData.DungeonID, todayScrollItem.dayOfWeek);
		SetStageButton(todayScrollItem.dungeonData.DungeonID);
		SetEnterLeftCountGroup(todayScrollItem.dungeonData.DungeonID);
	}

	private void SetTitle(long dungeonID, int dayOfWeek)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);

		Singleton<GameManager>.instance.UIManager.SetIcon(dayInfoIcon, dungeonData.Thumbnail);
		dayInfoTitleLabel.text	= TableManager.ParseUICode("DAY_OF_WEEK_" + dayOfWeek);
		dayInfoDescLabel.text	= dungeonData.Name;

		// Time left until one day after the reset date; a reset date at 00:00 and a server time of
		// 18:30 that day give 5h30m, or 19800 seconds.
		System.TimeSpan leftTimeSpan = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		// Removes any timer with the same name first, so reopening the panel does not run two
		// countdowns.
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyDungeonMapPanelLeftTime");
		TimerLayer timer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>( (obj)=>{
			// When the countdown ends, the list is rebuilt only if bDestroy is set.
			if(bDestroy)
				SetScroll();
		}, "WeeklyDungeonMapPanelLeftTime", (float)leftTimeSpan.TotalSeconds, false, false);
		(timer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty, null);
	}

	float		LastUpdateTime;
	void Update()
	{
		// LastUpdateTime starts at 0, so the first check happens once Time.time passes one second.
		if(Time.time - LastUpdateTime > 1f)
		{
			LastUpdateTime = Time.time;
			Singleton<GameManager>.instance.NetworkManager.CheckResetDate();
		}
	}

	private void SetScroll()
	{
		RowDataContainer.DailyStage.DataSegment[] dailyList = TableManager.GetDailyStageByType(3);
		if(dailyList == null)
			return;

		// Clears the earlier rows so the timer callback can rebuild the list without duplicates.
		Util.RemoveAllChild(grid.gameObject, false);

		foreach(RowDataContainer.DailyStage.DataSegment dungeonData in dailyList)
		{
			RowDataContainer.DungeonInfo.DataSegment daily = TableManager.GetDungeonInfoByDungeonID(dungeonData.Value);
			// Rows whose dungeon ID has no dungeon info are skipped.
			if(daily == null)
				continue;
			GameObject thumbnailObj = NGUITools.AddChild(grid.gameObject, scrollListItemPref);
			thumbnailObj.name = daily.DungeonID.ToString();
			thumbnailObj.GetComponent<WeeklyDungeonScrollItem>().Set(daily, dungeonData.Available_Day);
			thumbnailObj.GetComponent<WeeklyDungeonScrollItem>().SelectSpriteActive(false);
			if(Singleton<GameManager>.instance.NetdataManager.GetWeekID() == dungeonData.Available_Day)
			{
				todayScrollItem = thumbnailObj.GetComponent<WeeklyDungeonScrollItem>();
			}
		}

		scrollView.ResetPosition();
		grid.Reposition();
	}

	private void SetStageButton(long dungeonID)
	{
		List<RowDataContainer.StageInfo.DataSegment> stageList = new List<RowDataContainer.StageInfo.DataSegment>();
		stageList.AddRange(TableManager.GetStageInfoByDungeonID(dungeonID));
		
		for(int i=0; i<stageButtonRoot.Length; i++)
			Util.RemoveAllChild(stageButtonRoot[i], false);

		// Fills at most as many buttons as there are roots; for example, 3 roots and 5 stages give
		// 3 buttons.
		for(int i=0; i<stageButtonRoot.Length && i< stageList.Count; i++)
		{
			GameObject stageButtonObj = NGUITools.AddChild(stageButtonRoot[i], stageButtonPref);
			UIEventListener.Get(stageButtonObj).onClick += StageButtonClick;
			// The name carries the stage ID that StageButtonClick reads back with long.Parse.
			stageButtonObj.name = stageList[i].StageID.ToString();

			stageButtonObj.GetComponent<WeeklyStageButton>().SetStageButton(stageList[i]);
		}
	}



	private void StageButtonClick(GameObject go)
	{
		RowDataContainer.StageInfo.DataSegment data = TableManager.GetStageInfoByStageID(long.Parse(go.name));

		// The selected dungeon and stage are stored before the enter panel opens with the same
		// stage data.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(data.DungeonID));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(data);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, data);
	}

	void SetEnterLeftCountGroup(long dungeonID)
	{
		int leftCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(dungeonID);
		int reEnterAbleCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(dungeonID);



		leftInfoLabel.text = LDStringParser.Format(TableManager.ParseUICode("Tower_Remain_Ticket", false), leftCount.ToString(), reEnterAbleCount.ToString());
		vipInfoLabel.text = LDStringParser.Format(TableManager.ParseUICode("Ancient_Dungeon_UI_4", false), Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name, Singleton<GameManager>.instance.NetdataManager.GetWeeklyReEnterBuyAbleCount(dungeonID));
	}

	#region Select
	public void SelectQuestion()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(16);
	}
	#endregion
}
