/*
 * Lays out one floor of the heroes tower. Set shows the stage button picked by stageOrder % 2,
 * fills its character, name and remaining-entry count, picks the background from stageOrder % 3
 * and adds an attribute effect on every third floor. From the account's tower data it enlarges the
 * next stage, dims stages that cannot be entered and shows earned stars. SetEmpty draws only the
 * background and attribute for a floor without a stage. The stage row is kept on
 * ExtraObjectScript.data, where the click handler SelectStage reads it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroesStageFloor : BaseUIObject
{

    public UISprite background;

    public UISprite attributeIcon;

    public GameObject[] StageButton;

    public GameObject characterPref;

    public GameObject[] effPref;

    void Init()
    {
        // Hides every stage button, clears its stars and removes its click handler, so Set and
        // SetEmpty start from a blank floor.
        for( int i = 0; i < StageButton.Length; ++i )
        {
            StageButton[i].SetActive( false );
            StageButton[i].transform.FindChild( "StarGroup" ).GetComponent<GradeGroup>().Init();
            UIEventListener.Get( StageButton[i] ).onClick = null;
        }
    }

    public override void Start()
    {
        base.Start();
    }
    public void Set( RowDataContainer.StageInfo.DataSegment stageData, int stageOrder, int attribute )
    {
        Init();

        // Stored for SelectStage to read back when the button is clicked.
        gameObject.GetComponent<ExtraObjectScript>().data = stageData;

        // Even and odd orders alternate between StageButton[0] and StageButton[1].
        StageButton[stageOrder % 2].SetActive( true );

        // 华惑公利
        GameObject characterRoot = StageButton[stageOrder % 2].transform.FindChild( "CharacterRoot" ).gameObject;
        GameObject cObject;
        // The character is created once per root and found again later by its clone name.
        if( characterRoot.transform.childCount == 0 )
        {
            cObject = NGUITools.AddChild( characterRoot, characterPref );
        }
        else
        {
            cObject = characterRoot.transform.FindChild( "Common_Character(Clone)" ).gameObject;
        }

        cObject.GetComponent<Common_Character>().SetAttributeType( stageData.BossIcon, stageData.Icon );
        cObject.transform.localScale = Vector3.one * 0.7f;

        // With its collider off, the character takes no clicks.
        cObject.collider.enabled = false;

        // 捞抚
        UILabel nameLabel = StageButton[stageOrder % 2].transform.FindChild( "NameGroup/Label" ).GetComponent<UILabel>();
        nameLabel.text = stageData.StageName;

        // 丛窍矾 焊惑扒荐
        int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount( stageData.DungeonID, stageData.StageID );

        // Shown as remaining over total. For example, two remaining entries of three show 2/3.
        StageButton[stageOrder % 2].transform.FindChild( "EnterCountGroup/Label" ).GetComponent<UILabel>().text = remainCount.ToString() + "/" + stageData.Count;

        // 加己 免仿
        background.spriteName = "tower_0" + ( ( stageOrder % 3 ) + 1 ).ToString();
        attributeIcon.gameObject.SetActive( ( ( stageOrder % 3 ) + 1 ) == 3 );
        attributeIcon.spriteName = "tower_of_heroes_attribute_0" + attribute.ToString();

        if( ( ( stageOrder % 3 ) + 1 ) == 3 )
        {
            if( attributeIcon.gameObject.transform.childCount > 0 )
            {
                NGUITools.RemoveAllChild( attributeIcon.gameObject );
            }

            // Any earlier effect is removed first. effPref is indexed by attribute - 1, so
            // attribute counts from 1.
            NGUITools.AddChild( attributeIcon.gameObject, effPref[attribute - 1] );
        }

        // 丛窍矾 沥焊
        Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

        // 涅付惑痢 甸绢啊绰公
        if( Util.EnterAbleHeroStageCheck( stageData ) )
        {
            if( towerDic.ContainsKey( stageData.DungeonID ) )
            {
                // A stage is enlarged to 1.2 when it directly follows the last cleared one, so
                // clearIdx 4 enlarges stage 5. When clearIdx is 0, every enterable stage of that
                // dungeon is enlarged.
                if( towerDic[stageData.DungeonID].clearIdx + 1L == stageData.StageID || towerDic[stageData.DungeonID].clearIdx == 0L )
                {
                    //唱啊具且 敲饭捞惑
                    StageButton[stageOrder % 2].transform.localScale = Vector3.one * 1.2f;
                }
                else
                {
                    StageButton[stageOrder % 2].transform.localScale = Vector3.one;
                }
            }
            else
            {
                StageButton[stageOrder % 2].transform.localScale = Vector3.one;
            }

            StageButton[stageOrder % 2].transform.FindChild( "Background" ).GetComponent<UISprite>().alpha = 1f;
            StageButton[stageOrder % 2].transform.FindChild( "Arrow" ).GetComponent<UISprite>().alpha = 1f;

            // Stars are shown only for stages that have a record in the account's tower data.
            if( towerDic.ContainsKey( stageData.DungeonID ) && towerDic[stageData.DungeonID].stages.ContainsKey( stageData.StageID ) )
            {
                // stagecount
                StageButton[stageOrder % 2].transform.FindChild( "StarGroup" ).GetComponent<GradeGroup>().SetGrade( towerDic[stageData.DungeonID].stages[stageData.StageID].stars );
                //beststar
                StageButton[stageOrder % 2].transform.FindChild( "StarGroupBackgound" ).gameObject.SetActive( true );
            }
            else
            {
                StageButton[stageOrder % 2].transform.FindChild( "StarGroupBackgound" ).gameObject.SetActive( false );
            }

            // Only enterable stages get a click handler; Init already cleared it for the rest.
            UIEventListener.Get( StageButton[stageOrder % 2] ).onClick = SelectStage;
        }
        else
        {
            StageButton[stageOrder % 2].transform.localScale = Vector3.one;
            // Stages that cannot be entered stay at normal size and half transparent, with no
            // stars and no click handler.
            StageButton[stageOrder % 2].transform.FindChild( "Background" ).GetComponent<UISprite>().alpha = 0.5f;
            StageButton[stageOrder % 2].transform.FindChild( "Arrow" ).GetComponent<UISprite>().alpha = 0.5f;
            {
                StageButton[stageOrder % 2].transform.FindChild( "StarGroupBackgound" ).gameObject.SetActive( false );
            }
        }

        // At the end of every Set, the character root is moved to y 20 and reset to unit scale.
        characterRoot.transform.localPosition = Variable.GetVector3( characterRoot.transform.localPosition.x, 20, characterRoot.transform.localPosition.z );
        characterRoot.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// For floors with no stage. Init hides every button, and the background and attribute icon
    /// follow the same three-floor cycle as Set.
    /// </summary>
    public void SetEmpty( int order, int attribute )
    {
        Init();

        background.spriteName = "tower_0" + ( ( order % 3 ) + 1 ).ToString();

        attributeIcon.gameObject.SetActive( ( ( order % 3 ) + 1 ) == 3 );
        attributeIcon.spriteName = "tower_of_heroes_attribute_0" + attribute.ToString();

        if( ( ( order % 3 ) + 1 ) == 3 )
        {
            if( attributeIcon.gameObject.transform.childCount > 0 )
            {
                NGUITools.RemoveAllChild( attributeIcon.gameObject );
            }

            NGUITools.AddChild( attributeIcon.gameObject, effPref[attribute - 1] );
        }
    }

    void SetMaterial()
    {
    }

    public void SelectStage( GameObject go )
    {
        // Reads back the stage row that Set stored, then hands it to GamedataManager and to the
        // stage enter panel.
        RowDataContainer.StageInfo.DataSegment data = (RowDataContainer.StageInfo.DataSegment)gameObject.GetComponent<ExtraObjectScript>().data;

        // 甸绢啊绰 霉 胶抛捞瘤
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData( data );

        // 动脚窍搁 掺啊 牢固捞惑 茄促.
        Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.STAGE_MAP_ENTER_PAENL, data );
    }
}
