/*
 * Runs the jewel inventory tab, a scrolling list of the account's jewels that can be filtered by
 * color, sorted by grade and expanded with currency. SetJewelInven builds a fixed pool of list
 * items and restores the color toggles from static state. It then calls SetJewelList, which
 * rebuilds JewelInfoList from the network data, filters and sorts it, and refreshes the wrap
 * content. The wrap content calls OnInitializeItem to bind pooled items to list entries by index.
 * The sort handlers and the expand server reply re-run parts of this path.
 */
using System.Collections.Generic;

using UnityEngine;

public class CharacterListJewelInven : MonoBehaviour
{
    public enum JewelSort
    {
        GRADE = 0,
    }

    private struct ColorSort
    {
        public const int RED = 0;
        public const int GREEN = 1;
        public const int BLUE = 2;
    }

    /// <summary>
    /// Holds the filtered, sorted view shown in the list. OnInitializeItem reads it by index, so it
    /// must not change between SetJewelList and scrolling without a refresh.
    /// </summary>
    [HideInInspector] public List<LD.Jewel> JewelInfoList = new List<LD.Jewel>();

    public SortOptionType1 CurrentSortOption1;
    public JewelSort CurrentSortOption2;

    public UIPopupList SortList1;
    public UIPopupList SortList2;

    public UIToggle[] ColorSortList;

    public UILabel JewelCount;
    public UILabel JewelMaxCount;

    public GameObject EmptyLabel;

    public EFUIWrapContent JewelListParent;
    public GameObject JewelSimplePrefab;

    public GameObject ExtendButton;
    public UISprite ExtendCurrencyIconSprite;
    public UILabel ExtendCurrencyCountLabel;

    /// <summary>
    /// Static, so the color filter choice lasts across instances. SetJewelInven restores the
    /// toggles from it, and SetJewelList writes the toggle values back.
    /// </summary>
    static bool[] IsOnColorSortList = new bool[3];

