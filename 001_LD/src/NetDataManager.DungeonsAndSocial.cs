using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using LD;

/// <summary>
/// Play progress: stages, towers, weekly and special dungeons, the immortal temple, training,
/// the jewel forest, the clan, friends, and the local pushes that follow their timers.
/// </summary>
public partial class NetDataManager
{
	// Account.Immortal.state: 1 and 2 are a run in progress, 3 a finished run.
	const int IMMORTAL_STATE_END = 3;

	// EFFriendTData relation of an entry: a friend, a request sent, a request received.
	const int FRIEND_RELATION_FRIEND = 1;
	const int FRIEND_RELATION_REQUEST = 2;
	const int FRIEND_RELATION_RECEIVE = 3;

	// Local push ids (Util.SetNoti); 2 and 3 are set by the lucky box and the login.
	const int PUSH_ENERGY = 1;
	const int PUSH_TRAINING = 4;
	const int PUSH_JEWEL_TREE = 6;

	// Normal stages by dungeon, built from Account.dungeons; towers as the account and EFTowerInfo bring them.
	Dictionary<long, Dungeon> dicDungeon = new Dictionary<long, Dungeon>();
	Dictionary<long, Tower> dicTower = new Dictionary<long, Tower>();

	DateTime kResetDate;
	int iWeekID;

	#region - 일일 초기화 -
	/// <summary> The last daily reset; the next one comes a day later. </summary>
	public DateTime GetResetDate()
	{
		return kResetDate;
	}

	public void SetResetDate(DateTime kDate)
	{
		kResetDate = kDate;
	}

	/// <summary> The day of the week the daily dungeons follow. </summary>
	public int GetWeekID()
	{
		return iWeekID;
	}

	public void SetWeekID(int iWeek)
	{
		iWeekID = iWeek;
	}
	#endregion

	#region - 스테이지 -
	public Dictionary<long, Dungeon> GetDungeon()
	{
		return dicDungeon;
	}

	public Dungeon GetStageByDungeonID(long lDungeonID)
	{
		Dungeon kDungeon;
		dicDungeon.TryGetValue(lDungeonID, out kDungeon);
		return kDungeon;
	}

	public Dungeon.Stage GetStageByDungeonID(long lDungeonID, int iStageOrder)
	{
		Dungeon kDungeon = GetStageByDungeonID(lDungeonID);
		if (kDungeon == null || iStageOrder < 1 || kDungeon.stages.Count < iStageOrder)
			return null;

		return kDungeon.stages[iStageOrder - 1];
	}

	public void SetStageByDungeon(Dungeon kDungeon)
	{
		dicDungeon[kDungeon.dgIdx] = kDungeon;
		kNetData.Account.dungeons[kDungeon.dgIdx.ToString()] = kDungeon;
	}

	public bool IsClearStage(RowDataContainer.StageInfo.DataSegment kStage)
	{
		return GetStageByDungeonID(kStage.DungeonID, kStage.StageOrder) != null;
	}

	/// <summary> Whether a stage (normal, tower or special) has been cleared once. </summary>
	public bool IsFirstClearStage(long lStageID)
	{
		RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(lStageID);
		if (kStage == null)
			return false;

		if (IsClearStage(kStage))
			return true;

		Tower kTower = GetTowerByDungeonID(kStage.DungeonID);
		if (kTower != null && (kTower.stages.ContainsKey(lStageID) || kTower.clearIdx >= lStageID))
			return true;

		return kNetData.Account.stDungeons.stages.ContainsKey(lStageID.ToString());
	}

