/*
 * Runs the shop screen: Init starts platform billing and purchase restore when the platform calls
 * for it, fetches the shop NPC, then builds the category tabs and shows the requested category. A
 * tab click goes through SelectShopCategoryGroup to SetShop. SetShop clears the previous listing
 * and then does one of two things: it builds diamond goods from the local tables into the big
 * grid, or it shows server goods info cached in NetdataManager in the small grid, asking the
 * server first when nothing is cached. Server replies come back as EventListener events,
 * registered in Start, that call SetShop again for the current group. ShopItemList and the two
 * selection indices hold the current listing and are reset on every rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LD;
using RowDataContainer;

/// <summary>
/// 상점 패널 처리.
/// </summary>
public class ShopPanel : BasePanel 
{
	public GameObject NPC;
	public GameObject NPCCollider;

	public UIGrid tapGrid;
	public UILabel shopGroupName;

	public ShopTitleGroup shopTitleGroup;
	public UIPopupList orderPopupList;
	public UIPopupList diaClassPopupList;
	/// <summary>
	/// Category groups in tab order: tab child i always shows categoryGroupList[i], so an index
	/// into this list is also a tab index.
	/// </summary>
	private List<int> categoryGroupList = new List<int>();

	public UISprite npcIconSprite;
	public GameObject npcDescGroup;
	public UILabel npcDescLabel;

	public GameObject npcDiaDescGroup;
	public UILabel npcDiaDescFirstLabel;
	public UILabel npcDiaDescSecondLabel;
	public UILabel npcDiaDescVipLabel;

	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject common_ShopItemObj;
	public UIScrollView bigScrollView;
	public UIGrid bigGrid;
	public GameObject common_BigShopItemObj;

	public UILabel botTitleLabel;
	public UILabel botDescLabel;
	public UILabel botWarnigLabel;
	public GameObject botButton;
	
	/// <summary>
	/// Popup panels that InitShop places 50 depth units above this panel so they draw over the
	/// shop.
	/// </summary>
	public List<UIPanel> poupPanelList = new List<UIPanel>();
	public GameObject popupGroupRoot;
	
	public GameObject shopItemPopupObj;
	public GameObject shopSpiritPopupObj;
	public GameObject shopCharacterPopupObj;
	public GameObject shopGoodsPopupObj;
	public GameObject shopAddSlotPopupObj;
	public GameObject shopDiaPopupObj;
	
	/// <summary>
	/// Popup that the buy and escape handlers destroy when it is set.
	/// </summary>
	[HideInInspector]
	public ShopBasePopup shopBasePopup;

	[HideInInspector]
	public int curCategoryGroup = SHOP_CATEGORY_GROUP.DIA;

	/// <summary>
	/// Order matters: the numeric value indexes orderPopupList.items, so None, ascending and
	/// descending must be items 0, 1 and 2.
	/// </summary>
	enum OrderType { None, AscendingOrder, DescendingOrder };
	private OrderType _curOrderType = OrderType.None;
	
	/// <summary>
	/// Numeric values index diaClassPopupList.items in the same way as OrderType.
	/// </summary>
	enum DiaClassType { All, Montly, Normal, Gift}
	private DiaClassType _curDiaClassType = DiaClassType.All;
	/// <summary>
	/// Listing built by the last SetShop. The key is the table Index for diamond goods and the
	/// server idx for goods info. Big items are stored here too, so Common_BigShopItem must derive
	/// from Common_ShopItem.
	/// </summary>
	private Dictionary<int, Common_ShopItem> ShopItemList = new Dictionary<int, Common_ShopItem>();

	/// <summary>
	/// Selection holds at most one meaningful index at a time, and -1 means nothing is selected.
	/// InitItemObj resets both before it sets one.
	/// </summary>
	private int selectGoodsIndex = -1;
	private int selectGoodsInfoIndex = -1;
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// When the platform is not Welmeza, or no user is logged in, the shop still opens but no
		// billing setup runs.
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			Welmeza.LocalUser loginUser = DradevoUser.Instance.LocalUser;
			if(loginUser != null)
			{
				Debug.Log("==> InAppInit");
				// The billing setup runs only on the Welmeza platform with a logged-in user.
				// Purchases are restored only after setup succeeds.
				Welmeza.Billing.DradevoInAppManager.StartSetup(loginUser.userKey.ToString(), ((bool InAppSuccess, DradevoException InAppException) =>
				{
					Debug.Log("<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException);
					if(InAppSuccess)
					{
						Singleton<GameManager>.instance.IsInAppInitSucceed = true;
						Debug.Log("Success Start Billing Service");
						CheckRestoreItems();
					}
					else
					{						
						if(InAppException != null)
						{
							Debug.Log("InAppException error :: code =" + InAppException.getErrorCode() + ", errorMessage =" + InAppException.getErrorMessage());
						}
						// The flag is cleared so other code can tell billing is unavailable. Only
						// PlayStore and AppStore get a message; any other market fails without
						// one.
						Singleton<GameManager>.instance.IsInAppInitSucceed = false;
						
						//인앱서비스 초기화에 실패한 경우는 상점 이용을 못함
						if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
						{							
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Shop_Unavailable", null, null, null);
						}
						else if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.AppStore)
						{							
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Shop_Unavailable_IOS", null, null, null);
						}
					}
				}));
			}
			else
			{
				Debug.LogError("DradevoUser.Instance.LocalUser is null!!");
			}
		}

		// The app state switches to the shop group first, because the NPC asked for on the next
		// line is only fetched after it. StartNpcAni below needs NPC to be set.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetNormalShopGroup");
		NPC = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetNormalShopNPC") as GameObject;

		UIEventListener.Get(NPCCollider).onClick = NPCClick;
		StartNpcAni();

		// data must be a boxed int category group; any other type makes this cast throw.
		curCategoryGroup = (int)data;
		ShowShopPanel(curCategoryGroup);

		Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_SHOP });
	}

	/// <summary>
	/// 나가기
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		
		// Sends the app state back to the UI group, mirroring the SetNormalShopGroup notify in
		// Init.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
	}
	
	/// <summary>
	/// Can be called again to switch groups. The popup handlers are assigned, not added, so
	/// repeated calls do not stack them.
	/// </summary>
	public void ShowShopPanel(int _categoryGroup)
	{
		curCategoryGroup = _categoryGroup;
		InitShop();
		
		SetCategoryGroupTab();
		
		orderPopupList.onSelectionChange = OrderPopupListChange;
		diaClassPopupList.onSelectionChange = DiaClassPopupListChange;
	}	
	
	private void InitShop()
	{
		// Going through the properties also rewrites the popup labels to match the reset values.
		curOrderType = OrderType.None;
		curDiaClassType = DiaClassType.All;
		
		botTitleLabel.text = string.Empty;
		botDescLabel.text = string.Empty;
		
		selectGoodsIndex = -1;
		selectGoodsInfoIndex = -1;
		ShopItemList.Clear();
		
		for (int i = 0; i < poupPanelList.Count; i++)
		{
			// Every popup gets the same depth, this panel's depth plus 50. For example, a panel at
			// depth 10 puts its popups at 60.
			poupPanelList[i].depth = GetComponent<UIPanel>().depth + 50;
		}
	}
	
	private void StartNpcAni()
	{
		NPC.GetComponent<Animator>().SetTrigger("Start");
	}
	
	private void NPCClick(GameObject go)
	{
		NPC.GetComponent<Animator>().SetTrigger("IdleRandom");
	}
	
	/// <summary>
	/// Turns the NPC around its Y axis by the horizontal drag delta: dragging right by 5 lowers the
	/// Y angle by 5 degrees. It does nothing before NPC is set.
	/// </summary>
	private void NPCDrag(GameObject go, Vector2 v2)
	{
		if (NPC != null)
		{
			NPC.transform.localEulerAngles -= Variable.GetVector3(0f, v2.x, 0f);
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// tapGrid
	/// <summary>
	/// 카테고리 그룹 탭 세팅
	/// </summary>
	private void SetCategoryGroupTab()
	{
		// All tabs are hidden first. Only the first categoryGroupList.Count children are shown
		// again below, so children beyond the list stay hidden.
		for (int i = 0; i < tapGrid.GetChildList().Count; i++)
		{
			tapGrid.GetChildList()[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < tapGrid.GetChildList().Count; i++)
		{	
			UIEventListener.Get(tapGrid.GetChildList()[i].gameObject).onClick = SelectShopCategoryGroup;
		}
		
		categoryGroupList.Clear();
		categoryGroupList.Add(SHOP_CATEGORY_GROUP.DIA);
		categoryGroupList.Add(SHOP_CATEGORY_GROUP.RESOURCE);
		categoryGroupList.Add(SHOP_CATEGORY_GROUP.STUFF);
		categoryGroupList.Add(SHOP_CATEGORY_GROUP.ELEMENT_SLOT);
		categoryGroupList.Add(SHOP_CATEGORY_GROUP.CHARACTER_SLOT);
		categoryGroupList.Add(SHOP_CATEGORY_GROUP.ENCHANT_SLOT);

		// The hidden and dark groups are appended only when the server allows them, so their tab
		// index depends on which earlier groups are present. CategoryGroupToTabNum is used to find
		// them instead of a fixed index.
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleHiddenShop() == true)
		{
			categoryGroupList.Add(SHOP_CATEGORY_GROUP.HIDDEN);
			if (Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList == true)
			{
				// The new-marker is placed right after HIDDEN was appended, so the lookup here
				// cannot return -1.
				Singleton<GameManager>.instance.UIManager.AddNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(SHOP_CATEGORY_GROUP.HIDDEN)].gameObject, 1f, 38f, 25f);
			}
		}
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleDarkShop() == true)
		{
			categoryGroupList.Add(SHOP_CATEGORY_GROUP.DARK);
			if (Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList == true)
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(SHOP_CATEGORY_GROUP.DARK)].gameObject, 1f, 38f, 25f);
			}
		}
		
		tapGrid.Reposition();
		
		for (int i = 0; i < categoryGroupList.Count; i++)
		{	
			tapGrid.GetChildList()[i].gameObject.SetActive(true);
			// The tab's name is set to the group number as a string. SelectShopCategoryGroup and
			// UpdateCategoryAddNewObj parse it back with Int32.Parse, so renaming tabs elsewhere
			// breaks both.
			tapGrid.GetChildList()[i].gameObject.name = categoryGroupList[i].ToString();
			Singleton<GameManager>.instance.UIManager.SetIcon(tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCategoryGroupIconName(categoryGroupList[i]));
		}
		
		UpdateVipInfo();
		// If curCategoryGroup is not in the list (for example a hidden or dark group that is no
		// longer open), CategoryGroupToTabNum returns -1 and the first tab is selected instead.
		int curTabNum = CategoryGroupToTabNum(curCategoryGroup);
		SelectShopCategoryGroup(tapGrid.GetChildList()[curTabNum < 0 ? 0 : curTabNum].gameObject);
	}
	
	/// <summary>
	/// VIP 정보 갱신
	/// </summary>
	private void UpdateVipInfo()
	{
		// Also called through EventListener, so it refreshes the title, the tab markers and, in
		// the diamond group only, the VIP progress text without rebuilding the listing.
		shopTitleGroup.SetShopTitle(this);
		UpdateCategoryAddNewObj();
		if (curCategoryGroup == SHOP_CATEGORY_GROUP.DIA)
		{
			SetNpcDiaDesc();
		}
	}
	
	/// <summary>
	/// 카테고리 NaewObj visible 갱신
	/// </summary>
	private void UpdateCategoryAddNewObj()
	{
		// A tab shows the new-marker while its VIP time left is zero or less and loses it
		// otherwise. The DIA group, and any group not mapped here, is skipped.
		for (int i = 0; i < categoryGroupList.Count; i++)
		{
			if (tapGrid.GetChildList()[i].gameObject.activeSelf == false)
			{
				continue;
			}
			
			int categoryGroup = Int32.Parse(tapGrid.GetChildList()[i].gameObject.name);
			int categoryType = 0;
			// RESOURCE maps to a literal category type here, while the other groups use
			// GOODS_CATEGORY constants.
			if (categoryGroup == SHOP_CATEGORY_GROUP.RESOURCE) categoryType = 25;
			else if (categoryGroup == SHOP_CATEGORY_GROUP.STUFF) categoryType = GOODS_CATEGORY.STUFF;
			else if (categoryGroup == SHOP_CATEGORY_GROUP.ELEMENT_SLOT) categoryType = GOODS_CATEGORY.ELEMENT_SLOT;
			else if (categoryGroup == SHOP_CATEGORY_GROUP.CHARACTER_SLOT) categoryType = GOODS_CATEGORY.CHARACTER_SLOT;
			else if (categoryGroup == SHOP_CATEGORY_GROUP.ENCHANT_SLOT) categoryType = GOODS_CATEGORY.ENCHANT_SLOT;
			else if (categoryGroup == SHOP_CATEGORY_GROUP.HIDDEN) categoryType = GOODS_CATEGORY.HIDDEN_SHOP;
			else if (categoryGroup == SHOP_CATEGORY_GROUP.DARK) categoryType = GOODS_CATEGORY.DARK_SHOP;
			else continue;
			
			float remainTimeSec = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(categoryType);
			if (remainTimeSec <= 0)
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(tapGrid.GetChildList()[i].gameObject, 1f, 38f, 25f);
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.RemoveNewObj(tapGrid.GetChildList()[i].gameObject);
			}
		}	
	}
	
	/// <summary>
	/// 카테고리 그룹 선택시
	/// </summary>
	private void SelectShopCategoryGroup(GameObject go)
	{
		// Resetting the order to None lets SetGoodsDataListScroll fall back to ascending. The
		// goods info listing keeps the server order until the user picks an order.
		curOrderType = OrderType.None;
		for (int i = 0; i < tapGrid.GetChildList().Count; i++)
		{
			tapGrid.GetChildList()[i].GetComponent<UIToggle>().Set(false);
		}
		
		go.GetComponent<UIToggle>().Set(true);
		shopGroupName.text = Util.GetCategoryGroupName(Int32.Parse(go.name));
		
		// Each tab's depth falls by 10 for every step away from the clicked tab. With tabNum 2,
		// tab 0 gets background depths 129 and 130 and icon depth 131, while tab 2 gets 149, 150
		// and 151. The clicked tab is then raised to 160 and 161, above all of them.
		int tabNum = tapGrid.GetChildList().FindIndex(x => x.gameObject == go);
		
		for (int i = 0; i < categoryGroupList.Count; i++)
		{
			tapGrid.GetChildList()[i].transform.FindChild("BaseBackground").GetComponent<UIWidget>().depth = 149 - Mathf.Abs(tabNum - i) * 10;
			tapGrid.GetChildList()[i].transform.FindChild("Background").GetComponent<UIWidget>().depth = 150 - Mathf.Abs(tabNum - i) * 10;
			tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UIWidget>().depth = 151 - Mathf.Abs(tabNum - i) * 10;
			// Unselected icons are dimmed to 0.6 alpha; the clicked tab's icon is set back to 1
			// below.
			tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UISprite>().alpha = 0.6f;
		}
		
		go.transform.FindChild("Background").GetComponent<UIWidget>().depth = 160;
		go.transform.FindChild("Icon").GetComponent<UIWidget>().depth = 161;
		go.transform.FindChild("Icon").GetComponent<UISprite>().alpha = 1f;
		
		SetShop(Int32.Parse(go.name));
	}
	
	/// <summary>
	/// 세팅
	/// </summary>
	private void SetShop(int shopCategoryGroup)
	{
		// The selection is cleared before SetRight, so in groups other than DIA the bottom labels
		// are emptied. Both grids are emptied before new items are added, so ShopItemList and the
		// grids stay in step.
		selectGoodsIndex = -1;
		selectGoodsInfoIndex = -1;
		ShopItemList.Clear();
		SetRight();
		
		Util.RemoveAllChild(grid.gameObject);
		Util.RemoveAllChild(bigGrid.gameObject);
		
		curCategoryGroup = shopCategoryGroup;
		Debug.LogWarning("curCategoryGroup: " + curCategoryGroup);
		// Other listeners refresh account and entry labels for the group just set in
		// curCategoryGroup.
		EventListener.TriggerEvent("UpdateAccInfo");
		EventListener.TriggerEvent("SetEnterLabel");
		
		shopTitleGroup.SetShopTitle(this);
		
		if (curCategoryGroup == SHOP_CATEGORY_GROUP.DIA)
		{
			botWarnigLabel.gameObject.SetActive(true);
			

			// The diamond class filter can be opened only in the DIA group. Assigning the property
			// to itself reruns its setter so the label shows the kept filter.
			diaClassPopupList.collider.enabled = true;

			curDiaClassType = curDiaClassType;
		}
		else
		{
			botWarnigLabel.gameObject.SetActive(false);

			diaClassPopupList.collider.enabled = false;

			UILabel popupListLabel = diaClassPopupList.GetComponentInChildren<UILabel>();
			if (null != popupListLabel)
			{
				// Outside DIA the filter label is replaced with fixed UI text instead of a filter
				// name.
				popupListLabel.text = TableManager.ParseUICode("Shop_UI_38", true);
			}
		}

		if (curCategoryGroup == SHOP_CATEGORY_GROUP.DIA)
		{
			// Looks up the next VIP grade. When it is null the player is at the last grade, and
			// the VIP progress block is replaced by plain NPC text.
			VIP.DataSegment vipData = TableManager.GetVIPByGrade(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade + 1);		//최대 업그레이드 체크
			if (vipData != null)
			{
				npcDescGroup.SetActive(false);
				npcDiaDescGroup.SetActive(true);
				
				SetNpcDiaDesc();
			}
			else
			{
				npcDescGroup.SetActive(true);
				npcDiaDescGroup.SetActive(false);
				
				npcDescLabel.text = TableManager.ParseUICode("Shop_UI_21", true);
			}
		}
		else
		{
			npcDescGroup.SetActive(true);
			npcDiaDescGroup.SetActive(false);
			
			npcDescLabel.text = TableManager.ParseUICode("Shop_UI_39", true);
		}
		
		if (curCategoryGroup == SHOP_CATEGORY_GROUP.DIA)
		{
			List<Goods.DataSegment> goodsDataList = new List<Goods.DataSegment>();
			// The diamond listing starts from every table goods of this shop group. InAppListReq
			// is sent this full list before the monthly goods are pruned below.
			goodsDataList.AddRange(TableManager.GetGoodsByShopGroupType(curCategoryGroup));
			Singleton<GameManager>.instance.NetdataManager.InAppListReq(goodsDataList);
			
			Goods.DataSegment[] monthlyGoodsDataArray = TableManager.GetGoodsByCategory(GOODS_CATEGORY.DIA);
			if (monthlyGoodsDataArray != null)
			{
				// For each monthly diamond goods: if its account limit still allows buying, the
				// ordinary resource goods with the same Sorting value is removed, so only one of
				// the pair is listed. Otherwise the monthly goods itself is removed. Each removal
				// removes at most the first match.
				foreach (var goodsData in monthlyGoodsDataArray)
				{
					if (Singleton<GameManager>.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit) == true)
					{
						//구매가능
						//일반상품중에 이것과 같은 Sorting 재화 제거
						int resourceIndex = TableManager.GetGoodsByCategory_Sorting(GOODS_CATEGORY.RESOURCE, goodsData.Sorting).Index;
						for (int i = 0; i < goodsDataList.Count; i++)
						{
							if (goodsDataList[i].Index == resourceIndex)
							{
								goodsDataList.RemoveAt(i);
								break;
							}
						}
					}
					else
					{
						//구매불가능 - 구매제한 걸려있음
						//상품에 포함되어있던 것을 제거
						for (int i = 0; i < goodsDataList.Count; i++)
						{
							if (goodsDataList[i].Index == goodsData.Index)
							{
								goodsDataList.RemoveAt(i);
								break;
							}
						}
					}
				}
			}
			
			SetGoodsDataListScroll(goodsDataList.ToArray());		
		}
		else
		{
			if (curCategoryGroup == SHOP_CATEGORY_GROUP.STUFF ||
				curCategoryGroup == SHOP_CATEGORY_GROUP.HIDDEN ||
				curCategoryGroup == SHOP_CATEGORY_GROUP.DARK ||
				curCategoryGroup == SHOP_CATEGORY_GROUP.ELEMENT_SLOT ||
				curCategoryGroup == SHOP_CATEGORY_GROUP.CHARACTER_SLOT ||
				curCategoryGroup == SHOP_CATEGORY_GROUP.ENCHANT_SLOT ||
				curCategoryGroup == SHOP_CATEGORY_GROUP.RESOURCE)
			{
				// Goods info comes from the NetdataManager cache. A null cache sends a request
				// instead and leaves the grid empty, and the answer re-enters SetShop through
				// ShopGetGoodsCallback.
				List<LD.EFShopGetGoods.Ack.Goods> goodsInfoList = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoListByCategoryGroup(curCategoryGroup);
				if (goodsInfoList == null)
				{
					Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(curCategoryGroup, 0);
					// For the hidden and dark groups, the tab's new-marker is removed once their
					// goods are requested.
					if (curCategoryGroup == SHOP_CATEGORY_GROUP.HIDDEN)
					{
						Singleton<GameManager>.instance.UIManager.RemoveNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(SHOP_CATEGORY_GROUP.HIDDEN)].gameObject);
					}
					if (curCategoryGroup == SHOP_CATEGORY_GROUP.DARK)
					{
						Singleton<GameManager>.instance.UIManager.RemoveNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(SHOP_CATEGORY_GROUP.DARK)].gameObject);
					}
				}
				else
				{
					SetGoodsInfoListScroll(goodsInfoList.ToArray());
				}
			}
		}
	}
	
	/// <summary>
	/// 상점 물품 요청
	/// </summary>
	public void ShopGetGoodsCallback(object categoryType)
	{
		// The event parameter is not used. The listing is rebuilt for whatever group is current
		// when the answer arrives.
		SetShop(curCategoryGroup);
	}
	
	/// <summary>
	/// 구매시 제한설정되서 다시 가져옴
	/// </summary>
	public void BuyGoodsAccLimit()
	{
		// Rebuilding the current group makes goods whose account limit was just reached drop out
		// of the listing.
		SetShop(curCategoryGroup);
	}
	
	public override void Start()
	{
		base.Start();
		
		// Handlers registered here must match those removed in Destroy; otherwise events would
		// keep calling into a destroyed panel.
		EventListener.RegistEvent(new EventListener.OneParameterFunc(ShopGetGoodsCallback));
		EventListener.RegistEvent(new EventListener.NoParameterFunc(BuyGoodsAccLimit));
		EventListener.RegistEvent(new EventListener.NoParameterFunc(UpdateVipInfo));
		EventListener.RegistEvent(new EventListener.NoParameterFunc(SetCategoryGroupTab));
	}
	
	public override void Destroy()
	{
		base.Destroy();
		
		EventListener.RemoveEvent(new EventListener.OneParameterFunc(ShopGetGoodsCallback));
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(BuyGoodsAccLimit));
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(UpdateVipInfo));
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(SetCategoryGroupTab));
	}
	
	// ScrollView 처리부분
	//
	// goodsDataArray ===============================================================
	private void SetGoodsDataListScroll(Goods.DataSegment[] goodsDataArray)
	{
		// Filtering by curDiaClassType: All keeps everything, Gift and Montly keep their own
		// category, and Normal keeps both RESOURCE and DIA category goods.
		List<Goods.DataSegment> shopDataList = new List<Goods.DataSegment>();
		
		// 분류
		for (int i = 0; i < goodsDataArray.Length; i++)
		{
			if (curDiaClassType == DiaClassType.All)
			{
				shopDataList.Add(goodsDataArray[i]);
			}
			else if (curDiaClassType == DiaClassType.Gift && goodsDataArray[i].Category == GOODS_CATEGORY.GIFT)
			{
				shopDataList.Add(goodsDataArray[i]);
			}
			else if (curDiaClassType == DiaClassType.Montly && goodsDataArray[i].Category == GOODS_CATEGORY.MONTHLY)
			{
				shopDataList.Add(goodsDataArray[i]);
			}
			else if (curDiaClassType == DiaClassType.Normal)
			{
				if (goodsDataArray[i].Category == GOODS_CATEGORY.RESOURCE || goodsDataArray[i].Category == GOODS_CATEGORY.DIA)
				{
					shopDataList.Add(goodsDataArray[i]);
				}
			}
		}
		
		// 정렬
		if (curOrderType == OrderType.None)
		{
			// With no order chosen, diamond goods default to ascending Sorting, and the popup
			// label follows through the property setter.
			curOrderType = OrderType.AscendingOrder;
		}
		
		if (curOrderType == OrderType.AscendingOrder)
		{
			shopDataList.Sort((x, y) => x.Sorting.CompareTo(y.Sorting));
		}
		else if (curOrderType == OrderType.DescendingOrder)
		{
			shopDataList.Sort((x, y) => y.Sorting.CompareTo(x.Sorting));
		}
		
		// 렌더링
		foreach (var goodsData in shopDataList)
		{
			// Goods whose account limit is reached are filtered here, after sorting. They stay in
			// shopDataList, so the selection below takes the first goods that has an entry in ShopItemList.
			if (Singleton<GameManager>.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit) == false)
			{
				continue;
			}
			
			GameObject shopItemListObj = NGUITools.AddChild(bigGrid.gameObject, common_BigShopItemObj);
			shopItemListObj.GetComponent<Common_BigShopItem>().SetShopItemByGoodsData(goodsData);
			
			UIEventListener.Get(shopItemListObj).onClick = ItemObjClick;
			// Dictionary.Add throws if two listed goods share an Index.
			ShopItemList.Add(goodsData.Index, shopItemListObj.GetComponent<Common_BigShopItem>());
		}
		
		// 그리드 Select
		if (shopDataList.Count > 0)
		{
			Goods.DataSegment firstShownGoods = shopDataList.FirstOrDefault(x => ShopItemList.ContainsKey(x.Index));
			if (firstShownGoods != null)
			{
				InitItemObj(ShopItemList[firstShownGoods.Index].gameObject);
			}
		}
		
		// 스크롤 보이기
		scrollView.gameObject.SetActive(false);
		bigScrollView.gameObject.SetActive(true);
		
		bigGrid.Reposition();
		bigScrollView.ResetPosition();
	}
	
	// goodsInfoArray ===============================================================
	private void SetGoodsInfoListScroll(LD.EFShopGetGoods.Ack.Goods[] goodsInfoArray)
	{
		// The slot count is the first shop category row's Sell_Count plus the number of DIA_PIECE
		// goods whose Kind equals that row's Category_Type. For example, Sell_Count 6 with 2
		// matching goods gives 8 slots.
		int maxSlotCount = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Sell_Count;
		int dia = 0;
		foreach (Goods.DataSegment goodsData in TableManager.GetGoodsByCategory(GOODS_CATEGORY.DIA_PIECE))
		{
			if (goodsData.Kind == TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type)
			{
				dia++;
			}
		}
		int slotCount = maxSlotCount + dia;

		// A copy is sorted, so the caller's array keeps the server order.
		List<LD.EFShopGetGoods.Ack.Goods> shopInfoList = new List<LD.EFShopGetGoods.Ack.Goods>(goodsInfoArray);
		
		// 정렬
		if (curOrderType == OrderType.AscendingOrder)
		{
			shopInfoList.Sort((x, y) => y.price.CompareTo(x.price));
		}
		else if (curOrderType == OrderType.DescendingOrder)
		{
			shopInfoList.Sort((x, y) => x.price.CompareTo(y.price));
		}
		
		// 렌더링
		foreach (LD.EFShopGetGoods.Ack.Goods goodsInfo in shopInfoList)
		{
			GameObject shopItemListObj = NGUITools.AddChild(grid.gameObject, common_ShopItemObj);
			shopItemListObj.GetComponent<Common_ShopItem>().SetShopItemByGoodsInfo(goodsInfo);
			
			UIEventListener.Get(shopItemListObj).onClick = ItemObjClick;			
			// Keyed by the server idx; a repeated idx makes Add throw.
			ShopItemList.Add(goodsInfo.idx, shopItemListObj.GetComponent<Common_ShopItem>());
		}
		
		int categortType = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		// 아직 수량이 비어있는 슬롯
		for (int i = shopInfoList.Count; i < slotCount; i++)
		{
			GameObject newShopItemObj = NGUITools.AddChild(grid.gameObject, common_ShopItemObj);
			newShopItemObj.GetComponent<Common_ShopItem>().SetAddSlot(categortType, i - (maxSlotCount - 1));
			
			UIEventListener.Get(newShopItemObj).onClick = AddSlotClick;
		}
		
		// 그리드 Select
		if (shopInfoList.Count > 0)
		{
			// The first goods after sorting becomes the initial selection.
			int goodsSetIndex = shopInfoList[0].idx;
			InitItemObj(ShopItemList[goodsSetIndex].gameObject);
		}

		// 스크롤 보이기
		scrollView.gameObject.SetActive(true);
		bigScrollView.gameObject.SetActive(false);
		
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	// 정렬 ===============================
	private OrderType curOrderType
	{
		get { return _curOrderType; }
		set
		{
			_curOrderType = value;
			UILabel popupListLabel = orderPopupList.GetComponentInChildren<UILabel>();
			if (null != popupListLabel)
			{
				// Shows the popup item whose position equals the enum value, keeping the label in
				// step however the value was set.
				popupListLabel.text = orderPopupList.items[(int)_curOrderType];
			}
		}
	}
	
	private DiaClassType curDiaClassType
	{
		get { return _curDiaClassType; }
		set
		{
			_curDiaClassType = value;
			UILabel popupListLabel = diaClassPopupList.GetComponentInChildren<UILabel>();
			if (null != popupListLabel)
			{
				popupListLabel.text = diaClassPopupList.items[(int)_curDiaClassType];
			}
		}
	}
	
	private void OrderPopupListChange(string val)
	{
		// The popup's position of the chosen text is cast to the enum. Choosing the current value
		// returns early, so the listing is not rebuilt.
		if (curOrderType == (OrderType)orderPopupList.items.IndexOf(val))
		{
			return;
		}
		
		curOrderType = (OrderType)orderPopupList.items.IndexOf(val);
		SetShop(curCategoryGroup);
	}
	
	private void DiaClassPopupListChange(string val)
	{
		if (curDiaClassType == (DiaClassType)diaClassPopupList.items.IndexOf(val))
		{
			return;
		}
		
		curDiaClassType = (DiaClassType)diaClassPopupList.items.IndexOf(val);
		SetShop(curCategoryGroup);
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// 우측 (옵션)
	private void SetRight()
	{
		// The diamond selection is read from the goods table. The goods info selection is read
		// from NetdataManager by the first shop category row's Category_Type and the server idx.
		if (selectGoodsIndex != -1)
		{
			Goods.DataSegment goodsData = TableManager.GetGoodsByIndex(selectGoodsIndex);
			botTitleLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Name);
			botDescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
		}
		else if (selectGoodsInfoIndex != -1)
		{			
			int categortType = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;

			LD.EFShopGetGoods.Ack.Goods goodsInfo = Singleton<GameManager>.instance.NetdataManager.GetGoodsInfo(categortType, selectGoodsInfoIndex);
			botTitleLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);
			botDescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsInfo);
		}

		if (curCategoryGroup != SHOP_CATEGORY_GROUP.DIA)
		{
			botTitleLabel.text = string.Empty;	//OnSA 인 경우엔 빈문자열로 초기화, 이유 : 다이아상품을 선택하고 다른 상품으로 넘어가는 경우에 예전에 있던 title이 다시 화면에 뜸
			botDescLabel.text = string.Empty; ;	//OnSA 인 경우엔 빈문자열로 초기화, 이유 : 다이아상품을 선택하고 다른 상품으로 넘어가는 경우에 예전에 있던 desc이 다시 화면에 뜸
		}
	}
	
	private void InitItemObj(GameObject go)
	{
		selectGoodsIndex = -1;
		selectGoodsInfoIndex = -1;
		
		// Each listed item carries either table goods data or server goods info. Whichever is set
		// decides which selection index is used.
		Goods.DataSegment goodsData = go.GetComponent<Common_ShopItem>().goodsData;
		LD.EFShopGetGoods.Ack.Goods goodsInfo = go.GetComponent<Common_ShopItem>().goodsInfo;
		
		if (goodsData != null)
		{
			selectGoodsIndex = goodsData.Index;
		}
		if (goodsInfo != null)
		{
			selectGoodsInfoIndex = goodsInfo.idx;
		}
		
		foreach (var goodsItem in ShopItemList.Values)
		{
			goodsItem.SetSelect(false);
		}

		// In the DIA group no item is highlighted; only the selection indices are set.
		if (curCategoryGroup != SHOP_CATEGORY_GROUP.DIA)
		{
			if (goodsInfo != null)
			{
				// Goods info items are keyed by idx and table goods by Index, matching how
				// ShopItemList was filled.
				ShopItemList[selectGoodsInfoIndex].SetSelect(true);
			}
			else
			{
				ShopItemList[selectGoodsIndex].SetSelect(true);
			}
		}

		SetRight();
		
		// The bottom button is hidden on every selection; buying goes through the popup opened on
		// click.
		botButton.gameObject.SetActive(false);
	}
	
	// NpcDiaDesc ===============================
	private void SetNpcDiaDesc()
	{
		VIP.DataSegment vipData = TableManager.GetVIPByGrade(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade + 1);
		if (vipData != null)
		{
			int hasPoints = Singleton<GameManager>.instance.NetdataManager.GetVIP().points;
			// Points still needed are the next grade's Acc_Exp minus current points. For example,
			// 1000 needed and 750 held shows 250.
			int needPoints = vipData.Acc_Exp - hasPoints;
			
			npcDiaDescFirstLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("VIP_UI_39", false), needPoints.ToString());			//VIP_UI_39 : 다음 단계까지 {Value}필요
			npcDiaDescVipLabel.text = vipData.VIP_Grade_Name;
			npcDiaDescSecondLabel.text = TableManager.ParseUICode("VIP_UI_40", true);															//VIP_UI_40 : VIP혜택을 누려보세요
        }
	}
	
	// ItemObj  ===============================
	private void ItemObjClick(GameObject go)
	{
		// The clicked item is selected first, then a purchase popup opens for it, with server
		// goods info taking precedence over table goods data.
		InitItemObj(go);
		
        Goods.DataSegment goodsData = go.GetComponent<Common_ShopItem>().goodsData;
		LD.EFShopGetGoods.Ack.Goods goodsInfo = go.GetComponent<Common_ShopItem>().goodsInfo;

		// The category passed to the popup is the Category_Type of the first shop category row of
		// the current group.
		int category = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;

		if (goodsInfo != null)
		{
			var itemPopup = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
			itemPopup.SetGoodsInfo(goodsInfo, category);
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.NpcShop]);
		}
		else if (goodsData != null)
		{
			var itemPopup = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
			itemPopup.SetGoodsData(goodsData, category);
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.NpcShop]);
		}
	}

	private void AddSlotClick(GameObject go)
	{
		// Add-slot clicks clear the highlight on all listed goods but leave the selection indices
		// as they are.
		foreach (var goodsItem in ShopItemList.Values)
		{
			goodsItem.SetSelect(false);
		}

		var itemPopup = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>();
		itemPopup.SetAddSlot(go.GetComponent<Common_ShopItem>().goodsData, curCategoryGroup);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.NpcShop]);
	}

	// BuyClick  ===============================	
	private void AddSlotBuyClick(GameObject go)
	{
		// Sends an add-slot request for the current group's category type. The answer goes to
		// AddSlotBuyCallback.
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);
		
		int categortType = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		LD.EFShopAddSlot.Req product = new LD.EFShopAddSlot.Req();
		product.category = categortType;
		product.SetCallBack(AddSlotBuyCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, (object)product, false);
	}
	
	private void AddSlotBuyCallback(string data)
	{
		LD.EFShopAddSlot.Ack ack = NJson.Decode<LD.EFShopAddSlot.Ack>(data);
		// Applies the returned assets, then asks the server for the group's goods again. That
		// answer rebuilds the grid through ShopGetGoodsCallback, and the popup is closed.
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		
		Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(curCategoryGroup, 0);
		
		if (shopBasePopup != null)
		{
			Destroy(shopBasePopup.gameObject);
		}
	}
	
	private void NormalBuyClick(GameObject go)
	{
		int categortType = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		// The monthly check applies only to table goods, meaning no goods info is selected. When
		// the period rule does not allow buying, nothing is sent and the popup stays open.
		if (selectGoodsInfoIndex == -1)
		{
			Goods.DataSegment goodsData = TableManager.GetGoodsByIndex(selectGoodsIndex);
			if (goodsData.Category == GOODS_CATEGORY.MONTHLY)
			{
				if (Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInShopPanel(goodsData.Count_Max) == false)
				{
					return;
				}
			}
		}
		
		// Both indices are sent, and the one not in use is -1.
		Singleton<GameManager>.instance.NetworkManager.ShopBuy(categortType, selectGoodsIndex, selectGoodsInfoIndex);
		
		if (shopBasePopup != null)
		{
			Destroy(shopBasePopup.gameObject);
		}
	}
	
	private void BuyNotAbleClick(GameObject go)
	{
		if (shopBasePopup != null)
		{
			Destroy(shopBasePopup.gameObject);
		}
	}
	
	// Util ===============================
	private int CategoryGroupToTabNum(int categoryGroup)
	{
		// Returns -1 when the group has no tab in the current list.
		return categoryGroupList.FindIndex(x => x == categoryGroup);
	}
	
	private void CheckRestoreItems()
	{
		Debug.Log("Do CheckRestoreItems");
		// Each restored payment key asks the server for its reward. Empty keys, and keys made only
		// of a double quote, are skipped.
		Welmeza.Billing.DradevoInAppManager.RestoreItems(((List<string> paymentKeys, DradevoException exception) =>
		{
			if(paymentKeys != null)
			{
				Debug.Log("Rev CheckRestoreItems : " + paymentKeys.Count);
				if(paymentKeys.Count > 0)
				{
					foreach(string paymentKey in paymentKeys)
					{
						Debug.Log("restore payment key = " + paymentKey);
						if( ( paymentKey != string.Empty ) && ( paymentKey != "\"" ) )
						{
							// 복원 요청
							Singleton<GameManager>.instance.NetworkManager.ReqIAPGainRewards( paymentKey );
						}
					}
				}
			}
			else
			{
				Debug.Log("paymentKeys is null");
			}
		}));
	}

	/// <summary>
	/// 상점구매 팝업창이 떠있으면 닫음.
	/// </summary>
	public override void OnEscape()
	{
		// Escape closes an open purchase popup and does nothing else.
		if (shopBasePopup != null)
		{
			Destroy(shopBasePopup.gameObject);
			return;
		}
	}
	
	/// <summary>
	/// Time of the last marker refresh; Update limits refreshes to about once per second.
	/// </summary>
	float LastUpdateTime;
	private void Update()
	{
		if (Time.time - LastUpdateTime > 1f)
		{
			LastUpdateTime = Time.time;
			
			// Re-checks VIP time left so tab new-markers appear once a timer runs out while the
			// shop is open.
			UpdateCategoryAddNewObj();
		}
	}
	//======================================================================================================
}
