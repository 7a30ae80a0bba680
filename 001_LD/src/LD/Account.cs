using System;
using System.Collections.Generic;

namespace LD
{
	/// <summary>
	/// The account as the server sends it (EFAccountData). Maps are keyed by string (index or
	/// id), as JSON keys are.
	/// </summary>
	public class Account
	{
		public long uid;
		public string nick;
		public int level;
		public long exp;
		public DateTime createDate;
		public int lastQuestIdx;
		public Quest quest = new Quest();
		public Delegatee delegatee = new Delegatee();
		public List<int> charGrps = new List<int>();			// 가진 캐릭터
		public Team lastTeam = new Team();
		public Team pvpTeam = new Team();
		public Dictionary<string, Team> multiPvPTeam = new Dictionary<string, Team>();
		public Energy energy = new Energy();
		public JoinClan joinClan = new JoinClan();
		public SanctumTicket sanctumTicket = new SanctumTicket();
		public STDungeon stDungeons = new STDungeon();
		public DateTime resetDate;		// the day's reset, weekday and towers, as EFTowerInfo gives them
		public int weekIdx;
		public Dictionary<long, Tower> towers = new Dictionary<long, Tower>();
		public PvP pvp = new PvP();
		public PvP multiPvP = new PvP();
		public int guide;
		public AckBase.VIP vip = new AckBase.VIP();
		public Limit limit = new Limit();
		public Dictionary<string, Limit.Count> limits = new Dictionary<string, Limit.Count>();	// Account_Limit 별 구매 횟수
		public Dictionary<string, int> mileages = new Dictionary<string, int>();				// 상품 카테고리별 마일리지
		public Dictionary<string, long> assets = new Dictionary<string, long>();		// 재화별 보유량
		public Dictionary<string, Item> items = new Dictionary<string, Item>();
		public Dictionary<string, Jewel> jewels = new Dictionary<string, Jewel>();
		public Dictionary<string, Spirit> spirits = new Dictionary<string, Spirit>();
		public Dictionary<string, Dungeon> dungeons = new Dictionary<string, Dungeon>();
		public Dictionary<string, WeeklyDungeon> weeklyDungeons = new Dictionary<string, WeeklyDungeon>();
		public Dictionary<string, Immortal> immortals = new Dictionary<string, Immortal>();
		public Dictionary<string, Training> trainings = new Dictionary<string, Training>();
		public Dictionary<int, JewelTree> jewelTrees = new Dictionary<int, JewelTree>();
		public Dictionary<string, int> funds = new Dictionary<string, int>();
		public Dictionary<string, string> clientData = new Dictionary<string, string>();	// EFClientDataSet 으로 저장한 값

		// 대표 캐릭터 (계정 아이콘)
		public class Delegatee
		{
			public long idx;
			public int bg;
			public int type;
		}

		public class Team
		{
			public long teamBP;
			public List<Character> slots = new List<Character>();

			public class Character
			{
				public int charGrp;
				public int charIdx;
				public int grade;
				public int level;
				public int itemAdvance;
				public List<long> skills = new List<long>();
				public List<int> stats = new List<int>();
			}
		}

		// 에너지: gain 은 이번에 바뀐 양, remain 은 남은 양, count 는 현재 값
		public class Energy
		{
			public int gain;
			public int remain;
			public int count;
			public DateTime date;
		}

		// 가입한 클랜
		public class JoinClan
		{
			public long gid;
			public string name;
			public int grade;
			public int level;
			public int emblemIdx;
		}

		// 불멸의 신전 스테이지
		public class Immortal
		{
			public int idx;
			public int state;
			public int attribute;
			public int retry;
			public int reEnter;			// 오늘 재입장한 횟수
			public int maxLvl;
			public int lapTime;
			public DateTime joinDate;
		}

		// 보관함 크기 등 계정 한도
		public class Limit
		{
			public int stash;
			public int jewel;
			public int spirit;
			public int review;
			public DateTime goldBoxOpen;		// 무료 골드 상자를 연 시간

			public class Count
			{
				public int idx;
				public int count;
				public DateTime date;
			}
		}

		// 수련 슬롯
		public class Training
		{
			public int idx;
			public int level;
			public int charGrp;
			public DateTime date;
			public DateTime next;		// 다음 수련 시간
		}

		// 고대 던전 (요일 던전): 입장, 추가 입장 횟수와 스테이지별 별 수
		public class WeeklyDungeon
		{
			public long dgIdx;
			public int joinCount;
			public int addCount;
			public DateTime resetDate;
			public Dictionary<string, int> stars = new Dictionary<string, int>();
		}

		public class SanctumTicket
		{
			public int gain;
			public int count;
			public DateTime date;
		}

		public class Quest
		{
			public int idx;
			public int state;
			public int value;
			public int value1;
		}

		// 스페셜 던전
		public class STDungeon
		{
			public int count;
			public Dictionary<string, Stage> stages = new Dictionary<string, Stage>();

			public class Stage
			{
				public int stars;
			}
		}

		public class PvP
		{
			public int ticket;
			public int points;
			public DateTime endDate;
			public int rewards;		// 받을 보상 수
		}
	}
}
