/*
 * Stacks short notifications: each Init call adds a NotificationTextGroup to the grid, and
 * TextCount tracks how many are active. base.Init runs only while none are active, so later
 * messages join the open panel. Each group's end callback destroys it, repositions the grid and
 * decrements TextCount, and the panel closes at zero.
 */
using UnityEngine;

public class NotificationPanel : BasePanel
{
    public UIGrid RootGrid;
    public GameObject TextGroupObj;	
	
	public float BackMoveTime = 0.5f;
	public float TextDirectionTime = 1.0f;
    public float ApearTime = 2.0f;
	
	int TextCount;

    public override void Init(UI_PANEL panel, object data)
    {
        if(TextCount <= 0)
			base.Init(panel, data);

        this.BeginDirection((string)data);
    }

	void BeginDirection(string NewText)
	{	TextCount++;
		GameObject newObj = NGUITools.AddChild(RootGrid.gameObject, TextGroupObj);
		newObj.GetComponent<NotificationTextGroup>().SetTextGroup(NewText, BackMoveTime, TextDirectionTime, ApearTime);
        newObj.GetComponent<NotificationTextGroup>().EndDelegate = () => { NGUITools.Destroy(newObj); RootGrid.repositionNow = true; ApearEnd(); };
        RootGrid.repositionNow = true;
	}

	void ApearEnd()
	{
        TextCount--;
        if (TextCount <= 0)
        {
            this.CloseClick();
        }
	}
}
