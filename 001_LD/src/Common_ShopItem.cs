/*
 * Fills one shop slot widget from either a goods table row (SetShopItemByGoodsData) or a server
 * goods entry (SetShopItemByGoodsInfo), or turns it into an add-slot purchase button (SetAddSlot).
 * Each entry point first calls Init to hide optional groups, restore default tints and null the
 * three data fields, then stores its source and, for kind or type 5, looks up the matching
 * item-list row. SetName, SetIcon, SetCurrency, SetTag, SetAttribute and SetSold then branch on
 * whichever of goodsData, goodsInfo and itemListData is non-null, checking goodsData before
 * goodsInfo. Two handlers registered in Awake and removed in OnDestroy redraw the slot when a
 * goods update or the in-app price list arrives.
 */
using UnityEngine;
using TextInterpretor;

/// <summary>
/// The widget references are assigned in the inspector; meterialIconSprite is the only one
/// null-checked before use, and the others used here are dereferenced without checks.
/// </summary>
public class Common_ShopItem : MonoBehaviour {

    public UISprite outlineBgSprite;
    public UISprite itemIconBgSprite;
    public UISprite itemIconSprite;
    public UISprite meterialIconSprite;
    public UILabel itemCountSprite;

    public UILabel nameNormalLabel;
    public UILabel nameGradientLabel;

    public UISprite currencyIconSprite;
    public UILabel currencyCountLabel;

    public GameObject currencySaleGroup;
    public GameObject currencySaleOriginLabel;
    public GameObject currencySaleCurLabel;

    public GameObject selectGroup;

    public GameObject soldGroup;
    public GameObject attributeGroup;
    public UISprite attributeBgSprite;
    public UISprite attributeIconSprite;

    public GameObject tagGroup;
    public UISprite tagIconSprite;
    public UILabel tagLabel;

    /// <summary>
    /// Init nulls these three fields, and each entry point then fills goodsData or goodsInfo but
    /// not both, so the Set* helpers can tell the source by which one is non-null; itemListData is
    /// filled only for kind or type 5.
    /// </summary>
    [HideInInspector]
    public RowDataContainer.ItemList.DataSegment itemListData = null;
    [HideInInspector]
    public RowDataContainer.Goods.DataSegment goodsData = null;
    [HideInInspector]
    public LD.EFShopGetGoods.Ack.Goods goodsInfo = null;

    /// <summary>
    /// Returns the slot to a blank state so nothing from a previously shown item remains: hides
    /// both name labels, the icon background, the sale, attribute, sold and tag groups, restores
    /// the white tints that SetName, SetIcon and SetAddSlot change, and shows the price label
    /// again. It must run before the data fields are assigned, because it nulls them.
    /// </summary>
    void Init()
    {
        nameNormalLabel.gameObject.SetActive(false);
        nameNormalLabel.color = Color.white;
        nameGradientLabel.gameObject.SetActive(false);
        itemIconBgSprite.gameObject.SetActive(false);
        itemIconBgSprite.color = Color.white;
        itemIconSprite.color = Color.white;
        currencySaleGroup.SetActive(false);
        currencyCountLabel.gameObject.SetActive(true);
        attributeGroup.SetActive(false);
        soldGroup.SetActive(false);
        tagGroup.SetActive(false);
        
        if(meterialIconSprite != null)
        {
            meterialIconSprite.gameObject.SetActive(false);
        }
        
        itemListData = null;
        goodsData = null;
        goodsInfo = null;

        itemCountSprite.text = string.Empty;
    }

    /// <summary>
    /// Shows a goods table row. Because goodsInfo stays null, SetSold with its default argument
    /// changes nothing and the sold group stays hidden from Init, and no count text is written.
    /// </summary>
    public virtual void SetShopItemByGoodsData(RowDataContainer.Goods.DataSegment _goodsData)
    {
        Init();
        goodsData = _goodsData;

        // Only kind 5 rows get an item-list row, looked up by the row's ID; for other kinds
        // itemListData stays null and SetIcon falls through to the currency-style icon.
        if(goodsData.Kind == 5)
        {
            itemListData = TableManager.GetItemListByItemID(goodsData.ID);
        }

        // SetName and SetIcon both read itemListData, so the lookup above has to come before them.
        SetName();
        SetIcon();
        SetCurrency();
        SetTag();
        SetAttribute();
        SetSold();
    }

