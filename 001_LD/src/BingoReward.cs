/*
 * Draws one line-reward tile. Set stores the entry, resets the highlight state (depth, effect,
 * mark tween and alpha), shows the cleared group when enable is 1, tints the background by item
 * grade for type 5, and hooks the icon click to a tooltip. DepthPull lets the panel raise a tile
 * above its neighbours during bingo animations.
 */
using UnityEngine;

public class BingoReward : BaseUIObject
{
	public GameObject bingoGroup;
	public UISprite background;
	public UISprite meterialIconSprite;
	public UISprite icon;
	public UILabel label;
	public UISprite mark;
	public GameObject bingoEff;
	
	LD.EFBingoInfo.Item item;
	
	public void Set(LD.EFBingoInfo.Item item)
	{
		this.item = item;
		DepthPull(false);
		bingoEff.SetActive(false);
		meterialIconSprite.gameObject.SetActive(false);
		// Removing the ping-pong tween before zeroing the mark alpha stops a running highlight
		// from bringing the mark back.
		Util.RemoveComponentsImmediate(mark.gameObject, typeof(TweenAlpha));
		mark.color = Variable.GetColor(1.0f, 1.0f, 1.0f, 0.0f);
		bingoGroup.SetActive(item.enable == 1);
		if(item.type == 5)
		{
			
			background.gameObject.SetActive(true);
			// The item's ItemSubType selects the grade color. The Piece flag decides whether the
			// material icon is shown.
			RowDataContainer.ItemList.DataSegment itemInfo = TableManager.GetItemListByItemID((int)item.value);
			RowDataContainer.ItemColor.DataSegment gradeInfo = TableManager.GetItemColorByID(itemInfo.ItemSubType);
			background.color = Util.GetItemColor(gradeInfo);
			meterialIconSprite.gameObject.SetActive(itemInfo.Piece);
		}
		else
		{
			background.gameObject.SetActive(false);
		}
		Singleton<GameManager>.instance.UIManager.SetIcon(icon, Util.GetCurrencyIconSpriteName(item.type, (int)item.value, true));
		label.text = "x" + item.count;
		UIEventListener.Get(icon.gameObject).onClick = SelectItem;
	}
	
	/// <summary>
	/// Shifts the depth of every widget except "Mark" by 100. The &lt; 100 and &gt;= 100 checks
	/// keep repeated calls from stacking: depth 5 becomes 105 on a pull, stays 105 on a second
	/// pull, and returns to 5 on release.
	/// </summary>
	public void DepthPull(bool pull)
	{
		UIWidget[] widgets;
		if(pull)
		{
			widgets = transform.GetComponentsInChildren<UIWidget>(true);
			for(int i = 0; i < widgets.Length; i++)
			{
				if(widgets[i].gameObject.name.Equals("Mark")) continue;
				if(widgets[i].depth < 100)
				{
					widgets[i].depth += 100;
				}
			}
		}
		else
		{
			widgets = transform.GetComponentsInChildren<UIWidget>(true);
			for(int i = 0; i < widgets.Length; i++)
			{
				if(widgets[i].gameObject.name.Equals("Mark")) continue;
				if(widgets[i].depth >= 100)
				{
					widgets[i].depth -= 100;
				}
			}
		}
	}
	
	/// <summary>
	/// Only types 5 and 9 open a tooltip; a click on any other type does nothing.
	/// </summary>
	public void SelectItem(GameObject go)
	{
		if(item.type == 5)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_TOOLTIP_PANEL, 
			                                                    new object[] { 5, 
			                                                    Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID((int)item.value), 
			                                                    (int)item.value });

		}
		else if(item.type == 9)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_TOOLTIP_PANEL,
			                                                    new object[] { 9,
			                                                    1,
			                                                    (int)item.value });
		}
	}
}
