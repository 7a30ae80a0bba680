/*
 * Lays out a guild dungeon map and its stage buttons from table data. Set looks up the dungeon,
 * stores it on this object's ExtraObjectScript, and places the map at the Position given by
 * StageDesign. It then prepares one button per stage at that stage's Icon_Position, creating
 * buttons only when needed and hiding the extra ones. Clicking a button stores the stage data held
 * by that button and opens the dungeon enter panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMapPref : MonoBehaviour
{
	public GameObject stageButtonRoot;
	public GameObject stageButtonPref;

	/// <summary>
	/// Persists across Set calls and only grows, so buttons from an earlier dungeon are reused.
	/// </summary>
	private List<GameObject> stageButtonList = new List<GameObject>();


	public void Set(long dungeonID)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);
		if(dungeonData != null)
		{
			gameObject.GetComponent<ExtraObjectScript>().data = dungeonData;
			
			RowDataContainer.StageDesign.DataSegment design = TableManager.GetStageDesignByBackground(dungeonData.DungeonID.ToString());
			if(design != null)
			{
				// Position is an "x,y" pair; the existing z is kept.
				string[] position = design.Position.Split(new char[] {','});
				gameObject.transform.localPosition = Variable.GetVector3(float.Parse(position[0]), float.Parse(position[1]), gameObject.transform.localPosition.z);
				
				RowDataContainer.StageInfo.DataSegment[] stageDatas = TableManager.GetStageInfoByDungeonID(dungeonData.DungeonID);
				for(int i=0; i<stageDatas.Length; ++i)
				{
					// Buttons are added to the list only when the stage index has none yet.
					// Existing children of the root are reused before new buttons are created.
					if(i >= stageButtonList.Count)
					{
						if(i < stageButtonRoot.transform.childCount)
							stageButtonList.Add(stageButtonRoot.transform.GetChild(i).gameObject);
						else
							stageButtonList.Add(NGUITools.AddChild(stageButtonRoot, stageButtonPref));
						UIEventListener.Get(stageButtonList[i]).onClick = SelectAdventure;
					}
					stageButtonList[i].SetActive(true);
					stageButtonList[i].GetComponent<GuildStageButton>().SetStageButton(stageDatas[i]);
					
					// Icon_Position is indexed by stage index, so it needs an entry for every
					// stage.
					string[] icon_position = design.Icon_Position[i].Split(new char[] {','});
					stageButtonList[i].transform.localPosition = Variable.GetVector3(float.Parse(icon_position[0]), float.Parse(icon_position[1]), stageButtonList[i].transform.localPosition.z);
				}
				
				// Buttons left over from a larger earlier dungeon are hidden. For example, with 5
				// buttons and 3 stages, indices 3 and 4 are hidden.
				for(int i=stageDatas.Length; i<stageButtonList.Count; ++i)
				{
					stageButtonList[i].SetActive(false);
				}
			}
		}
	}

	private void SelectAdventure(GameObject go)
	{
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData((RowDataContainer.StageInfo.DataSegment)go.GetComponent<ExtraObjectScript>().data);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL);
	}
}
