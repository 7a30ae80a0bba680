/*
 * Shows PvP attack and defense history for single or multi mode, chosen by the rank type passed to
 * Init. Opening resets that mode's reward value in NetdataManager to 0 and requests its history.
 * The callback stores the reply, draws the attack tab, appends any gained ticket as a coin asset
 * and passes the rewards to NetdataManager. Switching tabs redraws from the stored reply without a
 * new request, so SelectTab relies on a reply having arrived.
 */
using UnityEngine;
using LD;

public class PVPRecordPanel : BasePanel
{
    /// <summary>
    /// SelectTab parses button names into this enum, so buttons are named "0" (attack) and "1"
    /// (defense).
    /// </summary>
    private enum TAB
    {
        ATTACK,
        DEFENSE,
    }

    public UILabel titleLabel;

    public UIScrollView scrollView;
    public UIGrid grid;

    public GameObject listItemPref;

    /// <summary>
    /// Only the history matching viewRankType is ever filled; the other stays null.
    /// </summary>
    private EFPvPHistory.Ack pvpHistory;
    private EFMultiPvPHistory.Ack multipvpHistory;
    private EFTopRankerList.RankType viewRankType;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        if (data != null && data is EFTopRankerList.RankType)
        {
            viewRankType = (EFTopRankerList.RankType)(int)data;
        }

        ShowPanel();
    }

    private void ShowPanel()
    {
        titleLabel.text = TableManager.ParseUICode("PVP_UI_36", true);

        switch (viewRankType)
        {
            case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                // Sets the single-mode reward value held by NetdataManager to 0 before requesting
                // history.
                GameManager.instance.NetdataManager.SetPVPRewards(0);

                EFPvPHistory.Req req = new EFPvPHistory.Req();
                req.SetCallBack(PvPHistoryAck);
                GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
                break;

            case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                GameManager.instance.NetdataManager.SetMultiPVPRewards(0);

                EFMultiPvPHistory.Req multireq = new EFMultiPvPHistory.Req();
                multireq.SetCallBack(multiPvPHistoryAck);
                GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, multireq, false);
                break;
        }
    }

    private void multiPvPHistoryAck(string data)
    {
        multipvpHistory = NJson.Decode<EFMultiPvPHistory.Ack>(data);

        // The attack list is drawn before the ticket asset is appended, so the added asset affects
        // only the reward info passed on below.
        ShowPanel(TAB.ATTACK);

        // When tickets were gained, an asset in the mode's coin is appended with count set to the
        // gain and remain set to the ticket total. For example, a gain of 3 and a total of 10 give
        // count 3 and remain 10.
        if(multipvpHistory.gainTicket > 0)
        {
            LD.Asset asset = new LD.Asset();
            asset.currency = CURRENCY_TYPE.MULTI_PVP_COIN;
            asset.count = multipvpHistory.gainTicket;
            asset.remain = multipvpHistory.ticket;
            multipvpHistory.rewards.assets.Add(asset);
        }

        GameManager.instance.NetdataManager.SetGameRewardInfo(multipvpHistory.rewards, 3, 0, 0, 0);
    }

    private void PvPHistoryAck(string data)
    {
        pvpHistory = NJson.Decode<EFPvPHistory.Ack>(data);

        ShowPanel(TAB.ATTACK);

        // Same as the multi-mode callback, but the appended asset uses the single-PvP coin.
        if(pvpHistory.gainTicket > 0)
        {
            LD.Asset asset = new LD.Asset();
            asset.currency = CURRENCY_TYPE.PVP_COIN;
            asset.count = pvpHistory.gainTicket;
            asset.remain = pvpHistory.ticket;
            pvpHistory.rewards.assets.Add(asset);
        }

        GameManager.instance.NetdataManager.SetGameRewardInfo(pvpHistory.rewards, 3, 0, 0, 0);
    }

    /// <summary>
    /// Clears the grid, picks the attack or defense list for the current mode, adds one row per
    /// entry and sets the tab's title. For a rank type that is neither mode, the grid stays empty
    /// and the title is left as it was.
    /// </summary>
    private void ShowPanel(TAB tab)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        switch(tab)
        {
            case TAB.ATTACK:
                switch (viewRankType)
                {
                    case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                        titleLabel.text = TableManager.ParseUICode("PVP_UI_36", true);
                        for(int i = 0; i < pvpHistory.atkHistory.Count; i++)
                        {
                            GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
                            PVPRecordListItem item = go.GetComponent<PVPRecordListItem>();
                            item.Set(pvpHistory.atkHistory[i]);
                        }
                        break;
                    case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                        titleLabel.text = TableManager.ParseUICode("PVP_UI_36", true);
                        for(int i = 0; i < multipvpHistory.atkHistory.Count; i++)
                        {
                            GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
                            PVPRecordListItem item = go.GetComponent<PVPRecordListItem>();
                            item.Set(multipvpHistory.atkHistory[i]);
                        }
                        break;
                }
                break;
            case TAB.DEFENSE:
                switch (viewRankType)
                {
                    case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                        titleLabel.text = TableManager.ParseUICode("PVP_UI_37", true);
                        for (int i = 0; i < pvpHistory.defHistory.Count; i++)
                        {
                            GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
                            PVPRecordListItem item = go.GetComponent<PVPRecordListItem>();
                            item.Set(pvpHistory.defHistory[i]);
                        }
                        break;
                    case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                        titleLabel.text = TableManager.ParseUICode("PVP_UI_37", true);
                        for (int i = 0; i < multipvpHistory.defHistory.Count; i++)
                        {
                            GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
                            PVPRecordListItem item = go.GetComponent<PVPRecordListItem>();
                            item.Set(multipvpHistory.defHistory[i]);
                        }
                        break;
                }
                break;
        }

        // Reset and reposition run after all rows are added, so the layout covers the whole new
        // list.
        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void SelectTab(GameObject go)
    {
        ShowPanel((TAB)int.Parse(go.name));
    }

    public void SelectClose()
    {
        GameManager.instance.UIManager.HidePanel(UI_PANEL.PVP_RECORD_PANEL);
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
