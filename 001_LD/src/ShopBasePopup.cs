/*
 * Base for the shop item popups: it wires the close button and the outline around the popup to
 * hide the shop popup panel, and sets the buy button label. There are two overloads, one for goods
 * sent by the server and one for goods rows from the table; subclasses call the base first and
 * then overwrite fields as they need.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class ShopBasePopup : MonoBehaviour
{
	public GameObject closeButton;
	public GameObject outlineButton;
	public GameObject buyButton;
	public UILabel buyButtonLabel;

	public virtual void SetShopItemPopup(EFShopGetGoods.Ack.Goods goodsInfo)
	{
		UIEventListener.Get(closeButton).onClick = (GameObject go) => { GameManager.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL); };
		// Clicking outside the popup plays the small button sound before closing; the close button
		// closes without a sound.
		UIEventListener.Get(outlineButton).onClick = (GameObject go) => { NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.SmallButton]); GameManager.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL); };

		// A server goods entry with a nonzero sold value has its buy button made unclickable and
		// drawn as disabled.
		buyButton.collider.enabled = goodsInfo.sold == 0;
		buyButton.GetComponent<UIButton>().EnableColor(goodsInfo.sold == 0);
		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_6", true);
	}

	/// <summary>
	/// Table goods have no sold state, so the buy button is left as it is.
	/// </summary>
	public virtual void SetShopItemPopup(RowDataContainer.Goods.DataSegment goodsData)
	{
		UIEventListener.Get(closeButton).onClick = (GameObject go) => { GameManager.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL); };
		UIEventListener.Get(outlineButton).onClick = (GameObject go) => { NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.SmallButton]); GameManager.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL); };

		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_6", true);
	}
}
