/*
 * Shows a purchase popup for one shop entry and wires its buy button. Init hides all seven popup
 * variants and clears the stored goods. One of SetGoodsInfo, SetGoodsData or SetAddSlot then picks
 * a variant, shows it, fills it and registers the price button with a buy handler and
 * BuyNotAbleClick. Each buy handler reads the goods its own setter stored, plus the shared
 * categoryType, before sending the purchase and closing the panel.
 */
using UnityEngine;

public class ShopPopupPanel : BasePanel
{
	public GameObject shopItemPopupObj;
	public GameObject shopJewelPopupObj;
	public GameObject shopSpiritPopupObj;
	public GameObject shopCharacterPopupObj;
	public GameObject shopGoodsPopupObj;
	public GameObject shopAddSlotPopupObj;
	public GameObject shopDiaPopupObj;

	[HideInInspector]
	public ShopBasePopup shopBasePopup;

	/// <summary>
	/// Only SetGoodsInfo fills goodsInfo. SetGoodsData and SetAddSlot fill goodsData. Each buy
	/// handler reads only the field that its own setter filled.
	/// </summary>
	LD.EFShopGetGoods.Ack.Goods goodsInfo;
	RowDataContainer.Goods.DataSegment goodsData;

	/// <summary>
	/// This value is sent as the shop category in ShopBuy and in the add-slot request. It stays -1
	/// until one of the setters runs.
	/// </summary>
	int categoryType = -1;

	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);

		// Both are cleared so that goods from an earlier opening of this panel are not kept.
		goodsInfo = null;
		goodsData = null;

		// Every variant starts hidden, and each setter then activates exactly one of them.
		shopAddSlotPopupObj.SetActive (false);
		shopSpiritPopupObj.SetActive (false);
		shopCharacterPopupObj.SetActive (false);
		shopItemPopupObj.SetActive (false);
		shopJewelPopupObj.SetActive (false);
		shopGoodsPopupObj.SetActive (false);
		shopDiaPopupObj.SetActive (false);
	}

	public void SetGoodsInfo(LD.EFShopGetGoods.Ack.Goods _goodsInfo, int _categoryType)
	{
		categoryType = _categoryType;
		goodsInfo = _goodsInfo;

		// Characters and soul stones share the character popup. An item whose table row has the
		// jewel item type gets the jewel popup. Everything else, including an item with no table
		// row, uses the item popup.
		if (goodsInfo.type == CURRENCY_TYPE.CHARACTER || goodsInfo.type == CURRENCY_TYPE.SOUL_STONE)
		{
			shopBasePopup = shopCharacterPopupObj.GetComponent<ShopBasePopup>();
		}
		else
		{
			if (goodsInfo.type == CURRENCY_TYPE.ITEM && TableManager.GetItemListByItemID(goodsInfo.value) != null && TableManager.GetItemListByItemID(goodsInfo.value).ItemType == ITEM_TYPE.JEWEL)
			{
				shopBasePopup = shopJewelPopupObj.GetComponent<ShopBasePopup>();
			}
			else
			{
				shopBasePopup = shopItemPopupObj.GetComponent<ShopBasePopup>();
			}
		}

		shopBasePopup.gameObject.SetActive (true);
		shopBasePopup.SetShopItemPopup (goodsInfo);

		// The popup's buy button is registered with the goods' currency and price, with
		// GoodsInfoBuyClick and BuyNotAbleClick as its two handlers; BuyNotAbleClick only closes
		// the panel.
		Util.RegistCurrencyButton (goodsInfo.currency, goodsInfo.price, 0, shopBasePopup.buyButton,
		                           GoodsInfoBuyClick, BuyNotAbleClick);
	}

	public void SetGoodsData(RowDataContainer.Goods.DataSegment _goodsData, int _categoryGroup)
	{
		// The category comes from the table row itself, while the group argument only chooses
		// between the dia popup (group 1) and the goods popup.
		categoryType = _goodsData.Category;
		goodsData = _goodsData;
		if (_categoryGroup == 1)
		{
			shopBasePopup = shopDiaPopupObj.GetComponent<ShopBasePopup>();
		}
		else
		{
			shopBasePopup = shopGoodsPopupObj.GetComponent<ShopBasePopup>();
		}

		shopBasePopup.gameObject.SetActive (true);
		shopBasePopup.SetShopItemPopup (goodsData);

		// The price is asked from NetdataManager rather than read from the row.
		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
		Util.RegistCurrencyButton (goodsData.Currency, price, 0, shopBasePopup.buyButton,
		                           GoodsDataBuyClick, BuyNotAbleClick);
	}

	public void SetAddSlot(RowDataContainer.Goods.DataSegment _goodsData, int _categoryGroup)
	{
		// Element 0 is read, so the group must have at least one shop category row. Its
		// Category_Type becomes the category that the add-slot request sends.
		categoryType = TableManager.GetShopCategoryByCategoryGroup (_categoryGroup)[0].Category_Type;
		goodsData = _goodsData;
		shopBasePopup = shopAddSlotPopupObj.GetComponent<ShopBasePopup>();
		shopBasePopup.gameObject.SetActive (true);
		shopBasePopup.SetShopItemPopup (goodsData);

		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
		Util.RegistCurrencyButton (goodsData.Currency, price, 0, shopBasePopup.buyButton,
		                           AddSlotClick, BuyNotAbleClick);
	}

	void BuyNotAbleClick (GameObject go)
	{
		CloseClick ();
	}

	void GoodsInfoBuyClick (GameObject go)
	{
		// For a jewel item, the purchase stops with the popup still open when
		// CheckJewelEnoughStash returns false.
		if (goodsInfo.type == CURRENCY_TYPE.ITEM && TableManager.GetItemListByItemID(goodsInfo.value) != null && TableManager.GetItemListByItemID(goodsInfo.value).ItemType == 14)
		{
			if (! Util.CheckJewelEnoughStash (false,1))
			{
				return;
			}
		}

		// Server goods are bought by their idx, so -1 fills the unused table-index slot;
		// GoodsDataBuyClick does the reverse.
		Singleton<GameManager>.instance.NetworkManager.ShopBuy (categoryType, -1, goodsInfo.idx);

		CloseClick ();
	}

	void GoodsDataBuyClick (GameObject go)
	{
		// Category 2 goods are checked against Count_Max first, and a failed check returns without
		// buying or closing.
		if (goodsData.Category == 2) // 기간제
		{
			bool isOkTime = Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInShopPanel(goodsData.Count_Max,true);

			if (!isOkTime) {
				return;		
			}
		}

		Singleton<GameManager>.instance.NetworkManager.ShopBuy (categoryType, goodsData.Index, -1);
		
		CloseClick ();
	}

	void AddSlotClick (GameObject go)
	{
		NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList [UISound.SmallButton]);

		// The panel is not closed here; AddSlotBuyCallback closes it once the server answers.
		LD.EFShopAddSlot.Req req = new LD.EFShopAddSlot.Req ();
		req.category = categoryType;
		req.SetCallBack (AddSlotBuyCallback);
		Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void AddSlotBuyCallback (string data)
	{
		// The answer's asset is applied, the goods of this category's group are requested again so
		// the shop refreshes, and then the panel closes.
		LD.EFShopAddSlot.Ack ack = NJson.Decode<LD.EFShopAddSlot.Ack> (data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo (ack.asset, true);
		Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(TableManager.GetShopCategoryByCategoryType(categoryType)[0].Category_Group,0);
		CloseClick ();
	}

	public override void OnEscape ()
	{
		CloseClick ();
	}
}
