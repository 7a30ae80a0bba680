// Plain stand-in of the game server's messages: each POST /<name> is decoded as the game's LD.<name>.Req and
// answered with LD.<name>.Ack, written with the game's own NJson. The method named like the message fills the ack
// from the request and one account seeded from data/server/account.json; where the request names a change (a
// skill level, a nick, a quest step) it is applied to the account and returned. Costs and rewards come from the table
// rows the request points at: a cost is checked and spent, a reward row paid, and a request the account cannot make
// (a shortage, an entry used up, a reward paid already) refused with the game's message code; a game's end is read
// from the team's hp the request sends. A message without a method answers the failure result
// "not_handled" (the game shows it as a server error) and is logged. Billing (EFIAP*) is never granted.
// Helpers for handlers (region 재화): Held, Need, Spend, Gain, PayReward, and Refused to refuse with a code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace GameServer
{
	public class GameMessages
	{
		// The seed file: the account as EFAccountData sends it and its characters keyed by charGrp.
		public class AccountData
		{
			public LD.Account account = new LD.Account();
			public Dictionary<string, LD.Character> characters = new Dictionary<string, LD.Character>();
			public List<string> dailyQuests = new List<string>();		// "idx,state,value" as EFDailyQuestList sends them
			public List<string> achieves = new List<string>();			// "idx,level,value" as EFAchieveList sends them
			public List<LD.EFEventList.Item> events = new List<LD.EFEventList.Item>();	// progress of the CDN's events
			public LD.EFFriendsList.Ack friends = new LD.EFFriendsList.Ack();
			public List<LD.EFMailBoxList.Ack.Inbox> mails = new List<LD.EFMailBoxList.Ack.Inbox>();
			public List<LD.EFGetRecommendFriend.Ack.Data> users = new List<LD.EFGetRecommendFriend.Ack.Data>();
			public List<LD.Clan> clans = new List<LD.Clan>();			// the seed file's guilds to find and join
			public Dictionary<string, LD.UserSummary> players = new Dictionary<string, LD.UserSummary>();	// friends, visits, mail: the other accounts by uid
			public Dictionary<string, List<LD.GuestBook>> guestBooks = new Dictionary<string, List<LD.GuestBook>>();	// support boards by charGrp
			public Dictionary<string, long> coupons = new Dictionary<string, long>();	// coupon codes not used yet: their Table_Reward RewardID
			public List<LD.EFFriendBossList.Boss> friendBosses = new List<LD.EFFriendBossList.Boss>();	// bosses friends found
			public List<LD.EFMultiPvPBattleList.Ack.Member> others = new List<LD.EFMultiPvPBattleList.Ack.Member>();	// PVP players, their teams "1".."3"
			public List<LD.EFPvPHistory.Result> pvpHistory = new List<LD.EFPvPHistory.Result>();
			public Dictionary<string, LD.EFPvPHistoryStats.Ack> pvpStats = new Dictionary<string, LD.EFPvPHistoryStats.Ack>();
			public List<LD.EFMultiPvPHistory.Result> multiPvPHistory = new List<LD.EFMultiPvPHistory.Result>();
			public Dictionary<string, LD.EFMultiPvPHistoryStats.Ack> multiPvPStats = new Dictionary<string, LD.EFMultiPvPHistoryStats.Ack>();	// by history key, each turn's teams
			public Dictionary<string, LD.EFSanctumList.opInfo> sanctum = new Dictionary<string, LD.EFSanctumList.opInfo>();	// by stage order
			public int withdrawStatus;		// LD.UserWithdrawStatus, set by EFUserWithDraw
			public DateTime withdrawDate;
			public string channel = "1";		// the normal chat channel it joined last
			public LD.EFBingoInfo.Ack bingo = new LD.EFBingoInfo.Ack();	// the bingo board, its lines and energy
			// What the account's games going on name: the stage of its last start, the friend boss, the PVP
			// opponent and its multi-PVP turns (1 won, 0 lost), and its heroes towers by dgIdx.
			public long stageIdx;
			public LD.EFFriendBossList.Boss boss;
			public bool bossResult;			// a ruins fight ended and the ruins list was not asked since: its result screen is up
			public LD.EFMultiPvPBattleList.Ack.Member opponent;
			public List<int> turns = new List<int>();
			public Dictionary<long, LD.Tower> towers = new Dictionary<long, LD.Tower>();
		}

		// A handler throws it to refuse the request: the answer is an empty ack whose result is the code, which the game shows.
		public class Refused : Exception
		{
			public Refused(string strCode) : base(strCode) {}
		}

		AccountData kData;				// the account of the last EFUserLogin (the seed account until then)
		readonly Dictionary<string, AccountData> dicAccounts = new Dictionary<string, AccountData>();	// by the ID typed at login
		readonly int iVersion;
		readonly string strSeed;			// the seed file as it ships (a new account's day counters, bingo board and coupons)
		readonly JsonData kEvents;			// the CDN's event.json: each event's rewards by tag
		readonly LD.BpRef kBpRef;			// the CDN's bpRef.json: the battle-power reference (a multi-PVP team's power)
		readonly JsonData kGameData;		// every sheet of data/tables/Table_*.json by its name, e.g. StageInfo, Goods, Reward
		string strLanguage;				// the language the last EFUserLogin named: the event titles' texts in it
		string strSessionKey = string.Empty;
		string strGuestBookKey = string.Empty;
		long lGameKey = 0;
		long lStageIdx { get { return kData.stageIdx; } set { kData.stageIdx = value; } }
		int iGid = 0;

		public LD.Account Account { get { return kData.account; } }

		public GameMessages(string strDataDir, int iVersion)
		{
			this.iVersion = iVersion;
			kData = NJson.Decode<AccountData>(strSeed = File.ReadAllText(Path.Combine(strDataDir, "server/account.json")));
			dicAccounts["guest01"] = kData;
			kEvents = JsonMapper.ToObject(File.ReadAllText(Path.Combine(strDataDir, "tables/event.json")));
			kBpRef = NJson.Decode<LD.BpRef>(File.ReadAllText(Path.Combine(strDataDir, "tables/bpRef.json")));
			ltClans = kData.clans;
			kGameData = new JsonData();
			foreach (string strFile in Directory.GetFiles(Path.Combine(strDataDir, "tables"), "Table_*.json"))
			{
				JsonData kTables = JsonMapper.ToObject(File.ReadAllText(strFile));
				foreach (string strSheet in kTables.Keys)
					kGameData[strSheet] = kTables[strSheet];
			}
		}

		public string Handle(string strName, string strBody, bool bEncrypt)
		{
			lock (this)
			{
				Type kMessage = typeof(LD.AckBase).Assembly.GetType("LD." + strName);
				Type kReqType = kMessage == null ? null : kMessage.GetNestedType("Req");
				Type kAckType = kMessage == null ? null : kMessage.GetNestedType("Ack");
				LD.AckBase kAck = kAckType == null ? new LD.AckBase() : (LD.AckBase)Activator.CreateInstance(kAckType);

				// mode=3 bodies are AES with the session key EFClientLogin gave out.
				if (bEncrypt)
					strBody = new NetworkManager().DecryptAES(strBody, strSessionKey);
				object kReq = kReqType == null ? null : NJson.Decode(strBody, kReqType);

				MethodInfo kMethod = GetType().GetMethod(strName);
				if (kMethod == null && kAck is LD.GameStart.Ack)
					kMethod = GetType().GetMethod("GameStart");
				else if (kMethod == null && kAck is LD.GameEnd.Ack)
					kMethod = GetType().GetMethod("GameEnd");

				kAck.result = "success";
				if (kMethod == null || kReq == null)
				{
					Console.WriteLine("Not handled: " + strName + " " + strBody);
					kAck = new LD.AckBase { result = "not_handled" };
				}
				else
				{
					// A failing handler answers an error code, which the game shows as a server error.
					try { kMethod.Invoke(this, new object[] { kReq, kAck }); }
					catch (TargetInvocationException e)
					{
						Console.WriteLine(strName + (e.InnerException is Refused ? " refused: " + e.InnerException.Message : " failed: " + e.InnerException));
						kAck = new LD.AckBase { result = e.InnerException is Refused ? e.InnerException.Message : "server_error" };
					}
				}
				return NJson.Encode(kAck);
			}
		}

		#region 로그인
		public void EFClientLogin(LD.EFClientLogin.Req req, LD.EFClientLogin.Ack ack)
		{
			strSessionKey = Guid.NewGuid().ToString("N");
			ack.flag = 0;
			ack.appSessionKey = strSessionKey;
			ack.service = 1;
			ack.serverGroupVersion = iVersion;
			ack.eventVersion = iVersion;
			ack.dataVersion = iVersion;
		}

		// One account per typed ID: a new ID gets a new account as the game makes one (level 1, no nick, the intro ahead).
		public void EFUserLogin(LD.EFUserLogin.Req req, LD.EFUserLogin.Ack ack)
		{
			string strID = req.userKey ?? string.Empty;
			if (!dicAccounts.TryGetValue(strID, out kData))
			{
				kData = new AccountData();
				kData.account.uid = 1001 + dicAccounts.Count;
				kData.account.level = 1;
				kData.account.createDate = DateTime.Now;
				// The seasons are the server's, the same for every account: the seed's.
				AccountData kServer = dicAccounts["guest01"];
				kData.account.pvp.endDate = kServer.account.pvp.endDate;
				kData.account.multiPvP.endDate = kServer.account.multiPvP.endDate;
				// The other players are the server's, the same for every account, as the guilds: the seed's.
				kData.others = kServer.others;
				kData.users = kServer.users;
				kData.players = kServer.players;
				kData.guestBooks = kServer.guestBooks;
				// The day counters are the VIP grade's, the same for every grade 0 account, and the bingo board and the
				// coupon codes not used yet: its own full copy of the seed file's, the board as EFBingoReset leaves it.
				AccountData kSeed = NJson.Decode<AccountData>(strSeed);
				kData.account.vip.items = kSeed.account.vip.items;
				kData.bingo = kSeed.bingo;
				kData.coupons = kSeed.coupons;
				EFBingoReset(null, new LD.EFBingoReset.Ack());
				// The prologue's team (Tutorial_Intro_ChaData) are its heroes, each of its class's Char_Evol_List
				// group and grade with the row's level and skill levels; its energy is the cap (FixC ENERGY_MAX_COUNT).
				foreach (JsonData kRow in kGameData["Tutorial_Intro_ChaData"]["rows"].Cast<JsonData>())
				{
					JsonData kClass = Single(Rows("Char_Evol_List", "ClassID", Cell(kRow, "Tutorial_Intro_ChaData", "classid")));
					LD.Character kCharacter = Gained(Cell(kClass, "Char_Evol_List", "Evolution_Group_Index"));
					kCharacter.grade = Cell(kClass, "Char_Evol_List", "Evolution_Grade");
					kCharacter.level = Cell(kRow, "Tutorial_Intro_ChaData", "level");
					for (int i = 1; i <= 3; ++i)
						if (Cell(kRow, "Tutorial_Intro_ChaData", "Skill" + i) != 0)
							Skills(kCharacter, LD.Protocol.Enum.CharSkillTypeInt.Skill)[Cell(kRow, "Tutorial_Intro_ChaData", "Skill" + i).ToString()] = new LD.Character.Skill { level = Cell(kRow, "Tutorial_Intro_ChaData", "SkillLevel" + i) };
					foreach (string strAura in kRow[Column("Tutorial_Intro_ChaData", "Aura")].Keys)
						Skills(kCharacter, LD.Protocol.Enum.CharSkillTypeInt.Aura)[strAura] = new LD.Character.Skill { level = (int)kRow[Column("Tutorial_Intro_ChaData", "Aura")][strAura] };
				}
				kData.account.energy.count = (int)FixC("ENERGY_MAX_COUNT");
				// Its tickets are full as its energy: the day's PVP and multi-PVP entries and the sanctum's charge cap.
				kData.account.pvp.ticket = kData.account.multiPvP.ticket = (int)FixC("PVP_DAY_ENTER_COUNT");
				kData.account.sanctumTicket.count = (int)FixC("SPIRIT_SANCTUM_MAX_COUNT");
				dicAccounts[strID] = kData;
			}
			strLanguage = req.language;
			ack.count = 1;
			ack.serverTime = DateTime.Now;
		}

		public void EFUserServerListGet(LD.EFUserServerListGet.Req req, LD.EFUserServerListGet.Ack ack)
		{
			LD.EFUserServerListGet.Ack.Item kItem = new LD.EFUserServerListGet.Ack.Item();
			kItem.serverGroup = 1;
			kItem.nick = Account.nick;
			kItem.accountLevel = Account.level;
			ack.items.Add(kItem);
		}

		// offset is the hours from server time to local time; the server runs on local time.
		public void EFUserServerListIn(LD.EFUserServerListIn.Req req, LD.EFUserServerListIn.Ack ack)
		{
			ack.offset = 0;
		}

		public void EFUserWithdrawStatus(LD.EFUserWithdrawStatus.Req req, LD.EFUserWithdrawStatus.Ack ack)
		{
			ack.status = kData.withdrawStatus;
			ack.date = kData.withdrawDate;
		}

		public void EFUserWithDraw(LD.EFUserWithDraw.Req req, LD.EFUserWithDraw.Ack ack)
		{
			kData.withdrawStatus = (int)LD.UserWithdrawStatus.WITHDRAW;
			kData.withdrawDate = DateTime.Now;
		}

		public void EFUserWithdrawCancel(LD.EFUserWithdrawCancel.Req req, LD.EFUserWithdrawCancel.Ack ack)
		{
			kData.withdrawStatus = (int)LD.UserWithdrawStatus.NONE;
		}

		// The account with its day as EFTowerInfo and EFSTDungeonInfo give it (the heroes battle's entries of the day too).
		public void EFAccountData(LD.EFAccountData.Req req, LD.EFAccountData.Ack ack)
		{
			LD.EFSTDungeonInfo.Ack kDay = new LD.EFSTDungeonInfo.Ack();
			EFSTDungeonInfo(null, kDay);
			Account.resetDate = kDay.resetDate;
			Account.weekIdx = kDay.weekIdx;
			Account.towers = dicTowers;
			// The lucky boxes' free opens come back with the day's reset, as the daily counters count to it.
			foreach (int iBox in new[] { GOODS_CATEGORY.LUCKY_GOLD, GOODS_CATEGORY.LUCKY_DIA })
				if (Account.vip.items.ContainsKey(iBox.ToString()))
					Account.vip.items[iBox.ToString()].date = kDay.resetDate.AddDays(1);
			ack.account = Account;
		}

		public void EFCharacterDetail(LD.EFCharacterDetail.Req req, LD.EFCharacterDetail.Ack ack)
		{
			foreach (int iCharGrp in req.charGrps)
			{
				LD.Character kCharacter;
				if (kData.characters.TryGetValue(iCharGrp.ToString(), out kCharacter))
					ack.characters[iCharGrp.ToString()] = kCharacter;
			}
		}

		// No changes are sent one by one: a client behind the friend list's version is asked to load it whole.
		public void EFFriendTData(LD.EFFriendTData.Req req, LD.EFFriendTData.Ack ack)
		{
			ack.request = req.version == kData.friends.version ? 0 : 1;
			ack.version = kData.friends.version;
			ack._packet = new List<string>();
		}

		public void EFHeartBeat(LD.EFHeartBeat.Req req, LD.EFHeartBeat.Ack ack)
		{
			ack.serverTime = DateTime.Now;
			ack.dataVersion = iVersion;
			ack.eventVersion = iVersion;
			ack.itemVersion = req.itemVersion;
		}

		// The normal chat channel the account joined last (the first one before it joined any).
		public void EFGetChannelIdx(LD.EFGetChannelIdx.Req req, LD.EFGetChannelIdx.Ack ack)
		{
			ack.idx = kData.channel;
		}

		// The chat tells which normal channel the account joined.
		public void JoinChannel(string strIdx)
		{
			lock (this)
				kData.channel = strIdx;
		}
		#endregion

		#region 계정
		// A nick any account (of any ID typed at login) holds is taken.
		public void EFNickCheck(LD.EFNickCheck.Req req, LD.EFNickCheck.Ack ack)
		{
			ack.bExisted = dicAccounts.Values.Any(kAccount => kAccount.account.nick == req.nick) ? 1 : 0;
		}

		// The first nick is free; a rename (the account tab's) costs the first Goods row of category 19 (its Price_Max).
		public void EFNickUpdate(LD.EFNickUpdate.Req req, LD.EFNickUpdate.Ack ack)
		{
			JsonData kGoods = Rows("Goods", "Category", 19).First();
			if (!string.IsNullOrEmpty(Account.nick))
				ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max"));
			Account.nick = req.nick;
			ack.nick = req.nick;
		}

		// The clan the account has joined, as the account holds it (gid 0: none).
		public void EFClanMyInfo(LD.EFClanMyInfo.Req req, LD.EFClanMyInfo.Ack ack)
		{
			ack.joinClan = Account.joinClan;
		}

		public void EFDelegateeSet(LD.EFDelegateeSet.Req req, LD.EFDelegateeSet.Ack ack)
		{
			Account.delegatee = req.delegatee;
			ack.delegatee = req.delegatee;
		}

		public void EFClientDataSet(LD.EFClientDataSet.Req req, LD.EFClientDataSet.Ack ack)
		{
			Account.clientData[req.key] = req.value;
			ack.data = Account.clientData;
		}

		public void EFQuestUpdate(LD.EFQuestUpdate.Req req, LD.EFQuestUpdate.Ack ack)
		{
			if (Account.quest.idx == req.idx)
				Account.quest.value1 = req.value;
			ack.value = req.value;
		}

		// The rewarded quest becomes the last one and the next index starts at step 0; its Quest row's Reward is paid. Only
		// the quest the account is on is paid, so once: another (one paid already) is refused as no longer available.
		public void EFQuestReward(LD.EFQuestReward.Req req, LD.EFQuestReward.Ack ack)
		{
			if (req.idx != Account.quest.idx)
				throw new Refused("Not_Available_Anymore");
			foreach (JsonData kQuest in Rows("Quest", "Index", req.idx))
				PayReward(Cell(kQuest, "Quest", "Reward"), ack.reward);
			Account.lastQuestIdx = req.idx;
			Account.quest = new LD.Account.Quest();
			Account.quest.idx = req.idx + 1;
			ack.lastQuestIdx = Account.lastQuestIdx;
			ack.quest = Account.quest;
		}

		// Each skill rises to the level asked for the Upgrade_Point (gold) of every Skills_Upgrade level it passes.
		public void EFCharacterSkillUp(LD.EFCharacterSkillUp.Req req, LD.EFCharacterSkillUp.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			long lCost = 0;
			foreach (LD.EFCharacterSkillUp.skill kSkill in req.skills)
			{
				LD.Character.Skill kLevel;
				int iFrom = Skills(kCharacter, kSkill.type).TryGetValue(kSkill.idx.ToString(), out kLevel) ? kLevel.level : 0;
				for (int iLevel = iFrom + 1; iLevel <= kSkill.level; ++iLevel)
					lCost += Sum("Skills_Upgrade", "Skills_Level", iLevel, "Upgrade_Point");
			}
			ack.assets = Spend(CURRENCY_TYPE.GOLD, lCost);
			foreach (LD.EFCharacterSkillUp.skill kSkill in req.skills)
				Skills(kCharacter, kSkill.type)[kSkill.idx.ToString()] = new LD.Character.Skill { level = kSkill.level };
			ack.charGrp = req.charGrp;
			ack.skills = req.skills;
		}

		static Dictionary<string, LD.Character.Skill> Skills(LD.Character kCharacter, int iType)
		{
			return iType == LD.Protocol.Enum.CharSkillTypeInt.Aura ? kCharacter.passive : kCharacter.active;
		}

		// Evolution (and a summon from grade 0) raises the grade by one for the SoulStone row's Count (Value1 the
		// charGrp, Value2 the new grade) of soul stones and, past the summon (whose ack the game reads no gold from),
		// Evolution_Grade's NeedGold; a character not owned yet is added.
		public void EFCharacterEvol(LD.EFCharacterEvol.Req req, LD.EFCharacterEvol.Ack ack)
		{
			LD.Character kCharacter;
			kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter);
			int iGrade = kCharacter == null ? 1 : kCharacter.grade + 1;
			long lStones = 0;
			foreach (JsonData kRow in Rows("SoulStone", "Value1", req.charGrp))
				lStones += Cell(kRow, "SoulStone", "Value2") == iGrade ? Cell(kRow, "SoulStone", "Count") : 0;
			long lGold = iGrade > 1 ? Sum("Evolution_Grade", "Evolution_Grade", iGrade, "NeedGold") : 0;
			Need(CURRENCY_TYPE.SOUL_STONE, lStones, req.charGrp);
			Need(CURRENCY_TYPE.GOLD, lGold);
			Spend(CURRENCY_TYPE.SOUL_STONE, lStones, req.charGrp);
			ack.asset = Spend(CURRENCY_TYPE.GOLD, lGold);
			if (kCharacter == null)
				kCharacter = Gained(req.charGrp);
			kCharacter.grade++;
			ack.character = kCharacter;
		}

		// A hero the account did not hold: level 1, added to its heroes.
		LD.Character Gained(int iCharGrp)
		{
			LD.Character kCharacter = new LD.Character();
			kCharacter.charGrp = iCharGrp;
			kCharacter.level = 1;
			kData.characters[iCharGrp.ToString()] = kCharacter;
			Account.charGrps.Add(iCharGrp);
			return kCharacter;
		}

		// Each part rises to the level asked for the GoldPrice of every Upgrade step it passes.
		public void EFItemEnchant(LD.EFItemEnchant.Req req, LD.EFItemEnchant.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			long lCost = 0;
			foreach (LD.EFItemEnchant.item kItem in req.items)
			{
				for (int iStep = Equip(kCharacter, kItem.parts).level + 1; iStep <= kItem.level; ++iStep)
					lCost += Sum("Upgrade", "UpgradeStep", iStep, "GoldPrice");
			}
			ack.asset = Spend(CURRENCY_TYPE.GOLD, lCost);
			foreach (LD.EFItemEnchant.item kItem in req.items)
				Equip(kCharacter, kItem.parts).level = kItem.level;
			ack.charGrp = req.charGrp;
			ack.items = req.items;
		}

		// The jewel moves from the account's jewels into the part; on a reroll the one it replaces goes back, for the
		// EnchantExchangePrice row of its grade and Shine; a change (INVEN_JEWEL) uses the old one up.
		public void EFJewelEquip(LD.EFJewelEquip.Req req, LD.EFJewelEquip.Ack ack)
		{
			LD.Character kCharacter;
			LD.Jewel kJewel;
			if (kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter) && Account.jewels.TryGetValue(req.itemGid.ToString(), out kJewel))
			{
				LD.Character.Equip kEquip = Equip(kCharacter, req.parts);
				if (req.replaceType == LD.EFJewelEquip.Req.ReplaceType.JEWEL_REROLL && kEquip.jewel != null)
				{
					int iShine = Cell(Single(Rows("EnchantStatus", "Index_Item", kEquip.jewel.idx)), "EnchantStatus", "Shine");
					JsonData kPrice = Rows("EnchantExchangePrice", "Grade", kEquip.jewel.grade).First(kRow => Cell(kRow, "EnchantExchangePrice", "Shine") == iShine);
					ack.asset = Spend(Cell(kPrice, "EnchantExchangePrice", "Exchange_Type"), Cell(kPrice, "EnchantExchangePrice", "Exchange_Count"), Cell(kPrice, "EnchantExchangePrice", "Exchange_Value"));
					Account.jewels[kEquip.jewel.gid.ToString()] = kEquip.jewel;
					ack.swapJewel = kEquip.jewel;
				}
				Account.jewels.Remove(req.itemGid.ToString());
				kEquip.jewel = kJewel;
				ack.jewel = kJewel;
			}
			ack.charGrp = req.charGrp;
			ack.parts = req.parts;
			ack.replaceType = req.replaceType;
			ack.itemGid = req.itemGid;
		}

		static LD.Character.Equip Equip(LD.Character kCharacter, int iParts)
		{
			LD.Character.Equip kEquip;
			if (!kCharacter.items.TryGetValue(iParts.ToString(), out kEquip))
			{
				kEquip = new LD.Character.Equip { grade = 1, level = 1, jewel = new LD.Jewel() };
				kCharacter.items[iParts.ToString()] = kEquip;
			}
			return kEquip;
		}
		#endregion

		#region 영웅, 장비, 제작
		// The account's slots of a kind grow by the first Goods row of its expansion category (spirits 55, jewels
		// JEWEL_INVENTORY_ADD): its Price_Max of Currency is paid and Count_Max slots added.
		public void EFInventoryAdd(LD.EFInventoryAdd.Req req, LD.EFInventoryAdd.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Category", req.type == INVEN_ADD_TYPE.SPIRIT ? 55 : GOODS_CATEGORY.JEWEL_INVENTORY_ADD))
			{
				ack.asset = Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")]);
				int iCount = (int)kGoods[Column("Goods", "Count_Max")];
				ack.size = req.type == INVEN_ADD_TYPE.SPIRIT ? Account.limit.spirit += iCount : Account.limit.jewel += iCount;
				return;
			}
			throw new Refused("server_error");
		}

		// Soul stones of other heroes go into the target: each NeedTransCount of the target's Char_List row taken from a
		// hero gives it TransValue.
		public void EFCharacterSoulEx(LD.EFCharacterSoulEx.Req req, LD.EFCharacterSoulEx.Ack ack)
		{
			JsonData kRow = Single(Rows("Char_List", "Evolution_Group_Index", req.charGrpTo));
			int iNeed = (int)kRow[Column("Char_List", "NeedTransCount")], iGain = 0;
			if ((int)kRow[Column("Char_List", "Transable")] == 0 || iNeed <= 0)
				throw new Refused("Absorb_Cant");
			foreach (LD.EFCharacterSoulEx.SoulItem kFrom in req.charGrpFrom)
			{
				ack.charGrpFrom.Add(Spend(CURRENCY_TYPE.SOUL_STONE, kFrom.count, kFrom.charGrp));
				iGain += kFrom.count / iNeed * (int)kRow[Column("Char_List", "TransValue")];
			}
			ack.charGrpTo = Gain(CURRENCY_TYPE.SOUL_STONE, iGain, req.charGrpTo);
		}

		// A part evolves one grade: the Material of its Equipment_Improvement row (the hero's Attribute and Position, the
		// part, its grade) is used up.
		public void EFItemEvol(LD.EFItemEvol.Req req, LD.EFItemEvol.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			LD.Character.Equip kEquip = Equip(kCharacter, req.parts);
			ack.materials = SpendItems(Single(Improvement(req.charGrp, req.parts, kEquip.grade)), "Equipment_Improvement");
			ack.charGrp = req.charGrp;
			ack.parts = req.parts;
			ack.grade = ++kEquip.grade;
		}

		// The hero's equipment advance rises one step once every part has reached the grade after it.
		public void EFItemAdvance(LD.EFItemAdvance.Req req, LD.EFItemAdvance.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			foreach (JsonData kParts in Rows("Char_BasicParts", "Value2", req.charGrp))
				if (Equip(kCharacter, (int)kParts[Column("Char_BasicParts", "PartsCategory")]).grade <= kCharacter.itemAdvance)
					throw new Refused("Item_Need_Craft");
			ack.charGrp = req.charGrp;
			ack.itemAdvance = ++kCharacter.itemAdvance;
		}

		// count of an item made from its Materials_Improvement row: its Gold and each Material, count times.
		public void EFItemMake(LD.EFItemMake.Req req, LD.EFItemMake.Ack ack)
		{
			JsonData kRow = Single(Rows("Materials_Improvement", "ItemID", req.itemId));
			Need(CURRENCY_TYPE.GOLD, (int)kRow[Column("Materials_Improvement", "Gold")] * req.count);
			ack.costs = SpendItems(kRow, "Materials_Improvement", req.count);
			ack.asset = Spend(CURRENCY_TYPE.GOLD, (int)kRow[Column("Materials_Improvement", "Gold")] * req.count);
			LD.Asset kGain = Gain(CURRENCY_TYPE.ITEM, req.count, req.itemId);
			ack.gain = new LD.GameReward.CItem { idx = (int)req.itemId, gain = req.count, count = kGain.remain };
		}

		// The quick craft: count of an item made as EFItemMake makes it, what it lacks of each material made first the
		// same way (the game's Util.SetFastEvolMaterialList); the Gold of every craft is checked before anything is spent.
		public void EFItemAutoMake(LD.EFItemAutoMake.Req req, LD.EFItemAutoMake.Ack ack)
		{
			List<KeyValuePair<long, int>> ltCrafts = new List<KeyValuePair<long, int>>();
			ack.asset = Craft(ltCrafts, Plan(req.itemId, req.count, new Dictionary<long, long>(), ltCrafts), ack.costs);
			ack.gain = new LD.GameReward.CItem { idx = (int)req.itemId, gain = req.count, count = (int)Held(CURRENCY_TYPE.ITEM, req.itemId) };
		}

		// The quick evolve: the materials the part's Equipment_Improvement row lacks made as the quick craft makes them,
		// then the part evolves as EFItemEvol does it.
		public void EFItemAutoEvol(LD.EFItemAutoEvol.Req req, LD.EFItemAutoEvol.Ack ack)
		{
			LD.Character.Equip kEquip = Equip(kData.characters[req.charGrp.ToString()], req.parts);
			JsonData kRow = Single(Improvement(req.charGrp, req.parts, kEquip.grade));
			JsonData kMaterial = kRow[Column(strImprovement, "Material")];
			Dictionary<long, long> dicHeld = new Dictionary<long, long>();
			List<KeyValuePair<long, int>> ltCrafts = new List<KeyValuePair<long, int>>();
			long lGold = 0;
			foreach (string strItem in kMaterial.Keys)
				lGold += PlanShort(long.Parse(strItem), (int)kMaterial[strItem], dicHeld, ltCrafts);
			ack.asset = Craft(ltCrafts, lGold, ack.costs);
			ack.materials = SpendItems(kRow, strImprovement);
			ack.gain = ack.materials[0];
			ack.charGrp = req.charGrp;
			ack.parts = req.parts;
			ack.grade = ++kEquip.grade;
		}

		// What is short of iNeed of an item (counted in dicHeld) planned as crafts; their gold.
		long PlanShort(long lItem, int iNeed, Dictionary<long, long> dicHeld, List<KeyValuePair<long, int>> ltCrafts)
		{
			if (!dicHeld.ContainsKey(lItem))
				dicHeld[lItem] = Held(CURRENCY_TYPE.ITEM, lItem);
			long lGold = dicHeld[lItem] < iNeed ? Plan(lItem, (int)(iNeed - dicHeld[lItem]), dicHeld, ltCrafts) : 0;
			dicHeld[lItem] -= iNeed;
			return lGold;
		}

		// iCount crafts of an item from its Materials_Improvement row, after those its materials need (refused when an
		// item short has no row); their gold.
		long Plan(long lItem, int iCount, Dictionary<long, long> dicHeld, List<KeyValuePair<long, int>> ltCrafts)
		{
			JsonData kRow = null;
			foreach (JsonData kFound in Rows("Materials_Improvement", "ItemID", lItem))
				kRow = kFound;
			if (kRow == null)
				throw new Refused("Not_Enough_Capital");
			JsonData kMaterial = kRow[Column("Materials_Improvement", "Material")];
			long lGold = (long)Cell(kRow, "Materials_Improvement", "Gold") * iCount;
			foreach (string strItem in kMaterial.Keys)
				lGold += PlanShort(long.Parse(strItem), (int)kMaterial[strItem] * iCount, dicHeld, ltCrafts);
			ltCrafts.Add(new KeyValuePair<long, int>(lItem, iCount));
			dicHeld[lItem] = (dicHeld.ContainsKey(lItem) ? dicHeld[lItem] : Held(CURRENCY_TYPE.ITEM, lItem)) + iCount;
			return lGold;
		}

		// The planned crafts made in order once their gold is held: materials used up (what is left in ltLeft), items gained.
		LD.Asset Craft(List<KeyValuePair<long, int>> ltCrafts, long lGold, List<LD.GameReward.CItem> ltLeft)
		{
			Need(CURRENCY_TYPE.GOLD, lGold);
			foreach (KeyValuePair<long, int> kCraft in ltCrafts)
			{
				ltLeft.AddRange(SpendItems(Single(Rows("Materials_Improvement", "ItemID", kCraft.Key)), "Materials_Improvement", kCraft.Value));
				Gain(CURRENCY_TYPE.ITEM, kCraft.Value, kCraft.Key);
			}
			return Spend(CURRENCY_TYPE.GOLD, lGold);
		}

		// The Equipment_Improvement rows of the hero's Attribute and Position (its Char_List row) for a part and grade.
		IEnumerable<JsonData> Improvement(int iCharGrp, int iParts, int iGrade)
		{
			JsonData kChar = Single(Rows("Char_List", "Evolution_Group_Index", iCharGrp));
			foreach (JsonData kRow in Rows("Equipment_Improvement", "Attribute", (int)kChar[Column("Char_List", "Attribute")]))
				if ((int)kRow[Column(strImprovement, "Position")] == (int)kChar[Column("Char_List", "Position")] && (int)kRow[Column(strImprovement, "Parts")] == iParts && (int)kRow[Column(strImprovement, "Grade")] == iGrade)
					yield return kRow;
		}

		const string strImprovement = "Equipment_Improvement";

		// Uses up the row's Material (item ID: count), refusing when one is short; what is left of each, as acks send it.
		List<LD.GameReward.CItem> SpendItems(JsonData kRow, string strSheet, int iTimes = 1)
		{
			JsonData kMaterial = kRow[Column(strSheet, "Material")];
			foreach (string strItem in kMaterial.Keys)
				Need(CURRENCY_TYPE.ITEM, (int)kMaterial[strItem] * iTimes, long.Parse(strItem));
			List<LD.GameReward.CItem> ltLeft = new List<LD.GameReward.CItem>();
			foreach (string strItem in kMaterial.Keys)
			{
				LD.Asset kLeft = Spend(CURRENCY_TYPE.ITEM, (int)kMaterial[strItem] * iTimes, long.Parse(strItem));
				ltLeft.Add(new LD.GameReward.CItem { idx = kLeft.value, gain = -kLeft.count, count = kLeft.remain });
			}
			return ltLeft;
		}

		// The one row a lookup must find; a request naming none fails.
		static JsonData Single(IEnumerable<JsonData> rows)
		{
			foreach (JsonData kRow in rows)
				return kRow;
			throw new Refused("server_error");
		}
		#endregion

		#region 보석, 정령, 수련 슬롯
		// A jewel in a hero's part takes the jewels named, as an inventory jewel does (EFJewelEnchantInInven).
		public void EFJewelEnchant(LD.EFJewelEnchant.Req req, LD.EFJewelEnchant.Ack ack)
		{
			LD.Jewel kJewel = Equip(kData.characters[req.charGrp.ToString()], req.parts).jewel;
			ack.asset = BurnJewels(kJewel, req.itemGids);
			ack.charGrp = req.charGrp;
			ack.parts = req.parts;
			ack.itemGids = req.itemGids;
			ack.jewel = kJewel;
		}

		// An inventory jewel rises one grade at level 0 for the NeedGold of the next grade's first EnchantExp row.
		public void EFJewelEvolInInven(LD.EFJewelEvolInInven.Req req, LD.EFJewelEvolInInven.Ack ack)
		{
			LD.Jewel kJewel = Account.jewels[req.target.ToString()];
			ack.asset = Spend(CURRENCY_TYPE.GOLD, (int)Single(EnchantExp(new LD.Jewel { grade = kJewel.grade + 1 }))[Column("EnchantExp", "NeedGold")]);
			kJewel.grade++;
			kJewel.level = 0;
			ack.target = req.target;
			ack.jewel = kJewel;
		}

		// An inventory jewel shines (JEWEL_STATE.SHINE: its EnchantStatus ShineLink row) for the first goods row of category 45.
		public void EFJewelPromotionInInven(LD.EFJewelPromotionInInven.Req req, LD.EFJewelPromotionInInven.Ack ack)
		{
			LD.Jewel kJewel = Account.jewels[req.target.ToString()];
			JsonData kGoods = Single(Rows("Goods", "Category", 45));
			ack.asset = Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")]);
			kJewel.idx = (int)Single(Rows("EnchantStatus", "Index_Item", kJewel.idx))[Column("EnchantStatus", "ShineLink")];
			ack.jewel = kJewel;
		}

		// The trees of the JewelTree rows as the game reads them: "idx,type,level,count,enable,date" (date in Unix seconds);
		// one the account has not planted is at level 1, not enabled (the game keeps each listed tree and fills it on a buy).
		public void EFJewelTreeInfo(LD.EFJewelTreeInfo.Req req, LD.EFJewelTreeInfo.Ack ack)
		{
			foreach (JsonData kRow in kGameData["JewelTree"]["rows"])
			{
				LD.JewelTree kTree = JewelTree(Cell(kRow, "JewelTree", "Index"));
				ack._list.Add(string.Join(",", kTree.idx, kTree.type, kTree.level, kTree.count, kTree.enable, (long)(kTree.date - new DateTime(1970, 1, 1)).TotalSeconds));
			}
		}

		// A tree is planted for its row's Price_Value of Price_Curency when the account meets its level and VIP needs (a
		// guild's tree opens through the guild); it starts growing.
		public void EFJewelTreeBuy(LD.EFJewelTreeBuy.Req req, LD.EFJewelTreeBuy.Ack ack)
		{
			JsonData kRow = Single(Rows("JewelTree", "Index", req.idx));
			LD.JewelTree kTree = JewelTree(req.idx);
			if (kTree.enable != 0 || Cell(kRow, "JewelTree", "OpenNeedGuild") == 1 || Cell(kRow, "JewelTree", "OpenNeedLevel") > Account.level || Cell(kRow, "JewelTree", "OpenNeedVIPGrade") > Account.vip.grade)
				throw new Refused("server_error");
			ack.asset = Spend(Cell(kRow, "JewelTree", "Price_Curency"), Cell(kRow, "JewelTree", "Price_Value"));
			kTree.enable = 1;
			kTree.date = DateTime.Now.AddMinutes(JewelTreePrices().Last().Item1);
			Account.jewelTrees[req.idx] = kTree;
			ack.idx = kTree.idx; ack.type = kTree.type; ack.level = kTree.level; ack.count = kTree.count; ack.enable = kTree.enable; ack.date = kTree.date;
		}

		// A grown tree is harvested.
		public void EFJewelTreeHarvest(LD.EFJewelTreeHarvest.Req req, LD.EFJewelTreeHarvest.Ack ack)
		{
			LD.JewelTree kTree = JewelTree(req.idx);
			if (kTree.enable == 0 || kTree.date > DateTime.Now)
				throw new Refused("server_error");
			HarvestJewelTree(kTree, ack.rewards);
			ack.idx = kTree.idx; ack.type = kTree.type; ack.level = kTree.level; ack.count = kTree.count; ack.date = kTree.date;
		}

		// A growing tree is harvested at once for the price of its time left, as the game shows it: the JewelTreePrice row
		// of the minutes left (the last but one past them), its TimePrice of the tree's type, in the currency of the
		// JEWEL_TREE_SPEED goods of that type.
		public void EFJewelTreeHarvestFast(LD.EFJewelTreeHarvestFast.Req req, LD.EFJewelTreeHarvestFast.Ack ack)
		{
			LD.JewelTree kTree = JewelTree(req.idx);
			if (kTree.enable == 0)
				throw new Refused("server_error");
			List<Tuple<int, int, int>> ltPrices = JewelTreePrices();
			int iMinutes = (int)Math.Round(Math.Max(0, (kTree.date - DateTime.Now).TotalSeconds)) / 60;
			Tuple<int, int, int> kPrice = ltPrices.Take(ltPrices.Count - 1).Last(kStep => kStep.Item1 <= iMinutes);
			JsonData kGoods = Single(Rows("Goods", "ID", (int)RowDataContainer.Goods.GoodsID.JEWEL_TREE_SPEED_0 + kTree.type));
			ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), kTree.type == JEWELTREE_TYPE.NORMAL ? kPrice.Item2 : kPrice.Item3);
			HarvestJewelTree(kTree, ack.rewards);
			ack.idx = kTree.idx; ack.type = kTree.type; ack.level = kTree.level; ack.count = kTree.count; ack.date = kTree.date;
		}

		readonly Random kTreeRandom = new Random();
		long lJewelGid = 7000;

		// The account's tree of a JewelTree row, or one not planted yet.
		LD.JewelTree JewelTree(int iIdx)
		{
			LD.JewelTree kTree;
			if (!Account.jewelTrees.TryGetValue(iIdx, out kTree))
				kTree = new LD.JewelTree { idx = iIdx, type = Cell(Single(Rows("JewelTree", "Index", iIdx)), "JewelTree", "JewelTreeType"), level = 1, date = DateTime.Now };
			return kTree;
		}

		// The JewelTreePrice rows as (TimeInterval minutes, TimePrice_Normal, TimePrice_Rare) by TimeInterval: the last one
		// is where the prices end, the time a tree takes to grow.
		List<Tuple<int, int, int>> JewelTreePrices()
		{
			return kGameData["JewelTreePrice"]["rows"].Cast<JsonData>().Select(kRow => Tuple.Create(Cell(kRow, "JewelTreePrice", "TimeInterval"), Cell(kRow, "JewelTreePrice", "TimePrice_Normal"), Cell(kRow, "JewelTreePrice", "TimePrice_Rare"))).OrderBy(kStep => kStep.Item1).ToList();
		}

		// A harvest: HarvestValue_Min to _Max jewels of the tree's JewelTreeLevel row, each shining (ShineHarvest, else
		// NormalHarvest) at the tree's ShineHarvestRate raised by the level's (both in 1/10000, as the tree's info shows
		// it); the jewels count towards the next level's NeedHarvestValue, and the tree grows again.
		void HarvestJewelTree(LD.JewelTree kTree, LD.GameReward kReward)
		{
			JsonData kLevel = Rows("JewelTreeLevel", "Level", kTree.level).First(kRow => Cell(kRow, "JewelTreeLevel", "TreeType") == kTree.type);
			float fShine = Cell(Single(Rows("JewelTree", "Index", kTree.idx)), "JewelTree", "ShineHarvestRate") / 10000f * (1f + Cell(kLevel, "JewelTreeLevel", "ShineHarvestRate") / 10000f);
			int iCount = kTreeRandom.Next(Cell(kLevel, "JewelTreeLevel", "HarvestValue_Min"), Cell(kLevel, "JewelTreeLevel", "HarvestValue_Max") + 1);
			for (int i = 0; i < iCount; i++)
			{
				int iItem = Cell(kLevel, "JewelTreeLevel", kTreeRandom.NextDouble() < fShine ? "ShineHarvest" : "NormalHarvest");
				LD.Jewel kJewel = new LD.Jewel { gid = ++lJewelGid, idx = iItem, grade = Cell(Single(Rows("EnchantStatus", "Index_Item", iItem)), "EnchantStatus", "Grade") };
				Account.jewels[kJewel.gid.ToString()] = kJewel;
				kReward.jewels.Add(kJewel);
			}
			kTree.count += iCount;
			if (Rows("JewelTreeLevel", "Level", kTree.level + 1).Any(kRow => Cell(kRow, "JewelTreeLevel", "TreeType") == kTree.type && kTree.count >= Cell(kRow, "JewelTreeLevel", "NeedHarvestValue")))
				kTree.level++;
			kTree.date = DateTime.Now.AddMinutes(JewelTreePrices().Last().Item1);
		}

		// The EnchantExp rows of a jewel's grade and level.
		IEnumerable<JsonData> EnchantExp(LD.Jewel kJewel)
		{
			foreach (JsonData kRow in Rows("EnchantExp", "Grade", kJewel.grade))
				if ((int)kRow[Column("EnchantExp", "Upgrade")] == kJewel.level)
					yield return kRow;
		}

		// A spirit goes from the account onto the hero (delSpiritGid: the one the game takes out of the inventory); one it
		// replaces is gone, or with the paid swap (replaceType 2, the SpiritExchangePrice row of its grade and level) back
		// in the inventory (spirit), as SpiritEquipAck reads it.
		public void EFSpiritEquip(LD.EFSpiritEquip.Req req, LD.EFSpiritEquip.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			if (req.replaceType == 2)
			{
				JsonData kPrice = Rows("SpiritExchangePrice", "Grade", Cell(Single(Rows("Spirit", "Spirit_ID", kCharacter.spirit.idx)), "Spirit", "Grade")).First(kRow => Cell(kRow, "SpiritExchangePrice", "Level") == kCharacter.spirit.level);
				ack.asset.Add(Spend(Cell(kPrice, "SpiritExchangePrice", "Exchange_Type"), Cell(kPrice, "SpiritExchangePrice", "Exchange_Count"), Cell(kPrice, "SpiritExchangePrice", "Exchange_Value")));
				Account.spirits[kCharacter.spirit.gid.ToString()] = ack.spirit = kCharacter.spirit;
			}
			kCharacter.spirit = Account.spirits[req.spiritGid.ToString()];
			Account.spirits.Remove(req.spiritGid.ToString());
			ack.delSpiritGid = req.spiritGid;
			ack.replaceType = req.replaceType;
			ack.character = kCharacter;
		}

		// The hero's spirit takes the exp of the spirits named (used up), as an inventory spirit does (EFSpiritLvlUp).
		public void EFSpiritEquipLvlUp(LD.EFSpiritEquipLvlUp.Req req, LD.EFSpiritEquipLvlUp.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			BurnSpirits(kCharacter.spirit, req.burnSpirits);
			ack.character = kCharacter;
			ack.burnSpirits = req.burnSpirits;
		}

		// A training slot opens at level 1 for the TRAINING_SLOT goods row whose ID is the slot.
		public void EFTrainingSlotAdd(LD.EFTrainingSlotAdd.Req req, LD.EFTrainingSlotAdd.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Category", GOODS_CATEGORY.TRAINING_SLOT))
			{
				if ((int)kGoods[Column("Goods", "ID")] != req.slot)
					continue;
				ack.asset = Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Min")]);
				Account.trainings[req.slot.ToString()] = ack.slot = new LD.Account.Training { idx = req.slot, level = 1 };
				return;
			}
			throw new Refused("server_error");
		}

		// A training slot rises one level for the Upgrade_Price in Currency_Type of the Training row of the next level.
		public void EFTrainingLvlUp(LD.EFTrainingLvlUp.Req req, LD.EFTrainingLvlUp.Ack ack)
		{
			LD.Account.Training kTraining = Account.trainings[req.slot.ToString()];
			JsonData kRow = Single(Rows("Training", "Level", kTraining.level + 1));
			ack.asset = Spend((int)kRow[Column("Training", "Currency_Type")], (int)kRow[Column("Training", "Upgrade_Price")]);
			ack.level = ++kTraining.level;
		}

		// Training tickets bought: the first goods row of TRAINING_TICKET costs Price_Min of its Currency raised by the
		// PRICE_RATE row of the buy (as TrainingListItem prices it) for Count_Max tickets, while the VIP counter of that
		// category has buys left today.
		public void EFTrainBuyTicket(LD.EFTrainBuyTicket.Req req, LD.EFTrainBuyTicket.Ack ack)
		{
			LD.AckBase.VIP.Item kVip;
			if (!Account.vip.items.TryGetValue(GOODS_CATEGORY.TRAINING_TICKET.ToString(), out kVip) || kVip.remain <= 0)
				throw new Refused("TrainningTicket_cannot_buy");
			JsonData kGoods = Rows("Goods", "Category", GOODS_CATEGORY.TRAINING_TICKET).First(), kRate = Rows("PRICE_RATE", "Buy_Count", kVip.count + 1).FirstOrDefault();
			int iPrice = Cell(kGoods, "Goods", "Price_Min");
			ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), iPrice + (kRate == null ? 0 : (int)(iPrice * (Cell(kRate, "PRICE_RATE", "Training_Ticket_Rate") / 10000f))));
			GainReward(CURRENCY_TYPE.TRAINING_TICKET, Cell(kGoods, "Goods", "Count_Max"), 0, ack.rewards);
			kVip.count++;
			kVip.remain--;
			ack.vip = kVip;
		}

		// Tickets spent on training slots: each gives the slot's hero the Training_Ticket_EXP of the slot's level.
		public void EFTrainSkipExp(LD.EFTrainSkipExp.Req req, LD.EFTrainSkipExp.Ack ack)
		{
			int iCount = 0;
			foreach (LD.EFTrainSkipExp.Req.SkipInfo kSkip in req.skipInfo)
				iCount += kSkip.count;
			ack.asset = Spend(CURRENCY_TYPE.TRAINING_TICKET, iCount);
			foreach (LD.EFTrainSkipExp.Req.SkipInfo kSkip in req.skipInfo)
			{
				LD.Account.Training kTraining = Account.trainings[kSkip.idx.ToString()];
				LD.Character kCharacter = kData.characters[kTraining.charGrp.ToString()];
				TrainExp(kCharacter, (long)Cell(Single(Rows("Training", "Level", kTraining.level)), "Training", "Training_Ticket_EXP") * kSkip.count);
				ack.results.Add(new LD.EFTrainSkipExp.Ack.TrainResult { idx = kSkip.idx, character = new LD.EFTrainGainExp.Ack.Character { charGrp = kCharacter.charGrp, level = kCharacter.level, exp = (int)kCharacter.exp, date = kTraining.date, next = kTraining.next } });
			}
		}
		#endregion

		#region 수련
		// The heroes in the training slots, keyed by slot, with the exp earned since the slot's date as MainPanel
		// reckons it (seconds / Training_EXP_Period * Training_EXP of the slot's level); the level follows Char_EXP's
		// AccEXP up to the account's level.
		public void EFTrainGainExp(LD.EFTrainGainExp.Req req, LD.EFTrainGainExp.Ack ack)
		{
			ack.characters = new Dictionary<string, LD.EFTrainGainExp.Ack.Character>();
			LD.Character kCharacter;
			foreach (LD.Account.Training kTraining in Account.trainings.Values)
			{
				if (!kData.characters.TryGetValue(kTraining.charGrp.ToString(), out kCharacter))
					continue;
				long lGain = 0;
				foreach (JsonData kRow in Rows("Training", "Level", kTraining.level))
					lGain = TrainExp(kCharacter, (int)((DateTime.Now - kTraining.date).TotalSeconds / Cell(kRow, "Training", "Training_EXP_Period") * Cell(kRow, "Training", "Training_EXP")));
				kTraining.date = DateTime.Now;
				ack.characters[kTraining.idx.ToString()] = new LD.EFTrainGainExp.Ack.Character { charGrp = kCharacter.charGrp, level = kCharacter.level, exp = (int)kCharacter.exp, gainExp = (int)lGain, date = kTraining.date, next = kTraining.next };
			}
		}

		// Training exp to a hero: the level follows Char_EXP's AccEXP up to the account's level, where the exp stops at
		// the next level's AccEXP (as TrainingListItem stops there). The exp gained.
		long TrainExp(LD.Character kCharacter, long lExp)
		{
			long lBefore = kCharacter.exp;
			kCharacter.exp += lExp;
			while (kCharacter.level < Account.level && AccExp(kCharacter, kCharacter.level + 1) >= 0 && kCharacter.exp >= AccExp(kCharacter, kCharacter.level + 1))
				kCharacter.level++;
			if (kCharacter.level == Account.level && AccExp(kCharacter, kCharacter.level + 1) >= 0)
				kCharacter.exp = Math.Min(kCharacter.exp, AccExp(kCharacter, kCharacter.level + 1));
			return kCharacter.exp - lBefore;
		}

		// Char_EXP's AccEXP of a level in the character's EXPGroup (Char_List); -1 when the table has no such level.
		long AccExp(LD.Character kCharacter, int iLevel)
		{
			foreach (JsonData kChar in Rows("Char_List", "Evolution_Group_Index", kCharacter.charGrp))
				foreach (JsonData kRow in Rows("Char_EXP", "EXPGroup", Cell(kChar, "Char_List", "EXPGroup")))
					if (Cell(kRow, "Char_EXP", "Level") == iLevel)
						return Cell(kRow, "Char_EXP", "AccEXP");
			return -1;
		}

		// The hero goes into the slot; a slot not open (the locked guild slot 99) or a hero not held changes nothing.
		public void EFTrainSetSlot(LD.EFTrainSetSlot.Req req, LD.EFTrainSetSlot.Ack ack)
		{
			LD.Account.Training kTraining;
			LD.Character kCharacter;
			if (Account.trainings.TryGetValue(req.idx.ToString(), out kTraining) && kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter))
			{
				kTraining.charGrp = req.charGrp;
				kTraining.date = DateTime.Now;
				ack.character = new LD.EFTrainSetSlot.Ack.Character { charGrp = kCharacter.charGrp, level = kCharacter.level, exp = (int)kCharacter.exp };
			}
			ack.training = kTraining;
		}
		#endregion

		#region 보석
		// The jewels named are used up for the NeedUpgradeGold of their EnchantExp rows (by their grade and level);
		// their Point is the target's exp, and its level the last Upgrade of its grade whose Accum_Need_Exp it reaches.
		public void EFJewelEnchantInInven(LD.EFJewelEnchantInInven.Req req, LD.EFJewelEnchantInInven.Ack ack)
		{
			LD.Jewel kTarget = Account.jewels[req.target.ToString()];
			ack.asset = BurnJewels(kTarget, req.itemGids);
			ack.jewel = kTarget;
			ack.itemGids = req.itemGids;
		}
		LD.Asset BurnJewels(LD.Jewel kTarget, List<long> ltBurn)
		{
			long lGold = 0, lExp = 0;
			foreach (long lGid in ltBurn)
			{
				LD.Jewel kJewel = Account.jewels[lGid.ToString()];
				foreach (JsonData kRow in Rows("EnchantExp", "Grade", kJewel.grade))
				{
					lGold += Cell(kRow, "EnchantExp", "Upgrade") == kJewel.level ? Cell(kRow, "EnchantExp", "NeedUpgradeGold") : 0;
					lExp += Cell(kRow, "EnchantExp", "Upgrade") == kJewel.level ? Cell(kRow, "EnchantExp", "Point") : 0;
				}
			}
			LD.Asset kAsset = Spend(CURRENCY_TYPE.GOLD, lGold);
			foreach (long lGid in ltBurn)
				Account.jewels.Remove(lGid.ToString());
			kTarget.exp += lExp;
			foreach (JsonData kRow in Rows("EnchantExp", "Grade", kTarget.grade))
			{
				if (kTarget.exp >= Cell(kRow, "EnchantExp", "Accum_Need_Exp"))
					kTarget.level = Math.Max(kTarget.level, Cell(kRow, "EnchantExp", "Upgrade"));
			}
			return kAsset;
		}

		// Carving: the stats marked 1 are drawn again from the EnchantAbility rows of the jewel's EnchantStatus
		// group (by StatusRate), for the category 46 goods row whose place by ID is the count of stats kept.
		public void EFJewelCarveInInven(LD.EFJewelCarveInInven.Req req, LD.EFJewelCarveInInven.Ack ack)
		{
			ack.jewel = Account.jewels[req.target.ToString()];
			ack.asset = CarveJewel(ack.jewel, req.stats);
		}
		public void EFJewelCarve(LD.EFJewelCarve.Req req, LD.EFJewelCarve.Ack ack)
		{
			ack.jewel = Equip(kData.characters[req.charGrp.ToString()], req.parts).jewel;
			ack.asset = CarveJewel(ack.jewel, req.stats);
			ack.charGrp = req.charGrp;
			ack.parts = req.parts;
		}
		LD.Asset CarveJewel(LD.Jewel kJewel, List<int> ltStats)
		{
			int iKept = ltStats.Count(i => i == 0);
			JsonData kGoods = Rows("Goods", "Category", 46).OrderBy(kRow => Cell(kRow, "Goods", "ID")).ElementAt(iKept);
			LD.Asset kAsset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max"));
			List<JsonData> ltAbilities = Rows("EnchantAbility", "EnchantAbility_Group", Cell(Single(Rows("EnchantStatus", "Index_Item", kJewel.idx)), "EnchantStatus", "EnchantAbility")).ToList();
			for (int i = 0; i < ltStats.Count; ++i)
			{
				if (ltStats[i] == 0)
					continue;
				kJewel.stats[i] = Cell(Drawn(ltAbilities, "EnchantAbility", "StatusRate", kTreeRandom), "EnchantAbility", "Index");
			}
			return kAsset;
		}

		// One of the rows, drawn by its rate column (a row's chance is its rate over the rows' sum).
		JsonData Drawn(List<JsonData> ltRows, string strSheet, string strRate, Random kRandom)
		{
			int iDraw = kRandom.Next(ltRows.Sum(kRow => Cell(kRow, strSheet, strRate)));
			return ltRows.First(kRow => (iDraw -= Cell(kRow, strSheet, strRate)) < 0);
		}

		// Transcendence: the jewel rises one super grade for the shining jewels named, which are used up (the
		// screen asks for the next grade's EnchantStatusSuper row: its NeedShine shining jewels, its NeedAccountLevel).
		public void EFJewelTranscendenceInInven(LD.EFJewelTranscendenceInInven.Req req, LD.EFJewelTranscendenceInInven.Ack ack)
		{
			ack.jewel = Transcend(Account.jewels[req.target.ToString()], req.itemGids);
			ack.itemGids = req.itemGids;
		}
		public void EFJewelTranscendence(LD.EFJewelTranscendence.Req req, LD.EFJewelTranscendence.Ack ack)
		{
			ack.jewel = Transcend(Equip(kData.characters[req.charGrp.ToString()], req.parts).jewel, req.itemGids);
			ack.itemGids = req.itemGids;
			ack.charGrp = req.charGrp;
			ack.parts = req.parts;
		}
		LD.Jewel Transcend(LD.Jewel kJewel, List<long> ltBurn)
		{
			foreach (long lGid in ltBurn)
				Account.jewels.Remove(lGid.ToString());
			kJewel.superGrade++;
			return kJewel;
		}
		#endregion

		#region 정령
		// The spirits named (the account's own) are used up: the Give_Exp of each at its level (Spirit_Level of its
		// Spirit's ExpGroup) is the spirit's exp, and its level the last Spirit_level whose Accum_Need_Exp it reaches.
		public void EFSpiritLvlUp(LD.EFSpiritLvlUp.Req req, LD.EFSpiritLvlUp.Ack ack)
		{
			LD.Spirit kTarget = Account.spirits[req.spiritGid.ToString()];
			BurnSpirits(kTarget, req.burnSpirits);
			ack.spirit = kTarget;
			ack.burnSpirits = req.burnSpirits;
		}
		void BurnSpirits(LD.Spirit kTarget, List<long> ltBurn)
		{
			foreach (long lGid in ltBurn)
			{
				LD.Spirit kSpirit = Account.spirits[lGid.ToString()];
				foreach (JsonData kRow in SpiritLevels(kSpirit))
					kTarget.exp += Cell(kRow, "Spirit_Level", "Spirit_level") == kSpirit.level ? Cell(kRow, "Spirit_Level", "Give_Exp") : 0;
			}
			foreach (long lGid in ltBurn)
				Account.spirits.Remove(lGid.ToString());
			foreach (JsonData kRow in SpiritLevels(kTarget))
			{
				if (kTarget.exp >= Cell(kRow, "Spirit_Level", "Accum_Need_Exp"))
					kTarget.level = Math.Max(kTarget.level, Cell(kRow, "Spirit_Level", "Spirit_level"));
			}
		}
		IEnumerable<JsonData> SpiritLevels(LD.Spirit kSpirit)
		{
			foreach (JsonData kTable in Rows("Spirit", "Spirit_ID", kSpirit.idx))
				foreach (JsonData kRow in Rows("Spirit_Level", "ExpGroup", Cell(kTable, "Spirit", "ExpGroup")))
					yield return kRow;
		}
		#endregion

		#region 일일 임무, 업적
		public void EFDailyQuestList(LD.EFDailyQuestList.Req req, LD.EFDailyQuestList.Ack ack)
		{
			ack.resetDate = DateTime.Today;
			ack.maxCount = kData.dailyQuests.Count;
			ack._dailyQuests = kData.dailyQuests;
		}

		// An achieved quest (state 1) asked for becomes rewarded (state 2) and pays the RewardID of its DailyQuestReward
		// row (by its DailyReward; the guild row, Type 1, as QuestManager picks it: for a clan member of grade 3 or less).
		// A claim with none of them achieved (one taken already) is refused as no longer available.
		public void EFDailyQuestReward(LD.EFDailyQuestReward.Req req, LD.EFDailyQuestReward.Ack ack)
		{
			bool bGuild = Account.joinClan.level > 0 && Account.joinClan.grade <= 3;
			for (int i = 0; i < kData.dailyQuests.Count; ++i)
			{
				LD.DailyQuest kQuest = new LD.DailyQuest(kData.dailyQuests[i]);
				if (kQuest.state == 1 && req.idxList.Contains(kQuest.idx))
				{
					kData.dailyQuests[i] = kQuest.idx + ",2," + kQuest.value;
					ack.idxList.Add(kQuest.idx);
					List<JsonData> ltRewards = new List<JsonData>();
					foreach (JsonData kQuestRow in Rows("DailyQuest", "Index", kQuest.idx))
						ltRewards.AddRange(Rows("DailyQuestReward", "DailyReward", Cell(kQuestRow, "DailyQuest", "DailyReward")));
					JsonData kReward = ltRewards.Count == 1 ? ltRewards[0] : ltRewards.Find(kRow => (Cell(kRow, "DailyQuestReward", "Type") == 1) == bGuild);
					if (kReward != null)
						PayReward(Cell(kReward, "DailyQuestReward", "RewardID"), ack.reward);
				}
			}
			if (ack.idxList.Count == 0)
				throw new Refused("Not_Available_Anymore");
			ack.vip.grade = Account.vip.grade;
			ack.vip.points = Account.vip.points;
		}

		// The day's first list marks today in each running login event of the CDN (category 1, type1 1: the
		// attendance): one more day attended, that day's rewards sent to the gift box, named by the event's title (its text
		// in the login's language).
		public void EFEventList(LD.EFEventList.Req req, LD.EFEventList.Ack ack)
		{
			foreach (string strIdx in ((IDictionary)kEvents["data"]).Keys)
			{
				JsonData kEvent = kEvents["data"][strIdx];
				if ((int)kEvent["category"] != 1 || (int)kEvent["type1"] != 1 || DateTime.Parse((string)kEvent["date"]["start"]) > DateTime.Now || DateTime.Parse((string)kEvent["date"]["end"]) < DateTime.Now)
					continue;
				LD.EFEventList.Item kItem = kData.events.Find(k => k.idx.ToString() == strIdx);
				if (kItem == null)
					kData.events.Add(kItem = new LD.EFEventList.Item { idx = int.Parse(strIdx) });
				if (kItem.joinDate.Date == DateTime.Today)
					continue;
				kItem.joinDate = DateTime.Now;
				kItem.value++;
				if (!((IDictionary)kEvent["rewards"]).Contains(kItem.value.ToString()))
					continue;
				string strTitle = (string)kEvents["language"][strLanguage][(string)kEvent["title"]];
				LD.EFMailBoxList.Ack.Inbox kGift = new LD.EFMailBoxList.Ack.Inbox { idx = kData.mails.Count == 0 ? 1 : kData.mails.Max(k => k.idx) + 1, category = 2, state = 1, nick = strTitle, context = strTitle, date = DateTime.Now, items = new List<LD.EFMailBoxList.Ack.Inbox.Item>() };
				foreach (JsonData kReward in kEvent["rewards"][kItem.value.ToString()]["iList"])
					kGift.items.Add(new LD.EFMailBoxList.Ack.Inbox.Item { type = (int)kReward["type"], value = (int)kReward["value"], count = (int)kReward["count"] });
				kData.mails.Add(kGift);
			}
			ack.iList = kData.events;
		}

		// The event's reward is taken (state 2): the items of its rewards under the tags asked (the CDN's event.json); the
		// one-time claim of the event list (EventRewardGroup) names no tags (0) and takes every reward the group shows.
		// Only an event done and not yet taken (state 1) pays; another (taken, or not done) is refused as no longer available.
		// The fun event (category 91) is done in state 2: its survey (tags 2) is taken then (state 4), its reward
		// (tags 1) then or after the survey, and ends it (state 3).
		public void EFEventReward(LD.EFEventReward.Req req, LD.EFEventReward.Ack ack)
		{
			LD.EFEventList.Item kEvent = kData.events.Find(kItem => kItem.idx == req.idx);
			bool bFun = kEvent != null && (int)kEvents["data"][req.idx.ToString()]["category"] == 91;
			if (kEvent == null || (bFun ? kEvent.state != 2 && (kEvent.state != 4 || req.tags != 1) : kEvent.state != 1))
				throw new Refused("Not_Available_Anymore");
			JsonData kEventData = kEvents["data"][req.idx.ToString()]["rewards"];
			foreach (string strTags in ((IDictionary)kEventData).Keys)
			{
				if (req.tags != 0 && strTags != req.tags.ToString())
					continue;
				foreach (JsonData kItem in kEventData[strTags]["iList"])
					GainReward((int)kItem["type"], (int)kItem["count"], (int)kItem["value"], ack.rewards);
			}
			kEvent.state = !bFun ? 2 : req.tags == 1 ? 3 : 4;
			ack.item = kEvent;
		}

		public void EFAchieveList(LD.EFAchieveList.Req req, LD.EFAchieveList.Ack ack)
		{
			ack._list = kData.achieves;
		}

		// The named achievement (idx 0: every one) whose Achievement row (MstID, Level) value is reached pays the row's
		// RewardID and moves on to its next level; none reached (one taken already) is refused as no longer available.
		public void EFAchieveReward(LD.EFAchieveReward.Req req, LD.EFAchieveReward.Ack ack)
		{
			for (int i = 0; i < kData.achieves.Count; ++i)
			{
				LD.Achievement kAchieve = new LD.Achievement(kData.achieves[i]);
				if (req.idx != 0 && kAchieve.idx != req.idx)
					continue;
				foreach (JsonData kRow in Rows("Achievement", "MstID", kAchieve.idx))
				{
					if (Cell(kRow, "Achievement", "Level") != kAchieve.level || kAchieve.value < Cell(kRow, "Achievement", "Value"))
						continue;
					PayReward(Cell(kRow, "Achievement", "RewardID"), ack.rewards);
					kData.achieves[i] = kAchieve.idx + "," + (kAchieve.level + 1) + "," + kAchieve.value;
					ack._list.Add(kData.achieves[i]);
				}
			}
			if (ack._list.Count == 0)
				throw new Refused("Not_Available_Anymore");
		}
		#endregion

		#region 상점
		// The weekly box: Table_Shop's WeeklyCharacter rows (the week's hero first, those won marked sold), the same for a
		// week from today.
		public void EFShopGetSoulBoxGoods(LD.EFShopGetSoulBoxGoods.Req req, LD.EFShopGetSoulBoxGoods.Ack ack)
		{
			// A reset (refresh 1) pays the reset Goods row the panel shows (its ResetGoodsIdx in the resource
			// map) and starts a new box, none of its prizes won.
			if (req.refresh == 1)
			{
				foreach (JsonData kGoods in Rows("Goods", "Index", SOUL_BOX_RESET_GOODS))
					ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max"));
			}
			// A box whose every prize is won starts anew for free: the panel asks for it (refresh 0) once the last is received.
			List<int> ltWon;
			if (dicSoulBoxWon.TryGetValue(kData, out ltWon) && (req.refresh == 1 || ltWon.Count >= Rows("WeeklyCharacter", "Event_Type", 1).Count()))
			{
				dicSoulBoxWon.Remove(kData);
				ltWon = null;
			}
			ack.idx = 1;
			ack.startDate = DateTime.Today;
			ack.endDate = DateTime.Today.AddDays(7);
			foreach (JsonData kRow in Rows("WeeklyCharacter", "Event_Type", 1))
				ack.goodsList.Add(new LD.EFShopGetGoods.Ack.Goods { idx = (int)kRow[Column("WeeklyCharacter", "Index")], type = (int)kRow[Column("WeeklyCharacter", "Type")],
					value = (int)kRow[Column("WeeklyCharacter", "Value")], count = (int)kRow[Column("WeeklyCharacter", "Count")],
					sold = ltWon != null && ltWon.Contains((int)kRow[Column("WeeklyCharacter", "Index")]) ? 1 : 0 });
			ack.pickCount = ltWon == null ? 0 : ltWon.Count;
		}

		// Goods of the table (Table_Shop Goods) bought with a game currency: Price_Max of Currency is paid and
		// Count_Max of Kind gained; both come back with what the account holds afterwards. Paid products are not sold here.
		public void EFShopBuyGoods(LD.EFShopBuyGoods.Req req, LD.EFShopBuyGoods.Ack ack)
		{
			LD.AckBase.VIP.Item kVip = VipBuys(req.category, 1);
			foreach (JsonData kGoods in Rows("Goods", "Index", req.idx))
			{
				int iCurrency = (int)kGoods[Column("Goods", "Currency")], iKind = (int)kGoods[Column("Goods", "Kind")];
				if (iCurrency == CURRENCY_TYPE.REAL_CASH)
					continue;
				ack.asset = Spend(iCurrency, Cell(kGoods, "Goods", "Price_Max"));
				GainReward(iKind, Cell(kGoods, "Goods", "Count_Max"), Cell(kGoods, "Goods", "ID"), ack.gains);
			}
			if (kVip != null)
			{
				kVip.count++;
				kVip.remain--;
				ack.vip = kVip;
			}
			ack.category = req.category;
			ack.idx = req.idx;
		}

		// Items sold: count of them leave the account (no more than it holds), and SellValue of their SellType is gained for each.
		public void EFItemSell(LD.EFItemSell.Req req, LD.EFItemSell.Ack ack)
		{
			ack.count = Spend(CURRENCY_TYPE.ITEM, req.count, req.idx).remain;
			foreach (JsonData kRow in Rows("ItemList", "ID", req.idx))
				ack.asset.Add(Gain(Cell(kRow, "ItemList", "SellType"), Cell(kRow, "ItemList", "SellValue") * req.count));
			ack.idx = req.idx;
		}

		// A category with a VIP day counter (energy 6, gold 5: the shop's buys left) is refused past its buys of
		// the day; the handler counts the buys. Null when the account keeps no counter of the category.
		LD.AckBase.VIP.Item VipBuys(int iCategory, int iCount)
		{
			LD.AckBase.VIP.Item kVip;
			if (Account.vip.items.TryGetValue(iCategory.ToString(), out kVip) && kVip.remain < iCount)
				throw new Refused("Not_Available_Anymore");
			return kVip;
		}

		// Gold bought count times with the goods of the table: Price_Max of Currency paid each time, and Count_Max of Kind
		// at the account level's Gold_Shop_Rate (in 1/10000) gained, GOLD_PURCHASE_BONUS percent more for each buy done
		// today, rounded down to hundreds (as GoldShopPanel shows it); counted by the category's VIP counter.
		public void EFShopChargeGold(LD.EFShopChargeGold.Req req, LD.EFShopChargeGold.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Index", req.idx))
			{
				LD.AckBase.VIP.Item kVip = VipBuys(Cell(kGoods, "Goods", "Category"), req.count);
				ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max") * req.count);
				int iGold = 0;
				foreach (JsonData kLevel in Rows("Account_Level", "Level", Account.level))
				{
					for (int i = 0; i < req.count; i++)
					{
						int iValue = (int)Math.Round(Cell(kGoods, "Goods", "Count_Max") * Cell(kLevel, "Account_Level", "Gold_Shop_Rate") / 10000f);
						iValue += (int)Math.Round(iValue * ((kVip == null ? 0 : kVip.count) + i) * FixC("GOLD_PURCHASE_BONUS") * 0.01f);
						iGold += iValue - iValue % 100;
					}
				}
				GainReward(Cell(kGoods, "Goods", "Kind"), iGold, 0, ack.reward);
				if (kVip != null)
				{
					kVip.count += req.count;
					kVip.remain -= req.count;
					ack.vip = kVip;
				}
			}
			ack.idx = req.idx;
		}


		// Billing is not served: no paid product is ever granted.
		public void EFIAPCheckGoods(LD.EFIAPCheckGoods.Req req, LD.EFIAPCheckGoods.Ack ack)
		{
			// The purchase itself goes to the billing stand-in, which answers unpaid.
			ack.productId = req.productId;
		}

		public void EFIAPGainRewards(LD.EFIAPGainRewards.Req req, LD.EFIAPGainRewards.Ack ack)
		{
			Console.WriteLine("Billing: EFIAPGainRewards grants nothing");
			ack.receipt = req.receipt;
			ack.recvGift = req.recvGift;
		}
		#endregion

		#region 계정 레벨, 푸시
		// The account goes up a level for each Account_Level row whose accumulated exp (AccEXP) it has reached, and is
		// paid that level's RewardID; bFlag 1 when it rose.
		public void EFAccountLvlCheck(LD.EFAccountLvlCheck.Req req, LD.EFAccountLvlCheck.Ack ack)
		{
			for (bool bUp = true; bUp;)
			{
				bUp = false;
				foreach (JsonData kRow in Rows("Account_Level", "Level", Account.level + 1))
				{
					if (Account.exp < (int)kRow[Column("Account_Level", "AccEXP")])
						continue;
					Account.level++;
					PayReward((int)kRow[Column("Account_Level", "RewardID")], ack.rewards);
					bUp = true;
					ack.bFlag = 1;
				}
			}
			ack.level = Account.level;
			ack.exp = Account.exp;
		}

		// Which pushes the account takes (category 1: on), kept per account.
		readonly Dictionary<AccountData, LD.EFPushRecvSet.Req> dicPush = new Dictionary<AccountData, LD.EFPushRecvSet.Req>();

		public void EFPushRecvSet(LD.EFPushRecvSet.Req req, LD.EFPushRecvSet.Ack ack)
		{
			dicPush[kData] = req;
		}
		#endregion

		#region 상점 목록, 뽑기, 기금
		// The weekly box's paid open costs the Goods row the panel shows for it (its OpenGoodsIdx in the resource map; the
		// request names no goods); a free open costs nothing while the account has one, as the panel shows its free button:
		// the VIP counter 48 (spent by it) or the full gauge (WEEKLY_SOULBOX_POINT picks); past them it is refused. The
		// prize is drawn by Rate among the WeeklyCharacter rows not yet won this week, and each open fills the gauge by one.
		const int SOUL_BOX_OPEN_GOODS = 22, SOUL_BOX_FREE_VIP = 48;
		const int SOUL_BOX_RESET_GOODS = 23;		// the reset's Goods row (WeeklyGachaPanel's ResetGoodsIdx)
		readonly Dictionary<AccountData, List<int>> dicSoulBoxWon = new Dictionary<AccountData, List<int>>();
		readonly Random kRandom = new Random();

		public void EFShopBuySoulBoxGoods(LD.EFShopBuySoulBoxGoods.Req req, LD.EFShopBuySoulBoxGoods.Ack ack)
		{
			List<int> ltWon;
			if (!dicSoulBoxWon.TryGetValue(kData, out ltWon))
				dicSoulBoxWon[kData] = ltWon = new List<int>();
			List<JsonData> ltLeft = new List<JsonData>(Rows("WeeklyCharacter", "Event_Type", 1));
			ltLeft.RemoveAll(kRow => ltWon.Contains((int)kRow[Column("WeeklyCharacter", "Index")]));
			LD.AckBase.VIP.Item kVip;
			if (req.free != 0 && Account.vip.items.TryGetValue(SOUL_BOX_FREE_VIP.ToString(), out kVip) && kVip.remain > 0)
			{
				kVip.count++;
				kVip.remain--;
				kVip.date = DateTime.Today.AddDays(7);		// the next free open comes with the next week's box
				ack.vip = kVip;
			}
			else if (req.free != 0 && ltWon.Count < FixC("WEEKLY_SOULBOX_POINT"))
				throw new Refused("Not_Available_Anymore");
			else if (req.free == 0)
				foreach (JsonData kGoods in Rows("Goods", "Index", SOUL_BOX_OPEN_GOODS))
					ack.asset = Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")]);
			int iRoll = kRandom.Next(Math.Max(1, ltLeft.Sum(kRow => (int)kRow[Column("WeeklyCharacter", "Rate")])));
			foreach (JsonData kRow in ltLeft)
			{
				if ((iRoll -= (int)kRow[Column("WeeklyCharacter", "Rate")]) >= 0)
					continue;
				ack.goodsIdx = (int)kRow[Column("WeeklyCharacter", "Index")];
				ack.gains.assets.Add(Gain((int)kRow[Column("WeeklyCharacter", "Type")], (int)kRow[Column("WeeklyCharacter", "Count")], (int)kRow[Column("WeeklyCharacter", "Value")]));
				ltWon.Add(ack.goodsIdx);
				break;
			}
			ack.pickCount = ltWon.Count;
		}

		// The goods of a shop category: the table's Goods rows of that category, each by its Index (the idx EFShopBuyGoods buys).
		public void EFShopGetGoods(LD.EFShopGetGoods.Req req, LD.EFShopGetGoods.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Category", req.category))
				ack.goodsList.Add(new LD.EFShopGetGoods.Ack.Goods { idx = (int)kGoods[Column("Goods", "Index")], type = (int)kGoods[Column("Goods", "Kind")],
					value = (int)kGoods[Column("Goods", "ID")], count = (int)kGoods[Column("Goods", "Count_Max")],
					currency = (int)kGoods[Column("Goods", "Currency")], price = (int)kGoods[Column("Goods", "Price_Max")] });
			ack.category = req.category;
			ack.slots = ack.goodsList.Count;
			ack.endDate = DateTime.Today.AddDays(1);
		}
		#endregion

		#region 친구
		public void EFFriendsList(LD.EFFriendsList.Req req, LD.EFFriendsList.Ack ack)
		{
			LD.EFFriendsList.Ack kList = kData.friends;
			ack.version = kList.version;
			ack.cpDayRecv = kList.cpDayRecv;
			ack.cpDaySend = kList.cpDaySend;
			ack.dayDelNum = kList.dayDelNum;
			ack.friends = kList.friends;
			ack.request = kList.request;
			ack.receive = kList.receive;
		}

		// The other users of the seed file are recommended.
		public void EFGetRecommendFriend(LD.EFGetRecommendFriend.Req req, LD.EFGetRecommendFriend.Ack ack)
		{
			ack.iList = kData.users;
		}

		// A request to that user is sent; the list's version moves on.
		public void EFFriendAdd(LD.EFFriendAdd.Req req, LD.EFFriendAdd.Ack ack)
		{
			LD.UserSummary kUser;
			if (kData.players.TryGetValue(req.uid.ToString(), out kUser))
			{
				kData.friends.request[req.uid.ToString()] = new LD.FriendBase { uid = kUser.uid, nick = kUser.nick, level = kUser.level, clan = kUser.clan, delegatee = kUser.delegatee };
				kData.friends.version++;
			}
		}

		// The received request becomes a friend; the list's version moves on.
		public void EFFriendAccept(LD.EFFriendAccept.Req req, LD.EFFriendAccept.Ack ack)
		{
			LD.FriendBase kBase;
			if (kData.friends.receive.TryGetValue(req.uid.ToString(), out kBase))
			{
				kData.friends.receive.Remove(req.uid.ToString());
				kData.friends.friends[req.uid.ToString()] = new LD.Friend { uid = kBase.uid, nick = kBase.nick, level = kBase.level, clan = kBase.clan, delegatee = kBase.delegatee, accessTime = kBase.accessTime };
				kData.friends.version++;
			}
		}

		// A heart sent today: the next one can go after the day's end.
		public void EFFriendCPSend(LD.EFFriendCPSend.Req req, LD.EFFriendCPSend.Ack ack)
		{
			LD.Friend kFriend;
			if (kData.friends.friends.TryGetValue(req.uid.ToString(), out kFriend))
			{
				kFriend.sendDate = DateTime.Today.AddDays(1);
				kData.friends.cpDaySend++;
			}
			ack.uid = req.uid;
			ack.sendDate = kFriend == null ? DateTime.MinValue : kFriend.sendDate;
			ack.cpDaySend = kData.friends.cpDaySend;
		}

		// The friend's waiting hearts become friendship points (CP) of the account.
		public void EFFriendCPRecv(LD.EFFriendCPRecv.Req req, LD.EFFriendCPRecv.Ack ack)
		{
			LD.Friend kFriend;
			if (kData.friends.friends.TryGetValue(req.uid.ToString(), out kFriend))
			{
				ack.asset = Gain(CURRENCY_TYPE.CP, kFriend.recvCnt);
				kFriend.recvCnt = 0;
				kFriend.recvDate = DateTime.Now;
				kData.friends.cpDayRecv++;
			}
			ack.uid = req.uid;
			ack.recvDate = DateTime.Now;
			ack.cpDayRecv = kData.friends.cpDayRecv;
		}
		#endregion

		#region 우편
		// Category 1 is the mailbox (state 2: read), 2 the gift box.
		public void EFMailBoxInfo(LD.EFMailBoxInfo.Req req, LD.EFMailBoxInfo.Ack ack)
		{
			foreach (LD.EFMailBoxList.Ack.Inbox kMail in kData.mails)
			{
				LD.EFMailBoxInfo.Ack.mail kBox = kMail.category == 2 ? ack.giftBox : ack.msgBox;
				kBox.total++;
				if (kMail.state != 2)
					kBox.unReadCnt++;
			}
		}

		public void EFMailBoxList(LD.EFMailBoxList.Req req, LD.EFMailBoxList.Ack ack)
		{
			ack.items = kData.mails.FindAll(kMail => kMail.category == req.category);
			ack.total = ack.items.Count;
			ack.unReadCnt = ack.items.FindAll(kMail => kMail.state != 2).Count;
		}

		public void EFMailBoxRead(LD.EFMailBoxRead.Req req, LD.EFMailBoxRead.Ack ack)
		{
			kData.mails.ForEach(kMail => { if (kMail.idx == req.idx) kMail.state = 2; });
			ack.category = req.category;
			ack.idx = req.idx;
		}

		public void EFMsgBoxDel(LD.EFMsgBoxDel.Req req, LD.EFMsgBoxDel.Ack ack)
		{
			kData.mails.RemoveAll(kMail => kMail.idx == req.idx && kMail.category != 2);
			ack.idx = req.idx;
		}

		// The gift leaves the box and its items (type: the currency, value: the item ID) are added to the account.
		public void EFGiftBoxAccept(LD.EFGiftBoxAccept.Req req, LD.EFGiftBoxAccept.Ack ack)
		{
			foreach (LD.EFMailBoxList.Ack.Inbox kGift in kData.mails.FindAll(kMail => kMail.idx == req.idx && kMail.category == 2))
			{
				foreach (LD.EFMailBoxList.Ack.Inbox.Item kItem in kGift.items)
					GainReward(kItem.type, kItem.count, kItem.value, ack.rewards);
				kData.mails.Remove(kGift);
			}
			ack.idx = req.idx;
		}
		#endregion

		#region 길드 (guild management)
		readonly List<LD.Clan> ltClans;		// every account's guilds: the seeded ones and those opened
		long lClanGid = 1000;
		// Guilds are kept in memory (the seeded ones and the one the account opens); the account belongs to the one its
		// joinClan names. An open join type takes a joining account in at once, a granting one puts it on the wait list.
		public void EFRecommendClanGet(LD.EFRecommendClanGet.Req req, LD.EFRecommendClanGet.Ack ack)
		{
			ack.clans.AddRange(ltClans.FindAll(kClan => kClan.gid != Account.joinClan.gid));
		}

		// A guild opened for GUILD_OPEN_PRICE gold (Table_General FixC), the account its master.
		public void EFClanOpen(LD.EFClanOpen.Req req, LD.EFClanOpen.Ack ack)
		{
			ack.remain = Spend(CURRENCY_TYPE.GOLD, (long)FixC("GUILD_OPEN_PRICE")).remain;
			LD.Clan kClan = new LD.Clan { gid = ++lClanGid, name = req.name, notice = req.intro, joinType = req.joinType, level = 1, master = Account.nick };
			ltClans.Add(kClan);
			Join(kClan, (int)LD.Clan.eMemGrade.eGRD_MASTER);
			ack.name = kClan.name;
			ack.clanGid = kClan.gid;
		}

		public void EFClanFind(LD.EFClanFind.Req req, LD.EFClanFind.Ack ack)
		{
			ack.clan = ltClans.Find(kClan => kClan.name == req.name);
			if (ack.clan == null)
				throw new Refused("__clan_not_found");
		}

		public void EFClanInfoGet(LD.EFClanInfoGet.Req req, LD.EFClanInfoGet.Ack ack)
		{
			ack.clan = FindClan(req.clanGid);
		}

		public void EFClanSummaryGet(LD.EFClanSummaryGet.Req req, LD.EFClanSummaryGet.Ack ack)
		{
			ack.clan = FindClan(req.clanGid);
			ack.grade = Account.joinClan.gid == req.clanGid ? Account.joinClan.grade : 0;
		}

		public void EFClanJoin(LD.EFClanJoin.Req req, LD.EFClanJoin.Ack ack)
		{
			LD.Clan kClan = FindClan(req.clanGid);
			Join(kClan, kClan.joinType == (int)LD.Clan.eJoinType.eJOIN_AUTO ? (int)LD.Clan.eMemGrade.eGRD_NORMAL : (int)LD.Clan.eMemGrade.eGRD_WAIT);
			ack.clanGid = kClan.gid;
			ack.name = kClan.name;
			ack.grade = Account.joinClan.grade;
		}

		public void EFClanOut(LD.EFClanOut.Req req, LD.EFClanOut.Ack ack)
		{
			LD.Clan kClan = FindClan(req.clanGid);
			kClan.members.Remove(Account.uid.ToString());
			kClan.waitList.Remove(Account.uid.ToString());
			kClan.joinNum = kClan.members.Count;
			// The last one out closes the guild.
			if (kClan.members.Count == 0)
				ltClans.Remove(kClan);
			Account.joinClan = new LD.Account.JoinClan();
		}

		public void EFClanNoticeSet(LD.EFClanNoticeSet.Req req, LD.EFClanNoticeSet.Ack ack)
		{
			FindClan(req.clanGid).notice = req.notice;
		}

		public void EFClanSetJoinType(LD.EFClanSetJoinType.Req req, LD.EFClanSetJoinType.Ack ack)
		{
			ack.joinType = FindClan(req.clanGid).joinType = req.joinType;
		}

		// flag 1 takes the applicant in, 2 refuses it.
		public void EFClanApprove(LD.EFClanApprove.Req req, LD.EFClanApprove.Ack ack)
		{
			LD.Clan kClan = FindClan(req.clanGid);
			LD.Clan.ClanWaitMem kWait = kClan.waitList[req.target.ToString()];
			kClan.waitList.Remove(req.target.ToString());
			ack.member = new LD.ClanMember { uid = kWait.uid, nick = kWait.nick, level = kWait.level, delegatee = kWait.delegatee, grade = (int)LD.Clan.eMemGrade.eGRD_NORMAL };
			if (req.flag == 1)
				kClan.members[req.target.ToString()] = ack.member;
			kClan.joinNum = kClan.members.Count;
			ack.flag = req.flag;
		}

		public void EFClanMemGradeSet(LD.EFClanMemGradeSet.Req req, LD.EFClanMemGradeSet.Ack ack)
		{
			FindClan(req.clanGid).members[req.target.ToString()].grade = req.grade;
			ack.target = req.target;
			ack.grade = req.grade;
		}

		public void EFClanMemKickOut(LD.EFClanMemKickOut.Req req, LD.EFClanMemKickOut.Ack ack)
		{
			LD.Clan kClan = FindClan(req.clanGid);
			kClan.members.Remove(req.target.ToString());
			kClan.joinNum = kClan.members.Count;
			ack.target = req.target;
		}

		// The master hands the guild to target and becomes a normal member.
		public void EFClanMstEntrust(LD.EFClanMstEntrust.Req req, LD.EFClanMstEntrust.Ack ack)
		{
			LD.Clan kClan = FindClan(req.clanGid);
			kClan.members[req.target.ToString()].grade = (int)LD.Clan.eMemGrade.eGRD_MASTER;
			kClan.members[Account.uid.ToString()].grade = Account.joinClan.grade = (int)LD.Clan.eMemGrade.eGRD_NORMAL;
			kClan.master = kClan.members[req.target.ToString()].nick;
			ack.target = req.target;
			ack.before = Account.uid;
		}

		#region 길드 던전 (guild raid)
		// Per guild, the raid stages it has opened (by stage) as EFClanDungeonList lists them, and the last cleared.
		readonly Dictionary<long, LD.EFClanDungeonList.Ack> dicClanStages = new Dictionary<long, LD.EFClanDungeonList.Ack>();
		readonly Dictionary<string, Dictionary<string, long>> dicClanScores = new Dictionary<string, Dictionary<string, long>>();	// by "gid/stage": best damage per uid
		readonly Dictionary<string, long> dicLastDamage = new Dictionary<string, long>();		// by "gid/stage/uid"

		LD.EFClanDungeonList.Ack ClanStages(long lGid)
		{
			LD.EFClanDungeonList.Ack kStages;
			if (!dicClanStages.TryGetValue(lGid, out kStages))
				dicClanStages[lGid] = kStages = new LD.EFClanDungeonList.Ack { _list = new List<string>() };
			return kStages;
		}

		public void EFClanDungeonList(LD.EFClanDungeonList.Req req, LD.EFClanDungeonList.Ack ack)
		{
			LD.EFClanDungeonList.Ack kStages = ClanStages(FindClan(req.clanGid).gid);
			ack.clearIdx = kStages.clearIdx;
			ack._list = new List<string>();
			foreach (LD.EFClanDungeonList.Ack.Stage kStage in kStages.stages.Values)
				ack._list.Add(kStage.idx + "," + kStage.state + "," + kStage.health + "," + kStage.joinNum);
		}

		// A stage opened for its Guild_D_Toll of guild points, its boss at the HP the tables give it.
		public void EFClanDungeonOpen(LD.EFClanDungeonOpen.Req req, LD.EFClanDungeonOpen.Ack ack)
		{
			LD.Clan kClan = FindClan(req.clanGid);
			foreach (JsonData kStage in Rows("StageInfo", "StageID", req.stageIdx))
			{
				int iToll = (int)kStage[Column("StageInfo", "Guild_D_Toll")];
				if (kClan.points < iToll)
					throw new Refused("Not_Enough_Capital");
				kClan.points -= iToll;
				ClanStages(kClan.gid).stages[req.stageIdx] = new LD.EFClanDungeonList.Ack.Stage { idx = req.stageIdx, state = (int)LD.EFClanDungeonList.DUNGEON_STATE.eDS_Open, health = BossHealth(req.stageIdx) };
				dicClanScores[kClan.gid + "/" + req.stageIdx] = new Dictionary<string, long>();
			}
			ack.points = kClan.points;
		}

		public void EFClanDungeonDetail(LD.EFClanDungeonDetail.Req req, LD.EFClanDungeonDetail.Ack ack)
		{
			LD.EFClanDungeonList.Ack.Stage kStage = ClanStages(FindClan(req.clanGid).gid).stages[req.stageIdx];
			ack.stageIdx = kStage.idx;
			ack.state = kStage.state;
			ack.health = kStage.health;
			ack.joinNum = kStage.joinNum;
			ack.openDate = DateTime.Now;
			dicLastDamage.TryGetValue(req.clanGid + "/" + req.stageIdx + "/" + Account.uid, out ack.last);
			ack.scores = dicClanScores[req.clanGid + "/" + req.stageIdx];
		}

		// A try of an open stage (GUILD_DUNGEON_JOIN_COUNT a stage): the stage's monsters as every game start gives
		// them, the boss at the stage's health.
		public void EFClanDungeonStart(LD.EFClanDungeonStart.Req req, LD.EFClanDungeonStart.Ack ack)
		{
			LD.EFClanDungeonList.Ack.Stage kStage = ClanStages(FindClan(req.clanGid).gid).stages[req.stageIdx];
			if (kStage.state != (int)LD.EFClanDungeonList.DUNGEON_STATE.eDS_Open || kStage.joinNum >= FixC("GUILD_DUNGEON_JOIN_COUNT"))
				throw new Refused("__game_enter_lack");
			GameStart(req, ack);
			ack.joinNum = ++kStage.joinNum;
			LD.GameStart.Ack.Monster kFirst = ack.monsters[0];
			ack.boss = new LD.EFClanDungeonStart.Ack.Boss { idx = kFirst.idx, gid = kFirst.gid, health = kStage.health };
		}

		// The damage dealt comes off the boss; at 0 the stage is cleared. The best damage of each member is its score.
		public void EFClanDungeonEnd(LD.EFClanDungeonEnd.Req req, LD.EFClanDungeonEnd.Ack ack)
		{
			LD.EFClanDungeonList.Ack kStages = ClanStages(FindClan(req.clanGid).gid);
			LD.EFClanDungeonList.Ack.Stage kStage = kStages.stages[lStageIdx];
			kStage.health = req.dead == 1 ? 0 : Math.Max(0, kStage.health - req.damage);
			if (kStage.health == 0)
			{
				kStage.state = 0;
				kStages.clearIdx = Math.Max(kStages.clearIdx, lStageIdx);
			}
			Dictionary<string, long> dicScores = dicClanScores[req.clanGid + "/" + lStageIdx];
			long lBest;
			dicScores.TryGetValue(Account.uid.ToString(), out lBest);
			dicScores[Account.uid.ToString()] = Math.Max(lBest, req.damage);
			dicLastDamage[req.clanGid + "/" + lStageIdx + "/" + Account.uid] = req.damage;
			ack.health = (int)kStage.health;
			ack.last = (int)req.damage;
			ack.best = (int)dicScores[Account.uid.ToString()];
			ack.ranking = 1 + new List<long>(dicScores.Values).FindAll(l => l > ack.best).Count;
		}

		// The members' best damage on the stage (subKey), highest first.
		public void EFClanRankerList(LD.EFClanRankerList.Req req, LD.EFClanRankerList.Ack ack)
		{
			LD.Clan kClan = FindClan(Account.joinClan.gid);
			ack.subKey = req.subKey;
			ack.first = new LD.EFClanRankerList.First { gid = kClan.gid, name = kClan.name, level = kClan.level, joinNum = kClan.joinNum };
			foreach (LD.ClanMember kMaster in kClan.members.Values)
				if (kMaster.grade == (int)LD.Clan.eMemGrade.eGRD_MASTER)
					ack.first.master = new LD.EFClanRankerList.Item { uid = kMaster.uid, nick = kMaster.nick, level = kMaster.level, delegatee = kMaster.delegatee };
			Dictionary<string, long> dicScores;
			if (!dicClanScores.TryGetValue(kClan.gid + "/" + req.subKey, out dicScores))
				return;
			foreach (KeyValuePair<string, long> kScore in dicScores)
			{
				LD.ClanMember kMember;
				if (kClan.members.TryGetValue(kScore.Key, out kMember))
					ack.ranker.Add(new LD.EFClanRankerList.Item { uid = kMember.uid, nick = kMember.nick, level = kMember.level, delegatee = kMember.delegatee, joinClan = Account.joinClan, score = kScore.Value });
			}
			ack.ranker.Sort((x, y) => y.score.CompareTo(x.score));
		}

		// The HP of the stage's first monster: its MonsterParameter row (Char_List MonsterType, the link's grade and level).
		long BossHealth(long lStageIdx)
		{
			foreach (JsonData kLink in Rows("LinkInfo", "StageID", lStageIdx))
				foreach (JsonData kChar in Rows("Char_List", "Evolution_Group_Index", (int)kLink[Column("LinkInfo", "MonsterID")] / 100))
					foreach (JsonData kParam in Rows("MonsterParameter", "MonsterType", (int)kChar[Column("Char_List", "MonsterType")]))
						if ((int)kParam[Column("MonsterParameter", "MonsterGrade")] == (int)kLink[Column("LinkInfo", "Monster_Grade")] && (int)kParam[Column("MonsterParameter", "MonsterLevel")] == (int)kLink[Column("LinkInfo", "MonsterLevel")])
							return (int)kParam[Column("MonsterParameter", "HP")];
			return 0;
		}
		#endregion

		LD.Clan FindClan(long lGid)
		{
			LD.Clan kClan = ltClans.Find(k => k.gid == lGid);
			if (kClan == null)
				throw new ArgumentException("no guild " + lGid);
			return kClan;
		}

		void Join(LD.Clan kClan, int iGrade)
		{
			if (iGrade == (int)LD.Clan.eMemGrade.eGRD_WAIT)
				kClan.waitList[Account.uid.ToString()] = new LD.Clan.ClanWaitMem { uid = Account.uid, nick = Account.nick, grade = iGrade, level = Account.level, delegatee = Account.delegatee, date = DateTime.Now };
			else
				kClan.members[Account.uid.ToString()] = new LD.ClanMember { uid = Account.uid, nick = Account.nick, grade = iGrade, level = Account.level, delegatee = Account.delegatee, lastAccess = DateTime.Now };
			kClan.joinNum = kClan.members.Count;
			Account.joinClan = new LD.Account.JoinClan { gid = kClan.gid, name = kClan.name, grade = iGrade, level = kClan.level, emblemIdx = kClan.emblemIdx };
		}
		#endregion

		#region 친구, 방문, 방명록, 메일 (friends, visits, the support board, mail)
		// Another account found by its nick: bFlag 1 with the account, 0 when no account has that nick.
		public void EFFriendFind(LD.EFFriendFind.Req req, LD.EFFriendFind.Ack ack)
		{
			foreach (LD.UserSummary kUser in kData.players.Values)
			{
				if (kUser.nick == req.nick)
				{
					ack.bFlag = 1;
					ack.friend = new LD.FriendBase { uid = kUser.uid, nick = kUser.nick, level = kUser.level, clan = kUser.clan, delegatee = kUser.delegatee };
				}
			}
		}

		// A friend, a sent or a received request is removed; the day's deletions count up and the list's version moves on.
		public void EFFriendDel(LD.EFFriendDel.Req req, LD.EFFriendDel.Ack ack)
		{
			string strUid = req.uid.ToString();
			if (kData.friends.friends.Remove(strUid) | kData.friends.request.Remove(strUid) | kData.friends.receive.Remove(strUid))
			{
				kData.friends.dayDelNum++;
				kData.friends.version++;
			}
			ack.dayDelNum = kData.friends.dayDelNum;
		}

		// A heart goes to every friend who can be sent one now (send date passed).
		public void EFFriendCPAllSend(LD.EFFriendCPAllSend.Req req, LD.EFFriendCPAllSend.Ack ack)
		{
			ack.success = new List<long>();
			ack.sendDate = DateTime.Today.AddDays(1);
			foreach (LD.Friend kFriend in kData.friends.friends.Values)
			{
				if (kFriend.sendDate > DateTime.Now)
					continue;
				kFriend.sendDate = ack.sendDate;
				kData.friends.cpDaySend++;
				ack.success.Add(kFriend.uid);
			}
			ack.cpDaySend = kData.friends.cpDaySend;
		}

		// Every friend's waiting hearts become the account's friendship points (CP).
		public void EFFriendCPAllRecv(LD.EFFriendCPAllRecv.Req req, LD.EFFriendCPAllRecv.Ack ack)
		{
			ack.success = new List<long>();
			ack.recvDate = DateTime.Now;
			int iGain = 0;
			foreach (LD.Friend kFriend in kData.friends.friends.Values)
			{
				if (kFriend.recvCnt <= 0)
					continue;
				iGain += kFriend.recvCnt;
				kFriend.recvCnt = 0;
				kFriend.recvDate = ack.recvDate;
				kData.friends.cpDayRecv++;
				ack.success.Add(kFriend.uid);
			}
			ack.asset = Gain(CURRENCY_TYPE.CP, iGain);
			ack.cpDayRecv = kData.friends.cpDayRecv;
		}

		// Another account of this server (a guild's member, a raid's ranker) answers as a seed player does: its nick,
		// level, icon, last team and heroes.
		public void EFUserSummary(LD.EFUserSummary.Req req, LD.EFUserSummary.Ack ack)
		{
			if (!kData.players.TryGetValue(req.uid.ToString(), out ack.summary))
			{
				AccountData kUser = dicAccounts.Values.First(k => k.account.uid == req.uid);
				ack.summary = new LD.UserSummary { uid = req.uid, nick = kUser.account.nick, level = kUser.account.level, exp = kUser.account.exp,
					delegatee = kUser.account.delegatee, team = { { "1", kUser.account.lastTeam } }, characters = kUser.characters.Values.ToList() };
			}
			// A player the server keeps for PVP shows the three teams it fights multi-PVP with (the view of a
			// multi-PVP rank row); the first of them, its PVP team, as team "2" (the view of a PVP rank row).
			LD.EFMultiPvPBattleList.Ack.Member kOther = kData.others.Find(k => k.uid == req.uid);
			if (kOther != null)
			{
				ack.summary.multiPvPTeam = NJson.Decode<Dictionary<string, LD.Account.Team>>(NJson.Encode(kOther.teams));
				ack.summary.team["2"] = ack.summary.multiPvPTeam["1"];
			}
		}

		// The message goes to the account of that nick (it is kept there; this account's box does not change).
		public void EFMsgBoxSend(LD.EFMsgBoxSend.Req req, LD.EFMsgBoxSend.Ack ack)
		{
			if (!kData.players.Values.Any(kUser => kUser.nick == req.nick))
				throw new Refused("Search_Error");
		}

		// The guest-book server takes a write only with the key the game server handed out.
		public void EFGuestBookGetKey(LD.EFGuestBookGetKey.Req req, LD.EFGuestBookGetKey.Ack ack)
		{
			strGuestBookKey = Guid.NewGuid().ToString("N");
			ack.authKey = strGuestBookKey;
		}

		public void EFGuestBookWrite(LD.EFGuestBookWrite.Req req, LD.EFGuestBookWrite.Ack ack)
		{
			if (req.authKey != strGuestBookKey)
				throw new Refused("__expired_session");
			List<LD.GuestBook> lstBooks = GuestBooks(req.charGrp);
			long lSeqNo = lstBooks.Count == 0 ? 1 : lstBooks.Max(kBook => kBook.seqNo) + 1;
			lstBooks.Add(new LD.GuestBook { seqNo = lSeqNo, uid = Account.uid, nick = req.nick, level = req.level, context = req.context, date = DateTime.Now });
		}

		// The newest entries first; seqNo 0 is the first page, else the entries older than seqNo.
		public void EFGuestBookList(LD.EFGuestBookList.Req req, LD.EFGuestBookList.Ack ack)
		{
			ack.books = GuestBooks(req.charGrp).Where(kBook => req.seqNo == 0 || kBook.seqNo < req.seqNo).OrderByDescending(kBook => kBook.seqNo).Take(req.count).ToList();
		}

		// The best entries: recommended more than BBS_BEST_LIKE times (as the board marks them), most recommended first.
		public void EFGuestBookBestList(LD.EFGuestBookBestList.Req req, LD.EFGuestBookBestList.Ack ack)
		{
			int iBestLike = (int)Rows("FixC", "Parameter", "BBS_BEST_LIKE").First()[1];
			ack.best = GuestBooks(req.charGrp).Where(kBook => kBook.recommend > iBestLike).OrderByDescending(kBook => kBook.recommend).ToList();
		}

		public void EFGuestBookRecommend(LD.EFGuestBookRecommend.Req req, LD.EFGuestBookRecommend.Ack ack)
		{
			LD.GuestBook kBook = GuestBooks(req.charGrp).First(kEntry => kEntry.seqNo == req.seqNo);
			ack.recommend = ++kBook.recommend;
		}

		// Only the writer's own entry is deleted.
		public void EFGuestBookDel(LD.EFGuestBookDel.Req req, LD.EFGuestBookDel.Ack ack)
		{
			GuestBooks(req.charGrp).RemoveAll(kBook => kBook.seqNo == req.seqNo && kBook.uid == Account.uid);
			ack.seqNo = req.seqNo;
		}

		List<LD.GuestBook> GuestBooks(int iCharGrp)
		{
			List<LD.GuestBook> lstBooks;
			if (!kData.guestBooks.TryGetValue(iCharGrp.ToString(), out lstBooks))
				kData.guestBooks[iCharGrp.ToString()] = lstBooks = new List<LD.GuestBook>();
			return lstBooks;
		}
		#endregion

		#region 친구 보스, 유물
		// The bosses friends found that have time left.
		public void EFFriendBossList(LD.EFFriendBossList.Req req, LD.EFFriendBossList.Ack ack)
		{
			ack.iList = kData.friendBosses.FindAll(kBoss => kBoss.ttl > DateTime.Now);
			kData.bossResult = false;
		}

		// Relics (currency 25, blessed 26) opened: each pays the reward row the depot previews (FRIEND_DUNGEON_REWARD_DISPLAY).
		// One (count 0) of the kind sent, or all unopened ones ("open all" sends 26 when any is blessed): the blessed ones
		// held from 26, the rest from 25, each kind answered.
		public void EFRelicOpen(LD.EFRelicOpen.Req req, LD.EFRelicOpen.Ack ack)
		{
			int iCount = Math.Max(1, req.count);
			int iBlessed = req.currency == 26 ? (int)Math.Min(iCount, Math.Max(1, Held(26))) : 0;
			Need(26, iBlessed);
			Need(25, iCount - iBlessed);
			if (iBlessed > 0)
				ack.relic.Add(Spend(26, iBlessed));
			if (iCount > iBlessed)
				ack.relic.Add(Spend(25, iCount - iBlessed));
			for (int i = 0; i < iCount; ++i)
			{
				ack.rewards.Add(new LD.GameReward());
				PayReward((long)FixC("FRIEND_DUNGEON_REWARD_DISPLAY"), ack.rewards[i]);
			}
		}

		// Relics blessed (25 -> 26) at the price of Goods category 31: row 0 in dia (type 1), row 1 in candles (type 2).
		public void EFRelicBless(LD.EFRelicBless.Req req, LD.EFRelicBless.Ack ack)
		{
			int iCount = Math.Max(1, req.count);
			List<JsonData> kGoods = new List<JsonData>(Rows("Goods", "Category", 31));
			JsonData kPrice = kGoods[req.type == 2 ? 1 : 0];
			int iCurrency = (int)kPrice[Column("Goods", "Currency")];
			Need(iCurrency, (int)kPrice[Column("Goods", "Price_Max")] * iCount);
			Spend(25, iCount);
			Spend(iCurrency, (int)kPrice[Column("Goods", "Price_Max")] * iCount);
			ack.costs.Add(new LD.Asset { currency = iCurrency, remain = (int)Held(iCurrency) });
			Account.assets["26"] = Held(26) + iCount;
			ack.relic.Add(new LD.Asset { currency = 25, remain = (int)Held(25) });
			ack.relic.Add(new LD.Asset { currency = 26, remain = (int)Held(26) });
		}

		LD.EFFriendBossList.Boss kBoss { get { return kData.boss; } set { kData.boss = value; } }

		// A ruins fight: the entry goods (free the first time, FRIEND_BOSS_ENTER on a retry) spent and the account joins
		// the boss; the boss is the stage's last LinkInfo monster, with the health it has left. A retry sent from the
		// fight's result screen (no ruins list asked since the fight's end; the team panel is opened from that list) is
		// the result's rejoin and costs the FRIEND_BOSS_REJOIN goods that screen shows and checks.
		public void EFFriendBossStart(LD.EFFriendBossStart.Req req, LD.EFFriendBossStart.Ack ack)
		{
			kBoss = kData.friendBosses.Find(kFound => kFound.owner.uid == req.uid && kFound.ttl > DateTime.Now);
			List<JsonData> kCosts = new List<JsonData>(Rows("Goods", "Category", req.retry != 1 ? GOODS_CATEGORY.FRIEND_BOSS_ENTER_FREE : kData.bossResult ? GOODS_CATEGORY.FRIEND_BOSS_REJOIN : GOODS_CATEGORY.FRIEND_BOSS_ENTER));
			kCosts.ForEach(kGoods => Need((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")]));
			ack.cost = new List<LD.Asset>();
			kCosts.ForEach(kGoods => ack.cost.Add(Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")])));
			GameStart(req, ack);
			string strUid = Account.uid.ToString();
			if (!kBoss.joins.ContainsKey(strUid))
				kBoss.joins[strUid] = new LD.EFFriendBossList.Join { uid = Account.uid, nick = Account.nick, level = Account.level, delegatee = Account.delegatee };
			ack.join = kBoss.joins[strUid];
			ack.join.num++;
			string[] arrBoss = ack._monsters[ack._monsters.Count - 1].Split(',');
			ack.boss = new LD.EFFriendBossStart.Ack.Boss { idx = long.Parse(arrBoss[0]), gid = int.Parse(arrBoss[1]), health = kBoss.health };
		}

		// The fight's end: the boss loses the damage dealt and the account's best damage on it rises; a better reward tier
		// reached (RankReward of class FRIEND_BOSS for the ruins stage, Min..Max of the damage) pays its reward row.
		public void EFFriendBossEnd(LD.EFFriendBossEnd.Req req, LD.EFFriendBossEnd.Ack ack)
		{
			LD.EFFriendBossList.Join kJoin = kBoss.joins[Account.uid.ToString()];
			long lTier = FriendBossTier(kJoin.max);
			kBoss.health = Math.Max(0, kBoss.health - req.damage);
			kJoin.max = Math.Max(kJoin.max, req.damage);
			if (FriendBossTier(kJoin.max) != lTier)
				PayReward(FriendBossTier(kJoin.max), ack.rewards);
			ack.boss = kBoss;
			ack.energy = Account.energy;
			kData.bossResult = true;
		}

		// The found boss: the ruins stage's last monster with its MonsterParameter HP (type of its class, grade, level);
		// no table row names its time, it stays a day.
		long FindFriendBoss(long lRuins)
		{
			JsonData kLink = new List<JsonData>(Rows("LinkInfo", "StageID", lRuins)).FindLast(kRow => true);
			JsonData kClass = new List<JsonData>(Rows("Char_Evol_List", "ClassID", kLink[Column("LinkInfo", "MonsterID")]))[0];
			JsonData kChar = new List<JsonData>(Rows("Char_List", "Evolution_Group_Index", kClass[Column("Char_Evol_List", "Evolution_Group_Index")]))[0];
			JsonData kParameter = new List<JsonData>(Rows("MonsterParameter", "MonsterType", kChar[Column("Char_List", "MonsterType")])).Find(kRow =>
				kRow[Column("MonsterParameter", "MonsterGrade")].ToString() == kLink[Column("LinkInfo", "Monster_Grade")].ToString() && kRow[Column("MonsterParameter", "MonsterLevel")].ToString() == kLink[Column("LinkInfo", "MonsterLevel")].ToString());
			long lHealth = (int)kParameter[Column("MonsterParameter", "HP")];
			kData.friendBosses.Add(new LD.EFFriendBossList.Boss { owner = new LD.EFFriendBossList.Owner { uid = Account.uid, nick = Account.nick, delegatee = Account.delegatee }, idx = lRuins, ttl = DateTime.Now.AddDays(1), max = lHealth, health = lHealth, joins = new Dictionary<string, LD.EFFriendBossList.Join>() });
			return lRuins;
		}

		long FriendBossTier(long lDamage)
		{
			foreach (JsonData kRow in Rows("RankReward", "RewardClass", REWARD_CLASS.FRIEND_BOSS))
			{
				if (kRow[Column("RankReward", "RankTypeValue")].ToString() == kBoss.idx.ToString() && (int)kRow[Column("RankReward", "Min")] <= lDamage && lDamage <= (int)kRow[Column("RankReward", "Max")])
					return (int)kRow[Column("RankReward", "RewardID")];
			}
			return 0;
		}

		double FixC(string strParameter)
		{
			foreach (JsonData kRow in Rows("FixC", "Parameter", strParameter))
				return double.Parse(kRow[Column("FixC", "Value")].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			return 0;
		}
		#endregion

		#region PVP
		// The defence team is kept as the account's PVP team (the login's account data gives it back), each hero by its
		// class's Char_Evol_List row; it comes back as sent.
		public void EFPvPDefendTeamSet(LD.EFPvPDefendTeamSet.Req req, LD.EFPvPDefendTeamSet.Ack ack)
		{
			Account.pvpTeam = KeptTeam(req.team);
			ack.team = req.team;
			ack.ticket = Account.pvp.ticket;
		}

		// A defence team as the account keeps it: each hero by its class's Char_Evol_List row.
		LD.Account.Team KeptTeam(LD.GameStart.Req.Team kTeam)
		{
			LD.Account.Team kKept = new LD.Account.Team();
			foreach (LD.GameStart.Req.Team.Character kSlot in kTeam.slots)
				foreach (JsonData kClass in Rows("Char_Evol_List", "ClassID", kSlot.charIdx))
					kKept.slots.Add(new LD.Account.Team.Character { charGrp = Cell(kClass, "Char_Evol_List", "Evolution_Group_Index"), charIdx = (int)kSlot.charIdx, skills = kSlot.skills, stats = kSlot.stats });
			return kKept;
		}

		// The other players the server keeps (the list's four rows, its ready screen's arrows step round them), each with its
		// first team and its place with this account counted; the next free refresh an hour away.
		public void EFPvPBattleList(LD.EFPvPBattleList.Req req, LD.EFPvPBattleList.Ack ack)
		{
			ack.type = req.type;
			ack.next = DateTime.Now.AddHours(1);
			ack.points = Account.pvp.points;
			ack.asset = new LD.Asset { currency = CURRENCY_TYPE.PVP_TICKET, remain = Account.pvp.ticket };
			foreach (LD.EFMultiPvPBattleList.Ack.Member kOther in kData.others)
				ack.members.Add(new LD.EFPvPBattleList.Member { uid = kOther.uid, nick = kOther.nick, level = kOther.level, points = kOther.points, ranking = Ranking(kOther.points) + (Account.pvp.points > kOther.points ? 1 : 0), teamBP = kOther.teamBP, delegatee = kOther.delegatee, teams = kOther.teams["1"] });
		}

		public void EFPvPGameStart(LD.EFPvPGameStart.Req req, LD.EFPvPGameStart.Ack ack)
		{
			ack.opponent = StartAgainst(Account.pvp, CURRENCY_TYPE.PVP_TICKET, req.currency, req.opponent, req, ack);
			ack.ticket = Account.pvp.ticket;
			ack.asset = new LD.Asset { currency = CURRENCY_TYPE.PVP_TICKET, remain = Account.pvp.ticket };
		}

		// Won when someone of the team is alive: the points rise by the rating gain the list shows (PVP_RATING*), the
		// fight goes into the attack history with both teams' stats.
		public void EFPvPGameEnd(LD.EFPvPGameEnd.Req req, LD.EFPvPGameEnd.Ack ack)
		{
			ack.bWinner = req.endType == 0 && req.slots.Exists(kSlot => kSlot.hp > 0) ? 1 : 0;
			ack.gainPoints = ack.bWinner == 1 ? RatingGain("PVP", Account.pvp.points, kOpponent.points) : 0;
			ack.points = Account.pvp.points += ack.gainPoints;
			ack.ranking = Ranking(Account.pvp.points);
			string strKey = (kData.pvpHistory.Count + 1).ToString();
			kData.pvpHistory.Insert(0, new LD.EFPvPHistory.Result { type = 1, historyKey = strKey, opUid = kOpponent.uid, opNick = kOpponent.nick, opLevel = kOpponent.level, joinDate = DateTime.Now, bWin = ack.bWinner, points = ack.gainPoints, delegatee = kOpponent.delegatee });
			kData.pvpStats[strKey] = new LD.EFPvPHistoryStats.Ack { teamStats = req.teamStats, opponentStats = req.opponentStats };
		}

		public void EFPvPHistory(LD.EFPvPHistory.Req req, LD.EFPvPHistory.Ack ack)
		{
			ack.ticket = Account.pvp.ticket;
			ack.atkHistory = kData.pvpHistory;
		}

		public void EFPvPHistoryStats(LD.EFPvPHistoryStats.Req req, LD.EFPvPHistoryStats.Ack ack)
		{
			LD.EFPvPHistoryStats.Ack kStats;
			if (kData.pvpStats.TryGetValue(req.historyKey ?? "", out kStats))
			{
				ack.teamStats = kStats.teamStats;
				ack.opponentStats = kStats.opponentStats;
			}
		}

		// The account's place among the players the server keeps, by points.
		public void EFGameRankData(LD.EFGameRankData.Req req, LD.EFGameRankData.Ack ack)
		{
			ack.rankType = req.rankType;
			ack.subKey = req.subKey;
			if (req.rankType == (int)LD.EFTopRankerList.RankType.eIMMORTAL_ACCUM)
			{
				ImmortalRankData(req, ack);		// the immortal temple's
				return;
			}
			ack.total = kData.others.Count + 1;
			int iPoints = RankedMode(req.rankType).points;
			ack.ranking = Ranking(iPoints);
			ack.value = iPoints;
		}

		// The account's PVP or multi-PVP (the multi-PVP rank rewards) by the rank type asked.
		LD.Account.PvP RankedMode(int iRankType)
		{
			return iRankType == (int)LD.EFTopRankerList.RankType.ePVP_MULTI_MODE ? Account.multiPvP : Account.pvp;
		}

		LD.EFMultiPvPBattleList.Ack.Member kOpponent { get { return kData.opponent; } set { kData.opponent = value; } }

		// A ticket of the mode spent (energy when none is left, refused when short); the opponent's first team.
		LD.Opponent StartAgainst(LD.Account.PvP kMode, int iTicket, int iCurrency, long lOpponent, LD.GameStart.Req req, LD.GameStart.Ack ack)
		{
			if (iCurrency == iTicket ? kMode.ticket <= 0 : Account.energy.count < 1)
				throw new Refused(iCurrency == iTicket ? "Not_Enough_Capital" : "__energy_count");
			if (iCurrency == iTicket)
				kMode.ticket--;
			else
				Account.energy.count--;
			GameStart(req, ack);
			kOpponent = kData.others.Find(kOther => kOther.uid == lOpponent);
			return kOpponent.teams["1"];
		}

		int Ranking(int iPoints)
		{
			return 1 + kData.others.FindAll(kOther => kOther.points > iPoints).Count;
		}

		// The gain the client shows (Util.GetPVPRatingPoint): K * (1 - expected score), at least 1.
		int RatingGain(string strMode, int iMine, int iOther)
		{
			double dK = FixC(strMode + (iMine >= FixC(strMode + "_RATING2_POINT") ? "_RATING2_K_FACTOR" : "_RATING1_K_FACTOR"));
			return Math.Max(1, (int)Math.Floor(dK * (1 - 1 / (1 + Math.Pow(10, (iOther - iMine) / 400.0)))));
		}
		#endregion

		#region 개발 테스트 (the developer test panel)
		// A PVP fight against the player of that uid, as TestPanel asks after finding them by nick: their first team,
		// refused when the server keeps no team of theirs.
		public void EFPvPTest(LD.EFPvPTest.Req req, LD.EFPvPTest.Ack ack)
		{
			kOpponent = kData.others.Find(kOther => kOther.uid == req.opUid);
			if (kOpponent == null)
				throw new Refused("server_error");
			ack.opponent = kOpponent.teams["1"];
		}
		#endregion

		#region 멀티 PVP
		// A defence team (turn 1..3) is kept as the account's multi-PVP team of that turn (the login's account data gives it
		// back), as the PVP team is; it comes back as sent with its power as the game reckons it (Util.GetTeamStrength): each
		// hero's LDBattlePoint over the battle-power reference (bpRef.json), counting the active skills sent for him.
		public void EFMultiPvPDefendTeamSet(LD.EFMultiPvPDefendTeamSet.Req req, LD.EFMultiPvPDefendTeamSet.Ack ack)
		{
			LD.Account.Team kTeam = KeptTeam(req.team);
			foreach (LD.Account.Team.Character kSlot in kTeam.slots)
				kTeam.teamBP += LD.LDBattlePoint.CalculateBP(kData.characters[kSlot.charGrp.ToString()], kSlot.skills, kBpRef).totalBp;
			Account.multiPvPTeam[req.turn.ToString()] = kTeam;
			ack.turn = req.turn;
			ack.team = req.team;
			ack.teamBP = (int)kTeam.teamBP;
		}

		// The opponents, as the PVP list's, with their three teams. A paid refresh (type 3, before the free one is due) costs
		// the first Goods row of category 30 (its Price_Max); the gems left come back as the asset.
		public void EFMultiPvPBattleList(LD.EFMultiPvPBattleList.Req req, LD.EFMultiPvPBattleList.Ack ack)
		{
			ack.type = req.type;
			ack.next = DateTime.Now.AddHours(1);
			ack.points = Account.multiPvP.points;
			ack.asset = new LD.Asset { currency = CURRENCY_TYPE.MULTI_PVP_TICKET, remain = Account.multiPvP.ticket };
			if (req.type == 3)
			{
				JsonData kGoods = Rows("Goods", "Category", 30).First();
				ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max"));
			}
			ack.members = kData.others;
		}

		public void EFMultiPvPGameStart(LD.EFMultiPvPGameStart.Req req, LD.EFMultiPvPGameStart.Ack ack)
		{
			ack.opponent = StartAgainst(Account.multiPvP, CURRENCY_TYPE.MULTI_PVP_TICKET, req.currency, req.opponent, req, ack);
			ack.ticket = Account.multiPvP.ticket;
			ack.asset = new LD.Asset { currency = CURRENCY_TYPE.MULTI_PVP_TICKET, remain = Account.multiPvP.ticket };
			lTurns = new List<int>();
		}

		// One team's fight (turn) ended: won when someone of it is alive; the opponent's next team comes back while it has one,
		// then the game is over and the points move by the rating gain when more turns were won than lost.
		public void EFMultiPvPGameLinkEnd(LD.EFMultiPvPGameLinkEnd.Req req, LD.EFMultiPvPGameLinkEnd.Ack ack)
		{
			lTurns.Add(req.endType == 0 && req.slots.Exists(kSlot => kSlot.hp > 0) ? 1 : 0);
			ack.retList = lTurns;
			// The turn's stats of both teams, kept under the history key the game will have (a record row's statistics).
			string strKey = "m" + (kData.multiPvPHistory.Count + 1);
			if (lTurns.Count == 1 || !kData.multiPvPStats.ContainsKey(strKey))
				kData.multiPvPStats[strKey] = new LD.EFMultiPvPHistoryStats.Ack();
			LD.EFMultiPvPHistoryStats.Ack kStats = kData.multiPvPStats[strKey];
			Dictionary<string, LD.CharacterStats>[] aTeams = { kStats.teamStats1, kStats.teamStats2, kStats.teamStats3 }, aOpponents = { kStats.opponentStats1, kStats.opponentStats2, kStats.opponentStats3 };
			if (lTurns.Count <= aTeams.Length)
			{
				foreach (KeyValuePair<string, LD.CharacterStats> kPair in req.teamStats) aTeams[lTurns.Count - 1][kPair.Key] = kPair.Value;
				foreach (KeyValuePair<string, LD.CharacterStats> kPair in req.opponentStats) aOpponents[lTurns.Count - 1][kPair.Key] = kPair.Value;
			}
			LD.Opponent kNext;
			if (kOpponent.teams.TryGetValue((lTurns.Count + 1).ToString(), out kNext))
			{
				ack.opponent = kNext;
				return;
			}
			ack.gameover = 1;
			int iWon = lTurns.FindAll(i => i == 1).Count;
			ack.gainPoints = iWon * 2 > lTurns.Count ? RatingGain("TEAMPVP", Account.multiPvP.points, kOpponent.points) : 0;
			ack.points = Account.multiPvP.points += ack.gainPoints;
			ack.ranking = 1 + kData.others.FindAll(kOther => kOther.points > ack.points).Count;
			kData.multiPvPHistory.Insert(0, new LD.EFMultiPvPHistory.Result { type = 1, historyKey = "m" + (kData.multiPvPHistory.Count + 1), opUid = kOpponent.uid, opNick = kOpponent.nick, opLevel = kOpponent.level, joinDate = DateTime.Now, bWin = ack.gainPoints > 0 ? 1 : 0, points = ack.gainPoints, delegatee = kOpponent.delegatee });
		}

		public void EFMultiPvPHistory(LD.EFMultiPvPHistory.Req req, LD.EFMultiPvPHistory.Ack ack)
		{
			ack.ticket = Account.multiPvP.ticket;
			ack.atkHistory = kData.multiPvPHistory;
		}

		public void EFMultiPvPHistoryStats(LD.EFMultiPvPHistoryStats.Req req, LD.EFMultiPvPHistoryStats.Ack ack)
		{
			LD.EFMultiPvPHistoryStats.Ack kStats;
			if (kData.multiPvPStats.TryGetValue(req.historyKey ?? "", out kStats))
			{
				ack.teamStats1 = kStats.teamStats1; ack.teamStats2 = kStats.teamStats2; ack.teamStats3 = kStats.teamStats3;
				ack.opponentStats1 = kStats.opponentStats1; ack.opponentStats2 = kStats.opponentStats2; ack.opponentStats3 = kStats.opponentStats3;
			}
		}

		List<int> lTurns { get { return kData.turns; } set { kData.turns = value; } }
		#endregion

		#region 정령 성소
		// A sanctum stage (StageInfo of dungeon 4001, by its order) each, fought against the other players in turn;
		// the list is at the first stage not won.
		public void EFSanctumList(LD.EFSanctumList.Req req, LD.EFSanctumList.Ack ack)
		{
			foreach (JsonData kStage in Rows("StageInfo", "DungeonID", GAME_MODE.SPIRIT_SANCTUM))
			{
				int iPos = (int)kStage[Column("StageInfo", "StageOrder")];
				LD.EFMultiPvPBattleList.Ack.Member kOther = kData.others[(iPos - 1) % kData.others.Count];
				if (!kData.sanctum.ContainsKey(iPos.ToString()))
					kData.sanctum[iPos.ToString()] = new LD.EFSanctumList.opInfo { uid = kOther.uid, nick = kOther.nick, level = kOther.level, delegatee = kOther.delegatee };
			}
			ack.listInfo = kData.sanctum;
			for (ack.pos = 1; kData.sanctum.ContainsKey(ack.pos.ToString()) && kData.sanctum[ack.pos.ToString()].bWin == 1; ++ack.pos)
				;
			kOpponent = kData.others.Find(kOther => ack.listInfo.ContainsKey(ack.pos.ToString()) && kOther.uid == ack.listInfo[ack.pos.ToString()].uid);
			if (kOpponent != null)
				ack.opponent = new LD.EFPvPBattleList.Member { uid = kOpponent.uid, nick = kOpponent.nick, level = kOpponent.level, points = kOpponent.points, teamBP = kOpponent.teamBP, delegatee = kOpponent.delegatee, teams = kOpponent.teams["1"] };
			ack.sanctumTicket = Account.sanctumTicket;
		}

		// A sanctum ticket spent (refused when none is left); the opponent's first team comes back.
		public void EFSanctumStart(LD.EFSanctumStart.Req req, LD.EFSanctumStart.Ack ack)
		{
			if (Account.sanctumTicket.count <= 0)
				throw new Refused("Not_Enough_Capital");
			Account.sanctumTicket.count--;
			GameStart(req, ack);
			kOpponent = kData.others.Find(kOther => kOther.uid == req.opUid);
			ack.opponent = kOpponent.teams["1"];
		}

		// Won as any game end is: the stage's opponent counts as beaten.
		public void EFSanctumEnd(LD.EFSanctumEnd.Req req, LD.EFSanctumEnd.Ack ack)
		{
			GameEnd(req, ack);
			ack.info = SanctumWon(ack.success == 1);
		}

		// The stage won without a fight for SPIRIT_SANCTUM_NEED_SKIPTICKET_<order> of SPIRIT_SANCTUM_NEED_CURRENCY.
		public void EFSanctumSkip(LD.EFSanctumSkip.Req req, LD.EFSanctumSkip.Ack ack)
		{
			foreach (JsonData kStage in Rows("StageInfo", "StageID", req.stageIdx))
			{
				int iCurrency = (int)FixC("SPIRIT_SANCTUM_NEED_CURRENCY");
				ack.asset = Spend(iCurrency, (long)FixC("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + kStage[Column("StageInfo", "StageOrder")]));
				lStageIdx = req.stageIdx;
				kOpponent = kData.others.Find(kOther => kOther.uid == req.opUid);
				ack.info = SanctumWon(true);
			}
		}

		LD.EFSanctumList.opInfo SanctumWon(bool bWon)
		{
			foreach (JsonData kStage in Rows("StageInfo", "StageID", lStageIdx))
			{
				LD.EFSanctumList.opInfo kInfo = kData.sanctum[kStage[Column("StageInfo", "StageOrder")].ToString()];
				kInfo.bWin = bWon ? 1 : kInfo.bWin;
				return kInfo;
			}
			return new LD.EFSanctumList.opInfo();
		}
		#endregion

		#region 영웅의 탑 (the heroes tower)
		Dictionary<long, LD.Tower> dicTowers { get { return kData.towers; } }

		// Today's tower day (the weekday the DailyStage rows name) from midnight, and the account's towers as
		// "dgIdx,clearIdx" then "stageIdx,stars,count,charge" for each floor.
		public void EFTowerInfo(LD.EFTowerInfo.Req req, LD.EFTowerInfo.Ack ack)
		{
			ack.resetDate = DateTime.Today;
			ack.weekIdx = (int)DateTime.Today.DayOfWeek;
			ack._towers = new List<string>();
			foreach (LD.Tower kTower in dicTowers.Values)
			{
				string strTower = kTower.dgIdx + "," + kTower.clearIdx;
				foreach (KeyValuePair<long, LD.Tower.Stage> kStage in kTower.stages)
					strTower += "," + kStage.Key + "," + kStage.Value.stars + "," + kStage.Value.count + "," + kStage.Value.charge;
				ack._towers.Add(strTower);
			}
		}

		// The heroes battle's day and the account's entries left: the day's first answer gives the account the Allcount
		// of the day's dungeon (its DailyStage row of the ST_DUNGEON type).
		public void EFSTDungeonInfo(LD.EFSTDungeonInfo.Req req, LD.EFSTDungeonInfo.Ack ack)
		{
			ack.resetDate = DateTime.Today;
			ack.weekIdx = (int)DateTime.Today.DayOfWeek;
			DateTime kDay;
			if (!dicSTDungeonDays.TryGetValue(Account, out kDay) || kDay != DateTime.Today)
			{
				dicSTDungeonDays[Account] = DateTime.Today;
				foreach (JsonData kDaily in Rows("DailyStage", "Type", GAME_MODE.ST_DUNGEON))
				{
					foreach (JsonData kStage in Rows("StageInfo", "DungeonID", Cell(kDaily, "DailyStage", "Available_Day") == ack.weekIdx ? Cell(kDaily, "DailyStage", "Value") : 0))
						Account.stDungeons.count = Cell(kStage, "StageInfo", "Allcount");
				}
			}
			ack.stDungeons = Account.stDungeons;
		}

		readonly Dictionary<LD.Account, DateTime> dicSTDungeonDays = new Dictionary<LD.Account, DateTime>();

		// A heroes battle entered (or skipped iRuns times): refused with the game's message without entries left, else
		// started as every game and counted.
		void STDungeonEntry(LD.GameStart.Req req, LD.GameStart.Ack ack, int iRuns)
		{
			if (Account.stDungeons.count < iRuns)
				throw new Refused("Hero_Sparring_Dungeon_Retry");
			GameStart(req, ack);
			Account.stDungeons.count -= iRuns;
		}

		public void EFSTDungeonGameStart(LD.EFSTDungeonGameStart.Req req, LD.EFSTDungeonGameStart.Ack ack)
		{
			STDungeonEntry(req, ack, 1);
		}

		public void EFSTDungeonGameSkip(LD.EFSTDungeonGameSkip.Req req, LD.EFSTDungeonGameSkip.Ack ack)
		{
			STDungeonEntry(req, ack, Math.Max(1, req.count));
			ack.count = Account.stDungeons.count;
		}

		// A won heroes battle keeps the stage's best stars; the entries left come back.
		public void EFSTDungeonGameEnd(LD.EFSTDungeonGameEnd.Req req, LD.EFSTDungeonGameEnd.Ack ack)
		{
			GameEnd(req, ack);
			LD.Account.STDungeon.Stage kStage;
			if (!Account.stDungeons.stages.TryGetValue(lStageIdx.ToString(), out kStage))
				Account.stDungeons.stages[lStageIdx.ToString()] = kStage = new LD.Account.STDungeon.Stage();
			kStage.stars = ack.stars = Math.Max(kStage.stars, ack.success == 1 ? 3 : 0);
			ack.count = Account.stDungeons.count;
		}

		// A floor entered: one of its Count entries a day (plus those bought), refused with the game's message when none is left.
		LD.Tower.Stage TowerEntry(long lStageIdx, int iRuns)
		{
			foreach (JsonData kStage in Rows("StageInfo", "StageID", lStageIdx))
			{
				long lDungeon = long.Parse(kStage[Column("StageInfo", "DungeonID")].ToString());
				LD.Tower kTower;
				if (!dicTowers.TryGetValue(lDungeon, out kTower))
					dicTowers[lDungeon] = kTower = new LD.Tower { dgIdx = lDungeon };
				LD.Tower.Stage kFloor;
				if (!kTower.stages.TryGetValue(lStageIdx, out kFloor))
					kTower.stages[lStageIdx] = kFloor = new LD.Tower.Stage();
				if (kFloor.count + iRuns > (int)kStage[Column("StageInfo", "Count")] + kFloor.charge)
					throw new Refused("Tower_Cannot_Enter");
				kFloor.count += iRuns;
				return kFloor;
			}
			return new LD.Tower.Stage();
		}

		// A floor won becomes the tower's cleared floor with its best stars.
		public void EFTowerGameEnd(LD.EFTowerGameEnd.Req req, LD.EFTowerGameEnd.Ack ack)
		{
			GameEnd(req, ack);
			foreach (LD.Tower kTower in dicTowers.Values)
			{
				LD.Tower.Stage kFloor;
				if (!kTower.stages.TryGetValue(lStageIdx, out kFloor))
					continue;
				if (ack.success == 1)
				{
					kFloor.stars = Math.Max(kFloor.stars, Math.Max(1, 3 - req.slots.FindAll(kSlot => kSlot.hp <= 0).Count));
					kTower.clearIdx = Math.Max(kTower.clearIdx, lStageIdx);
				}
				ack.count = kFloor.count;
				ack.stars = kFloor.stars;
				ack.charge = kFloor.charge;
				ack.clearIdx = ack.success == 1 ? lStageIdx : kTower.clearIdx;
			}
		}
		#endregion

		#region 쿠폰 (coupons)
		// A coupon not used yet pays its reward row once; any other code is refused as unknown.
		public void EFUseCoupon(LD.EFUseCoupon.Req req, LD.EFUseCoupon.Ack ack)
		{
			long lRewardID;
			if (!kData.coupons.TryGetValue(req.code, out lRewardID))
				throw new Refused("UNKNOWN_COUPON");
			kData.coupons.Remove(req.code);
			PayReward(lRewardID, ack.rewards);
		}
		#endregion

		#region 튜토리얼 (the guide)
		// The guide done: the account's guide value becomes the next guide's index.
		public void EFGuideSetStep(LD.EFGuideSetStep.Req req, LD.EFGuideSetStep.Ack ack)
		{
			Account.guide = req.guide;
			ack.guide = Account.guide;
		}
		#endregion

		#region 빙고 (bingo)
		// The lines as BingoPanel draws them (cells as row * 10 + column): 0-3 the rows, 4 the anti-diagonal, 5-8 the
		// columns, 9 the diagonal.
		static readonly int[][] arrBingoLines =
		{
			new[] { 0, 1, 2, 3 }, new[] { 10, 11, 12, 13 }, new[] { 20, 21, 22, 23 }, new[] { 30, 31, 32, 33 }, new[] { 3, 12, 21, 30 },
			new[] { 0, 10, 20, 30 }, new[] { 1, 11, 21, 31 }, new[] { 2, 12, 22, 32 }, new[] { 3, 13, 23, 33 }, new[] { 0, 11, 22, 33 }
		};
		readonly Random kBingoRandom = new Random();

		public void EFBingoInfo(LD.EFBingoInfo.Req req, LD.EFBingoInfo.Ack ack)
		{
			LD.EFBingoInfo.Ack kBingo = kData.bingo;
			ack.boardList = kBingo.boardList;
			ack.rewardList = kBingo.rewardList;
			ack.clearReward = kBingo.clearReward;
			ack.clearRewardType = kBingo.clearRewardType;
			ack.clearRewardCount = kBingo.clearRewardCount;
			ack.energy = kBingo.energy;
		}

		// A run spends EVENT_BINGO_NEED_ENERGY of the bingo energy (refused when short) and marks a cell (BingoMark).
		public void EFBingoRun(LD.EFBingoRun.Req req, LD.EFBingoRun.Ack ack)
		{
			int iNeed = (int)FixC("EVENT_BINGO_NEED_ENERGY");
			if (kData.bingo.energy.remain < iNeed)
				throw new Refused("Not_Enough_Capital");
			kData.bingo.energy.remain -= iNeed;
			ack.board = BingoMark(ack.bingoList, ack.rewards);
			ack.rewardList = kData.bingo.rewardList;
			ack.energy = kData.bingo.energy;
		}

		// A special run marks a cell (BingoMark) for the price of the first goods row of category 52.
		public void EFBingoSpecialRun(LD.EFBingoSpecialRun.Req req, LD.EFBingoSpecialRun.Ack ack)
		{
			JsonData kGoods = Single(Rows("Goods", "Category", 52));
			ack.asset = Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")]);
			ack.board = BingoMark(ack.bingoList, ack.rewards);
			ack.rewardList = kData.bingo.rewardList;
		}

		// Bingo energy bought: the first goods row of category 51, its price spent and its count gained.
		public void EFBingoBuyEnergy(LD.EFBingoBuyEnergy.Req req, LD.EFBingoBuyEnergy.Ack ack)
		{
			JsonData kGoods = Single(Rows("Goods", "Category", 51));
			ack.asset = Spend((int)kGoods[Column("Goods", "Currency")], (int)kGoods[Column("Goods", "Price_Max")]);
			kData.bingo.energy.energy += (int)kGoods[Column("Goods", "Count_Max")];
			kData.bingo.energy.remain += (int)kGoods[Column("Goods", "Count_Max")];
			ack.energy = kData.bingo.energy;
		}

		// A cleared board starts over: every cell and line unmarked.
		public void EFBingoReset(LD.EFBingoReset.Req req, LD.EFBingoReset.Ack ack)
		{
			LD.EFBingoInfo.Ack kBingo = kData.bingo;
			kBingo.boardList.ForEach(ltRow => ltRow.ForEach(kCell => kCell.enable = 0));
			kBingo.rewardList.ForEach(kLine => kLine.enable = 0);
			ack.boardList = kBingo.boardList;
			ack.rewardList = kBingo.rewardList;
			ack.clearReward = kBingo.clearReward;
			ack.clearRewardType = kBingo.clearRewardType;
			ack.clearRewardCount = kBingo.clearRewardCount;
		}

		// New rewards for the board for the price of the first goods row of category 53: each line not taken yet
		// and the clear prize drawn by Rate among the WeeklyCharacter rows of Event_Type 3 that the reward list shows
		// (GroupID 1 the lines', 2 the clear prize's); the lines taken keep theirs.
		public void EFBingoChangeReward(LD.EFBingoChangeReward.Req req, LD.EFBingoChangeReward.Ack ack)
		{
			LD.EFBingoInfo.Ack kBingo = kData.bingo;
			JsonData kGoods = Single(Rows("Goods", "Category", 53));
			ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max"));
			foreach (LD.EFBingoInfo.Item kLine in kBingo.rewardList.Where(kLine => kLine.enable == 0))
			{
				JsonData kRow = BingoRewardRow(1);
				kLine.type = Cell(kRow, "WeeklyCharacter", "Type");
				kLine.value = Cell(kRow, "WeeklyCharacter", "Value");
				kLine.count = Cell(kRow, "WeeklyCharacter", "Count");
			}
			JsonData kClear = BingoRewardRow(2);
			kBingo.clearRewardType = Cell(kClear, "WeeklyCharacter", "Type");
			kBingo.clearReward = Cell(kClear, "WeeklyCharacter", "Value");
			kBingo.clearRewardCount = Cell(kClear, "WeeklyCharacter", "Count");
			ack.rewardList = kBingo.rewardList;
			ack.clearRewardType = kBingo.clearRewardType;
			ack.clearReward = kBingo.clearReward;
			ack.clearRewardCount = kBingo.clearRewardCount;
		}

		// A bingo reward row of a group, drawn by Rate.
		JsonData BingoRewardRow(int iGroup)
		{
			return Drawn(Rows("WeeklyCharacter", "Event_Type", 3).Where(kRow => Cell(kRow, "WeeklyCharacter", "GroupID") == iGroup).ToList(), "WeeklyCharacter", "Rate", kBingoRandom);
		}

		// A cell not marked yet, taken at random (as the panel's flashes over the board imply), is marked and its item paid;
		// each line it completes is marked and its reward paid (ltLines), and the clear reward once all lines are.
		LD.EFBingoRun.Pos BingoMark(List<int> ltLines, LD.GameReward kReward)
		{
			LD.EFBingoInfo.Ack kBingo = kData.bingo;
			List<int> ltFree = new List<int>();
			for (int i = 0; i < kBingo.boardList.Count; ++i)
				for (int j = 0; j < kBingo.boardList[i].Count; ++j)
					if (kBingo.boardList[i][j].enable == 0)
						ltFree.Add(i * 10 + j);
			if (ltFree.Count == 0)
				throw new Refused("Not_Available_Anymore");
			int iCell = ltFree[kBingoRandom.Next(ltFree.Count)];
			LD.EFBingoInfo.Item kCell = kBingo.boardList[iCell / 10][iCell % 10];
			kCell.enable = 1;
			GainReward(kCell.type, kCell.count, kCell.value, kReward);
			for (int i = 0; i < arrBingoLines.Length; ++i)
			{
				LD.EFBingoInfo.Item kLine = kBingo.rewardList[i];
				if (kLine.enable == 1 || !arrBingoLines[i].All(k => kBingo.boardList[k / 10][k % 10].enable == 1))
					continue;
				kLine.enable = 1;
				ltLines.Add(i);
				GainReward(kLine.type, kLine.count, kLine.value, kReward);
			}
			if (ltLines.Count > 0 && kBingo.rewardList.All(kLine => kLine.enable == 1))
				GainReward(kBingo.clearRewardType, kBingo.clearRewardCount, kBingo.clearReward, kReward);
			return new LD.EFBingoRun.Pos { x = iCell / 10, y = iCell % 10 };
		}
		#endregion

		#region 랭킹 (rankings)
		// The PVP or multi-PVP ranking: this account and the players the server keeps, by points, as "uid,ranking,nick,level,
		// icon,bg,points,clan name,clan gid,emblem" rows; the other rankings have no scores kept here and list no one.
		public void EFTopRankerList(LD.EFTopRankerList.Req req, LD.EFTopRankerList.Ack ack)
		{
			ack.rankType = req.rankType;
			ack.subKey = req.subKey;
			ack._list = new List<string>();
			if (req.rankType == (int)LD.EFTopRankerList.RankType.eIMMORTAL_ACCUM)
				ImmortalRanking(req.subKey, ack._list);		// the immortal temple's
			if (req.rankType != (int)LD.EFTopRankerList.RankType.ePVP_SINGLE_MODE && req.rankType != (int)LD.EFTopRankerList.RankType.ePVP_MULTI_MODE)
				return;
			List<LD.EFMultiPvPBattleList.Ack.Member> lstRanked = new List<LD.EFMultiPvPBattleList.Ack.Member>(kData.others);
			lstRanked.Add(new LD.EFMultiPvPBattleList.Ack.Member { uid = Account.uid, nick = Account.nick, level = Account.level, points = RankedMode(req.rankType).points, delegatee = Account.delegatee });
			lstRanked.Sort((a, b) => b.points.CompareTo(a.points));
			for (int i = 0; i < lstRanked.Count; ++i)
			{
				LD.EFMultiPvPBattleList.Ack.Member k = lstRanked[i];
				ack._list.Add(string.Join(",", new object[] { k.uid, i + 1, k.nick, k.level, k.delegatee.idx, k.delegatee.bg, k.points, k.clan.name, k.clan.gid, k.clan.emblemIdx }));
			}
		}
		#endregion

		#region 고대 던전 (the weekly dungeon)
		// A weekly dungeon entered: one of the Allcount entries of its stages (plus those bought), refused with the
		// game's message when none is left.
		LD.Account.WeeklyDungeon WeeklyEntry(long lStageIdx, int iRuns)
		{
			foreach (JsonData kStage in Rows("StageInfo", "StageID", lStageIdx))
			{
				LD.Account.WeeklyDungeon kWeekly = Weekly(kStage[Column("StageInfo", "DungeonID")].ToString());
				if (kWeekly.joinCount + iRuns > (int)kStage[Column("StageInfo", "Allcount")] + kWeekly.addCount)
					throw new Refused("Not_Available_Anymore");
				kWeekly.joinCount += iRuns;
				return kWeekly;
			}
			return new LD.Account.WeeklyDungeon();
		}

		// A won stage keeps its best stars; the entries counted so far come back.
		public void EFAncientGameEnd(LD.EFAncientGameEnd.Req req, LD.EFAncientGameEnd.Ack ack)
		{
			GameEnd(req, ack);
			foreach (LD.Account.WeeklyDungeon kWeekly in Account.weeklyDungeons.Values)
			{
				foreach (JsonData kStage in Rows("StageInfo", "StageID", lStageIdx))
				{
					if (kStage[Column("StageInfo", "DungeonID")].ToString() != kWeekly.dgIdx.ToString())
						continue;
					int iStars;
					kWeekly.stars.TryGetValue(lStageIdx.ToString(), out iStars);
					kWeekly.stars[lStageIdx.ToString()] = ack.stars = Math.Max(iStars, ack.success == 1 ? 3 : 0);
					ack.joinCount = kWeekly.joinCount;
					ack.addCount = kWeekly.addCount;
				}
			}
		}
		#endregion

		#region 불멸의 신전 (the immortal temple)
		// The run going on by account: its floors handed out (EFImmortalLinkStart) and its start.
		readonly Dictionary<LD.Account, int> dicImmortalLinks = new Dictionary<LD.Account, int>();
		readonly Dictionary<LD.Account, DateTime> dicImmortalStarts = new Dictionary<LD.Account, DateTime>();

		// The account's VIP row's value of a column (Immortal_Count: temples a day, Immortal_ReEnter: retries a day).
		int Vip(string strColumn)
		{
			foreach (JsonData kRow in Rows("VIP", "Grade", Account.vip.grade))
				return Cell(kRow, "VIP", strColumn);
			return 0;
		}

		// The temple of the stage's order (its attribute) as the account keeps it.
		LD.Account.Immortal Immortal(int iOrder)
		{
			LD.Account.Immortal kImmortal;
			if (!Account.immortals.TryGetValue(iOrder.ToString(), out kImmortal))
				Account.immortals[iOrder.ToString()] = kImmortal = new LD.Account.Immortal { idx = iOrder, attribute = iOrder };
			return kImmortal;
		}

		// A temple entered (ImmortalEntry); it starts as every game, with the team at full health. A run left going on
		// is resumed instead (resume: 1).
		public void EFImmortalGameStart(LD.EFImmortalGameStart.Req req, LD.EFImmortalGameStart.Ack ack)
		{
			int iOrder = StageOrder(req.stageIdx);
			LD.Account.Immortal kImmortal = Immortal(iOrder);
			if (req.resume == 1)
			{
				ImmortalResume(iOrder, req, ack);
				return;
			}
			ImmortalEntry(kImmortal, () => GameStart(req, ack));
			kImmortal.state = IMMORTAL_STATE.START;
			ack.joinDate = kImmortal.joinDate;
			ack.attribute = iOrder;
			foreach (LD.GameStart.Req.Team.Character kSlot in req.team.slots)
				foreach (JsonData kClass in Rows("Char_Evol_List", "ClassID", kSlot.charIdx))
					ack.slots.Add(new LD.EFImmortalGameStart.Ack.Character { charGrp = Cell(kClass, "Char_Evol_List", "Evolution_Group_Index"), health = 100, mana = 100, skills = kSlot.skills });
			dicImmortalTeams[Account] = ack.slots;
			dicImmortalLinks[Account] = 0;
			dicImmortalStarts[Account] = DateTime.Now;
			// A jump (the IMMORTAL_STEP goods row whose ID is the floor to start on) is paid; the floors below count as cleared.
			foreach (JsonData kStep in Rows("Goods", "Category", GOODS_CATEGORY.IMMORTAL_STEP))
			{
				if (Cell(kStep, "Goods", "ID") != req.startIdx)
					continue;
				ack.asset = Spend(Cell(kStep, "Goods", "Currency"), Cell(kStep, "Goods", "Price_Min"));
				dicImmortalLinks[Account] = req.startIdx - 1;
			}
			ack.startIdx = req.startIdx;
		}

		// The next floor: the ImmotalTempleMob rows of the temple's attribute whose Grade is the floor's number (the
		// floor before it counts as cleared); past the last floor the run ends.
		public void EFImmortalLinkStart(LD.EFImmortalLinkStart.Req req, LD.EFImmortalLinkStart.Ack ack)
		{
			int iLinks = dicImmortalLinks[Account];
			KeepImmortalTeam(req.slots);
			LD.Account.Immortal kImmortal = Immortal(req.attribute);
			kImmortal.state = iLinks > 0 ? IMMORTAL_STATE.FIRST_LINK_CLEAR : IMMORTAL_STATE.START;
			ack.link = new LD.EFImmortalLinkStart.Ack.Link { grade = iLinks, level = iLinks + 1 };
			foreach (JsonData kMob in Rows("ImmotalTempleMob", "Attribute", req.attribute))
			{
				if (Cell(kMob, "ImmotalTempleMob", "Grade") == iLinks + 1)
					ack.link.mons.Add(new LD.EFImmortalLinkStart.Ack.Link.Monster { idx = Cell(kMob, "ImmotalTempleMob", "Index"), gid = ++iGid, grade = (int)MONSTER_GRADE.EAZY });
			}
			ack.bEndLink = ack.link.mons.Count == 0 ? 1 : 0;
			dicImmortalLinks[Account] = iLinks + 1;
		}

		// The run's end: the floors before the last handed out are cleared; won when it passed the last floor with
		// someone alive, which pays the stage's reward. The temple keeps its best floor and time; its run is over today.
		public void EFImmortalGameEnd(LD.EFImmortalGameEnd.Req req, LD.EFImmortalGameEnd.Ack ack)
		{
			LD.Account.Immortal kImmortal = Immortal(req.attribute);
			bool bWon = req.slots.Exists(kSlot => kSlot.health > 0) && !Rows("ImmotalTempleMob", "Attribute", req.attribute).Any(kMob => Cell(kMob, "ImmotalTempleMob", "Grade") == dicImmortalLinks[Account]);
			ack.maxLink = dicImmortalLinks[Account] - 1;
			ack.lapTime = (int)(DateTime.Now - dicImmortalStarts[Account]).TotalSeconds;
			if (ack.maxLink > kImmortal.maxLvl || ack.maxLink == kImmortal.maxLvl && (ack.lapTime < kImmortal.lapTime || kImmortal.lapTime == 0))
			{
				kImmortal.maxLvl = ack.maxLink;
				kImmortal.lapTime = ack.lapTime;
			}
			kImmortal.state = (int)IMMORTAL_STATE.END;
			if (bWon)
				ack.rewards = StageReward(lStageIdx);
			ack.stage = kImmortal;
			List<string> ltRanking = new List<string>();
			ImmortalRanking(req.attribute, ltRanking);
			ack.ranking = ltRanking.FindIndex(s => s.StartsWith(Account.uid + ",")) + 1;
			ack.energy = Account.energy;
		}

		// A retry of a temple run today, while the VIP row's Immortal_ReEnter allows: the first IMMORTAL_RESTART goods row's price.
		public void EFImmortalGameRetry(LD.EFImmortalGameRetry.Req req, LD.EFImmortalGameRetry.Ack ack)
		{
			foreach (JsonData kStage in Rows("StageInfo", "StageID", req.stageIdx))
			{
				LD.Account.Immortal kImmortal = Immortal(Cell(kStage, "StageInfo", "StageOrder"));
				if (kImmortal.reEnter >= Vip("Immortal_ReEnter"))
					throw new Refused("Not_Available_Anymore");
				foreach (JsonData kGoods in Rows("Goods", "Category", GOODS_CATEGORY.IMMORTAL_RESTART))
				{
					ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Min"));
					break;
				}
				ack.retry = kImmortal.retry = 1;
			}
		}

		// The accounts that ran the temple of the order (0: all four, their floors and times added up), best floor
		// first then the shorter time, as EFTopRankerList's immortal rows "uid,ranking,nick,level,icon,bg,floor,time,
		// clan name,clan gid,emblem".
		void ImmortalRanking(int iOrder, List<string> ltRows)
		{
			Func<LD.Account.Immortal, bool> OfOrder = i => iOrder == 0 || i.attribute == iOrder;
			List<AccountData> ltRanked = dicAccounts.Values.Distinct().Where(k => k.account.immortals.Values.Any(OfOrder)).ToList();
			Func<AccountData, int> Floor = k => k.account.immortals.Values.Where(OfOrder).Sum(i => i.maxLvl);
			Func<AccountData, int> Time = k => k.account.immortals.Values.Where(OfOrder).Sum(i => i.lapTime);
			ltRanked.Sort((a, b) => Floor(a) != Floor(b) ? Floor(b).CompareTo(Floor(a)) : Time(a).CompareTo(Time(b)));
			for (int i = 0; i < ltRanked.Count; ++i)
			{
				LD.Account k = ltRanked[i].account;
				ltRows.Add(string.Join(",", new object[] { k.uid, i + 1, k.nick, k.level, k.delegatee.idx, k.delegatee.bg, Floor(ltRanked[i]), Time(ltRanked[i]), k.joinClan.name, k.joinClan.gid, k.joinClan.emblemIdx }));
			}
		}

		// The account's place in the temple's ranking (EFGameRankData of the immortal rank type).
		void ImmortalRankData(LD.EFGameRankData.Req req, LD.EFGameRankData.Ack ack)
		{
			List<string> ltRows = new List<string>();
			ImmortalRanking(req.subKey, ltRows);
			ack.total = ltRows.Count;
			ack.ranking = ltRows.FindIndex(s => s.StartsWith(Account.uid + ",")) + 1;
			ack.value = ack.ranking > 0 ? long.Parse(ltRows[ack.ranking - 1].Split(',')[6]) : 0;
		}
		#endregion

		#region The weekly dungeon's bought entry; a temple run resumed or taken straight
		// The weekly dungeon as the account keeps it, until the week's end (the next Sunday), when the game starts its counts over.
		LD.Account.WeeklyDungeon Weekly(string strDungeon)
		{
			LD.Account.WeeklyDungeon kWeekly;
			if (!Account.weeklyDungeons.TryGetValue(strDungeon, out kWeekly))
				Account.weeklyDungeons[strDungeon] = kWeekly = new LD.Account.WeeklyDungeon { dgIdx = long.Parse(strDungeon), resetDate = DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek) };
			return kWeekly;
		}

		// One more entry of a weekly dungeon (the result's retry with none left): bought while the VIP row's
		// Ancient_ReEnter is above those bought, for the first WEEKLY_REJOIN goods row's price (Price_Max, as the game
		// shows it).
		public void EFAncientGameTicketBuy(LD.EFAncientGameTicketBuy.Req req, LD.EFAncientGameTicketBuy.Ack ack)
		{
			LD.Account.WeeklyDungeon kWeekly = Weekly(req.dgIdx.ToString());
			if (kWeekly.addCount >= Vip("Ancient_ReEnter"))
				throw new Refused("Not_Available_Anymore");
			foreach (JsonData kGoods in Rows("Goods", "Category", GOODS_CATEGORY.WEEKLY_REJOIN))
			{
				ack.asset = Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Max"));
				break;
			}
			ack.dgIdx = req.dgIdx;
			ack.addCount = ++kWeekly.addCount;
		}

		// The run's team as its last floor found it (health, mana and cooldowns as EFImmortalLinkStart reports them).
		readonly Dictionary<LD.Account, List<LD.EFImmortalGameStart.Ack.Character>> dicImmortalTeams = new Dictionary<LD.Account, List<LD.EFImmortalGameStart.Ack.Character>>();

		int StageOrder(long lStageIdx)
		{
			return (int)Sum("StageInfo", "StageID", lStageIdx, "StageOrder");
		}

		// A temple entered (a start or a run taken straight): a temple not run today while the VIP row's Immortal_Count
		// allows, or one with a bought retry (refused otherwise); kPay spends what the entry costs.
		void ImmortalEntry(LD.Account.Immortal kImmortal, Action kPay)
		{
			if (kImmortal.joinDate >= DateTime.Today ? kImmortal.retry == 0 : Account.immortals.Values.Count(k => k.joinDate >= DateTime.Today) >= Vip("Immortal_Count"))
				throw new Refused("Not_Available_Anymore");
			kPay();
			if (kImmortal.joinDate >= DateTime.Today)
				++kImmortal.reEnter;
			kImmortal.retry = 0;
			kImmortal.joinDate = DateTime.Now;
		}

		void KeepImmortalTeam(List<LD.EFImmortalLinkStart.Req.Character> ltSlots)
		{
			foreach (LD.EFImmortalLinkStart.Req.Character kSlot in ltSlots)
			{
				LD.EFImmortalGameStart.Ack.Character kKept = dicImmortalTeams[Account].Find(k => k.charGrp == kSlot.charGrp);
				if (kKept == null)
					continue;
				kKept.health = kSlot.health;
				kKept.mana = kSlot.mana;
				kKept.coolTime = kSlot.coolTime;
			}
		}

		// The floor of the temple's run going on today (refused when none is).
		int ImmortalRunFloor(int iOrder)
		{
			LD.Account.Immortal kImmortal = Immortal(iOrder);
			if (kImmortal.joinDate < DateTime.Today || kImmortal.state != IMMORTAL_STATE.START && kImmortal.state != IMMORTAL_STATE.FIRST_LINK_CLEAR || !dicImmortalTeams.ContainsKey(Account))
				throw new Refused("Not_Available_Anymore");
			return dicImmortalLinks[Account];
		}

		// The run going on in the temple (its map's enter button): the floor it is on, its time and its team.
		public void EFImmortalDetail(LD.EFImmortalDetail.Req req, LD.EFImmortalDetail.Ack ack)
		{
			ack.grade = ImmortalRunFloor(req.attribute);
			ack.lapTime = (int)(DateTime.Now - dicImmortalStarts[Account]).TotalSeconds;
			foreach (LD.EFImmortalGameStart.Ack.Character kKept in dicImmortalTeams[Account])
				ack.slots.Add(new LD.EFImmortalDetail.Ack.Character { charGrp = kKept.charGrp, health = kKept.health, mana = kKept.mana, coolTime = kKept.coolTime, skills = kKept.skills });
		}

		// The run going on resumed: a new game of its stage with its team as its last floor found it, that floor handed
		// out again; nothing is spent (its start paid).
		void ImmortalResume(int iOrder, LD.EFImmortalGameStart.Req req, LD.EFImmortalGameStart.Ack ack)
		{
			dicImmortalLinks[Account] = Math.Max(0, ImmortalRunFloor(iOrder) - 1);
			ack.resume = 1;
			ack.gameKey = ++lGameKey;
			lStageIdx = req.stageIdx;
			ack.energy = Account.energy;
			ack.attribute = iOrder;
			ack.joinDate = Immortal(iOrder).joinDate;
			ack.lapTime = (int)(DateTime.Now - dicImmortalStarts[Account]).TotalSeconds;
			ack.slots = dicImmortalTeams[Account];
		}

		// A temple run taken straight (the team panel's straight button): entered as a start is, for the stage's
		// EnergySpend (the button's price); it ends at once, paying the stage's reward when the temple's best run passed
		// its last floor (as a won run pays it).
		public void EFImmortalGameSkip(LD.EFImmortalGameSkip.Req req, LD.EFImmortalGameSkip.Ack ack)
		{
			int iOrder = StageOrder(req.stageIdx);
			LD.Account.Immortal kImmortal = Immortal(iOrder);
			ImmortalEntry(kImmortal, () => Spend(CURRENCY_TYPE.ENERGY, Sum("StageInfo", "StageID", req.stageIdx, "EnergySpend")));
			kImmortal.state = IMMORTAL_STATE.END;
			if (!Rows("ImmotalTempleMob", "Attribute", iOrder).Any(kMob => Cell(kMob, "ImmotalTempleMob", "Grade") > kImmortal.maxLvl))
				ack.rewards = StageReward(req.stageIdx);
			ack.attribute = iOrder;
			ack.energy = Account.energy;
		}
		#endregion

		#region The teams that cleared a stage; the temple's rank rewards
		// The accounts the server keeps whose dungeon holds the stage cleared, each with its stars and its last team as its
		// heroes stand now (a hero's class is the Char_Evol_List row of its grade).
		public void EFStageClearDeck(LD.EFStageClearDeck.Req req, LD.EFStageClearDeck.Ack ack)
		{
			foreach (JsonData kStage in Rows("StageInfo", "StageID", req.stageIdx))
			{
				int iOrder = Cell(kStage, "StageInfo", "StageOrder");
				foreach (AccountData k in dicAccounts.Values.Distinct())
				{
					LD.Dungeon kDungeon;
					if (!k.account.dungeons.TryGetValue(kStage[Column("StageInfo", "DungeonID")].ToString(), out kDungeon) || kDungeon.stages.Count < iOrder || kDungeon.stages[iOrder - 1].stars == 0)
						continue;
					LD.EFStageClearDeck.Item kItem = new LD.EFStageClearDeck.Item { key = k.account.uid, uid = k.account.uid, nick = k.account.nick, level = k.account.level, stars = kDungeon.stages[iOrder - 1].stars, delegatee = k.account.delegatee, joinClan = k.account.joinClan };
					LD.Character kHero;
					foreach (LD.Account.Team.Character kSlot in k.account.lastTeam.slots)
						if (k.characters.TryGetValue(kSlot.charGrp.ToString(), out kHero))
							foreach (JsonData kClass in Rows("Char_Evol_List", "Evolution_Group_Index", kHero.charGrp).Where(r => Cell(r, "Char_Evol_List", "Evolution_Grade") == kHero.grade))
								kItem.team.slots.Add(new LD.Account.Team.Character { charGrp = kHero.charGrp, charIdx = Cell(kClass, "Char_Evol_List", "ClassID"), grade = kHero.grade, level = kHero.level, itemAdvance = kHero.itemAdvance });
					ack.list.Add(kItem);
				}
			}
		}

		// The account's best place in the temple's rankings (0 all temples, else a temple it has run): count the best
		// ranking, rate the best share of the ranked; idx -1 when it is in none.
		public void EFImmortalRank(LD.EFImmortalRank.Req req, LD.EFImmortalRank.Ack ack)
		{
			ack.count.idx = ack.rate.idx = -1;
			foreach (int iOrder in new[] { 0 }.Concat(Account.immortals.Values.Select(i => i.attribute).OrderBy(i => i)))
			{
				List<string> ltRows = new List<string>();
				ImmortalRanking(iOrder, ltRows);
				int iRanking = ltRows.FindIndex(s => s.StartsWith(Account.uid + ",")) + 1;
				if (iRanking == 0)
					continue;
				if (ack.count.idx == -1 || iRanking < ack.count.ranking)
					ack.count = new LD.EFImmortalRank.Ack.Data { idx = iOrder, total = ltRows.Count, ranking = iRanking };
				if (ack.rate.idx == -1 || (long)iRanking * ack.rate.total < (long)ack.rate.ranking * ltRows.Count)
					ack.rate = new LD.EFImmortalRank.Ack.Data { idx = iOrder, total = ltRows.Count, ranking = iRanking };
			}
		}
		#endregion

		#region 재화 (helpers every handler uses)
		// What the account holds of a currency, as the game's NetDataManager reads it (lValue: the item ID or charGrp).
		long Held(int iCurrency, long lValue = 0)
		{
			LD.Item kItem;
			LD.Character kCharacter;
			long lCount;
			switch (iCurrency)
			{
			case CURRENCY_TYPE.ITEM: return Account.items.TryGetValue(lValue.ToString(), out kItem) ? kItem.count : 0;
			case CURRENCY_TYPE.ENERGY: return Account.energy.count;
			case CURRENCY_TYPE.SOUL_STONE: return kData.characters.TryGetValue(lValue.ToString(), out kCharacter) ? kCharacter.soulStone : 0;
			case CURRENCY_ACCOUNT_EXP: return Account.exp;
			}
			Account.assets.TryGetValue(iCurrency.ToString(), out lCount);
			return lCount;
		}

		const int CURRENCY_ACCOUNT_EXP = 15;		// as NetDataManager names it

		// Sets what the account holds of a currency; the Asset of the change as acks send it (remain: the new count).
		LD.Asset SetHeld(int iCurrency, long lValue, long lCount, long lChange)
		{
			LD.Character kCharacter;
			switch (iCurrency)
			{
			case CURRENCY_TYPE.ITEM:
				if (lCount > 0)
					Account.items[lValue.ToString()] = new LD.Item { idx = (int)lValue, count = (int)lCount };
				else
					Account.items.Remove(lValue.ToString());
				break;
			case CURRENCY_TYPE.ENERGY: Account.energy.count = (int)lCount; break;
			case CURRENCY_TYPE.SOUL_STONE:
				if (kData.characters.TryGetValue(lValue.ToString(), out kCharacter))
					kCharacter.soulStone = (int)lCount;
				break;
			case CURRENCY_ACCOUNT_EXP: Account.exp = lCount; break;
			default: Account.assets[iCurrency.ToString()] = lCount; break;
			}
			return new LD.Asset { currency = iCurrency, count = (int)lChange, value = (int)lValue, remain = (int)lCount };
		}

		// Refuses the request with the shortage result the game shows unless the account holds lCount of the currency.
		void Need(int iCurrency, long lCount, long lValue = 0)
		{
			if (Held(iCurrency, lValue) < lCount)
				throw new Refused(iCurrency == CURRENCY_TYPE.ENERGY ? "__energy_count" : iCurrency == CURRENCY_TYPE.SOUL_STONE ? "__character_soul_stone_lack" : "Not_Enough_Capital");
		}

		// Checks a cost against the account (refusing when short) and spends it; the Asset as acks send it.
		LD.Asset Spend(int iCurrency, long lCount, long lValue = 0)
		{
			Need(iCurrency, lCount, lValue);
			return SetHeld(iCurrency, lValue, Held(iCurrency, lValue) - lCount, lCount);
		}

		// Adds lCount of a currency to the account; the Asset as acks send it.
		LD.Asset Gain(int iCurrency, long lCount, long lValue = 0)
		{
			return SetHeld(iCurrency, lValue, Held(iCurrency, lValue) + lCount, lCount);
		}

		// Adds a gain to the account and to a reward ack as the game reads it (energy in energy, the rest in assets).
		void GainReward(int iCurrency, long lCount, long lValue, LD.GameReward kReward)
		{
			LD.Asset kAsset = Gain(iCurrency, lCount, lValue);
			if (iCurrency == CURRENCY_TYPE.ENERGY)
				kReward.energy = new LD.GameReward.Energy { gain = kAsset.count, count = kAsset.remain };
			else
				kReward.assets.Add(kAsset);
		}

		// Pays the rows of a Table_Reward RewardID (Type: the currency, Value, Count) into the account and kReward.
		void PayReward(long lRewardID, LD.GameReward kReward)
		{
			foreach (JsonData kRow in Rows("Reward", "RewardID", lRewardID))
				GainReward(Cell(kRow, "Reward", "Type"), Cell(kRow, "Reward", "Count"), Cell(kRow, "Reward", "Value"), kReward);
		}
		#endregion

		#region 게임
		// Every *GameStart: the stage's EnergySpend spent (not for a ruins fight: it costs the entry goods that its
		// screen shows and checks, spent by EFFriendBossStart), a new game key and each LinkInfo monster of the stage as
		// "Index,gid". A skip (*GameSkip) spends the energy and its Skip_Price_Type/Count for each of its runs and
		// pays each run the stage's reward.
		public void GameStart(LD.GameStart.Req req, LD.GameStart.Ack ack)
		{
			LD.EFGameSkip.Req kSkip = req as LD.EFGameSkip.Req;
			int iRuns = kSkip == null ? 1 : Math.Max(1, kSkip.count);
			foreach (JsonData kStage in Rows("StageInfo", "StageID", req.stageIdx))
			{
				int iEnergy = req is LD.EFFriendBossStart.Req ? 0 : (int)kStage[Column("StageInfo", "EnergySpend")] * iRuns;
				Need(CURRENCY_TYPE.ENERGY, iEnergy);
				if (req is LD.EFTowerGameStart.Req || req is LD.EFTowerGameSkip.Req)
					TowerEntry(req.stageIdx, iRuns);
				if (req is LD.EFAncientGameStart.Req || req is LD.EFAncientGameSkip.Req)
					WeeklyEntry(req.stageIdx, iRuns);
				if (kSkip != null)
					((LD.EFGameSkip.Ack)ack).asset = Spend((int)kStage[Column("StageInfo", "Skip_Price_Type")], (int)kStage[Column("StageInfo", "Skip_Price_Count")] * iRuns);
				Spend(CURRENCY_TYPE.ENERGY, iEnergy);
			}
			ack.gameKey = ++lGameKey;
			lStageIdx = req.stageIdx;
			foreach (JsonData kRow in Rows("LinkInfo", "StageID", req.stageIdx))
				ack._monsters.Add(kRow[Column("LinkInfo", "Index")].ToString() + "," + (++iGid));
			ack.energy = Account.energy;
			for (int i = 0; kSkip != null && i < iRuns; ++i)
				((LD.EFGameSkip.Ack)ack).rewards.Add(StageReward(req.stageIdx));
		}

		// A won stage's reward: the gold its StageItem row lists.
		LD.GameReward StageReward(long lStageIdx)
		{
			LD.GameReward kReward = new LD.GameReward();
			foreach (JsonData kItem in Rows("StageItem", "StageID", lStageIdx))
				kReward.assets.Add(Gain(CURRENCY_TYPE.GOLD, (int)kItem[Column("StageItem", "Gold")]));
			return kReward;
		}

		// Every *GameEnd: won when the game was not left from the pause menu and someone of the team is alive. A won
		// stage is stored as cleared in its dungeon and pays the account its StageItem Exp (accountExp: the new total,
		// which the lobby's level check reads); characters come back as they are (the stand-in gives them no exp).
		public void GameEnd(LD.GameEnd.Req req, LD.GameEnd.Ack ack)
		{
			ack.success = req.endType == 0 && req.slots.Exists(kSlot => kSlot.hp > 0) ? 1 : 0;
			int iStars = ack.success == 1 ? 3 : 0;
			ack.accountExp = (int)Gain(CURRENCY_ACCOUNT_EXP, ack.success * Sum("StageItem", "StageID", lStageIdx, "Exp")).remain;
			if (ack is LD.EFDungeonGameEnd.Ack)
				((LD.EFDungeonGameEnd.Ack)ack).stars = iStars;
			// The stage's gold before the first-clear reward: the game takes each asset's remain in that order.
			if (ack.success == 1)
				ack.rewards = StageReward(lStageIdx);
			foreach (JsonData kStage in Rows("StageInfo", "StageID", ack.success == 1 ? lStageIdx : 0))
			{
				string strDungeon = kStage[Column("StageInfo", "DungeonID")].ToString();
				int iStageOrder = (int)kStage[Column("StageInfo", "StageOrder")];
				LD.Dungeon kDungeon;
				if (!Account.dungeons.TryGetValue(strDungeon, out kDungeon))
				{
					kDungeon = new LD.Dungeon();
					kDungeon.dgIdx = long.Parse(strDungeon);
					Account.dungeons[strDungeon] = kDungeon;
				}
				while (kDungeon.stages.Count < iStageOrder)
					kDungeon.stages.Add(new LD.Dungeon.Stage());
				// A first clear pays its StageItem's FirstReward row.
				if (kDungeon.stages[iStageOrder - 1].stars == 0)
					PayReward(Sum("StageItem", "StageID", lStageIdx, "FirstReward"), ack.first);
				kDungeon.stages[iStageOrder - 1].stars = Math.Max(kDungeon.stages[iStageOrder - 1].stars, iStars);
				kDungeon.clearIdx = Math.Max(kDungeon.clearIdx, lStageIdx);
				// A won normal stage whose row names a ruins stage (FbossGroup) finds that boss when the account has none alive.
				long lRuins = (int)kStage[Column("StageInfo", "FbossGroup")];
				if (ack is LD.EFDungeonGameEnd.Ack && lRuins > 0 && !kData.friendBosses.Exists(kFound => kFound.owner.uid == Account.uid && kFound.ttl > DateTime.Now))
					((LD.EFDungeonGameEnd.Ack)ack).friendStage = (int)FindFriendBoss(lRuins);
			}
			ack.energy = Account.energy;
			ack.characters = Characters();
		}

		// The account's characters as game ends send them back.
		List<LD.GameEnd.Ack.Character> Characters()
		{
			List<LD.GameEnd.Ack.Character> ltCharacters = new List<LD.GameEnd.Ack.Character>();
			foreach (LD.Character kCharacter in kData.characters.Values)
				ltCharacters.Add(new LD.GameEnd.Ack.Character { charGrp = kCharacter.charGrp, level = kCharacter.level, exp = (int)kCharacter.exp });
			return ltCharacters;
		}

		// Skip tickets bought: the first Goods row of the SKIP_TICKET category costs Price_Min of its Currency a ticket.
		public void EFSkipTicketBuy(LD.EFSkipTicketBuy.Req req, LD.EFSkipTicketBuy.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Category", GOODS_CATEGORY.SKIP_TICKET))
			{
				ack.assets.Add(Spend(Cell(kGoods, "Goods", "Currency"), Cell(kGoods, "Goods", "Price_Min") * req.count));
				ack.assets.Add(Gain(CURRENCY_TYPE.SKIP_TICKET, req.count));
				break;
			}
		}

		// A number cell of a table row.
		int Cell(JsonData kRow, string strSheet, string strColumn)
		{
			return (int)kRow[Column(strSheet, strColumn)];
		}

		// The sum of a number column over the rows whose strKey is lValue (0 when there is none).
		long Sum(string strSheet, string strKey, long lValue, string strColumn)
		{
			long lSum = 0;
			foreach (JsonData kRow in Rows(strSheet, strKey, lValue))
				lSum += Cell(kRow, strSheet, strColumn);
			return lSum;
		}

		int Column(string strSheet, string strColumn)
		{
			JsonData kColumns = kGameData[strSheet]["columns"];
			for (int i = 0; i < kColumns.Count; ++i)
			{
				if ((string)kColumns[i] == strColumn)
					return i;
			}
			return -1;
		}

		IEnumerable<JsonData> Rows(string strSheet, string strColumn, object kValue)
		{
			int iColumn = Column(strSheet, strColumn);
			JsonData kRows = kGameData[strSheet]["rows"];
			for (int i = 0; i < kRows.Count; ++i)
			{
				if (kRows[i][iColumn].ToString() == kValue.ToString())
					yield return kRows[i];
			}
		}
		#endregion
	}
}
