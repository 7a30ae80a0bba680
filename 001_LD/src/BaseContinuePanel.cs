/*
 * Runs a timed prompt panel. Init reads a wait time and two callbacks from its data array and
 * wires the retry and cancel buttons. Update then counts down once per second, writes the time
 * left as hours, minutes and seconds, and calls CancleClick itself when time runs out. The
 * isCancle flag, set by either button, stops that automatic cancel from firing once the player has
 * chosen.
 */
using System;
using LD;
using UnityEngine;

public class BaseContinuePanel : BasePanel
{
    public UILabel titleLabel;
    public UILabel leftTimeLabel;

    /// <summary>
    /// These hide same-named members of BasePanel, so the listeners in Init attach to the objects
    /// assigned here.
    /// </summary>
    public new GameObject retryButton;
    public new GameObject cancleButton;

    public Action continueCallBack;
    public Action cancleCallBack;

    private float StartTime;
    private bool isCancle;
    private float LastUpdateTime;
    private float WaitTimeSecond = 10;

    public override void Init(UI_PANEL panel, object data = null)
    {
        base.Init(panel, data);
        isCancle = false;
        if (data != null)
        {
            // Expected layout: [0] a boxed float of seconds, [1] the continue Action, [2] the
            // cancel Action; a boxed int at [0] makes the float unbox throw.
            object[] o = data as object[];
            SetLeftTime((float)o[0]);

            continueCallBack = o[1] as Action;
            cancleCallBack = o[2] as Action;
        }
        else
        {
            SetLeftTime(10);
        }

        UIEventListener.Get(retryButton).onClick = RetryClick;
        UIEventListener.Get(cancleButton).onClick = CancleClick;
    }

    protected virtual void SetLeftTime(float waitTimeSecond)
    {
        StartTime = Time.time;
        WaitTimeSecond = waitTimeSecond;
    }

    protected virtual void RetryClick(GameObject go)
    {
        isCancle = true;
        ContinueReq();
    }

    protected virtual void CancleClick(GameObject go)
    {
        isCancle = true;
        if (cancleCallBack != null)
            cancleCallBack();
        CloseClick();
    }

    void Update()
    {
        // Limits the work to at most once per second; LastUpdateTime starts at 0, so the first
        // pass comes once Time.time passes 1.
        if (Time.time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = Time.time;

            if (isCancle == false && Time.time - StartTime > WaitTimeSecond)
            {
                CancleClick(null);
            }
            else
            {
                // Example: a 10 s wait with 3.4 s elapsed leaves 6.6 s, shown as 00:00:06 because
                // TimeSpan.Seconds drops the fraction.
                float leftTimeSecond = WaitTimeSecond - (Time.time - StartTime);
                TimeSpan span = TimeSpan.FromSeconds((double)leftTimeSecond);
                leftTimeLabel.text = span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
            }
        }
    }

    void ContinueReq()
    {

    }
}
