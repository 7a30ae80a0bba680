/*
 * Shows a popup for one currency or item, with its name, owned count, icon and description, built
 * from the type, price and id passed in. The close button, the outline button and escape all close
 * it.
 */
using UnityEngine;
using LD;

public class ItemTooltipPanel : BasePanel {

	public GameObject					closeButton				= null;
	public GameObject					outlineButton			= null;
	public UILabel						nameLabel				= null;
	public UILabel						hasCountLabel			= null;
	public UISprite						iconSprite				= null;
	public UILabel						descTitleLabel			= null;
	public UILabel						descLabel				= null;

	public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

		// data must be an object array of boxed ints in the order currency type, price, id; any
		// other shape throws here.
		object[] param = data as object[];

		int currencyType = (int)param[0];
		int price = (int)param[1];
		int id = (int)param[2];
		
		nameLabel.text = Util.GetCurrencyName(currencyType, id);
		hasCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetCurrency(currencyType, id).ToString() + TableManager.ParseUICode("Shop_UI_45", true) + " " + TableManager.ParseUICode("Shop_UI_48", true);
        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(currencyType, id, false));
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(currencyType, price, id);
		
		if (currencyType == CURRENCY_TYPE.ITEM)
		{
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(id);
			if (itemData != null)
			{
				// Training tickets show no owned count.
				if (itemData.ItemType == ITEM_TYPE.TRAINING_TICKET)
				{
					hasCountLabel.text = string.Empty;
				}
			}
		}

		UIEventListener.Get(closeButton).onClick = delegate(GameObject go)
        {
			CloseClick();
        };
		UIEventListener.Get(outlineButton).onClick = delegate(GameObject go)
		{
			CloseClick();
		};
	}
	
    public override void OnEscape()
    {
        CloseClick();
    }
}