	/// <summary> Whether the stage a dungeon type needs (its Need_Stage) is cleared; if not, and bShowMessage, says which. </summary>
	public bool IsUseableDungeonTypeByNeedStage(int iDungeonType, bool bShowMessage = true)
	{
		RowDataContainer.DungeonInfo.DataSegment[] arrDungeon = TableManager.GetDungeonInfoByType(iDungeonType);
		if (arrDungeon == null || arrDungeon.Length == 0 || arrDungeon[0].Need_Stage == 0)
			return true;

		if (IsFirstClearStage(arrDungeon[0].Need_Stage))
			return true;

		if (bShowMessage)
		{
			RowDataContainer.StageInfo.DataSegment kNeedStage = TableManager.GetStageInfoByStageID(arrDungeon[0].Need_Stage);
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Clear_Stage", new object[] { kNeedStage == null ? string.Empty : kNeedStage.StageName });
		}
		return false;
	}
	#endregion

	#region - 영웅의 탑 -
	public Dictionary<long, Tower> GetAccTowerDic()
	{
		return dicTower;
	}

	public Tower GetTowerByDungeonID(long lDungeonID)
	{
		Tower kTower;
		dicTower.TryGetValue(lDungeonID, out kTower);
		return kTower;
	}

	public Tower.Stage GetTowerStageByStageID(long lDungeonID, long lStageID)
	{
		Tower kTower = GetTowerByDungeonID(lDungeonID);
		if (kTower == null)
			return null;

		Tower.Stage kStage;
		kTower.stages.TryGetValue(lStageID, out kStage);
		return kStage;
	}

	Tower.Stage GetOrAddTowerStage(long lDungeonID, long lStageID)
	{
		Tower kTower = GetTowerByDungeonID(lDungeonID);
		if (kTower == null)
		{
			kTower = new Tower();
			kTower.dgIdx = lDungeonID;
			dicTower[lDungeonID] = kTower;
		}

		Tower.Stage kStage;
		if (!kTower.stages.TryGetValue(lStageID, out kStage))
		{
			kStage = new Tower.Stage();
			kTower.stages[lStageID] = kStage;
		}
		return kStage;
	}

	/// <summary> Entries left today on a tower floor: the floor's daily count less those used. </summary>
	public int GetTowerRemainJoinCount(long lDungeonID, long lStageID)
	{
		RowDataContainer.StageInfo.DataSegment kStageData = TableManager.GetStageInfoByStageID(lStageID);
		Tower.Stage kStage = GetTowerStageByStageID(lDungeonID, lStageID);
		return kStageData.Count - (kStage == null ? 0 : kStage.count);
	}

	/// <summary> Extra entries the VIP grade still lets the account buy on the floor today. </summary>
	public int GetTowerAddedRemainJoinCount(long lDungeonID, long lStageID)
	{
		Tower.Stage kStage = GetTowerStageByStageID(lDungeonID, lStageID);
		return GetMyVipData().TOH_Re_Enter - (kStage == null ? 0 : kStage.charge);
	}

	/// <summary> A run on the floor clearIdx ended: the tower's highest floor, the floor's count and charge, and its best stars. </summary>
	public void SetTowerByClearIdx_Count_Charge(long lDungeonID, long lClearIdx, int iCount, int iCharge, int iStars)
	{
		Tower.Stage kStage = GetOrAddTowerStage(lDungeonID, lClearIdx);
		Tower kTower = GetTowerByDungeonID(lDungeonID);
		if (kTower.clearIdx < lClearIdx)
			kTower.clearIdx = lClearIdx;

		kStage.count = iCount;
		kStage.charge = iCharge;
		if (kStage.stars < iStars)
			kStage.stars = iStars;
	}

	public void SetTodayTower(Dictionary<long, Tower> dicTodayTower)
	{
		dicTower = dicTodayTower;
	}

	public void SetTodayTowerCharge(long lDungeonID, long lStageID, int iCharge)
	{
		GetOrAddTowerStage(lDungeonID, lStageID).charge = iCharge;
	}

	public void SetTodayTowerCount(long lDungeonID, long lStageID, int iCount)
	{
		GetOrAddTowerStage(lDungeonID, lStageID).count = iCount;
	}

