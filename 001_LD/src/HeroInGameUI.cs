/*
 * Variant of the in-game UI for tower dungeon stages that limits the auto-play and speed controls
 * by VIP data and stage stars. InitBottomLeftButton looks up the record for the last selected
 * stage. When the VIP auto-battle value is 0 and the stage has fewer than three stars, pressing
 * auto shows a tooltip. Speed is forced to setting 0 when GAMEPLAY_ONOFF is 0, or, under
 * AUTOBATTLE_OPEN_TYPE 1, on unstarred stages, where the speed button then shows a tooltip instead
 * of toggling.
 */
using UnityEngine;
using LD;
using static LD.Tower;

public class HeroInGameUI : BaseInGameUI
{
    protected override void InitBottomLeftButton()
    {
        base.InitBottomLeftButton();

        // A null result means there is no record for the stage, and both checks below treat that
        // like zero stars.
        Stage tDungeonStage = GameManager.instance.NetdataManager.GetTowerStageByStageID(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID , GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
        if (GameManager.instance.NetdataManager.GetMyVipData().Auto_Battle == 0)
        {
            if (tDungeonStage == null || tDungeonStage.stars < 3)
            {
                // Only onPress is replaced here; onClick is left untouched, unlike the speed
                // button below.
                UIEventListener.Get(this.panel.autoButton).onPress = AutoOnPress;                
            }
        }

        if ((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
        {
            GameManager.instance.GamedataManager.SetGameSpeed(0);
            Time.timeScale = 1;
        }
        else if (TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_TYPE").Value == 1)
        {
            if (tDungeonStage == null || tDungeonStage.stars < 1)
            {
                GameManager.instance.GamedataManager.SetGameSpeed(0);
                // GetGameSpeed was just set to 0, so this always picks the GAMEPLAY_SPEED_1 table
                // value.
                Time.timeScale = GameManager.instance.GamedataManager.GetGameSpeed() == 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
                // Clearing onClick stops speed toggling, which leaves only the tooltip on press.
                UIEventListener.Get(this.panel.speedButton).onClick = null;
                UIEventListener.Get(this.panel.speedButton).onPress = SpeedOnPress;                
            }
        }

        UpdateGameSpeedButton();
    }

    public void SpeedOnPress(GameObject go , bool State)
    {
        if (State == true)
        {
            UISprite depthSprite = go.transform.FindChild("BackGroup/background").GetComponent<UISprite>();
            // The tooltip size is the background sprite's size times its local scale, e.g. 100 by
            // 40 at scale 1.5 gives 150 by 60.
            float tWidth = depthSprite.localSize.x * (depthSprite).transform.localScale.x;
            float tHeight = depthSprite.localSize.y * (depthSprite).transform.localScale.y;

            GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, depthSprite.transform, Variable.GetVector3(tWidth, tHeight, 1), new object[] { TableManager.ParseUICode("SpeedPlay_Tooltip") });
        }
    }

    public void AutoOnPress(GameObject go, bool State)
    {
        // The tooltip appears on press down; a release (false) does nothing.
        if (State == false)
            return;

        UISprite depthSprite = go.transform.FindChild("background").GetComponent<UISprite>();
        float tWidth = depthSprite.localSize.x * (depthSprite).transform.localScale.x;
        float tHeight = depthSprite.localSize.y * (depthSprite).transform.localScale.y;

        GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, depthSprite.transform, Variable.GetVector3(tWidth, tHeight, 1), new object[] { TableManager.ParseUICode("Autoplay_Tooltip") });
    }
}
