/*
 * A guild dungeon ranking row. Set keeps the stage ID and rank, fills the rank, name and score
 * labels, and looks up the reward item name for that rank. SelectReward opens the reward panel for
 * the same stage and rank.
 */
using UnityEngine;

public class GuildUserListItem : MonoBehaviour
{
    public UILabel buttonDiscLabel;
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;
    public UILabel rewardNameLabel;
    public GameObject charRoot;
    public GameObject charPref;

    private long StageID;
    private int Rank;

    public void Set(long stageID, int rank, GuildDungeonEnterPanel.ScoreData scoreData)
    {
        StageID = stageID;
        Rank = rank;

        // The ordinal suffix comes from Util.GetOrdinal, appended directly after the number.
        rankLabel.text = rank.ToString() + Util.GetOrdinal(rank);
        buttonDiscLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_4", true);
        scoreLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_17", true) + " : " + scoreData.score.ToString();
        // Indexes the cached members by the score's uid, so that uid must be a key in the cached
        // member list.
        nameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetClan().members[scoreData.uid].nick;

        // The stage ID is cast to int for the lookup. If any lookup in this chain returns null,
        // rewardNameLabel keeps its previous text.
        RowDataContainer.RankReward.DataSegment rankRewardData = TableManager.GetRankRewardByRankTypeValueNTypeNMinMax((int)stageID, RANK_TYPE.CLAN, rank);

        if (rankRewardData != null)
        {
            RowDataContainer.Reward.DataSegment[] rewardData = TableManager.GetRewardByRewardIndex(rankRewardData.RewardID);

            if (rewardData != null)
            {
                // Only the first reward entry is used; its Value is looked up as an item ID.
                RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(rewardData[0].Value);

                if (itemData != null)
                {
                    rewardNameLabel.text = itemData.Name;
                }
            }
        }
    }
    
    //--------------------------------------------------
    // 보상 보기
    //--------------------------------------------------
	public void SelectReward(object data)
	{
		// The data argument is ignored; the panel gets the stage and rank saved by Set.
		GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL);
        GuildDungeonRewardPanel panel = panelObj.GetComponent<GuildDungeonRewardPanel>();
		panel.Set(StageID, Rank);
	}
}
