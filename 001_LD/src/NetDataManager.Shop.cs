using System;
using System.Collections.Generic;

using LD;

/// <summary>
/// Shops: goods prices and counts from the Shop tables, the account's purchase limits, VIP
/// counters, lucky boxes, the weekly soul box, funds, the daily diamond plan and store prices.
/// </summary>
public partial class NetDataManager
{
	#region - 상품 -
	/// <summary>
	/// The table price of a goods. Gold bought for diamonds costs more with each purchase of the
	/// day: the GOLD price rate of the next purchase is added (in 1/10000), as GoldShopPanel sums it
	/// for several purchases.
	/// </summary>
	public int GetGoodsPrice(RowDataContainer.Goods.DataSegment kGoods)
	{
		if (kGoods.Category != GOODS_CATEGORY.GOLD)
			return kGoods.Price_Max;

		int iRate = TableManager.GetPriceRate(PRICE_RATE_TYPE.GOLD, GetVipInfoValue(kGoods.Category) + 1);
		return (int)Math.Floor(kGoods.Price_Max * (1 + iRate * 0.0001f));
	}

	public int GetGoodsCount(RowDataContainer.Goods.DataSegment kGoods)
	{
		return kGoods.Count_Max;
	}

	/// <summary> How many more times the account may buy the goods; int.MaxValue when it has no account limit. </summary>
	public int GetAbleBuyGoodsCount(RowDataContainer.Goods.DataSegment kGoods)
	{
		if (kGoods == null)
			return 0;

		return GetAbleBuyCountByAccLimit(kGoods.Account_Limit);
	}

	int GetAbleBuyCountByAccLimit(int iAccountLimit)
	{
		if (iAccountLimit == 0)
			return int.MaxValue;

		RowDataContainer.Account_Limit.DataSegment kLimitData = TableManager.GetAccount_LimitByAccount_Limit(iAccountLimit);
		if (kLimitData == null)
			return int.MaxValue;

		Account.Limit.Count kCount;
		if (!kNetData.Account.limits.TryGetValue(iAccountLimit.ToString(), out kCount))
			return kLimitData.Account_Limit_Count;

		int iLeft = kLimitData.Account_Limit_Count - kCount.count;
		// A daily cap counts only the purchases made since the day's reset.
		if (kLimitData.Account_Limit_Count_Per_Day > 0 && kCount.date.Date == GetServerTime().Date)
		{
			iLeft = Math.Min(iLeft, kLimitData.Account_Limit_Count_Per_Day - kCount.count);
		}
		return Math.Max(iLeft, 0);
	}

	public bool IsAbleBuyGoods(int iAccountLimit)
	{
		return GetAbleBuyCountByAccLimit(iAccountLimit) > 0;
	}

	/// <summary>
	/// The goods of a category that grant iCount and that the account may still buy; goods with a
	/// purchase limit (first-buy offers) come before the unlimited ones.
	/// </summary>
	public RowDataContainer.Goods.DataSegment GetGoodsByBuyAble_AccLimit(int iCategory, int iCount)
	{
		RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByCategory(iCategory);
		if (arrGoods == null)
			return null;

		RowDataContainer.Goods.DataSegment kResult = null;
		foreach (RowDataContainer.Goods.DataSegment kGoods in arrGoods)
		{
			if (GetGoodsCount(kGoods) != iCount || GetAbleBuyGoodsCount(kGoods) <= 0)
				continue;

			if (kResult == null || (kResult.Account_Limit == 0 && kGoods.Account_Limit != 0)
				|| ((kResult.Account_Limit == 0) == (kGoods.Account_Limit == 0) && kGoods.Sorting < kResult.Sorting))
			{
				kResult = kGoods;
			}
		}
		return kResult;
	}

	public void BuyGoodsAccLimit(int iAccountLimit, Account.Limit.Count kLimit)
	{
		if (kLimit == null || iAccountLimit == 0)
			return;

		kNetData.Account.limits[iAccountLimit.ToString()] = kLimit;
	}

	/// <summary>
	/// Stores the purchase count the server gave back for a goods; bNotify tells the main screen
	/// to refresh its shop badges.
	/// </summary>
	public void BuyGoodsAccLimit(int iCategory, int iGoodsIndex, Account.Limit.Count kLimit, bool bNotify = true)
	{
		RowDataContainer.Goods.DataSegment kGoods = TableManager.GetGoodsByIndex(iGoodsIndex);
		if (kGoods != null)
			BuyGoodsAccLimit(kGoods.Account_Limit, kLimit);

		if (bNotify)
			EventListener.TriggerEvent("BuyGoodsAccLimit");
	}

