/*
 * Fills one reward row for a rank band. The rank label shows either one ordinal rank or a two-line
 * range, and the icon, name and count come from the first box of the band's first reward entry.
 */
using UnityEngine;

public class GuildDungeonRewardListItem : BaseUIObject
{
    public UILabel            rankLabel;

    public UISprite           rewardIcon;
    public UILabel            rewardNameLabel;
    public UILabel            rewardCountLabel;

    public void Set(RowDataContainer.RankReward.DataSegment rankReward)
    {
        if (rankReward.Min == rankReward.Max)
        {
            rankLabel.text = rankReward.Min.ToString() + Util.GetOrdinal(rankReward.Min);
        }
        else
        {
            // E.g. Min 4 and Max 10 give the min with its ordinal suffix, then "~", a line break,
            // and the max with its suffix.
            rankLabel.text = rankReward.Min.ToString() + Util.GetOrdinal(rankReward.Min) + "~\n" + rankReward.Max.ToString() + Util.GetOrdinal(rankReward.Max);
        }

        var rewardArr = TableManager.GetRewardByRewardIndex(rankReward.RewardID);
        // A missing or empty reward list or box list leaves the icon and labels unchanged.
        if (rewardArr != null && rewardArr.Length > 0)
        {
            var boxArr = TableManager.GetBoxByItemID(rewardArr[0].Value);
            if (boxArr != null && boxArr.Length > 0)
            {
                Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(boxArr[0].Type, 0, false));
                rewardNameLabel.text = Util.GetCurrencyName(boxArr[0].Type, 0L);
                rewardCountLabel.text = "X " + boxArr[0].Count;
            }
        }
    }
}