	/// <summary> Drops the towers before a new day's EFTowerInfo stores them again. </summary>
	public void SetClearTowerData()
	{
		dicTower.Clear();
	}
	#endregion

	#region - 고대 던전 -
	Account.WeeklyDungeon GetWeeklyDungeon(long lDungeonID)
	{
		Account.WeeklyDungeon kWeekly;
		if (!kNetData.Account.weeklyDungeons.TryGetValue(lDungeonID.ToString(), out kWeekly))
		{
			kWeekly = new Account.WeeklyDungeon();
			kWeekly.dgIdx = lDungeonID;
			kNetData.Account.weeklyDungeons[lDungeonID.ToString()] = kWeekly;
		}

		// Past the dungeon's reset date its counts start over.
		if (kWeekly.resetDate != default(DateTime) && kWeekly.resetDate <= GetServerTime())
		{
			kWeekly.joinCount = 0;
			kWeekly.addCount = 0;
		}
		return kWeekly;
	}

	/// <summary> The heroes battle, which the team panel asks about as a weekly dungeon, keeps its entries as the day's count (stDungeons). </summary>
	bool IsSTDungeon(long lDungeonID)
	{
		RowDataContainer.DungeonInfo.DataSegment kDungeon = TableManager.GetDungeonInfoByDungeonID(lDungeonID);
		return kDungeon != null && kDungeon.Type == GAME_MODE.ST_DUNGEON;
	}

	/// <summary> Entries left this week: the dungeon's count and those bought, less those used. </summary>
	public int GetWeeklyTotalEnterLeftCount(long lDungeonID)
	{
		if (IsSTDungeon(lDungeonID))
			return GetSTDungeonCount();

		Account.WeeklyDungeon kWeekly = GetWeeklyDungeon(lDungeonID);
		RowDataContainer.StageInfo.DataSegment[] arrStage = TableManager.GetStageInfoByDungeonID(lDungeonID);
		int iAllCount = arrStage == null || arrStage.Length == 0 ? 0 : arrStage[0].Allcount;
		return iAllCount + kWeekly.addCount - kWeekly.joinCount;
	}

	/// <summary> Entries the VIP grade lets the account buy in all. </summary>
	public int GetWeeklyReEnterBuyAbleCount(long lDungeonID)
	{
		return GetMyVipData().Ancient_ReEnter;
	}

	/// <summary> Entries the account may still buy this week (none of the heroes battle: its VIP rows give none). </summary>
	public int GetWeeklyRejoinAbleCount(long lDungeonID)
	{
		return IsSTDungeon(lDungeonID) ? 0 : GetWeeklyReEnterBuyAbleCount(lDungeonID) - GetWeeklyDungeon(lDungeonID).addCount;
	}

	public int GetWeeklyDungeonAddCount(long lDungeonID)
	{
		return GetWeeklyDungeon(lDungeonID).addCount;
	}

	public void SetWeeklyDungeonAddCount(long lDungeonID, int iAddCount)
	{
		GetWeeklyDungeon(lDungeonID).addCount = iAddCount;
	}

	public void SetWeeklyDungeonJoinCount(long lDungeonID, int iJoinCount)
	{
		GetWeeklyDungeon(lDungeonID).joinCount = iJoinCount;
	}

	public void SetWeeklyDungeonResetDate(long lDungeonID, DateTime kResetDate)
	{
		GetWeeklyDungeon(lDungeonID).resetDate = kResetDate;
	}

	/// <summary> The stars of a weekly stage, kept with the account's stages like the normal ones. </summary>
	public int GetWeeklyStageStarCount(long lDungeonID, long lStageID)
	{
		RowDataContainer.StageInfo.DataSegment kStageData = TableManager.GetStageInfoByStageID(lStageID);
		Dungeon.Stage kStage = kStageData == null ? null : GetStageByDungeonID(lDungeonID, kStageData.StageOrder);
		return kStage == null ? 0 : kStage.stars;
	}