    /// <summary>
    /// Shows a server goods entry; UpdateGoodsInfo also redraws through this method when fresh data
    /// for the same idx arrives.
    /// </summary>
    public void SetShopItemByGoodsInfo(LD.EFShopGetGoods.Ack.Goods _goodsInfo)
    {
        Init();
        goodsInfo = _goodsInfo;

        // For type 5 the entry's value is used as the item ID.
        if(goodsInfo.type == 5)
        {
            itemListData = TableManager.GetItemListByItemID(goodsInfo.value);
        }

        SetName();
        SetIcon();
        SetCurrency();
        SetTag();
        SetAttribute();
        SetSold();

        if(goodsInfo != null)
        {
            // Init cleared this label; a count of 3 produces the text "x 3".
            itemCountSprite.text = "x " + goodsInfo.count.ToString();
        }
    }

    void Awake()
    {
        // Registered on Awake rather than when data is set, so a slot receives broadcasts even
        // before it is filled; UpdateGoodsInfo returns early while goodsInfo is null.
        EventListener.RegistEvent(UpdateGoodsInfo);
        EventListener.RegistEvent(UpdateInAppList);
    }

    void OnDestroy()
    {
        // Pairs each RegistEvent from Awake with a RemoveEvent for the same handler.
        EventListener.RemoveEvent(UpdateGoodsInfo);
        EventListener.RemoveEvent(UpdateInAppList);
    }

    /// <summary>
    /// Table rows of kind 5 use the plain label, tinted by the item color of the item-list row's
    /// ItemSubType; other table kinds use the gradient label. Server entries use the gradient label
    /// with a name from Util.GetCurrencyName for the entry's type and value.
    /// </summary>
    void SetName()
    {
        if(goodsData != null)
        {
            if(goodsData.Kind == 5) // Item
            {
                nameNormalLabel.gameObject.SetActive(true);
                nameNormalLabel.text = LDStringParser.Format(goodsData.Name);

                if(itemListData != null)
                {
                    // When no ItemColor row matches, the label keeps the white set by Init.
                    RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemListData.ItemSubType);
                    if(colorData != null)
                        nameNormalLabel.color = Util.GetItemColor(colorData);
                }
            }
            else
            {
                nameGradientLabel.gameObject.SetActive(true);
                nameGradientLabel.text = LDStringParser.Format(goodsData.Name);
            }
        }
        else if(goodsInfo != null)
        {
            nameGradientLabel.gameObject.SetActive(true);
            nameGradientLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);

