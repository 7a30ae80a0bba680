/*
 * Lets the player sell part or all of one owned item. It reads the item from account data, maps a
 * slider to a count from 1 to the owned amount and shows the gold total. The sell button sends
 * that count to the game server. The reply then updates account data, the character list inventory
 * and this panel.
 */
using UnityEngine;
using LD;

public class ItemSellPanel : BasePanel
{
	public UILabel						nameLabel				= null;
	public UILabel						hasCountLabel			= null;
	public GameObject					itemRoot				= null;
	public GameObject					common_ItemObj			= null;
	public UILabel						descLabel				= null;
	public UISlider						sellSlider              = null;
	public UILabel						sellSliderMinLabel		= null;
	public UILabel						sellSliderCurLabel		= null;
	public UILabel						sellSliderMaxLabel		= null;
	public GameObject					sellButton              = null;
	public UISprite						sellIconSprite			= null;
	public UILabel						sellCountLabel			= null;

	private LD.Item						itemInfo				= null;
	private int							minSellValue			= 0;
	private int							maxSellValue			= 0;
	
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

		InitItemSellPanel();
		// data must be a boxed long item ID; any other type throws at this cast.
		SetItemSellPanel((long)data);
    }
    
    public override void Start()
    {
		base.Start();
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void Hide()
    {
        base.Hide();
    }

	public override void OnEscape()
	{
		CloseClick();
	}

	// Item Sell Panel
	void InitItemSellPanel()
	{
		itemInfo = null;
	}

	void SetItemSellPanel(long ItemID)
	{
		itemInfo = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(ItemID);
		// An item the account does not hold closes the panel before any label is set.
		if (itemInfo == null)
		{
			CloseClick();
			return;
		}
		
		RowDataContainer.ItemList.DataSegment PopupItemData = TableManager.GetItemListByItemID(itemInfo.idx);
		RowDataContainer.ItemColor.DataSegment kItemColor = TableManager.GetItemColorByID(PopupItemData.ItemSubType);
		nameLabel.color = Util.GetItemColor(kItemColor);
		nameLabel.text = PopupItemData.Name;
			
		// Format "###,##0" groups thousands and keeps a single zero, so 1234 shows as "1,234" and
		// 0 as "0".
		hasCountLabel.text = itemInfo.count.ToString("###,##0") + TableManager.ParseUICode("Shop_UI_45", true) + " " + TableManager.ParseUICode("Shop_UI_48", true);
		Util.RemoveAllChild(itemRoot, false);
		GameObject PopupItemIconObj = NGUITools.AddChild(itemRoot, common_ItemObj);
		PopupItemIconObj.GetComponent<Common_Item>().SetItemDataNoNameAndColorBG(PopupItemData,string.Empty);
			
		descLabel.text = TextInterpretor.LDStringParser.Format(PopupItemData.Description);
		
		SetSliderInfo();
	}
	
	/// <summary>
	/// The slider has one step per count from 1 to the owned amount, so 5 items give 5 steps. With
	/// two or fewer steps it starts at the top; otherwise it starts at the bottom, which is a count
	/// of 1.
	/// </summary>
	void SetSliderInfo()
	{
		minSellValue = 1;
		if (itemInfo != null)
		{
			maxSellValue = itemInfo.count;
		}

		sellSlider.numberOfSteps = maxSellValue - minSellValue + 1;
		if(sellSlider.numberOfSteps <= 2)
			sellSlider.value = 1;
		else
			sellSlider.value = 0;
		
		SliderValueChange();
		
		sellSliderMinLabel.text = minSellValue.ToString();
		sellSliderMaxLabel.text = maxSellValue.ToString();
		
		SetSellButton();
	}

	public void SliderValueChange()
	{
		// Maps the slider to a count: with 5 owned, a value of 0.5 gives CeilToInt(0.5 × 4) + 1 =
		// 3.
		int SellValue = Mathf.CeilToInt(sellSlider.value * (maxSellValue - minSellValue)) + minSellValue;
		
		sellSliderCurLabel.text = SellValue.ToString();
		
		SetSellButton();
	}
	
	void SetSellButton()
	{
		// The click handler is assigned on every call, which replaces the old one instead of
		// adding another.
		UIEventListener.Get(sellButton).onClick = SellClick;

		// Uses the same mapping as SliderValueChange. The total price is only shown for items
		// whose sell type is gold.
		int SellValue = Mathf.CeilToInt(sellSlider.value * (maxSellValue - minSellValue)) + minSellValue;
		if (itemInfo != null)
		{
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(itemInfo.idx);
			if (itemData.SellType == CURRENCY_TYPE.GOLD)
			{
				Singleton<GameManager>.instance.UIManager.SetIcon(sellIconSprite, Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.GOLD, 0, false));
				sellCountLabel.text = (SellValue * itemData.SellValue).ToString("###,##0");
			}
		}
	}

	void SellClick(GameObject go)
	{
		int sellValue = Mathf.CeilToInt(sellSlider.value * (maxSellValue - minSellValue)) + minSellValue;
		
		if (itemInfo != null)
		{
			LD.EFItemSell.Req kReq = new LD.EFItemSell.Req();
			kReq.idx = itemInfo.idx;
			kReq.count = sellValue;
			kReq.SetCallBack(ItemSell);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kReq, false);
		}
	}

	void ItemSell(string data)
	{
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.GetReward]);
		
		LD.EFItemSell.Ack kAck = NJson.Decode<LD.EFItemSell.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAccItem(kAck.idx, kAck.count);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(kAck.asset, 0, 0, 0);
		
		// A returned count of 0 removes the item from the character list inventory; any other
		// count refreshes that list.
		if (kAck.count == 0)
		{
			CharacterListPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
			panel.DeleteInvenItem(kAck.idx);
		}
		else
		{
			CharacterListPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<CharacterListPanel>();
			panel.ItemListParent.UpdateChildren();
		}
		
		// Reloading with the returned id recomputes the labels and the slider from the new count.
		SetItemSellPanel(kAck.idx);
		
		UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_buying_gold"), new Vector3(0f, -250f, -100f), new Vector3(0f, 180f, 0f), 100, 10);
    }
}
