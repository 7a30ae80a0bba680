/*
 * Fills the soul stone search view for one character: a colored name, a progress bar toward the
 * next grade's soul stone count, and a grid of places the stone drops. Each drop entry with loc 1
 * becomes a stage item, clickable through MapSimpleClicked when the stage can be entered. Each
 * entry with loc 2 becomes a goods item that opens the lucky box panel. MapSimpleClicked acts only
 * for tower stages; it stores the selection in the game data and then opens the team setup panel.
 */
using System;
using LD;
using UnityEngine;

public class RecommendComboSearchSoulStone : MonoBehaviour
{
	public UISprite SoulStoneEffect;
	public UISprite SoulStoneBG;
	public UILabel SoulStoneName;
	public UILabel SoulStoneValue;
	public UIProgressBar SoulStoneProgressBar;
	public UIScrollView MapScrollView;
	public UIGrid MapGrid;
	public GameObject MapSimplePrefab;
	public LDCharacterProperty CharData;
	public LD.Character CharInfo;
    public UILabel MapListEmptyLabel;

    public void SetData(LDCharacterProperty charData, LD.Character charInfo)
    {
        this.CharData = charData;
        this.CharInfo = charInfo;
        // Grade
        int Grade = 0;
        Grade = this.CharInfo.grade;

        // SoulStone
        this.SoulStoneEffect.color = Util.GetSoulStoneEffectColor((ATTRIBUTE)charData.Attribute);
        this.SoulStoneBG.color = Util.GetSoulStoneBGColor((ATTRIBUTE)charData.Attribute);

        this.SoulStoneName.text = Variable.GetColorString(Util.GetSoulStoneEffectColor((ATTRIBUTE)charData.Attribute)) + this.CharData.ClassName + "[FFFFFF] " + TableManager.ParseUICode("Hero_UI_59", true);

        // The target is the count for the next grade; for example, 30 stones against a target of
        // 60 set the bar to 0.5.
        int SoulStoneMaxValue = TableManager.GetSoulStoneCount(this.CharData.Evolution_Group_Index, Grade + 1);
        this.SoulStoneProgressBar.value = (float)this.CharInfo.soulStone / (float)SoulStoneMaxValue;
        // At the maximum grade the label shows a UI text in place of a target number.
        if (Grade == TableManager.GetCharMaxGrade(charData.Evolution_Group_Index))
        {
            this.SoulStoneValue.text = this.CharInfo.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82", true);
        }
        else
        {
            this.SoulStoneValue.text = this.CharInfo.soulStone.ToString() + " / " + SoulStoneMaxValue.ToString();
        }

        // Old entries are removed so repeated calls do not stack items.
        NGUITools.RemoveAllChild(this.MapGrid.gameObject);
        int MapSimpleID = 0;
        // The drop table is keyed by the character group ID as a string.
        if (TableManager.CharacterGetTable.dropSoulStone.ContainsKey(this.CharInfo.charGrp.ToString()))
        {
            foreach (var item in TableManager.CharacterGetTable.dropSoulStone[this.CharInfo.charGrp.ToString()].items)
            {
                switch (item.loc)
                {
                    case 1:
                        RowDataContainer.StageInfo.DataSegment StageInfo = TableManager.GetStageInfoByStageID(item.idx);
                        if (StageInfo != null)
                        {
                            GameObject MapSimpleObj = NGUITools.AddChild(this.MapGrid.gameObject, this.MapSimplePrefab);
                            // Names are 1000 plus the entry's position in the drop list;
                            // MapSimpleID grows for every entry, skipped ones included, so names
                            // can have gaps such as 1000, 1002.
                            MapSimpleObj.name = (1000 + MapSimpleID).ToString();
                            MapSimple MapSimplehCom = MapSimpleObj.GetComponent<MapSimple>();
                            MapSimplehCom.MaterialSoulStone = TableManager.GetSoulStone(this.CharInfo.charGrp);
                            // Enterable stages are set up with true and wired to MapSimpleClicked;
                            // others are set up with false and get no click handler.
                            if (Util.EnterAbleStageCheck(StageInfo) == true)
                            {
                                MapSimplehCom.SetData(StageInfo, (ATTRIBUTE)this.CharData.Attribute, true);

                                UIEventTrigger EventTrigger = MapSimpleObj.GetComponent<UIEventTrigger>();
                                if (null != EventTrigger && null != MapSimplehCom)
                                {
                                    EventDelegate MapSimpleClickedCallback = new EventDelegate();
                                    // The handler is bound by method name, so renaming
                                    // MapSimpleClicked breaks the click; the MapSimple component
                                    // is passed as its single argument.
                                    MapSimpleClickedCallback.Set(this, "MapSimpleClicked");
                                    EventDelegate.Parameter param = new EventDelegate.Parameter(MapSimplehCom, string.Empty);
                                    MapSimpleClickedCallback.parameters[0] = param;
                                    EventTrigger.onClick.Add(MapSimpleClickedCallback);
                                }
                                else
                                {
                                    // Without a trigger the stage is set up again with false,
                                    // since it cannot be clicked.
                                    MapSimplehCom.SetData(StageInfo, (ATTRIBUTE)this.CharData.Attribute, false);
                                }
                            }
                            else
                            {
                                MapSimplehCom.SetData(StageInfo, (ATTRIBUTE)this.CharData.Attribute, false);
                            }
                        }

                        break;
                    case 2:
                        // For loc 2, idx is a goods index, and the item opens the lucky box panel
                        // on click.
                        RowDataContainer.Goods.DataSegment LuckyGoods = TableManager.GetGoodsByIndex((int)item.idx);
                        if (LuckyGoods != null)
                        {
                            GameObject MapSimpleObj = NGUITools.AddChild(this.MapGrid.gameObject, this.MapSimplePrefab);
                            MapSimpleObj.name = (1000 + MapSimpleID).ToString();
                            MapSimple MapSimplehCom = MapSimpleObj.GetComponent<MapSimple>();
                            MapSimplehCom.MaterialSoulStone = TableManager.GetSoulStone(this.CharInfo.charGrp);
                            MapSimplehCom.SetData(LuckyGoods, true);

                            UIEventTrigger EventTrigger = MapSimpleObj.GetComponent<UIEventTrigger>();
                            if (null != EventTrigger && null != MapSimplehCom)
                            {
                                EventDelegate MapSimpleClickedCallback = new EventDelegate(() =>
                                    {
                                        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL);
                                    });
                                EventTrigger.onClick.Add(MapSimpleClickedCallback);
                            }
                        }

                        break;
                }
                MapSimpleID++;
            }
        }

        // The empty label takes the character's obtain text and is shown only when the grid has no
        // children.
        var tmpChar = TableManager.GetChar_ListByCharGroupIndex(CharInfo.charGrp);
        this.MapListEmptyLabel.text = tmpChar.ObtainString;
        this.MapListEmptyLabel.gameObject.SetActive( this.MapGrid.transform.childCount <= 0);

        this.MapGrid.Reposition();
        // Springs the scroll view to a fixed offset, then sets the spring strength to 8.
        SpringPanel.Begin(this.MapScrollView.gameObject, new Vector3(0f, -5f, 0f), 13f).strength = 8f;
    }

    public void MapSimpleClicked(MapSimple com)
    {
        // Only tower dungeons respond; a click in any other mode does nothing.
        if (com.DungeonInfoData.Type == GAME_MODE.TOWER)
        {
            // Stops here while the tutorial does not yet allow the hero tower button.
            if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, true) == false)
            {
                return;
            }
            RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByValue(com.DungeonInfoData.DungeonID);

            // The tower attribute, dungeon and stage are stored before the team setup panel is
            // shown in tower mode.
            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageData.Attribute);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);

            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.TOWER);
        }
    }
}
