/*
 * Draws one bingo board cell. Set stores the cell's entry and resets the effect, piece icon, mark
 * fade and widget depths. It then shows the group only when the entry is enabled and, for items,
 * tints the background from the item's color table entry. DepthPull shifts every child widget
 * except "Mark" up or down by 100 so the cell can be drawn above its neighbours. Clicking the icon
 * opens a tooltip built from the stored entry.
 */
using System;
using LD;
using UnityEngine;

public class BingoItem : BaseUIObject
{
	public GameObject bingoGroup;
	public UISprite background;
	public UISprite meterialIconSprite;
	public UISprite icon;
	public UILabel label;
	public UISprite mark;
	public GameObject bingoEff;
	
   	private EFBingoInfo.Item item;
   	
   	public BingoItem()
		:base()
	{
	}

    public void Set(EFBingoInfo.Item item)
    {
   		this.item = item;
   		
		DepthPull(false);
    	bingoEff.SetActive(false);
    	meterialIconSprite.gameObject.SetActive(false);
    	// Any leftover TweenAlpha is removed and the mark is made fully transparent, so a reused
    	// cell does not keep an earlier fade.
    	Util.RemoveComponentsImmediate(mark.gameObject, typeof(TweenAlpha));
    	mark.color = Variable.GetColor(1f, 1f, 1f, 0f);
    	
    	bingoGroup.SetActive(item.enable == 1);
    	if(item.type == CURRENCY_TYPE.ITEM)
    	{
    		background.gameObject.SetActive(true);
   			RowDataContainer.ItemList.DataSegment itemInfo = TableManager.GetItemListByItemID(item.value);
   			RowDataContainer.ItemColor.DataSegment itemColorInfo = TableManager.GetItemColorByID(itemInfo.ItemSubType);
    		background.color = Util.GetItemColor(itemColorInfo);   		
    		meterialIconSprite.gameObject.SetActive(itemInfo.Piece);
    	}
    	else
    	{
    		background.gameObject.SetActive(false);
    	}
    	
    	Singleton<GameManager>.instance.UIManager.SetIcon(icon, Util.GetCurrencyIconSpriteName(item.type, (int)item.value, true));
    	// For example, a count of 3 shows as "x3".
    	label.text = "x" + item.count.ToString();
    	
    	// Assigning rather than adding means repeated Set calls leave a single click handler.
    	UIEventListener.Get(icon.gameObject).onClick = SelectItem;
   	}
   	
	public void DepthPull(bool pull)
	{
		if(pull)
		{
			foreach(UIWidget uiWidget in this.transform.GetComponentsInChildren<UIWidget>(true))
			{
				if(uiWidget.gameObject.name.Equals("Mark"))
					continue;
					
				// The threshold makes repeated pulls harmless: depth 5 becomes 105 on the first
				// call and stays 105 after that. The release branch undoes it the same way.
				if(uiWidget.depth < 100)
					uiWidget.depth += 100;
			}
		}
		else
		{
			foreach(UIWidget uiWidget in this.transform.GetComponentsInChildren<UIWidget>(true))
			{
				if(uiWidget.gameObject.name.Equals("Mark"))
					continue;
					
				if(uiWidget.depth >= 100)
					uiWidget.depth -= 100;
			}
		}
	}
	
    public void SelectItem(GameObject go)
    {
    	// The item tooltip gets the account's held count of the item, and the soul stone tooltip
    	// gets a fixed 1. Other currency types open nothing.
    	if(item.type == CURRENCY_TYPE.ITEM)
    		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_TOOLTIP_PANEL, new object[]{ item.type, Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(item.value), (int)item.value });
    	else if(item.type == CURRENCY_TYPE.SOUL_STONE)
    		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_TOOLTIP_PANEL, new object[]{ item.type, 1, (int)item.value });
    }
}
