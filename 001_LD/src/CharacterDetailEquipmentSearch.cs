/*
 * Fills a material search window for a piece of equipment: it shows the material's icon and name
 * with the owned-versus-needed count, then builds one map entry per stage that drops the material.
 * SetData stores the item, parts, equipment and required count in fields. MapSimpleClicked later
 * reads the stored item ID and count when an enterable stage is pressed, so SetData must run
 * first. The click hands the material, dungeon and stage to the game data manager and opens the
 * team-set panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// このクラスは装備一覧画面(@DETAIL_CHARACTER_EQUIPMENT)で
/// 足りない素材ボタンが押された時に素材検索ウィンドウを表示する際に使用します。
/// </summary>
public class CharacterDetailEquipmentSearch : MonoBehaviour
{
    public GameObject MaterialItemParent;
    public GameObject MaterialItemPrefab;        // 鍛錬素材アイテムPrefab(tmp)
    public UILabel    MaterialName;             // 鍛錬素材名(tmp)
    public UILabel    MaterialCount;           // 鍛錬素材数(tmp)
    
    public UIScrollView MapScrollView;      // スクロールビュー
    public UIGrid       MapGrid;            // グリッド
    public GameObject   MapSimplePrefab;    // マップアイテムPrefab

    public Common_Item MaterialItem;

    public LDCharacterProperty CharData;
    public CharacterDetailEquipment ParentObject;
    public RowDataContainer.ItemList.DataSegment ItemListData;          // アイテムリストデータ
    public RowDataContainer.Char_BasicParts.DataSegment PartsData;     // パーツデータ
    public LD.Character.Equip EquipInfo;                          // ドロップしているステージを検索するマテリアルの装備情報

    /// <summary>
    /// Set by SetData and read again in MapSimpleClicked, so the count passed on to the stage flow
    /// matches the count shown here.
    /// </summary>
    private int NeedCount;  //素材需要数　画面テキスト表示用

    /// <summary>
    /// 指定したアイテム無しの情報を設定する
    /// 素材検索ボタンが押された時に呼び出されます。
    /// </summary>
    /// <param name="partsData  :指定するパーツの情報"></param>
    /// <param name="itemListData:指定するアイテムリストデータ"></param>
    /// <param name="needCount:必要数"></param>
	public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo,RowDataContainer.ItemList.DataSegment itemListData, int needCount)
	{
        CharData = charData;
		
        //----------------------------------------------------------------------
        // マテリアルアイテムプレハブ表示＆データ設定
        //----------------------------------------------------------------------
        this.MapScrollView.gameObject.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;

        // The parent equipment view is fetched from the character detail panel each call, not
        // taken from a parameter.
        ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().Equipment;
		ItemListData = itemListData;
        PartsData    = partsData;
        EquipInfo = equipInfo;

        NeedCount = needCount;
        var acc =  Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListData.ID);
        // A missing inventory entry counts as zero owned, so the count label below never
        // dereferences null.
        var accCount = acc == null ? 0 : acc.count;

		// The material icon is created once and reused, so repeated SetData calls only refresh its
		// data.
		if (null == MaterialItem)
		{
			var materialItemObject = NGUITools.AddChild(MaterialItemParent, MaterialItemPrefab);
			MaterialItem = materialItemObject.GetComponent<Common_Item>();
		}
		MaterialItem.SetItemDataNoNameAndColorBG(itemListData, string.Empty);
		MaterialName.text = itemListData.Name;

        // The count is tagged only when owned is below needed. For example, 3 owned of 5 gets NGUI
        // colour tags around "3"; 7 owned of 5 shows plain "7 / 5".
        if (accCount >= NeedCount)
        {
            MaterialCount.text = accCount + " / " + NeedCount;
        }
        else
        {
            MaterialCount.text = "[FF2626]" + accCount + " [FFFFFF]" + "/ " + NeedCount;
        }
		
		//----------------------------------------------------------------------
		// マップエリア作成＆データ設定
		//----------------------------------------------------------------------
		// 表示するマップ情報リスト
		List<RowDataContainer.StageInfo.DataSegment> dataSegmentList = Util.GetNonOverlapDungeonIDStageInfos(itemListData.ID);
		// The stage list is reordered by Util.SortStageInfo using this material's ID before the
		// entries are built.
		dataSegmentList = Util.SortStageInfo(dataSegmentList, true,this.ItemListData.ID);
		// 既存の子オブジェクトの削除
		NGUITools.RemoveAllChild(MapGrid.gameObject);

		// 子オブジェクトを追加
		int index = 0;
		foreach (RowDataContainer.StageInfo.DataSegment data in dataSegmentList)
		{
            GameObject child = NGUITools.AddChild(this.MapGrid.gameObject, this.MapSimplePrefab);
            // Children are named from 1000 upward in list order, so the third stage gets "1002".
            child.name = (1000 + index).ToString();
			MapSimple mapSimple = child.GetComponent<MapSimple>();
			mapSimple.MaterialItem = this.ItemListData;		//Data記憶(クエスト用)

            // Only stages that pass the enter check get a click handler; the rest are still
            // listed, with SetData given false.
            if (Util.EnterAbleStageCheck(data))
            {
				mapSimple.SetData(data, ATTRIBUTE.NONE, true);
				
				UIEventTrigger trigger = child.GetComponent<UIEventTrigger>();
                if (null != trigger && null != mapSimple)
				{
					EventDelegate callfunction = new EventDelegate();
					// NGUI binds the handler by method name, so renaming MapSimpleClicked stops
					// the clicks from reaching it.
					callfunction.Set(this.gameObject.GetComponent<CharacterDetailEquipmentSearch>(), "MapSimpleClicked");
					
					EventDelegate.Parameter callParameter = new EventDelegate.Parameter(mapSimple, string.Empty);
					// The single argument slot receives this entry's MapSimple, so each click
					// passes the entry that was pressed.
					callfunction.parameters[0] = callParameter;
					
					trigger.onClick.Add(callfunction);
                }
            }
            else
            {
				mapSimple.SetData(data, ATTRIBUTE.NONE, false);
			}

			index++;
		}

		// The grid is repositioned after all children are added, and the scroll view then springs
		// back toward its top offset.
		MapGrid.Reposition();
		SpringPanel.Begin(MapScrollView.gameObject, new Vector3(0, -5, 0), 13f).strength = 8f;
	}

    /// <summary>
    /// マップシンプルボタンの使用情報を記憶し、ステージチーム設定画面を開く
    /// </summary>
    /// <param name="com">押されたマップシンプル</param>
	public void MapSimpleClicked(MapSimple com)
	{
        // Only NORMAL, TOWER and WEEKLY dungeons open the team-set panel; a click on any other
        // type does nothing.
        if (com.DungeonInfoData.Type == GAME_MODE.NORMAL) //通常ラン
        {
            // A fresh item record is looked up from the table by ID, and it is stored with the
            // needed count as the game's material data for the stage flow.
            var make = new MakeDataClass();
            make.itemListData = TableManager.GetItemListByItemID(ItemListData.ID);

            make.needCount = NeedCount;
            Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = make;


            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);

            // The normal branch passes a boxed 1 as the panel argument, while the other two pass
            // their GAME_MODE value.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, (object)1);
        }
        else if (com.DungeonInfoData.Type == GAME_MODE.TOWER) //封印の魔職
        {
            // ロックされていた場合、画面遷移しない
            if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, true)) return;

            // The dungeon ID is used as the key into the daily stage table to find the attribute
            // stored before the panel opens.
            long towerID = com.DungeonInfoData.DungeonID;
            RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByValue(towerID);

            var make = new MakeDataClass();
            make.itemListData = TableManager.GetItemListByItemID(ItemListData.ID);

            make.needCount = NeedCount;
            Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = make;

            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageData.Attribute);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);

            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, (object)GAME_MODE.TOWER);
        }
        else if (com.DungeonInfoData.Type == GAME_MODE.WEEKLY) //LIMIT TOWER
        {
            // This branch matches the tower branch but has no tutorial lock check before it opens
            // the panel.
            long towerID = com.DungeonInfoData.DungeonID;
            RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByValue(towerID);

            var make = new MakeDataClass();
            make.itemListData = TableManager.GetItemListByItemID(ItemListData.ID);

            make.needCount = NeedCount;
            Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = make;

            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageData.Attribute);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);

            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, (object)GAME_MODE.WEEKLY);
        }
	}
}