	/// <summary> Keeps the best stars of a weekly stage. </summary>
	public void SetWeeklyStageStarCount(long lDungeonID, long lStageID, int iStars)
	{
		RowDataContainer.StageInfo.DataSegment kStageData = TableManager.GetStageInfoByStageID(lStageID);
		if (kStageData == null)
			return;

		Dungeon kDungeon = GetStageByDungeonID(lDungeonID);
		if (kDungeon == null)
		{
			kDungeon = new Dungeon();
			kDungeon.dgIdx = lDungeonID;
			SetStageByDungeon(kDungeon);
		}

		while (kDungeon.stages.Count < kStageData.StageOrder)
		{
			kDungeon.stages.Add(new Dungeon.Stage());
		}

		Dungeon.Stage kStage = kDungeon.stages[kStageData.StageOrder - 1];
		if (kStage.stars < iStars)
			kStage.stars = iStars;
	}
	#endregion

	#region - 스페셜 던전 -
	public int GetSTDungeonCount()
	{
		return kNetData.Account.stDungeons.count;
	}

	public void SetSTDungeon(Account.STDungeon kSTDungeon)
	{
		if (kSTDungeon != null)
			kNetData.Account.stDungeons = kSTDungeon;
	}

	/// <summary> Keeps the best stars of a special dungeon stage. </summary>
	public void SetSTDungeonStars(long lStageID, int iStars)
	{
		Account.STDungeon.Stage kStage;
		if (!kNetData.Account.stDungeons.stages.TryGetValue(lStageID.ToString(), out kStage))
		{
			kStage = new Account.STDungeon.Stage();
			kNetData.Account.stDungeons.stages[lStageID.ToString()] = kStage;
		}
		if (kStage.stars < iStars)
			kStage.stars = iStars;
	}
	#endregion

	#region - 불멸의 신전 -
	/// <summary> The account's run in the temple stage of this order (its attribute). </summary>
	public Account.Immortal GetImmortalInfo(int iStageOrder)
	{
		Account.Immortal kImmortal;
		kNetData.Account.immortals.TryGetValue(iStageOrder.ToString(), out kImmortal);
		return kImmortal;
	}

	public void SetImmortalInfo(Account.Immortal kImmortal)
	{
		if (kImmortal != null)
			kNetData.Account.immortals[kImmortal.attribute.ToString()] = kImmortal;
	}

	public void SetImmortalData(Account.Immortal kImmortal)
	{
		SetImmortalInfo(kImmortal);
	}

