/*
 * Req, keyed by a string, and Ack for a boss summary: long iMax and iNow, plus one User per joiner
 * with nick, delegatee and int damage.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFBossSummary
	{
		public class Req: ReqBase
		{
			public string key;
		}

		public class Ack: AckBase
		{
			public long iMax;
			public long iNow;
			public List<User> joins = new List<User>();
			public class User
			{
				public string nick;
				public Account.Delegatee delegatee = new Account.Delegatee();
				public int damage;
			}
		}
	}
}
