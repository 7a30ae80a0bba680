/*
 * Fills one row of a fund reward list and sends the claim for that row's reward. Set resets the
 * widgets through Init, writes the condition value, merges the reward table rows by type into two
 * amount labels, then picks a layout from the state argument and from comparing the row's
 * condition with the player's current and next fund values. SelectReward sends a claim request for
 * the goods that Set stored, so Set must run before the button is used. GainCallback stores the
 * returned fund value and rewards, then refreshes the fund and main panels when they are open.
 */
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;

public class FundRewardListItem : MonoBehaviour 
{
    #region PROPERTY

    public UISprite background;
    public UISprite gray;

    public GameObject levelGroup;
    public UILabel levelLabel;

    public UISprite icon0;
    public UILabel label0;

    public UISprite icon1;
    public UILabel label1;

    public UIButton rewardButton;
    public UILabel rewardButtonLabel;
    public GameObject rewardEff;

    public UILabel completeLabel;

    /// <summary>
    /// Kept by Set so that SelectReward can send its ID as the fund id.
    /// </summary>
    private RowDataContainer.Goods.DataSegment goods;

    #endregion

    #region GET/SET

    public void Set(int state, RowDataContainer.Goods.DataSegment goods, RowDataContainer.Fund.DataSegment fundData)
    {
        this.goods = goods;
        // Each call starts from the Init layout so a reused row drops the scale, effect and
        // toggles of its earlier state; the branches below only change what differs from that
        // layout.
        Init();
        levelLabel.text = fundData.Condition_Value.ToString();

        Dictionary<int, LD.Asset> rewards = new Dictionary<int, LD.Asset>();

        // On a null lookup the method stops here, so the level label is updated but the amount
        // labels keep their earlier text and the layout stays as Init left it.
        RowDataContainer.Reward.DataSegment[] rewardDatas = TableManager.GetRewardByRewardIndex(fundData.Reward);
        if (rewardDatas == null)
            return;

        foreach(var reward in rewardDatas)
        {
            // Rows sharing a Type merge into one asset: counts are summed and the value comes from
            // the first row. For example, counts 300 and 1200 of type 2 give remain 1500, which
            // the format shows as "1,500"; a zero shows "0".
            if(rewards.ContainsKey(reward.Type))
            {
                rewards[reward.Type].remain += (int)reward.Count;
            }
            else
            {
                LD.Asset item = new LD.Asset();
                item.currency = reward.Type;
                item.value = reward.Value;
                item.remain = (int)reward.Count;

                rewards.Add(reward.Type, item);
            }
        }

        // Only types 2 and 1 are displayed; a type missing from the rewards leaves its label
        // unchanged.
        if(rewards.ContainsKey(2))
        {
            label0.text = rewards[2].remain.ToString("###,##0");
        }
        if(rewards.ContainsKey(1))
        {
            label1.text = rewards[1].remain.ToString("###,##0");
        }

        rewardButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Irel_Fund_17"), fundData.Condition_Value.ToString());
        // States other than 0, 1 and 2 keep the Init layout.
        switch(state)
        {
        case 0:
            {
                background.gameObject.SetActive(false);
                gray.gameObject.SetActive(false);
                rewardButton.gameObject.SetActive(false);
                completeLabel.gameObject.SetActive(false);
                break;
            }
        case 1:
            {
                int fundValue = Singleton<GameManager>.instance.NetdataManager.GetFundValue((int)goods.ID);

                // The tests run in order: at or below the current value, then equal to the next
                // fund value, then above the current value. The first and last tests cover every
                // number, so each row gets one layout.
                if (fundData.Condition_Value <= fundValue)
                {
                    //<보상을 얻은 상태>
                    background.gameObject.SetActive(false);
                    gray.gameObject.SetActive(true);
                    rewardButton.gameObject.SetActive(false);
                    completeLabel.gameObject.SetActive(true);
                }
                else if (fundData.Condition_Value == Singleton<GameManager>.instance.NetdataManager.GetNextFundValue((int)goods.ID))
                {
                    //<획득이 가능한 상태>
                    background.gameObject.SetActive(true);
                    gray.gameObject.SetActive(false);
                    rewardButton.gameObject.SetActive(true);
                    // In state 1 the next row is highlighted, but its button stays disabled.
                    rewardButton.isEnabled = false;
                    completeLabel.gameObject.SetActive(false);
                }
                else if (fundData.Condition_Value > fundValue)
                {
                    //<조건이 아직 부족한 상태>
                    background.gameObject.SetActive(false);
                    gray.gameObject.SetActive(false);
                    rewardButton.gameObject.SetActive(true);
                    rewardButton.isEnabled = false;
                    completeLabel.gameObject.SetActive(false);
                }
                break;
            }
        case 2:
            {
                //현재 획득가능한 보상일 경우에는 강조되는 2번 이펙트플래그
                int fundValue = Singleton<GameManager>.instance.NetdataManager.GetFundValue((int)goods.ID);

                // Same three tests as state 1. Only the next-claimable row's layout differs.
                if (fundData.Condition_Value <= fundValue)
                {
                    //<보상을 얻은 상태>
                    background.gameObject.SetActive(false);
                    gray.gameObject.SetActive(true);
                    rewardButton.gameObject.SetActive(false);
                    completeLabel.gameObject.SetActive(true);
                }
                else if (fundData.Condition_Value == Singleton<GameManager>.instance.NetdataManager.GetNextFundValue((int)goods.ID))
                {
                    //<획득이 가능한 상태>
                    background.gameObject.SetActive(true);
                    gray.gameObject.SetActive(false);
                    // The level group grows to 1.2 and the effect turns on. isEnabled is not
                    // touched, so it keeps the true set by Init, and this is the only layout here
                    // with a pressable button.
                    levelGroup.transform.localScale = Variable.GetVector3(1.2f, 1.2f, 1.2f);
                    rewardButton.gameObject.SetActive(true);
                    rewardEff.gameObject.SetActive(true);
                    completeLabel.gameObject.SetActive(false);
                }
                else if (fundData.Condition_Value > fundValue)
                {
                    //<조건이 아직 부족한 상태>
                    background.gameObject.SetActive(false);
                    gray.gameObject.SetActive(false);
                    rewardButton.gameObject.SetActive(true);
                    rewardButton.isEnabled = false;
                    completeLabel.gameObject.SetActive(false);
                }

                break;
            }
        }


    }

