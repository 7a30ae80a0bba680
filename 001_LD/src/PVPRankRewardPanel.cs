/*
 * Panel with three tabs for one PvP rank type (single or multi): current top rankers plus the
 * player's own row, weekly reward tiers and daily reward tiers. Init reads the rank type from its
 * data and opens the rank tab. ShowPanel records the tab, sends that tab's request, and the reply
 * callbacks build the UI. The reward tabs load two reward tables into lists that
 * OnInitializeItemRank reads at the same index. A coroutine that restarts itself every second
 * refreshes the countdown label while a reward tab is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LD;
using System;
using TextInterpretor;

public class PVPRankRewardPanel : BasePanel
{
    /// <summary>
    /// SelectTab parses a button's name into this enum, so the tab buttons must be named "0", "1"
    /// and "2".
    /// </summary>
    private enum Tab
    {
        CURRENT_RANK = 0,       //현재 랭크
        WEEKLY_REWARD = 1,
        DAILY_REWARD = 2,
    }

    public GameObject rankGroup;
    public GameObject myRankRoot;
    public UIScrollView rankScrollView;
    public UIGrid rankGrid;
    public GameObject pvpUserListItemPrefab;
    [Space(10)]
    public GameObject rewardGroup;
    public GameObject rankRewardRoot;
    public GameObject rewardPref;
    public UILabel timeLabel;

    /// <summary>
    /// Written by ShowPanel and read every second by UpdateTrainingTime to decide which countdown,
    /// if any, to show.
    /// </summary>
    private Tab curTab;
    /// <summary>
    /// Stays at the enum's 0 value when Init gets no RankType.
    /// </summary>
    private EFTopRankerList.RankType viewRankType;

    /// <summary>
    /// Mode-specific reward tiers; paired row by row with rankTotalRewardList, so both must have at
    /// least as many rows as the indices the wrap content asks for.
    /// </summary>
    private List<RowDataContainer.RankReward.DataSegment> rankRewardList = new List<RowDataContainer.RankReward.DataSegment>();
    /// <summary>
    /// Rows from the shared PVP_WEEKLY or PVP_DAILY class, shown alongside the mode tier at the
    /// same index.
    /// </summary>
    private List<RowDataContainer.RankReward.DataSegment> rankTotalRewardList = new List<RowDataContainer.RankReward.DataSegment>();


    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        if (data != null && data is EFTopRankerList.RankType)
        {
            viewRankType = (EFTopRankerList.RankType)(int)data;
        }

        ShowPanel(Tab.CURRENT_RANK);
        // Starts the coroutine by name; it keeps rescheduling itself for as long as it runs.
        StartCoroutine("UpdatePerSecond");
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    private void ShowPanel(Tab tab)
    {
        curTab = tab;
        switch (curTab)
        {
            case Tab.CURRENT_RANK:
                rankGroup.SetActive(true);
                rewardGroup.SetActive(false);

                // Old rows are removed before the request, so stale rankers don't show while the
                // reply is pending.
                NGUITools.RemoveAllChild(rankGrid.gameObject);

                EFTopRankerList.Req req = new EFTopRankerList.Req();
                req.rankType = (int)viewRankType;
                req.SetCallBack(TopRankerListAck);
                GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
                break;

            case Tab.WEEKLY_REWARD:
                // Both groups stay hidden until GameRankDataAckReward shows the reward group.
                rankGroup.SetActive(false);
                rewardGroup.SetActive(false);

                
                // A rank type other than the two cases leaves both lists as loaded by the previous
                // reward tab.
                switch(viewRankType)
                {
                    case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                        rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.SINGLE_PVP_WEEKLY, RANK_TYPE.PVP_RANK);
                        rankTotalRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.PVP_WEEKLY, RANK_TYPE.PVP_RANK);
                        break;
                    case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                        rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.MULTI_PVP_WEEKLY, RANK_TYPE.PVP_RANK);
                        rankTotalRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.PVP_WEEKLY, RANK_TYPE.PVP_RANK);
                        break;
                }

                // Asks for the player's own rank, keyed by account UID. The daily branch sends the
                // same request to the same callback; only the loaded tables differ.
                EFGameRankData.Req reqWeekly = new EFGameRankData.Req();
                reqWeekly.rankType = (int)viewRankType;
                reqWeekly.key = GameManager.instance.NetdataManager.GetAccountUID();
                reqWeekly.SetCallBack(GameRankDataAckReward);
                GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqWeekly, false);

                break;

            case Tab.DAILY_REWARD:
                rankGroup.SetActive(false);
                rewardGroup.SetActive(false);

                switch (viewRankType)
                {
                    case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                        rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.SINGLE_PVP_DAILY, RANK_TYPE.PVP_RANK);
                        rankTotalRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.PVP_DAILY, RANK_TYPE.PVP_RANK);
                        break;
                    case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                        rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.MULTI_PVP_DAILY, RANK_TYPE.PVP_RANK);
                        rankTotalRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.PVP_DAILY, RANK_TYPE.PVP_RANK);
                        break;
                }

                EFGameRankData.Req reqDaily = new EFGameRankData.Req();
                reqDaily.rankType = (int)viewRankType;
                reqDaily.key = GameManager.instance.NetdataManager.GetAccountUID();
                reqDaily.SetCallBack(GameRankDataAckReward);
                GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqDaily, false);
                break;
        }

        // Refreshes the label at once, so a tab switch doesn't wait up to a second for the
        // coroutine.
        UpdateTrainingTime();
    }

    /// <summary>
    /// Finds the first tier whose inclusive Min..Max contains the player's ranking. For example,
    /// ranking 15 with tiers 1–10 and 11–50 gives findex 1. If no tier matches, findex stays -1.
    /// </summary>
    private void GameRankDataAckReward(string data)
    {
        EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);

        rankGroup.SetActive(false);
        rewardGroup.SetActive(true);

        int findex = -1;
        for (int i = 0; i < rankRewardList.Count; i++)
        {
            if (rankRewardList[i].Min <= ack.ranking && ack.ranking <= rankRewardList[i].Max)
            {
                findex = i;
                break;
            }
        }

        string tooltip;
        string bubbletext;

        tooltip = TableManager.ParseUICode("Immortal_UI_26", true);
        // Bubble reads as the ranking with its ordinal suffix, a line break, then the points value
        // followed by a localized unit text.
        bubbletext = ack.ranking.ToString() + Util.GetOrdinal(ack.ranking) + "\n" + ack.value.ToString() + TableManager.ParseUICode("PVP_UI_26", true);

        Util.RemoveAllChild(rankRewardRoot, false);
        // Five row instances are recycled by the wrap content. SetMinMaxIndex bounds the real
        // indices by the tier count, and OnInitializeItemRank fills each row.
        for (int i = 0; i < 5; i++)
        {
            NGUITools.AddChild(rankRewardRoot, rewardPref);
        }

        rankRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItemRank;
        rankRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(rankRewardList.Count);
        // The tooltip is pinned to the player's tier only when they are ranked (non-zero) and a
        // tier matched; otherwise any existing tooltip is destroyed.
        if (ack.ranking != 0 && findex != -1)
        {
            rankRewardRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.RIGHT, findex, tooltip, bubbletext, 320, 0, 78);
        }
        else
        {
            rankRewardRoot.GetComponent<EFUIWrapContent>().DestoryToolTip();
        }
        // These run after the item handler and index range are set, so the children are filled
        // from the newly loaded lists.
        rankRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
        rankRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
        rankRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
        rankRewardRoot.GetComponent<EFUIWrapContent>().InitToolTip();
    }

    public void OnInitializeItemRank(GameObject go, int wrapIndex, int realIndex)
    {
        // Real indices past the tier count hide the row instead of filling it.
        if (realIndex < rankRewardList.Count)
        {
            go.SetActive(true);
            go.GetComponent<PVPRewardListItem>().Set(new RowDataContainer.RankReward.DataSegment[] { rankRewardList[realIndex], rankTotalRewardList[realIndex] });
        }
        else
        {
            go.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Waits one second, refreshes the label, then starts a fresh copy of itself by name. Each copy
    /// ends after starting the next, so one chain runs at a time.
    /// </summary>
    IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1);
        UpdateTrainingTime();
        StartCoroutine("UpdatePerSecond");
    }

    /// <summary>
    /// The current-rank tab matches no case, so the label is left unchanged there.
    /// </summary>
    private void UpdateTrainingTime()
    {
        switch (curTab)
        {
            case Tab.WEEKLY_REWARD:
                // Weekly countdown runs from server time to the PvP end date and shows days, hours
                // and minutes.
                TimeSpan ts = GameManager.instance.NetdataManager.GetPvP().endDate - GameManager.instance.NetdataManager.GetServerTime();
                timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_4"), ts.Days.ToString(), ts.Hours.ToString(), ts.Minutes.ToString());

                // An extra notice is appended when the tutorial manager reports the multi-PvP
                // button as usable.
                if (GameManager.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON))
                {
                    timeLabel.text += LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
                }
                break;
            case Tab.DAILY_REWARD:
                // Builds local midnight of today, then adds RANKING_TIME_PVP hours. If that time
                // has passed, the next day is used. Example: local 22:30 with a value of 21 gives
                // 21:00, already passed, so tomorrow 21:00 is used, shown as 22 h 30 min 0 s. Only
                // the Hours, Minutes and Seconds parts are printed, which is enough while the gap
                // stays under a day.
                DateTime dt = new DateTime(GameManager.instance.NetdataManager.GetLocalTime().Year, GameManager.instance.NetdataManager.GetLocalTime().Month, GameManager.instance.NetdataManager.GetLocalTime().Day);
                dt = dt.AddHours(TableManager.GetFixCByParameter("RANKING_TIME_PVP").Value);
                TimeSpan timeSpan = dt - GameManager.instance.NetdataManager.GetLocalTime();
                if (timeSpan.TotalSeconds < 0)
                {
                    dt = dt.AddDays(1);
                    timeSpan = dt - GameManager.instance.NetdataManager.GetLocalTime();
                }
                
                timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_5"), timeSpan.Hours.ToString(), timeSpan.Minutes.ToString(), timeSpan.Seconds.ToString());

                if (GameManager.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON))
                {
                    timeLabel.text += LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
                }
                break;
        }
    }

    public void SelectTab(GameObject go)
    {
        // int.Parse throws if a tab button's name is not a number.
        ShowPanel((Tab)int.Parse(go.name));
    }

    public void SelectClose()
    {
        GameManager.instance.UIManager.HidePanel(UI_PANEL.PVP_RANK_REWARD_PANEL);
    }

    /// <summary>
    /// Adds one row per ranker. The player's own row is recognized by nickname equality. When
    /// found, a rank-data reply is built locally from that entry for the my-rank slot, avoiding a
    /// request. If the nickname matches more than once, the last match wins, because the slot is
    /// cleared each time.
    /// </summary>
    private void TopRankerListAck(string data)
    {
        EFTopRankerList.Ack ack = NJson.Decode<EFTopRankerList.Ack>(data);
        NGUITools.RemoveAllChild(rankGrid.gameObject);
        bool find = false;
        for (int i = 0; i < ack.list.Count; i++)
        {
            EFTopRankerList.WeeklyRank wr = (EFTopRankerList.WeeklyRank)ack.list[i];
            PVPUserListItem item = NGUITools.AddChild(rankGrid.gameObject, pvpUserListItemPrefab).GetComponent<PVPUserListItem>();
            item.Set(wr, (int)viewRankType);
            if (wr.nick.Equals(GameManager.instance.NetdataManager.GetNickName()))
            {
                find = true;
                EFGameRankData.Ack ackdata = new EFGameRankData.Ack();
                ackdata.rankType = (int)viewRankType;
                ackdata.ranking = (int)wr.ranking;
                ackdata.value = wr.value;
                NGUITools.RemoveAllChild(myRankRoot);
                NGUITools.AddChild(myRankRoot, pvpUserListItemPrefab).GetComponent<PVPUserListItem>().SetGameRankData(ackdata);
            }
        }

        rankScrollView.ResetPosition();
        rankGrid.Reposition();

        // Only when the player is not in the returned list is their rank fetched separately.
        if (!find)
        {
            EFGameRankData.Req req = new EFGameRankData.Req();
            req.rankType = (int)viewRankType;
            req.key = GameManager.instance.NetdataManager.GetAccountUID();
            req.SetCallBack(GameRankDataAck);
            GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }

    /// <summary>
    /// Replaces whatever the my-rank slot held with a row built from the server's reply.
    /// </summary>
    private void GameRankDataAck(string data)
    {
        EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);
        NGUITools.RemoveAllChild(myRankRoot);
        PVPUserListItem item = NGUITools.AddChild(myRankRoot, pvpUserListItemPrefab).GetComponent<PVPUserListItem>();
        item.SetGameRankData(ack);
    }
}
