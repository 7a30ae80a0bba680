/*
 * Req and Ack for ending a clan dungeon run. The Req sends clan and game keys, damage, dead,
 * per-character data and stats; the Ack returns health, last, best, ranking and rewards.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFClanDungeonEnd
	{
		public class Req: ReqBase
		{
			public long clanGid;
			public long gameKey;
			public long damage;
			public int dead;
			public List<Character> characters = new List<Character>();
			public List<int> stats = new List<int>();
			/// <summary>
			/// Adds a string-keyed damage map to GameEnd.Req.Character.
			/// </summary>
			public class Character : GameEnd.Req.Character
			{
				public Dictionary<string, long> damages = new Dictionary<string, long>();
			}
		}

		// 패킷 Ack 정의.
		public class Ack: AckBase
		{
			public int health;
			public int last;
			public int best;
			public int ranking;
			public GameReward rewards = new GameReward();
		}
	}
}
