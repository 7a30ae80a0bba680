/*
 * Shows the result screen after a failed dungeon stage and sends the player back to the lobby.
 * Init unpacks the end acknowledgement from the first element of the data array and reads the last
 * selected stage. It then fills the stage name and retry energy cost through the virtual SetTitle
 * and SetBotButton hooks and wires the buttons. Both ways out first pass the stored end result to
 * the network manager for the current dungeon mode, then reserve a game-loading state and load the
 * GameLoading scene. The character path reserves the character list panel in every mode, while the
 * exit path picks a lobby panel per mode.
 */
using UnityEngine;
using System;
using LD;
public class BaseFailResultPanel : BasePanel
{
    // Top
    public UILabel stageNameLabel;

    // Bottom
    public GameObject CharacterButton;
	public UILabel CharacterLabel;
	public UISprite retryCurrencyIconSprite;
    public UILabel retryCurrencyCountLabel;
    public GameObject exitButton;
    public GameObject cancleButton;

    // 하단 3개버튼 (왼쪽부터)
    public GameObject itemUpgradeButton;
    public GameObject itemProductButton;
    public GameObject skillUpgradeButton;

    /// <summary>
    /// Held as the base acknowledgement type and cast to the mode-specific type at each use, so one
    /// field serves normal, tower, weekly and ST dungeon results.
    /// </summary>
    protected GameEnd.Ack endAck = null;	// 여기는 어차피 인던도 꼭 쓰니까 고정.
    protected RowDataContainer.StageInfo.DataSegment stageData = null;

    public override void Init(UI_PANEL panel, System.Object data)
    {
		base.Init(panel, data);

        //여기서부터는 이제 값 셋팅
        System.Object[] objArr = data as System.Object[];
        // The data argument must be an object array whose first element is the end
        // acknowledgement; no other element is read here.
        endAck = objArr[0] as GameEnd.Ack;
        stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

		// Runs after endAck and stageData are set, so overrides of SetTitle and SetBotButton can
		// rely on both.
		SetTitle();
        SetBotButton();

        UIEventListener.Get(CharacterButton).onClick = CharacterClick;
        UIEventListener.Get(exitButton).onClick = ExitClick;
        // Cancel and exit share one handler, and the escape key reaches the same handler through
        // OnEscape.
        UIEventListener.Get(cancleButton).onClick = ExitClick;

        CharacterLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(CharacterLabel.text));

        // Hidden whenever the main quest check returns true, which leaves only the exit routes.
        CharacterButton.SetActive(!Singleton<GameManager>.instance.QuestManager.CheckMainQuest());

        //도움말 등록
        Singleton<GameManager>.instance.UIManager.RegistHelpPopup(itemUpgradeButton, HelpPopup.STATE.UPGRADE_ITEM);
        Singleton<GameManager>.instance.UIManager.RegistHelpPopup(itemProductButton, HelpPopup.STATE.PRODUCT_ITEM);
        Singleton<GameManager>.instance.UIManager.RegistHelpPopup(skillUpgradeButton, HelpPopup.STATE.UPGRADE_SKILL);

        Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_STAGE_FAIL);
    }

    protected virtual void SetTitle()
    {
        stageNameLabel.text = stageData.StageName;
    }

    // 이 화면에서 나가지만 출격화면으로 보낸다는 느낌이라
    protected virtual void CharacterClick(GameObject go)
    {
        // Unlike ExitClick, the scene change below runs for every mode, even one that matches no
        // branch.
        int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        if (dungeonMode == GAME_MODE.NORMAL)
        {
            Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(stageData.StageID, endAck as EFDungeonGameEnd.Ack);
        }
        else if (dungeonMode == GAME_MODE.TOWER)
        {
            Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, endAck as EFTowerGameEnd.Ack);
        }
        else if (dungeonMode == GAME_MODE.WEEKLY)
        {
            // 성공한 경우만 네트워크에 넘겨준다.
            if ((endAck as EFAncientGameEnd.Ack).success != WIN_OR_LOSE.LOSE)
            {
                Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(stageData.StageID, (endAck as EFAncientGameEnd.Ack));
            }
        }
        else if (dungeonMode == GAME_MODE.ST_DUNGEON)
        {
            Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(stageData.StageID, (endAck as EFSTDungeonGameEnd.Ack));
        }

        // The reservation array carries the Lobby name, the character list panel and the lobby
        // load type.
        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new System.Object[] { "Lobby", UI_PANEL.CHARACTER_LIST_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
    }

	protected virtual void ExitClick(GameObject go)
    {
        // A mode that matches no branch sends nothing and changes no scene, so the panel stays
        // open.
        int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        if (dungeonMode == GAME_MODE.NORMAL)
        {
            Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(stageData.StageID, endAck as EFDungeonGameEnd.Ack);

            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new System.Object[] { "Lobby", UI_PANEL.STAGE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
        else if (dungeonMode == GAME_MODE.TOWER)
        {
            Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, endAck as EFTowerGameEnd.Ack);
            // The tower floor is the Attribute of the daily stage row keyed by the dungeon ID. It
            // goes into the fifth reservation element, with null filling the fourth.
            int floor = TableManager.GetDailyStageByValue(stageData.DungeonID).Attribute;

            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new System.Object[] { "Lobby", UI_PANEL.HEROES_TOWER_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, floor });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
        else if (dungeonMode == GAME_MODE.WEEKLY)
        {
            // 성공한 경우만 네트워크에 넘겨준다.
            if ((endAck as EFAncientGameEnd.Ack).success != WIN_OR_LOSE.LOSE)
            {
                Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(stageData.StageID, (endAck as EFAncientGameEnd.Ack));
            }

            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new System.Object[] { "Lobby", UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
        else if (dungeonMode == GAME_MODE.ST_DUNGEON)
        {
            Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(stageData.StageID, (endAck as EFSTDungeonGameEnd.Ack));

            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new System.Object[] { "Lobby", UI_PANEL.HEROES_BATTLE_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
        }
    }

    protected virtual void SetBotButton()
	{
        // The retry cost shown is the stage's energy spend: a stage with EnergySpend 6 shows 6.
        retryCurrencyCountLabel.text = stageData.EnergySpend.ToString();
    }

    public override void OnEscape()
    {
        // Escape behaves like the exit button, with no source object.
        ExitClick(null);
    }
}
