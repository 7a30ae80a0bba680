using System;
using System.Collections.Generic;
using LD;

/// <summary>
/// Achievements: progress comes from the server (NetData.AchievementDic), targets from the
/// Achievement table by level. One is complete when its progress reaches the target of its current
/// level and that level still exists in the table.
/// </summary>
public class AchievementManager
{
	/// <summary>
	/// Reward view of NetDataManager.SetGameRewardInfo: the reward panel as a grid.
	/// </summary>
	const int REWARD_VIEW_GRID = 3;

	public List<RowDataContainer.AchievementType.DataSegment> GetAchievementTypeList(int iCategory)
	{
		RowDataContainer.AchievementType.DataSegment[] arrTypes = TableManager.GetAchievementTypeByCategory(iCategory);
		return arrTypes != null ? new List<RowDataContainer.AchievementType.DataSegment>(arrTypes) : new List<RowDataContainer.AchievementType.DataSegment>();
	}

	/// <summary>
	/// Completed achievements whose reward waits, in one category or (NONE) in all.
	/// </summary>
	public int CompleteAchievementCount(int iCategory = (int)ACHIEVEMENT_TYPE.NONE)
	{
		RowDataContainer.AchievementType.DataSegment[] arrTypes = iCategory == (int)ACHIEVEMENT_TYPE.NONE ? TableManager.GetAchievementTypeArray() : TableManager.GetAchievementTypeByCategory(iCategory);
		if (arrTypes == null)
			return 0;

		int iCount = 0;
		foreach (RowDataContainer.AchievementType.DataSegment kType in arrTypes)
		{
			if (IsComplete(kType.ID))
				++iCount;
		}

		return iCount;
	}

	private bool IsComplete(int iAchievementID)
	{
		Achievement kAchievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(iAchievementID);
		if (kAchievement == null)
			return false;

		RowDataContainer.Achievement.DataSegment kLevelData = TableManager.GetAchievementByMstID(iAchievementID, kAchievement.level);
		return kLevelData != null && kLevelData.Level >= kAchievement.level && kAchievement.value >= kLevelData.Value;
	}

	/// <summary>
	/// Asks for the reward of one achievement, or (NONE) of every completed one.
	/// </summary>
	public void RewardAchievement(int iAchievementID)
	{
		EFAchieveReward.Req req = new EFAchieveReward.Req();
		req.idx = iAchievementID;
		req.SetCallBack(ReceiveRewardAchievement);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ReceiveRewardAchievement(string data)
	{
		EFAchieveReward.Ack ack = NJson.Decode<EFAchieveReward.Ack>(data);
		foreach (Achievement item in ack.items.Values)
			SetAchieveInfoByReceiveAchevementReward(item);

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, REWARD_VIEW_GRID);

		EventListener.TriggerEvent("UpdateAccInfo");
		EventListener.TriggerEvent("RefreshAchievementList");
	}

	public void SetAchieveInfoByReceiveAchevementReward(Achievement kAchievement)
	{
		Singleton<GameManager>.instance.NetdataManager.GetNetData().AchievementDic[kAchievement.idx] = kAchievement;
	}

	/// <summary>
	/// Fetches every achievement's progress from the server, then refreshes the lists and calls
	/// kCallback.
	/// </summary>
	public void CheckAchievementInfoList(Action kCallback)
	{
		EFAchieveList.Req req = new EFAchieveList.Req();
		req.bEntire = 1;
		req.SetCallBack((string data) =>
		{
			EFAchieveList.Ack ack = NJson.Decode<EFAchieveList.Ack>(data);
			foreach (Achievement item in ack.items.Values)
				SetAchieveInfoByReceiveAchevementReward(item);

			EventListener.TriggerEvent("RefreshAchievementList");

			if (kCallback != null)
				kCallback();
		});
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
}
