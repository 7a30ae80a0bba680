/*
 * Fills a popup for a diamond goods row and keeps its price up to date. Setting up the goods
 * stores the row, requests the in-app store list for it and shows the price at once; when the
 * store list arrives, UpdateInAppList shows it again. Goods paid in real cash take their price
 * text from the store list; other goods use the game price.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class ShopDiaPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite iconBgSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UILabel warningLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;
	public UILabel currencyDescLabel;

	/// <summary>
	/// Kept so that SetCurrency can run again after the store list arrives; it stays null until
	/// SetShopItemPopup is called.
	/// </summary>
	RowDataContainer.Goods.DataSegment goodsData;

	void Awake()
	{
		// Registered for the popup's lifetime and removed in OnDestroy, so the popup can refresh
		// its price whenever the in-app list is updated.
		EventListener.RegistEvent(UpdateInAppList);
	}

	void OnDestroy()
	{
		EventListener.RemoveEvent(UpdateInAppList);
	}

	public override void SetShopItemPopup(RowDataContainer.Goods.DataSegment NewgoodsData)
	{
		// Stored before the base call, because SetCurrency and the later refresh both read the
		// field.
		goodsData = NewgoodsData;

		base.SetShopItemPopup(goodsData);

		nameLabel.text = LDStringParser.Format(goodsData.PopUpName);

		GameManager.instance.UIManager.SetIcon(iconSprite, goodsData.Icon);
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);

		warningLabel.text = TableManager.ParseUICode("Shop_UI_22", true);


		GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, false));

		// The price is shown right away with whatever data is there, and shown again when the
		// store answers.
		GameManager.instance.NetdataManager.InAppListReq(new System.Collections.Generic.List<RowDataContainer.Goods.DataSegment>{goodsData});
		SetCurrency();
		currencyDescLabel.text = string.Empty;

		// Replaces the buy label set by the base call, so this line must stay after it.
		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_10", true);
	}

	public void UpdateInAppList()
	{
		SetCurrency();
	}

	void SetCurrency()
	{
		// Guards the refresh event that can fire before any goods have been set.
		if (goodsData == null)
		{
			return;
		}

		// Only CURRENCY_TYPE.REAL_CASH uses the store list for its price. Every other currency uses the game
		// price.
		if (goodsData.Currency != CURRENCY_TYPE.REAL_CASH)
		{
			GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(goodsData));
		}
		else
		{
			Debug.Log("SetCurrency : goodsData.Index - " + goodsData.Index + " = " + GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index));
			if (GameManager.instance.NetdataManager.GetInAppItemList() != null && GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index))
			{
				Debug.Log("currency_symbol - " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency_symbol + " , price - " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price);
				currencyCountLabel.text = GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency + " " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price;
			}
			else
			{
				// With no store entry for this goods the price stays blank until the list is
				// updated.
				currencyCountLabel.text = string.Empty;
			}
		}
	}
}