	/// <summary> Stores how many times the account has bought goods of an account limit. </summary>
	public void BuyGoodsAccLimit(int iAccountLimit, int iCount, bool bNotify)
	{
		Account.Limit.Count kLimit = new Account.Limit.Count();
		kLimit.idx = iAccountLimit;
		kLimit.count = iCount;
		kLimit.date = GetServerTime();
		BuyGoodsAccLimit(iAccountLimit, kLimit);

		if (bNotify)
			EventListener.TriggerEvent("BuyGoodsAccLimit");
	}
	#endregion

	#region - 상점 목록 -
	public EFShopGetGoods.Ack.Goods GetGoodsInfo(int iCategory, int iIndex)
	{
		EFShopGetGoods.Ack kAck;
		if (!kNetData.shopGetGoodsDic.TryGetValue(iCategory, out kAck))
			return null;

		// the callers pass the goods' idx (the key of the shop's item list and of the buy request)
		return kAck.goodsList.Find(x => x.idx == iIndex);
	}

	public List<EFShopGetGoods.Ack.Goods> GetShopGetGoodsInfoListByCategoryType(int iCategory)
	{
		EFShopGetGoods.Ack kAck;
		if (kNetData.shopGetGoodsDic.TryGetValue(iCategory, out kAck))
			return kAck.goodsList;

		if (kNetData.vipBoxGoodsAck != null)
			return kNetData.vipBoxGoodsAck.goodsList;

		return new List<EFShopGetGoods.Ack.Goods>();
	}

	public List<EFShopGetGoods.Ack.Goods> GetShopGetGoodsInfoListByCategoryGroup(int iCategoryGroup)
	{
		List<EFShopGetGoods.Ack.Goods> listGoods = new List<EFShopGetGoods.Ack.Goods>();
		RowDataContainer.ShopCategory.DataSegment[] arrCategory = TableManager.GetShopCategoryByCategoryGroup(iCategoryGroup);
		if (arrCategory == null)
			return listGoods;

		bool bFetched = false;
		foreach (RowDataContainer.ShopCategory.DataSegment kCategory in arrCategory)
		{
			EFShopGetGoods.Ack kAck;
			if (kNetData.shopGetGoodsDic.TryGetValue(kCategory.Category_Type, out kAck))
			{
				listGoods.AddRange(kAck.goodsList);
				bFetched = true;
			}
		}
		// null until the group's goods were fetched (the shop then asks the server for them)
		return bFetched ? listGoods : null;
	}

	/// <summary>
	/// Marks a goods the account bought from a server goods list as sold; buying the VIP lucky
	/// box uses the box up.
	/// </summary>
	public void SellGoodsInfo(int iCategory, int iIdx)
	{
		EFShopGetGoods.Ack kAck;
		if (kNetData.shopGetGoodsDic.TryGetValue(iCategory, out kAck))
		{
			foreach (EFShopGetGoods.Ack.Goods kGoods in kAck.goodsList)
			{
				if (kGoods.idx == iIdx)
				{
					kGoods.sold = 1;
					EventListener.TriggerEvent("UpdateGoodsInfo", kGoods);
				}
			}
		}
		else if (kNetData.vipBoxGoodsAck != null && kNetData.vipBoxGoodsAck.idx == iIdx)
		{
			kNetData.vipBoxGoodsAck = null;
		}
	}

	/// <summary> Seconds until the server goods list of a category renews. </summary>
	public float GetShopGetGoodsInfoLeftTime(int iCategory)
	{
		EFShopGetGoods.Ack kAck;
		if (!kNetData.shopGetGoodsDic.TryGetValue(iCategory, out kAck))
			return 0f;

		return LeftSecond(kAck.endDate);
	}

	/// <summary>
	/// The price of renewing a category's goods list: the ShopCategory price, raised by the
	/// PRICE_RATE of its Renewal_Type for the renewal the list would get next (rate in 1/10000).
	/// </summary>
	public int GetShopRenewalPrice(RowDataContainer.ShopCategory.DataSegment kCategory)
	{
		int iPrice = kCategory.Renewal_Currency_Price;
		EFShopGetGoods.Ack kAck;
		if (kCategory.Renewal_Type == 0 || !kNetData.shopGetGoodsDic.TryGetValue(kCategory.Category_Type, out kAck))
			return iPrice;

		return iPrice + iPrice * TableManager.GetPriceRate(kCategory.Renewal_Type, kAck.refreshCnt + 1) / 10000;
	}

