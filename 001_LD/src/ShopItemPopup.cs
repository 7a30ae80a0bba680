/*
 * Fills a popup for an item sold in a server goods entry: name, the amount the player holds, icon,
 * description, amount per purchase and price. Energy uses a fixed lobby icon instead of the icon
 * looked up by currency. For items of type USE_ONLY_MULTIPLE_GOLD, the held-amount line is cleared
 * after it is set.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class ShopItemPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UILabel hasCountLabel;
	public UISprite iconSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UILabel buyCountLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;

	public override void SetShopItemPopup(EFShopGetGoods.Ack.Goods goodsInfo)
	{
		base.SetShopItemPopup(goodsInfo);
		
		nameLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);

		// The held amount is read from the player's currency of this type and value, followed by
		// two texts from the UI table.
		hasCountLabel.text = GameManager.instance.NetdataManager.GetCurrency(goodsInfo.type, goodsInfo.value).ToString() + TableManager.ParseUICode("Shop_UI_45", true) + " " + TableManager.ParseUICode("Shop_UI_48", true);
		
		if (goodsInfo.type == CURRENCY_TYPE.ENERGY)
		{
			GameManager.instance.UIManager.SetIcon(iconSprite, "icon_energy_lobby");
		}
		else
		{
			GameManager.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.type, goodsInfo.value, true));
		}

		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsInfo);

		buyCountLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_53"), goodsInfo.count.ToString());

		GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.currency, 0, false));
		GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);

		// Runs after the held amount is set, so clearing it here wins for USE_ONLY_MULTIPLE_GOLD
		// items; an id with no item row keeps the text.
		if (goodsInfo.type == CURRENCY_TYPE.ITEM)
		{
			RowDataContainer.ItemList.DataSegment itemInfo = TableManager.GetItemListByItemID(goodsInfo.value);

			if(itemInfo != null && itemInfo.ItemType == ITEM_TYPE.USE_ONLY_MULTIPLE_GOLD)
			{
				hasCountLabel.text = string.Empty;
			}
		}
	}
}
