// Plain stand-in of the game server's messages: each POST /<name> is decoded as the game's LD.<name>.Req and
// answered with LD.<name>.Ack, written with the game's own NJson. The method named like the message fills the ack
// from the request and one account seeded from data/server/account.json; where the request names a change (a
// skill level, a nick, a quest step) it is applied to the account and returned. It holds no game rules (a game's
// end is read from the team's hp the request sends). A message without a method answers the failure result
// "not_handled" (the game shows it as a server error) and is logged. Billing (EFIAP*) is never granted.
// Helpers for handlers (region 재화): Held, Need, Spend, Gain, PayReward, and Refused to refuse with a code.
using System;
using System.Collections.Generic;
using System.IO;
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
			public List<LD.EFFriendBossList.Boss> friendBosses = new List<LD.EFFriendBossList.Boss>();	// bosses friends found
			public List<LD.EFMultiPvPBattleList.Ack.Member> others = new List<LD.EFMultiPvPBattleList.Ack.Member>();	// PVP players, their teams "1".."3"
			public List<LD.EFPvPHistory.Result> pvpHistory = new List<LD.EFPvPHistory.Result>();
			public Dictionary<string, LD.EFPvPHistoryStats.Ack> pvpStats = new Dictionary<string, LD.EFPvPHistoryStats.Ack>();
			public List<LD.EFMultiPvPHistory.Result> multiPvPHistory = new List<LD.EFMultiPvPHistory.Result>();
			public Dictionary<string, LD.EFSanctumList.opInfo> sanctum = new Dictionary<string, LD.EFSanctumList.opInfo>();	// by stage order
			public int withdrawStatus;		// LD.UserWithdrawStatus, set by EFUserWithDraw
			public DateTime withdrawDate;
		}

		// A handler throws it to refuse the request: the answer is an empty ack whose result is the code, which the game shows.
		public class Refused : Exception
		{
			public Refused(string strCode) : base(strCode) {}
		}

		AccountData kData;				// the account of the last EFUserLogin (the seed account until then)
		readonly Dictionary<string, AccountData> dicAccounts = new Dictionary<string, AccountData>();	// by the ID typed at login
		readonly int iVersion;
		readonly JsonData kGameData;		// every sheet of data/tables/Table_*.json by its name, e.g. StageInfo, Goods, Reward
		string strSessionKey = string.Empty;
		long lGameKey = 0;
		long lStageIdx = 0;
		int iGid = 0;

		public LD.Account Account { get { return kData.account; } }

		public GameMessages(string strDataDir, int iVersion)
		{
			this.iVersion = iVersion;
			kData = NJson.Decode<AccountData>(File.ReadAllText(Path.Combine(strDataDir, "server/account.json")));
			dicAccounts["guest01"] = kData;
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
				dicAccounts[strID] = kData;
			}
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

		public void EFAccountData(LD.EFAccountData.Req req, LD.EFAccountData.Ack ack)
		{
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

		public void EFGetChannelIdx(LD.EFGetChannelIdx.Req req, LD.EFGetChannelIdx.Ack ack)
		{
			ack.idx = "1";
		}
		#endregion

		#region 계정
		// Only this one account exists, so only its own nick is taken.
		public void EFNickCheck(LD.EFNickCheck.Req req, LD.EFNickCheck.Ack ack)
		{
			ack.bExisted = req.nick == Account.nick ? 1 : 0;
		}

		public void EFNickUpdate(LD.EFNickUpdate.Req req, LD.EFNickUpdate.Ack ack)
		{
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

		// The rewarded quest becomes the last one and the next index starts at step 0.
		public void EFQuestReward(LD.EFQuestReward.Req req, LD.EFQuestReward.Ack ack)
		{
			Account.lastQuestIdx = req.idx;
			Account.quest = new LD.Account.Quest();
			Account.quest.idx = req.idx + 1;
			ack.lastQuestIdx = Account.lastQuestIdx;
			ack.quest = Account.quest;
		}

		public void EFCharacterSkillUp(LD.EFCharacterSkillUp.Req req, LD.EFCharacterSkillUp.Ack ack)
		{
			LD.Character kCharacter;
			if (kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter))
			{
				foreach (LD.EFCharacterSkillUp.skill kSkill in req.skills)
				{
					Dictionary<string, LD.Character.Skill> dicSkills = kSkill.type == LD.Protocol.Enum.CharSkillTypeInt.Aura ? kCharacter.passive : kCharacter.active;
					LD.Character.Skill kLevel = new LD.Character.Skill();
					kLevel.level = kSkill.level;
					dicSkills[kSkill.idx.ToString()] = kLevel;
				}
			}
			ack.charGrp = req.charGrp;
			ack.skills = req.skills;
		}

		// Evolution (and a summon from grade 0) raises the grade by one; a character not owned yet is added.
		public void EFCharacterEvol(LD.EFCharacterEvol.Req req, LD.EFCharacterEvol.Ack ack)
		{
			LD.Character kCharacter;
			if (!kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter))
			{
				kCharacter = new LD.Character();
				kCharacter.charGrp = req.charGrp;
				kCharacter.level = 1;
				kData.characters[req.charGrp.ToString()] = kCharacter;
				Account.charGrps.Add(req.charGrp);
			}
			kCharacter.grade++;
			ack.character = kCharacter;
		}

		public void EFItemEnchant(LD.EFItemEnchant.Req req, LD.EFItemEnchant.Ack ack)
		{
			LD.Character kCharacter;
			if (kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter))
			{
				foreach (LD.EFItemEnchant.item kItem in req.items)
					Equip(kCharacter, kItem.parts).level = kItem.level;
			}
			ack.charGrp = req.charGrp;
			ack.items = req.items;
		}

		// The jewel moves from the account's jewels into the part; on a reroll the one it replaces goes back.
		public void EFJewelEquip(LD.EFJewelEquip.Req req, LD.EFJewelEquip.Ack ack)
		{
			LD.Character kCharacter;
			LD.Jewel kJewel;
			if (kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter) && Account.jewels.TryGetValue(req.itemGid.ToString(), out kJewel))
			{
				LD.Character.Equip kEquip = Equip(kCharacter, req.parts);
				if (req.replaceType == LD.EFJewelEquip.Req.ReplaceType.JEWEL_REROLL && kEquip.jewel != null)
				{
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

		#region 영웅, 장비, 제작 (issue 23)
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

		#region 보석, 정령, 수련 슬롯 (issue 24)
		// A jewel in a hero's part rises one level, the jewels named used up and the NeedUpgradeGold of their EnchantExp
		// rows (their grade and level) paid.
		public void EFJewelEnchant(LD.EFJewelEnchant.Req req, LD.EFJewelEnchant.Ack ack)
		{
			LD.Jewel kJewel = Equip(kData.characters[req.charGrp.ToString()], req.parts).jewel;
			int iGold = 0;
			foreach (long lGid in req.itemGids)
				iGold += (int)Single(EnchantExp(Account.jewels[lGid.ToString()]))[Column("EnchantExp", "NeedUpgradeGold")];
			ack.asset = Spend(CURRENCY_TYPE.GOLD, iGold);
			foreach (long lGid in req.itemGids)
				Account.jewels.Remove(lGid.ToString());
			kJewel.level++;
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

		// The EnchantExp rows of a jewel's grade and level.
		IEnumerable<JsonData> EnchantExp(LD.Jewel kJewel)
		{
			foreach (JsonData kRow in Rows("EnchantExp", "Grade", kJewel.grade))
				if ((int)kRow[Column("EnchantExp", "Upgrade")] == kJewel.level)
					yield return kRow;
		}

		// A spirit goes from the account onto the hero; one it replaces is gone (delSpiritGid).
		public void EFSpiritEquip(LD.EFSpiritEquip.Req req, LD.EFSpiritEquip.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			if (kCharacter.spirit != null)
				ack.delSpiritGid = kCharacter.spirit.gid;
			kCharacter.spirit = ack.spirit = Account.spirits[req.spiritGid.ToString()];
			Account.spirits.Remove(req.spiritGid.ToString());
			ack.replaceType = req.replaceType;
			ack.character = kCharacter;
		}

		// The hero's spirit rises one level, the spirits named used up.
		public void EFSpiritEquipLvlUp(LD.EFSpiritEquipLvlUp.Req req, LD.EFSpiritEquipLvlUp.Ack ack)
		{
			LD.Character kCharacter = kData.characters[req.charGrp.ToString()];
			foreach (long lGid in req.burnSpirits)
				Account.spirits.Remove(lGid.ToString());
			kCharacter.spirit.level++;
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
		#endregion

		#region 수련
		// The heroes in the training slots, keyed by slot; the exp they gained is not worked out here.
		public void EFTrainGainExp(LD.EFTrainGainExp.Req req, LD.EFTrainGainExp.Ack ack)
		{
			ack.characters = new Dictionary<string, LD.EFTrainGainExp.Ack.Character>();
			LD.Character kCharacter;
			foreach (LD.Account.Training kTraining in Account.trainings.Values)
			{
				if (kData.characters.TryGetValue(kTraining.charGrp.ToString(), out kCharacter))
					ack.characters[kTraining.idx.ToString()] = new LD.EFTrainGainExp.Ack.Character { charGrp = kCharacter.charGrp, level = kCharacter.level, exp = (int)kCharacter.exp, date = kTraining.date, next = kTraining.next };
			}
		}

		// The hero goes into the slot.
		public void EFTrainSetSlot(LD.EFTrainSetSlot.Req req, LD.EFTrainSetSlot.Ack ack)
		{
			LD.Account.Training kTraining;
			LD.Character kCharacter;
			if (Account.trainings.TryGetValue(req.idx.ToString(), out kTraining) && kData.characters.TryGetValue(req.charGrp.ToString(), out kCharacter))
			{
				kTraining.charGrp = req.charGrp;
				ack.character = new LD.EFTrainSetSlot.Ack.Character { charGrp = kCharacter.charGrp, level = kCharacter.level, exp = (int)kCharacter.exp };
			}
			ack.training = kTraining;
		}
		#endregion

		#region 보석
		// The jewels named are used up and the jewel in the inventory rises one level.
		public void EFJewelEnchantInInven(LD.EFJewelEnchantInInven.Req req, LD.EFJewelEnchantInInven.Ack ack)
		{
			foreach (long lGid in req.itemGids)
				Account.jewels.Remove(lGid.ToString());
			ack.jewel = Account.jewels[req.target.ToString()];
			ack.jewel.level++;
			ack.itemGids = req.itemGids;
		}
		#endregion

		#region 정령
		// The spirits named are used up and the spirit rises one level.
		public void EFSpiritLvlUp(LD.EFSpiritLvlUp.Req req, LD.EFSpiritLvlUp.Ack ack)
		{
			foreach (long lGid in req.burnSpirits)
				Account.spirits.Remove(lGid.ToString());
			ack.spirit = Account.spirits[req.spiritGid.ToString()];
			ack.spirit.level++;
			ack.burnSpirits = req.burnSpirits;
		}
		#endregion

		#region 일일 임무, 업적
		public void EFDailyQuestList(LD.EFDailyQuestList.Req req, LD.EFDailyQuestList.Ack ack)
		{
			ack.resetDate = DateTime.Today;
			ack.maxCount = kData.dailyQuests.Count;
			ack._dailyQuests = kData.dailyQuests;
		}

		// An achieved quest (state 1) asked for becomes rewarded (state 2); the reward itself is not given here.
		public void EFDailyQuestReward(LD.EFDailyQuestReward.Req req, LD.EFDailyQuestReward.Ack ack)
		{
			for (int i = 0; i < kData.dailyQuests.Count; ++i)
			{
				LD.DailyQuest kQuest = new LD.DailyQuest(kData.dailyQuests[i]);
				if (kQuest.state == 1 && req.idxList.Contains(kQuest.idx))
				{
					kData.dailyQuests[i] = kQuest.idx + ",2," + kQuest.value;
					ack.idxList.Add(kQuest.idx);
				}
			}
			ack.vip.grade = Account.vip.grade;
			ack.vip.points = Account.vip.points;
		}

		public void EFEventList(LD.EFEventList.Req req, LD.EFEventList.Ack ack)
		{
			ack.iList = kData.events;
		}

		// The event's reward is taken (state 2); the reward itself is not given here.
		public void EFEventReward(LD.EFEventReward.Req req, LD.EFEventReward.Ack ack)
		{
			LD.EFEventList.Item kEvent = kData.events.Find(kItem => kItem.idx == req.idx);
			if (kEvent != null)
			{
				kEvent.state = 2;
				ack.item = kEvent;
			}
		}

		public void EFAchieveList(LD.EFAchieveList.Req req, LD.EFAchieveList.Ack ack)
		{
			ack._list = kData.achieves;
		}

		// The named achievement's reward is taken: it moves on to its next level (the reward itself is not given here).
		public void EFAchieveReward(LD.EFAchieveReward.Req req, LD.EFAchieveReward.Ack ack)
		{
			for (int i = 0; i < kData.achieves.Count; ++i)
			{
				LD.Achievement kAchieve = new LD.Achievement(kData.achieves[i]);
				if (kAchieve.idx == req.idx)
				{
					kData.achieves[i] = kAchieve.idx + "," + (kAchieve.level + 1) + "," + kAchieve.value;
					ack._list.Add(kData.achieves[i]);
				}
			}
		}
		#endregion

		#region 상점
		// The weekly box stays the same for a week from the first ask; it holds no goods.
		public void EFShopGetSoulBoxGoods(LD.EFShopGetSoulBoxGoods.Req req, LD.EFShopGetSoulBoxGoods.Ack ack)
		{
			ack.idx = 1;
			ack.startDate = DateTime.Today;
			ack.endDate = DateTime.Today.AddDays(7);
		}

		// Goods of the table (Table_Shop Goods) bought with a game currency: Price_Max of Currency is paid and
		// Count_Max of Kind gained; both come back with what the account holds afterwards. Paid products are not sold here.
		public void EFShopBuyGoods(LD.EFShopBuyGoods.Req req, LD.EFShopBuyGoods.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Index", req.idx))
			{
				int iCurrency = (int)kGoods[Column("Goods", "Currency")], iKind = (int)kGoods[Column("Goods", "Kind")];
				if (iCurrency == CURRENCY_TYPE.REAL_CASH)
					continue;
				ack.asset = new LD.Asset { currency = iCurrency, count = (int)kGoods[Column("Goods", "Price_Max")] };
				LD.Asset kGain = new LD.Asset { currency = iKind, count = (int)kGoods[Column("Goods", "Count_Max")], value = (int)kGoods[Column("Goods", "ID")] };
				Account.assets[iCurrency.ToString()] = Held(iCurrency) - ack.asset.count;
				ack.asset.remain = (int)Held(iCurrency);
				// Energy is the account's own count, not an asset.
				if (iKind == CURRENCY_TYPE.ENERGY)
				{
					ack.gains.energy = new LD.GameReward.Energy { gain = kGain.count, count = Account.energy.count += kGain.count };
					continue;
				}
				Account.assets[iKind.ToString()] = Held(iKind) + kGain.count;
				kGain.remain = (int)Held(iKind);
				ack.gains.assets.Add(kGain);
			}
			ack.category = req.category;
			ack.idx = req.idx;
		}

		// Items sold: count of them leave the account, and SellValue of their SellType is gained for each.
		public void EFItemSell(LD.EFItemSell.Req req, LD.EFItemSell.Ack ack)
		{
			LD.Item kItem = Account.items[req.idx.ToString()];
			foreach (JsonData kRow in Rows("ItemList", "ID", req.idx))
			{
				int iCurrency = (int)kRow[Column("ItemList", "SellType")], iGain = (int)kRow[Column("ItemList", "SellValue")] * req.count;
				Account.assets[iCurrency.ToString()] = Held(iCurrency) + iGain;
				ack.asset.Add(new LD.Asset { currency = iCurrency, count = iGain, remain = (int)Held(iCurrency) });
			}
			kItem.count -= req.count;
			if (kItem.count <= 0)
				Account.items.Remove(req.idx.ToString());
			ack.idx = req.idx;
			ack.count = kItem.count;
		}

		// Gold bought count times with the goods of the table: Price_Max of Currency paid and Count_Max of Kind gained each time.
		public void EFShopChargeGold(LD.EFShopChargeGold.Req req, LD.EFShopChargeGold.Ack ack)
		{
			foreach (JsonData kGoods in Rows("Goods", "Index", req.idx))
			{
				int iCurrency = (int)kGoods[Column("Goods", "Currency")], iKind = (int)kGoods[Column("Goods", "Kind")];
				ack.asset = new LD.Asset { currency = iCurrency, count = (int)kGoods[Column("Goods", "Price_Max")] * req.count };
				LD.Asset kGain = new LD.Asset { currency = iKind, count = (int)kGoods[Column("Goods", "Count_Max")] * req.count };
				Account.assets[iCurrency.ToString()] = Held(iCurrency) - ack.asset.count;
				Account.assets[iKind.ToString()] = Held(iKind) + kGain.count;
				ack.asset.remain = (int)Held(iCurrency);
				kGain.remain = (int)Held(iKind);
				ack.reward.assets.Add(kGain);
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

		#region 상점 목록, 뽑기, 기금 (issue 27)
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
			foreach (LD.EFGetRecommendFriend.Ack.Data kUser in kData.users.FindAll(kUser => kUser.uid == req.uid))
			{
				kData.friends.request[req.uid.ToString()] = new LD.FriendBase { uid = kUser.uid, nick = kUser.nick, level = kUser.level, clan = kUser.clan, delegatee = kUser.delegatee, accessTime = kUser.accessTime };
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
				Account.assets[CURRENCY_TYPE.CP.ToString()] = Held(CURRENCY_TYPE.CP) + kFriend.recvCnt;
				ack.asset = new LD.Asset { currency = CURRENCY_TYPE.CP, count = kFriend.recvCnt, remain = (int)Held(CURRENCY_TYPE.CP) };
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

		// The gift leaves the box and its items (type: the currency) are added to the account.
		public void EFGiftBoxAccept(LD.EFGiftBoxAccept.Req req, LD.EFGiftBoxAccept.Ack ack)
		{
			foreach (LD.EFMailBoxList.Ack.Inbox kGift in kData.mails.FindAll(kMail => kMail.idx == req.idx && kMail.category == 2))
			{
				foreach (LD.EFMailBoxList.Ack.Inbox.Item kItem in kGift.items)
				{
					Account.assets[kItem.type.ToString()] = Held(kItem.type) + kItem.count;
					ack.rewards.assets.Add(new LD.Asset { currency = kItem.type, count = kItem.count, value = kItem.value, remain = (int)Held(kItem.type) });
				}
				kData.mails.Remove(kGift);
			}
			ack.idx = req.idx;
		}
		#endregion

		#region 친구 보스, 유물 (issue 21)
		// The bosses friends found that have time left.
		public void EFFriendBossList(LD.EFFriendBossList.Req req, LD.EFFriendBossList.Ack ack)
		{
			ack.iList = kData.friendBosses.FindAll(kBoss => kBoss.ttl > DateTime.Now);
		}

		// Relics (currency 25, blessed 26) opened: each pays the reward row the depot previews (FRIEND_DUNGEON_REWARD_DISPLAY).
		public void EFRelicOpen(LD.EFRelicOpen.Req req, LD.EFRelicOpen.Ack ack)
		{
			int iCount = Math.Max(1, req.count);
			Spend(req.currency, iCount);
			ack.relic.Add(new LD.Asset { currency = req.currency, count = iCount, remain = (int)Held(req.currency) });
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

		double FixC(string strParameter)
		{
			foreach (JsonData kRow in Rows("FixC", "Parameter", strParameter))
				return double.Parse(kRow[Column("FixC", "Value")].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			return 0;
		}
		#endregion

		#region PVP (issue 21)
		// The defence team comes back as sent (the game keeps it as the account's PVP team).
		public void EFPvPDefendTeamSet(LD.EFPvPDefendTeamSet.Req req, LD.EFPvPDefendTeamSet.Ack ack)
		{
			ack.team = req.team;
			ack.ticket = Account.pvp.ticket;
		}

		// The other players the server keeps, each with its first team; the next free refresh an hour away.
		public void EFPvPBattleList(LD.EFPvPBattleList.Req req, LD.EFPvPBattleList.Ack ack)
		{
			ack.type = req.type;
			ack.next = DateTime.Now.AddHours(1);
			ack.points = Account.pvp.points;
			ack.asset = new LD.Asset { currency = CURRENCY_TYPE.PVP_TICKET, remain = Account.pvp.ticket };
			foreach (LD.EFMultiPvPBattleList.Ack.Member kOther in kData.others)
				ack.members.Add(new LD.EFPvPBattleList.Member { uid = kOther.uid, nick = kOther.nick, level = kOther.level, points = kOther.points, ranking = Ranking(kOther.points), teamBP = kOther.teamBP, delegatee = kOther.delegatee, teams = kOther.teams["1"] });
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
			ack.total = kData.others.Count + 1;
			ack.ranking = Ranking(Account.pvp.points);
			ack.value = Account.pvp.points;
		}

		LD.EFMultiPvPBattleList.Ack.Member kOpponent;

		// A ticket of the mode spent (energy when none is left, refused when short); the opponent's first team.
		LD.Opponent StartAgainst(LD.Account.PvP kMode, int iTicket, int iCurrency, long lOpponent, LD.GameStart.Req req, LD.GameStart.Ack ack)
		{
			if (iCurrency == iTicket ? kMode.ticket <= 0 : Account.energy.count < 1)
				throw new Refused(iCurrency == iTicket ? "Not_Enough_Capital" : "__game_enter_lack");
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

		#region 멀티 PVP (issue 21)
		// A defence team (turn 1..3) comes back as sent.
		public void EFMultiPvPDefendTeamSet(LD.EFMultiPvPDefendTeamSet.Req req, LD.EFMultiPvPDefendTeamSet.Ack ack)
		{
			ack.turn = req.turn;
			ack.team = req.team;
		}

		// The other players the server keeps with their three teams.
		public void EFMultiPvPBattleList(LD.EFMultiPvPBattleList.Req req, LD.EFMultiPvPBattleList.Ack ack)
		{
			ack.type = req.type;
			ack.next = DateTime.Now.AddHours(1);
			ack.points = Account.multiPvP.points;
			ack.asset = new LD.Asset { currency = CURRENCY_TYPE.MULTI_PVP_TICKET, remain = Account.multiPvP.ticket };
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

		List<int> lTurns = new List<int>();
		#endregion

		#region 정령 성소 (issue 21)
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
				throw new Refused(iCurrency == CURRENCY_TYPE.ENERGY ? "__game_enter_lack" : iCurrency == CURRENCY_TYPE.SOUL_STONE ? "__character_soul_stone_lack" : "Not_Enough_Capital");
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

		// Pays the rows of a Table_Reward RewardID (Type: the currency, Value, Count) into the account and kReward.assets.
		void PayReward(long lRewardID, LD.GameReward kReward)
		{
			foreach (JsonData kRow in Rows("Reward", "RewardID", lRewardID))
				kReward.assets.Add(Gain((int)kRow[Column("Reward", "Type")], (int)kRow[Column("Reward", "Count")], (int)kRow[Column("Reward", "Value")]));
		}
		#endregion

		#region 게임
		// Every *GameStart: a new game key and each LinkInfo monster of the stage as "Index,gid".
		public void GameStart(LD.GameStart.Req req, LD.GameStart.Ack ack)
		{
			ack.gameKey = ++lGameKey;
			lStageIdx = req.stageIdx;
			foreach (JsonData kRow in Rows("LinkInfo", "StageID", req.stageIdx))
				ack._monsters.Add(kRow[Column("LinkInfo", "Index")].ToString() + "," + (++iGid));
			ack.energy = Account.energy;
		}

		// Every *GameEnd: won when the game was not left from the pause menu and someone of the team is alive, with
		// a star less for each fallen hero (at least one). A won stage is stored as cleared in its dungeon with its
		// best stars; characters come back as they are (the stand-in gives no exp).
		public void GameEnd(LD.GameEnd.Req req, LD.GameEnd.Ack ack)
		{
			ack.success = req.endType == 0 && req.slots.Exists(kSlot => kSlot.hp > 0) ? 1 : 0;
			int iStars = ack.success == 1 ? Math.Max(1, 3 - req.slots.FindAll(kSlot => kSlot.hp <= 0).Count) : 0;
			if (ack is LD.EFDungeonGameEnd.Ack)
				((LD.EFDungeonGameEnd.Ack)ack).stars = iStars;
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
				kDungeon.stages[iStageOrder - 1].stars = Math.Max(kDungeon.stages[iStageOrder - 1].stars, iStars);
				kDungeon.clearIdx = Math.Max(kDungeon.clearIdx, lStageIdx);
			}
			// A won stage gives the gold its StageItem row lists.
			foreach (JsonData kItem in Rows("StageItem", "StageID", ack.success == 1 ? lStageIdx : 0))
			{
				int iGold = (int)kItem[Column("StageItem", "Gold")];
				Account.assets[((int)CURRENCY_TYPE.GOLD).ToString()] = Held((int)CURRENCY_TYPE.GOLD) + iGold;
				ack.rewards.assets.Add(new LD.Asset { currency = (int)CURRENCY_TYPE.GOLD, count = iGold, remain = (int)Held((int)CURRENCY_TYPE.GOLD) });
			}
			ack.energy = Account.energy;
			foreach (LD.Character kCharacter in kData.characters.Values)
			{
				LD.GameEnd.Ack.Character kEnd = new LD.GameEnd.Ack.Character();
				kEnd.charGrp = kCharacter.charGrp;
				kEnd.level = kCharacter.level;
				kEnd.exp = (int)kCharacter.exp;
				ack.characters.Add(kEnd);
			}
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
