#if NET_ON

using System;
using System.Collections.Generic;

//=========================================================//
// EFNetHandlers.cs
// 클라이언트에서 사용하는 전문에 정의된 Request Access
// Network버전 (서버 제작후 개조) 
//=========================================================//
namespace LD
{
	//========================================
	// EFClientLogin
	//========================================
	public class EFClientLogin
	{
		public class Req : ReqBase
		{
			public string	appId;
			public string	appSecretKey;
			public string	clientVersion;
			public string	os;
			public string	deviceId;
			public string	platform;
			public int		market;
			public string	mcc;
			public string	error;
		}
		
		public class Ack : AckBase
		{
			public int		flag;
			public string	redirect;
			public string	appSessionKey;
			
			public long		eventVersion;
			public int		service;
			public long		serverGroupVersion;
			public long		dataVersion;
		}
	}
	
	//========================================
	// EFUserLogin
	//========================================
	public class EFUserLogin
	{
		public class Req : ReqBase
		{
			public string		accessToken;
			public string		refreshToken;
			public string		userKey;
            public string       mcc;
            public string       language;

			public Dictionary<string, string> urls;

            public Req()
                : base()
            {
                urls = new Dictionary<string, string>();
            }
		}

		public class Ack : AckBase
		{
			public int				iFlag;			// 앱버전 체크 플래그
			public int 				count;			// 유저 서버 개수
			public DateTime 		serverTime;		// 서버시간
			public DateTime			expired = default(DateTime);
		}
    }
	
	//========================================
	// EFUserServerListGet
	//========================================
	public class EFUserServerListGet
	{
	    public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
			public List<Item> items = new List<Item>();
			
