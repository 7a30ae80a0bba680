using System;
using System.Collections.Generic;

using LD;

/// <summary>
/// The account itself: level and experience, nickname, quest progress, currencies, items,
/// jewels, spirits and the rewards that add to them.
/// </summary>
public partial class NetDataManager
{
	// Account experience as a currency (never shown as a reward icon).
	const int CURRENCY_ACCOUNT_EXP = 15;

	// Reward types that show the reward: 3 in Common_RewardPanel's item grid (its type 1), 2 in
	// its short summary (its type 2).
	const int REWARD_VIEW_GRID = 3;
	const int REWARD_VIEW_SUMMARY = 2;

	bool bNewJewel = false;

	#region - 계정 -
	public void SetAccount(Account kAccount)
	{
		kNetData.Account = kAccount;
		SetResetDate(kAccount.resetDate);
		SetWeekID(kAccount.weekIdx);
		SetTodayTower(kAccount.towers);

		dicDungeon.Clear();
		foreach (Dungeon kDungeon in kAccount.dungeons.Values)
		{
			dicDungeon[kDungeon.dgIdx] = kDungeon;
		}
	}

	public Account GetAccount()
	{
		return kNetData.Account;
	}

	public long GetAccountUID()
	{
		return kNetData.Account == null ? 0 : kNetData.Account.uid;
	}

	public string GetNickName()
	{
		return kNetData.Account.nick;
	}

	public void SetNickName(string strNick)
	{
		kNetData.Account.nick = strNick;
	}

	public int GetAccLevel()
	{
		return kNetData.Account.level;
	}

	public void SetAccLevel(int iLevel)
	{
		kNetData.Account.level = iLevel;
	}

	public void SetAccTotalExp(long lExp)
	{
		kNetData.Account.exp = lExp;
	}

	/// <summary> Experience gained inside the current level. </summary>
	public float GetAccCurrentExp()
	{
		RowDataContainer.Account_Level.DataSegment kLevelData = TableManager.GetAccountLevelByLevel(kNetData.Account.level);
		return kNetData.Account.exp - (kLevelData == null ? 0 : kLevelData.AccEXP);
	}

	/// <summary> Experience the current level needs to reach the next one. </summary>
	public float GetAccNextMaxExp()
	{
		RowDataContainer.Account_Level.DataSegment kNextData = TableManager.GetAccountLevelByLevel(kNetData.Account.level + 1);
		if (kNextData == null)
			kNextData = TableManager.GetAccountLevelByLevel(kNetData.Account.level);
		return kNextData.EXP;
	}

	public float GetAccExpPercent()
	{
		return GetAccExpPercent(kNetData.Account.level, kNetData.Account.exp);
	}

	/// <summary>
	/// Progress inside a level in percent; it reaches 100 or more once the level's experience is
	/// filled.
	/// </summary>
	public float GetAccExpPercent(int iLevel, long lExp)
	{
		RowDataContainer.Account_Level.DataSegment kLevelData = TableManager.GetAccountLevelByLevel(iLevel);
		RowDataContainer.Account_Level.DataSegment kNextData = TableManager.GetAccountLevelByLevel(iLevel + 1);
		if (kLevelData == null || kNextData == null || kNextData.EXP <= 0)
			return 100f;

		return (float)(lExp - kLevelData.AccEXP) / kNextData.EXP * 100f;
	}

	/// <summary> Community points (hearts) the account holds. </summary>
	public int GetAccCp()
	{
		return GetCurrency(CURRENCY_TYPE.CP);
	}

	public Account.Delegatee GetDelegatee()
	{
		return kNetData.Account.delegatee;
	}

	public void SetDelegatee(Account.Delegatee kDelegatee)
	{
		kNetData.Account.delegatee = kDelegatee;
	}

	public int GetGuide()
	{
		return kNetData.Account.guide;
	}

	public void SetGuide(int iGuide)
	{
		kNetData.Account.guide = iGuide;
	}
	#endregion

	#region - 퀘스트 -
	public Account.Quest GetQuest()
	{
		return kNetData.Account.quest;
	}

	public void SetQuest(Account.Quest kQuest)
	{
		kNetData.Account.quest = kQuest;
		EventListener.TriggerEvent("RefreshQuestList");
	}

	public void SetQuestValue1(int iValue)
	{
		kNetData.Account.quest.value1 = iValue;
	}

