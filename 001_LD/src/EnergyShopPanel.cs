/*
 * Shows a shop for one goods row: its owned count, the remaining VIP value and countdown for entry
 * 6, and a diamond-priced buy button. Init picks the row, registers UpdateVipInfo with
 * EventListener and fills the labels and button. The same three refreshes run again in
 * UpdateVipInfo, and the countdown timer raises "UpdateVipInfo" when it ends. A buy sends a
 * request to the game server, and the callback stores the returned gains, assets and VIP data
 * before playing the gain effect. Destroy removes the listener.
 */
using UnityEngine;
using System;

public class EnergyShopPanel : BasePanel {
    public UILabel energyCountLabel;
    public UILabel leftTimeLabel;
    public UILabel leftCountLabel;
    public GameObject buyButton;
    public UILabel currencyCountLabel;
    public GameObject notbuyButton;

    RowDataContainer.Goods.DataSegment energyGoodsData;
    public GameObject buyEffGroup;
    public UILabel buyEffCountLabel;
    public UISprite buyEffIconSprite;
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // Takes the first row of category 6, so the category must hold at least one goods row.
        energyGoodsData = TableManager.GetGoodsByCategory(6)[0];

        // Paired with RemoveEvent in Destroy.
        EventListener.RegistEvent(UpdateVipInfo);

        // The gain effect stays hidden until a purchase callback shows it.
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
        energyCountLabel.text = "x " + Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(energyGoodsData).ToString();
    }

    void SetLeftLabel()
    {
        float leftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(6);
        // When no time is left, no timer is made and leftTimeLabel keeps its current text.
        if(leftTime > 0)
        {
            // Removes any earlier timer under the same key first, so repeated refreshes keep only
            // one countdown.
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "EnergyShopLeftTime");
            // When the countdown reaches zero, the callback raises "UpdateVipInfo", which can run
            // the refresh again.
            var timer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((str) =>
            {
                EventListener.TriggerEvent("UpdateVipInfo");
            }, "EnergyShopLeftTime", leftTime, false);
            var labelTimeLayer = timer as LDLabelTimeLayer;

            labelTimeLayer.SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec,
                string.Empty, string.Empty);
        }

        // The remaining value is followed by the text of UI code "Common_UI_1".
        leftCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(6).ToString() + TableManager.ParseUICode("Common_UI_1");
    }

    void SetBotButton()
    {
        //실질적으로 상점 접근 제한 해제
        buyButton.SetActive(true);

        // The same price drives both the button state and the currency label below.
        int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(energyGoodsData);

        // BuyClick and BuyNotAbleClick are passed as the button's two click handlers for a DIA
        // price.
        Util.RegistCurrencyButton(CURRENCY_TYPE.DIA, price, 0, buyButton, BuyClick, BuyNotAbleClick,
            2);

        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel,
            energyGoodsData.Currency, price, 0);
    }

    void BuyClick(GameObject go)
    {
        // The request names the goods row by its category and index.
        LD.EFShopBuyGoods.Req req = new LD.EFShopBuyGoods.Req();
        req.category = energyGoodsData.Category;
        req.idx = energyGoodsData.Index;
        req.SetCallBack(ShopBuyCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void ShopBuyCallback(string data)
    {
        var ack = NJson.Decode<LD.EFShopBuyGoods.Ack>(data);

        // Rewards, assets and VIP data are all written before the effect is shown.
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains, 0, 0, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true); // 에너지 구매에 필요한 보석.
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip); // 에너지 구매 횟수와 시간.
        // Skips the gold-and-energy effect if the panel object is already gone.
        if (gameObject != null)
            UIDirectionManager.ShowGetGoldEnergyEff(Singleton<GameManager>.instance.UIManager.UIRoot, 0, 100, 
                transform.localPosition.z - 200);

        buyEffGroup.SetActive(true);
        // The "###,###" format adds separators: a gain of 1500 shows "+1,500", but a gain of 0
        // formats to an empty string and shows only "+".
        buyEffCountLabel.text = "+" + ack.gains.energy.gain.ToString("###,###");
        TweenAlpha buyEffCountTweenAlpha = buyEffCountLabel.GetComponent<TweenAlpha>();
        // Each tween is reset before it plays, so every purchase replays the effect from the
        // start.
        buyEffCountTweenAlpha.ResetToBeginning();
        buyEffCountTweenAlpha.PlayForward();
        TweenPosition buyEffCountTweenPosition = buyEffCountLabel.GetComponent<TweenPosition>();
        buyEffCountTweenPosition.ResetToBeginning();
        buyEffCountTweenPosition.PlayForward();

        TweenScale numberTweenScale = buyEffIconSprite.GetComponent<TweenScale>();
        numberTweenScale.ResetToBeginning();
        numberTweenScale.PlayForward();
    }

    /// <summary>
    /// The only place in this file that hides the effect group after a purchase.
    /// </summary>
    public void HideBuyEffGroup()
    {
        buyEffGroup.SetActive(false);
    }

    /// <summary>
    /// When the price can't be paid, the click only closes the panel.
    /// </summary>
    void BuyNotAbleClick(GameObject go)
    {
        CloseClick();
    }
}