	/// <summary> A run started: it is in progress from this join date. </summary>
	public void SetImmortalJoinDate(int iStageOrder, DateTime kJoinDate)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iStageOrder);
		if (kImmortal == null)
		{
			kImmortal = new Account.Immortal();
			kImmortal.idx = iStageOrder;
			kImmortal.attribute = iStageOrder;
			kNetData.Account.immortals[iStageOrder.ToString()] = kImmortal;
		}
		kImmortal.joinDate = kJoinDate;
		kImmortal.state = 1;
	}

	bool IsImmortalJoinedToday(Account.Immortal kImmortal)
	{
		return kImmortal != null && kImmortal.joinDate >= kResetDate;
	}

	public bool IsImmortalStateING(int iStageOrder)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iStageOrder);
		return IsImmortalJoinedToday(kImmortal) && (kImmortal.state == IMMORTAL_STATE.START || kImmortal.state == IMMORTAL_STATE.FIRST_LINK_CLEAR);
	}

	bool IsImmortalEndToday(int iStageOrder)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iStageOrder);
		return IsImmortalJoinedToday(kImmortal) && kImmortal.state == IMMORTAL_STATE_END;
	}

	/// <summary> Entries the VIP grade 0 gives a day. </summary>
	public int GetImmortalBaseEnterCount()
	{
		return TableManager.GetVIPByGrade(0).Immortal_Count;
	}

	/// <summary> Stages the account may still start today: the VIP grade's count less those joined since the reset. </summary>
	public int GetImmortalEnterAbleCount()
	{
		int iJoined = 0;
		foreach (Account.Immortal kImmortal in kNetData.Account.immortals.Values)
		{
			if (IsImmortalJoinedToday(kImmortal))
				++iJoined;
		}
		return Math.Max(GetMyVipData().Immortal_Count - iJoined, 0);
	}

	/// <summary> A stage can be entered while its run goes on, or when it was not run today and entries are left. </summary>
	public bool IsJoinAbleImmortal(int iStageOrder)
	{
		if (IsImmortalStateING(iStageOrder))
			return true;

		return !IsImmortalJoinedToday(GetImmortalInfo(iStageOrder)) && GetImmortalEnterAbleCount() > 0;
	}

	/// <summary> Re-entries the VIP grade still allows on a stage today. </summary>
	public int GetImmortalReEnterLeftValue(int iStageOrder)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iStageOrder);
		int iUsed = IsImmortalJoinedToday(kImmortal) ? kImmortal.reEnter : 0;
		return Math.Max(GetMyVipData().Immortal_ReEnter - iUsed, 0);
	}

	/// <summary> A finished run with a bought retry waiting. </summary>
	public bool IsReJoinAbleImmortal(int iStageOrder)
	{
		return IsImmortalEndToday(iStageOrder) && GetImmortalInfo(iStageOrder).retry > 0;
	}

	/// <summary> A finished run for which a retry can still be bought. </summary>
	public bool IsReJoinBuyAbleImmortal(int iStageOrder)
	{
		return IsImmortalEndToday(iStageOrder) && GetImmortalInfo(iStageOrder).retry == 0 && GetImmortalReEnterLeftValue(iStageOrder) > 0;
	}

	/// <summary> The temple stage's best floor (and below, its time); order 0 (the ranking's total tab): all temples' added up, as the server ranks them. </summary>
	public int GetImmortalMaxLevel(int iStageOrder)
	{
		if (iStageOrder == 0)
			return kNetData.Account.immortals.Values.Sum(k => k.maxLvl);
		Account.Immortal kImmortal = GetImmortalInfo(iStageOrder);
		return kImmortal == null ? 0 : kImmortal.maxLvl;
	}

	public int GetImmortalLapTime(int iStageOrder)
	{
		if (iStageOrder == 0)
			return kNetData.Account.immortals.Values.Sum(k => k.lapTime);
		Account.Immortal kImmortal = GetImmortalInfo(iStageOrder);
		return kImmortal == null ? 0 : kImmortal.lapTime;
	}
	#endregion

	#region - 수련 -
	public Dictionary<int, Account.Training> GetTrainingSlot()
	{
		Dictionary<int, Account.Training> dicSlot = new Dictionary<int, Account.Training>();
		foreach (Account.Training kTraining in kNetData.Account.trainings.Values)
		{
			dicSlot[kTraining.idx] = kTraining;
		}
		return dicSlot;
	}

	public Account.Training GetTraining(int iIndex)
	{
		Account.Training kTraining;
		kNetData.Account.trainings.TryGetValue(iIndex.ToString(), out kTraining);
		return kTraining;
	}

	public void SetTraining(Account.Training kTraining)
	{
		if (kTraining != null)
			kNetData.Account.trainings[kTraining.idx.ToString()] = kTraining;
	}

	/// <summary> Slots with a character in training. </summary>
	public int GetTrainingCount()
	{
		int iCount = 0;
		foreach (Account.Training kTraining in kNetData.Account.trainings.Values)
		{
			if (kTraining.charGrp != 0)
				++iCount;
		}
		return iCount;
	}

	/// <summary> The slot a character trains in, -1 when in none. </summary>
	public int GetTrainingSlotIndex(long lCharGrp)
	{
		foreach (Account.Training kTraining in kNetData.Account.trainings.Values)
		{
			if (kTraining.charGrp == lCharGrp)
				return kTraining.idx;
		}
		return -1;
	}

	public int GetTrainingSlotLevel(int iIndex)
	{
		Account.Training kTraining = GetTraining(iIndex);
		return kTraining == null ? 0 : kTraining.level;
	}

	public void SetTrainingIndexCharGrpClear(int iIndex)
	{
		Account.Training kTraining = GetTraining(iIndex);
		if (kTraining != null)
			kTraining.charGrp = 0;
	}

	/// <summary> A slot's experience was taken: date is when it was counted, next when the slot fills again. </summary>
	public void SetTrainingUpdateTime(int iIndex, DateTime kDate, DateTime kNext)
	{
		Account.Training kTraining = GetTraining(iIndex);
		if (kTraining == null)
			return;

		kTraining.date = kDate;
		kTraining.next = kNext;
	}
	#endregion

	#region - 보석의 숲 -
	public JewelTree GetJewelTreeInfo(int iIndex)
	{
		JewelTree kTree;
		kNetData.Account.jewelTrees.TryGetValue(iIndex, out kTree);
		return kTree;
	}

	public void SetJewelTreeInfo(JewelTree kTree)
	{
		kNetData.Account.jewelTrees[kTree.idx] = kTree;
	}

	public bool IsEnableJewelTree(int iIndex)
	{
		JewelTree kTree = GetJewelTreeInfo(iIndex);
		return kTree != null && kTree.enable != 0;
	}

	/// <summary> Seconds until a tree's jewels can be taken. </summary>
	public float GetJewelTreeObtainLeftSecond(int iIndex)
	{
		JewelTree kTree = GetJewelTreeInfo(iIndex);
		return kTree == null ? 0f : LeftSecond(kTree.date);
	}

	public bool IsObtainAbleJewelTree(int iIndex)
	{
		return IsEnableJewelTree(iIndex) && GetJewelTreeObtainLeftSecond(iIndex) <= 0f;
	}

	/// <summary> A tree not yet running whose level and VIP needs the account meets (clan trees open through the clan). </summary>
	public bool IsBuyAbleJewelTree(int iIndex)
	{
		RowDataContainer.JewelTree.DataSegment kTreeData = TableManager.GetJewelTreeByIndex(iIndex);
		if (kTreeData == null || IsEnableJewelTree(iIndex) || kTreeData.OpenNeedGuild == 1)
			return false;

		return kTreeData.OpenNeedLevel <= kNetData.Account.level && kTreeData.OpenNeedVIPGrade <= kNetData.Account.vip.grade;
	}
	#endregion

	#region - 클랜 -
	public Account.JoinClan GetJoinClan()
	{
		return kNetData.Account.joinClan;
	}

	public void SetJoinClan(Account.JoinClan kJoinClan)
	{
		kNetData.Account.joinClan = kJoinClan;
	}

	/// <summary> Leaving the clan: no clan joined, and the clan data is dropped. </summary>
	public void ResetJoinClan()
	{
		kNetData.Account.joinClan = new Account.JoinClan();
		kNetData.Clan = new Clan();
		kNetData.ClanStage = null;
	}

	public bool IsJoinClan()
	{
		return kNetData.Account.joinClan.gid != 0;
	}

	public Clan GetClan()
	{
		return kNetData.Clan;
	}

	public void SetClan(Clan kClan)
	{
		kNetData.Clan = kClan;
	}

	public ClanMember GetClanMember(long lUid)
	{
		ClanMember kMember;
		kNetData.Clan.members.TryGetValue(lUid.ToString(), out kMember);
		return kMember;
	}

	public EFClanDungeonList.Ack GetClanStage()
	{
		return kNetData.ClanStage;
	}

	public void SetClanStage(EFClanDungeonList.Ack kAck)
	{
		kNetData.ClanStage = kAck;
	}

	public void SetClanStageByStage(EFClanDungeonList.Ack.Stage kStage)
	{
		if (kNetData.ClanStage != null)
			kNetData.ClanStage.stages[kStage.idx] = kStage;
	}

	/// <summary> How many times the clan stage was joined today. </summary>
	public int GetJoinClanStageCount(long lStageID)
	{
		EFClanDungeonList.Ack.Stage kStage;
		if (kNetData.ClanStage == null || !kNetData.ClanStage.stages.TryGetValue(lStageID, out kStage))
			return 0;
		return kStage.joinNum;
	}

	public void SetJoinClanJoinNum(long lStageID, int iJoinNum)
	{
		EFClanDungeonList.Ack.Stage kStage;
		if (kNetData.ClanStage != null && kNetData.ClanStage.stages.TryGetValue(lStageID, out kStage))
			kStage.joinNum = iJoinNum;
	}
	#endregion

	#region - 친구 -
	public EFFriendsList.Ack GetFriendsList()
	{
		return kNetData.friendsList;
	}

	public void SetFriendsList(EFFriendsList.Ack kAck)
	{
		kNetData.friendsList = kAck;
	}

	/// <summary> Applies the friend changes since the list's version. </summary>
	public void UpdateFriendTData(EFFriendTData.Ack kAck)
	{
		EFFriendsList.Ack kList = kNetData.friendsList;
		kList.version = kAck.version;

		foreach (EFFriendTData.FriendTData kData in kAck.dataList)
		{
			if (kData == null)
				continue;

			string strUid = kData.uid.ToString();
			if (kData is EFFriendTData.FriendTAdd)
			{
				FriendBase kFriend = (kData as EFFriendTData.FriendTAdd).friend;
				if (kData.relation == FRIEND_RELATION_FRIEND)
					kList.friends[strUid] = ToFriend(kFriend);
				else if (kData.relation == FRIEND_RELATION_REQUEST)
					kList.request[strUid] = kFriend;
				else if (kData.relation == FRIEND_RELATION_RECEIVE)
					kList.receive[strUid] = kFriend;
			}
			else if (kData is EFFriendTData.FriendTUpt)
			{
				kList.friends[strUid] = (kData as EFFriendTData.FriendTUpt).friend;
			}
			else if (kData is EFFriendTData.FriendTBase)
			{
				EFFriendTData.FriendTBase kBase = kData as EFFriendTData.FriendTBase;
				FriendBase kFriend = null;
				if (kData.relation == FRIEND_RELATION_FRIEND && kList.friends.ContainsKey(strUid))
					kFriend = kList.friends[strUid];
				else if (kData.relation == FRIEND_RELATION_REQUEST && kList.request.ContainsKey(strUid))
					kFriend = kList.request[strUid];
				else if (kData.relation == FRIEND_RELATION_RECEIVE && kList.receive.ContainsKey(strUid))
					kFriend = kList.receive[strUid];

				if (kFriend != null)
				{
					kFriend.nick = kBase.nick;
					kFriend.level = kBase.level;
					kFriend.accessTime = kBase.accessTime;
					kFriend.delegatee = kBase.delegatee;
					kFriend.clan = kBase.clan;
				}
			}
			else if (kData is EFFriendTData.FriendTRecvCP)
			{
				Friend kFriend;
				if (kList.friends.TryGetValue(strUid, out kFriend))
					kFriend.recvCnt = (kData as EFFriendTData.FriendTRecvCP).cpoint;
			}
			else if (kData is EFFriendTData.FriendTDel)
			{
				if (kData.relation == FRIEND_RELATION_FRIEND)
					kList.friends.Remove(strUid);
				else if (kData.relation == FRIEND_RELATION_REQUEST)
					kList.request.Remove(strUid);
				else if (kData.relation == FRIEND_RELATION_RECEIVE)
					kList.receive.Remove(strUid);
			}
		}
	}

	Friend ToFriend(FriendBase kBase)
	{
		Friend kFriend = new Friend();
		kFriend.uid = kBase.uid;
		kFriend.nick = kBase.nick;
		kFriend.level = kBase.level;
		kFriend.clan = kBase.clan;
		kFriend.delegatee = kBase.delegatee;
		kFriend.accessTime = kBase.accessTime;
		return kFriend;
	}

	/// <summary> The lobby asks for the friend changes (new requests, hearts) since the list's version. </summary>
	public void CheckNotifyUpdate()
	{
		Singleton<GameManager>.instance.NetworkManager.FriendTDataReq();
	}

	public void SetSelectedFriendDungeonData(EFFriendBossList.Boss kBoss)
	{
		kNetData.kSelectedFriendDungeonData = kBoss;
	}

	public EFFriendBossList.Boss GetSelectedFriendDungeonData()
	{
		return kNetData.kSelectedFriendDungeonData;
	}

	/// <summary> How many times the account joined the chosen friend boss. </summary>
	public int GetJoinCountFromSelectedFriendDungeonData()
	{
		EFFriendBossList.Boss kBoss = kNetData.kSelectedFriendDungeonData;
		EFFriendBossList.Join kJoin;
		if (kBoss == null || kBoss.joins == null || !kBoss.joins.TryGetValue(GetAccountUID().ToString(), out kJoin))
			return 0;
		return kJoin.num;
	}

	public double GetRemainSecondsFromSelectedDungeonData()
	{
		EFFriendBossList.Boss kBoss = kNetData.kSelectedFriendDungeonData;
		return kBoss == null ? 0d : (kBoss.ttl - GetServerTime()).TotalSeconds;
	}
	#endregion

	#region - 로컬 푸시 -
	bool IsPushOn()
	{
		return PlayerPrefs.GetInt(Singleton<GameManager>.instance.OptionManager.strPrefsPrefix + "bPushStatus", 1) == 1;
	}

	/// <summary> Pushes when the energy is full again. </summary>
	public void SetLocalPushEnergy()
	{
		Util.RemoveNoti(PUSH_ENERGY);

		int iSecond = GetEnergyLeftSecondByMaxCharge();
		if (IsPushOn() && iSecond > 0)
			Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_1", true), TableManager.ParseUICode("Local_Push_Desc_1", true), iSecond, PUSH_ENERGY);
	}

	/// <summary> Pushes when the first training slot fills. </summary>
	public void SetLocalPushTraining()
	{
		Util.RemoveNoti(PUSH_TRAINING);

		float fSecond = float.MaxValue;
		foreach (Account.Training kTraining in kNetData.Account.trainings.Values)
		{
			if (kTraining.charGrp != 0 && LeftSecond(kTraining.next) > 0f)
				fSecond = Math.Min(fSecond, LeftSecond(kTraining.next));
		}

		if (IsPushOn() && fSecond != float.MaxValue)
			Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_2", true), TableManager.ParseUICode("Local_Push_Desc_2", true), (int)fSecond, PUSH_TRAINING);
	}

	/// <summary> Pushes when the first running jewel tree can be harvested. </summary>
	public void SetLocalPushJewelTree()
	{
		Util.RemoveNoti(PUSH_JEWEL_TREE);

		float fSecond = float.MaxValue;
		foreach (JewelTree kTree in kNetData.Account.jewelTrees.Values)
		{
			if (kTree.enable != 0 && LeftSecond(kTree.date) > 0f)
				fSecond = Math.Min(fSecond, LeftSecond(kTree.date));
		}

		if (IsPushOn() && fSecond != float.MaxValue)
			Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_6", true), TableManager.ParseUICode("Local_Push_Desc_6", true), (int)fSecond, PUSH_JEWEL_TREE);
	}
	#endregion
}
