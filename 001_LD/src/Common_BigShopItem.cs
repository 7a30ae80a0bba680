/*
 * Extends the base shop entry for a larger layout. After the base fills the item, a benefit
 * description replaces the count text and a bonus popup appears when a bonus type is set. The icon
 * is then fixed at 90 by 90.
 */
using UnityEngine;

public class Common_BigShopItem : Common_ShopItem 
{
	public GameObject popupGroup;
	public UILabel popupLabel;
	
	public override void SetShopItemByGoodsData(RowDataContainer.Goods.DataSegment _goodsData)
	{
		base.SetShopItemByGoodsData(_goodsData);
		// The popup starts hidden so a reused item drops an earlier bonus.
		popupGroup.gameObject.SetActive(false);

		// A value of "0" counts as empty, so the base count text stays.
		if(!string.IsNullOrEmpty(goodsData.Benefit_Description) && goodsData.Benefit_Description != "0")
		{
			itemCountSprite.text = TextInterpretor.LDStringParser.Format(goodsData.Benefit_Description);	
		}
		
		if(!string.IsNullOrEmpty(goodsData.Bonus_Type) && goodsData.Bonus_Type != "0")
		{
			popupGroup.gameObject.SetActive(true);
			popupLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Bonus_Type);	
		}
		
		itemIconSprite.width  = 90;
		itemIconSprite.height = 90 ; 
		
		Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, goodsData.Icon);
	}
}
