/*
 * Another user's summary, shown on a visit: level and experience, clan, delegatee, teams keyed by
 * string, and characters. Every object and collection starts empty, not null.
 */
using System.Collections.Generic;

namespace LD
{
	// 다른 유저의 요약 정보 (방문)
	public class UserSummary
	{
		public long uid;
		public string nick;
		public int level;
		public long exp;
		public ClanBase clan = new ClanBase();
		public Account.Delegatee delegatee = new Account.Delegatee();
		public Dictionary<string, Account.Team> team = new Dictionary<string, Account.Team>();
		public Dictionary<string, Account.Team> multiPvPTeam = new Dictionary<string, Account.Team>();
		public List<Character> characters = new List<Character>();
	}
}