	public int GetLastQuestIndex()
	{
		return kNetData.Account.lastQuestIdx;
	}

	public void SetLastQuestIndex(int iIndex)
	{
		kNetData.Account.lastQuestIdx = iIndex;
	}

	public DailyQuest GetDailyQuest(int iIndex)
	{
		DailyQuest kQuest;
		kNetData.DailyQuestDic.TryGetValue(iIndex, out kQuest);
		return kQuest;
	}

	public void SetDailyQuestList(DailyQuest[] arrQuest)
	{
		kNetData.DailyQuestDic.Clear();
		foreach (DailyQuest kQuest in arrQuest)
		{
			kNetData.DailyQuestDic[kQuest.idx] = kQuest;
		}
	}

	/// <summary> Marks a daily quest whose reward was taken. </summary>
	public void SetRewardedDailyQuest(int iIndex)
	{
		DailyQuest kQuest = GetDailyQuest(iIndex);
		if (kQuest != null)
			kQuest.state = DAILY_QUEST_REWARDED;
	}

	const int DAILY_QUEST_REWARDED = 2;

	public Achievement GetAchievement(int iIndex)
	{
		Achievement kAchievement;
		kNetData.AchievementDic.TryGetValue(iIndex, out kAchievement);
		return kAchievement;
	}
	#endregion

	#region - 재화 -
	public int GetCurrency(int iCurrency, long lValue = 0)
	{
		Account kAccount = kNetData.Account;
		switch (iCurrency)
		{
		case CURRENCY_TYPE.ITEM:
			return GetAccItemCountByItemID(lValue);
		case CURRENCY_TYPE.ENERGY:
			return kAccount.energy.count;
		case CURRENCY_TYPE.SOUL_STONE:
			{
				Character kCharacter = GetCharacter(lValue);
				return kCharacter == null ? 0 : kCharacter.soulStone;
			}
		case CURRENCY_ACCOUNT_EXP:
			return (int)kAccount.exp;
		}

		long lCount;
		kAccount.assets.TryGetValue(iCurrency.ToString(), out lCount);
		return (int)lCount;
	}

	/// <summary> Stores the amount the account now holds of a currency; value names the item or character for typed currencies. </summary>
	public void SetCurrency(int iCurrency, long lRemain, long lValue = 0)
	{
		Account kAccount = kNetData.Account;
		switch (iCurrency)
		{
		case CURRENCY_TYPE.ITEM:
			SetAccItem(lValue, (int)lRemain);
			return;
		case CURRENCY_TYPE.ENERGY:
			kAccount.energy.count = (int)lRemain;
			return;
		case CURRENCY_TYPE.SOUL_STONE:
			{
				Character kCharacter = GetCharacter(lValue);
				if (kCharacter != null)
					kCharacter.soulStone = (int)lRemain;
			}
			return;
		case CURRENCY_ACCOUNT_EXP:
			kAccount.exp = lRemain;
			return;
		}

		kAccount.assets[iCurrency.ToString()] = lRemain;
		// The currency labels (the asset panel's, UIManager's cost labels) follow the new amount.
		EventListener.TriggerEvent("UpdateAccInfo");
	}

	public bool CheckCurrency(int iCurrency, long lPrice, long lValue = 0)
	{
		// Real cash is not held by the account: the store takes it at the purchase.
		return iCurrency == CURRENCY_TYPE.REAL_CASH || GetCurrency(iCurrency, lValue) >= lPrice;
	}

	/// <summary>
	/// Returns false and asks first when taking count more of a currency would pass its cap; the
	/// action then takes the reward anyway.
	/// </summary>
	public bool CheckMaxCurrencyPopup(int iCurrency, long lCount, System.Action action)
	{
		// Community points are the capped currency (MAX_ACCOUNT_CP).
		if (iCurrency != CURRENCY_TYPE.CP || GetCurrency(iCurrency) + lCount <= (int)TableManager.GetFixCByParameter("MAX_ACCOUNT_CP").Value)
			return true;

		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_max_cp", null, action, null);
		return false;
	}

	public void SetAssetInfo(Asset kAsset, bool bIsPay = false)
	{
		if (kAsset == null)
			return;

		SetCurrency(kAsset.currency, kAsset.remain, kAsset.value);
		// the top bar shows the new amounts
		EventListener.TriggerEvent("UpdateAccInfo");
	}

