/*
 * Stacks chat notification lines in a grid and closes itself when all of them have finished.
 * TextCount counts the lines still on screen. base.Init runs only for the first line, so later
 * Init calls add lines to the open panel. Each line's end callback lowers the count.
 */
using UnityEngine;

public class ChatNotificationPanel : BasePanel 
{
	public UIGrid RootGrid;
	public GameObject TextGroupObj;

	public float BackMoveTime = 0.5f;
	public float TextDirectionTime = 1f;
	public float ApearTime = 2f;
	
	int TextCount;

	public override void Init (UI_PANEL panel, object data)
	{
		if(TextCount <= 0)
			base.Init (panel, data);
		
		string newText = (string)data;
		BeginDirection(newText);
	}
	
	void BeginDirection(string NewText)
	{
		TextCount++;
		GameObject newNotiText = NGUITools.AddChild(RootGrid.gameObject, TextGroupObj);
		newNotiText.GetComponent<NotificationTextGroup>().SetTextGroup(NewText, BackMoveTime, TextDirectionTime, ApearTime);
		newNotiText.GetComponent<NotificationTextGroup>().EndDelegate = ApearEnd;

		// Asks the grid to lay out the new line on its next update.
		RootGrid.repositionNow = true;
	}
	
	void ApearEnd()
	{	
		TextCount--;
		if(TextCount <= 0)
		{
			CloseClick();
		}
	}
	
}
