/*
 * Fills the header strip of a shop panel for the category group currently chosen on the ShopPanel
 * passed to SetShopTitle. SetShopTitle hides the three groups first, then shows VIP progress for
 * DIA, or a countdown with a renew button for the timed shops. Every countdown uses the same timer
 * name, "SetShopLeftTime", and each setup removes that layer before creating a new one, so
 * switching tabs replaces the running timer. When a timer expires it re-requests goods for its
 * group, except hidden and dark, which first check availability and may send the panel back to
 * DIA. All renew buttons end in RenewReq, which shows a confirmation popup before sending the
 * renew request.
 */
using UnityEngine;
using TextInterpretor;
using System;

public class ShopTitleGroup : MonoBehaviour
{
	public GameObject vipGroup;
	public GameObject vipItemRoot;
	public GameObject vipItemObj;
	public UISlider vipSlider;
	public UILabel vipPointLabel;

	public GameObject leftTimeGroup;
	public UILabel leftTimeLabel;
	public GameObject leftTimeButton;
	public UILabel leftTimeButtonLabel;
	public UISprite leftTimeButtonCurrencyIcon;
	public UILabel leftTimeButtonCurrencyLabel;

	public GameObject closeGroup;
	public UILabel closeLabel;

	/// <summary>
	/// Kept so the hidden and dark paths can read curCategoryGroup at setup and click time, and
	/// switch the panel back to DIA.
	/// </summary>
	[HideInInspector] private ShopPanel shopPanel;

	/// <summary>
	/// Hides every group so that only the branch chosen in SetShopTitle is visible afterwards.
	/// </summary>
	private void Init()
	{
		vipGroup.SetActive(false);
		leftTimeGroup.SetActive(false);
		closeGroup.SetActive(false);
	}