			public class Item
			{
				public int		serverGroup;
				public string   nick;
				public int      accountLevel;
			}
		}
	}

	//========================================
	// EFUserServerListIn
	//========================================
	public class EFUserServerListIn
	{
		public class Req : ReqBase
		{
			public int serverGroup;
		}

		public class Ack : AckBase
		{
			public int			 offset;		// 초이스 마지막 튜토리얼 진행 상황
		}
	}

	//========================================
	// EFUserLogout
	//========================================
	public class EFUserLogout
	{
		public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
		}
	}
	
	//========================================
	// EFUserWithDraw
	//========================================
	public class EFUserWithDraw
	{
	    public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
		}
	}
	
	//========================================
	// EFUserWithdrawStatus
	//========================================
	public class EFUserWithdrawStatus
	{
	    public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
			public int		status;
			public DateTime date;
		}
	}
	
	//========================================
	// EFUserWithdrawCancel
	//========================================
	public class EFUserWithdrawCancel
	{
	    public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
		}
	}
	
	//========================================
	// EFClientDataSet
	//========================================
	public class EFClientDataSet
	{
		public class Req : ReqBase
		{
			public string   key;
			public string   value;
		}
		
		public class Ack : AckBase
		{
		    public Dictionary<string, string> data = new Dictionary<string, string>();
		}
	}
	
	//========================================
	// EFAccountData
	//========================================
	public class EFAccountData
	{
		public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
		    public Account account = new Account();
		}
	}
	
	//========================================
	// EFCharacterDetail
	//========================================
	public class EFCharacterDetail
	{
		public class Req : ReqBase
		{
			public List<int> charGrps = new List<int>();
		}
		
		public class Ack : AckBase
		{
			public Dictionary<string, Character> characters;

			public Ack()
                : base()
            {
	            characters = new Dictionary<string, Character>();
	        }
		}
	}
	
	
	//========================================
	// EFNickCheck
	//========================================
	public class EFNickCheck
	{
	    public class Req : ReqBase
		{
		    public string nick;
		}
		
		public class Ack : AckBase
		{
			public int bExisted;
		}
    }
    
	//========================================
	// EFNickUpdate
	//========================================
	public class EFNickUpdate
	{
		public class Req : ReqBase
		{
		    public string nick;
		}
		
		public class Ack : AckBase
		{
            public string nick;
            public Asset asset = new Asset();
		}
	}

	//========================================
	// EFDelegateeSet
	//========================================
	public class EFDelegateeSet
	{
		public class Req : ReqBase
		{
			public Account.Delegatee delegatee = new Account.Delegatee();
		}
		
		public class Ack : AckBase
		{
			public Account.Delegatee delegatee = new Account.Delegatee();
		}
	}

	//========================================
	// EFInventoryAdd
	//========================================
	public class EFInventoryAdd
	{
		public class Req : ReqBase
		{
			public int type;
		}
		
		public class Ack : AckBase
		{
			public int		size;
			public Asset	asset = new Asset();
		}
	}

	//========================================
	// EFCharacterEvol
	//========================================
	public class EFCharacterEvol
	{
		public class Req : ReqBase
		{
			public int charGrp;
		}
		
		public class Ack : AckBase
		{
			public Asset	asset;			// 줘야될 결과물
			public Character character = new Character();
		}
	}
	
	//========================================
	// EFCharacterSkillUp
	//========================================
	public class EFCharacterSkillUp
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public List<skill> skills = new List<skill>();
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
	        public List<skill> skills = new List<skill>();

			public Asset assets = new Asset();
		}

		public class skill
		{
			public int type;
			public long idx;
			public int level;
		}
	}
	
	//========================================
	// EFCharacterSoulEx
	//========================================
	public class EFCharacterSoulEx
	{
		public class Req : ReqBase
		{
			public long charGrpTo;
			public List<SoulItem> charGrpFrom = new List<SoulItem>();
		}
		
		public class Ack : AckBase
		{
			public Asset		charGrpTo = new Asset();
	        public List<Asset> 	charGrpFrom = new List<Asset>();
		}
		
		public class SoulItem
		{
			public long charGrp;
			public int count;
		}
	}
	
	//========================================
	// EFTrainSetSlot
	//========================================
	public class EFTrainSetSlot
	{
		public class Req : ReqBase
		{
			public int idx;
			public int charGrp;
		}
		
		public class Ack : AckBase
		{
			public Account.Training 	training;
			public Character	character;

			public class Character
			{
				public int		charGrp;
				public int		level;
				public int		exp;
			}
		}
	}
	
	//========================================
	// EFTrainGainExp
	//========================================
	public class EFTrainGainExp
	{
		public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
			public Dictionary<string, Character> characters;
			
			public class Character
			{
				public int		charGrp;
				public int		level;
				public int		exp;				//증가된 최종 결과
				public int		gainExp;			//이번에 증가된 량
				
				public DateTime date;				//갯신된 시간 (다음 수련 시간 계산은 이 시간으로)
				public DateTime next;					//다음 할 수 있는 시간
			}
		}
	}
	
	//========================================
	// EFTrainBuyTicket
	//========================================
	public class EFTrainBuyTicket
	{
		public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
			public Asset asset;
			public VIP.Item vip;
			public GameReward rewards = new GameReward();
		}
	}
	
	//========================================
	// EFTrainSkipExp
	//========================================
	public class EFTrainSkipExp
	{
		public class Req : ReqBase
		{
			public List<SkipInfo> skipInfo = new List<SkipInfo>();

			public class SkipInfo
			{
				public int		idx;
				public int		count;
			}
		}
		
		public class Ack : AckBase
		{
			public Asset asset = new Asset();		// 외부 아이템으로 계산된 수련비 
			public List<TrainResult> results = new List<TrainResult>();
			
			public class TrainResult
			{
			    public int idx;
			    public EFTrainGainExp.Ack.Character character;
			}
		}
	}
	
	//========================================
	// EFTrainingSlotAdd
	//========================================
	public class EFTrainingSlotAdd
	{
		public class Req : ReqBase
		{
			public int slot;
		}
		
		public class Ack : AckBase
		{
			public Asset asset = new Asset();
			public Account.Training slot = new Account.Training();
		}
	}
	
	//========================================
	// EFTrainingLvlUp
	//========================================
	public class EFTrainingLvlUp
	{
		public class Req : ReqBase
		{
		    public int slot;
		}
		
		public class Ack : AckBase
		{
            public int level;
            public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFAccountLvlCheck
	//========================================
	public class EFAccountLvlCheck
	{
		public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
			public int bFlag;
			public int level;
			public Int64 exp;
			public GameReward rewards = new GameReward();
		}
	}
	
	//========================================
	// EFItemEnchant
	//========================================
	public class EFItemEnchant
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public List<item> items = new List<item>();
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
	        public List<item> items = new List<item>();

            public Asset asset = new Asset();
		}
		
		public class item
		{
			public int parts;
			public int level;
		}
	}
	
	//========================================
	// EFItemEvol
	//========================================
	public class EFItemEvol
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
			public int grade;
            public List<GameReward.CItem> materials = new List<GameReward.CItem>();
		}
	}

	//========================================
	// EFItemAutoEvol
	//========================================
	public class EFItemAutoEvol
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
			public int grade;
			public List<GameReward.CItem> materials = new List<GameReward.CItem>();			
			public GameReward.CItem gain = new GameReward.CItem();	
			public List<GameReward.CItem> costs = new List<GameReward.CItem>();
			public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFItemAdvance
	//========================================
	public class EFItemAdvance
	{
		public class Req : ReqBase
		{
			public int charGrp;
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int itemAdvance;
		}
	}
	
	//========================================
	// EFItemMake
	//========================================
	public class EFItemMake
	{
		public class Req : ReqBase
		{
			public long	itemId;
			public int  count;
		}
		
		public class Ack : AckBase
		{
			public GameReward.CItem gain = new GameReward.CItem();	
			public List<GameReward.CItem> costs = new List<GameReward.CItem>();
			public Asset asset = new Asset();
		}
	}

	//========================================
	// EFItemAutoMake
	//========================================
	public class EFItemAutoMake
	{
		public class Req : ReqBase
		{
			public long	itemId;
			public int  count;
		}
		
		public class Ack : AckBase
		{
			public GameReward.CItem 		gain = new GameReward.CItem();	
			public List<GameReward.CItem> 	costs = new List<GameReward.CItem>();
			public Asset 					asset = new Asset();
		}
	}
	
	//========================================
	// EFItemSell
	//========================================
	public class EFItemSell
	{
		public class Req : ReqBase
		{
			public long idx;
			public int 	count;
		}
		
		public class Ack : AckBase
		{
			public Int64			idx;
			public int				count;
			public List<Asset>		asset = new List<Asset>();
		}
	}
	
	//========================================
	// EFJewelEnchant
	//========================================
	public class EFJewelEnchant
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
			public List<Int64> itemGids = new List<Int64>();
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
            public List<Int64> itemGids = new List<Int64>();
            public Jewel    jewel = new Jewel();
            public Asset    asset = new Asset();
		}
	}

	//========================================
	// EFJewelEvol
	//========================================
	public class EFJewelEvol
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFJewelEnchantInInven
	//========================================
	public class EFJewelEnchantInInven
	{
		public class Req : ReqBase
		{
			public Int64	target;		// 보석인벤 유니크ID
			public List<Int64> itemGids = new List<Int64>();
		}
		
		public class Ack : AckBase
		{
			public List<Int64> itemGids = new List<Int64>();
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}

	//========================================
	// EFJewelEvolInInven
	//========================================
	public class EFJewelEvolInInven
	{
		public class Req : ReqBase
		{
			public Int64	target;		// 보석인벤 유니크ID
		}
		
		public class Ack : AckBase
		{
			public Int64	target;		// 보석인벤 유니크ID
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFJewelEquip
	//========================================
	public class EFJewelEquip
	{
		public class Req : ReqBase
		{
			public struct ReplaceType
			{
				public const int EMPTY_SLOT = 0;		// 빈 슬롯에 장착
				public const int JEWEL_REROLL = 1;		// 장착중인 걸 벗긴다음 해제 (교체)
				public const int INVEN_JEWEL = 2;		// 인벤에있는 걸 해제
			}

			public int charGrp;
			public int parts;
            public int replaceType;	        // 1 장착중인 걸 벗긴다음 해제, 2 인벤에있는 걸 해제
			public Int64	itemGid;
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
            public int replaceType;	        // 1 장착중인 걸 벗긴다음 해제, 2 인벤에있는 걸 해제
			public Int64	itemGid;
			public Jewel	jewel = new Jewel();			// 장착 정보
			public Jewel	swapJewel = new Jewel();		// 장착 보석이 반환된 호박석에 의한 우선순위 정보
			public Asset	asset = new Asset();
		}
	}
	
	//========================================
	// EFJewelPromotion
	//========================================
	public class EFJewelPromotion
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}

	//========================================
	// EFJewelPromotionInInven
	//========================================
	public class EFJewelPromotionInInven
	{
		public class Req : ReqBase
		{
			public Int64	target;		// 보석인벤 유니크ID
		}
		
		public class Ack : AckBase
		{
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFJewelCarve
	//========================================
	public class EFJewelCarve
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
			public List<int> stats = new List<int>();
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFJewelCarveInInven
	//========================================
	public class EFJewelCarveInInven
	{
		public class Req : ReqBase
		{
			public Int64	target;		// 보석인벤 유니크ID
			public List<int> stats = new List<int>();
		}
		
		public class Ack : AckBase
		{
			public Jewel jewel = new Jewel();
			public Asset asset = new Asset();
		}
	}
	
	//========================================
	// EFJewelTranscendence
	//========================================
	public class EFJewelTranscendence
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public int parts;
			public List<Int64> itemGids = new List<Int64>();
		}
		
		public class Ack : AckBase
		{
			public int charGrp;
			public int parts;
			public List<Int64> itemGids = new List<Int64>();
			public Jewel jewel = new Jewel();
		}
	}
	
	//========================================
	// EFJewelTranscendenceInInven
	//========================================
	public class EFJewelTranscendenceInInven
	{
		public class Req : ReqBase
		{
			public Int64	target;		// 보석인벤 유니크ID
			public List<Int64> itemGids = new List<Int64>();
		}
		
		public class Ack : AckBase
		{
			public Jewel jewel = new Jewel();
			public List<Int64> itemGids = new List<Int64>();
		}
	}
	
	//========================================
	// EFSpiritLvlUp
	//========================================
	public class EFSpiritLvlUp
	{
		public class Req : ReqBase
		{
			public Int64	spiritGid;
            public List<Int64> burnSpirits = new List<Int64>();
		}

		public class Ack : AckBase
		{
			public Spirit	spirit = new Spirit();
            public List<Int64> burnSpirits = new List<Int64>();
		}
	}
	
	//========================================
	// EFSpiritEquipLvlUp
	//========================================
	public class EFSpiritEquipLvlUp
	{
		public class Req : ReqBase
		{
			public int		charGrp;
            public List<Int64> burnSpirits = new List<Int64>();
		}

		public class Ack : AckBase
		{
			public Character	character = new Character();
            public List<Int64> burnSpirits = new List<Int64>();
		}
	}
	
	//========================================
	// EFSpiritEquip
	//========================================
	public class EFSpiritEquip
	{
		public class Req : ReqBase
		{
			public int		charGrp;
			public Int64	spiritGid;
			public int		replaceType;		// 0 : 신규 장착 , 1 : 존재하는 정령을 대체
		}
		
		public class Ack : AckBase
		{
			public int		replaceType;		// 0 : 신규 장착 , 1 : 존재하는 정령을 대체
			public Int64	delSpiritGid;		// 치환된 정령의 유니크 고유번호
			public Character character = new Character();
			public Spirit	spirit = new Spirit();
            public List<Asset> asset = new List<Asset>();
		}
	}
	
	//========================================
	// EFSpiritUnEquip
	//========================================
	public class EFSpiritUnEquip
	{
		public class Req : ReqBase
		{
			public int		charGrp;
		}

		public class Ack : AckBase
		{
			public Spirit		spirit = new Spirit();					// 장착 정령 이외 처리
			public Character	character = new Character();
            public List<Asset> asset = new List<Asset>();
		}
	}
	
	//========================================
	// GameStart
	//========================================
	public class GameStart
	{
		public class Req : ReqBase
		{
			public Int64		stageIdx;
			public Team			team = new Team();
			
			public class Team
			{
				public List<Character> slots = new List<Character>();
				
				public class Character
				{
					public Int64		charIdx;
					public List<Int64>	skills = new List<Int64>();
					public List<int>	stats = new List<int>();
					public Spirit		spirit = new Spirit();
				}
			}
		}
		
		public class Ack : AckBase
		{
			public Int64					gameKey;			// 게임키
			public int						accountExp;			// 소유중인 exp 젬을 소비해서 얻게된 경험치의 량
            public List<string>             _monsters = new List<string>()
			;
			protected Container				_container = new Container();
			
			public Dictionary<string, double>		buffs = new Dictionary<string, double>();

			public Account.Energy	energy = new Account.Energy();
			
		    public Ack()
                : base()
		    {
                _monsters = new List<string>();
                buffs = new Dictionary<string, double>();
		    }

			public List<Monster> monsters
			{
                get
                {
                    if(_container.monsters == null)
                    {
                        _container.monsters = new List<Monster>();
                        
                        foreach(string monster in _monsters)
                            _container.monsters.Add(new Monster(monster));
                    }
                    
				    return _container.monsters;
				}
			}
			
			public class Container
			{
                public List<Monster> monsters;
            }
			
			public class Monster
			{
				public Int64	    idx;		
				public int		    gid;		
				
				public Monster()
				{
				    
				}
				
			    public Monster(string packet)
				{
					string[] words = packet.Split(',');
		
					idx			= Convert.ToInt64(words[0]);
					gid			= Convert.ToInt32(words[1]);
				}
			}
		}
	}
	
	//========================================
	// GameEnd
	//========================================
	public class GameEnd
	{
		public class Req : ReqBase
		{
			public Int64				gameKey;		// 게임키
			public int					endType;
			public int					pauseTime;		// 게임 중 일시정지했던 시간
			public List<string>         death = new List<string>();

			public List<Character>      slots = new List<Character>();
			
			public Dictionary<string, int>			skills = new Dictionary<string, int>();		// skill -1 = 호박석 스킬
			
			public class Death
			{
				public Int64			seqNo;		// 사망자 임시고유번호
				public int				gid;
				public int				charGrp;
				public Int64			skill;		// 몬스터 사인패킷에 어떤 스킬에 의해 사망했는지를 기록하기 위해
				
				public string toPacket()
				{
					return string.Format("{0},{1},{2},{3}", seqNo, gid, charGrp, skill);
				}
			}
			
			public class Character
			{
				public Int64				charIdx;
				public int					hp;

				public Dictionary<string, int>			skills = new Dictionary<string, int>();
				public List<int>						stats = new List<int>();
			}
		}
		
		public class Ack : AckBase
		{
			public int							success;
			public int							accountExp;
			public Account.Energy				energy = new Account.Energy();
			public GameReward					rewards = new GameReward();
            public GameReward                   first = new GameReward();
			
			public List<Character> characters = new List<Character>();

			public class Character
			{
				public int						charGrp;
				public int						level;
				public int						exp;
			}
		}
	}
	
	//========================================
	// EFDungeonGameStart
	//========================================
	public class EFDungeonGameStart
	{
		public class Req : GameStart.Req
		{
			public int	playCount;
		}
		
		public class Ack : GameStart.Ack
		{
			public Asset	asset = new Asset();	// 에너지회복제로 차감된 재화
		}
	}
	
	//========================================
	// EFDungeonGameEnd
	//========================================
	public class EFDungeonGameEnd
	{
		public class Req : GameEnd.Req
		{
		}
		
		public class Ack : GameEnd.Ack
		{
			public int stars;
			public int friendStage;				// 클리어한 던전의 우정탑이 있는지 여부
		}
	}
	
	//========================================
	// EFTowerGameStart
	//========================================
	public class EFTowerGameStart
	{
		public class Req : GameStart.Req
		{
		}
		
		public class Ack : GameStart.Ack
		{
		}
	}
	
	//========================================
	// EFTowerGameEnd
	//========================================
	public class EFTowerGameEnd
	{
		public class Req : GameEnd.Req
		{
		}
		
		public class Ack : GameEnd.Ack
		{
			public int 		count;
			public int		stars;		// 최고획득 별
			public int      charge;     // 증가된 충전량
			public Int64	clearIdx;	// 클리어한 층 idx
		}
	}
	
	//========================================
	// EFSTDungeonGameStart
	//========================================
	public class EFSTDungeonGameStart
	{
		public class Req : GameStart.Req
		{
		}
		
		public class Ack : GameStart.Ack
		{
		}
	}
	
	//========================================
	// EFSTDungeonGameEnd
	//========================================
	public class EFSTDungeonGameEnd
	{
		public class Req : GameEnd.Req
		{
		}
		
		public class Ack : GameEnd.Ack
		{
			public int stars;		// 최고획득 별
			public int count;
		}
	}
	
	//========================================
	// EFSTDungeonGameSkip
	//========================================
	public class EFSTDungeonGameSkip
	{
		public class Req  : EFGameSkip.Req
		{
		}
		
		public class Ack  : EFGameSkip.Ack
		{
		    public int count;
		}
	}
	
	//========================================
	// EFAncientGameSkip
	//========================================
	public class EFAncientGameSkip
	{
		public class Req  : EFGameSkip.Req
		{
			public int	ticket;
		}
		
		public class Ack  : EFGameSkip.Ack
		{
			public int joinCount;
		    public int addCount;		// 증가한 진입회수
		}
	}

	
	//========================================
	// EFSTDungeonInfo
	//========================================
	public class EFSTDungeonInfo
	{
		public class Req : ReqBase
		{
		}
		
		public class Ack : AckBase
		{
            public DateTime					resetDate;	// 스페셜던전 리셋 날자
			public int						weekIdx;	// 던전 타입중 요일정보
			
			public Account.STDungeon		stDungeons;
		}
	}
	
	//===================================================
	// EFImmortalGameStart
	//===================================================
	public class EFImmortalGameStart
	{
	    public class Req : GameStart.Req
		{
			public int	startIdx;		// 마지막까지 도달한 Step 인덱스 (0~)
			public int	resume;			// 이어하기 여부 0:아니오, 1:예
			public int	retry;			// 재도전 여부 0:아니오, 1:예
		}
		
		public class Ack : GameStart.Ack
		{
		    public int resume;			// 이어하기 여부 0:아니오, 1:예
			public int attribute;		// 최대 연결수
			public int startIdx;		// 시작인덱스
			public DateTime joinDate;	// 금일 첫 도전인지 여부
			public int lapTime;		// 현재 Step에 진입한 시간 unixtime
			
			public Asset asset = new Asset();
		    public List<Character> slots = new List<Character>();
		    public List<long> spirits = new List<long>();
			public Dictionary<string, EFImmortalGameStart.Mon> mons = new Dictionary<string, EFImmortalGameStart.Mon>();
			
			public class Character
			{
				public int charGrp;
				public int health;
				public int mana;
				public List<Int64> skills = new List<Int64>();
				public Dictionary<string, int> coolTime = new Dictionary<string, int>();
            }
        }
		
		public class Mon
		{
			public int level;
			public List<Data> mons = new List<Data>();
			
			public class Data
			{
				public int idx;
				public int grade;
			}
		}
	}

	//===================================================
	// EFImmortalLinkStart
	//===================================================
	public class EFImmortalLinkStart
	{
		public class Req : ReqBase
		{
			public Int64	gameKey;
			public int		attribute;		// 연결수
			
			public List<string> death = new List<string>();
			public List<Character> slots = new List<Character>();
			public Dictionary<string, int> skills = new Dictionary<string, int>();
			
			public class Character
			{
				public int charGrp;
				public int health;
				public int mana;
				public Dictionary<string, int> coolTime = new Dictionary<string, int>();
			}
		}

		public class Ack : AckBase
		{
			public int bEndLink;		// 마지막 연결인지 여부
			public int clearBuff;		// 버프 클리어 여부
			public Dictionary<string, double>		buffs;
			public Link link;
		    public Dictionary<string, EFImmortalGameStart.Mon> mons;
			
			public Ack()
                : base()
		    {
                buffs = new Dictionary<string, double>();
                mons = new Dictionary<string, EFImmortalGameStart.Mon>();
                link = new Link();
		    }
		    
			public class Link
			{
				public int grade;
	            public int level;
	            public int clearBuff;
	            public List<Asset> rewards = new List<Asset>();
				public List<Monster> mons = new List<Monster>();
				
				public class Monster : GameStart.Ack.Monster
				{
					public int		grade;
				}
			}
		}
	}
	
	public class EFImmortalDetail
	{
		public class Req : EFImmortalLinkStart.Req
		{
		}
		
		public class Ack : AckBase
		{
			public int lapTime;
			public int grade;
            public List<Character> slots = new List<Character>();
            public List<long> spirits = new List<long>();
			
			public class Character : EFImmortalLinkStart.Req.Character
			{
				public List<Int64> skills;
			}
		}
	}
	
	//===================================================
	// EFImmortalGameEnd
	//===================================================
	public class EFImmortalGameEnd
	{
		public class Req : EFImmortalLinkStart.Req
		{
		}
		
		public class Ack : AckBase
		{
			public Account.Immortal	stage;
			public GameReward		rewards;
			
			public int				maxLink;
			public int				lapTime;
			public int				ranking;
			public int				change;
			public Account.Energy	energy;
			public int				accountExp;
			
			public Ack()
                : base ()
            {
                stage = new Account.Immortal();
                rewards = new GameReward();
                energy = new Account.Energy();
            }
		}
	}

	//===================================================
	// EFImmortalGameRetry
	//===================================================
	public class EFImmortalGameRetry
	{
		public class Req : ReqBase
		{
			public Int64	stageIdx;
		}
		
		public class Ack : AckBase
		{
			public int retry;
			public Asset asset = new Asset();
		}
	}

	//===================================================
	// EFImmortalGameSkip
	//===================================================
	public class EFImmortalGameSkip
	{
		public class Req : ReqBase
		{
			public Int64	stageIdx;
		}
		public class Ack : AckBase
		{
			public Int64 attribute;
			public GameReward rewards = new GameReward();
			public Account.Energy energy = new Account.Energy();
		}
	}
	
	//========================================
	// EFAncientGameStart
	//========================================
	public class EFAncientGameStart
	{
		public class Req : GameStart.Req
		{
			public int ticket;
		}
		
		public class Ack : GameStart.Ack
		{
			public DateTime resetDate;
		}
	}

	//========================================
	// EFAncientGameEnd
	//========================================
	public class EFAncientGameEnd
	{
		public class Req : GameEnd.Req
		{
		}
		
		public class Ack : GameEnd.Ack
		{
		    public int stars;
			public int joinCount;
			public int addCount;
		}
	}
	
	//========================================
	// EFAncientGameTicketBuy
	//========================================
	public class EFAncientGameTicketBuy
	{
		public class Req : ReqBase
		{
			public int dgIdx;
		}
		
		public class Ack : AckBase
		{
			public int dgIdx;
			public int addCount;
			public VIP.Item vip;
			public Asset asset = new Asset();
		}
	}
}
#endif
