/*
 * Drives the jewel management screen: a detail view of one target jewel plus a scrolling, sortable
 * list of every jewel in the account inventory. SetData rebuilds everything for a target jewel,
 * and ChangeState switches between a DEFAULT view and a LEVELUP view where other jewels are
 * checked as material. JewelInfoGIDList holds the sorted list order, UseJewelInfoGIDList the
 * checked materials and SelectedItemGID the highlighted item; OnInitializeItem reads all three
 * whenever a pooled list item is redrawn. Button handlers check currency and send server requests,
 * and the ack callbacks store the returned jewel and assets before calling SetData again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using LD;
using System.Linq;

public class JewelAdminPanel : BasePanel
{
	public enum SettingJewelryState
	{
		DEFAULT,
		LEVELUP
	}

	public UIPopupList		SortList1;
	public UIPopupList		SortList2;

	// -----------------------------------

	public GameObject     JewelInfoRoot;
	public GameObject     JewelInfoPref;
	/// <summary>
	/// Instance spawned from JewelInfoPref under JewelInfoRoot by SetData; it is destroyed and
	/// recreated on every SetData call, so ChangeState must not run before the first SetData.
	/// </summary>
	Common_JewelInfo	CommonJewelInfo;

	public GameObject		CenterLabelGroup;
	public UILabel			CenterLabel;
	
	public UIButton 		CostButton;

	public UIButton 		LeftButton;
	public UIButton			LeftCostButton;
	public UIButton 		CenterButton;
	public UIButton 		RightButton;
	public UISprite			RightButtonAccentEffSpirte;

	public UILabel			JewelryCount;

	public UIButton			JewelryExtendButton;
	public UISprite			JewelryExtendPriceIcon;
	public UILabel			JewelryExtendLabel;

	public UIScrollView 	JewelryScrollView;
	public EFUIWrapContent	JewelryWarpcotent;
	public GameObject		JewelItemPrefab;

	/// <summary>
	/// Only DEFAULT and LEVELUP exist; ChangeState is the one place that should write this, because
	/// it also toggles the matching buttons and descriptions.
	/// </summary>
	[HideInInspector] public SettingJewelryState		CurrentState;
	[HideInInspector] public SortOptionType1			CurrentSortOption1 = SortOptionType1.DescendingOrder;
	[HideInInspector] public JEWEL_TYPE					CurrentSortOption2 = JEWEL_TYPE.RED;

	[HideInInspector] public Jewel				JewelInfo;
	[HideInInspector] public RowDataContainer.ItemList.DataSegment	ItemJewelData;

	/// <summary>
	/// State given to list items that are neither checked nor selected when OnInitializeItem
	/// redraws them; UpdateJewelList writes it.
	/// </summary>
	Common_JewelSimple.State			defaultJewelState = Common_JewelSimple.State.NONE;
	/// <summary>
	/// Display order of the list: the wrap content's realIndex indexes into this list, and SortList
	/// replaces it with a freshly sorted list.
	/// </summary>
	List<long>							JewelInfoGIDList = new List<long>();
	/// <summary>
	/// GIDs checked as level-up material; it feeds GetJewelState, the gold cost and the detail
	/// view, so every change must be followed by the refresh calls JewelClicked makes.
	/// </summary>
	List<long>							UseJewelInfoGIDList = new List<long>();

	public GameObject					SortingButtonPanel;

	public UILabel						AutoSelectDescLabel;

	/// <summary>
	/// GID shown as SELECTED in the list; it is kept equal to JewelInfo.gid whenever the target
	/// changes.
	/// </summary>
	long								SelectedItemGID;
	
	public override void Init(UI_PANEL panel, object data)
	{
		// Both popups are refilled on every Init, so their item order must match the enum order
		// that ChangeSortOption1/2 and SetSortPopupState rely on when indexing or casting.
		base.Init(panel, data);
	
		SortList1.Clear();
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));
		
		SortList2.Clear();
		SortList2.AddItem(TableManager.ParseUICode("N_D_UI_9"));
		SortList2.AddItem(TableManager.ParseUICode("Enchant_UI_3"));
		SortList2.AddItem(TableManager.ParseUICode("Enchant_UI_5"));
		SortList2.AddItem(TableManager.ParseUICode("Enchant_UI_4"));
		
		// The panel data must be a Jewel; SetData reads JewelInfo.gid immediately, so any other
		// type fails there.
		SetData(data as Jewel);
	}

	public override void Start()
	{
		base.Start();
		// These listeners live from Start to Destroy; each pair must stay matched so the panel is
		// not called after it is gone.
		EventListener.RegistEvent(UpdateAccJewel);
		EventListener.RegistEvent(RemoveAccJewelList);
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(UpdateAccJewel);
		EventListener.RemoveEvent(RemoveAccJewelList);
	}

	void RemoveAccJewelList(object gidList)
	{
		// Re-entering the current state refreshes the buttons and detail view against what remains
		// in the inventory, and SortList rebuilds the GID list without the removed jewels.
		ChangeState(CurrentState);
		SortList();
	}

	void UpdateAccJewel(object _newJewelInfo)
	{
		Jewel		newJewelInfo = _newJewelInfo as Jewel;
		// Only an update to the jewel currently shown as target is applied; updates to other
		// jewels are ignored here.
		if (null != newJewelInfo && null != JewelInfo && newJewelInfo.gid == JewelInfo.gid) {
			JewelInfo = newJewelInfo;
			SetJewel(JewelInfo.gid);
		}
	}

	/// <summary>
	/// Full reset for a new target: selection, state, detail widget, list pool, counts, extend
	/// button and panel depths. It also runs after every enchant, evolution or promotion ack.
	/// </summary>
	public void SetData(Jewel _JewelInfo)
	{
		JewelInfo = _JewelInfo;
		SelectedItemGID = JewelInfo.gid;
		
		defaultJewelState = Common_JewelSimple.State.NONE;
		CurrentState = SettingJewelryState.DEFAULT;
		ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);

		Util.RemoveAllChild(JewelInfoRoot);
		CommonJewelInfo = NGUITools.AddChild(JewelInfoRoot, JewelInfoPref).GetComponent<Common_JewelInfo>();
		CommonJewelInfo.InitCommonJewelInfo();
		// The carve button belongs to the freshly spawned widget, so its click handler has to be
		// rebound each time.
		UIEventListener.Get(CommonJewelInfo.CarveButton).onClick = MoveCarvePanelClick;

		// ChangeState(DEFAULT) runs SetSortPopupState, which may call SortList and rebuild
		// JewelInfoGIDList; the clears below then replace that list with the unsorted inventory
		// order.
		ChangeState(CurrentState);

		JewelInfoGIDList.Clear();
		UseJewelInfoGIDList.Clear();
		
		foreach(Jewel p in GameManager.instance.NetdataManager.GetAccJewelList()) {
			JewelInfoGIDList.Add(p.gid);
		}
		
		// The wrap content is bounded by the inventory count, and eight pooled item objects are
		// reused as the list scrolls; OnInitializeItem is bound after SortBasedOnScrollMovement.
		JewelryWarpcotent.SetMinMaxIndex(JewelInfoGIDList.Count);
		NGUITools.RemoveAllChild(JewelryWarpcotent.gameObject);
		for (int i = 0; i < 8; ++i) {
			GameObject item = NGUITools.AddChild(JewelryWarpcotent.gameObject, JewelItemPrefab);
			UIEventListener.Get(item).onClick = JewelClicked;
		}
		JewelryWarpcotent.SortBasedOnScrollMovement();
		JewelryWarpcotent.onInitializeItem = OnInitializeItem;
		
		int inventorySize = GameManager.instance.NetdataManager.GetAccLimitJewel();	
		JewelryCount.text = GameManager.instance.NetdataManager.GetAccJewelList().Count + " / " + inventorySize;	
		JewelryWarpcotent.ResetClipping();

		// Only the first goods row of the inventory-add category is used for the price; an empty
		// category would throw here.
		RowDataContainer.Goods.DataSegment salesGoodsData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.JEWEL_INVENTORY_ADD)[0];
		int salesPrice = GameManager.instance.NetdataManager.GetGoodsPrice(salesGoodsData);
		// At or above the configured maximum size the extend button is disabled and shows "MAX"
		// instead of a price; otherwise it shows the currency icon and the current price.
		if(inventorySize >= (int)TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value) {
			JewelryExtendButton.collider.enabled = false;
			JewelryExtendButton.EnableColor(false);
			JewelryExtendPriceIcon.gameObject.SetActive(false);
			GameManager.instance.UIManager.RemoveCurrencyCountLabel(JewelryExtendLabel);
			JewelryExtendLabel.text = "MAX";
		} else {
			JewelryExtendButton.collider.enabled = true;
			JewelryExtendButton.EnableColor(true);
			JewelryExtendPriceIcon.spriteName = Util.GetCurrencyIconSpriteName(salesGoodsData.Currency);
			GameManager.instance.UIManager.SetCurrencyCountLabel(JewelryExtendLabel, salesGoodsData.Currency, salesPrice);		
		}

		// The list and description panels sit one depth above this panel and the sort buttons two
		// above, so the sort popups draw over the list.
		JewelryScrollView.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
		CommonJewelInfo.SetDescPanelDepth(gameObject.GetComponent<UIPanel>().depth + 1);
		SortingButtonPanel.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 2;

		CenterLabelGroup.SetActive(false);
	}

	/// <summary>
	/// Called by the wrap content for each pooled item; realIndex can be negative, so Mathf.Abs
	/// maps it to a position in JewelInfoGIDList. Items past the list end are hidden. A checked
	/// material shows CHECK, the target shows SELECTED, and any other item shows defaultJewelState.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(JewelInfoGIDList.Count > Mathf.Abs(realIndex)) {
			go.SetActive(true);
			Common_JewelSimple	cSimple = go.GetComponent<Common_JewelSimple>();
			// Items whose GID no longer resolves to an account jewel are left active but keep
			// whatever they showed before.
			if (null != cSimple && null != GameManager.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]))
			{
				if (UseJewelInfoGIDList.Contains(JewelInfoGIDList[Mathf.Abs(realIndex)])) {
					cSimple.SetData(
						GameManager.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]), 
						Common_JewelSimple.State.CHECK, 
						false);
				}
				else {
					// The null check on cSimple.JewelInfo means a pooled item that has never been
					// filled cannot come up SELECTED on its first draw.
					if (null != cSimple.JewelInfo && SelectedItemGID == JewelInfoGIDList[Mathf.Abs(realIndex)] ) 
					{
						cSimple.SetData(
						GameManager.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]), 
						Common_JewelSimple.State.SELECTED, 
						false);
					} 
					else 
					{
						cSimple.SetData(
						GameManager.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]), 
						defaultJewelState, 
						false);
					}
				}
			}
		}
		else {
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Hides every optional part of the detail view and all action buttons, then shows only those
	/// the new state needs.
	/// </summary>
	void ChangeState(SettingJewelryState state)
	{
		CurrentState = state;

		CommonJewelInfo.BasicDesc.SetActive(false);
		CommonJewelInfo.LevelUpDesc.SetActive(false);
		CommonJewelInfo.BasicDefault.SetActive(false);
		CommonJewelInfo.BasicEvolution.SetActive(false);

		LeftButton.gameObject.SetActive(false);
		LeftCostButton.gameObject.SetActive(false);
		RightButton.gameObject.SetActive(false);
		CostButton.gameObject.SetActive(false);
		CenterButton.gameObject.SetActive(false);

		AutoSelectDescLabel.gameObject.SetActive(false);

		SetSortPopupState(CurrentState);
		
		switch (CurrentState) {
		case SettingJewelryState.DEFAULT:{	
			CommonJewelInfo.BasicDesc.SetActive(true);

			// The branches test bit masks from most to least specific, so the first match wins.
			// For example, jewelState 7 fails (7 & 15) == 15 but passes (7 & 7) == 7 and shows the
			// center button; jewelState 3 reaches the third branch and shows the cost button with
			// the promotion price.
			int jewelState = TableManager.GetJewelState(JewelInfo, UseJewelInfoGIDList);

			// 정련을 할 수 있으면 정련 후 진화
			if ((jewelState & 15) == 15) {
				CommonJewelInfo.BasicDefault.SetActive(true);
			} 
			// 진화를 할 수 있을 때
			else if ((jewelState & 7) == 7) {
				CenterButton.gameObject.SetActive(true);
				CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Jewel_5");
				CommonJewelInfo.BasicDefault.SetActive(true);
			} 
			// 진화를 위한 강화가 가능할 때
			else if ((jewelState & 3) == 3) {
				CenterButton.gameObject.SetActive(false);
				CommonJewelInfo.BasicDefault.SetActive(true);
				CostButton.gameObject.SetActive(true);
				CostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_08");
				// The price comes from the first goods row of category 45; CostButtonClicked reads
				// the same row, so the shown price and the charged check stay in step.
				RowDataContainer.Goods.DataSegment promotionGoodsData = TableManager.GetGoodsByCategory(45)[0];
				GameManager.instance.UIManager.SetIcon(CostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(promotionGoodsData.Currency));
				int price = GameManager.instance.NetdataManager.GetGoodsPrice(promotionGoodsData);
				GameManager.instance.UIManager.SetCurrencyCountLabel(CostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), promotionGoodsData.Currency, price);
			} 
			// 정련을 할 수 있는 상황이시면
			else if((jewelState & 1) == 1) {
				CostButton.gameObject.SetActive(true);
				CostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Enchant_UI_12");
				GameManager.instance.UIManager.SetIcon(CostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(1));
				// The cost is the NeedGold of the enchant-exp row for the next grade at level 0;
				// CostButtonClicked checks gold against the same row.
				RowDataContainer.EnchantExp.DataSegment needExpData = TableManager.GetEnchantExp(JewelInfo.grade+1, 0);
				GameManager.instance.UIManager.SetCurrencyCountLabel(CostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), 1, needExpData.NeedGold);
				CommonJewelInfo.BasicEvolution.SetActive(true);
			}
			else {
				CenterButton.gameObject.SetActive(true);
				CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Hero_UI_13");
				CommonJewelInfo.BasicDefault.SetActive(true);
			}

			SetJewel(JewelInfo, ItemJewelData);
			// DEFAULT always resets unselected list items to NONE.
			UpdateJewelList(Common_JewelSimple.State.NONE);
		}break;
			
		case SettingJewelryState.LEVELUP:{
			CommonJewelInfo.LevelUpDesc.SetActive(true);
			CommonJewelInfo.BasicDefault.SetActive(true);
			
			LeftCostButton.gameObject.SetActive(true);
			SetLeftCostButton();
			
			RightButton.gameObject.SetActive(true);
			RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("N_D_UI_40");

			AutoSelectDescLabel.gameObject.SetActive(true);

			// SetLevelUpJewel runs before the material list is cleared, so it sees whatever was
			// checked before this state change.
			SetLevelUpJewel();
			
			UseJewelInfoGIDList.Clear();
			UpdateUseJewelDataList();
			UpdateJewelList(Common_JewelSimple.State.NONE);
		}break;
		}
	}

	/// <summary>
	/// Forces DEFAULT to ascending and LEVELUP to descending order, both with JEWEL_TYPE.NONE. It
	/// re-sorts only when one of the options actually changed, and it always rewrites the popup
	/// labels.
	/// </summary>
	void SetSortPopupState(SettingJewelryState state)
	{
		bool forceSort = false;
		switch (state){
		case SettingJewelryState.DEFAULT:{
			if (CurrentSortOption1 != SortOptionType1.AscendingOrder || CurrentSortOption2 != JEWEL_TYPE.NONE) {
				forceSort = true;
			}
			CurrentSortOption1 = SortOptionType1.AscendingOrder;
			CurrentSortOption2 = JEWEL_TYPE.NONE;
		}break;
			
		case SettingJewelryState.LEVELUP:{
			if (CurrentSortOption1 != SortOptionType1.DescendingOrder || CurrentSortOption2 != JEWEL_TYPE.NONE) {
				forceSort = true;
			}
			CurrentSortOption1 = SortOptionType1.DescendingOrder;
			CurrentSortOption2 = JEWEL_TYPE.NONE;
		}break;
		}

		UILabel		label1 = SortList1.GetComponentInChildren<UILabel>();
		if (null != label1) {
			// The enum value is used as an index into the popup items, so every value reached here
			// must be within the items that Init added.
			label1.text = SortList1.items[(int)CurrentSortOption1];
		}			
		UILabel		label2 = SortList2.GetComponentInChildren<UILabel>();
		if (null != label2) {
			label2.text = SortList2.items[(int)CurrentSortOption2];
		}

		if (forceSort) {
			SortList();
		}
	}

	void SetEmptyJewel()
	{
		CommonJewelInfo.SetEmptyJewel();
	}

	/// <summary>
	/// Looks up the jewel by GID and its item-table row, then forwards both to the detail widget;
	/// an unknown GID makes jewelInfo null and the idx read throws.
	/// </summary>
	void SetJewel(long jewelGID)
	{
		Jewel jewelInfo = GameManager.instance.NetdataManager.GetAccJewel(jewelGID);
		SetJewel(jewelInfo, TableManager.GetItemListByItemID(jewelInfo.idx));
	}

	void SetJewel(Jewel jewelInfo, RowDataContainer.ItemList.DataSegment itemJewelData)
	{
		CommonJewelInfo.SetJewel(jewelInfo, itemJewelData, UseJewelInfoGIDList);
	}
	
	void SetLevelUpJewel()
	{
		CommonJewelInfo.SetLevelUpJewel(ItemJewelData, JewelInfo, UseJewelInfoGIDList, SelectAutoClick);
	}

	void UpdateExp(Jewel jewelInfo, RowDataContainer.ItemList.DataSegment itemJewelData)
	{
		CommonJewelInfo.UpdateExp(jewelInfo, itemJewelData, UseJewelInfoGIDList);
	}
	
	/// <summary>
	/// Only stores the state that OnInitializeItem uses for items that are neither checked nor
	/// selected; the list is not redrawn here.
	/// </summary>
	void UpdateJewelList(Common_JewelSimple.State state)
	{
		defaultJewelState = state;
	}
	
	void UpdateUseJewelDataList()
	{
		CommonJewelInfo.UpdateUseJewelDataList(UseJewelInfoGIDList);
	}

	public void ChangeSortOption1(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList) {
			// The selected label's position in the popup items becomes the enum value; a label not
			// found in the items gives IndexOf -1.
			CurrentSortOption1 = (SortOptionType1)popupList.items.IndexOf(select);
			SortList();
			
			UILabel label = popupList.GetComponentInChildren<UILabel>();
			if (null != label) {
				label.text = select;
			}
		}
	}
	
	public void ChangeSortOption2(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList) {
			CurrentSortOption2 = (JEWEL_TYPE)popupList.items.IndexOf(select);
			SortList();
			UILabel label = popupList.GetComponentInChildren<UILabel>();
			if (null != label) {
				label.text = select;
			}
		}
	}
	
	public void SortList()
	{
		// Takes a freshly sorted GID list from Util instead of reordering the old one, so jewels
		// added or removed since the last sort are picked up; the list count label is then
		// recomputed.
		JewelInfoGIDList = Util.SortJewelInfo(CurrentSortOption1, CurrentSortOption2);
		JewelryWarpcotent.UpdateChildren();
		JewelryWarpcotent.ResetClipping();
	
		int inventorySize = GameManager.instance.NetdataManager.GetAccLimitJewel();	
		JewelryCount.text = GameManager.instance.NetdataManager.GetAccJewelList().Count + " / " + inventorySize;	
	}

	/// <summary>
	/// DEFAULT: clicking another jewel makes it the new target. LEVELUP: clicking the target
	/// replays the accent tweens on the right button, and clicking any other jewel toggles it as
	/// material.
	/// </summary>
	void JewelClicked(GameObject go)
	{
		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.SmallButton]);
		Common_JewelSimple clickedJewel = go.GetComponent<Common_JewelSimple>();

		switch (CurrentState) {
		case SettingJewelryState.DEFAULT:{
			if ( SelectedItemGID != clickedJewel.JewelInfo.gid) {
				// Only the eight pooled items exist as children, so just a visible copy of the old
				// selection can be reset here; off-screen items pick up the change when
				// OnInitializeItem redraws them.
				for(int i=0; i<JewelryWarpcotent.transform.childCount; i++) {
					if (null == JewelryWarpcotent.transform.GetChild(i).GetComponent<Common_JewelSimple>().JewelInfo) continue;

					if (SelectedItemGID == JewelryWarpcotent.transform.GetChild(i).GetComponent<Common_JewelSimple>().JewelInfo.gid) {
						JewelryWarpcotent.transform.GetChild(i).GetComponent<Common_JewelSimple>().ChangeState(defaultJewelState);
					}
				}
				SelectedItemGID = clickedJewel.JewelInfo.gid;
				
				JewelInfo = clickedJewel.JewelInfo;
				ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);
				clickedJewel.ChangeState(Common_JewelSimple.State.SELECTED);
				// ChangeState(DEFAULT) rebuilds the detail view for the new JewelInfo and
				// ItemJewelData, so both must be set before this call.
				ChangeState(SettingJewelryState.DEFAULT);
			}
		}break;
			
		case SettingJewelryState.LEVELUP:{
			if (SelectedItemGID == clickedJewel.JewelInfo.gid) {
				UITweener[] tweeners = RightButtonAccentEffSpirte.GetComponents<UITweener>();

				foreach (UITweener tweener in tweeners)	{
					tweener.ResetToBeginning();
					tweener.PlayForward();
				}
			}
			else {
				if (UseJewelInfoGIDList.Contains(clickedJewel.JewelInfo.gid)) {
					UseJewelInfoGIDList.Remove(clickedJewel.JewelInfo.gid);
					clickedJewel.ChangeState(Common_JewelSimple.State.NONE);
					UpdateExp(JewelInfo, ItemJewelData);
					SetLevelUpJewel();
					UpdateUseJewelDataList();
				}
				else {
					int		jewelState = TableManager.GetJewelState(JewelInfo, UseJewelInfoGIDList);
					
					// A new material is added only while bit 0 of the state is clear; once the
					// checked materials set that bit, further clicks add nothing, though removing
					// still works.
					if ((jewelState & 1) != 1) {
						UseJewelInfoGIDList.Add(clickedJewel.JewelInfo.gid);
						clickedJewel.ChangeState(Common_JewelSimple.State.CHECK);
						UpdateExp(JewelInfo, ItemJewelData);
						SetLevelUpJewel();
						UpdateUseJewelDataList();
					}
				}
				
				// The gold cost is refreshed after every add or remove, because it is computed
				// from UseJewelInfoGIDList.
				SetLeftCostButton();
			}
		}break;
		}
	}

	public void LeftButtonClicked()
	{
		switch (CurrentState) {
		case SettingJewelryState.DEFAULT: {
			// A jewel at grade 5 and level 5 cannot enter LEVELUP from here.
			if (JewelInfo.grade == 5 && JewelInfo.level == 5) {
				break;
			}
			ChangeState(SettingJewelryState.LEVELUP); 
		}break;
			
		case SettingJewelryState.LEVELUP:{
			// The cost is computed before the empty-list check, but nothing is sent with no
			// materials checked.
			int usingGold = TableManager.GetJewelNeedUpgradeGold(UseJewelInfoGIDList);
			if (UseJewelInfoGIDList.Count == 0) {
				break;
			}
			
			if(GameManager.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.GOLD, usingGold) == false) {
				string currencyName = Util.GetCurrencyName(CURRENCY_TYPE.GOLD);
				GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { currencyName, currencyName }, () => { 
					Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD); }, null);
				break;
			}
			// The request is built and sent only from the callback passed to CheckImportantJewel,
			// so it reads JewelInfo and the material list as they are when that callback runs.
			GameManager.instance.NetdataManager.CheckImportantJewel(UseJewelInfoGIDList, 
				()=>
				{
					EFJewelEnchantInInven.Req req = new EFJewelEnchantInInven.Req();
					req.target = JewelInfo.gid;
					foreach(long jewel in UseJewelInfoGIDList) { 
						req.itemGids.Add(jewel);
					}
					req.SetCallBack(JewelEnchant);
					
					GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				}
			);
		}break;
		}
	}

	public void CostButtonClicked()
	{
		switch (CurrentState) {
		case SettingJewelryState.DEFAULT :{
			// Re-evaluates the same masks as ChangeState in the same order, so the click acts on
			// the case whose button was shown; the (jewelState & 7) == 7 case matches first and
			// does nothing here.
			int jewelState = TableManager.GetJewelState(JewelInfo, UseJewelInfoGIDList);
			// 만렙에 진화 단계이면 return
			if ((jewelState & 7) == 7) {
				
			}
			else if ((jewelState & 3) == 3) {
				RowDataContainer.Goods.DataSegment	promotionGoodsData = TableManager.GetGoodsByCategory(45)[0];
				int	price = GameManager.instance.NetdataManager.GetGoodsPrice(promotionGoodsData);
				
				if(GameManager.instance.NetdataManager.CheckCurrency(promotionGoodsData.Currency, price) == false) {
					GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(promotionGoodsData.Currency), Util.GetCurrencyName(promotionGoodsData.Currency) },
					                                                        () => { Util.ShowCurrencyShop(promotionGoodsData.Currency); }, null);
					break;
				}
				// The promotion request is sent only from the confirm callback of the buy popup.
				GameManager.instance.PopupManager.ShowBuyMessageByCode("Jewel_Promotion", promotionGoodsData.Currency, price, null,
					()=> { EFJewelPromotionInInven.Req req = new EFJewelPromotionInInven.Req();
						req.target = JewelInfo.gid;
						req.SetCallBack(JewelPromotion);
						GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req); });
			}
			else if ((jewelState & 1) == 1) {
				RowDataContainer.EnchantExp.DataSegment	needExpData = TableManager.GetEnchantExp(JewelInfo.grade+1, 0);
				
				// When no enchant-exp row exists, the gold check is skipped and the evolution
				// request is still sent.
				if (null != needExpData && GameManager.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.GOLD, needExpData.NeedGold) == false) {
					string currencyName = Util.GetCurrencyName(CURRENCY_TYPE.GOLD);
					GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { currencyName, currencyName }, () => { 
						Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD); }, null);
					break;
				}
				
				EFJewelEvolInInven.Req req = new EFJewelEvolInInven.Req();
				req.target = JewelInfo.gid;
				req.SetCallBack(JewelEvol);
				GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}break;
		}
	}
	
	/// <summary>
	/// Opens the super-grade panel and hands it the current target jewel.
	/// </summary>
	void ShowJewelSuperGradePanel()
	{
		GameObject go = GameManager.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_SUPER_GRADE_PANEL, null);
		JewelSuperGradePanel Panel = go.GetComponent<JewelSuperGradePanel>();
		Panel.SetJewelSuperGradeInInven(JewelInfo);
	}

	public void CenterButtonClicked()
	{
		switch (CurrentState) {
		case SettingJewelryState.DEFAULT :
			int jewelState = TableManager.GetJewelState(JewelInfo, UseJewelInfoGIDList);
			// The super-grade path needs bits 0 to 2 set and bit 3 clear; every other state sends
			// the center button into LEVELUP.
			if ((jewelState & 8) == 0 && (jewelState & 7) == 7) {
				RowDataContainer.EnchantStatusSuper.DataSegment superData = TableManager.GetEnchantStatusSuper(JewelInfo.superGrade + 1);
				// The account-level requirement comes from the row for the next super grade; if
				// that row is missing, the check is skipped.
				if (null != superData && superData.NeedAccountLevel > GameManager.instance.NetdataManager.GetAccount().level) {
					GameManager.instance.PopupManager.ShowMessageByCode("Jewel_Super_Error", new object[] { (JewelInfo.superGrade + 1).ToString(), superData.NeedAccountLevel.ToString() }, null, null);
				}
				else if (JewelInfo.superGrade == 0) {
					// The first super grade (superGrade 0) shows a warning whose confirm callback
					// opens the panel; later grades open it directly.
					GameManager.instance.PopupManager.ShowMessageByCode("Jewel_Super_Warning", null, ShowJewelSuperGradePanel, null);
				}
				else {
					ShowJewelSuperGradePanel();
				}
			}
			else {
				ChangeState(SettingJewelryState.LEVELUP);
			}
			break;
		}
	}

	public void RightButtonClicked()
	{
		switch (CurrentState) {
		case SettingJewelryState.DEFAULT :{
		}break;
			
		case SettingJewelryState.LEVELUP:{
			// Leaving LEVELUP drops every checked material and resets the visible pooled items
			// other than the target to NONE before returning to DEFAULT.
			UseJewelInfoGIDList.Clear();	// select item list clear
			
			for(int i=0; i<JewelryWarpcotent.transform.childCount; i++) {
				if (null == JewelryWarpcotent.transform.GetChild(i).GetComponent<Common_JewelSimple>().JewelInfo)
					continue;
				
				if (SelectedItemGID != JewelryWarpcotent.transform.GetChild(i).GetComponent<Common_JewelSimple>().JewelInfo.gid) {
					JewelryWarpcotent.transform.GetChild(i).GetComponent<Common_JewelSimple>().ChangeState(Common_JewelSimple.State.NONE);
				}
			}
			ChangeState(SettingJewelryState.DEFAULT);
		}break;
		}
	}

	public void ExtendButtonClicked()
	{
		EFInventoryAdd.Req		req = new EFInventoryAdd.Req();
		
		req.type = INVEN_ADD_TYPE.JEWEL;
		
		req.SetCallBack(InventoryAdd);
		
		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// Stores the new assets and jewel inventory limit from the ack.
	/// </summary>
	void InventoryAdd(string data)
	{
		EFInventoryAdd.Ack ack = NJson.Decode<EFInventoryAdd.Ack>(data);
		GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);
		GameManager.instance.NetdataManager.SetAccLimitJewel(ack.size);
	}
	
	void JewelEnchant(string data)
	{
		EFJewelEnchantInInven.Ack ack = NJson.Decode<EFJewelEnchantInInven.Ack>(data);
		
		// The ack is applied only inside the action passed to the direction panel along with the
		// ENCHANT type. That action stores the jewel and assets, removes each consumed material
		// from the inventory, and rebuilds the panel through SetData.
		object[]	datas = new object[2]{ (int)(UIDirectionManager.Type.ENCHANT), (System.Action)(() => 
			{ 
				GameManager.instance.NetdataManager.SetAccJewel(ack.jewel); 
				GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);
				
				foreach(long gid in ack.itemGids)
				{
					GameManager.instance.NetdataManager.RemoveAccJewel(gid);
				}
				UseJewelInfoGIDList.Clear();
				SetData(ack.jewel);
			}) };



		GameManager.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, datas);
	}
	
	void JewelEvol(string data)
	{
		EFJewelEvolInInven.Ack ack = NJson.Decode<EFJewelEvolInInven.Ack>(data);
		
		Vector2		directionPos = Variable.GetVector2(-511.0f, 170.0f);
		List<Vector2>		posList = new List<Vector2>();
		posList.Add(Variable.GetVector2(-276.0f, -14.0f));
		// The second effect position moves down 21 units per stat line. For example, 3 stats give
		// -59 + 3 * -21 = -122.
		posList.Add(Variable.GetVector2(-276.0f, -59 + ack.jewel.stats.Count * -21));
		
		object[]	datas2 = new object[4]{ (int)(UIDirectionManager.Type.EVOL), directionPos, posList.ToArray(), (System.Action)(() =>
			{
				GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);
				GameManager.instance.NetdataManager.SetAccJewel(ack.jewel);
				SetData(ack.jewel);
			}) };
		
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, datas2);
	}
	
	void JewelPromotion(string data)
	{
		// Unlike enchant and evolution, the promotion result is applied at once, and the upgrade
		// effect plays afterwards over the rebuilt panel.
		EFJewelPromotionInInven.Ack ack = NJson.Decode<EFJewelPromotionInInven.Ack>(data);
		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Upgrade01]);
		GameManager.instance.NetdataManager.SetAccJewel(ack.jewel);
		GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);
		SetData(ack.jewel);

		UIDirectionManager.ShowGetUpgradeEff(GameManager.instance.UIManager.UIRoot, -510.0f, 170.0f, this.transform.localPosition.z-200.0f, TableManager.ParseUICode("Item_Promo_2"), 1500);
	}

	void MoveCarvePanelClick(GameObject go)
	{
		GameObject panelObj = GameManager.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_CARVE_PANEL, null);
		
		JewelCarvePanel		panel = panelObj.GetComponent<JewelCarvePanel>();
		panel.SetJewelCarveInInven(JewelInfo);
	}
	
	/// <summary>
	/// Shows the gold needed for the materials checked so far; it is called whenever
	/// UseJewelInfoGIDList changes in LEVELUP.
	/// </summary>
	void SetLeftCostButton()
	{
		LeftCostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Enchant_UI_14");
		GameManager.instance.UIManager.SetIcon(LeftCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(1));		
		GameManager.instance.UIManager.SetCurrencyCountLabel(LeftCostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), 1, TableManager.GetJewelNeedUpgradeGold(UseJewelInfoGIDList));
	}
	
	public void HelpClick()
	{
		GameManager.instance.UIManager.ShowHelpPopup(HELP_BASECODE.ENCHANT, null);
	}

	/// <summary>
	/// Walks the list in its current sorted order and checks a jewel only if it is grade 1 or 2 at
	/// level 0 with exp equal to that grade's level-0 Accum_Need_Exp, has an enchant-status row and
	/// that row's Shine is not 1. The target and jewels already checked are skipped.
	/// </summary>
	void SelectAutoClick(GameObject go)
	{
		for(int i=0; i<JewelInfoGIDList.Count; ++i)
		{
			// The state is recomputed on every pass because each added material changes it; the
			// loop stops as soon as bit 0 is set, the same limit JewelClicked enforces.
			int jewelState = TableManager.GetJewelState(JewelInfo, UseJewelInfoGIDList);
			if((jewelState & 1) == 1)
				break;

			if(UseJewelInfoGIDList.Contains(JewelInfoGIDList[i]))
				continue;

			if(SelectedItemGID == JewelInfoGIDList[i])
				continue;

			Jewel item = GameManager.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[i]);
			if(item == null)
				continue;

			if((item.grade != 1 || item.level != 0) && (item.grade != 2 || item.level != 0))
				continue;

			if(item.grade == 1 && item.level == 0 && item.exp != TableManager.GetEnchantExp(1,0).Accum_Need_Exp) 
				continue;

			if(item.grade == 2 && item.level == 0 && item.exp != TableManager.GetEnchantExp(2,0).Accum_Need_Exp) 
				continue;

			RowDataContainer.EnchantStatus.DataSegment enchantStatusData = TableManager.GetEnchantStatusByID(item.idx);
			if(enchantStatusData == null || enchantStatusData.Shine == 1) 
				continue;

			UseJewelInfoGIDList.Add(JewelInfoGIDList[i]);
		}
		// After the loop, the list is re-sorted and the experience bar, level-up preview, material
		// list and gold cost are all refreshed from the new selection.
		SortList();
		UpdateExp(JewelInfo, ItemJewelData);
		SetLevelUpJewel();
		UpdateUseJewelDataList();
		SetLeftCostButton();
	}
}
