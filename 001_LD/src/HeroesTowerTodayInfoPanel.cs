/*
 * Shows which attribute towers open on each day of the week, along with the same countdown to the
 * next reset as the tower panel. Init marks the current week ID's day with an arrow, highlights
 * that day and lights its tower stones. Clicking a day button recolors the selection and lights
 * the stones for the day number in the button's name. WeekGroup is indexed by week ID and
 * TowerStoneGroup by attribute minus one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HeroesTowerTodayInfoPanel : BasePanel
{
	public GameObject[] WeekGroup;
	public GameObject[] TowerStoneGroup;
	public UILabel timeLabel;


	private GameObject SelectDayButton;

	void Update()
	{
		// Unlike the tower panel, this countdown keeps running after zero and does not request a
		// reset check.
		TimeSpan t = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		timeLabel.text = string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]",
		                               t.Hours, 
		                               t.Minutes, 
		                               t.Seconds);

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
	}


	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		WeekGroup[Singleton<GameManager>.instance.NetdataManager.GetWeekID()].transform.FindChild("Arrow").gameObject.SetActive(true);

		SelectWeekButton(WeekGroup[Singleton<GameManager>.instance.NetdataManager.GetWeekID()]);
		SetTowerStoneInfo(Singleton<GameManager>.instance.NetdataManager.GetWeekID());

	}

	public void SelectWeekButton(GameObject go)
	{
		if(SelectDayButton != null)
		{
			// The previously selected day's background and label go grey, and the new day's go
			// gold.
			SelectDayButton.transform.FindChild("Background").GetComponent<UISprite>().color 
			= SelectDayButton.transform.FindChild("Label").GetComponent<UILabel>().color
			= new Color(0.3647059f,0.3647059f,0.3647059f);
		}
		go.transform.FindChild("Background").GetComponent<UISprite>().color 
		= go.transform.FindChild("Label").GetComponent<UILabel>().color
		= new Color(0.7764706f,0.63529414f,0.32156864f);
		SelectDayButton = go;

		SetTowerStoneInfo(int.Parse(go.name));
	}

	private void SetTowerStoneInfo(int dayOfWeek)
	{
		// Every stone is turned off first, so only the chosen day's attributes end up lit.
		for(int i=0; i<TowerStoneGroup.Length; i++)
		{
			TowerStoneGroup[i].GetComponent<TodayStoneButton>().Off();
		}
		
		List<int> attrIDList = TableManager.GetDailyStageInAttributeByAvailable_Day(dayOfWeek);
		for(int i=0; i<attrIDList.Count; i++)
		{
			TowerStoneGroup[attrIDList[i]-1].GetComponent<TodayStoneButton>().On();
		}
	}
}
