/*
 * Builds a clan dungeon stage's reward screen from table data for the player's rank. Set stores
 * the stage and rank, then fills the rank reward list, the join reward and the two fast clear
 * rewards. Last, it formats the fast clear time text from a fixed table value. The rank list runs
 * through a wrap content on rankRoot with five row objects: OnInitializeItemRank maps each row's
 * real index into rewardList, and a tooltip marks the band that holds the player's rank.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class GuildDungeonRewardPanel : BasePanel
{
    public GameObject       rewardGroup;

    public GameObject       rankRoot;
    public GameObject       rewardPref;

    public UISprite         rewardIconSprite;
    public UILabel          rewardNameLabel;
    public UILabel          rewardCountLabel;

    public UISprite         fastRewardIconSprite0;
    public UILabel          fastRewardNameLabel0;
    public UILabel          fastRewardCountLabel0;

    public UISprite         fastRewardIconSprite1;
    public UILabel          fastRewardNameLabel1;
    public UILabel          fastRewardCountLabel1;

    public UILabel          fastRewardTimeLabel;

    /// <summary>
    /// Holds the reward bands for the stage; OnInitializeItemRank reads this list by real index, so
    /// it must be filled before the wrap content updates.
    /// </summary>
    List<RowDataContainer.RankReward.DataSegment> rewardList = new List<RowDataContainer.RankReward.DataSegment>();

    long StageID;
    int myRank;

    public void Set(long stageID, int rank)
    {
        StageID = stageID;
        myRank = rank;

        SetRewardItemList();
        SetJoinReward();
        SetTimeReward();

        fastRewardTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_Dungeon_UI_21", false), new object[] { ((int)TableManager.GetFixCByParameter("GUILD_DUNGEON_FAST_CLEAR").Value).ToString() });
    }

    void SetRewardItemList()
    {
        rewardList = TableManager.GetRankRewardByRewardClassNRankTypeNRankTypeValue(2, 3, (int)StageID);

        int highlightIndex = -1;

        // Picks the first band whose inclusive Min..Max range holds myRank; e.g. rank 7 with bands
        // 1~3 and 4~10 gives index 1. If no band matches, the index stays -1.
        for (int i = 0; i < rewardList.Count; ++i)
        {
            if (rewardList[i].Min <= myRank && myRank <= rewardList[i].Max)
            {
                highlightIndex = i;
                break;
            }
        }

        string tooltipString = TableManager.ParseUICode("Immortal_UI_26", true);
        string rankString = myRank.ToString() + Util.GetOrdinal(myRank);

        Util.RemoveAllChild(rankRoot, false);

        // Five row objects are created whatever the band count is; OnInitializeItemRank fills or
        // hides each one by its real index.
        for (int i = 0; i < 5; ++i)
        {
            NGUITools.AddChild(rankRoot, rewardPref);
        }

        rankRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItemRank;
        rankRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(rewardList.Count);

        // A rank of 0, or a rank outside every band, removes the tooltip instead of showing it.
        if (myRank != 0 && highlightIndex != -1)
            rankRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.LEFT, highlightIndex, tooltipString, rankString, -320, 0, 78);
        else
            rankRoot.GetComponent<EFUIWrapContent>().DestoryToolTip();

        rankRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
        rankRoot.GetComponent<EFUIWrapContent>().ResetClipping();
        rankRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
        rankRoot.GetComponent<EFUIWrapContent>().InitToolTip();
    }

    public void OnInitializeItemRank(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows whose real index is past the last band are hidden; e.g. with three bands, any row
        // given index 3 or more is set inactive.
        if (realIndex < rewardList.Count)
        {
            go.SetActive(true);
            go.GetComponent<GuildDungeonRewardListItem>().Set(rewardList[realIndex]);
        }
        else
            go.SetActive(false);
    }

    void SetJoinReward()
    {
        // A null lookup result or a null reward list leaves the join reward widgets unchanged.
        var infos = TableManager.GetRankRewardByRankTypeValueNTypeNMinMax((int)StageID, 1, 1);

        if (infos != null)
        {
            var rewardArr = TableManager.GetRewardByRewardIndex(infos.RewardID);

            if (rewardArr != null)
            {
                rewardIconSprite.spriteName = Util.GetCurrencyIconSpriteName(rewardArr[0].Type, 0, false);
                rewardNameLabel.text = Util.GetCurrencyName(rewardArr[0].Type, 0L);
                rewardCountLabel.text = rewardArr[0].Count.ToString();
            }
        }
    }

    void SetTimeReward()
    {
        // Uses the same lookup as the join reward with a different type argument; the first two
        // entries of the reward list fill the two fast clear slots.
        var infos = TableManager.GetRankRewardByRankTypeValueNTypeNMinMax((int)StageID, 2, 1);

        if (infos != null)
        {
            var rewardArr = TableManager.GetRewardByRewardIndex(infos.RewardID);
            if (rewardArr != null)
            {
                fastRewardIconSprite0.spriteName = Util.GetCurrencyIconSpriteName(rewardArr[0].Type, 0, false);
                fastRewardNameLabel0.text = Util.GetCurrencyName(rewardArr[0].Type, 0L);
                fastRewardCountLabel0.text = rewardArr[0].Count.ToString();

                fastRewardIconSprite1.spriteName = Util.GetCurrencyIconSpriteName(rewardArr[1].Type, 0, false);
                fastRewardNameLabel1.text = Util.GetCurrencyName(rewardArr[1].Type, 0L);
                fastRewardCountLabel1.text = rewardArr[1].Count.ToString();
            }
        }
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
