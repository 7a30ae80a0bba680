/*
 * Req and Ack for a clan ranking list chosen by rankType and subKey. The Ack holds one First entry
 * and a list of Item rows, and each Item creates its nested Account objects up front.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFClanRankerList
	{
		public class Req: ReqBase
		{
			public int rankType;
			public int subKey;
		}

		public class Ack: AckBase
		{
			public int subKey;
			public First first = new First();
			public List<Item> ranker = new List<Item>();
		}

		public class First
		{
			public long gid;
			public string name;
			public int level;
			public int joinNum;
			/// <summary>
			/// Unlike the Item fields, this is not initialized and stays null unless assigned.
			/// </summary>
			public Item master;
		}

		public class Item
		{
			public long uid;
			public string nick;
			public int level;
			public Account.Delegatee delegatee = new Account.Delegatee();
			public Account.JoinClan joinClan = new Account.JoinClan();
			public long score;
			public Account.Team team = new Account.Team();
		}
	}
}
