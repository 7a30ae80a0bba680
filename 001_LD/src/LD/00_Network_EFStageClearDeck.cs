/*
 * Declares request and reply message types for many network operations. Each operation is an outer
 * class holding a nested Req and Ack pair. The types are plain public-field containers with no
 * behavior, except for one lazily built lookup in the tower info reply. Many replies embed nested
 * types from other operations, such as goods entries, boss joins, opponent records and character
 * stats. Changing one of those shapes therefore changes every message that uses it. Many
 * collection and object fields are created at construction, so a fresh instance reads them as
 * empty rather than null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LD
{
	public class EFStageClearDeck
	{
		public class Req : ReqBase
		{
			public long 			stageIdx;
		}

		public class Ack : AckBase
		{
			public DateTime						ttl;
			public List<Item> 					list = new List<Item>();
		}

		/// <summary>
		/// Each Item creates its delegatee, joinClan and team sub-objects in field initializers, so
		/// a freshly built Item can be read without null checks on those three.
		/// </summary>
		public class Item
		{
			public long							key;
			public long							uid;
			public string						nick;
			public int							level;
			public int							stars;
			public Account.Delegatee			delegatee = new Account.Delegatee();
			public Account.JoinClan				joinClan = new Account.JoinClan();
			public Account.Team					team = new Account.Team();
		}
	}


	/// <summary>
	/// Boss nests an Owner and a string-keyed dictionary of Join records. EFFriendBossStart.Ack
	/// reuses Join and EFFriendBossEnd.Ack reuses Boss, so field changes here alter those replies
	/// too.
	/// </summary>
	public class EFFriendBossList
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public List<Boss> 					iList = new List<Boss>();
		}

		public class Boss
		{
			public Owner							owner;
			public long								idx;
			public DateTime							ttl;
			public long 							max;
			public long 							health;
			/// <summary>
			/// joins has no initializer and stays null until assigned, as do owner here and the
			/// delegatee fields of Owner and Join.
			/// </summary>
			public Dictionary<string,Join>			joins;
		}

		public class Owner
		{
			public long								uid;
			public string							nick;
			public Account.Delegatee				delegatee;
		}

		public class Join
		{
			public long								uid;
			public string							nick;
			public Account.Delegatee				delegatee;
			public int								level;
			public long 							max;
			public int								num;
		}
	}

	public class EFFriendBossStart
	{
		/// <summary>
		/// Extends GameStart.Req, so it carries every field of that request plus uid and retry.
		/// </summary>
		public class Req : GameStart.Req
		{
			public long						uid;			
			public int						retry;
		}

		public class Ack : GameStart.Ack
		{
			public EFFriendBossList.Join	join;
			public Boss						boss;
			/// <summary>
			/// cost has no initializer, unlike the collection fields in most replies here, so it is
			/// null until assigned.
			/// </summary>
			public List<Asset>				cost;

			/// <summary>
			/// Reuses the GameStart.Ack.Monster shape and adds only health. This nested Boss is a
			/// different type from EFFriendBossList.Boss despite the shared name.
			/// </summary>
			public class Boss : GameStart.Ack.Monster
			{
				public long						health;
			}
		}
	}

	public class EFFriendBossEnd
	{
		public class Req : ReqBase
		{
			/// <summary>
			/// One Character per charIdx. damages maps string keys to long values and stats holds
			/// ints; both start empty, so a character with no entries still has non-null
			/// collections.
			/// </summary>
			public class Character
			{
				public long								charIdx;
				public int 								health;
				public Dictionary<string,long>	 		damages = new Dictionary<string, long>();
				public List<int>						stats = new List<int>();
			}

			public long 			gameKey;
			public long				damage;
			public List<Character>	characters = new List<Character>();
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// boss reuses EFFriendBossList.Boss and has no initializer, unlike rewards and energy,
			/// which exist from construction.
			/// </summary>
			public EFFriendBossList.Boss		boss;			
			public GameReward 					rewards = new GameReward();
			public Account.Energy				energy = new Account.Energy();
		}
	}

	public class EFImmortalRank
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public Data count = new Data();
			public Data rate = new Data();

			/// <summary>
			/// Data is the single shape behind both count and rate, each holding its own idx, total
			/// and ranking.
			/// </summary>
			public class Data
			{
				public int					idx;
				public int					total;
				public int					ranking;
			}
		}
	}

	public class EFGameSkip
	{
		/// <summary>
		/// Skip requests build on GameStart.Req. EFDungeonGameSkip, EFTowerGameSkip and
		/// EFSanctumSkip derive their Req and Ack from this pair, so fields added here appear in
		/// all of them.
		/// </summary>
		public class Req : GameStart.Req
		{
			public int				  count;
		}

		public class Ack : GameStart.Ack
		{
			public List<GameReward>					rewards = new List<GameReward>();
			/// <summary>
			/// characters reuses GameEnd.Ack.Character, so its shape follows the normal game end
			/// reply.
			/// </summary>
			public List<GameEnd.Ack.Character>		characters = new List<GameEnd.Ack.Character>();
			public Asset							asset = new Asset();
		}
	}

	public class EFDungeonGameSkip
	{
		/// <summary>
		/// Adds no fields, so it has the same shape as EFGameSkip.Req while remaining a separate
		/// type.
		/// </summary>
		public class Req : EFGameSkip.Req
		{
		}

		public class Ack : EFGameSkip.Ack
		{
			public int						friendStage;						
		}
	}

	public class EFTowerGameSkip
	{
		public class Req : EFGameSkip.Req
		{
		}

		/// <summary>
		/// Adds count and charge to EFGameSkip.Ack. This count is a different member from the count
		/// on EFGameSkip.Req.
		/// </summary>
		public class Ack : EFGameSkip.Ack
		{
			public int						count;
			public int						charge;
		}
	}

	public class EFSkipTicketBuy
	{
		public class Req : ReqBase
		{
			public int						count;
		}

		public class Ack : AckBase
		{
			public List<Asset>				assets = new List<Asset>();
		}
	}

	public class EFGameRetry
	{
		public class Req : ReqBase
		{
			public long						gameKey;
		}

		public class Ack : AckBase
		{
			public Asset					asset = new Asset();
		}
	}

	public class EFTowerEnterBuy
	{
		public class Req : ReqBase
		{
			public long						stageIdx;
		}

		public class Ack : AckBase
		{
			public int						charge;
			/// <summary>
			/// assets is a single Asset despite its plural name, unlike the List&lt;Asset&gt;
			/// fields elsewhere in this file.
			/// </summary>
			public Asset					assets = new Asset();
		}
	}

	public class EFTowerInfo
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public DateTime 						resetDate;
			public int								weekIdx;
			/// <summary>
			/// Raw tower entries as strings. They are only turned into Tower objects when the
			/// towers property is first read.
			/// </summary>
			public List<string>						_towers;

			/// <summary>
			/// bInit and _map are protected, so this class and any subclass share the cached
			/// lookup; _map starts empty.
			/// </summary>
			protected bool bInit=false;
			protected Dictionary<long, Tower>		_map = new Dictionary<long, Tower>();
			/// <summary>
			/// The first read parses every string in _towers with the Tower(string) constructor and
			/// stores each result under its dgIdx. Later reads return the same dictionary without
			/// parsing again, so changes to _towers after that first read are not reflected.
			/// Example: if strings A then B both produce dgIdx 3, only B's Tower remains under key
			/// 3.
			/// </summary>
			public Dictionary<long, Tower>			towers
			{
				get {
					if(!bInit)
					{
						// The flag is raised before iterating, so only the first read of towers
						// runs the loop.
						bInit = true;
						foreach(var str in _towers)
						{
							var d = new Tower(str);
							// Uses indexer assignment rather than Add, so a repeated dgIdx
							// overwrites the earlier entry instead of throwing.
							_map[d.dgIdx]  = d;
						}
					}
					return _map;
				}
			}
		}
	}

	public class EFShopGetGoods
	{
		public class Req : ReqBase
		{
			public int				category;
			public int 				refresh;
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// Goods is the entry shape reused by the EFShopAddSlot, EFShopGetVipBoxGoods and
			/// EFShopGetSoulBoxGoods replies, so its fields define those lists too.
			/// </summary>
			public class Goods
			{
				public int 					idx;
				public int					type;
				public int					value;
				public int 					count;
				public int					currency;
				public int					price;
				public int					sold;
			}

			public int							category;
			public int 							refreshCnt;
			public int 							slots;
			/// <summary>
			/// asset has no initializer, unlike vip and goodsList, so it is null until assigned.
			/// </summary>
			public Asset 						asset;
			public DateTime				        endDate;
			public List<Goods>					goodsList = new List<Goods>();
			public VIP.Item						vip = new VIP.Item();
		}
	}

	public class EFShopBuyGoods
	{
		public class Req : ReqBase
		{
			public int				category;
			public int 				idx;
		}

		public class Ack : AckBase
		{
			public int				category;
			public int				idx;
			/// <summary>
			/// limit is the only reference field in this Ack left without an initializer.
			/// </summary>
			public Account.Limit.Count		limit;
			public int				specialMileage;
			/// <summary>
			/// basic and gains are separate GameReward objects, both created empty.
			/// </summary>
			public GameReward		basic = new GameReward();
			public GameReward		gains = new GameReward();
			public VIP.Item			vip = new VIP.Item();
			public Asset			asset = new Asset();
			/// <summary>
			/// new DateTime() equals default(DateTime), the same value an uninitialized DateTime
			/// field would hold.
			/// </summary>
			public DateTime			boxOpen = new DateTime();
		}
	}

	public class EFShopChargeGold
	{
		public class Req : ReqBase
		{
			public int			idx;
			public int			count;
		}

		public class Ack : AckBase
		{
			public int			idx;
			public VIP.Item 	vip = new VIP.Item();
			public Asset		asset = new Asset();
			public GameReward	reward = new GameReward();
		}
	}

	public class EFShopAddSlot
	{
		public class Req : ReqBase
		{
			public int 			category;
		}

		public class Ack : AckBase
		{
			public int 																				category;
			public int																				slots;
			public Asset																			asset = new Asset();
			/// <summary>
			/// Reuses EFShopGetGoods.Ack.Goods, matching the list shape of the goods listing reply.
			/// </summary>
			public List<EFShopGetGoods.Ack.Goods>													goodsList = new List<EFShopGetGoods.Ack.Goods>();
		}
	}

	public class EFShopGetVipBoxGoods
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public long 																			idx;
			public DateTime 																		startDate;
			public DateTime 																		endDate;
			public List<EFShopGetGoods.Ack.Goods>													goodsList = new List<EFShopGetGoods.Ack.Goods>();
			/// <summary>
			/// specialList uses the same Goods type as goodsList. The two lists are told apart only
			/// by which field holds them, not by any marker on the entries.
			/// </summary>
			public List<EFShopGetGoods.Ack.Goods>													specialList = new List<EFShopGetGoods.Ack.Goods>();
		}
	}

	public class EFShopGetSoulBoxGoods
	{
		public class Req : ReqBase
		{
			public int				refresh;
		}

		public class Ack : AckBase
		{
			public int																				retry;
			public long 																			idx;
			public DateTime 																		startDate;
			public DateTime 																		endDate;
			public int																				pickCount;	
			public int																				shift;
			public List<EFShopGetGoods.Ack.Goods>													goodsList = new List<EFShopGetGoods.Ack.Goods>();
			public Asset    																		asset = new Asset();
		}
	}

	public class EFShopBuySoulBoxGoods
	{
		public class Req : ReqBase
		{
			public long				idx;
			/// <summary>
			/// free is explicitly 0 when the caller leaves it unset, which matches the int default.
			/// </summary>
			public int				free		= 0;
		}

		public class Ack : AckBase
		{
			public int				retry;
			public int				goodsIdx;
			public int				pickCount;
			public GameReward		gains = new GameReward();
			public Asset			asset = new Asset();
			public VIP.Item			vip = new VIP.Item();
		}
	}

	public class EFInvestFundReward
	{
		public class Req : ReqBase
		{
			public int								fundId;
		}

		public class Ack : AckBase
		{
			public int                            fundId;
			public int                             value;
			public GameReward						rewards = new GameReward();
		}
	}

	public class EFRelicBless
	{
		public class Req : ReqBase
		{
			public int				count;
			public int				type;
		}

		public class Ack : AckBase
		{
			public List<Asset>				costs = new List<Asset>();
			/// <summary>
			/// costs and relic are separate Asset lists, both empty at construction.
			/// </summary>
			public List<Asset>				relic = new List<Asset>();
		}
	}

	public class EFRelicOpen
	{
		public class Req : ReqBase
		{
			public int				count;
			public int				currency;
		}

		public class Ack : AckBase
		{
			public List<Asset>				relic = new List<Asset>();
			/// <summary>
			/// rewards is a list of GameReward, one object per entry, while relic stays a list of
			/// Asset.
			/// </summary>
			public List<GameReward>			rewards = new List<GameReward>();
		}
	}

	public class EFVipGetList
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// Wraps a whole VIP object, whereas EFVipPeriodReward and the shop replies carry only
			/// VIP.Item.
			/// </summary>
			public VIP 									vip = new VIP();
		}
	}

	public class EFVipPeriodReward
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public VIP.Item								item = new VIP.Item();
			public GameReward							rewards = new GameReward();
		}
	}

	public class EFMailBoxInfo
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// The lowercase mail type backs both msgBox and giftBox, each with its own total and
			/// unReadCnt.
			/// </summary>
			public class mail
			{
				public int						total;
				public int						unReadCnt;
			}

			public mail							msgBox = new mail();
			public mail							giftBox = new mail();




		}

	}

	public class EFMsgBoxSend
	{
		public class Req : ReqBase
		{
			public string						nick;
			public string						context;
		}
		public class Ack : AckBase
		{
		}
	}


	public class EFMailBoxList
	{
		public class Req : ReqBase
		{
			public int							category;
			public int							startIdx;
			/// <summary>
			/// startIdx and count are plain ints; this class applies no bounds, so any checking
			/// happens wherever they are used.
			/// </summary>
			public int							count;
			public int							action;
		}

		public class Ack : AckBase
		{
			public class Inbox
			{
				public class Item
				{
					public int						type;
					public int						value;
					public int						count;
				}

				public long								idx;
				public int								category;
				public int								state;
				public long								fromUid;
				public string							nick;
				public string							context;
				public DateTime							date;
				/// <summary>
				/// items has no initializer and stays null until assigned, while delegatee is
				/// created up front.
				/// </summary>
				public List<Item>						items;
				public Account.Delegatee 				delegatee = new Account.Delegatee();
			}

			public class Msg
			{
				public class Item
				{
					public int							type;
					public string						key;
				}
				public string							code;
				public List<Item>						argv = new List<Item>();
			}

			public int							total;
			public int							unReadCnt;
			/// <summary>
			/// Holds Inbox entries; Inbox.Item is the type nested inside each entry's items list.
			/// </summary>
			public List<Inbox>					items = new List<Inbox>();
		}
	}

	public class EFMsgBoxDel
	{
		public class Req : ReqBase
		{
			public long							idx;
		}
		public class Ack : AckBase
		{
			public long							idx;
		}
	}

	public class EFMailBoxRead
	{
		public class Req : ReqBase
		{
			public int							category;
			public long							idx;
		}

		public class Ack : AckBase
		{
			public int							category;
			public long							idx;
		}
	}

	public class EFGiftBoxAccept
	{
		public class Req : ReqBase
		{
			public long							idx;
			public int							rewardIdx;
		}

		public class Ack : AckBase
		{
			public long							idx;
			public GameReward					rewards = new GameReward();
		}
	}

	public class EFMultiPvPBattleList
	{
		public class Req : ReqBase
		{
			public int							type;
		}
		public class Ack : AckBase
		{
			/// <summary>
			/// Differs from EFPvPBattleList.Member only in teams: here it maps string keys to
			/// Opponent values instead of holding a single Opponent.
			/// </summary>
			public class Member
			{
				public long							uid;
				public string						nick;
				public int							level;
				public int							points;
				public int							ranking;
				public int							teamBP;
				public ClanBase						clan = new ClanBase();
				public Account.Delegatee			delegatee = new Account.Delegatee();
				public Dictionary<string, Opponent>	teams = new Dictionary<string, Opponent>();
			}

			public int							flag;
			public DateTime						next;
			public int							type;
			public int							points;
			public Asset						asset = new Asset();
			public List<Member>					members = new List<Member>();
		}
	}


	public class EFMultiPvPDefendTeamSet
	{
		public class Req : ReqBase
		{
			public int							turn;
			/// <summary>
			/// Uses GameStart.Req.Team, the same type returned in the Ack and used per key in
			/// EFMultiPvPGameStart.Req.teams.
			/// </summary>
			public GameStart.Req.Team			team = new GameStart.Req.Team();
		}
		public class Ack : AckBase
		{
			public int							turn;
			public int							teamBP;
			public GameStart.Req.Team			team = new GameStart.Req.Team();
		}
	}



	public class EFMultiPvPGameStart
	{
		public class Req : GameStart.Req
		{
			public int							currency;
			public long							opponent;
			/// <summary>
			/// One GameStart.Req.Team per string key, on top of the fields inherited from
			/// GameStart.Req.
			/// </summary>
			public Dictionary<string, GameStart.Req.Team> 	teams = new Dictionary<string, GameStart.Req.Team>();
		}
		public class Ack : GameStart.Ack
		{
			public int							ticket;
			public Asset						asset = new Asset();
			public VIP.Item						vip = new VIP.Item();
			public Opponent						opponent = new Opponent();
		}
	}

	public class EFMultiPvPGameLinkEnd
	{
		/// <summary>
		/// Builds on GameEnd.Req, adding turn, team and one stats dictionary per side keyed by
		/// string.
		/// </summary>
		public class Req : GameEnd.Req
		{
			public int													turn;
			public GameStart.Req.Team									team = new GameStart.Req.Team();
			public Dictionary<string, CharacterStats>					teamStats = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats = new Dictionary<string, CharacterStats>();
		}
		/// <summary>
		/// Its fields match EFMultiPvPGameDraw.Ack one for one, yet the two are separate classes
		/// with no shared base. A change to one must be repeated in the other.
		/// </summary>
		public class Ack : AckBase
		{
			public int													gameover;
			public int													ranking;
			public int													points;
			public int													gainPoints;
			public List<int>											retList = new List<int>();
			public Opponent												opponent = new Opponent();
			public GameReward											rewards = new GameReward();
			public Dictionary<string, GameStart.Req.Team>				teams = new Dictionary<string, GameStart.Req.Team>();
			/// <summary>
			/// Stats are split into three numbered fields per side rather than one collection, so
			/// code reading them must pick the field by its number suffix.
			/// </summary>
			public Dictionary<string, CharacterStats>					teamStats1 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					teamStats2 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					teamStats3 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats1 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats2 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats3 = new Dictionary<string, CharacterStats>();

		}
	}

	public class EFMultiPvPGameDraw
	{
		/// <summary>
		/// Adds nothing to GameEnd.Req.
		/// </summary>
		public class Req : GameEnd.Req
		{
		}

		public class Ack : AckBase
		{
			public int													gameover;
			public int													ranking;
			public int													points;
			public int													gainPoints;
			public List<int>											retList = new List<int>();
			public Opponent												opponent = new Opponent();
			public GameReward											rewards = new GameReward();
			public Dictionary<string, GameStart.Req.Team>				teams = new Dictionary<string, GameStart.Req.Team>();
			public Dictionary<string, CharacterStats>					teamStats1 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					teamStats2 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					teamStats3 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats1 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats2 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>					opponentStats3 = new Dictionary<string, CharacterStats>();
		}
	}

	public class EFMultiPvPHistory
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public int									ticket;
			public int									gainTicket;
			public GameReward							rewards = new GameReward();
			public List<Result>							defHistory = new List<Result>();
			public List<Result>							atkHistory = new List<Result>();
		}

		/// <summary>
		/// Has the same fields as EFPvPHistory.Result but is a separate type, so values of one
		/// cannot be assigned to the other.
		/// </summary>
		public class Result
		{
			public int									type;
			public string								historyKey;
			public long									opUid;
			public string								opNick;
			public int									opLevel;
			public DateTime								joinDate;
			public int									bWin;
			public int									points;
			public Account.Delegatee 					delegatee = new Account.Delegatee();
		}
	}

	public class EFMultiPvPHistoryStats
	{
		public class Req : ReqBase
		{
			public int												type;
			public string											historyKey;
		}

		public class Ack : AckBase
		{
			public int												flag;
			/// <summary>
			/// Three numbered stats dictionaries per side, the same layout as
			/// EFMultiPvPGameLinkEnd.Ack.
			/// </summary>
			public Dictionary<string, CharacterStats>				teamStats1 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>				teamStats2 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>				teamStats3 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>				opponentStats1 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>				opponentStats2 = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>				opponentStats3 = new Dictionary<string, CharacterStats>();
		}
	}

	public class EFPvPBattleList
	{
		public class Req : ReqBase
		{
			public int							type;
		}
		public class Ack : AckBase
		{
			public int							flag;
			public DateTime						next;
			public int							type;
			public int							points;
			public Asset						asset = new Asset();
			public List<Member>					members = new List<Member>();
		}

		/// <summary>
		/// This Member is also reused as EFSanctumList.Ack.opponent.
		/// </summary>
		public class Member
		{
			public long							uid;
			public string						nick;
			public int							level;
			public int							points;
			public int							ranking;
			public int							teamBP;
			public ClanBase						clan = new ClanBase();
			public Account.Delegatee			delegatee = new Account.Delegatee();
			public Opponent						teams = new Opponent();
		}
	}

	public class EFPvPDefendTeamSet
	{
		/// <summary>
		/// Derives from GameStart.Req without adding fields. The matching Ack is a plain AckBase
		/// carrying ticket and team.
		/// </summary>
		public class Req : GameStart.Req
		{
		}

		public class Ack : AckBase
		{
			public int							ticket;
			public GameStart.Req.Team			team = new GameStart.Req.Team();
		}
	}

	public class EFPvPGameStart
	{
		public class Req : GameStart.Req
		{
			public int							currency;
			public long							opponent;
		}
		public class Ack : GameStart.Ack
		{
			public int							ticket;
			public Opponent						opponent = new Opponent();
			public Asset						asset = new Asset();
			public VIP.Item						vip = new VIP.Item();
		}
	}

	public class EFPvPGameEnd
	{
		public class Req : GameEnd.Req
		{
			/// <summary>
			/// Unlike the multi-team end request, a single pair of stats dictionaries covers the
			/// whole match.
			/// </summary>
			public Dictionary<string, CharacterStats>	teamStats = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>	opponentStats = new Dictionary<string, CharacterStats>();
		}
		public class Ack : AckBase
		{
			public int									bWinner;
			public int									ranking;
			public int									points;
			public int									gainPoints;
			public GameReward							rewards = new GameReward();
		}
	}

	public class EFPvPHistory
	{
		public class Req : ReqBase
		{
		}

		public class Ack : AckBase
		{
			public int									ticket;
			public int									gainTicket;
			public GameReward							rewards = new GameReward();
			public List<Result>							defHistory = new List<Result>();
			public List<Result>							atkHistory = new List<Result>();
		}

		public class Result
		{
			public int									type;
			public string								historyKey;
			public long									opUid;
			public string								opNick;
			public int									opLevel;
			public DateTime								joinDate;
			public int									bWin;
			public int									points;
			public Account.Delegatee 					delegatee = new Account.Delegatee();
		}
	}

	public class EFPvPHistoryStats
	{
		public class Req : ReqBase
		{
			public int												type;
			public string											historyKey;
		}

		public class Ack : AckBase
		{
			public int												flag;
			/// <summary>
			/// One stats dictionary per side, mirroring EFPvPGameEnd.Req.
			/// </summary>
			public Dictionary<string, CharacterStats>				teamStats = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>				opponentStats = new Dictionary<string, CharacterStats>();
		}
	}

	public class EFPvPTest
	{
		public class Req : ReqBase
		{
			public long							opUid;
		}

		public class Ack : AckBase
		{
			public Opponent						opponent = new Opponent();
		}
	}

	public class EFSanctumList
	{
		public class Req : ReqBase
		{
			public int							reset;
		}

		public class Ack : AckBase
		{
			public int							pos;
			public EFPvPBattleList.Member		opponent = new EFPvPBattleList.Member();
			/// <summary>
			/// listInfo maps string keys to opInfo records, and opponent reuses
			/// EFPvPBattleList.Member.
			/// </summary>
			public Dictionary<string, opInfo>	listInfo = new Dictionary<string, opInfo>();
			public Account.SanctumTicket		sanctumTicket = new Account.SanctumTicket();
			public Asset						asset = new Asset();
		}

		/// <summary>
		/// opInfo is also embedded in EFSanctumEnd.Ack and EFSanctumSkip.Ack, so changes here reach
		/// those replies.
		/// </summary>
		public class opInfo
		{
			public long							uid;
			public string						nick;
			public int							level;
			public int							bWin;
			public string						historyKey;
			public int							reward;
			public Account.Delegatee			delegatee = new Account.Delegatee();
		}
	}

	public class EFSanctumStart
	{
		public class Req : GameStart.Req
		{
			public long							opUid;
		}

		public class Ack : GameStart.Ack
		{
			public Opponent						opponent = new Opponent();
		}
	}

	public class EFSanctumEnd
	{
		public class Req : GameEnd.Req
		{
			public Dictionary<string, CharacterStats>	teamStats = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>	opponentStats = new Dictionary<string, CharacterStats>();
		}
		/// <summary>
		/// Extends GameEnd.Ack rather than AckBase, so it carries the standard game end fields plus
		/// info.
		/// </summary>
		public class Ack : GameEnd.Ack
		{
			public EFSanctumList.opInfo			info = new EFSanctumList.opInfo();
		}
	}

	public class EFSanctumSkip
	{
		/// <summary>
		/// Adds opUid to the skip request inherited through EFGameSkip.Req and GameStart.Req.
		/// </summary>
		public class Req : EFGameSkip.Req
		{
			public long							opUid;
		}

		public class Ack : EFGameSkip.Ack
		{
			public EFSanctumList.opInfo			info = new EFSanctumList.opInfo();
		}
	}

	public class EFSanctumHistory
	{
		public class Req : ReqBase
		{
			/// <summary>
			/// Takes only historyKey, while the PvP history stats requests also carry type.
			/// </summary>
			public string							historyKey;
		}

		public class Ack : AckBase
		{
			public int								flag;
			public Dictionary<string, CharacterStats>	teamStats = new Dictionary<string, CharacterStats>();
			public Dictionary<string, CharacterStats>	opponentStats = new Dictionary<string, CharacterStats>();
		}
	}

	public class EFSanctumReward
	{
		public class Req : ReqBase
		{
			public long							opUid;
		}

		public class Ack : AckBase
		{
			public int							pos;
			public GameReward					rewards = new GameReward();
		}
	}




	public class EFGameRankData
	{
		public class Req : ReqBase
		{
			public int							rankType;
			public int							subKey;
			/// <summary>
			/// key is a long while subKey is an int. The Ack echoes rankType and subKey but not
			/// key.
			/// </summary>
			public long							key;
		}
		public class Ack : AckBase
		{
			public int							rankType;	
			public int 							subKey;
			public int 							total;
			public int 							ranking;
			/// <summary>
			/// value is a long, wider than the int total and ranking beside it.
			/// </summary>
			public long							value;
		}
	}
}
