/*
 * Shows the panel for the fund goods that NetdataManager reports as current, and closes itself
 * when there is none. ShowPanel reads a fund state of 0, 1 or 2, activates the matching state
 * group, fills seven reward rows from the fund table and sets the labels for that state.
 * UpdateInAppList writes the store price onto the buy button and is registered with EventListener
 * from Start until Destroy. SelectBuy checks the account level limit before it sends the shop
 * purchase.
 */
using System.Collections.Generic;
using LitJson;
using JsonFx.Json;
using System.Text;
using UnityEngine;

public class FundPanel : BasePanel
{
    public struct FUND_PANEL
    {        
        /// <summary>
        /// Number of reward rows; the fund table for the goods must hold at least this many
        /// entries.
        /// </summary>
        public const int REWARD_COUNT = 7;
    }

    public UILabel                                                                 commonDescLabel = null;
    public UILabel                                                                 buyButtonTopLabel = null;
    public UILabel                                                                 buyButtonBotLabel = null;

    public UILabel                                                                 joinDescLabel = null;
    public UILabel                                                                 joinNextLevelLabel = null;
    public UILabel                                                                 joinCurLevelLabel = null;

    public UILabel																   joinRewardDescLabel = null;

    /// <summary>
    /// One group for each fund state, 0 to 2.
    /// </summary>
    public GameObject[]                                                            stateGroup          = new GameObject[3];
    public FundRewardListItem[]                                                    rewardItem          = new FundRewardListItem[FUND_PANEL.REWARD_COUNT];

    /// <summary>
    /// Set in Init; every other method reads it and relies on it being non-null.
    /// </summary>
    private RowDataContainer.Goods.DataSegment                                               goods = null;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		goods = Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods();
		if (goods != null)
		{
			ShowPanel();
		}
		else
		{
			// With no current fund goods, the panel closes right after the base init.
			OnEscape();
		}
	}

    public void ShowPanel()
    {
        int    gift_state   = Singleton<GameManager>.instance.NetdataManager.GetFundState(goods);

        for (int i = 0; i < 3; ++i )
        {
            // A state outside 0 to 2 leaves all three groups hidden.
            stateGroup[i].gameObject.SetActive((gift_state == i));
        }

        List<RowDataContainer.Fund.DataSegment> _TableList = new List<RowDataContainer.Fund.DataSegment>(TableManager.GetFundByFundID((int)goods.ID));
        // Sorted ascending by Condition_Value, so rewardItem[0] gets the lowest condition; for
        // example, values 30, 10 and 20 become 10, 20 and 30.
        _TableList.Sort((x, y) => x.Condition_Value.CompareTo(y.Condition_Value));

        for (int i = 0; i < FUND_PANEL.REWARD_COUNT; ++i )
        {
            rewardItem[i].Set(gift_state, goods, _TableList[i]);
        }

        switch(gift_state)
        {
            case 0:
            {
				commonDescLabel.text = TableManager.ParseUICode("Irel_Fund_02", true);

				// The price label is filled from whatever in-app data is cached now, and the store
				// data for this goods is then requested.
				UpdateInAppList();
				Singleton<GameManager>.instance.NetdataManager.InAppListReq(new List<RowDataContainer.Goods.DataSegment>(){goods});
			}break;

            case 1:
            {
				commonDescLabel.text = TableManager.ParseUICode("Irel_Fund_13", true);

				joinDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Irel_Fund_14", false), new object[] { Singleton<GameManager>.instance.NetdataManager.GetNextFundValue((int)goods.ID).ToString() } );
				// The next fund value is shown beside the current account level.
				joinNextLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNextFundValue((int)goods.ID).ToString();
				joinCurLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
			}break;

            case 2:
            {
				commonDescLabel.text = TableManager.ParseUICode("Irel_Fund_13", true);

				// A next value of 0 selects the Irel_Fund_19 text instead of formatting
				// Irel_Fund_14 with the value.
				if (Singleton<GameManager>.instance.NetdataManager.GetNextFundValue((int)goods.ID) == 0)
				{
					joinRewardDescLabel.text = TableManager.ParseUICode("Irel_Fund_19", true);
				}
				else
				{
					joinRewardDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Irel_Fund_14", false), new object[] { Singleton<GameManager>.instance.NetdataManager.GetNextFundValue((int)goods.ID).ToString() });
				}
			}break;
        }
    }
    
    public override void Start()
    {            
        base.Start();

        // Registered here and removed in Destroy, so the price label can be rewritten whenever
        // EventListener raises this handler while the panel exists.
        EventListener.RegistEvent(UpdateInAppList);        
    }

    public override void Destroy()
    {        
        base.Destroy();
        EventListener.RemoveEvent(UpdateInAppList);
    }

    private void UpdateInAppList()
    {
        buyButtonTopLabel.text = Variable.GetString(goods.PopUpName);

        Debug.Log("SetCurrency : goodsData.Index - " + goods.Index + " = " + (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods.Index)));
        // The price text is the currency followed by the price; when there is no entry for
        // goods.Index, the label is cleared.
        if (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods.Index) == true)
        {
            Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods.Index].currency_symbol + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods.Index].price);
            buyButtonBotLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods.Index].price;
        }
        else
        {
            buyButtonBotLabel.text = string.Empty;
        }
    }

    public void SelectBuy()
    {
        // Buying is blocked only when the account level exceeds the IREL_FUND_LIMIT_LEVEL value;
        // with a limit of 30, level 30 can buy and level 31 gets the error.
        if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() > (int)TableManager.GetFixCByParameter("IREL_FUND_LIMIT_LEVEL").Value)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Irel_Fund_Error");
            return;
        }

        Singleton<GameManager>.instance.NetworkManager.ShopBuy(goods.Category, goods.Index, -1);
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