	public void SetAssetInfo(List<Asset> listAsset, bool bIsPay = false)
	{
		SetAssetInfoList(listAsset);
	}

	public void SetAssetInfoList(List<Asset> listAsset, int iRewardType = 0, int iCategory = 0, int iShowMode = 0)
	{
		if (listAsset == null)
			return;

		foreach (Asset kAsset in listAsset)
		{
			SetAssetInfo(kAsset);
		}
	}

	public int GetEnergyCount()
	{
		return kNetData.Account.energy.count;
	}

	public void SetEnergy(Account.Energy kEnergy)
	{
		if (kEnergy == null)
			return;

		kNetData.Account.energy = kEnergy;
		SetLocalPushEnergy();
	}

	/// <summary> Seconds until the next point of energy comes back; 0 when it no longer charges. </summary>
	public int GetEnergyLeftSecondByOneCharge()
	{
		int iChargeSecond = (int)TableManager.GetFixCByParameter("ENERGY_TIMECHARGE_TIME").Value * 60;
		int iMaxCount = (int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT").Value;
		return GetLeftSecondByOneCharge(kNetData.Account.energy.count, iMaxCount, kNetData.Account.energy.date, iChargeSecond);
	}

	public int GetEnergyLeftSecondByMaxCharge()
	{
		int iChargeSecond = (int)TableManager.GetFixCByParameter("ENERGY_TIMECHARGE_TIME").Value * 60;
		int iMaxCount = (int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT").Value;
		return GetLeftSecondByMaxCharge(kNetData.Account.energy.count, iMaxCount, kNetData.Account.energy.date, iChargeSecond);
	}

	public int GetSanctumTicketCount()
	{
		return kNetData.Account.sanctumTicket.count;
	}

	public void SetSanctumTicket(Account.SanctumTicket kTicket)
	{
		if (kTicket != null)
			kNetData.Account.sanctumTicket = kTicket;
	}

	public int GetSanctumTicketLeftSecondByOneCharge()
	{
		int iChargeSecond = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_TIMECHARGE_TIME").Value;
		int iMaxCount = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_COUNT").Value;
		return GetLeftSecondByOneCharge(kNetData.Account.sanctumTicket.count, iMaxCount, kNetData.Account.sanctumTicket.date, iChargeSecond);
	}

	public int GetSanctumTicketLeftSecondByMaxCharge()
	{
		int iChargeSecond = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_TIMECHARGE_TIME").Value;
		int iMaxCount = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_COUNT").Value;
		return GetLeftSecondByMaxCharge(kNetData.Account.sanctumTicket.count, iMaxCount, kNetData.Account.sanctumTicket.date, iChargeSecond);
	}

	/// <summary>
	/// A charge runs from the last charge date, one point each iChargeSecond, while the count is
	/// under the charge cap.
	/// </summary>
	int GetLeftSecondByOneCharge(int iCount, int iMaxCount, DateTime kChargeDate, int iChargeSecond)
	{
		if (iCount >= iMaxCount || iChargeSecond <= 0)
			return 0;

		int iPassed = (int)(GetServerTime() - kChargeDate).TotalSeconds;
		if (iPassed < 0)
			iPassed = 0;
		return iChargeSecond - iPassed % iChargeSecond;
	}

	int GetLeftSecondByMaxCharge(int iCount, int iMaxCount, DateTime kChargeDate, int iChargeSecond)
	{
		if (iCount >= iMaxCount)
			return 0;

		return GetLeftSecondByOneCharge(iCount, iMaxCount, kChargeDate, iChargeSecond) + (iMaxCount - iCount - 1) * iChargeSecond;
	}

	public int GetTrainingTicket()
	{
		return GetCurrency(CURRENCY_TYPE.TRAINING_TICKET);
	}

	public void SetTrainingTicket(int iCount)
	{
		SetCurrency(CURRENCY_TYPE.TRAINING_TICKET, iCount);
	}
	#endregion

	#region - 보상 -
	/// <summary>
	/// Adds a reward to the account. Reward type 3 then shows it in the reward panel and type 2
	/// as a short summary. Characters and spirits gained are announced in chat with the place
	/// they came from (EFHeartBeat.Notify.PLACETYPE and its value); a shop category alone counts
	/// as the shop.
	/// </summary>
	public void SetGameRewardInfo(GameReward kReward, int iRewardType = 0, int iCategory = 0, int iPlaceType = 0, long lPlaceValue = 0)
	{
		if (kReward == null)
			return;

		if (iCategory != 0 && iPlaceType == EFHeartBeat.Notify.PLACETYPE.NONE)
		{
			iPlaceType = EFHeartBeat.Notify.PLACETYPE.SHOP;
			lPlaceValue = iCategory;
		}

		List<int> listCharGrp = new List<int>();
		foreach (Asset kAsset in kReward.assets)
		{
			SetAssetInfo(kAsset);
			if (kAsset.currency == CURRENCY_TYPE.CHARACTER)
				listCharGrp.Add(kAsset.value);
		}

		if (listCharGrp.Count > 0)
			Singleton<GameManager>.instance.ChatManager.GainCharacterNotice(listCharGrp, iPlaceType, (int)lPlaceValue);

		foreach (GameReward.CItem kItem in kReward.items)
		{
			SetCItemInfo(kItem);
		}

		foreach (Jewel kJewel in kReward.jewels)
		{
			SetAccJewel(kJewel);
			bNewJewel = true;
		}

		foreach (Spirit kSpirit in kReward.spirit)
		{
			SetSpiritInfo(kSpirit, iRewardType, iPlaceType, lPlaceValue);
		}

		if (kReward.energy.gain != 0)
			kNetData.Account.energy.count = kReward.energy.count;

		if (kReward.sanctumTicket.gain != 0)
			kNetData.Account.sanctumTicket.count = kReward.sanctumTicket.count;

		if (iRewardType == REWARD_VIEW_GRID)
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COMMON_REWARD_PANEL, new object[] { 1, kReward });
		else if (iRewardType == REWARD_VIEW_SUMMARY)
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COMMON_REWARD_PANEL, new object[] { 2, kReward });
	}
	#endregion

