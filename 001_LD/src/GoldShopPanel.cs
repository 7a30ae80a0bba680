/*
 * Shows the gold shop: the amount of gold a purchase gives, its diamond price, the purchases left
 * and their reset countdown, with either one buy button or a single-buy and batch-buy pair. Init
 * loads the gold goods row, registers UpdateVipInfo and fills every part; that handler refills
 * them whenever the countdown ends. A purchase sends an EFShopChargeGold request whose reply
 * updates the stored reward, asset and VIP data and plays a gain effect. Whether the pair of
 * buttons is shown depends on IsShowTenBuy, which every setter checks again so that the visible
 * labels and buttons match.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class GoldShopPanel : BasePanel
{
	public GameObject goldCountGroup;
	public UILabel goldCountLabel;
	public GameObject oneGoldCountGroup;
	public UILabel oneGoldLabel;
	public UILabel oneGoldCountLabel;
	public GameObject tenGoldCountGroup;
	public UILabel tenGoldLabel;
	public UILabel tenGoldCountLabel;
	public UILabel leftTimeLabel;
	public UILabel leftCountLabel;
	public GameObject buyButton;
	public UILabel currencyCountLabel;
	public GameObject notbuyButton;
	public GameObject leftBuyButton;
	public UILabel leftButtonLabel;
	public UILabel leftCurrencyCountLabel;
	public GameObject leftNotbuyButton;
	public GameObject rightBuyButton;
	public UILabel rightButtonLabel;
	public UILabel rightCurrencyCountLabel;
	public GameObject rightNotbuyButton;
	/// <summary>
	/// The first goods row in the GOLD category; every count, price and request below reads it, so
	/// it must be set before any setter runs.
	/// </summary>
	RowDataContainer.Goods.DataSegment goldGoodsData;

	public GameObject buyEffGroup;
	public UILabel buyEffCountLabel;
	public UISprite buyEffIconSprite;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// Index 0 is taken without a check, so the table must hold at least one GOLD goods row.
		goldGoodsData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.GOLD)[0];

		// Registered before the setters run and removed in Destroy, so a panel that is gone is not
		// refreshed.
		EventListener.RegistEvent(UpdateVipInfo);
		
		InitGoldShop();
		SetBuyGoldCount();
		SetLeftLabel();
		SetBotButton();
	}

	public override void OnEscape()
	{
		CloseClick();
	}

	/// <summary>
	/// 황금 상점을 초기화
	/// </summary>
	void InitGoldShop()
	{
		buyEffGroup.SetActive(false);
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(UpdateVipInfo);
	}

	void UpdateVipInfo()
	{
		SetBuyGoldCount();
		SetLeftLabel();
		SetBotButton();
	}

	void SetBuyGoldCount()
	{
		// Exactly one layout is visible: the single total when batch buying is off, or the single
		// and batch rows when it is on.
		goldCountGroup.gameObject.SetActive(!IsShowTenBuy());
		oneGoldCountGroup.gameObject.SetActive(IsShowTenBuy());
		tenGoldCountGroup.gameObject.SetActive(IsShowTenBuy());

		if (IsShowTenBuy())
		{
			// 10연 구매 사용중!

			float rate = TableManager.GetAccountLevelByLevel(GameManager.instance.NetdataManager.GetAccLevel()).Gold_Shop_Rate / 10000f;
			// Gold for one purchase is the goods count scaled by the account level rate in
			// ten-thousandths, plus a bonus of GOLD_PURCHASE_BONUS percent per purchase already
			// made, rounded down to a multiple of 100.
			int value = Mathf.RoundToInt(GameManager.instance.NetdataManager.GetGoodsCount(goldGoodsData) * rate);
			int challengeCount = GameManager.instance.NetdataManager.GetVipInfoValue(GOODS_CATEGORY.GOLD);
			float percent = TableManager.GetFixCByParameter("GOLD_PURCHASE_BONUS").Value * 0.01f;
			value += Mathf.RoundToInt(value * challengeCount * percent);
			// For example, a rate of 15000 gives 1.5, so 10000 goods become 15000; with 2
			// purchases made and a bonus of 10 the value grows by round(15000 * 2 * 0.1) = 3000 to
			// 18000, and a total such as 18050 would drop to 18000.
			value -= value % 100;

			oneGoldLabel.text = LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01"), 1);
			oneGoldCountLabel.text = "x " + value.ToString("###,##0");

			tenGoldLabel.text = LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01"), GetLeftMultipleBuyCount());

			tenGoldCountLabel.text = "x " + GetMultipleTotalGoldCount().ToString("###,##0");
		}
		else
		{
			// Same formula as the batch branch; the two branches must be changed together.
			float rate = TableManager.GetAccountLevelByLevel(GameManager.instance.NetdataManager.GetAccLevel()).Gold_Shop_Rate / 10000f;
			int value = Mathf.RoundToInt(GameManager.instance.NetdataManager.GetGoodsCount(goldGoodsData) * rate);
			int challengeCount = GameManager.instance.NetdataManager.GetVipInfoValue(GOODS_CATEGORY.GOLD);
			float percent = TableManager.GetFixCByParameter("GOLD_PURCHASE_BONUS").Value * 0.01f;
			value += Mathf.RoundToInt(value * challengeCount * percent);
			value -= value % 100;

			goldCountLabel.text = "x " + value.ToString("###,##0");
		}
	}

	void SetLeftLabel()
	{
		float leftTime = GameManager.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.GOLD);

		if (leftTime > 0)
		{
			// Any countdown already running under this name is removed first, so a refresh
			// replaces the timer instead of adding a second one.
			GameManager.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "GoldShopLeftTime");
			// When the countdown ends it fires "UpdateVipInfo", the name of the handler registered
			// in Init, which refills the panel.
			TimerLayer layer = GameManager.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((string obj)=> { EventListener.TriggerEvent("UpdateVipInfo"); }, "GoldShopLeftTime", leftTime, false, false);
			(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec);
		}

		// The remaining count is shown even when no countdown is running.
		leftCountLabel.text = GameManager.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.GOLD).ToString() + TableManager.ParseUICode("Common_UI_1", true);
	}

	void SetBotButton()
	{
		buyButton.SetActive(!IsShowTenBuy());

		leftBuyButton.SetActive(IsShowTenBuy());
		rightBuyButton.SetActive(IsShowTenBuy());

		if (IsShowTenBuy())
		{
			// 10연 구매 사용중!
			
			// 아이템 소모
			int price = GameManager.instance.NetdataManager.GetGoodsPrice(goldGoodsData);
			// A button that cannot be paid for goes to BuyNotAbleClick, which closes the panel.
			Util.RegistCurrencyButton(CURRENCY_TYPE.DIA, price, 0, leftBuyButton, BuyClick, BuyNotAbleClick, tutorialType : (int)TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON);
			GameManager.instance.UIManager.SetCurrencyCountLabel(leftCurrencyCountLabel, goldGoodsData.Currency, price);

			leftButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01"), 1);

			// The batch price is the sum of each single price in the batch, so it rises with the
			// per-purchase price rate rather than being ten times one price.
			int totalPrice = GetMultipleTotalPrice();
			Util.RegistCurrencyButton(CURRENCY_TYPE.DIA, totalPrice, 0, rightBuyButton, MultipleBuyClick, BuyNotAbleClick, tutorialType : (int)TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON);
			GameManager.instance.UIManager.SetCurrencyCountLabel(rightCurrencyCountLabel, goldGoodsData.Currency, totalPrice);
			
			rightButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01"), GetLeftMultipleBuyCount());
		}
		else
		{
			// 아이템 소모
			int price = GameManager.instance.NetdataManager.GetGoodsPrice(goldGoodsData);
			Util.RegistCurrencyButton(CURRENCY_TYPE.DIA, price, 0, buyButton, BuyClick, BuyNotAbleClick, tutorialType : (int)TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON);
			GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goldGoodsData.Currency, price);
			
		}
	}

	/// <summary>
	/// Asks the server for exactly one purchase; the result comes back in ShopBuyCallback.
	/// </summary>
	void BuyClick(GameObject go)
	{
		EFShopChargeGold.Req req = new EFShopChargeGold.Req();
		req.idx = goldGoodsData.Index;
		req.count = 1;
		req.SetCallBack(ShopBuyCallback);
		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void MultipleBuyClick(GameObject go)
	{
		EFShopChargeGold.Req req = new EFShopChargeGold.Req();
		req.idx = goldGoodsData.Index;
		// The batch size is the number of purchases left, capped at 10, so it can be smaller than
		// 10.
		req.count = GetLeftMultipleBuyCount();
		req.SetCallBack(ShopBuyCallback);
		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// The reply is stored before the effect plays; the gain shown is the first reward asset's
	/// count.
	/// </summary>
	void ShopBuyCallback(string data)
	{
		EFShopChargeGold.Ack ack = NJson.Decode<EFShopChargeGold.Ack>(data);
		GameManager.instance.NetdataManager.SetGameRewardInfo(ack.reward);
		GameManager.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		GameManager.instance.NetdataManager.SetVipItem(ack.vip);

		if (this.gameObject != null)
		{
			UIDirectionManager.ShowGetGoldEnergyEff(GameManager.instance.UIManager.UIRoot, 0, 100, this.transform.localPosition.z - 200);
		}

		buyEffGroup.SetActive(true);

		// 아이템 획득 이펙트
		buyEffCountLabel.text = "+" + ack.reward.assets[0].count.ToString("###,###");

		TweenAlpha tweenAlpha = buyEffCountLabel.GetComponent<TweenAlpha>();
		// Each tween is reset before it plays, so a second purchase replays the effect from its
		// start.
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

	public override void Hide()
	{
		base.Hide();

		// Closing the panel asks the daily quest list to refresh.
		EventListener.TriggerEvent("RefreshDailyQuestList");
	}

	void BuyNotAbleClick(GameObject go)
	{
		CloseClick();
	}

	/// <summary>
	/// Returns true only when purchases remain and the player's VIP data sets Multiple_Gold_Buy to
	/// 1; with no purchases left the single layout is always used.
	/// </summary>
	bool IsShowTenBuy()
	{
		// 남은 횟수가 없다면 10번 구매가 안됨
		int leftVip = GameManager.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.GOLD);
		if (leftVip == 0)
		{
			return false;
		}
		// 해금여부
		else if (GameManager.instance.NetdataManager.GetMyVipData().Multiple_Gold_Buy == 1)
		{
			return true;
		}

		return false;
	}

	int GetLeftMultipleBuyCount()
	{
		int leftVip = GameManager.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.GOLD);
		
		// For example, 14 purchases left gives 10, and 3 left gives 3.
		return leftVip > 10 ? 10 : leftVip;
	}

	/// <summary>
	/// Sums the gold of each purchase in the batch with the same formula as SetBuyGoldCount, adding
	/// i to the purchase count so that the k-th purchase gets the bonus it would have if bought on
	/// its own.
	/// </summary>
	int GetMultipleTotalGoldCount()
	{
		int totalValue = 0;
		for (int i = 0; i < GetLeftMultipleBuyCount(); ++i)
		{
			float rate = TableManager.GetAccountLevelByLevel(GameManager.instance.NetdataManager.GetAccLevel()).Gold_Shop_Rate / 10000f;
			int value = Mathf.RoundToInt(GameManager.instance.NetdataManager.GetGoodsCount(goldGoodsData) * rate);
			int challengeCount = GameManager.instance.NetdataManager.GetVipInfoValue(GOODS_CATEGORY.GOLD) + i;
			float percent = TableManager.GetFixCByParameter("GOLD_PURCHASE_BONUS").Value * 0.01f;
			value += Mathf.RoundToInt(value * challengeCount * percent);
			value -= value % 100;

			totalValue += value;
		}
		return totalValue;
	}

	/// <summary>
	/// Prices each purchase in the batch with the price rate for purchase number buyCount + 1 + i,
	/// in ten-thousandths on top of Price_Max, rounded down.
	/// </summary>
	int GetMultipleTotalPrice()
	{
		int totalValue = 0;
		for (int i = 0; i < GetLeftMultipleBuyCount(); ++i)
		{
			int buyCount = GameManager.instance.NetdataManager.GetVipInfoValue(goldGoodsData.Category);
			int quantityRate = 0;
			quantityRate = TableManager.GetPriceRate(1, buyCount + 1 + i);
			// For example, a Price_Max of 100 and a rate of 5000 give floor(100 * 1.5) = 150 for
			// that purchase.
			totalValue += Mathf.FloorToInt(goldGoodsData.Price_Max * (1 + (quantityRate * 0.0001f)));
		}
		return totalValue;
	}
}
