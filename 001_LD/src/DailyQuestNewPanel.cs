/*
 * Shows the notice for newly added daily quests, with a character Spine icon. It keeps the quest
 * list it was opened with. On close, it gives that list to an open daily quest panel to animate.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestNewPanel : BasePanel 
{
	
	public GameObject NPCSpineRoot;
	
	private List<RowDataContainer.DailyQuest.DataSegment> NewQuestList;
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		// The data must be a List of DailyQuest segments. The same list object is handed to
		// DailyQuestPanel, which removes entries from it as each one finishes animating.
		NewQuestList = (List<RowDataContainer.DailyQuest.DataSegment>)data;

		UIManager.CreateSpineStoryIcon("Icon_Silf", NPCSpineRoot);
		
	}	
	
	public override void CloseClick ()
	{
		base.CloseClick ();

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL) != null)
		{
			// Passes Count - 1 as the starting AddCount. For three new quests that is 2, and
			// NewQuestAdd counts it down to 0 as it takes entries from the end of the list.
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL).GetComponent<DailyQuestPanel>().NewQuestAdd(NewQuestList, NewQuestList.Count - 1);
		}		
		
		// Input is blocked only while the insertion animation has work to do.
		// DailyQuestPanel.AddDriectionEnd hides this block panel after the last entry.
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL)==null
			&& Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL) != null
			&& NewQuestList.Count > 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
		}
	}
	
	public override void OnEscape ()
	{
		base.OnEscape ();
		CloseClick();
	}
	public override void Hide ()
	{
		base.Hide ();
		
		NPCSpineRoot.SetActive(false);
	}	
}
