/*
 * Runs the spirit lucky box shop panel. Init switches the app UI group and loads the goods for
 * shop category 61, sorted by Count_Max. It binds the smallest to the single-buy button and the
 * next to the multi-buy button. A click checks stash room for Count_Max and sends an
 * EFShopBuyGoods request. ShopBuyCallback then records the purchase locally, refreshes the button
 * that was used, hides the listed objects and plays a result effect. Shortly before the effect
 * ends, it opens the spirit result panel with the acknowledgement. Hide switches the UI group
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;
using Debug = UnityLogUtil.Debug;

public class SpiritLuckyBoxPanel : BasePanel 
{
    #region prefVariable
    public GameObject BuyButton;
    public GameObject MultiBuyButton;
    public UISprite BuyCostImage;
    public UISprite MultiBuyCostImage;
    public UILabel BuyLabel;
    public UILabel MultiBuyLabel;
    public UILabel BuyCostLabel;
    public UILabel MultiBuyCostLabel;
    public GameObject ResultDirectionEffRoot;
    public GameObject ResultDirectionEffPref;
    /// <summary>
    /// Objects hidden when a purchase result plays; OnReulstDirectionHideObj shows or hides them
    /// together.
    /// </summary>
    public GameObject[] ReulstDirectionHideObj;
    #endregion prefVariable
    #region privateVariable
    private RowDataContainer.Goods.DataSegment oneBuyGoddsData;
    private RowDataContainer.Goods.DataSegment multiBuyGoddsData;
    /// <summary>
    /// Keyed by shop category; Init needs category 61 to hold at least two goods rows, read at
    /// index 0 and 1.
    /// </summary>
    private Dictionary<int, List<RowDataContainer.Goods.DataSegment>> goodsDataDic = new Dictionary<int, List<RowDataContainer.Goods.DataSegment>>();
    #endregion privateVariable
    #region override
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetSpiritLuckyShopGroup");

        AddGoodsDataDic(61, goodsDataDic);
        SetBuyButton(goodsDataDic[61][0]);
        SetMultiBuyButton(goodsDataDic[61][1]);
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Hide()
    {
        base.Hide();

        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
    }
    #endregion override
    #region CORE
    /// <summary>
    /// Copies the goods rows and sorts them by ascending Count_Max, so index 0 is the smallest
    /// bundle. It adds nothing if either table lookup is null or empty. Dictionary.Add rejects a
    /// repeated key, so each category can be added once per instance.
    /// </summary>
    private void AddGoodsDataDic(int categoryType, Dictionary<int, List<RowDataContainer.Goods.DataSegment>> _goodsDataDic)
    {
        var shopCategoryArr = TableManager.GetShopCategoryByCategoryType(categoryType);
        if(shopCategoryArr!=null && shopCategoryArr.Length>0)
        {
            var goodsArr = TableManager.GetGoodsByCategory(categoryType);
            if(goodsArr!=null && goodsArr.Length>0)
            {
                var arr = new List<RowDataContainer.Goods.DataSegment>(goodsArr);
                arr.Sort((x, y) =>
                {
                    return x.Count_Max.CompareTo(y.Count_Max);
                });
                _goodsDataDic.Add(categoryType, arr);
            }
        }
    }
    #endregion CORE
    #region UI
    private void SetBuyButton(RowDataContainer.Goods.DataSegment goodsData)
    {
        oneBuyGoddsData = goodsData;
        Singleton<GameManager>.instance.UIManager.SetIcon(BuyCostImage, Util.GetCurrencyIconSpriteName(goodsData.Currency));
        Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyCostLabel);
        // The label and the button are both bound to the price NetdataManager reports for this
        // goods row at the time of the call.
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyCostLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID);
        BuyLabel.text = LDStringParser.Format(TableManager.ParseUICode("Spirit_UI_02", false), goodsData.Count_Max.ToString());
        Util.RegistCurrencyButton(goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, BuyButton, OneBuyClick, null, 0, 2);
    }

    /// <summary>
    /// Does nothing if the stash cannot take Count_Max more spirits; the server reply goes to
    /// ShopBuyCallback.
    /// </summary>
    private void OneBuyClick(GameObject go)
    {
        if(Util.CheckSpiritEnoughStash(false, oneBuyGoddsData.Count_Max) == false)
            return;

        LD.EFShopBuyGoods.Req req = new LD.EFShopBuyGoods.Req();
        req.category = oneBuyGoddsData.Category;
        req.idx = oneBuyGoddsData.Index;
        req.SetCallBack(ShopBuyCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    private void SetMultiBuyButton(RowDataContainer.Goods.DataSegment goodsData)
    {
        multiBuyGoddsData = goodsData;
        Singleton<GameManager>.instance.UIManager.SetIcon(MultiBuyCostImage, Util.GetCurrencyIconSpriteName(goodsData.Currency));
        Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(MultiBuyCostLabel);
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MultiBuyCostLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID);
        MultiBuyLabel.text = LDStringParser.Format(TableManager.ParseUICode("Spirit_UI_03", false), goodsData.Count_Max.ToString());
        Util.RegistCurrencyButton(goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, MultiBuyButton, TenBuyClick, null, 0, 2);
    }

    /// <summary>
    /// Same flow as OneBuyClick but for the multi-buy goods row.
    /// </summary>
    private void TenBuyClick(GameObject go)
    {
        if(Util.CheckSpiritEnoughStash(false, multiBuyGoddsData.Count_Max) == false)
            return;

        LD.EFShopBuyGoods.Req req = new LD.EFShopBuyGoods.Req();
        req.category = multiBuyGoddsData.Category;
        req.idx = multiBuyGoddsData.Index;
        req.SetCallBack(ShopBuyCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    private void ShopBuyCallback(string data)
    {
        LD.EFShopBuyGoods.Ack ack = NJson.Decode<LD.EFShopBuyGoods.Ack>(data);
        // Local shop limits, VIP, assets and sold goods are updated before the buttons are
        // rebuilt, so the refreshed price reflects this purchase.
        Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(ack.category, ack.idx, ack.limit, false);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SellGoodsInfo(ack.category, ack.idx);
        // A bought row with Count_Min above 1 refreshes the multi-buy button; otherwise the
        // single-buy button is refreshed.
        if(TableManager.GetGoodsByIndex(ack.idx).Count_Min>1)
        {
            SetMultiBuyButton(goodsDataDic[61][1]);
        }
        else
        {
            SetBuyButton(goodsDataDic[61][0]);
        }
        foreach (GameObject go in ReulstDirectionHideObj)
        {
            go.SetActive(false);
        }
        GameObject ef = NGUITools.AddChild(ResultDirectionEffRoot, ResultDirectionEffPref);
        ef.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(0);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Get_Character]);
        // Fires 1.1 s before the effect's LifeTime ends, e.g. LifeTime 3 gives 1.9 s. A destroyed
        // panel skips it; otherwise input is unblocked and the result panel receives the
        // acknowledgement.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => 
        {
            if(this.bDestroy)
                return;
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_LUCKY_BOX_RESULT_PANEL, ack);
        }, "DelayShowSpiritGetDirection", ef.GetComponent<SucideItem>().LifeTime-1.1f, false, false);
    }

    /// <summary>
    /// Sets every object in ReulstDirectionHideObj to the given state, reversing or repeating what
    /// ShopBuyCallback does.
    /// </summary>
    public void OnReulstDirectionHideObj(bool IsActive)
    {
        foreach(GameObject go in ReulstDirectionHideObj)
        {
            go.SetActive(IsActive);
        }
    }
    #endregion UI
}
