/*
 * Shows the stage-fail screen: a statistics button, an exit, and a grid of advice entries built
 * from the last selected stage's AdviceType, AdviceValue1 and AdviceValue2 arrays. Init takes the
 * game-end ack from its data and the stage row from GamedataManager, then SetGrid builds the
 * entries. Exiting first passes the ack to NetworkManager for the current dungeon mode through
 * SetEndInfo. It then reserves a game-loading state aimed at that mode's lobby panel and loads the
 * GameLoading scene.
 */
using UnityEngine;
using System;

using LD;

/// <summary> 스테이지 보여주는 패널 </summary>
public class StageFailPanel : BasePanel
{
    public GameObject StatisticsButton;
    public GameObject CloseButton;
    public UIGrid Grid;

    public GameObject StageFailReforgePref;
    public GameObject StageFailCharacterPref;
    public GameObject StageFailAttributePref;
    public GameObject StageFailMakePref;
    public GameObject StageFailTrainningPref;
    public GameObject StageFailJewelPref;
    public GameObject StageFailPackagePref;

    LD.GameEnd.Ack            endAck;
    RowDataContainer.StageInfo.DataSegment stageData;


    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // data must be an object[] with the GameEnd.Ack at index 0; no other element is read.
        object[] dataArray = data as object[];
        endAck              = dataArray[0] as LD.GameEnd.Ack;
        // The stage row comes from the last selected dungeon, not from the data argument.
        stageData           = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        UIEventListener.Get(StatisticsButton).onClick = StatisticsButtonClick;
        