	#region - 아이템 -
	public List<Item> GetAccItemList()
	{
		return new List<Item>(kNetData.Account.items.Values);
	}

	public Item GetAccItemByItemID(long lItemID)
	{
		Item kItem;
		kNetData.Account.items.TryGetValue(lItemID.ToString(), out kItem);
		return kItem;
	}

	public int GetAccItemCountByItemID(long lItemID)
	{
		Item kItem = GetAccItemByItemID(lItemID);
		return kItem == null ? 0 : kItem.count;
	}

	/// <summary> Sets how many of an item the account holds; none left removes it. </summary>
	public void SetAccItem(long lItemID, int iCount)
	{
		string strKey = lItemID.ToString();
		if (iCount <= 0)
		{
			kNetData.Account.items.Remove(strKey);
			return;
		}

		Item kItem;
		if (!kNetData.Account.items.TryGetValue(strKey, out kItem))
		{
			kItem = new Item();
			kItem.idx = (int)lItemID;
			kItem.date = GetServerTime();
			kNetData.Account.items[strKey] = kItem;
		}
		kItem.count = iCount;
	}

	/// <summary> An item gain or cost: count is what the account holds afterwards. </summary>
	public void SetCItemInfo(GameReward.CItem kItem)
	{
		if (kItem == null)
			return;

		SetAccItem(kItem.idx, kItem.count);
	}

	public void SetCItemInfoList(List<GameReward.CItem> listItem)
	{
		foreach (GameReward.CItem kItem in listItem)
		{
			SetCItemInfo(kItem);
		}
	}

	public int GetAccLimitStash()
	{
		return kNetData.Account.limit.stash;
	}

	public void SetAccLimitStash(int iSize)
	{
		kNetData.Account.limit.stash = iSize;
	}
	#endregion

	#region - 보석 -
	public List<Jewel> GetAccJewelList()
	{
		return new List<Jewel>(kNetData.Account.jewels.Values);
	}

	public Jewel GetAccJewel(long lGid)
	{
		Jewel kJewel;
		kNetData.Account.jewels.TryGetValue(lGid.ToString(), out kJewel);
		return kJewel;
	}

	public void SetAccJewel(Jewel kJewel)
	{
		if (kJewel == null || kJewel.gid == 0)
			return;

		kNetData.Account.jewels[kJewel.gid.ToString()] = kJewel;
		EventListener.TriggerEvent("UpdateAccJewel", kJewel);
	}

	public void RemoveAccJewel(long lGid)
	{
		kNetData.Account.jewels.Remove(lGid.ToString());
	}