    void Init()
    {
        background.gameObject.SetActive(true);
        gray.gameObject.SetActive(false);
        // Undoes the 1.2 scale that state 2 may have applied to this row before.
        levelGroup.transform.localScale = Vector3.one;
        rewardButton.gameObject.SetActive(true);
        rewardButton.isEnabled = true;
        rewardEff.gameObject.SetActive(false);
        completeLabel.gameObject.SetActive(false);
    }
    #endregion

    #region FUNCTION
    public void SelectReward()
    {
        LD.EFInvestFundReward.Req req = new LD.EFInvestFundReward.Req();
        req.fundId = (int)this.goods.ID;
        // The reply arrives later through GainCallback; nothing on screen changes until then.
        req.SetCallBack(GainCallback);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void GainCallback(string data)
    {
        LD.EFInvestFundReward.Ack response = NJson.Decode<LD.EFInvestFundReward.Ack>(data);

        // The new value is stored before the panels refresh, so ShowPanel and FundInfoUpdate read
        // the updated progress.
        Singleton<GameManager>.instance.NetdataManager.SetFundValue(response.fundId, response.value);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(response.rewards, REWARD_SOURCE.FUNDOPEN); 

        // Each panel is looked up and skipped when null, so the callback also works when a panel
        // is closed.
        GameObject fundPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FUND_PANEL);
        if (fundPanel != null)
        {
            fundPanel.GetComponent<FundPanel>().ShowPanel();
        }

        GameObject mainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL);
        if (mainPanel != null)
        {
            mainPanel.GetComponent<MainPanel>().FundInfoUpdate();
        }
    }
    #endregion
}