    void PopupListInit()
    {
        SortList1.Clear();
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));

        SortList2.Clear();
        SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72"));
    }

    public void SetJewelInven()
    {
        Singleton<GameManager>.instance.NetdataManager.SetNewJewelState(false);

        PopupListInit();

        JewelInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccJewelList());

        // Twelve items are created once and recycled by the wrap content. Each click passes the
        // item's own Common_JewelSimple to JewelClicked through the event parameter.
        for (int i = 0; i < 12; ++i)
        {
            GameObject jewelSimple = NGUITools.AddChild(JewelListParent.gameObject, JewelSimplePrefab);
            Common_JewelSimple jewelSimpletScript = jewelSimple.GetComponent<Common_JewelSimple>();

            UIEventTrigger uIEventTrigger = jewelSimple.GetComponent<UIEventTrigger>();

            if (null != uIEventTrigger && null != jewelSimpletScript)
            {
                EventDelegate eventDelegate = new EventDelegate();
                eventDelegate.Set(this, "JewelClicked");
                EventDelegate.Parameter param = new EventDelegate.Parameter(jewelSimpletScript, string.Empty);
                eventDelegate.parameters[0] = param;
                uIEventTrigger.onClick.Add(eventDelegate);
            }
        }

        JewelListParent.SortBasedOnScrollMovement();
        JewelListParent.onInitializeItem = OnInitializeItem;

        CurrentSortOption1 = SortOptionType1.AscendingOrder;
        CurrentSortOption2 = JewelSort.GRADE;

        var popupConent1 = SortList1.GetComponentInChildren<UILabel>();
        // The label shows the popup item at the index given by the sort enum, so the popup order
        // must match SortOptionType1.
        if (null != popupConent1)
            popupConent1.text = SortList1.items[(int)CurrentSortOption1];

        var popupConent2 = SortList2.GetComponentInChildren<UILabel>();
        if (null != popupConent2)
            popupConent2.text = SortList2.items[0];

        for (int i = 0; i < ColorSortList.Length; ++i)
        {
            ColorSortList[i].Set(IsOnColorSortList[i]);
        }

        SetJewelList();
    }

    /// <summary>
    /// Refreshes the expand button and count labels. When the current limit is at or above the
    /// table's MAX_JEWEL_INVEN_SIZE, the button is disabled and shows "MAX" instead of a price.
    /// </summary>
    private void ExtendButtonSet()
    {
        UIEventListener.Get(ExtendButton).onClick = ExtendButtonClicked;

        int curMaxJewelSize = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
        // The first goods row of the jewel inventory category is taken as the expand product. The
        // call throws if that category is empty.
        RowDataContainer.Goods.DataSegment extendData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.JEWEL_INVENTORY_ADD)[0];
        int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendData);

        if (curMaxJewelSize >= (int)TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value)
        {
            ExtendButton.collider.enabled = false;
            ExtendButton.GetComponent<UIButton>().EnableColor(false);
            ExtendCurrencyIconSprite.gameObject.SetActive(false);
            Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(ExtendCurrencyCountLabel);
            ExtendCurrencyCountLabel.text = "MAX";
        }
        else
        {
            ExtendButton.collider.enabled = true;
            ExtendButton.GetComponent<UIButton>().EnableColor(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(ExtendCurrencyIconSprite, Util.GetCurrencyIconSpriteName(extendData.Currency));
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(ExtendCurrencyCountLabel, extendData.Currency, extendPrice);
        }

        // JewelInfoList here is the list after color filtering, so the shown count follows the
        // active filter.
        JewelCount.text = JewelInfoList.Count.ToString();
        // Custom numeric format with literal text, so a limit of 100 is shown as " / 100".
        JewelMaxCount.text = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel().ToString(" / 0");
    }

    public void SetJewelList()
    {
        JewelInfoList.Clear();
        JewelInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccJewelList());

        // When every color toggle is off, filtering is skipped and all jewels are listed.
        bool isAllColorOff = true;
        for (int i = 0; i < ColorSortList.Length; ++i)
        {
            IsOnColorSortList[i] = ColorSortList[i].value;
            if (ColorSortList[i].value == true)
            {
                isAllColorOff = false;
            }
        }

        // Filters in place. After RemoveAt, the index is stepped back so the element that moved
        // into slot i is checked too. JewelType 1 is kept by toggle 0, type 2 by toggle 2 and type
        // 3 by toggle 1.
        for(int i = 0; i < JewelInfoList.Count; ++i)
        {
            if (isAllColorOff)
                break;

            if (TableManager.GetEnchantStatusByID(JewelInfoList[i].idx).JewelType == 1
                && ColorSortList[0].value == false)
            {
                JewelInfoList.RemoveAt(i);
                --i;
            }
            else if (TableManager.GetEnchantStatusByID(JewelInfoList[i].idx).JewelType == 2
                && ColorSortList[2].value == false)
            {
                JewelInfoList.RemoveAt(i);
                --i;
            }
            else if (TableManager.GetEnchantStatusByID(JewelInfoList[i].idx).JewelType == 3
                && ColorSortList[1].value == false)
            {
                JewelInfoList.RemoveAt(i);
                --i;
            }
            else
                continue;
        }

        if (CurrentSortOption2 == JewelSort.GRADE)
        {
            if (CurrentSortOption1 == SortOptionType1.DescendingOrder)
            {
                JewelInfoList.Sort(delegate(LD.Jewel x, LD.Jewel y)
                    {
                        // Sort key is 1000 if bit 4 of the jewel state is set, plus grade times
                        // 100 plus level. For example, grade 3 level 5 scores 305, or 1305 with
                        // the bit, so flagged jewels group apart from the rest. The key assumes
                        // level stays below 100.
                        int lExtra = (TableManager.GetJewelState(x) & 4) == 4 ? 1000 : 0;
                        int rExtra = (TableManager.GetJewelState(y) & 4) == 4 ? 1000 : 0;
                        int xCode = (lExtra + x.grade * 100 + x.level);
                        int yCode = (rExtra + y.grade * 100 + y.level);
                        return yCode.CompareTo(xCode);
                    });
            }
            else if (CurrentSortOption1 == 0)
            {
                JewelInfoList.Sort(delegate(LD.Jewel x, LD.Jewel y)
                    {
                        int lExtra = (TableManager.GetJewelState(x) & 4) == 4 ? 1000 : 0;
                        int rExtra = (TableManager.GetJewelState(y) & 4) == 4 ? 1000 : 0;
                        int xCode = (lExtra + x.grade * 100 + x.level);
                        int yCode = (rExtra + y.grade * 100 + y.level);
                        return xCode.CompareTo(yCode);
                    });
            }
        }

        if( JewelInfoList.Count == 0 )
        {
            EmptyLabel.SetActive( true );
        }
        else
        {
            EmptyLabel.SetActive( false );
        }

        // The item count is updated and the pooled items are re-bound and re-clipped, so the new
        // order shows from the top.
        JewelListParent.SetMinMaxIndex(JewelInfoList.Count);
        JewelListParent.UpdateChildren();
        JewelListParent.ResetClipping();
        JewelListParent.SortBasedOnScrollMovement();

        ExtendButtonSet();
    }

    /// <summary>
    /// realIndex can be negative while scrolling, so its absolute value is used. Pool items past
    /// the list end, or whose component or entry is missing, are hidden.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (JewelInfoList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);

            Common_JewelSimple data = go.GetComponent<Common_JewelSimple>();

            if (null != data && JewelInfoList[Mathf.Abs(realIndex)] != null)
            {
                data.SetData(JewelInfoList[Mathf.Abs(realIndex)]);
            }
            else
                go.SetActive(false);
        }
        else
            go.SetActive(false);
    }

    /// <summary>
    /// Takes the new option from the chosen item's index in the popup. It rebuilds the list only
    /// when that index differs from the current one, so choosing the same item again does nothing.
    /// </summary>
    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList popup = gob.GetComponent<UIPopupList>();

        if (null != popup && (int)CurrentSortOption1 != popup.items.IndexOf(select))
        {
            CurrentSortOption1 = (SortOptionType1)popup.items.IndexOf(select);
            SetJewelList();

            var popupConent = popup.GetComponentInChildren<UILabel>();
            if (null != popupConent)
                popupConent.text = select;
        }
    }

    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList popup = gob.GetComponent<UIPopupList>();

        if (null != popup && (int)CurrentSortOption2 != popup.items.IndexOf(select))
        {
            CurrentSortOption2 = (JewelSort)popup.items.IndexOf(select);
            SetJewelList();

            UILabel popupConent = popup.GetComponentInChildren<UILabel>();
            if (null != popupConent)
                popupConent.text = select;
        }
    }

    public void JewelClicked(Common_JewelSimple com)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
        // Sets this flag before opening the jewel admin panel. The flag is read outside this
        // class.
        CharacterListPanel.IsMustJewelInven = true;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, com.JewelInfo);
    }

    private void ExtendButtonClicked(GameObject go)
    {
        RowDataContainer.Goods.DataSegment jewelExtendGoods = TableManager.GetGoodsByCategory(GOODS_CATEGORY.JEWEL_INVENTORY_ADD)[0];
        int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(jewelExtendGoods);

        // Asks for confirmation first and checks currency only after the player confirms. If funds
        // are short, the player is offered the currency shop and no request is sent.
        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Expand_Jewel_Stash",
            jewelExtendGoods.Currency,
            extendPrice,
            new object[] { jewelExtendGoods.Count_Max },
            delegate
            {
                if( !Singleton<GameManager>.instance.NetdataManager.CheckCurrency( jewelExtendGoods.Currency, extendPrice ) )
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName( jewelExtendGoods.Currency ), Util.GetCurrencyName( jewelExtendGoods.Currency ) },
                    delegate
                    {
                        Util.ShowCurrencyShop( jewelExtendGoods.Currency );
                    }, null, true );

                    return;
                }

                LD.EFInventoryAdd.Req reqData = new LD.EFInventoryAdd.Req();
                reqData.type = 5;
                reqData.SetCallBack(ExtendCallback);

                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqData, false);
            }, null, true );
    }

    /// <summary>
    /// Applies the server's new asset totals and jewel limit. It then refreshes only the expand
    /// button and labels, not the list itself.
    /// </summary>
    private void ExtendCallback(string data)
    {
        LD.EFInventoryAdd.Ack retData = NJson.Decode<LD.EFInventoryAdd.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(retData.asset);
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitJewel(retData.size);
        ExtendButtonSet();
    }
}
