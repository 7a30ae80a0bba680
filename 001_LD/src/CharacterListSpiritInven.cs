/*
 * Shows the player's spirits as a sortable list in a wrap content of twelve pooled rows, with a
 * button to buy more spirit slots. SetSpiriteInven prepares the popups and rows and resets sorting
 * to ascending level. SetSpiriteList then reloads the spirits from server data, sorts them by the
 * two popup choices, and refreshes the rows, counts and extend button. OnInitializeItem binds each
 * visible row to its entry. Buying slots goes through a confirmation popup, a currency check and a
 * server request, whose reply updates the stored limit and redraws the button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterListSpiritInven : MonoBehaviour
{
	/// <summary>
	/// The order matches the items PopupListInit adds to sortList2, since the selected item index
	/// is cast to this enum.
	/// </summary>
	public enum SpiritSort
	{
		LEVEL,
		GRADE,
	}

	public UILabel countLabel;
	public UILabel maxCoutLabel;

	public GameObject extendButton;
	public UISprite extendCurrencyIconSprite;
	public UILabel extendCurrencyCountLabel;
	
	public UIPopupList sortList1;
	public UIPopupList sortList2;

	public GameObject emptyLabel;

	public EFUIWrapContent spriteListParent;
	public GameObject spiriteSimplePrefab;

	public SortOptionType1 CurrentSortOption1;
	public SpiritSort CurrentSortOption2;

	[HideInInspector]
	public List<LD.Spirit> spiritInfoList = new List<LD.Spirit>();

	/// <summary>
	/// Clears the lists before adding so repeated calls don't duplicate items; item order must
	/// match SortOptionType1 and SpiritSort.
	/// </summary>
	private void PopupListInit()
	{
		sortList1.Clear();
		sortList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
		sortList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));

		sortList2.Clear();
		sortList2.AddItem(TableManager.ParseUICode("N_D_UI_17"));
		sortList2.AddItem(TableManager.ParseUICode("Hero_UI_72"));
	}
	

	public void SetSpiriteInven()
	{
		PopupListInit();

		spiritInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList());

		// Each call adds twelve more rows under spriteListParent. Each row's click passes its own
		// Common_SpiritSimple to SpiriteClicked.
		for (int i = 0; i < 12; ++i)
		{
			GameObject obj = NGUITools.AddChild(spriteListParent.gameObject, spiriteSimplePrefab);
			Common_SpiritSimple com = obj.GetComponent<Common_SpiritSimple>();
			UIEventTrigger trigger = obj.GetComponent<UIEventTrigger>();
			if (null != trigger && null != com)
			{
				EventDelegate eventDelegate = new EventDelegate();
				eventDelegate.Set(this, "SpiriteClicked");
				
				EventDelegate.Parameter param = new EventDelegate.Parameter(com, string.Empty);
				eventDelegate.parameters[0] = param;
				
				trigger.onClick.Add(eventDelegate);
			}
		}
		
		spriteListParent.SortBasedOnScrollMovement();
		spriteListParent.onInitializeItem = OnInitializeItem;

		// Sort state resets on every call, and the popup labels are set directly to the matching
		// items.
		CurrentSortOption1 = SortOptionType1.AscendingOrder;
		CurrentSortOption2 = SpiritSort.LEVEL;

		UILabel resetOption1Label = sortList1.GetComponentInChildren<UILabel>();
		if (null != resetOption1Label)
		{
			resetOption1Label.text = sortList1.items[(int)CurrentSortOption1];
		}

		UILabel resetOption2Label = sortList2.GetComponentInChildren<UILabel>();
		if (null != resetOption2Label)
		{
			resetOption2Label.text = sortList2.items[0];
		}

		SetSpiriteList();
	}

	/// <summary>
	/// Reloads the list from server data on every call, so sorting always starts from current data.
	/// For GRADE, each comparison looks up both spirits' table rows by idx. Swapping the operands
	/// gives descending order. List.Sort is not stable, so entries with equal keys can come out in
	/// any order.
	/// </summary>
	public void SetSpiriteList()
	{
		spiritInfoList.Clear();
		spiritInfoList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList());

		switch(CurrentSortOption2)
		{
		case SpiritSort.LEVEL:
			if (CurrentSortOption1 == SortOptionType1.DescendingOrder) 
			{
				spiritInfoList.Sort(delegate(LD.Spirit x, LD.Spirit y)
				{
					return y.level.CompareTo(x.level);
				});
			}
			else if (CurrentSortOption1 == SortOptionType1.AscendingOrder)
			{
				spiritInfoList.Sort(delegate(LD.Spirit x, LD.Spirit y)
				{
					return x.level.CompareTo(y.level);
				});
			}
			break;
		case SpiritSort.GRADE:
			if (CurrentSortOption1 == SortOptionType1.DescendingOrder) 
			{
				spiritInfoList.Sort(delegate(LD.Spirit x, LD.Spirit y)
				{
                    RowDataContainer.Spirit.DataSegment xRow = TableManager.GetSpiritByIndex(x.idx);
                    RowDataContainer.Spirit.DataSegment yRow = TableManager.GetSpiritByIndex(y.idx);

					return yRow.Grade.CompareTo(xRow.Grade);
				});
			}
			else if (CurrentSortOption1 == SortOptionType1.AscendingOrder)
			{
				spiritInfoList.Sort(delegate(LD.Spirit x, LD.Spirit y)
				{
                    RowDataContainer.Spirit.DataSegment xRow = TableManager.GetSpiritByIndex(x.idx);
                    RowDataContainer.Spirit.DataSegment yRow = TableManager.GetSpiritByIndex(y.idx);

					return xRow.Grade.CompareTo(yRow.Grade);
				});
			}
			break;
		}

		if (spiritInfoList.Count == 0)
		{
			emptyLabel.SetActive(true);
		}
		else
		{
			emptyLabel.SetActive(false);
		}
		
		// Resizes the wrap range to the new count, rebinds the rows and resets clipping before
		// re-sorting the rows by scroll position.
		spriteListParent.SetMinMaxIndex(spiritInfoList.Count);
		spriteListParent.UpdateChildren();
		spriteListParent.ResetClipping();
		
		spriteListParent.SortBasedOnScrollMovement();

		ExtendButtonSet();
	}

	/// <summary>
	/// realIndex can be negative, so its absolute value indexes the list. Rows past the end, or
	/// with a null entry or a missing component, are hidden.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (spiritInfoList.Count > Mathf.Abs(realIndex))
		{
			go.SetActive(true);
			
			Common_SpiritSimple spriteSimple = go.GetComponent<Common_SpiritSimple>();
			if ( null != spriteSimple && spiritInfoList[Mathf.Abs(realIndex)] != null)
			{
				spriteSimple.SetData(spiritInfoList[Mathf.Abs(realIndex)]);
			}
			else
			{
				go.SetActive(false);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Acts only when the picked index differs from the current option; it then re-sorts and
	/// updates the popup label, so reselecting the same item does nothing.
	/// </summary>
	public void ChangeSortOption1(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList)
		{
			if ((int)CurrentSortOption1 != popupList.items.IndexOf(select))
			{
				CurrentSortOption1 = (SortOptionType1)popupList.items.IndexOf(select);
				SetSpiriteList();

				UILabel resetOption1Label = popupList.GetComponentInChildren<UILabel>();
				if (null != resetOption1Label)
				{
					resetOption1Label.text = select;
				}
			}
		}
	}
	
	/// <summary>
	/// Same flow as ChangeSortOption1, applied to the sort key.
	/// </summary>
	public void ChangeSortOption2(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList)
		{
			if ((int)CurrentSortOption2 != popupList.items.IndexOf(select)) 
			{
				CurrentSortOption2 = (SpiritSort)popupList.items.IndexOf(select);
				SetSpiriteList();

				UILabel resetOption2Label = popupList.GetComponentInChildren<UILabel>();
				if (null != resetOption2Label)
				{
					resetOption2Label.text = select;
				}
			}
		}
	}
	
	public void SpiriteClicked(Common_SpiritSimple com)
	{
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_ADMIN_PANEL, com.spiritInfo);
	}


	/// <summary>
	/// Rebinds the click handler, then compares the current slot limit with the SPIRIT_STASH_MAX
	/// setting. At or above it, the button is disabled and the price label reads MAX. Otherwise,
	/// the button shows the price of the first goods row in category 55, in that row's currency.
	/// The count label shows the size of spiritInfoList.
	/// </summary>
	void ExtendButtonSet()
	{
		UIEventListener.Get(extendButton).onClick = ExtendButtonClicked;

		int maxCount = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize();
		RowDataContainer.Goods.DataSegment extendGoods = TableManager.GetGoodsByCategory(55)[0];
		int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendGoods);

		if (maxCount >= (int)TableManager.GetFixCByParameter("SPIRIT_STASH_MAX").Value)
		{
			extendButton.collider.enabled = false;
			extendButton.GetComponent<UIButton>().EnableColor(false);

			extendCurrencyIconSprite.gameObject.SetActive(false);
			Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(extendCurrencyCountLabel);
			extendCurrencyCountLabel.text = "MAX";
		}
		else
		{
			extendButton.collider.enabled = true;
			extendButton.GetComponent<UIButton>().EnableColor(true);

			Singleton<GameManager>.instance.UIManager.SetIcon(extendCurrencyIconSprite, Util.GetCurrencyIconSpriteName(extendGoods.Currency));
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(extendCurrencyCountLabel, extendGoods.Currency, extendPrice);
		}

		countLabel.text = spiritInfoList.Count.ToString();
		maxCoutLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize().ToString(" / 0");
	}

	/// <summary>
	/// The price is read again at click time and captured by the confirm delegate. On confirm, if
	/// there is too little currency, a message appears whose confirm opens that currency's shop;
	/// otherwise an inventory add request goes to the game server with ExtendCallback as its reply
	/// handler.
	/// </summary>
	void ExtendButtonClicked(GameObject go)
	{
        RowDataContainer.Goods.DataSegment extendGoods = TableManager.GetGoodsByCategory(55)[0];
		int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendGoods);
		
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Expand_Spirit_Stash", extendGoods.Currency, extendPrice, new object[] { extendGoods.Count_Max },
		                                     delegate()
		                                     {
			if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(extendGoods.Currency, extendPrice))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(extendGoods.Currency), Util.GetCurrencyName(extendGoods.Currency) },
				                                   delegate()
				                                   {
					Util.ShowCurrencyShop(extendGoods.Currency);
				}, null, true);
			}
			else
			{
				LD.EFInventoryAdd.Req req = new LD.EFInventoryAdd.Req();
				req.type = 16;
				req.SetCallBack(ExtendCallback);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}, null, true);
	}

	/// <summary>
	/// Applies the new assets and spirit slot limit from the reply, then redraws the button and
	/// labels; the spirit list itself is not reloaded.
	/// </summary>
	void ExtendCallback(string data)
	{
		LD.EFInventoryAdd.Ack ack = NJson.Decode<LD.EFInventoryAdd.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		Singleton<GameManager>.instance.NetdataManager.SetAccLimitSpiritSize(ack.size);

		ExtendButtonSet();
	}
}
