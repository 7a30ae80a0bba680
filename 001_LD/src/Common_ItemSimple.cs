/*
 * Shows one inventory slot in a mode that SetData picks from the item index: 0 shows an empty-slot
 * notice, -1 routes to SetExtendObject, and any other index shows the item from the item table.
 * The sell button opens the sell panel, and the extend button sends a server request. The server
 * callbacks update NetdataManager and then redraw the character list panel's inventory tab.
 */
using UnityEngine;

public class Common_ItemSimple : MonoBehaviour
{
    // 빈 칸 혹은 확장 버튼 일 떄 표시 오브젝트
    public GameObject EmptyNoticeObject;

    // 기본 표시 오브젝트
    public GameObject BasicObject;
    public GameObject ExtendObject;

    public UISprite FrameBG;
    public UISprite ItemIcon;
    public UISprite ItemBG;
    public UILabel ItemName;
    public UILabel Count;
    public UILabel ItemDesc;
    public UILabel PriceValue;
    public UISprite meterialIconSprite;

    public UILabel ExtendNotice;
    public UISprite ExtendIcon;
    public UILabel ExtendCostValue;

    public UILabel EmptyNoticeNotice;

    public LD.Item ItemInfo;

    // 빈 칸 + 아이콘 비표시
    void SetEmptyNoticeObject()
    {
        EmptyNoticeObject.SetActive(true);
        BasicObject.SetActive(false);
        ExtendObject.SetActive(false);

        EmptyNoticeNotice.text = TableManager.ParseUICode("Hero_UI_42", true);
        FrameBG.alpha = 0.5f;
    }

    // 기본 형태 표시
    void SetBasicObject()
    {
        BasicObject.SetActive(true);
        EmptyNoticeObject.SetActive(false);
        ExtendObject.SetActive(false);
        FrameBG.alpha = 1.0f;

        // The index must have a row in the item table; that row supplies the icon, name, color and
        // description.
        RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(ItemInfo.idx);

        // 아이템 정보 표시
        Singleton<GameManager>.instance.UIManager.SetIcon(ItemIcon, itemData.Image);
        RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemData.ItemSubType);
        ItemBG.color = Util.GetItemColor(colorData);
        ItemName.text = itemData.Name;
        ItemName.color = Util.GetItemColor(colorData);
        // The format "x #" turns 5 into "x 5"; a count of 0 gives "x " because # prints nothing
        // for zero.
        Count.text = ItemInfo.count.ToString("x #");
        // NGUI color tags render the label prefix in white and the description in b2a795.
        ItemDesc.text = "[ffffff]" + TableManager.ParseUICode("Hero_UI_40", true) + " [b2a795]" + itemData.Description;
        meterialIconSprite.gameObject.SetActive(itemData.Piece);
        PriceValue.text = TableManager.ParseUICode("Hero_UI_80", true);
    }

    void SetExtendObject()
    {

    }

    public void SetData(LD.Item itemInfo)
    {
        ItemInfo = itemInfo;

        if (itemInfo.idx == 0)
        {
            SetEmptyNoticeObject();
        }
        else if (itemInfo.idx == -1)
        {
            SetExtendObject();
        }
        else
        {
            SetBasicObject();
        }
    }
    public void SellButtonClicked()
    {
        if (ItemInfo != null)
        {
            // The slot's item index is passed to the sell panel as a long.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_SELL_PANEL, (long)ItemInfo.idx);
        }
    }

    void ItemSell(string data)
    {
        // Applies the server's new item count and asset list, then rebuilds the inventory list and
        // switches to the INVEN tab.
        LD.EFItemSell.Ack ack = NJson.Decode<LD.EFItemSell.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetAccItem(ack.idx, ack.count);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(ack.asset, 0, 0, 0);

        CharacterListPanel characterListPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
        characterListPanel.SetInvenList();
        characterListPanel.ChangeListType(CharacterListPanel.CharacterListTabType.INVEN, false);
    }

    public void ExtenButtonClicked()
    {
        LD.EFInventoryAdd.Req req = new LD.EFInventoryAdd.Req();
        req.type = 5;
        // InventoryAdd runs when the reply for this request arrives.
        req.SetCallBack(InventoryAdd);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void InventoryAdd(string data)
    {
        LD.EFInventoryAdd.Ack ack = NJson.Decode<LD.EFInventoryAdd.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        // The reply's size becomes the new stash limit before the list is rebuilt, so the added
        // slots show up.
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitStash(ack.size);

        CharacterListPanel characterListPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
        characterListPanel.SetInvenList();
        characterListPanel.ChangeListType(CharacterListPanel.CharacterListTabType.INVEN, false);
    }
}
