/*
 * Shows the shop for sanctum tickets: the amount of tickets a purchase gives, the price, the
 * purchases left with their reset countdown, and one buy button. Init loads the first
 * SANCTUM_TICKET goods row and fills the labels and button; UpdateVipInfo refills them when the
 * countdown ends. A purchase is refused locally once the player already holds the maximum number
 * of tickets; otherwise an EFShopBuyGoods request is sent, and its reply updates the stored gains,
 * assets and VIP data and plays a gain effect.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class SanctumTicketShopPanel : BasePanel
{
	public UILabel energyCountLabel;
	public UILabel leftTimeLabel;
	public UILabel leftCountLabel;
	public GameObject buyButton;
	public UILabel currencyCountLabel;
	public GameObject notbuyButton;

	/// <summary>
	/// The goods row every label, price and request reads; it is set in Init before any setter
	/// runs.
	/// </summary>
	RowDataContainer.Goods.DataSegment goodsData;

	public GameObject buyEffGroup;
	public UILabel buyEffCountLabel;
	public UISprite buyEffIconSprite;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// Index 0 is taken without a check, so at least one SANCTUM_TICKET goods row must exist.
		goodsData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.SANCTUM_TICKET)[0];

		EventListener.RegistEvent(UpdateVipInfo);

		buyEffGroup.SetActive(false);

		SetBuyEnergyCount();
		SetLeftLabel();
		SetBotButton();
	}

	public override void OnEscape()
	{
		CloseClick();
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(UpdateVipInfo);
	}

	void UpdateVipInfo()
	{
		SetBuyEnergyCount();
		SetLeftLabel();
		SetBotButton();
	}

	void SetBuyEnergyCount()
	{
		energyCountLabel.text = "x " + GameManager.instance.NetdataManager.GetGoodsCount(goodsData).ToString();
	}

	void SetLeftLabel()
	{
		float leftTime = GameManager.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.SANCTUM_TICKET);

		if (leftTime > 0)
		{
			// The countdown under this name is removed before a new one starts, so repeated
			// refreshes keep a single timer.
			GameManager.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SanctumTicketShopLeftTime");
			// The end of the countdown fires "UpdateVipInfo", matching the handler registered in
			// Init, so the panel refills itself.
			TimerLayer layer = GameManager.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((string obj)=> { EventListener.TriggerEvent("UpdateVipInfo"); }, "SanctumTicketShopLeftTime", leftTime, false, false);
			(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec);
		}

		leftCountLabel.text = GameManager.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.SANCTUM_TICKET).ToString() + TableManager.ParseUICode("Common_UI_1", true);
	}

	void SetBotButton()
	{
		buyButton.SetActive(true);
		
		// 아이템 소모
		int price = GameManager.instance.NetdataManager.GetGoodsPrice(goodsData);
		// Unlike the gold shop, the button is priced in the goods row's own currency; if it cannot
		// be paid for, BuyNotAbleClick closes the panel.
		Util.RegistCurrencyButton(goodsData.Currency, price, 0, buyButton, BuyClick, BuyNotAbleClick, tutorialType : (int)TUTORIAL_CHECK_BUTTON.SPIRIT_SANCTUM_BUTTON);
		GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, price);
	}

	void BuyClick(GameObject go)
	{
        // The ticket limit is read from a fixed parameter on every click, and a count equal to the
        // limit already blocks the purchase, with a message that shows the limit.
        int maxCount = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_HAVE_COUNT").Value;
		if (GameManager.instance.NetdataManager.GetSanctumTicketCount() >= maxCount)
		{
			GameManager.instance.PopupManager.ShowMessageByCode("Sanctum_Reset_Ticket_Limit", new object[] { maxCount.ToString() });
			return;
		}

		EFShopBuyGoods.Req req = new EFShopBuyGoods.Req();
		// Only category and index are sent; the amount bought is decided by the server.
		req.category = goodsData.Category;
		req.idx = goodsData.Index;
		req.SetCallBack(ShopBuyCallback);
		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ShopBuyCallback(string data)
	{
		EFShopBuyGoods.Ack ack = NJson.Decode<EFShopBuyGoods.Ack>(data);
		GameManager.instance.NetdataManager.SetGameRewardInfo(ack.gains);
		GameManager.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		GameManager.instance.NetdataManager.SetVipItem(ack.vip);

		if (this.gameObject != null)
		{
			UIDirectionManager.ShowGetGoldEnergyEff(GameManager.instance.UIManager.UIRoot, 0, 100, this.transform.localPosition.z - 200);
		}

		buyEffGroup.SetActive(true);

		// 아이템 획득 이펙트
		buyEffCountLabel.text = "+" + ack.gains.sanctumTicket.gain.ToString("###,###");

		TweenAlpha tweenAlpha = buyEffCountLabel.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();

		TweenPosition tweenPosition = buyEffCountLabel.GetComponent<TweenPosition>();
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();

		TweenScale tweenScale = buyEffIconSprite.GetComponent<TweenScale>();
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	public void HideBuyEffGroup()
	{
		buyEffGroup.SetActive(false);
	}

	void BuyNotAbleClick(GameObject go)
	{
		CloseClick();
	}
}
