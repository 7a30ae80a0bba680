/*
 * Fills a popup for a slot-adding goods row from the table: name, description, currency icon and
 * price. The base call is made first, so the close buttons and buy label are set before these
 * fields.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class ShopAddSlotPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite iconBgSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;

	public override void SetShopItemPopup(RowDataContainer.Goods.DataSegment goodsData)
	{
		base.SetShopItemPopup(goodsData);

		nameLabel.text = LDStringParser.Format(goodsData.Name);

		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);

		GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, false));
		// The price comes from the stored goods price, and BuyID is passed along with the
		// currency.
		GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID);
	}
}
