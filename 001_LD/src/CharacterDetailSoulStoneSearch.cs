/*
 * Fills the soul stone part of a character detail view. The stone is tinted and named by the
 * character's attribute, and a bar shows owned stones against the count needed for the next grade.
 * Every source of this character's stones becomes a MapSimple item that is enabled and clickable
 * only when usable, judged by stage entry, an unlock stage clear or a VIP flag. Clicks reach
 * MapSimpleClicked through an NGUI EventDelegate and open the tower team setup or the lucky box
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetailSoulStoneSearch : MonoBehaviour
{
    public UISprite SoulStoneEffect;               // 이펙트 컬러
    public UISprite SoulStoneBG;				   // 배경 컬러
    public UILabel SoulStoneName;                  // 이름
    public UILabel SoulStoneValue;                  // 소울스톤 현재수/필요수
    public UIProgressBar SoulStoneProgressBar;				// 소울스톤 소유게이지

    public UIScrollView MapScrollView;
    public UIGrid MapGrid;
    public GameObject MapSimplePrefab;

    public LDCharacterProperty CharData;
    public LD.Character CharInfo;

    public UILabel MapListEmptyLabel;

    //캐릭터 상세정보  소울스톤 정보 세팅
    public void SetData(LDCharacterProperty charData, LD.Character charInfo)
    {
        CharData = charData;
        CharInfo = charInfo;

        SoulStoneEffect.color = Util.GetSoulStoneEffectColor((ATTRIBUTE)charData.Attribute);
        SoulStoneBG.color = Util.GetSoulStoneBGColor((ATTRIBUTE)charData.Attribute);
        // The color prefix tints the class name, and the [FFFFFF] tag switches NGUI text back to
        // white for the trailing UI string.
        SoulStoneName.text = Variable.GetColorString(Util.GetSoulStoneEffectColor((ATTRIBUTE)charData.Attribute)) + CharData.ClassName + "[FFFFFF]" + TableManager.ParseUICode("Hero_UI_59");

        int grade = charInfo.grade;
        // The requirement shown is for the next grade, e.g. grade 2 uses the stone count for grade
        // 3.
        int nextGrade = charInfo.grade + 1;
        if (grade == 0)
        {
            // 하급 진화 재료로 등록한 영웅의 경우
            grade = TableManager.GetChar_ListByCharGroupIndex(CharInfo.charGrp).Start_Grade;
            // Here grade and nextGrade both become the group's start grade, so the bar uses the
            // count for that grade rather than the one above it.
            nextGrade = grade;
        }

        int soulStoneMaxCount = TableManager.GetSoulStoneCount(CharData.Evolution_Group_Index, nextGrade);
        // Float division keeps the fraction, e.g. 15 owned of 30 needed gives 0.5.
        SoulStoneProgressBar.value = (float)CharInfo.soulStone / (float)soulStoneMaxCount;
        // At the top grade, the label pairs the owned count with a UI text instead of a required
        // number.
        if (grade == TableManager.GetCharMaxGrade(charData.Evolution_Group_Index))
        {
            SoulStoneValue.text = CharInfo.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82");
        }
        else
        {
            SoulStoneValue.text = CharInfo.soulStone.ToString() + " / " + soulStoneMaxCount.ToString();
        }

        bool bStageCheck = false;
        // bStageCheck becomes true only when the stage named by the UNLOCK_SUMMON_STONE constant
        // has at least one star. A missing stage row leaves it false.
        RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID((long)TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);
        if (stageInfo != null)
        {
            // StageOrder is 1-based: StageOrder 3 reads stages[2]. The Count check before it keeps
            // the index within the player's recorded stages.
            if (Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(stageInfo.DungeonID) &&
                Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageInfo.DungeonID].stages.Count >= stageInfo.StageOrder &&
                Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageInfo.DungeonID].stages[stageInfo.StageOrder - 1].stars > 0)
            {
                bStageCheck = true;
            }
        }

        bool bVIPCheck = false;
        // Only a VIP_RandomBox_View value of 1 enables the VIP-gated goods entries below.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_View == 1)
        {
            bVIPCheck = true;
        }

        //바깥 Map List 정보 세팅
        NGUITools.RemoveAllChild(MapGrid.gameObject);
        int cnt = 0;
        // Drop sources are keyed by the character group as a string. A group with no entry adds no
        // items, and the empty label is shown.
        if (TableManager.CharacterGetTable.dropSoulStone.ContainsKey(CharInfo.charGrp.ToString()))
        {
            foreach (var dropSoulStone in TableManager.CharacterGetTable.dropSoulStone[CharInfo.charGrp.ToString()].items)
            {
                // loc 1 entries are stages and loc 2 entries are goods. Other values add nothing
                // but still advance cnt.
                switch (dropSoulStone.loc)
                {
                    case 1:
                        {
                            RowDataContainer.StageInfo.DataSegment data = TableManager.GetStageInfoByStageID(dropSoulStone.idx);
                            if (data != null)
                            {
                                GameObject obj = NGUITools.AddChild(MapGrid.gameObject, MapSimplePrefab);
                                // Names run 1000, 1001 and upward by source position, and skipped
                                // sources leave gaps. The four-digit form keeps string order equal
                                // to numeric order for the first 9000 entries.
                                obj.name = (1000 + cnt).ToString();
                                MapSimple com = obj.GetComponent<MapSimple>();
                                com.MaterialSoulStone = TableManager.GetSoulStone(CharInfo.charGrp);

                                // Only stages the player can enter get the enabled look and a
                                // click handler.
                                if (Util.EnterAbleStageCheck(data))
                                {
                                    com.SetData(data, (ATTRIBUTE)CharData.Attribute, true);

                                    UIEventTrigger trigger = obj.GetComponent<UIEventTrigger>();
                                    if (null != trigger && null != com)
                                    {
                                        EventDelegate myEvent = new EventDelegate();
                                        // The handler is bound by method name, so renaming
                                        // MapSimpleClicked breaks these clicks. The MapSimple
                                        // component is passed as its single argument.
                                        myEvent.Set(this, "MapSimpleClicked");
                                        
                                        EventDelegate.Parameter param = new EventDelegate.Parameter(com, string.Empty);
                                        myEvent.parameters[0] = param;
                                        trigger.onClick.Add(myEvent);
                                    }
                                    else
                                    {
                                        // Without a UIEventTrigger, the item is reset to the
                                        // disabled state.
                                        com.SetData(data, (ATTRIBUTE)CharData.Attribute, false);
                                    }

                                    
                                }
                                else
                                {
                                    com.SetData(data, (ATTRIBUTE)CharData.Attribute, false);
                                }
                            }
                        }
                        break;
                    case 2:
                        {
                            RowDataContainer.Goods.DataSegment data = TableManager.GetGoodsByIndex((int)dropSoulStone.idx);
                            if (data != null)
                            {
                                GameObject obj = NGUITools.AddChild(MapGrid.gameObject, MapSimplePrefab);
                                obj.name = (1000 + cnt).ToString();
                                MapSimple com = obj.GetComponent<MapSimple>();
                                com.MaterialSoulStone = TableManager.GetSoulStone(CharInfo.charGrp);

                                // Goods in categories 41 to 44 stay disabled until the unlock
                                // stage is cleared, and category 11 stays disabled until the VIP
                                // flag is set. All other categories are enabled.
                                if ((data.Category == 41 || data.Category == 42 || data.Category == 43 || data.Category == 44) && !bStageCheck)
                                {
                                    com.SetData(data, false);
                                }
                                else if (data.Category == 11 && !bVIPCheck)
                                {
                                    com.SetData(data, false);
                                }
                                else
                                {
                                    com.SetData(data, true);

                                    UIEventTrigger trigger = obj.GetComponent<UIEventTrigger>();
                                    if (null != trigger && null != com)
                                    {
                                        EventDelegate myEvent = new EventDelegate();
                                        myEvent.Set(this, "MapSimpleClicked");

                                        EventDelegate.Parameter param = new EventDelegate.Parameter(com, string.Empty);
                                        myEvent.parameters[0] = param;
                                        trigger.onClick.Add(myEvent);
                                    }
                                    else
                                    {
                                        com.SetData(data, false);
                                    }
                                }
                            }
                        }
                        break;
                }

                ++cnt;
            }
        }
        
        RowDataContainer.Char_List.DataSegment tableData = TableManager.GetChar_ListByCharGroupIndex(CharInfo.charGrp);
        // The text is always set, but the label is shown only when the grid has no children.
        MapListEmptyLabel.text = tableData.ObtainString;
        MapListEmptyLabel.gameObject.SetActive(MapGrid.transform.childCount <= 0);

        MapScrollView.ResetPosition();
        MapGrid.Reposition();
    }

    public void MapSimpleClicked(MapSimple com)
    {
        // Tower stages must first pass the tutorial button gate. The tower attribute, dungeon and
        // stage are then stored in GamedataManager before the team setup panel opens with only
        // GAME_MODE.TOWER as its argument.
        if (null != com.DungeonInfoData && com.DungeonInfoData.Type == GAME_MODE.TOWER)
        {
            if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, true))
            {
                return;
            }

            RowDataContainer.DailyStage.DataSegment dailyStageTableData = TableManager.GetDailyStageByValue(com.DungeonInfoData.DungeonID);
            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageTableData.Attribute);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.TOWER);
        }
        else if (null != com.GoodsData)
        {
            // Goods items open the lucky box panel with their category. Items that are neither
            // tower stages nor goods do nothing.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL, com.GoodsData.Category);
        }
    }

    public void CloseClicked()
    {
        // Switches the detail panel back to its LevelInfo view.
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().ChangeType(CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
    }
}
