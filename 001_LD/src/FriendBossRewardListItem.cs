/*
 * Fills one row of the rank-reward list from a rank-reward record: the rank range goes into two
 * labels and the count of the record's first reward goes into a third.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendBossRewardListItem : BaseUIObject
{
	// 친구 보스 폐허 기간 종료 일별 정산 보상 정보 패널 보상 UI - 우측 유물 보상 List 

	public UILabel kMajorRankNumberLabel;
	public UILabel kMinorRankNumberLabel;
	public UILabel kRuinsCountLabel;


	public void InitializeWidgets()
	{

	}

	public void UpdateFirendBossRewardListItem(RowDataContainer.RankReward.DataSegment rankRewardData)
	{
		// The "###,##0" format groups thousands and keeps at least one digit, so a Min of 1234
		// shows as "1,234" followed by the parsed rank suffix and " ~". The Max label below uses
		// the same format.
		kMajorRankNumberLabel.text = rankRewardData.Min.ToString("###,##0") + TableManager.ParseUICode("PVP_UI_26", true) + " ~";
		kMinorRankNumberLabel.text = rankRewardData.Max.ToString("###,##0") + TableManager.ParseUICode("PVP_UI_26", true);

		if (TableManager.GetRewardByRewardIndex(rankRewardData.RewardID) != null)
		{
			// Only the first reward row of the record is shown. The lookup runs twice, and the
			// null check above only guards the array, not an empty one.
			RowDataContainer.Reward.DataSegment rewardData = TableManager.GetRewardByRewardIndex(rankRewardData.RewardID)[0];
			
			if (rewardData != null)
			{
				kRuinsCountLabel.text = "x " + rewardData.Count.ToString("###,##0");
			}
		}
	}
}
