/*
 * Fills one entry of a stage or goods list: an icon, a name, a star grade, a difficulty tag and a
 * drop line. The stage overload branches on the dungeon's game mode. Tower stages read stars from
 * the account's tower dictionary and label the tag with a monster's class name. Weekly and other
 * dungeons read stars from cleared dungeon data and colour the tag by difficulty. The goods
 * overload shows the goods name and icon, and when MaterialSoulStone is set it also shows a
 * character class name. MaterialItem and MaterialSoulStone are public fields that must be assigned
 * before SetData, because both overloads read them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MapSimple : MonoBehaviour 
{
    public UISprite MapIcon;
    public LDGrade Grade;
    public UILabel MapName;
    public GameObject MapDifficulty;
    public UISprite MapDifficultyBG;
    public UILabel MapDifficultyName;
    public GameObject SoulStoneIcon;
    public UILabel DropName;
    public GameObject Gray;

    /// <summary>
    /// StageInfoData and DungeonInfoData are filled only by the stage overload; GoodsData is filled
    /// only by the goods overload.
    /// </summary>
    public RowDataContainer.StageInfo.DataSegment StageInfoData;
    public RowDataContainer.DungeonInfo.DataSegment DungeonInfoData;
    public RowDataContainer.ItemList.DataSegment MaterialItem;
    public RowDataContainer.SoulStone.DataSegment MaterialSoulStone;
    public RowDataContainer.Goods.DataSegment GoodsData;

    public void SetData(RowDataContainer.StageInfo.DataSegment stageInfoData, ATTRIBUTE attribute, bool IsEnable = true)
    {
        this.StageInfoData = stageInfoData;
        this.DungeonInfoData = TableManager.GetDungeonInfoByDungeonID(stageInfoData.DungeonID);
        // The collider is re-enabled on every fill, and Gray overlays the entry when IsEnable is
        // false. The soul-stone icon starts hidden, and only the branches below show it.
        collider.enabled = true;
        Gray.SetActive(!IsEnable);
        SoulStoneIcon.gameObject.SetActive(false);

        MapName.text = TableManager.ParseUICode(stageInfoData.StageName);
        Singleton<GameManager>.instance.UIManager.SetIcon(MapIcon, DungeonInfoData.Icon);
        MapIcon.MakePixelPerfect();

        if(DungeonInfoData.Type == GAME_MODE.TOWER)
        {
            System.Collections.Generic.Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

            // Stars are set only when both the dungeon and the stage have an entry in the
            // account's tower data; otherwise Grade keeps its previous state.
            if(towerDic.ContainsKey(stageInfoData.DungeonID) && towerDic[stageInfoData.DungeonID].stages.ContainsKey(stageInfoData.StageID))
            {
                Grade.SetGrade(towerDic[stageInfoData.DungeonID].stages[stageInfoData.StageID].stars);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            // The difficulty tag shows the class name of the monster linked to this stage with
            // monster grade 5. linkInfo is used without a null check, so the lookup must find a
            // row.
            RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID_MonsterGrade(stageInfoData.StageID, 5);
            LDCharacterProperty charProp = new LDCharacterProperty(linkInfo.MonsterID);
            MapDifficultyName.text = charProp.ClassName;

            SoulStoneIcon.gameObject.SetActive(true);

            MapIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            DropName.color = Variable.GetColor(0.40784313725490196f, 0.24313725490196078f, 0.09803921568627451f);

            CharacterDetailPanel characterDetailPanel = null;
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL) != null)
            {
                characterDetailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
            }

            // When the character detail panel is open in SoulStoneSearch mode, the Search_UI_2
            // text is shown instead of any drop rate. Otherwise a drop rate is shown only for a
            // material item with a non-zero ID, drawn in white rather than the fixed colour set
            // above.
            if (characterDetailPanel != null && characterDetailPanel.CurrentType == CharacterDetailPanel.CharacterDetailPanelType.SoulStoneSearch)
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
            else if(MaterialItem != null && MaterialItem.ID != 0)
            {
                DropName.color = Color.white;
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, 5, MaterialItem.ID));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
        }
        else if (DungeonInfoData.Type == GAME_MODE.WEEKLY)
        {
            if (Singleton<GameManager>.instance.NetdataManager.IsClearStage(this.StageInfoData))
            {
                LD.Dungeon dungeonData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((int)StageInfoData.DungeonID);
                // StageOrder is 1-based, so stage order 3 reads its stars from stages[2].
                Grade.SetGrade(dungeonData.stages[stageInfoData.StageOrder - 1].stars, 1f, true);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);

            MapDifficultyName.text = Util.GetMapSimpleDifficultyBGstring(DungeonInfoData.Difficulty);
            MapDifficultyName.color = Util.GetMapSimpleDifficultyLabelColor(DungeonInfoData.Difficulty);

            MapIcon.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

            // The soul-stone rate is looked up by the charGrp of
            // CharacterDetailPanel.LastCharacterInfo, which must be set whenever MaterialSoulStone
            // is.
            if (MaterialSoulStone != null)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(
                    Util.GetDropRateByStage(stageInfoData.StageID, 9, CharacterDetailPanel.LastCharacterInfo.charGrp));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }

            // This check runs after the soul-stone check and writes DropName.text in both of its
            // branches.
            if (MaterialItem != null && MaterialItem.ID != 0)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, 5, MaterialItem.ID));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
        }
        else
        {
            if (Singleton<GameManager>.instance.NetdataManager.IsClearStage(this.StageInfoData))
            {
                LD.Dungeon dungeonData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((int)StageInfoData.DungeonID);
                Grade.SetGrade(dungeonData.stages[stageInfoData.StageOrder - 1].stars, 1f, true);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyName.text = Util.GetMapSimpleDifficultyBGstring(DungeonInfoData.Difficulty);
            MapDifficultyName.color = Util.GetMapSimpleDifficultyLabelColor(DungeonInfoData.Difficulty);
            // Unlike the weekly branch, this branch leaves the difficulty background visible and
            // tints it by the dungeon difficulty.
            MapDifficultyBG.color = Util.GetMapSimpleDifficultyBGColor(DungeonInfoData.Difficulty);
            MapIcon.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

            if (MaterialSoulStone != null)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(
                    Util.GetDropRateByStage(stageInfoData.StageID, 9, CharacterDetailPanel.LastCharacterInfo.charGrp));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }

            if (MaterialItem != null && MaterialItem.ID != 0)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, 5, MaterialItem.ID));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
        }
    }

    public void SetData(RowDataContainer.Goods.DataSegment _goodsData, bool IsEnable = true)
    {
        this.GoodsData = _goodsData;
        collider.enabled = true;
        Gray.SetActive(!IsEnable);
        SoulStoneIcon.gameObject.SetActive(false);


        MapName.text = TableManager.ParseUICode(GoodsData.Name);
        // Goods names are drawn in black, and the stage overload does not set MapName.color, so a
        // reused entry keeps this colour.
        MapName.color = Color.black;
        Singleton<GameManager>.instance.UIManager.SetIcon(MapIcon, GoodsData.Icon);
        MapIcon.MakePixelPerfect();

        if (MaterialSoulStone != null)
        {
            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            // For a soul-stone material, Value1 is used as the character index whose class name
            // labels the difficulty tag.
            LDCharacterProperty characterProperty = new LDCharacterProperty(MaterialSoulStone.Value1);
            MapDifficultyName.text = characterProperty.ClassName;
            SoulStoneIcon.gameObject.SetActive(true);
        }

        // Goods entries do not show a drop rate; the text is always Search_UI_2 in the fixed RGB
        // colour.
        DropName.color = Variable.GetColor(0.40784313725490196f, 0.24313725490196078f, 0.09803921568627451f);
        DropName.text = TableManager.ParseUICode("Search_UI_2");
    }
}
