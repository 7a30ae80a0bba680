/*
 * Variant of the in-game UI for a timed mode that hides the stage name, minimap and step counter
 * at start and ignores minimap updates. SetClearTime renders the remaining seconds as HH:MM:SS.
 * With ten or fewer seconds left it turns the label red and shows the background and sand clock.
 * It shows the step group once the immortal index exceeds 1.
 */
using UnityEngine;
using System;

public class ImmortalInGameUI : BaseInGameUI
{
    public override void InitInGameUI(BaseGamePanel _panel)
    {
        base.InitInGameUI(_panel);

        panel.stageNameLabel.text = string.Empty;

        panel.clearTimeBgSprite.gameObject.SetActive(false);
        panel.clearTimeSandClock.gameObject.SetActive(false);
        panel.MiniMapGroup.SetActive(false);
        panel.stepGroup.SetActive(false);
    }

    public override void SetMiniMap(int LinkCount)
    {
        
    }

    public override void MoveMiniMap(int MoveLink)
    {
        
    }

    public override void SetClearTime()
    {
        // The cast truncates fractional seconds, so 10.9 seconds left counts as 10 and triggers
        // the warning style.
        int tSecond = (int)GameManager.instance.GamedataManager.GetLeftPlayTimeSecond();
        
        if( tSecond <= 10 )
        {
            panel.clearTimeBgSprite.gameObject.SetActive(true);
            panel.clearTimeSandClock.gameObject.SetActive(true);
            panel.clearTimeLabel.color = Color.red;

            TimeSpan tTimeSpan = new TimeSpan(0 , 0 , tSecond);

            panel.clearTimeLabel.text = tTimeSpan.Hours.ToString("00") + ":" + tTimeSpan.Minutes.ToString("00") + ":" + tTimeSpan.Seconds.ToString("00");
        }
        else
        {
            panel.clearTimeBgSprite.gameObject.SetActive(false);
            panel.clearTimeSandClock.gameObject.SetActive(false);
            panel.clearTimeLabel.color = Color.white;

            TimeSpan tTimeSpan = new TimeSpan(0 , 0 , tSecond);

            // e.g. 75 seconds becomes 00:01:15.
            panel.clearTimeLabel.text = tTimeSpan.Hours.ToString("00") + ":" + tTimeSpan.Minutes.ToString("00") + ":" + tTimeSpan.Seconds.ToString("00");
        }

        // The group appears from index 2 on and is never hidden again here.
        if (GameManager.instance.GamedataManager.GetImmortalIndex() - 1 > 0 && panel.stepGroup.activeSelf == false)
        {
            panel.stepGroup.SetActive(true);
        }

        // Index 0 shows "1"; any other index shows index minus one, e.g. 3 shows "2".
        panel.stepLabel.text = GameManager.instance.GamedataManager.GetImmortalIndex() == 0 ? "1" : (GameManager.instance.GamedataManager.GetImmortalIndex() - 1).ToString();
    }
}
