/*
 * Lists the rewards for weekly character event type 3 as a grid of currency items inside a scroll
 * view, built once when the panel is initialised.
 */
using UnityEngine;

public class BingoRewardPanel : BasePanel
{
	public UIScrollView scrollView;

	public UIGrid grid;

	public GameObject listItemPref;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		Show();
	}

	private void Show()
	{
		RowDataContainer.WeeklyCharacter.DataSegment[] weeklyCharacterByEvent_Type = TableManager.GetWeeklyCharacterByEvent_Type(3);
		for (int i = 0; i < weeklyCharacterByEvent_Type.Length; i++)
		{
			NGUITools.AddChild(grid.gameObject, listItemPref).GetComponent<Common_Item>().SetCurrency(weeklyCharacterByEvent_Type[i].Type, weeklyCharacterByEvent_Type[i].Count, (int)weeklyCharacterByEvent_Type[i].Value, true);
		}
		// Lay out the new children first so the scroll view resets against the final grid bounds.
		grid.Reposition();
		scrollView.ResetPosition();
	}

	public override void OnEscape()
	{
		CloseClick();
	}

	public void SelectClose()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.BINGO_REWARD_PANEL);
	}
}
