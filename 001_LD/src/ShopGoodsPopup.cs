/*
 * Fills a popup for a goods row from the table with its name, icon, description, warning text,
 * currency icon and price. The base call runs first, so the close buttons and buy label are
 * already set.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class ShopGoodsPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite iconBgSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UILabel warningLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;

	public override void SetShopItemPopup(RowDataContainer.Goods.DataSegment goodsData)
	{
		base.SetShopItemPopup(goodsData);

		nameLabel.text = LDStringParser.Format(goodsData.Name);

		GameManager.instance.UIManager.SetIcon(iconSprite, goodsData.Icon);
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);

		warningLabel.text = TableManager.ParseUICode("Shop_UI_22", true);

		GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, false));
		// Price is the stored goods price, passed with the goods row's BuyID.
		GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID);
	}
}