	public void RemoveAccJewel(List<long> listGid)
	{
		foreach (long lGid in listGid)
		{
			RemoveAccJewel(lGid);
		}
		EventListener.TriggerEvent("RemoveAccJewelList", listGid);
	}

	public int GetAccLimitJewel()
	{
		return kNetData.Account.limit.jewel;
	}

	public void SetAccLimitJewel(int iSize)
	{
		kNetData.Account.limit.jewel = iSize;
	}

	/// <summary> True once a reward brought jewels the jewel screen has not shown yet. </summary>
	public bool IsNewJewel()
	{
		return bNewJewel;
	}

	public void SetNewJewelState(bool bNew)
	{
		bNewJewel = bNew;
	}

	/// <summary>
	/// Jewels about to be used up: a high-grade or super-graded one is asked about first; the
	/// action runs when the player goes on, or at once when none is high.
	/// </summary>
	public void CheckImportantJewel(List<long> listGid, System.Action action)
	{
		foreach (long lGid in listGid)
		{
			Jewel kJewel = GetAccJewel(lGid);
			if (kJewel == null)
				continue;

			RowDataContainer.ItemList.DataSegment kItemData = TableManager.GetItemListByItemID(kJewel.idx);
			if (kJewel.superGrade > 0 || (kItemData != null && kItemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Change_Alret", null, action, null);
				return;
			}
		}

		action();
	}
	#endregion

	#region - 정령 -
	public List<Spirit> GetAccSpiritList()
	{
		return new List<Spirit>(kNetData.Account.spirits.Values);
	}

	public Spirit GetAccSpirit(long lGid)
	{
		Spirit kSpirit;
		kNetData.Account.spirits.TryGetValue(lGid.ToString(), out kSpirit);
		return kSpirit;
	}

	/// <summary>
	/// Stores a spirit the account got or changed; one that came from a place
	/// (EFHeartBeat.Notify.PLACETYPE and its value) is announced in chat.
	/// </summary>
	public void SetSpiritInfo(Spirit kSpirit, long lRewardType, long lPlaceType, long lPlaceValue)
	{
		if (kSpirit == null || kSpirit.gid == 0)
			return;

		kNetData.Account.spirits[kSpirit.gid.ToString()] = kSpirit;

		if (lPlaceType != 0 || lPlaceValue != 0)
			Singleton<GameManager>.instance.ChatManager.GainSpiritNotice(kSpirit.gid, (int)lPlaceType, (int)lPlaceValue);
	}

	public void RemoveAccSpirit(long lGid)
	{
		kNetData.Account.spirits.Remove(lGid.ToString());
	}

	public int GetAccLimitSpiritSize()
	{
		return kNetData.Account.limit.spirit;
	}

	public void SetAccLimitSpiritSize(int iSize)
	{
		kNetData.Account.limit.spirit = iSize;
	}

	/// <summary> The experience a spirit of this experience group can gather at most. </summary>
	public long GetSpiritMaxAccumExp(int iExpGroup)
	{
		RowDataContainer.Spirit_Level.DataSegment[] arrLevel = TableManager.GetSpiritLevelByExpGroup(iExpGroup);
		long lMax = 0;
		foreach (RowDataContainer.Spirit_Level.DataSegment kLevel in arrLevel)
		{
			if (kLevel.Accum_Need_Exp > lMax)
				lMax = kLevel.Accum_Need_Exp;
		}
		return lMax;
	}

	/// <summary> Like CheckImportantJewel, for spirits about to be used up. </summary>
	public void CheckImportantSpirit(List<long> listGid, System.Action action)
	{
		foreach (long lGid in listGid)
		{
			Spirit kSpirit = GetAccSpirit(lGid);
			if (kSpirit == null)
				continue;

			RowDataContainer.Spirit.DataSegment kSpiritData = TableManager.GetSpiritByIndex(kSpirit.idx);
			if (kSpiritData != null && kSpiritData.Grade >= TableManager.GetFixCByParameter("SPIRIT_GATE_GOOD_GRADE").Value)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Change_Alert", null, action, null);
				return;
			}
		}

		action();
	}
	#endregion

	#region - 기타 제한 -
	public int GetAccLimitReview()
	{
		return kNetData.Account.limit.review;
	}

	public void SetAccLimitReview(int iReview)
	{
		kNetData.Account.limit.review = iReview;
	}
	#endregion
}
