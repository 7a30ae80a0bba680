/*
 * Variant of the in-game UI that shows a total-point counter starting at zero and can lock the
 * game speed.
 */
using UnityEngine;

public class FriendBossInGameUI : BaseInGameUI 
{
    protected override void InitTopRightButton()
    {
        base.InitTopRightButton();

        panel.TotalPointGroup.SetActive(true);
        panel.TotalPointLabel.text = "0" + TableManager.ParseUICode("PVP_UI_26");
    }

    protected override void InitBottomLeftButton()
    {
        base.InitBottomLeftButton();

        // With GAMEPLAY_ONOFF at 0, speed setting 0 and time scale 1 are forced before the speed
        // button is refreshed.
        if ((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
        {
            GameManager.instance.GamedataManager.SetGameSpeed(0);
            Time.timeScale = 1;
        }

        UpdateGameSpeedButton();
    }
}
