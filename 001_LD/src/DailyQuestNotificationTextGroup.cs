/*
 * Shows one daily-quest progress line as three labels reading "text ( count / total )", then
 * destroys its own GameObject once the given duration has passed and hands the original text to
 * EndDelegate. SetTextGroup must run first, since it resets the timer and the end flag that Update
 * polls every frame.
 */
using UnityEngine;
using System;

public class DailyQuestNotificationTextGroup : MonoBehaviour
{

	public Transform BackGroundTrans;
	public UILabel FrontTextLabel;
	public UILabel MidTextLabel;
	public UILabel EndTextLabel;

	public UILabel CompleteLabel;	

	float StartTime;
    float ApearTime = 3.0f;

	public bool bComplete = false;

	public Action<string> EndDelegate;
	private bool bEnd;
    
    string strText;
	// Use this for initialization
	void Start ()
    {	
		
	}

    public void SetTextGroup(string Text, int Count, int Total, float fApearTime)
    {
        bEnd = false;

        strText = Text;
        if (CompleteLabel != null)
        {
            CompleteLabel.text = TableManager.ParseUICode("Daily_Event_Script_4", true);
        }
        FrontTextLabel.text = Variable.GetString(Text, " ( ");
		// The shown count is capped at the total, so Count 7 with Total 5 displays 5.
		MidTextLabel.text = (Count > Total ) ? Total.ToString() : Count.ToString();
		// The spacing choice tests the raw Count, not the capped value, so Count 12 with Total 5
		// still gets the wider separator.
		if (Count > 9)
		{
			EndTextLabel.text = Variable.GetString("   / ", Total.ToString(), " )");
		}
		else 
		{
			EndTextLabel.text = Variable.GetString(" / ", Total.ToString(), " )");
		}
	
        StartTime = Time.time;
		ApearTime = fApearTime;

		FrontTextLabel.alpha = 0f;
		MidTextLabel.alpha = 0f;
		EndTextLabel.alpha = 0f;
    }
	
    // Update is called once per frame
	void Update ()
    {
        if (bEnd)
            return;
		
		if(Time.time - StartTime > ApearTime)
		{
			// Setting bEnd first makes any further Update before the deferred Destroy return
			// early, so EndDelegate fires only once.
			bEnd = true;
			Destroy(this.gameObject);
			if (EndDelegate != null)
			{
				EndDelegate(strText);
			}
		}
	}
}
