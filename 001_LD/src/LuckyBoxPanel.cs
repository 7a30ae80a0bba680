/*
 * Drives a lucky-box shop screen: the boxes on offer sit as a ring of 3D items under JewelRoot,
 * the box in front is described by labels, prices, timers and a mileage bar, and the player turns
 * the ring by click or drag and then buys. Init fetches the scene objects, SetData picks the shop
 * categories for BoxDataList, SetJewel builds one ring item and one info item per entry and turns
 * the ring to the starting box, and SetFocusData fills the UI for BoxDataList[FocusIndex].
 * BoxDataList, ItemList, JewelInfoList, RotateList and FocusIndex are matched by index and must be
 * rebuilt together. A purchase goes through ShopBuyReqByGoodsData to the server; ShopBuyCallback
 * stores the result, hides every box but the focused one and plays its opening. LuckyBoxReset runs
 * through EventListener, directly, from a countdown timer or via BuyGoodsAccLimit, and restores
 * the visuals and refreshes data and labels without rebuilding the ring.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LuckyBoxPanel : BasePanel {
    public GameObject NPC;
    public GameObject JewelCamera;
    private Animator JewelCameraAnimator;
    /// <summary>
    /// Overwritten in Init with the object the app state returns. It is the parent of every ring
    /// item, and SetJewel removes all of its children before building new ones.
    /// </summary>
    public GameObject JewelRoot; 
	/// <summary>
	/// Passed unchanged to each JewelItemRoot.SetItem, together with that item's angle around the
	/// ring.
	/// </summary>
	public float fRadius = 0.5f;
	public GameObject JewelItemRootObj;
    public GameObject MidBackObject;

    public UILabel TitleLabel;
    public UISprite TitleBGImage;
    public UILabel DescLabel;
    public UILabel FullDescLabel;

    public GameObject RewardInfoEventGroup;
    public GameObject RewardItemRoot;
    public GameObject CommonItemObj;

    public GameObject TimeGroup;
    public UILabel TimeTitleLabel;
    public UILabel TimeLabel;

    public GameObject BuyButton;
    public GameObject BuyBigButton;
    public GameObject MultiBuyButton;
    public GameObject FreeButton;

    public GameObject BuyEventGroup;
    public GameObject BuyBigEventGroup;
    public GameObject MultiBuyEventGroup;

    public UILabel BuyLabel;
    public UILabel BuyBigLabel;
    public UILabel MultiBuyLabel;
    public UILabel FreeButtonLabel;

    public UISprite BuyCostImage;
    public UISprite BuyBigCostImage;
    public UISprite MultiBuyCostImage;

    public UILabel BuyCostLabel;
    public UILabel BuyBigCostLabel;
    public UILabel MultiBuyCostLabel;

    public UILabel BuyEventLabel;
    public UILabel BuyBigEventLabel;
    public UILabel MultiBuyEventLabel;

    public GameObject MileageGroup;
    public UILabel MileageDescLabel;
    public UILabel MileageProgressLabel;
    public UISlider MileageSlider;

    public GameObject VipDescGroup;
    public UILabel VipDescLabel;

    /// <summary>
    /// Index into BoxDataList and ItemList of the box that sits in ring slot 0, the front slot at 0
    /// degrees. SetJewel, ItemOnClick, SelectLeft and SelectRight keep it in step with the items'
    /// CurrentIndex values, and every buy, help and label method reads the focused box through it.
    /// </summary>
    private int FocusIndex;
    /// <summary>
    /// One JewelInfoItem per box, created by SetJewel in BoxDataList order. LuckyBoxReset updates
    /// entry i from BoxDataList[i].
    /// </summary>
    private List<GameObject> JewelInfoList = new List<GameObject>();
	/// <summary>
	/// Shop categories shown on the ring, in the order SetData adds them. It stays empty while a
	/// VIP box draw is still pending.
	/// </summary>
	private List<RowDataContainer.ShopCategory.DataSegment> BoxDataList = new List<RowDataContainer.ShopCategory.DataSegment>();
    /// <summary>
    /// Y angle of each ring slot, indexed by slot number rather than by item. Rotations look up
    /// RotateList[newSlot] to find where an item should turn to.
    /// </summary>
    private List<float> RotateList = new List<float>();
    /// <summary>
    /// Ring objects in BoxDataList order, so ItemList[i] shows BoxDataList[i]. An item's slot is
    /// held in its JewelItemRoot.CurrentIndex and changes on rotation, while its position in this
    /// list does not.
    /// </summary>
    private List<GameObject> ItemList = new List<GameObject>();

    public GameObject JewelInfoItemObj;
    /// <summary>
    /// Starts with whatever the inspector assigns. SetJewel appends each info item, and the whole
    /// list is faded out during an opening and faded back in by LuckyBoxReset.
    /// </summary>
    public List<GameObject> DirectionHideGroupList = new List<GameObject>();

    public AudioClip SwapSound;
    /// <summary>
    /// Category type passed as Init data, used to pick the starting box. It outlives an empty
    /// BoxDataList so that VipBoxGetGoodsCallback can still apply it once the VIP draw has arrived.
    /// </summary>
    private int ReserveIndex = -1;

    /// <summary>
    /// Threshold on the horizontal drag delta. Larger moves turn the ring during the drag; smaller
    /// ones are kept for DragEnd.
    /// </summary>
    public float fDragPower = 2f;
    public AudioClip[] SingleOpenSound;
    public AudioClip[] MultiOpenSound;
    /// <summary>
    /// Horizontal delta of the last small drag event, or 0 after a fast step. DragEnd reads only
    /// its sign.
    /// </summary>
    private float LastDragPower = 0f;

    /// <summary>
    /// Hides or blanks every optional part of the info area. SetFocusData calls it first and then
    /// switches on only what the focused box needs, so nothing from the previously focused box
    /// stays visible.
    /// </summary>
    void InitPrefab()
    {
        TitleLabel.text = string.Empty;
        FullDescLabel.text = string.Empty;
        DescLabel.text = string.Empty;
        RewardInfoEventGroup.SetActive(false);
        BuyButton.SetActive(false);
        BuyBigButton.SetActive(false);
        MultiBuyButton.SetActive(false);
        FreeButton.SetActive(false);
        BuyEventGroup.SetActive(false);
        BuyBigEventGroup.SetActive(false);
        MultiBuyEventGroup.SetActive(false);
        TimeGroup.SetActive(false);
        MileageGroup.SetActive(false);
        VipDescGroup.SetActive(false);
        // Also clears the character icon that SetShowCharacter or SetVipCharacter added earlier.
        Util.RemoveAllChild(RewardItemRoot, false);
    }

    /// <summary>
    /// Wires drag input, fetches the scene objects, loads the box list and builds the ring. An int
    /// data value is a category type to focus first; any other data is ignored.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // The drag area behind the ring feeds OnDrag and DragEnd, which step the ring the same way
        // as SelectLeft and SelectRight.
        UIEventListener.Get(MidBackObject).onDrag = OnDrag;
        UIEventListener.Get(MidBackObject).onDragEnd = DragEnd;


        // The SetLuckyShopGroup notification is sent before the three lookups, and each result
        // replaces the inspector value of its field.
        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetLuckyShopGroup");
        JewelRoot = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetJewelRoot") as GameObject;
        NPC = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetJewelNPC") as GameObject;
        JewelCamera = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetJewelCamera") as GameObject;
        // Its bOnce and bTenth flags are set by ShopBuyCallback and cleared by LuckyBoxReset.
        JewelCameraAnimator = JewelCamera.GetComponent<Animator>();

        // LuckyBoxReset is also the target of the LuckyBoxReset event that the countdown timers in
        // SetFocusData trigger. Destroy removes it.
        EventListener.RegistEvent(LuckyBoxReset);
		// When a VIP draw is still pending, SetData sends the request and leaves BoxDataList
		// empty. SetJewel below then does nothing until VipBoxGetGoodsCallback runs.
		SetData();
        ReserveIndex = -1;
        // The value is compared with Category_Type in SetJewel, so it has to be a category type
        // such as GOODS_CATEGORY.LUCKY_DIA_10, not a position on the ring.
        if (data != null && data is int)
        {
            ReserveIndex = (int)data;
        }
		// ReserveIndex is passed in here rather than read inside SetJewel, because SetJewel clears
		// the field once the list is known to be non-empty.
		SetJewel(ReserveIndex);
    }
    
    /// <summary>
    /// Rebuilds the ring from BoxDataList: it removes the old objects, places one item per box at a
    /// fixed slot angle, picks the starting box and turns the ring so that box is in front, then
    /// fills the UI. ReserveFocusIndex is a category type, and -1 means no preference.
    /// </summary>
    void SetJewel(int ReserveFocusIndex = -1)
    {
        // Returning before the reset on the next lines keeps ReserveIndex set while the VIP draw
        // is pending.
        if (BoxDataList.Count == 0)
            return;

        // Cleared now that the reserved category has been received as the parameter.
        ReserveIndex = -1;
        ItemList.Clear();

        NGUITools.RemoveAllChild(JewelRoot);

        for (int i = 0; i < JewelInfoList.Count; i++)
        {
            // The info items are children of this panel, not of JewelRoot, so RemoveAllChild above
            // does not reach them.
            Destroy(JewelInfoList[i]);
        }

        RotateList.Clear();

        // Slot 0 stays at 0 degrees and the other slots spread evenly from 90 to 270. With 7 boxes
        // div is 5, so items 1 to 6 get 90, 126, 162, 198, 234 and 270. With 2 or 3 boxes div is
        // clamped to 1, giving 90, or 90 and 270.
        int div = Mathf.Max(BoxDataList.Count - 2, 1);
        for (int i = 0; i < BoxDataList.Count; i++)
        {
            GameObject item = Instantiate(JewelItemRootObj) as GameObject;
            item.name = i.ToString();

			ItemList.Add(item);

            item.transform.parent = JewelRoot.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localEulerAngles = Vector3.zero;

			// Item 0 keeps the zero angle set just above, which makes it the front slot.
			if( i != 0 )
            {
                item.transform.localEulerAngles = Variable.GetVector3(0, Mathf.Lerp(90, 270, (i - 1) / (float)div), 0);
            }

			// RotateList is filled while each item still sits in the slot equal to its list
			// position, so RotateList[k] is the angle of slot k.
			RotateList.Add(item.transform.localEulerAngles.y);

			item.GetComponent<JewelItemRoot>().SetItem(fRadius, i, item.transform.localEulerAngles.y, BoxDataList[i]);
			// The new label is shown only on the free LUCKY_GOLD and LUCKY_DIA entries, which
			// SetData adds only while a free opening is left.
			item.GetComponent<JewelItemRoot>().SetNewLabel(BoxDataList[i].Category_Type == GOODS_CATEGORY.LUCKY_GOLD || GOODS_CATEGORY.LUCKY_DIA == BoxDataList[i].Category_Type);
			item.GetComponent<JewelItemRoot>().OnClick = ItemOnClick;

			GameObject jewelinfoitem = Instantiate(JewelInfoItemObj) as GameObject;
            jewelinfoitem.transform.parent = transform;
            jewelinfoitem.transform.localScale = Vector3.one;

            // Uses the first goods row of the category, then the row chosen for the owned count,
            // then the 10-count row. TenIdx falls back to the chosen row when no 10-count row is
            // returned, and it selects the percent event flag.
            RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(BoxDataList[i].Category_Type)[0];
            RowDataContainer.Goods.DataSegment AccLimitGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstGoodsData));
            RowDataContainer.Goods.DataSegment Buy10GoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 10);
            int TenIdx = Buy10GoodsData != null ? Buy10GoodsData.Index : AccLimitGoodsData.Index;
            // The info item is tied to the ring item's ItemObj and gets the goods name plus the
            // new and event flags.
            jewelinfoitem.GetComponent<JewelInfoItem>().SetPlayer(item.GetComponent<JewelItemRoot>().ItemObj, AccLimitGoodsData.Name, BoxDataList[i].Category_Type == GOODS_CATEGORY.LUCKY_GOLD || GOODS_CATEGORY.LUCKY_DIA == BoxDataList[i].Category_Type, TableManager.IsPercentEventByLuckyBox(TenIdx));

            JewelInfoList.Add(jewelinfoitem);
            // Added so that the openings fade this info item out together with the
            // inspector-assigned objects.
            DirectionHideGroupList.Add(jewelinfoitem);
        }
        
        // Sorted as a copy, because BoxDataList itself must keep the order ItemList was built in.
        // Only the first element of the sorted copy is used.
        List<RowDataContainer.ShopCategory.DataSegment> ReverseBoxDataList = new List<RowDataContainer.ShopCategory.DataSegment>(BoxDataList);
        ReverseBoxDataList.Sort(SortByPriority);

        int FirstFocus = 0;

        List<int> OrderList = new List<int>();
        // When a category was requested it decides the focus. Otherwise the box that
        // SortByPriority ranks first does.
        if (ReserveFocusIndex != -1)
            OrderList.Add(ReserveFocusIndex);
        // SetData may have put the free LUCKY_DIA or LUCKY_GOLD entry where the 10-count entry
        // would be, so a request for the 10-count category also accepts its free counterpart.
        if (ReserveFocusIndex == GOODS_CATEGORY.LUCKY_DIA_10)
            OrderList.Add(GOODS_CATEGORY.LUCKY_DIA);
        else if (ReserveFocusIndex == GOODS_CATEGORY.LUCKY_GOLD_10)
            OrderList.Add(GOODS_CATEGORY.LUCKY_GOLD);

        // The loop does not stop at the first hit, so the last matching position wins. When
        // nothing matches, FirstFocus stays 0 and the first box, the gold entry, is in front.
        for (int i = 0; i < BoxDataList.Count; i++)
        {
            if((OrderList.Count > 0 && OrderList.Contains(BoxDataList[i].Category_Type)) || (OrderList.Count <= 0 && BoxDataList[i].Index == ReverseBoxDataList[0].Index))
            {
                FirstFocus = i;
            }
        }

        // On the first build FocusIndex is 0, so rotatenum equals FirstFocus and the ring shifts
        // that many single steps.
        if (FirstFocus != FocusIndex)
        {
            int rotatenum = FirstFocus - FocusIndex;

            FocusIndex = FirstFocus;

            // Each step moves every item one slot forward: it takes the angle and CurrentIndex of
            // the item before it, and item 0 takes those of the last item. With 3 items at 0, 90
            // and 270 degrees, one step leaves item 1 at 0, item 2 at 90 and item 0 at 270, so
            // item 1 is in front.
            for (int j = 0; j < rotatenum; j++)
            {
                // Saved before the loop because the last item is overwritten first, and item 0
                // still needs its old values at the end.
                int LastCurrentIndex = ItemList[ItemList.Count - 1].GetComponent<JewelItemRoot>().CurrentIndex;
                Vector3 LastItemAngles = ItemList[ItemList.Count - 1].transform.localEulerAngles;
                // Runs from the end so that ItemList[i - 1] is read before it is overwritten in
                // the same step.
                for (int i = ItemList.Count - 1; i >= 0; i--)
                {
                    if (i == 0)
                    {
                        ItemList[i].transform.localEulerAngles = LastItemAngles;
                        ItemList[i].GetComponent<JewelItemRoot>().CurrentIndex = LastCurrentIndex;
                    }
                    else
                    {
                        ItemList[i].transform.localEulerAngles = ItemList[i - 1].transform.localEulerAngles;
                        ItemList[i].GetComponent<JewelItemRoot>().CurrentIndex = ItemList[i - 1].GetComponent<JewelItemRoot>().CurrentIndex;
                    }

                }
            }
        }

        // Fills the info area for the box now in front.
        SetFocusData();
    }

    /// <summary>
    /// Ranking used only to choose the default front box. The order is: LUCKY_DIA, then LUCKY_GOLD,
    /// then a special box whose turn it is and whose 10-count goods pass CheckCurrency, then
    /// LUCKY_DIA_10 when its 10-count passes, then the same two checks with the 1-count goods, then
    /// LUCKY_GOLD_10, then the lower Index. Negative means A comes first.
    /// </summary>
    private int SortByPriority(RowDataContainer.ShopCategory.DataSegment A, RowDataContainer.ShopCategory.DataSegment B)
    {

        if (A == B)
            return 0;

        //럭키 젬은 무조건 안전제일
        if (A.Category_Type == GOODS_CATEGORY.LUCKY_DIA)
            return -1;
        if (B.Category_Type == GOODS_CATEGORY.LUCKY_DIA)
            return 1;

        //럭키 골드
        if (A.Category_Type == GOODS_CATEGORY.LUCKY_GOLD)
            return -1;
        if (B.Category_Type == GOODS_CATEGORY.LUCKY_GOLD)
            return 1;

        // Of the four special boxes only one wins at a time, the one matching the current 4-second
        // window, and only if the check on its 10-count goods passes. The others fall through to
        // the later rules.
        if(A.Category_Type == GOODS_CATEGORY.SPECIAL_004 || A.Category_Type == GOODS_CATEGORY.SPECIAL_009 ||
            A.Category_Type == GOODS_CATEGORY.SPECIAL_015 || A.Category_Type == GOODS_CATEGORY.SPECIAL_020)
        {
            RowDataContainer.Goods.DataSegment LimitGoodsData = TableManager.GetGoodsByCategory(A.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(LimitGoodsData.Category, 10);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                // Time.time is in seconds, so the window moves every 4 seconds and repeats every
                // 16. For example, 13.5 / 4 = 3.375 truncates to 3, and 3 % 4 = 3 selects
                // SPECIAL_020. The result depends on when the sort runs.
                int ClosedIdx = (int)(Time.time / 4f) % 4;
                switch(ClosedIdx)
                {
                    case 0:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_004)
                            return -1;
                        break;
                    case 1:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_009)
                            return -1;
                        break;
                    case 2:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_015)
                            return -1;
                        break;
                    case 3:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_020)
                            return -1;
                        break;
                }
            }
        }

        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_004 || B.Category_Type == GOODS_CATEGORY.SPECIAL_009 ||
            B.Category_Type == GOODS_CATEGORY.SPECIAL_015 || B.Category_Type == GOODS_CATEGORY.SPECIAL_020)
        {
            RowDataContainer.Goods.DataSegment LimitGoodsData = TableManager.GetGoodsByCategory(B.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(LimitGoodsData.Category, 10);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                int ClosedIdx = (int)(Time.time / 4f) % 4;
                switch (ClosedIdx)
                {
                    case 0:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_004)
                            return 1;
                        break;
                    case 1:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_009)
                            return 1;
                        break;
                    case 2:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_015)
                            return 1;
                        break;
                    case 3:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_020)
                            return 1;
                        break;
                }
            }
        }

        // LUCKY_DIA_10 outranks everything below once its 10-count goods pass the currency check.
        if (A.Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
        {
            RowDataContainer.Goods.DataSegment LimitGoodsData = TableManager.GetGoodsByCategory(A.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(LimitGoodsData.Category, 10);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                return -1;
            }
        }

        if (B.Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
        {
            RowDataContainer.Goods.DataSegment LimitGoodsData = TableManager.GetGoodsByCategory(B.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(LimitGoodsData.Category, 10);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                return 1;
            }
        }

        // Second tier: the same rotating special-box choice, now tested with the 1-count goods. A
        // special box that failed the 10-count check can still win here.
        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_004 || A.Category_Type == GOODS_CATEGORY.SPECIAL_009 ||
            A.Category_Type == GOODS_CATEGORY.SPECIAL_015 || A.Category_Type == GOODS_CATEGORY.SPECIAL_020)
        {
            RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(A.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, 1);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                int ClosedIdx = (int)(Time.time / 4f) % 4;
                switch (ClosedIdx)
                {
                    case 0:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_004)
                            return -1;
                        break;
                    case 1:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_009)
                            return -1;
                        break;
                    case 2:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_015)
                            return -1;
                        break;
                    case 3:
                        if (A.Category_Type == GOODS_CATEGORY.SPECIAL_020)
                            return -1;
                        break;
                }
            }
        }

        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_004 || B.Category_Type == GOODS_CATEGORY.SPECIAL_009 ||
            B.Category_Type == GOODS_CATEGORY.SPECIAL_015 || B.Category_Type == GOODS_CATEGORY.SPECIAL_020)
        {
            RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(B.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, 1);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                int ClosedIdx = (int)(Time.time / 4f) % 4;
                switch (ClosedIdx)
                {
                    case 0:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_004)
                            return 1;
                        break;
                    case 1:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_009)
                            return 1;
                        break;
                    case 2:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_015)
                            return 1;
                        break;
                    case 3:
                        if (B.Category_Type == GOODS_CATEGORY.SPECIAL_020)
                            return 1;
                        break;
                }
            }
        }

        // LUCKY_DIA_10 with only the 1-count goods passing the check comes after the special boxes
        // of the same tier.
        if (A.Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
        {
            RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(A.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, 1);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                return -1;
            }
        }

        if (B.Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
        {
            RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(B.Category_Type)[0];
            RowDataContainer.Goods.DataSegment BUyAbleGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, 1);
            if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(BUyAbleGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(BUyAbleGoodsData), BUyAbleGoodsData.BuyID))
            {
                return 1;
            }
        }

        //다른거 goldbox
        if (A.Category_Type == GOODS_CATEGORY.LUCKY_GOLD_10)
            return -1;
        if (B.Category_Type == GOODS_CATEGORY.LUCKY_GOLD_10)
            return 1;

        // Last resort: the lower shop-category Index first. Equal indexes compare as 0.
        if (A.Index < B.Index)
            return -1;
        if (A.Index > B.Index)
            return 1;

        return 0;
    }

	/// <summary>
	/// Chooses which categories appear and in what order. Gold always comes first and diamond
	/// second, followed by VIP when the VIP data allows it, then the four special boxes once the
	/// unlock stage is cleared. That gives 2 to 7 entries, or none while a VIP draw is pending.
	/// </summary>
	void SetData()
	{
		BoxDataList.Clear();

        //vip 체크 우선

        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_View == 1 && Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx() == -1)
        {
            //뽑기 정하기
            Singleton<GameManager>.instance.NetworkManager.VipLuckyBoxGetGoodsReq();
            // Leaves BoxDataList empty on purpose. SetJewel skips empty lists, and
            // VipBoxGetGoodsCallback builds the ring once the draw result is known.
            return;
        }

        // Free gold needs both a remaining VIP count above 0 and a cooldown that has run out.
        // Otherwise the paid LUCKY_GOLD_10 entry takes this place, and SetFocusData counts down
        // the cooldown on it.
        if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.LUCKY_GOLD) > 0 &&
            Singleton<GameManager>.instance.NetdataManager.GetFreeGoldOpenLeftTime() <= 0f)
        {
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.LUCKY_GOLD)[0]);
        }
        else
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.LUCKY_GOLD_10)[0]);

        // Free diamond only checks the remaining count. No cooldown is tested here.
        if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.LUCKY_DIA) > 0)
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.LUCKY_DIA)[0]);
        else
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.LUCKY_DIA_10)[0]);

        // The VIP box appears only when VIP_RandomBox_View is 1. By this point the draw index is
        // known, because the early return above handles the case where it is not.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_View == 1)
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.VIP_SHIP)[0]);

        // The unlock stage comes from a config parameter. It counts as cleared when its dungeon is
        // in the player's data, the stage list is long enough and that stage has at least one
        // star.
        RowDataContainer.StageInfo.DataSegment UnlockStageData = TableManager.GetStageInfoByStageID((long)TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);
        // The && chain short-circuits, so the dictionary lookup and the stages list index run only
        // after ContainsKey and the length check pass. StageOrder is 1-based, hence StageOrder -
        // 1.
        if (UnlockStageData != null && Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(UnlockStageData.DungeonID) &&
            Singleton<GameManager>.instance.NetdataManager.GetDungeon()[UnlockStageData.DungeonID].stages.Count >= UnlockStageData.StageOrder &&
            Singleton<GameManager>.instance.NetdataManager.GetDungeon()[UnlockStageData.DungeonID].stages[UnlockStageData.StageOrder - 1].stars > 0)
        {
            // All four special boxes are added together, which the rotating 4-second choice in
            // SortByPriority relies on.
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.SPECIAL_004)[0]);
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.SPECIAL_009)[0]);
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.SPECIAL_015)[0]);
            BoxDataList.Add(TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.SPECIAL_020)[0]);
        }
    }

    /// <summary>
    /// Turns the ring so that the clicked item comes to the front, going whichever way takes fewer
    /// steps. Clicks on the front item, or on an object not in ItemList, do nothing.
    /// </summary>
    public void ItemOnClick(GameObject go)
    {
        // This is the item's position in ItemList, which FocusIndex also uses. ChangeIndex below
        // is its current slot, which is the number of steps it is away from the front.
        int CurrentIndex = ItemList.IndexOf(go);
        if (CurrentIndex != -1 && CurrentIndex != FocusIndex )
        {
            int ChangeIndex = ItemList[CurrentIndex].GetComponent<JewelItemRoot>().CurrentIndex;
            // Slots up to half the ring turn one way and the rest turn the other. With 7 items Mid
            // is 3, so slots 1 to 3 step forward and slots 4 to 6 step back.
            int Mid = ItemList.Count / 2;

            // Each of the ChangeIndex steps does the same as SelectLeft: FocusIndex goes up and
            // every item's slot goes down by one, with both wrapping at RotateList.Count.
            if (ChangeIndex <= Mid)
            {
                for (int i = 0; i < ChangeIndex; i++)
                {
                    FocusIndex++;
                    if (FocusIndex >= RotateList.Count)
                    {
                        FocusIndex = 0;
                    }
                    for (int j = 0; j < ItemList.Count; j++)
                    {
                        int ItemIndex = ItemList[j].GetComponent<JewelItemRoot>().CurrentIndex;
                        ItemIndex--;
                        if (ItemIndex < 0)
                        {
                            ItemIndex = RotateList.Count - 1;
                        }
                        ItemList[j].GetComponent<JewelItemRoot>().Rotate(ItemIndex, RotateList[ItemIndex], -1);
                    }
                }
            }
            else
            {
                // The end test differs for even and odd counts, but both run Count - ChangeIndex
                // steps. With 7 items and slot 5, i goes 1, 0, which is 2 steps. With 6 items and
                // slot 5, i is 1 only, which is 1 step. Each step matches SelectRight.
                for (int i = Mid - (ChangeIndex - Mid); (ItemList.Count % 2 == 0 && i > 0) || (ItemList.Count % 2 == 1 && i >= 0); i--)
                {
                    FocusIndex--;
                    if (FocusIndex < 0)
                    {
                        FocusIndex = RotateList.Count - 1;
                    }
                    for (int j = 0; j < ItemList.Count; j++)
                    {
                        int ItemIndex = ItemList[j].GetComponent<JewelItemRoot>().CurrentIndex;
                        ItemIndex++;
                        if (ItemIndex >= RotateList.Count)
                        {
                            ItemIndex = 0;
                        }
                        ItemList[j].GetComponent<JewelItemRoot>().Rotate(ItemIndex, RotateList[ItemIndex], 1);
                    }
                }
            }

            // Refreshes the info area for the new front box before the sound plays.
            SetFocusData();

            if (SwapSound != null)
            {
                NGUITools.PlaySound(SwapSound);
            }
        }
    }

    /// <summary>
    /// Moves the ring one step: the next box in ItemList comes to the front, with FocusIndex
    /// wrapping from Count - 1 to 0. Each item is told its new slot, that slot's angle and the
    /// direction -1.
    /// </summary>
    public void SelectLeft()
    {
        FocusIndex++;
        if (FocusIndex >= RotateList.Count)
        {
            FocusIndex = 0;
        }
        for (int i = 0; i < ItemList.Count; i++)
        {
            int ChangeIndex = ItemList[i].GetComponent<JewelItemRoot>().CurrentIndex;
            ChangeIndex--;
            if (ChangeIndex < 0)
            {
                ChangeIndex = RotateList.Count - 1;
            }

            ItemList[i].GetComponent<JewelItemRoot>().Rotate(ChangeIndex, RotateList[ChangeIndex], -1);
        }

        SetFocusData();
    }

    /// <summary>
    /// Reverse of SelectLeft: FocusIndex goes down, wrapping from 0 to Count - 1, and every item
    /// moves up one slot with the direction 1.
    /// </summary>
    public void SelectRight()
    {
        FocusIndex--;
        if (FocusIndex < 0)
        {
            FocusIndex = RotateList.Count - 1;
        }
        for (int i = 0; i < ItemList.Count; i++)
        {
            int ChangeIndex = ItemList[i].GetComponent<JewelItemRoot>().CurrentIndex;
            ChangeIndex++;
            if (ChangeIndex >= RotateList.Count)
            {
                ChangeIndex = 0;
            }

            ItemList[i].GetComponent<JewelItemRoot>().Rotate(ChangeIndex, RotateList[ChangeIndex], 1);
        }

        SetFocusData();
    }

	/// <summary>
	/// Rebuilds the whole info area for BoxDataList[FocusIndex]. It starts from the blank state of
	/// InitPrefab and chooses the title art, description, free or paid buttons, prices, event
	/// badges, timers and mileage by category. It runs after every rotation and on reset.
	/// </summary>
	void SetFocusData()
	{
		// The row shown is the one GetGoodsByBuyAble_AccLimit returns for the player's owned count
		// of the category's first goods. Its name, category and mileage drive the panel.
		RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];
		RowDataContainer.Goods.DataSegment AccLimitGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstGoodsData));

        // Must come after the lookups and before anything is shown, because it hides every button
        // and group that the branches below switch back on.
        InitPrefab();

        TitleLabel.text = TextInterpretor.LDStringParser.Format(AccLimitGoodsData.Name);

        // Both countdown timers are dropped up front so that at most one runs, and only for the
        // gold or diamond box that is in front. Moving away from those boxes stops their timers.
        Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyGoldFreeLeftTime");
        Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyDiaFreeLeftTime");

        // Shows the mileage bar only for categories with SpecialMileage set.
        SetMileageData(AccLimitGoodsData);

		// Gold branch: free gold shows the free button and the remaining count, while
		// LUCKY_GOLD_10 shows a countdown plus the 1-count and 10-count buy buttons.
		if (BoxDataList [FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_GOLD ||
			BoxDataList [FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_GOLD_10)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "amber_gram_label");
            SetShowCharacter(AccLimitGoodsData);

            if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_GOLD)
            {
                FreeButton.SetActive(true);
                FreeButtonLabel.text = TableManager.ParseUICode("Free_Lucky_Summon");

                TimeGroup.SetActive(true);
                TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_8");
                // Under the free entry the time label shows the remaining VIP count as a number,
                // not a time.
                TimeLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(AccLimitGoodsData.Category).ToString();
            }
            else
            {
                TimeGroup.SetActive(true);
                TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_43");
                float LeftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.LUCKY_GOLD);
                // When free openings remain but the cooldown has not run out, SetData shows
                // LUCKY_GOLD_10, so the countdown shows that cooldown instead of the VIP wait
                // time.
                if(Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.LUCKY_GOLD) > 0)
                    LeftTime = Singleton<GameManager>.instance.NetdataManager.GetFreeGoldOpenLeftTime();

                Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyGoldFreeLeftTime");
                // When the timer ends, its callback triggers the LuckyBoxReset event. The reset
                // runs SetData again, which can switch this slot to the free gold entry.
                TimerLayer LimitTimerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((x) => EventListener.TriggerEvent("LuckyBoxReset"), "LuckyGoldFreeLeftTime", LeftTime);
                (LimitTimerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(TimeLabel, TimerLayer.FormatType.Format_HourMinuteSec);

                BuyButton.SetActive(true);
                MultiBuyButton.SetActive(true);

                // Goods bought with one press of BuyButton. The same row gives the icon, price
                // label, click handler and label text.
                RowDataContainer.Goods.DataSegment FirstBuyGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 1);
                Singleton<GameManager>.instance.UIManager.SetIcon(BuyCostImage, Util.GetCurrencyIconSpriteName(FirstBuyGoodsData.Currency));
                // The same label is reused on every focus change, so the earlier currency binding
                // is removed before the new one is set.
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyCostLabel, FirstBuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(FirstBuyGoodsData), FirstBuyGoodsData.BuyID);
                // OneBuyClick looks the goods up again from the category and count 1 at click
                // time.
                Util.RegistCurrencyButton(FirstBuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(FirstBuyGoodsData), FirstBuyGoodsData.BuyID, BuyButton, OneBuyClick);

                int BuyNum1 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstBuyGoodsData);
                // The label text code depends on whether the goods hold more than one opening, and
                // the count is inserted into the text.
                if (BuyNum1 > 1)
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2"), BuyNum1.ToString());
                }
                else
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1"), BuyNum1.ToString());
                }

                // Badge priority: a bonus text on goods that have an account limit comes first,
                // then an active discount shown as sale text with its value, then a plain bonus
                // text. An empty Bonus_Type or "0" counts as no bonus.
                if (!string.IsNullOrEmpty(FirstBuyGoodsData.Bonus_Type) && FirstBuyGoodsData.Bonus_Type != "0" && FirstBuyGoodsData.Account_Limit != 0)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(FirstBuyGoodsData.Bonus_Type);
                }
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(FirstBuyGoodsData) > 0f)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01"), Singleton<GameManager>.instance.EventManager.GetDiscountValue(FirstBuyGoodsData));

                }
                else if (!string.IsNullOrEmpty(FirstBuyGoodsData.Bonus_Type) && FirstBuyGoodsData.Bonus_Type != "0")
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(FirstBuyGoodsData.Bonus_Type);
                }

                // Same setup for the 10-count row, wired to TenBuyClick.
                RowDataContainer.Goods.DataSegment Multi10BuyGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 10);
                Singleton<GameManager>.instance.UIManager.SetIcon(MultiBuyCostImage, Util.GetCurrencyIconSpriteName(Multi10BuyGoodsData.Currency));
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(MultiBuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MultiBuyCostLabel, Multi10BuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(Multi10BuyGoodsData), Multi10BuyGoodsData.BuyID);
                Util.RegistCurrencyButton(Multi10BuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(Multi10BuyGoodsData), Multi10BuyGoodsData.BuyID, MultiBuyButton, TenBuyClick);

                int BuyNum10 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(Multi10BuyGoodsData);
                if (BuyNum10 > 1)
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2"), BuyNum10.ToString());
                }
                else
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1"), BuyNum10.ToString());
                }

                if (!string.IsNullOrEmpty(Multi10BuyGoodsData.Bonus_Type) && Multi10BuyGoodsData.Bonus_Type != "0" && Multi10BuyGoodsData.Account_Limit != 0)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(Multi10BuyGoodsData.Bonus_Type);
                }
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(Multi10BuyGoodsData) > 0f)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01"), Singleton<GameManager>.instance.EventManager.GetDiscountValue(Multi10BuyGoodsData));

                }
                else if (!string.IsNullOrEmpty(Multi10BuyGoodsData.Bonus_Type) && Multi10BuyGoodsData.Bonus_Type != "0")
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(Multi10BuyGoodsData.Bonus_Type);
                }
            }
		}
		else if (BoxDataList [FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA ||
			BoxDataList [FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA_10 ||
            BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.SPECIAL_004 || 
            BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.SPECIAL_009 ||
            BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.SPECIAL_015 ||
            BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.SPECIAL_020
            )
        {
            // Diamond and the four special boxes share this branch. Only the title art differs
            // between them, and only the diamond boxes get a free button or a countdown.
            if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA ||
                BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
            {
                Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "apple_gram_label");
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "sapphire_gram_label");
            }

            SetShowCharacter(AccLimitGoodsData);

            // Free diamond shows the button and the remaining count, as free gold does.
            if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA)
            {
                FreeButton.SetActive(true);
                FreeButtonLabel.text = TableManager.ParseUICode("Free_Lucky_Summon");

                TimeGroup.SetActive(true);
                TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_8");
                TimeLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(AccLimitGoodsData.Category).ToString();
            }
            else
            {
                // LUCKY_DIA_10 counts down the VIP diamond wait. The special boxes skip the time
                // group, and their buy buttons are set up below.
                if(BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
                {
                    TimeGroup.SetActive(true);
                    TimeTitleLabel.text = TableManager.ParseUICode("Shop_UI_43");
                    // Unlike gold, no cooldown replaces this time, because SetData shows free
                    // diamond whenever a count remains.
                    float LeftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.LUCKY_DIA);


                    Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "LuckyDiaFreeLeftTime");
                    TimerLayer LimitTimerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((x) => EventListener.TriggerEvent("LuckyBoxReset"), "LuckyDiaFreeLeftTime", LeftTime);
                    (LimitTimerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(TimeLabel, TimerLayer.FormatType.Format_HourMinuteSec);
                }

                BuyButton.SetActive(true);
                MultiBuyButton.SetActive(true);

                RowDataContainer.Goods.DataSegment FirstBuyGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 1);
                Singleton<GameManager>.instance.UIManager.SetIcon(BuyCostImage, Util.GetCurrencyIconSpriteName(FirstBuyGoodsData.Currency));
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyCostLabel, FirstBuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(FirstBuyGoodsData), FirstBuyGoodsData.BuyID);
                Util.RegistCurrencyButton(FirstBuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(FirstBuyGoodsData), FirstBuyGoodsData.BuyID, BuyButton, OneBuyClick);

                int BuyNum1 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstBuyGoodsData);
                if (BuyNum1 > 1)
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2"), BuyNum1.ToString());
                }
                else
                {
                    BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1"), BuyNum1.ToString());
                }

                if (!string.IsNullOrEmpty(FirstBuyGoodsData.Bonus_Type) && FirstBuyGoodsData.Bonus_Type != "0" && FirstBuyGoodsData.Account_Limit != 0)
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(FirstBuyGoodsData.Bonus_Type);
                }
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(AccLimitGoodsData) > 0f)
                {
                    // This branch tests and shows the discount of AccLimitGoodsData, the focused
                    // row, rather than that of FirstBuyGoodsData.
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01"), Singleton<GameManager>.instance.EventManager.GetDiscountValue(AccLimitGoodsData));

                }
                else if (!string.IsNullOrEmpty(FirstBuyGoodsData.Bonus_Type) && FirstBuyGoodsData.Bonus_Type != "0")
                {
                    BuyEventGroup.gameObject.SetActive(true);
                    BuyEventLabel.text = TextInterpretor.LDStringParser.Format(FirstBuyGoodsData.Bonus_Type);
                }

                // 10-count row for diamond and the special boxes, wired to TenBuyClick as in the
                // gold branch.
                RowDataContainer.Goods.DataSegment Multi10BuyGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 10);
                Singleton<GameManager>.instance.UIManager.SetIcon(MultiBuyCostImage, Util.GetCurrencyIconSpriteName(Multi10BuyGoodsData.Currency));
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(MultiBuyCostLabel);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MultiBuyCostLabel, Multi10BuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(Multi10BuyGoodsData), Multi10BuyGoodsData.BuyID);
                Util.RegistCurrencyButton(Multi10BuyGoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(Multi10BuyGoodsData), Multi10BuyGoodsData.BuyID, MultiBuyButton, TenBuyClick);

                int BuyNum10 = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(Multi10BuyGoodsData);
                if(BuyNum10 > 1)
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2"), BuyNum10.ToString());
                }
                else
                {
                    MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1"), BuyNum10.ToString());
                }

                if (!string.IsNullOrEmpty(Multi10BuyGoodsData.Bonus_Type) && Multi10BuyGoodsData.Bonus_Type != "0" && Multi10BuyGoodsData.Account_Limit != 0)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(Multi10BuyGoodsData.Bonus_Type);
                }
                else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(Multi10BuyGoodsData) > 0f)
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01"), Singleton<GameManager>.instance.EventManager.GetDiscountValue(Multi10BuyGoodsData));

                }
                else if (!string.IsNullOrEmpty(Multi10BuyGoodsData.Bonus_Type) && Multi10BuyGoodsData.Bonus_Type != "0")
                {
                    MultiBuyEventGroup.gameObject.SetActive(true);
                    MultiBuyEventLabel.text = TextInterpretor.LDStringParser.Format(Multi10BuyGoodsData.Bonus_Type);
                }
            }
        }
		else if (BoxDataList [FocusIndex].Category_Type == GOODS_CATEGORY.VIP_SHIP)
        {
            // The VIP box uses the big single buy button and shows the drawn reward character from
            // the server data instead of the configured character group.
            Singleton<GameManager>.instance.UIManager.SetIcon(TitleBGImage, "magenta_gram_label");

            DescLabel.text = LDStringWrapper.GoodsDescriptionParse(AccLimitGoodsData);
            VipDescGroup.SetActive(true);
            VipDescLabel.text = TableManager.ParseUICode("VIP_BOX_UI_1");

            SetVipCharacter();

            BuyBigButton.SetActive(true);

            // The price comes from the goods index the VIP draw set in the net data, not from the
            // focused row.
            RowDataContainer.Goods.DataSegment GoodsData = TableManager.GetGoodsByIndex(Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx());
            Singleton<GameManager>.instance.UIManager.SetIcon(BuyBigCostImage, Util.GetCurrencyIconSpriteName(GoodsData.Currency));
            Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyBigCostLabel);
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyBigCostLabel, GoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(GoodsData), GoodsData.BuyID);
            // The button's existing onClick delegates are cleared before RegistCurrencyButton
            // attaches OneBuyClick.
            BuyBigButton.GetComponent<UIButton>().onClick.Clear();
            // ShopBuyReqByGoodsData swaps in the drawn VIP goods index, so OneBuyClick's 1-count
            // lookup only supplies the category here.
            Util.RegistCurrencyButton(GoodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(GoodsData), GoodsData.BuyID, BuyBigButton, OneBuyClick, null, 14);

            int BuyNum = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(GoodsData);
            if (BuyNum > 1)
            {
                BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_2"), BuyNum.ToString());
            }
            else
            {
                BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Box_Button_1"), BuyNum.ToString());
            }

            // Same badge priority as the other branches, tested on the drawn goods, with the
            // discount taken from the focused row.
            if (!string.IsNullOrEmpty(GoodsData.Bonus_Type) && GoodsData.Bonus_Type != "0" && GoodsData.Account_Limit != 0)
            {
                BuyEventGroup.gameObject.SetActive(true);
                BuyEventLabel.text = TextInterpretor.LDStringParser.Format(GoodsData.Bonus_Type);
            }
            else if (Singleton<GameManager>.instance.EventManager.GetDiscountRate(AccLimitGoodsData) > 0f)
            {
                BuyEventGroup.gameObject.SetActive(true);
                BuyEventLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Sale_Event_UI_01"), Singleton<GameManager>.instance.EventManager.GetDiscountValue(AccLimitGoodsData));

            }
            else if (!string.IsNullOrEmpty(GoodsData.Bonus_Type) && GoodsData.Bonus_Type != "0")
            {
                BuyEventGroup.gameObject.SetActive(true);
                BuyEventLabel.text = TextInterpretor.LDStringParser.Format(GoodsData.Bonus_Type);
            }
        }
    }

    /// <summary>
    /// Shows the box description. When the 10-count goods have a show-character group, it also
    /// shows one character icon from that group with name and count hidden, and an event marker.
    /// </summary>
    void SetShowCharacter(RowDataContainer.Goods.DataSegment goodsData)
    {
        RowDataContainer.Goods.DataSegment Multi10BuyGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(goodsData.Category, 10);
        // If no 10-count row is returned, the passed row's index is used for the lookup instead.
        int TenIdx = Multi10BuyGoodsData != null ? Multi10BuyGoodsData.Index : goodsData.Index;
        int GrpIdx = (int)TableManager.GetShowCharGrpByLuckyBox(TenIdx);
        // -1 means no character to show, so the long description label is used instead of the
        // short one beside the icon.
        if(GrpIdx == -1)
        {
            FullDescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
        }
        else
        {
            DescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
            // Cleared first so that a second call does not add a second icon.
            Util.RemoveAllChild(RewardItemRoot, false);
            GameObject gObj = NGUITools.AddChild(RewardItemRoot, CommonItemObj);
            Common_Item commonItem = gObj.GetComponent<Common_Item>();
            commonItem.SetCurrency(CURRENCY_TYPE.CHARACTER, 0, GrpIdx, true);
            commonItem.GetComponent<Common_Item>().itemNameGroup.SetActive(false);
            commonItem.GetComponent<Common_Item>().itemCountGroup.SetActive(false);
            UIEventListener.Get(commonItem.gameObject).onClick = ComomnItemOnClick;

            // The event marker shows only when this group counts as an event character for the
            // box.
            RewardInfoEventGroup.SetActive(TableManager.IsEventCharGrpByLuckyBox(TenIdx, GrpIdx));
        }
    }

    /// <summary>
    /// Fills the mileage bar for a category whose shop data has SpecialMileage. The target value is
    /// a global config parameter shared by every category.
    /// </summary>
    void SetMileageData(RowDataContainer.Goods.DataSegment goodsData)
    {
        RowDataContainer.ShopCategory.DataSegment CategoryData = TableManager.GetShopCategoryByCategoryType(goodsData.Category)[0];
        if(CategoryData.SpecialMileage != 0)
        {
            MileageGroup.SetActive(true);
            // For example, a need value of 100 and a stored mileage of 30 give the text "30/100"
            // and a slider value of 30 / 100 = 0.3.
            int SpecialMileageValue = (int)TableManager.GetFixCByParameter("SHOP_SPECIALMILEAGE_NEED_VALUE").Value;
            MileageDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Altar_UI_04"), SpecialMileageValue);

            MileageProgressLabel.text = Singleton<GameManager>.instance.NetdataManager.GetLuckyBoxMileage(goodsData.Category).ToString() + "/" + SpecialMileageValue.ToString();

            float CharacterMileage = (float)Singleton<GameManager>.instance.NetdataManager.GetLuckyBoxMileage(goodsData.Category) / (float)SpecialMileageValue;
            MileageSlider.value = CharacterMileage;
        }
    }

    /// <summary>
    /// Event handler for the result of a VIP draw request. If the ring was never built because the
    /// draw was pending, it builds it now with the focus requested in Init. Otherwise it only
    /// refreshes the VIP reward icon.
    /// </summary>
    void VipBoxGetGoodsCallback()
    {
        if(BoxDataList.Count == 0)
        {
            SetData();
            // ReserveIndex still holds the category passed to Init, because the empty-list return
            // in SetJewel skipped its reset.
            SetJewel(ReserveIndex);
        }
        else
        {
            SetVipCharacter();
        }
    }

    /// <summary>
    /// Shows the character from the stored VIP box draw, along with its event marker. Non-character
    /// rewards are skipped, and a missing or empty list leaves the reward area empty.
    /// </summary>
    void SetVipCharacter()
    {
        Util.RemoveAllChild(RewardItemRoot, false);
        List<LD.EFShopGetGoods.Ack.Goods> RewardList = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoListByCategoryType(GOODS_CATEGORY.VIP_SHIP);
        if (RewardList == null || RewardList.Count == 0)
            return;

        for (int i = 0; i < RewardList.Count; i++)
        {
            if (RewardList[i].type != CURRENCY_TYPE.CHARACTER)
                continue;

            GameObject gObj = NGUITools.AddChild(RewardItemRoot, CommonItemObj);
            gObj.GetComponent<Common_Item>().SetCurrency(RewardList[i].type, 0, RewardList[i].value, false);
            gObj.GetComponent<Common_Item>().itemNameGroup.SetActive(false);
            gObj.GetComponent<Common_Item>().itemCountGroup.SetActive(false);
            UIEventListener.Get(gObj).onClick = ComomnItemOnClick;

            RewardInfoEventGroup.SetActive(TableManager.IsEventCharGrpByLuckyBox(RewardList[i].idx, RewardList[i].value));
            // Only the first character reward gets an icon.
            break;
        }
    }

	/// <summary>
	/// Opens the help for the focused box. The gold, diamond and other boxes each pass their own
	/// help id, and VIP opens the VIP box help panel with the category as data.
	/// </summary>
	public void SelectHelp()
	{
        if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_GOLD ||
            BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_GOLD_10)
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(8);
        }
        else if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA ||
            BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA_10)
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(9);
        }
        else if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.VIP_SHIP)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, BoxDataList[FocusIndex].Category_Type);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(19);
        }
    }

    /// <summary>
    /// The time label responds only on the VIP box, where it opens the same VIP help panel.
    /// </summary>
    public void SelectTimeLabel()
    {
        if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.VIP_SHIP)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, BoxDataList[FocusIndex].Category_Type);
        }
    }

    /// <summary>
    /// Gathers the mileage character groups of the focused box's 10-count goods and opens the
    /// character help popup with them as an int array. The index lookup is the same as in SetJewel.
    /// </summary>
    public void SelectMileageList()
    {
        RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];
        RowDataContainer.Goods.DataSegment AccLimitGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstGoodsData));
        RowDataContainer.Goods.DataSegment Buy10GoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 10);
        int TenIdx = Buy10GoodsData != null ? Buy10GoodsData.Index : AccLimitGoodsData.Index;

        List<int> GroupIndexList = new List<int>();
        long[] TempGroupIndex = TableManager.GetMileageCharGrpArray(TenIdx);
        for (int i = 0; i < TempGroupIndex.Length; i++)
            GroupIndexList.Add((int)TempGroupIndex[i]);

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKYBOX_CHARACTER_HELP_POPUP_PANEL, GroupIndexList.ToArray());
    }

    /// <summary>
    /// Buys the 1-count goods of the focused category, looked up again at click time so that the
    /// current purchase limit applies.
    /// </summary>
    public void OneBuyClick(GameObject go)
    {
        ShopBuyReqByGoodsData(Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(BoxDataList[FocusIndex].Category_Type, 1));
    }

    /// <summary>
    /// Buys the 10-count goods of the focused category.
    /// </summary>
    public void TenBuyClick(GameObject go)
    {
        ShopBuyReqByGoodsData(Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(BoxDataList[FocusIndex].Category_Type, 10));
    }

    /// <summary>
    /// Free opening of the focused box. While a tutorial restricts the gold or diamond button, a
    /// click on that box is ignored.
    /// </summary>
    public void FreeBuyClick()
    {
        if (BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_GOLD
            && !Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON))
            return;
        if( BoxDataList[FocusIndex].Category_Type == GOODS_CATEGORY.LUCKY_DIA
            && !Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_DIA_BUTTON))
            return;

        // The same row SetFocusData showed is chosen from the owned count, and it is sent as a
        // normal buy request.
        RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(BoxDataList[FocusIndex].Category_Type)[0];
        RowDataContainer.Goods.DataSegment AccLimitGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstGoodsData));
        ShopBuyReqByGoodsData(AccLimitGoodsData);
    }

    /// <summary>
    /// Sends the buy request for one goods row. The server reply is handled by ShopBuyCallback.
    /// </summary>
    public void ShopBuyReqByGoodsData(RowDataContainer.Goods.DataSegment goodsData)
    {
        // With no VIP draw stored, nothing is bought. A new draw is requested, a message is shown,
        // and VipBoxGetGoodsCallback refreshes the panel later.
        if (goodsData.Category == GOODS_CATEGORY.VIP_SHIP && Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx() == -1)
        {
            //이거면 뽑기 정하기
            Singleton<GameManager>.instance.NetworkManager.VipLuckyBoxGetGoodsReq();
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("VIP_Store_Reset");
            return;
        }

        LD.EFShopBuyGoods.Req message = new LD.EFShopBuyGoods.Req();

        message.category = goodsData.Category;
        message.idx = goodsData.Index;
        // For the VIP box the request carries the drawn goods index instead of the row's own
        // index.
        if (goodsData.Category == GOODS_CATEGORY.VIP_SHIP)
            message.idx = Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxGoodsIdx();

        // The callback receives the raw reply text, which ShopBuyCallback decodes.
        message.SetCallBack(ShopBuyCallback);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, message);
    }

    /// <summary>
    /// Applies a successful purchase and starts the opening: it stores limits, rewards, VIP items,
    /// assets, sold goods and mileage from the reply, then blocks input, hides the buttons and info
    /// items, and opens the focused box. LuckyBoxReset undoes the visual changes.
    /// </summary>
    void ShopBuyCallback(string data)
    {
        LD.EFShopBuyGoods.Ack ack = NJson.Decode<LD.EFShopBuyGoods.Ack>(data);

        // All net data is updated before anything is animated, so the reset that follows the
        // opening reads the new counts, limits and mileage.
        Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(ack.category, ack.idx, ack.limit);

        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains, 0, ack.category, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.basic, 0, ack.category, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
        Singleton<GameManager>.instance.NetdataManager.SellGoodsInfo(ack.category, ack.idx);
        Singleton<GameManager>.instance.NetdataManager.SetLuckyBoxMileage(ack.category, ack.specialMileage);

        // The free gold open time is stored only while free gold openings remain. It feeds the
        // cooldown that SetData and SetFocusData check.
        if (ack.category == GOODS_CATEGORY.LUCKY_GOLD && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(ack.category) > 0 )
        {
            Singleton<GameManager>.instance.NetdataManager.SetAccLimitGoldBoxOpenTime(ack.boxOpen);
        }

        // After a diamond purchase a local notification is scheduled for the remaining VIP diamond
        // wait, truncated to whole seconds.
        if (ack.category == GOODS_CATEGORY.LUCKY_DIA)
        {
            int LeftSec = (int)Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(ack.category);
            Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_4"), TableManager.ParseUICode("Local_Push_Desc_4"), LeftSec, 2);
        }

        // Blocks input for the opening. This panel does not close the block itself.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);

        // The buttons are switched off directly. InitPrefab leaves them off until SetFocusData
        // shows them again.
        BuyButton.SetActive(false);
        BuyBigButton.SetActive(false);
        MultiBuyButton.SetActive(false);
        FreeButton.SetActive(false);

        // Fades out the info items and the inspector-assigned objects over 0.5 seconds.
        // LuckyBoxReset fades them back in.
        for (int i = 0; i < DirectionHideGroupList.Count; i++)
        {
            TweenAlpha.Begin(DirectionHideGroupList[i], 0.5f, 0f);
        }

        // The opened item is found by RealIndex equal to FocusIndex. Every other item hides over
        // 0.5 seconds.
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemList[i].GetComponent<JewelItemRoot>().RealIndex == FocusIndex)
            {
                // The reward total picks the animation. One gained asset with no other entries
                // gives 1 and the single opening. Ten gained items plus one basic asset give 11
                // and the multi opening. A total of 0 also takes the multi branch.
                int count = ack.gains.assets.Count + ack.gains.items.Count + ack.gains.jewels.Count + ack.basic.assets.Count + ack.basic.items.Count + ack.basic.jewels.Count;
                ItemList[i].GetComponent<JewelItemRoot>().Open(count, ack);
                // The NPC trigger and the camera flag are chosen together, so the camera and the
                // NPC play the same kind of opening.
                if (count == 1)
                {
                    NPC.GetComponent<Animator>().SetTrigger("Once");
                    JewelCameraAnimator.SetBool("bOnce", true);
                    for (int j = 0; j < SingleOpenSound.Length; j++)
                    {
                        if (SingleOpenSound[j] != null)
                        {
                            NGUITools.PlaySound(SingleOpenSound[j]);
                        }
                    }
                }
                else
                {
                    NPC.GetComponent<Animator>().SetTrigger("Tenth");
                    JewelCameraAnimator.SetBool("bTenth", true);
                    for (int j = 0; j < MultiOpenSound.Length; j++)
                    {
                        if (MultiOpenSound[j] != null)
                        {
                            NGUITools.PlaySound(MultiOpenSound[j]);
                        }
                    }
                }
            }
            else
            {
                // Only the focused box stays on screen during its opening.
                ItemList[i].GetComponent<JewelItemRoot>().Hide(0.5f);
            }
        }
    }

    /// <summary>
    /// Brings the panel back after an opening or when a countdown ends. It fades the hidden objects
    /// back in, clears the camera flags, reloads the box list and the front box's UI, then shows
    /// every ring item again and refreshes its labels in place. The ring objects are reused and are
    /// not rebuilt.
    /// </summary>
    public void LuckyBoxReset()
    {
        for (int i = 0; i < DirectionHideGroupList.Count; i++)
        {
            // A 0.1-second fade back in, against the 0.5 seconds used to hide them.
            TweenAlpha.Begin(DirectionHideGroupList[i], 0.1f, 1f);
        }

        // Both flags are cleared whichever opening played.
        JewelCameraAnimator.SetBool("bTenth", false);
        JewelCameraAnimator.SetBool("bOnce", false);

        // SetData may now put a different entry in the gold or diamond slot, for example the free
        // gold box once its cooldown has run out. The existing ring items keep their positions and
        // only their labels follow.
        SetData();
        SetFocusData();

        // Pairs ItemList[i] and JewelInfoList[i] with BoxDataList[i], relying on SetData producing
        // the same order as when the ring was built.
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].GetComponent<JewelItemRoot>().Show();
            ItemList[i].GetComponent<JewelItemRoot>().SetNewLabel(BoxDataList[i].Category_Type == GOODS_CATEGORY.LUCKY_GOLD || GOODS_CATEGORY.LUCKY_DIA == BoxDataList[i].Category_Type);

            RowDataContainer.Goods.DataSegment FirstGoodsData = TableManager.GetGoodsByCategory(BoxDataList[i].Category_Type)[0];
            RowDataContainer.Goods.DataSegment AccLimitGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(FirstGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(FirstGoodsData));
            RowDataContainer.Goods.DataSegment Buy10GoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(AccLimitGoodsData.Category, 10);
            int TenIdx = Buy10GoodsData != null ? Buy10GoodsData.Index : AccLimitGoodsData.Index;

            JewelInfoList[i].GetComponent<JewelInfoItem>().SetNewLabel(BoxDataList[i].Category_Type == GOODS_CATEGORY.LUCKY_GOLD || GOODS_CATEGORY.LUCKY_DIA == BoxDataList[i].Category_Type, TableManager.IsPercentEventByLuckyBox(TenIdx));
        }
    }

    /// <summary>
    /// Turns the ring during a drag. Each drag event whose horizontal move exceeds fDragPower steps
    /// once, so one fast swipe can step several times. Smaller moves only record their delta for
    /// DragEnd.
    /// </summary>
    void OnDrag(GameObject go, Vector2 vDelta)
    {
        // A leftward move, where x is negative, calls SelectRight and a rightward move calls
        // SelectLeft.
        if (Mathf.Abs(vDelta.x) > fDragPower)
        {
            LastDragPower = 0f;
            if (vDelta.x < 0f)
                SelectRight();
            else
                SelectLeft();
        }
        else
        {
            // Only the most recent small delta is kept, so the direction of the drag's last slow
            // movement decides the step in DragEnd.
            LastDragPower = vDelta.x;
        }
    }

    void DragEnd(GameObject go)
    {
        // LastDragPower is 0 after a fast drag or after no motion, and 0 steps nothing.
        if (LastDragPower < 0f)
            SelectRight();
        else if (LastDragPower > 0f)
            SelectLeft();

        // Cleared so the next drag starts without a leftover direction.
        LastDragPower = 0f;
    }

    /// <summary>
    /// Opens the asset tooltip of a clicked reward icon. Clicks on a null object or on one without
    /// Common_Item are ignored.
    /// </summary>
    void ComomnItemOnClick(GameObject go)
    {
        if (go == null)
            return;

        if (go.GetComponent<Common_Item>() == null)
            return;

        go.GetComponent<Common_Item>().ShowAssetInfoTooltip();
    }

    /// <summary>
    /// Event handler that treats a purchase-limit update as a reason to run the full reset.
    /// </summary>
    void BuyGoodsAccLimit()
    {
        LuckyBoxReset();
    }

    /// <summary>
    /// Registers the VIP draw and purchase-limit handlers. LuckyBoxReset is registered in Init.
    /// </summary>
    public override void Start()
    {
        base.Start();

        EventListener.RegistEvent(VipBoxGetGoodsCallback);
        EventListener.RegistEvent(BuyGoodsAccLimit);
    }

    /// <summary>
    /// Removes the three handlers registered in Init and Start, so that none of them runs for this
    /// panel after it is destroyed.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        EventListener.RemoveEvent(VipBoxGetGoodsCallback);
        EventListener.RemoveEvent(LuckyBoxReset);
        EventListener.RemoveEvent(BuyGoodsAccLimit);
    }
}
