/*
 * Holds client-side session and game state as public fields with no methods. It stores the session
 * key, version numbers, server time data, characters, quests, shop goods, achievements, clan,
 * friends, rankings and weekly gacha info. The code that assigns these fields decides when each
 * one is valid.
 */
using System;
using System.Collections.Generic;

using LD;

public class NetData
{
	public string					SessionKey = string.Empty;
	public long						ServerGroupVersion;
	public long						EventVersion;
	public long						DataVersion;

	public int						service		= 1;		// 서비스  1:DL, 2:GB	
	public int						timeOffset;				// timeOffset (서버시간 - 폰시간)
	public float					serverTick = 0.0f;
	public DateTime					serverTime;
	
	public Dictionary<int, Character> CharacterList = new Dictionary<int, Character>();
	public Dictionary<int, DailyQuest> DailyQuestDic = new Dictionary<int, DailyQuest>();
	
	/// <summary>
	/// Account, vipBoxGoodsAck, ClanStage, serverGroup and kSelectedFriendDungeonData have no
	/// initializer and stay null until assigned. The dictionaries, lists, Clan and friendsList are
	/// created empty up front.
	/// </summary>
	public Account										Account;
	
	public Dictionary<int, EFShopGetGoods.Ack> 			shopGetGoodsDic = new Dictionary<int, EFShopGetGoods.Ack>();
	public EFShopGetVipBoxGoods.Ack						vipBoxGoodsAck;

	public Dictionary<int, Achievement>	AchievementDic = new Dictionary<int, Achievement>();

	public long						clanLastID;
	public Clan						Clan = new Clan();
	public EFClanDungeonList.Ack	ClanStage;

	public EFFriendsList.Ack		friendsList = new EFFriendsList.Ack();

	public int						myPVPRanking;
	public int						myMultiPVPRanking;
	public int						gameEndState;

	public Dictionary<int, DradevoInAppItem>	InAppDic = new Dictionary<int, DradevoInAppItem>();

	public ServerGroup				serverGroup;
	public int						serverGroupIndex;
	
	public EFFriendBossList.Boss	kSelectedFriendDungeonData;

	public long WeeklyGachaBoxIndex;
	public int  WeeklyGachaGauge ; 
	public int  WeeklyGachaShiftCount;
	public DateTime WeeklyGachaStartDate;
	public DateTime WeeklyGachaEndDate;
	public List<EFShopGetGoods.Ack.Goods> WeeklyGachaList = new List<EFShopGetGoods.Ack.Goods>();
}