            if(goodsInfo.type == 5)
            {
                RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemListData.ItemSubType);
                if(colorData != null)
                    nameNormalLabel.color = Util.GetItemColor(colorData);
            }
        }
    }

    /// <summary>
    /// Picks among three icon styles: item rows (itemListData set) get a gray panel, an item-color
    /// background and a 90x90 icon; table rows without an item get the currency style from
    /// SetIconFunc, after which the row's own Icon replaces the icon SetIconFunc set; server
    /// entries get the currency style only.
    /// </summary>
    void SetIcon()
    {
        if(itemListData != null)
        {
            GameManager.instance.UIManager.SetIcon(outlineBgSprite, "gray_gradient_pannel");

            // 컬러 및 희귀도 별 외각 표시(ItemColor 에 별도 테이블 있음)
            RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemListData.ItemSubType);
            if(colorData != null)
            {
                itemIconBgSprite.gameObject.SetActive(true);
                GameManager.instance.UIManager.SetIcon(itemIconBgSprite, "material_bg_02");
                itemIconBgSprite.color = Util.GetItemColor(colorData);
            }

            // A table row supplies its own Icon; a server entry falls back to the item-list row's
            // Image.
            if(goodsData != null)
            {
                GameManager.instance.UIManager.SetIcon(itemIconSprite, goodsData.Icon);
            }
            else
            {
                GameManager.instance.UIManager.SetIcon(itemIconSprite, itemListData.Image);
            }
            itemIconSprite.width = 90;
            itemIconSprite.height = 90;

            if(meterialIconSprite != null)
            {
                // The material marker is shown exactly when the item-list row's Piece flag is
                // true.
                meterialIconSprite.gameObject.SetActive(itemListData.Piece);
            }
        }
        else if(goodsData != null)
        {
            SetIconFunc(goodsData.Kind, GetCurrencyIcon(goodsData.Kind, goodsData.ID));
            GameManager.instance.UIManager.SetIcon(itemIconSprite, goodsData.Icon);
        }
        else if(goodsInfo != null)
        {
            // Energy uses a fixed lobby icon instead of the GetCurrencyIcon lookup.
            if(goodsInfo.type == CURRENCY_TYPE.ENERGY)
            {
                SetIconFunc(goodsInfo.type, "icon_energy_lobby");
            }
            else
            {
                SetIconFunc(goodsInfo.type, GetCurrencyIcon(goodsInfo.type, goodsInfo.value));
            }
        }
    }

    /// <summary>
    /// EXP gets a gray panel and a 98x98 icon with no background; every other type gets a blue
    /// panel and a tinted frame behind a 59x53 icon.
    /// </summary>
    void SetIconFunc(int currencyType, string IconName)
    {
        if(currencyType == CURRENCY_TYPE.EXP)
        {
            GameManager.instance.UIManager.SetIcon(outlineBgSprite, "gray_gradient_pannel");
            GameManager.instance.UIManager.SetIcon(itemIconSprite, IconName);
            itemIconSprite.width = 98;
            itemIconSprite.height = 98;
        }
        else
        {
            GameManager.instance.UIManager.SetIcon(outlineBgSprite, "blue_gradient_pannel");

            itemIconBgSprite.gameObject.SetActive(true);
            GameManager.instance.UIManager.SetIcon(itemIconBgSprite, "twinkle_frame");
            itemIconBgSprite.color = Variable.GetColor(0f, 0.6f, 0.8745098f);
            GameManager.instance.UIManager.SetIcon(itemIconSprite, IconName);
            itemIconSprite.width = 59;
            itemIconSprite.height = 53;
        }
    }

    /// <summary>
    /// Real-cash prices come from the in-app list, so when that list arrives only the price needs
    /// redrawing.
    /// </summary>
    void UpdateInAppList()
    {
        SetCurrency();
    }

    /// <summary>
    /// For table rows the price is either the NetdataManager price in the row's currency or, for
    /// REAL_CASH, the store currency and price from the in-app list keyed by the row's Index; while
    /// that list is null or lacks the key the label stays empty until UpdateInAppList redraws it.
    /// Server entries carry their own currency and price.
    /// </summary>
    void SetCurrency()
    {
        if(goodsData != null)
        {
            GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency));
            if(goodsData.Currency != CURRENCY_TYPE.REAL_CASH)
            {
                GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(goodsData));
            }
            else
            {
                Debug.Log("SetCurrency : goodsData.Index - " + goodsData.Index + " = " + (GameManager.instance.NetdataManager.GetInAppItemList() != null && GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index)));
                if(GameManager.instance.NetdataManager.GetInAppItemList() != null && GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index))
                {
                    Debug.Log("currency_symbol - " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency_symbol 
                        + " , price - " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price); 
                    // The text is the currency, a space, then the price, so currency "USD" and
                    // price "0.99" show "USD 0.99"; currency_symbol is only logged.
                    currencyCountLabel.text = GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency + " " 
                        + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price;
                }
                else
                {
                    currencyCountLabel.text = string.Empty;
                }
            }
        }
        else if(goodsInfo != null)
        {
            GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.currency));
            GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);
        }
    }

    /// <summary>
    /// Only table rows get a tag: categories 2 and 4 each set a tag icon and a localized UI string,
    /// and other categories and server entries leave the group hidden by Init.
    /// </summary>
    void SetTag()
    {
        if(goodsData != null)
        {
            if(goodsData.Category == 2) // Sale
            {
                tagGroup.SetActive(true);
                GameManager.instance.UIManager.SetIcon(tagIconSprite, "icon_flat_tag");
                tagLabel.text = TableManager.ParseUICode("Shop_UI_26");
            }
            else if(goodsData.Category == 4)
            {
                tagGroup.SetActive(true);
                GameManager.instance.UIManager.SetIcon(tagIconSprite, "icon_gift_tag");
                tagLabel.text = TableManager.ParseUICode("Shop_UI_28");
            }
        }
    }

    /// <summary>
    /// Only server entries of SOUL_STONE or CHARACTER type show an attribute icon, taken from an
    /// LDCharacterProperty built from the entry's value and cast to ATTRIBUTE.
    /// </summary>
    void SetAttribute()
    {
        attributeGroup.SetActive(false);
        if(goodsInfo != null)
        {
            if(goodsInfo.type == CURRENCY_TYPE.SOUL_STONE || goodsInfo.type == CURRENCY_TYPE.CHARACTER)
            {
                attributeGroup.SetActive(true);
                LDCharacterProperty attribute = new LDCharacterProperty(goodsInfo.value);
                GameManager.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)attribute.Attribute));
            }
        }
    }

    /// <summary>
    /// With the default -1 the state comes from goodsInfo.sold, where 1 means sold, and nothing
    /// changes when there is no goodsInfo; any other argument is compared with 1 directly, so
    /// SetSold(1) shows the overlay and SetSold(0) hides it.
    /// </summary>
    public void SetSold(int sold = -1)
    {
        if(sold == -1)
        {
            if(goodsInfo != null)
                soldGroup.SetActive(goodsInfo.sold == 1);
        }
        else
            soldGroup.SetActive(sold == 1);
    }

    public void SetSelect(bool isSelect)
    {
        selectGroup.SetActive(isSelect);
    }

    /// <summary>
    /// DIA and FREE_DIA share one diamond sprite; other types are passed to Util with the value
    /// cast to int, so only values within int range pass through unchanged.
    /// </summary>
    string GetCurrencyIcon(int currencyType, long value)
    {
        switch(currencyType)
        {
            case CURRENCY_TYPE.DIA:
            case CURRENCY_TYPE.FREE_DIA:
                return "icon_market_diamond_01";
            default:
                return Util.GetCurrencyIconSpriteName(currencyType, (int)value);
        }
    }

    /// <summary>
    /// Receives a broadcast goods entry; only a slot already showing an entry with the same idx
    /// redraws, rerunning Init and every Set* step through SetShopItemByGoodsInfo.
    /// </summary>
    void UpdateGoodsInfo(object _goodsInfo)
    {
        if(goodsInfo == null)
            return;

        LD.EFShopGetGoods.Ack.Goods updateGoodsInfo = _goodsInfo as LD.EFShopGetGoods.Ack.Goods;
        if(goodsInfo.idx == updateGoodsInfo.idx)
        {
            SetShopItemByGoodsInfo(updateGoodsInfo);
        }
    }

    /// <summary>
    /// Turns the slot into a button for buying an extra slot: takes the first SLOT-category goods
    /// row whose Kind equals categoryType and whose ID equals slotNum, then shows a localized
    /// title, a tinted 140x140 plus icon and that row's price. The name, tag, attribute and sold
    /// steps are not run here.
    /// </summary>
    public void SetAddSlot(int categoryType, int slotNum)
    {
        Init();
        RowDataContainer.Goods.DataSegment[] slotGoods = TableManager.GetGoodsByCategory(GOODS_CATEGORY.SLOT);
        for(int i=0; i < slotGoods.Length; i++)
        {
            if(slotGoods[i].Kind == categoryType && slotGoods[i].ID == slotNum)
            {
                goodsData = slotGoods[i];
                break;
            }
        }

        nameGradientLabel.gameObject.SetActive(true);
        nameGradientLabel.text = TableManager.ParseUICode("Shop_UI_50");

        GameManager.instance.UIManager.SetIcon(outlineBgSprite, "gray_gradient_pannel");

        GameManager.instance.UIManager.SetIcon(itemIconSprite, "icon_plus");
        itemIconSprite.width = 140;
        itemIconSprite.height = 140;

        itemIconSprite.color = Variable.GetColor(0, 255, 13);

        GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency));
        GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(goodsData));
    }

}