	public void SetShopTitle(ShopPanel _shopPanel)
	{
		shopPanel = _shopPanel;

		Init();

		// Any group value not
		// listed below leaves all three groups hidden.
		if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.DIA)
		{
			SetVipGroup();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.NORMAL)
		{
			SetNormalShopLeftTime();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.CLAN)
		{
			SetClanShopLeftTime();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.PVP)
		{
			SetPvPShopLeftTime();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.HIDDEN)
		{
			SetHiddenShopLeftTime();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.DARK)
		{
			// DARK shares the hidden setup, which checks curCategoryGroup again to choose the dark
			// category, callback and VIP flag.
			SetHiddenShopLeftTime();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.HEART)
		{
			SetCPShopLeftTime();
		}
		else if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.MULTI_PVP)
		{
			SetMultiPvPShopLeftTime();
		}
	}
	#region VIPGROUP
	private void SetVipGroup()
	{
		vipGroup.SetActive(true);

		// Clears old children first so repeated calls leave exactly one VipItem under the root.
		Util.RemoveAllChild(vipItemRoot, false);
		VipItem vipItem = NGUITools.AddChild(vipItemRoot, vipItemObj).GetComponent<VipItem>();
		vipItem.Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade, false);

		RowDataContainer.VIP.DataSegment myVipData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
		// Looks up the next grade; a null result means the player is at the top grade.
		RowDataContainer.VIP.DataSegment nextVipData = TableManager.GetVIPByGrade(myVipData.Grade + 1);

		if (nextVipData != null)
		{
			int curVipPoint = Singleton<GameManager>.instance.NetdataManager.GetVIP().points;
			int maxVipPoint = nextVipData.Acc_Exp;
			// Progress is measured against the next grade's accumulated requirement. For example,
			// 1500 points with Acc_Exp 3000 shows "1,500 / 3,000" and sets the slider to 0.5. The
			// float casts stop integer division from rounding the value to 0.
			vipPointLabel.text = curVipPoint.ToString("###,##0") + " / " + maxVipPoint.ToString("###,##0");
			vipSlider.value = (float)curVipPoint / (float)maxVipPoint;
		}
		else
		{
			// At the top grade both sides show the current grade's requirement and the slider is
			// full.
			vipPointLabel.text = myVipData.Acc_Exp.ToString("###,##0") + " / " + myVipData.Acc_Exp.ToString("###,##0");
			vipSlider.value = 1f;
		}
	}
	#endregion

	#region NormalShop
	private void SetNormalShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.NORMAL_SHOP);
		// Removes whichever countdown the previous group created under this shared name. Otherwise
		// its expiry callback would still fire and re-request goods for a group that is no longer
		// shown.
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		// On expiry this re-requests the NORMAL group's goods without the extra argument that
		// RenewReq sends.
		TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
				obj => { Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.NORMAL); },
				"SetShopLeftTime", leftTime);
		(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		// The price and currency come from the NORMAL_SHOP_RENEW category row, not from the shop
		// category the timer reads.
		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.NORMAL_SHOP_RENEW)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);
		Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
			NormalShopRenewClick, null, 3);

		// When the VIP flag is not 1, the button text is replaced with a message formatted with
		// the lowest VIP grade name that allows renewal. The click handler registered above stays
		// attached.
		if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Normal_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
				TableManager.GetMinAbleVipData(VIP_ABLE.NORMAL_SHOP_RENEW).VIP_Grade_Name);
		}

		// Sets the separate currency icon and price label from the same renew category.
		SetRenewButton(GOODS_CATEGORY.NORMAL_SHOP_RENEW);
	}
	#endregion

	#region ClanShop
	/// <summary>
	/// Same steps as the normal shop, using the clan categories, the clan group and the
	/// Guild_Shop_Renew flag.
	/// </summary>
	private void SetClanShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.CLAN_SHOP);
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
				obj => { Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.CLAN); },
				"SetShopLeftTime", leftTime);
		(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.CLAN_SHOP_RENEW)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);
		Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
			ClanShopRenewClick, null, 5);

		if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Guild_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
				TableManager.GetMinAbleVipData(VIP_ABLE.CLAN_SHOP_RENEW).VIP_Grade_Name);
		}

		SetRenewButton(GOODS_CATEGORY.CLAN_SHOP_RENEW);
	}
	#endregion

	#region PVPShop
	/// <summary>
	/// Same steps as the normal shop, using the PvP categories and group and the PvP_Shop_Renew
	/// flag.
	/// </summary>
	private void SetPvPShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.PVP_SHOP);
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
				obj => { Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.PVP); },
				"SetShopLeftTime", leftTime);
		(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.PVP_SHOP_RENEW)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);
		Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
			PVPShopRenewClick, null, 6);

		if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
				TableManager.GetMinAbleVipData(VIP_ABLE.PVP_SHOP_RENEW).VIP_Grade_Name);
		}

		SetRenewButton(GOODS_CATEGORY.PVP_SHOP_RENEW);
	}
	#endregion

	#region MultiPvPShop
	/// <summary>
	/// Same steps as the normal shop, using the multi-PvP categories and group.
	/// </summary>
	private void SetMultiPvPShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.MULTI_PVP_SHOP);
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
				obj => { Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.MULTI_PVP); },
				"SetShopLeftTime", leftTime);
		(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.MULTI_PVP_SHOP_RENEW)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);
		Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
			MultiPVPShopRenewClick, null, 20);

		if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
				TableManager.GetMinAbleVipData(VIP_ABLE.MULTI_PVP_SHOP_RENEW).VIP_Grade_Name);
		}

		SetRenewButton(GOODS_CATEGORY.MULTI_PVP_SHOP_RENEW);
	}
	#endregion

	#region HiddenShop
	/// <summary>
	/// Expiry callback for the hidden shop. It re-requests goods while the shop is still available;
	/// otherwise it switches the panel to DIA.
	/// </summary>
	private void SetHiddenLeftTimeCallback()
	{
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleHiddenShop())
		{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.HIDDEN);
		}
		else
		{
			shopPanel.ShowShopPanel(SHOP_CATEGORY_GROUP.DIA);
		}
	}
	/// <summary>
	/// Dark-shop counterpart of SetHiddenLeftTimeCallback, using the dark availability check and
	/// group.
	/// </summary>
	private void SetDarkLeftTimeCallback()
	{
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleDarkShop())
		{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.DARK);
		}
		else
		{
			shopPanel.ShowShopPanel(SHOP_CATEGORY_GROUP.DIA);
		}
	}
	private void SetHiddenShopLeftTime()
	{
		leftTimeGroup.SetActive(true);


		// HIDDEN_SHOP is the default; it is swapped to DARK_SHOP only when the panel is on the
		// DARK group.
		int currnetCategory = GOODS_CATEGORY.HIDDEN_SHOP;

		if (shopPanel.curCategoryGroup == SHOP_CATEGORY_GROUP.DARK)
		{
			currnetCategory = GOODS_CATEGORY.DARK_SHOP;
		}

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(currnetCategory);
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");

		// The hidden shop always gets a countdown. The dark shop gets one only when time remains,
		// so with 0 left no timer is created and SetDarkLeftTimeCallback is never scheduled.
		if (currnetCategory == GOODS_CATEGORY.HIDDEN_SHOP)
		{
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
			TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
					obj => { SetHiddenLeftTimeCallback(); },
					"SetShopLeftTime", leftTime);
			(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_41") + " : ");
		}
		else if (currnetCategory == GOODS_CATEGORY.DARK_SHOP && leftTime > 0f)
		{
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
			TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
					obj => { SetDarkLeftTimeCallback(); },
					"SetShopLeftTime", leftTime);
			(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_41") + " : ");
		}

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		// Unlike the other shops, the renew row is looked up by the shop category itself rather
		// than a *_RENEW type; SetRenewButton below receives the same value.
		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(currnetCategory)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);

		if (currnetCategory == GOODS_CATEGORY.HIDDEN_SHOP)
		{
			Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
				HiddenShopRenewClick, null, 4);
		}
		else if (currnetCategory == GOODS_CATEGORY.DARK_SHOP)
		{
			// The dark shop reuses HiddenShopRenewClick, because that handler takes the group from
			// the panel at click time.
			Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
				HiddenShopRenewClick, null, 17);
		}
		if (currnetCategory == GOODS_CATEGORY.HIDDEN_SHOP)
		{
			if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Secret_Shop_Renew != 1)
			{
				leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
					TableManager.GetMinAbleVipData(VIP_ABLE.HIDDEN_SHOP_RENEW).VIP_Grade_Name);
			}
		}
		else if (currnetCategory == GOODS_CATEGORY.DARK_SHOP)
		{
			if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Dark_Shop_Renew != 1)
			{
				leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
					TableManager.GetMinAbleVipData(VIP_ABLE.DARK_SHOP_RENEW).VIP_Grade_Name);
			}
		}

		SetRenewButton(currnetCategory);
	}
	#endregion

	#region CpShop
	private void SetCPShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		// The Heart group reads its countdown from GOODS_CATEGORY.HEART_SHOP.
		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(GOODS_CATEGORY.HEART_SHOP);
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
				obj => { Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(SHOP_CATEGORY_GROUP.HEART); },
				"SetShopLeftTime", leftTime);
		(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_41") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(GOODS_CATEGORY.HEART_SHOP_RENEW)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);
		Util.RegistCurrencyButton(category.Renewal_Currency, renewalPrice, 0, leftTimeButton,
			CPShopRenewClick, null, 7);

		if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Heart_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false),
				TableManager.GetMinAbleVipData(VIP_ABLE.HEART_SHOP_RENEW).VIP_Grade_Name);
		}

		SetRenewButton(GOODS_CATEGORY.HEART_SHOP_RENEW);
	}
	#endregion

	#region LeftTimeShop
	/// <summary>
	/// Uses the first category row to set the button's currency icon and the price label through
	/// the UI manager.
	/// </summary>
	private void SetRenewButton(int categoryType)
	{
		RowDataContainer.ShopCategory.DataSegment category = TableManager.GetShopCategoryByCategoryType(categoryType)[0];

		Singleton<GameManager>.instance.UIManager.SetIcon(leftTimeButtonCurrencyIcon, Util.GetCurrencyIconSpriteName(category.Renewal_Currency));

		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(category);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(leftTimeButtonCurrencyLabel, category.Renewal_Currency, renewalPrice);
	}

	private void CPShopRenewClick(GameObject go)
	{
		RenewReq(SHOP_CATEGORY_GROUP.HEART);
	}

	private void HiddenShopRenewClick(GameObject go)
	{
		// Reads the current group when clicked, so the same handler serves both HIDDEN and DARK.
		RenewReq(shopPanel.curCategoryGroup);
	}

	private void NormalShopRenewClick(GameObject go)
	{
		RenewReq(SHOP_CATEGORY_GROUP.NORMAL);
	}

	private void PVPShopRenewClick(GameObject go)
	{
		RenewReq(SHOP_CATEGORY_GROUP.PVP);
	}
	private void MultiPVPShopRenewClick(GameObject go)
	{
		RenewReq(SHOP_CATEGORY_GROUP.MULTI_PVP);
	}
	private void ClanShopRenewClick(GameObject go)
	{
		RenewReq(SHOP_CATEGORY_GROUP.CLAN);
	}

	/// <summary>
	/// The price is resolved in three steps: the first goods row of the group, its Category, the
	/// first ShopCategory row of that category, and then its renewal price. The popup receives the
	/// currency name and the price. Only on confirmation is the request sent with a second argument
	/// of 1, which the timer requests do not pass. categoryGroup is captured by the delegate, so
	/// the confirmation uses the group that was clicked.
	/// </summary>
	private void RenewReq(int categoryGroup)
	{
		int category = TableManager.GetGoodsByShopGroupType(categoryGroup)[0].Category;
		RowDataContainer.ShopCategory.DataSegment renewCategory = TableManager.GetShopCategoryByCategoryType(category)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(renewCategory);
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Reset_Shop", new System.Object[] { Util.GetCurrencyName(renewCategory.Renewal_Currency), renewalPrice.ToString() },
		delegate
		{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(categoryGroup, 1);
		});
	}
	#endregion

	public void ShowVipInfo()
	{
		// Expects the GameObject returned by ShowPanel to carry a VipInfoPanel, which is then set
		// to the player's current grade.
		GameObject uiRoot = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_INFO_PANEL, null);
		VipInfoPanel vipInfoPanel = uiRoot.GetComponent<VipInfoPanel>();
		vipInfoPanel.Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade);
	}
}
