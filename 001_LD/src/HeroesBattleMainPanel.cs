/*
 * The hero sparring dungeon panel. Init notifies the app state and calls ShowPanel. ShowPanel
 * loads this week's ST_DUNGEON daily stages into up to five list slots, or backs out when there
 * are none. It then previews the first slot's boss with its type, attribute and position. A
 * self-restarting coroutine refreshes the reset timer and remaining count every second, and
 * SelectList highlights the clicked slot and opens stage entry while the count is above zero.
 */
using UnityEngine;
using System.Collections;

public class HeroesBattleMainPanel : BasePanel
{
    /// <summary>
    /// Slot count comes from this array, which defaults to five entries but may be resized in the
    /// inspector.
    /// </summary>
    public HeroesBattleList[] heroesBattleList = new HeroesBattleList[5];
    Common_3dCharacter Common3dChar = null;

    public GameObject Character3DRoot;
    public GameObject Character3DPrefab;
    public UILabel CharacterName;

    public UISprite Type;

    public UILabel TypeValue;

    public UISprite Attridute;
    
    public UILabel AttriduteValue;
    
    public UISprite Position;

    public UILabel PositionValue;

    public UILabel countLabel;

    public UILabel resetTimeLabel;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup"); 
        ShowPanel();

        // Started by name; each run starts a fresh copy of itself, which keeps the refresh going.
        StartCoroutine("UpdatePerSecond");
    }
    
    private void ShowPanel()
    {
        RowDataContainer.DailyStage.DataSegment[] dailyStageDatas = TableManager.GetDailyStageByWeekAndType(
                                                                                Singleton<GameManager>.instance.NetdataManager.GetWeekID(),
                                                                                GAME_MODE.ST_DUNGEON);

        // 개방된 스테이지가 0일경우
        if (dailyStageDatas.Length == 0)
        {
            // With no open stages, the panel backs out through the asset panel and returns before
            // the slots, timer and preview are set.
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SelectBack();
            return;
        }
        else
        {
            // Only the first daily entry's Value is used, as the dungeon ID.
            RowDataContainer.StageInfo.DataSegment[] stageInfoDatas = TableManager.GetStageInfoByDungeonID(dailyStageDatas[0].Value);

            for (int i = 0; i < heroesBattleList.Length; i++)
            {
                // Equivalent to i < Length. Example: 3 stages fill slots 0 to 2, passing i + 2 as
                // the star argument, and hide slots 3 and 4.
                if (i <= stageInfoDatas.Length - 1)
                {
                    heroesBattleList[i].Set(stageInfoDatas[i], (i + 2));
                }
                else
                {
                    heroesBattleList[i].gameObject.SetActive(false);
                }
            }
        }

        UpdateResetTime();

        
        // The preview uses slot 0's stage, whose stageInfo was assigned even if that slot hid
        // itself.
        RowDataContainer.LinkInfo.DataSegment linkInfomation = TableManager.GetLinkInfosByStageID_MonsterGrade(heroesBattleList[0].stageInfo.StageID, (int)MONSTER_GRADE.BOSS);
        
        LDCharacterProperty charData = new LDCharacterProperty(linkInfomation.MonsterID);
        LD.Character charInfo = new LD.Character();
        charInfo.charGrp = charData.Evolution_Group_Index;
        // The preview always uses grade 6; level and spirit keep LD.Character defaults.
        charInfo.grade = 6;
        SetCharacter(charInfo);
    }

    IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1.0f);

        // Waits one second, updates, then starts a new instance. The chain ends with the
        // coroutine, for example when the object is deactivated.
        UpdateResetTime();

        // 다시 1초 뒤에 실행.
        StartCoroutine("UpdatePerSecond");
    }

    void UpdateResetTime()
    {
        // 리셋 시간 체크.
        Singleton<GameManager>.instance.NetworkManager.CheckResetDate();

        // CheckResetDate runs first so the stored reset date is current; the timer counts down to
        // that date plus one day.
        resetTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_4", false), Util.ParseRemainTime(Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1)));
        countLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_3", false), Singleton<GameManager>.instance.NetdataManager.GetSTDungeonCount().ToString());
    }

    private void SetCharacter(LD.Character charInfo)
    {
        LDCharacterProperty charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);
        
        // The preview model is created once and reused by later calls through Set3dCharacter.
        if (null == Common3dChar)
        {
            GameObject obj = NGUITools.AddChild(Character3DRoot, Character3DPrefab);
            Common3dChar = obj.GetComponent<Common_3dCharacter>();
            Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, charInfo.grade, charInfo.level, charInfo.spirit, null);
        }
        else
        {
            Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, charInfo.grade, charInfo.level, charInfo.spirit, null);
        }
        
        CharacterName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_2", false), charData.ClassName);
        
        // 캐릭터 타입
        Type.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charData.Hero);
        
        // 타입 텍스트
        TypeValue.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charData.Hero);
        
        // 캐릭터 속성
        Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
        
        // 속성 텍스트
        AttriduteValue.text = Util.GetAttriduteString((ATTRIBUTE)charData.Attribute, false);
        
        // 캐릭터 포지션
        Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position);
        
        // 포지션 텍스트
        PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)charData.Position);
    }

    //---------------------------------------------------------------
    // 맵 클릭시.
    //---------------------------------------------------------------
    public void SelectList(GameObject go)
    {
        for (int i = 0; i < heroesBattleList.Length; i++)
        {
            // Only the clicked slot's SelectSprite child is shown; every other slot's is hidden.
            heroesBattleList[i].transform.FindChild("SelectSprite").gameObject.SetActive(heroesBattleList[i].gameObject == go);
        }

        // With attempts left, the selected dungeon and stage are stored in GamedataManager before
        // the entry panel opens with the stage as its data. Otherwise only the retry message is
        // shown.
        if (Singleton<GameManager>.instance.NetdataManager.GetSTDungeonCount() > 0)
        {
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(go.GetComponent<HeroesBattleList>().stageInfo.DungeonID));
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(go.GetComponent<HeroesBattleList>().stageInfo);

            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, go.GetComponent<HeroesBattleList>().stageInfo);
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Hero_Sparring_Dungeon_Retry");
        }
    }
}
