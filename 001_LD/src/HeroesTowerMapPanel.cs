/*
 * Shows one button for each tower attribute that is available for the server's current week ID,
 * gives each shown button an effect child, and then hides again any tower whose required stage the
 * player has not first-cleared. Init runs SetHereosTowerMap once and registers it with
 * EventListener, so it runs again on events until Hide removes it. Buttons and effect prefabs are
 * indexed by attribute minus one, so TowerButton and effectPref must be ordered by attribute
 * starting at 1. SelectTower hides today's effects, stores the clicked button's name as the
 * selected attribute and opens the tower panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroesTowerMapPanel : BasePanel
{
	public GameObject[] TowerButton;
	public GameObject[] effectPref;

	void Update()
	{

	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
	
		// When the panel starts closing, every button is hidden and its "effect" child is
		// destroyed, the same reset that SetHereosTowerMap does first.
		closeDirectionStartActionList.Add(()=>{
			for(int i=0; i<TowerButton.Length; i++)
			{
				TowerButton[i].SetActive(false);
				if(TowerButton[i].transform.FindChild("effect") != null)
				{
					NGUITools.Destroy(TowerButton[i].transform.FindChild("effect").gameObject);
				}
			}
		});

		EventListener.RegistEvent(SetHereosTowerMap);
		SetHereosTowerMap();
	}
	public override void Hide()
	{
		base.Hide ();

		EventListener.RemoveEvent(SetHereosTowerMap);
	}

	public void SetHereosTowerMap()
	{
		Debug.Log("week:"+Singleton<GameManager>.instance.NetdataManager.GetWeekID().ToString());
		List<int> availableTower = TableManager.GetDailyStageInAttributeByAvailable_Day(Singleton<GameManager>.instance.NetdataManager.GetWeekID());
		// Resetting every button first means a rerun for a new week leaves no button or effect
		// from the previous one. The effect child is found by the name it is given when added
		// below.
		for(int i=0; i<TowerButton.Length; i++)
		{
			TowerButton[i].SetActive(false);
			if(TowerButton[i].transform.FindChild("effect") != null)
			{
				NGUITools.Destroy(TowerButton[i].transform.FindChild("effect").gameObject);
			}
		}
		todayButtonEff.Clear();
		foreach(int TowerID in availableTower)
		{
			// Attribute IDs are 1-based: attribute 3 uses TowerButton[2] and effectPref[2].
			TowerButton[TowerID-1].SetActive(true);
			GameObject effect = NGUITools.AddChild(TowerButton[TowerID-1],effectPref[TowerID-1]);
			effect.name = "effect";
			todayButtonEff.Add(effect);
			if(Util.CheckTowerNewLabel((ATTRIBUTE)TowerID))
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(TowerButton[TowerID-1].transform.FindChild("TitleGroup").gameObject,0.8f,-90f,25f,-0,false);
			}
		}

		List<RowDataContainer.DungeonInfo.DataSegment> towerDungeonList = new List<RowDataContainer.DungeonInfo.DataSegment>();
		towerDungeonList.AddRange(TableManager.GetDungeonInfoByType(GAME_MODE.TOWER));
		towerDungeonList.Sort((x,y)=>x.DungeonID.CompareTo(y.DungeonID));
		// Each dungeon's lock goes to the button of its DailyStage attribute, as the buttons are
		// shown above; a tower with no DailyStage row is never shown.
		for(int i=0; i<towerDungeonList.Count; i++)
		{
			RowDataContainer.DailyStage.DataSegment towerStage = TableManager.GetDailyStageByValue(towerDungeonList[i].DungeonID);
			// A Need_Stage of 0 means the tower has no unlock requirement. Otherwise the button is
			// hidden again and its effect removed until that stage has been first-cleared.
			if(towerStage != null && towerDungeonList[i].Need_Stage != 0 && !Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(towerDungeonList[i].Need_Stage))
			{
				int index = towerStage.Attribute-1;
				TowerButton[index].SetActive(false);
				if(TowerButton[index].transform.FindChild("effect") != null)
				{
					NGUITools.Destroy(TowerButton[index].transform.FindChild("effect").gameObject);
				}
			}
		}


		
	}

	/// <summary>
	/// Effects added in the last SetHereosTowerMap run. The lock pass can destroy some of them, and
	/// destroyed Unity objects compare equal to null, hence the null check in SelectTower.
	/// </summary>
	List<GameObject> todayButtonEff = new List<GameObject>();

	public void SelectTower(GameObject go)
	{
		for(int i=0; i<todayButtonEff.Count; i++)
		{
			if(todayButtonEff[i] != null)
			{
				todayButtonEff[i].SetActive(false);
			}
		}

		// The clicked button's GameObject name must be its attribute number, because it is parsed
		// with int.Parse.
		Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(int.Parse(go.name));

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_PANEL);
	}
}