	/// <summary> The hidden shop is open while its goods list runs, or always for a VIP grade that shows it. </summary>
	public bool IsAbleHiddenShop()
	{
		return GetMyVipData().Secret_Shop_View == 1 || GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.HIDDEN_SHOP) > 0;
	}

	public bool IsAbleDarkShop()
	{
		return GetMyVipData().Dark_Shop_View == 1 || GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.DARK_SHOP) > 0;
	}

	float LeftSecond(DateTime kEndDate)
	{
		float fLeft = (float)(kEndDate - GetServerTime()).TotalSeconds;
		return fLeft > 0f ? fLeft : 0f;
	}
	#endregion

	#region - VIP -
	public AckBase.VIP GetVIP()
	{
		return kNetData.Account.vip;
	}

	public void SetVIP(int iGrade, int iPoints)
	{
		kNetData.Account.vip.grade = iGrade;
		kNetData.Account.vip.points = iPoints;
	}

	/// <summary> The VIP table row of the account's grade. </summary>
	public RowDataContainer.VIP.DataSegment GetMyVipData()
	{
		return TableManager.GetVIPByGrade(kNetData.Account.vip.grade);
	}

	/// <summary> Points still needed to reach a VIP grade. </summary>
	public int GetVipNeedPoint(int iGrade)
	{
		RowDataContainer.VIP.DataSegment kVipData = TableManager.GetVIPByGrade(iGrade);
		if (kVipData == null)
			return 0;

		return Math.Max(kVipData.Acc_Exp - kNetData.Account.vip.points, 0);
	}

	/// <summary> A daily counter (purchases, free opens, re-entries) the server keeps per goods category; the shops showing it redraw. </summary>
	public void SetVipItem(AckBase.VIP.Item kItem)
	{
		if (kItem == null || kItem.idx == 0)
			return;

		kNetData.Account.vip.items[kItem.idx.ToString()] = kItem;
		EventListener.TriggerEvent("UpdateVipInfo");
	}

	AckBase.VIP.Item GetVipItem(int iCategory)
	{
		AckBase.VIP.Item kItem;
		kNetData.Account.vip.items.TryGetValue(iCategory.ToString(), out kItem);
		return kItem;
	}

	/// <summary> How many times the counter was used today. </summary>
	public int GetVipInfoValue(int iCategory)
	{
		AckBase.VIP.Item kItem = GetVipItem(iCategory);
		return kItem == null ? 0 : kItem.count;
	}

	/// <summary> How many uses are left today. </summary>
	public int GetVipInfoLeftValue(int iCategory)
	{
		AckBase.VIP.Item kItem = GetVipItem(iCategory);
		return kItem == null ? 0 : kItem.remain;
	}

	/// <summary> Seconds until the counter's time (next free use or end) comes. </summary>
	public float GetVipInfoLeftTime(int iCategory)
	{
		AckBase.VIP.Item kItem = GetVipItem(iCategory);
		return kItem == null ? 0f : LeftSecond(kItem.date);
	}
	#endregion

	#region - 기간제 -
	/// <summary> Days left on the daily diamond plan. </summary>
	public int GetLeftCountDiaPeriodDays()
	{
		AckBase.VIP.Item kItem = GetVipItem(GOODS_CATEGORY.PERIOD_DIA);
		return kItem == null ? 0 : kItem.remain;
	}

	/// <summary> The plan can be bought from the main screen once no day of it is left. </summary>
	public bool IsAbleBuyDiaPeriodInMainPanel()
	{
		return GetLeftCountDiaPeriodDays() <= 0;
	}

	/// <summary> A new plan of iDays may be bought while the days left and the new ones stay within one plan. </summary>
	public bool IsAbleBuyDiaPeriodInShopPanel(int iDays, bool bShowMessage = false)
	{
		if (GetLeftCountDiaPeriodDays() + iDays <= iDays)
			return true;

		if (bShowMessage)
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Daily_Reward_Info");
		return false;
	}

	/// <summary> Today's diamonds of the plan can be taken once the plan's next time has come. </summary>
	public bool IsAbleReceiveDiaPeriodOfDay()
	{
		AckBase.VIP.Item kItem = GetVipItem(GOODS_CATEGORY.PERIOD_DIA);
		return kItem != null && kItem.remain > 0 && LeftSecond(kItem.date) <= 0f;
	}
	#endregion

	#region - 뽑기 -
	public int GetLuckyBoxMileage(int iCategory)
	{
		int iMileage;
		kNetData.Account.mileages.TryGetValue(iCategory.ToString(), out iMileage);
		return iMileage;
	}

	public void SetLuckyBoxMileage(int iCategory, int iMileage)
	{
		kNetData.Account.mileages[iCategory.ToString()] = iMileage;
	}

	/// <summary> The fewest boxes left before any lucky box reaches its special mileage. </summary>
	public int GetLeastLuckyBoxMileageRemainCount()
	{
		int iLeast = int.MaxValue;
		foreach (KeyValuePair<string, int> pair in kNetData.Account.mileages)
		{
			RowDataContainer.ShopCategory.DataSegment[] arrCategory = TableManager.GetShopCategoryByCategoryType(int.Parse(pair.Key));
			if (arrCategory == null || arrCategory.Length == 0 || arrCategory[0].SpecialMileageValue <= 0)
				continue;

			iLeast = Math.Min(iLeast, arrCategory[0].SpecialMileageValue - pair.Value);
		}
		return iLeast;
	}

	/// <summary> A first-buy offer of the diamond lucky box granting iCount can still be bought. </summary>
	public bool IsLuckDiaNormalFirstBuy(int iCount)
	{
		RowDataContainer.Goods.DataSegment kGoods = GetGoodsByBuyAble_AccLimit(GOODS_CATEGORY.LUCKY_DIA, iCount);
		return kGoods != null && kGoods.Account_Limit != 0;
	}

	public bool IsLuckyboxEvent()
	{
		return TableManager.IsCheckShopCategoryEvent(GOODS_CATEGORY.LUCKY_DIA)
			|| TableManager.IsCheckShopCategoryEvent(GOODS_CATEGORY.LUCKY_GOLD);
	}

	public float GetFreeGoldOpenLeftTime()
	{
		return LeftSecond(kNetData.Account.limit.goldBoxOpen);
	}

	public void SetAccLimitGoldBoxOpenTime(DateTime kOpenTime)
	{
		kNetData.Account.limit.goldBoxOpen = kOpenTime;
	}

	/// <summary> The goods index of the VIP lucky box on offer, -1 when none is on offer. </summary>
	public int GetVipLuckyBoxGoodsIdx()
	{
		if (kNetData.vipBoxGoodsAck == null || GetVipLuckyBoxLeftTime() <= 0f)
			return -1;

		return (int)kNetData.vipBoxGoodsAck.idx;
	}

	public float GetVipLuckyBoxLeftTime()
	{
		return kNetData.vipBoxGoodsAck == null ? 0f : LeftSecond(kNetData.vipBoxGoodsAck.endDate);
	}
	#endregion

	#region - 주간 소울 상자 -
	public long GetWeeklyGachaBoxIndex()
	{
		return kNetData.WeeklyGachaBoxIndex;
	}

	public DateTime GetWeeklyGachaBoxStartDate()
	{
		return kNetData.WeeklyGachaStartDate;
	}

	public DateTime GetWeeklyGachaBoxEndDate()
	{
		return kNetData.WeeklyGachaEndDate;
	}

	public int GetWeeklyGachaBoxPickCount()
	{
		return kNetData.WeeklyGachaGauge;
	}

	public int GetWeeklyGachaBoxShiftCount()
	{
		return kNetData.WeeklyGachaShiftCount;
	}

	public List<EFShopGetGoods.Ack.Goods> GetWeeklyGachaBoxList()
	{
		return kNetData.WeeklyGachaList;
	}

	/// <summary> The character the running soul box offers, null when no box runs. </summary>
	public EFShopGetGoods.Ack.Goods GetWeeklyGachaMainItem()
	{
		if (kNetData.WeeklyGachaBoxIndex == 0 || kNetData.WeeklyGachaEndDate < GetServerTime())
			return null;

		return kNetData.WeeklyGachaList.Find(x => x.type == CURRENCY_TYPE.CHARACTER);
	}

	/// <summary> Marks the soul box goods just received and stores the new pick count. </summary>
	public void WeeklyGachaReceiveInfo(int iGoodsIdx, int iPickCount)
	{
		foreach (EFShopGetGoods.Ack.Goods kGoods in kNetData.WeeklyGachaList)
		{
			if (kGoods.idx == iGoodsIdx)
				kGoods.sold = 1;
		}
		kNetData.WeeklyGachaGauge = iPickCount;
		EventListener.TriggerEvent("WeeklyGachaInfoUpdate");
	}
	#endregion

	#region - 펀드 -
	/// <summary> The fund goods on offer: the one the account holds, otherwise the first fund goods of the Shop table. </summary>
	public RowDataContainer.Goods.DataSegment GetCurFundGoods()
	{
		foreach (string strFundID in kNetData.Account.funds.Keys)
		{
			RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByID(long.Parse(strFundID));
			if (arrGoods != null && arrGoods.Length > 0)
				return arrGoods[0];
		}

		if (Singleton<GameManager>.instance.LDRepository.kRepository == null)
			return null;

		RowDataContainer.Goods kGoodsSheet = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Shop, "Goods") as RowDataContainer.Goods;
		if (kGoodsSheet == null)
			return null;

		foreach (RowDataContainer.Goods.DataSegment kGoods in kGoodsSheet.GetDataUnitsToArrayByType<RowDataContainer.Goods.DataSegment>())
		{
			if (TableManager.GetFundByFundID((int)kGoods.ID) != null)
				return kGoods;
		}
		return null;
	}

	public int GetFundState(RowDataContainer.Goods.DataSegment kGoods)
	{
		if (kGoods == null || !kNetData.Account.funds.ContainsKey(kGoods.ID.ToString()))
			return EFFundInfo.STATE_NONE;

		return GetNextFundValue((int)kGoods.ID) == 0 ? EFFundInfo.STATE_COMPLETE : EFFundInfo.STATE_CHARGE;
	}

	/// <summary> The highest fund step (its Condition_Value) whose reward was taken. </summary>
	public int GetFundValue(int iFundID)
	{
		int iValue;
		kNetData.Account.funds.TryGetValue(iFundID.ToString(), out iValue);
		return iValue;
	}

	public void SetFundValue(int iFundID, int iValue)
	{
		kNetData.Account.funds[iFundID.ToString()] = iValue;
	}

	/// <summary> The next fund step after the one taken, 0 when every step was taken. </summary>
	public int GetNextFundValue(int iFundID)
	{
		RowDataContainer.Fund.DataSegment[] arrFund = TableManager.GetFundByFundID(iFundID);
		if (arrFund == null)
			return 0;

		int iValue = GetFundValue(iFundID);
		int iNext = 0;
		foreach (RowDataContainer.Fund.DataSegment kFund in arrFund)
		{
			if (kFund.Condition_Value > iValue && (iNext == 0 || kFund.Condition_Value < iNext))
				iNext = kFund.Condition_Value;
		}
		return iNext;
	}
	#endregion

	#region - 인앱 -
	public Dictionary<int, DradevoInAppItem> GetInAppItemList()
	{
		return kNetData.InAppDic;
	}

	/// <summary>
	/// Asks the store for the shown prices of goods sold for real money; the answer is kept by
	/// goods index and the screens are told with UpdateInAppList.
	/// </summary>
	public void InAppListReq(List<RowDataContainer.Goods.DataSegment> listGoods)
	{
		if (Singleton<GameManager>.instance.CurPlatformType != SDK_PLATFORM_TYPE.WELMEZA)
			return;

		List<string> listProductID = new List<string>();
		foreach (RowDataContainer.Goods.DataSegment kGoods in listGoods)
		{
			RowDataContainer.Market.DataSegment kMarket = TableManager.GetMarketByGoodsIDAndMarketType(kGoods.Index);
			if (kMarket != null)
				listProductID.Add(kMarket.ProductID);
		}

		if (listProductID.Count == 0)
			return;

		Welmeza.Billing.DradevoInAppManager.QueryInventory(listProductID, (DradevoInventory kInventory, DradevoException kException) =>
		{
			if (kException != null || kInventory == null)
				return;

			foreach (DradevoInAppItem kItem in kInventory.getInventory())
			{
				RowDataContainer.Market.DataSegment kMarket = TableManager.GetMarketByProductID(kItem.productId);
				if (kMarket != null)
					kNetData.InAppDic[kMarket.GoodsID] = kItem;
			}

			EventListener.TriggerEvent("UpdateInAppList");
		});
	}

	/// <summary> Offers the store's promotion goods, when the store has one the account can buy. </summary>
	public void DradevoPoromo()
	{
		Welmeza.Billing.DradevoInAppManager.GetPromotionItem(GetAccountUID().ToString(), (string strItemKey, DradevoException kException) =>
		{
			if (kException != null || string.IsNullOrEmpty(strItemKey))
				return;

			RowDataContainer.Market.DataSegment kMarket = TableManager.GetMarketByProductID(strItemKey);
			if (kMarket == null)
				return;

			RowDataContainer.Goods.DataSegment kGoods = TableManager.GetGoodsByIndex(kMarket.GoodsID);
			if (kGoods == null)
				return;

			RowDataContainer.ShopCategory.DataSegment[] arrCategory = TableManager.GetShopCategoryByCategoryType(kGoods.Category);
			int iCategoryGroup = arrCategory == null || arrCategory.Length == 0 ? 0 : arrCategory[0].Category_Group;
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL).GetComponent<ShopPopupPanel>().SetGoodsData(kGoods, iCategoryGroup);
		});
	}
	#endregion
}
