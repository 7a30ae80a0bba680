/*
 * Fills a shop popup for one jewel offer: the base class handles shared setup, then this shows the
 * jewel name, a single preview, the buy count and the price with its currency icon.
 */
using UnityEngine;
using TextInterpretor;

public class ShopJewelPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public GameObject JewelSimpleRoot;

	public GameObject CommonJewelSimplePref;

	public UILabel buyCountLabel;

	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;

	public override void SetShopItemPopup(LD.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		base.SetShopItemPopup(goodsInfo);
		nameLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);

		// Clearing the root first keeps repeated calls from stacking previews, so exactly one
		// preview child exists afterwards.
		Util.RemoveAllChild(JewelSimpleRoot, false);

		var textFileGO = NGUITools.AddChild(JewelSimpleRoot, CommonJewelSimplePref);
		Common_JewelSimple item = textFileGO.GetComponent<Common_JewelSimple>();
		// The goods value doubles as the jewel identifier and is widened to long for the preview.
		item.SetData((long)goodsInfo.value);


		buyCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_53") , goodsInfo.count.ToString());
		GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.currency));
		GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);
	}
}
