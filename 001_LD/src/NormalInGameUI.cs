/*
 * Sets up the bottom-left controls for normal stages. After the base setup, it reads the saved
 * record for the last selected dungeon stage, plus the VIP data and table switches. From these it
 * decides whether the auto and speed buttons get tooltip press handlers and what game speed and
 * time scale the stage starts with. Both press handlers show a simple tooltip sized to the
 * button's background sprite.
 */
using UnityEngine;
using static LD.Dungeon;

public class NormalInGameUI : BaseInGameUI
{
    public NormalInGameUI()
    {
    }

    protected override void InitBottomLeftButton()
    {
		base.InitBottomLeftButton();

        Stage DungeonStage = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID,
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder);
		
        // When the VIP data does not grant auto battle, pressing auto shows a tooltip, but only if
        // the stage has no saved record or fewer than 3 stars.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == (int)UtilDefines.BOOL.FALSE)
        {
            if (DungeonStage == null || DungeonStage.stars<3)
                UIEventListener.Get(panel.autoButton).onPress = AutoOnPress;            
        }
        //기존자동 속도전
        if((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == (int)UtilDefines.BOOL.FALSE)
        {
            // With GAMEPLAY_ONOFF off, speed goes to 0 and timeScale to 1, and the
            // AUTOBATTLE_OPEN_TYPE branch is skipped.
            Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1f;
        }
        else if(TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_TYPE").Value == (float)UtilDefines.BOOL.TRUE)
        {
            // Below 1 star or with no record, and outside tower mode, speed is forced to 0. The
            // ternary then always picks GAMEPLAY_SPEED_1, and the speed button loses its click
            // handler in favour of a press tooltip.
            if (DungeonStage == null || DungeonStage.stars < 1)
            {
                //나선탑이 아닌경우
                if (Singleton<GameManager>.instance.GamedataManager.GetGameData().dungeonMode != GAME_MODE.TOWER)
                {
                    Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
                    Time.timeScale = (Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0) ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
                    UIEventListener.Get(panel.speedButton).onClick = null;
                    UIEventListener.Get(panel.speedButton).onPress = SpeedOnPress;
                }               
            }
        }

        // Called on every path, after any speed change made above.
        UpdateGameSpeedButton();
    }

    public void SpeedOnPress(GameObject go, bool State)
    {
        if (State == true)
        {
            // The tooltip size is the background sprite's size times its local scale; for example,
            // width 80 at scale 1.5 gives 120.
            UISprite icon = go.transform.FindChild("BackGroup/background").GetComponent<UISprite>();

            float xScale = icon.localSize.x * icon.transform.localScale.x;
            float yScale = icon.localSize.y * icon.transform.localScale.y;

            Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, icon.transform, Variable.GetVector3(xScale, yScale, 1), new object[] { TableManager.ParseUICode("SpeedPlay_Tooltip") });
        }
        return;
    }

    public void AutoOnPress(GameObject go, bool State)
    {
        if (!State)
            return;

        // Here the sprite is a direct child named "background", unlike the "BackGroup/background"
        // path used by SpeedOnPress.
        UISprite icon = go.transform.FindChild("background").GetComponent<UISprite>();

        float xScale = icon.localSize.x * icon.transform.localScale.x;
        float yScale = icon.localSize.y * icon.transform.localScale.y;

        Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, icon.transform, Variable.GetVector3(xScale, yScale, 1), new object[] { TableManager.ParseUICode("Autoplay_Tooltip") });
    }
}
