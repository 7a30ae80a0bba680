/*
 * Shows the single period-diamond goods row (the first row of GOODS_CATEGORY.PERIOD_DIA) in either
 * a buy mode or a daily-receive mode. UpdateVipInfo fills the shared header, then picks SetBuy or
 * SetReceive from a NetdataManager check. It runs once from Init and again whenever the event
 * registered in Start fires. In buy mode the button starts a ShopBuy and the price label is
 * refreshed by UpdateInAppList. In receive mode the button sends an EFVipPeriodReward request, and
 * ReceiveCallback stores the returned rewards and VIP item. Start registers both handlers and
 * Destroy removes the same two.
 */
using System;
using System.Collections.Generic;
using LD;
using TextInterpretor;
using LitJson;
using UnityEngine;

public class ShopPeriodPanel : BasePanel
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite iconBgSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UILabel warningLabel;

	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;
	public UILabel currencyDescLabel;

	public GameObject closeButton;
	public GameObject outlineButton;

	public GameObject buyButton;
	public UILabel buyButtonLabel;

	/// <summary>
	/// Cached goods row written by UpdateVipInfo and read by SetCurrency. It stays null until
	/// UpdateVipInfo has run, which is why SetCurrency checks it first.
	/// </summary>
	RowDataContainer.Goods.DataSegment goodsData;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		UIEventListener.Get(closeButton).onClick = (GameObject go) => { Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_PERIOD_PANEL); };
		// The outline button differs from the close button only by playing the small-button sound
		// before hiding the same panel.
		UIEventListener.Get(outlineButton).onClick = (GameObject go) => { NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]); Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_PERIOD_PANEL); };

		// Fills the panel right away instead of waiting for the first registered event.
		UpdateVipInfo();
	}

	public override void Start()
	{
		// These exact method groups are removed again in Destroy; renaming or wrapping one here
		// without matching it there leaves that handler registered.
		EventListener.RegistEvent(UpdateVipInfo);
		EventListener.RegistEvent(UpdateInAppList);
	}

	public override void Destroy()
	{
		base.Destroy();

		EventListener.RemoveEvent(UpdateVipInfo);
		EventListener.RemoveEvent(UpdateInAppList);
	}

	void UpdateVipInfo()
	{
		// Only index 0 is used, so a category with no rows throws on this index. SetBuy and
		// BuyClick look up the same row again.
		goodsData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.PERIOD_DIA)[0];
		nameLabel.text = LDStringParser.Format(goodsData.PopUpName);

		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, goodsData.Icon);
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47");
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
		warningLabel.text = TableManager.ParseUICode("Shop_UI_22");

		// Both labels are cleared and the alpha is restored to full because SetReceive can dim the
		// button label to 0.7; a later refresh in buy mode must not keep that state.
		currencyDescLabel.text = string.Empty;
		buyButtonLabel.text = string.Empty;
		buyButtonLabel.alpha = 1f;

		if (Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInMainPanel())
		{
			SetBuy();
		}
		else
		{
			SetReceive();
		}
	}

	void SetBuy()
	{
		RowDataContainer.Goods.DataSegment data = TableManager.GetGoodsByCategory(GOODS_CATEGORY.PERIOD_DIA)[0];

		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(data.Currency));
		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(data);
		// Passes BuyClick, the currency and the price to Util for buyButton; receive mode instead
		// assigns onClick directly.
		Util.RegistCurrencyButton(data.Currency, price, 0, buyButton,
			BuyClick, null);

		List<RowDataContainer.Goods.DataSegment> iapProductID = new List<RowDataContainer.Goods.DataSegment>();
		iapProductID.Add(data);
		// Requests in-app data for this one row only. SetCurrency runs now with whatever list is
		// cached, and runs again from UpdateInAppList when that registered event fires.
		Singleton<GameManager>.instance.NetdataManager.InAppListReq(iapProductID);

		SetCurrency();

		// Shows the goods count followed by the Date_UI_3 text, e.g. a count of 30 gives "30" plus
		// that suffix.
		currencyDescLabel.text = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(data).ToString() + TableManager.ParseUICode("Date_UI_3");

		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_6");
	}

	public void UpdateInAppList()
	{
		SetCurrency();
	}

	void SetCurrency()
	{
		if (goodsData == null)
		{
			return;
		}

		// Non-cash currencies go through the UI manager with the NetdataManager price. Real cash
		// uses the in-app list keyed by goodsData.Index as "currency price", and falls back to an
		// empty label when the list is null or lacks that key.
		if (goodsData.Currency != CURRENCY_TYPE.REAL_CASH)
		{
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData));
		}
		else
		{
			Debug.Log("SetCurrency : goodsData.Index - " + goodsData.Index + " = " + (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index)));
			if (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index))
			{
				Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency_symbol + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price);
				currencyCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price;
			}
			else
			{
				currencyCountLabel.text = string.Empty;
			}
		}
	}

	void SetReceive()
	{
		// Reads the first reward row of the reward index stored on the player's current VIP grade;
		// an empty result throws on index 0.
		RowDataContainer.Reward.DataSegment data = TableManager.GetRewardByRewardIndex(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Add_Flat_Things)[0];

		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(data.Type));
		// The count label is detached from the UI manager's currency handling before plain text is
		// written, so this count is not replaced by a currency amount.
		Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(currencyCountLabel);
		currencyCountLabel.text = data.Count.ToString();

		// Both branches show the days left. Only the claimable branch enables the collider, colour
		// and full alpha and wires ReceiveClick; the other clears onClick so a stale handler
		// cannot fire.
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleReceiveDiaPeriodOfDay())
		{
			buyButton.collider.enabled = true;
			buyButton.GetComponent<UIButton>().EnableColor(true);
			currencyDescLabel.text = Singleton<GameManager>.instance.NetdataManager.GetLeftCountDiaPeriodDays().ToString() 
				+ TableManager.ParseUICode("Date_UI_3");

			buyButtonLabel.text = TableManager.ParseUICode("Mail_UI_7");
			buyButtonLabel.alpha = 1f;
			UIEventListener.Get(buyButton).onClick = ReceiveClick;
		}
		else
		{
			buyButton.collider.enabled = false;
			buyButton.GetComponent<UIButton>().EnableColor(false);
			currencyDescLabel.text = Singleton<GameManager>.instance.NetdataManager.GetLeftCountDiaPeriodDays().ToString() 
				+ TableManager.ParseUICode("Date_UI_3");

			buyButtonLabel.text = TableManager.ParseUICode("Daily_Quest_UI_6");
			buyButtonLabel.alpha = 0.7f;
			UIEventListener.Get(buyButton).onClick = null;
		}
	}

	void BuyClick(GameObject go)
	{
		RowDataContainer.Goods.DataSegment data = TableManager.GetGoodsByCategory(GOODS_CATEGORY.PERIOD_DIA)[0];

		// Sends only the category and the row index; the price shown on the button is not passed.
		Singleton<GameManager>.instance.NetworkManager.ShopBuy(GOODS_CATEGORY.PERIOD_DIA, data.Index);
	}

	void ReceiveClick(GameObject go)
	{
		EFVipPeriodReward.Req sendData = new EFVipPeriodReward.Req();
		sendData.SetCallBack(ReceiveCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendData);
	}

	void ReceiveCallback(string data)
	{
		// Stores the decoded rewards under REWARD_SOURCE.VIP_PERIOD with three zero arguments,
		// then the returned VIP item; the panel itself is not redrawn here.
		EFVipPeriodReward.Ack recvData = NJson.Decode<EFVipPeriodReward.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(recvData.rewards, REWARD_SOURCE.VIP_PERIOD, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(recvData.item);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