        UIEventListener.Get(CloseButton).onClick = ExitClick;
        SetGrid();
    }

    void SetGrid()
    {
        // Existing children are removed first, so repeated SetGrid calls rebuild the grid instead
        // of adding to it.
        Util.RemoveAllChild(Grid.gameObject, false);

        // Records whether a package entry was added; when it was, the second loop looks only at
        // advice slots 0 and 1.
        bool isPackItem = false;

        for (int i = 0; i < stageData.AdviceType.Length; i++)
        {
            // A package item is added only for a PACKAGE slot when the DATE_STAGE_FAIL offer list
            // is non-empty, and the break stops after the first such item.
            if (stageData.AdviceType[i] == STAGE_ADVICE_TYPE.PACKAGE)
            {
                var list = Singleton<GameManager>.instance.inductionPaymentManager.GetInductionPaymentList(new InductionPaymentManager.START_TYPE[]
                {
                    InductionPaymentManager.START_TYPE.DATE_STAGE_FAIL
                });

                if (list != null && list.Count > 0)
                {
                    isPackItem = true;
                    StageFailPackageItem item = NGUITools.AddChild(Grid.gameObject, StageFailPackagePref).GetComponent<StageFailPackageItem>();
                    // The two advice value arrays are indexed with the same i, so each needs at
                    // least as many entries as AdviceType.
                    item.Set(stageData.AdviceType[i], stageData.AdviceValue1[i], stageData.AdviceValue2[i], endAck, stageData);
                    break;
                }
            }
        }
        for (int i = 0; i < stageData.AdviceType.Length; i++)
        {
            // Example: with AdviceType [PACKAGE, TRAINNING, JEWEL] and offers available, the
            // package item is added, slot 0 (PACKAGE, no case below) adds nothing, slot 1 adds
            // training and slot 2 is cut off.
            if (isPackItem && i >= 2)
                break;
            StageFailItem item = null;
            // Types without a case here, including PACKAGE and NONE, leave item null, so nothing
            // is set for that slot.
            switch (stageData.AdviceType[i])
            {
                case STAGE_ADVICE_TYPE.TRAINNING:
                    item = NGUITools.AddChild(Grid.gameObject, StageFailTrainningPref).GetComponent<StageFailTrainningItem>();
                    break;

                case STAGE_ADVICE_TYPE.ITEM_UPGRADE:
                    item = NGUITools.AddChild(Grid.gameObject, StageFailReforgePref).GetComponent<StageFailReforgeItem>();
                    break;

                case STAGE_ADVICE_TYPE.ITEM_MAKE:
                    item = NGUITools.AddChild(Grid.gameObject, StageFailMakePref).GetComponent<StageFailMakeItem>();
                    break;

                case STAGE_ADVICE_TYPE.TEAM_ATTRIBUTE:
                    item = NGUITools.AddChild(Grid.gameObject, StageFailAttributePref).GetComponent<StageFailAttributeItem>();
                    break;

                case STAGE_ADVICE_TYPE.DEALER_ADVICE_HEROES:
                case STAGE_ADVICE_TYPE.DEALER_ADVICE_LUCKYBOX:
                case STAGE_ADVICE_TYPE.TANKER_ADVICE_HEROES:
                case STAGE_ADVICE_TYPE.TANKER_ADVICE_LUCKYBOX:
                case STAGE_ADVICE_TYPE.DEALER_ADVICE_TEAMPANEL:
                case STAGE_ADVICE_TYPE.TANKER_ADVICE_TEAMPANEL:
                    // All six dealer and tanker advice types share the character prefab; the
                    // advice type passed to Set tells them apart.
                    item = NGUITools.AddChild(Grid.gameObject, StageFailCharacterPref).GetComponent<StageFailCharacterItem>();
                    break;

                case STAGE_ADVICE_TYPE.JEWEL:
                    item = NGUITools.AddChild(Grid.gameObject, StageFailJewelPref).GetComponent<StageFailJewelItem>();
                    break;
            }

            // Every item type receives the same arguments: its advice type and values, plus the
            // ack and the stage row.
            if (stageData.AdviceType[i] != STAGE_ADVICE_TYPE.NONE && item != null)
                item.Set(stageData.AdviceType[i], stageData.AdviceValue1[i], stageData.AdviceValue2[i], endAck, stageData);
        }

        Grid.Reposition();
    }

    // 서버로 전송할 데이터 저장
    public static void SetEndInfo( GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData )
    {
        // Each branch casts the ack with "as" to its mode's type, so an ack of another type
        // reaches NetworkManager as null. Modes other than these four store nothing.
        int dungeon_mode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
        if (dungeon_mode == GAME_MODE.NORMAL)          // 일반
        {
            Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo( _stageData.StageID, _endAck as EFDungeonGameEnd.Ack );
        }
        else if (dungeon_mode == GAME_MODE.TOWER)  // 타워
        {
            Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo( _stageData.StageID, _endAck as EFTowerGameEnd.Ack );
        }
        else if (dungeon_mode == GAME_MODE.WEEKLY)  // 주간
        {
            // In weekly mode a LOSE result is not stored; any other result is.
            if ((_endAck as EFAncientGameEnd.Ack).success != WIN_OR_LOSE.LOSE)
                Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo( _stageData.StageID, _endAck as EFAncientGameEnd.Ack );
        }
        else if (dungeon_mode == GAME_MODE.ST_DUNGEON)  // 영웅의 시험장
        {
            Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo( _stageData.StageID, _endAck as EFSTDungeonGameEnd.Ack );
        }
    }

    void ExitClick(GameObject go)
    {
        // End info is stored before the scene change is reserved, so it is already in
        // NetworkManager when loading starts.
        SetEndInfo(endAck, stageData);

        int dungeon_mode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
        // A dungeon mode outside these four stores no end info and changes no scene, so the panel
        // stays open.
        if (dungeon_mode == GAME_MODE.NORMAL) // 일반
        {
            // Reserves the loading state with the Lobby scene, the stage map panel and the lobby
            // load type before GameLoading is loaded.
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] {
                                                                                                                "Lobby",
                                                                                                                UI_PANEL.STAGE_MAP_PANEL,
                                                                                                                GameLoadingPanel.LoadType.TYPE_LOBBY
                                                                                                                                      });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
        else if (dungeon_mode == GAME_MODE.TOWER) // 타워
        {
            // 던전 ID를 이용해 일일던전 속성 값을 구한다
            object dungeonAttribute = TableManager.GetDailyStageByValue(stageData.DungeonID).Attribute;

            // 타워 전용
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] {
                                                                                                                "Lobby",
                                                                                                                UI_PANEL.HEROES_TOWER_PANEL,
                                                                                                                GameLoadingPanel.LoadType.TYPE_LOBBY,
                                                                                                                null,
                                                                                                                dungeonAttribute
                                                                                                                                      });
            // The tower branch reserves two more slots than the others: null, then the daily stage
            // attribute found through the stage's DungeonID.
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
        else if (dungeon_mode == GAME_MODE.WEEKLY) // 주간
        {
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] {
                                                                                                                "Lobby",
                                                                                                                UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL,
                                                                                                                GameLoadingPanel.LoadType.TYPE_LOBBY
                                                                                                                                      });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
        else if (dungeon_mode == GAME_MODE.ST_DUNGEON) // 영웅의 시험장
        {
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] {
                                                                                                                "Lobby",
                                                                                                                UI_PANEL.HEROES_BATTLE_MAIN_PANEL,
                                                                                                                GameLoadingPanel.LoadType.TYPE_LOBBY
                                                                                                                                      });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
    }

    public override void OnEscape()
    {
        // Escape runs the same exit path with a null GameObject, which ExitClick never reads.
        ExitClick(null);
    }

    void StatisticsButtonClick(GameObject go)
    {
        // The auto-play panel is hidden first, and only if it exists, before the battle statistics
        // panel is shown.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, null);
    }
}
