/*
 * Req sends a level; the Ack returns a list of Data entries, each with uid, nick, level,
 * delegatee, clan and access time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace LD
{
	public class EFGetRecommendFriend
	{
		// 패킷 Req 정의.
		public class Req : ReqBase
		{
			public int level;
		}

		// 패킷 Ack 정의.
		public class Ack : AckBase
		{
			public class Data
			{
				public long uid;
				public string nick;
				public int level;
				public Account.Delegatee delegatee = new Account.Delegatee();
				public ClanBase clan = new ClanBase();
				/// <summary>
				/// Starts as default(DateTime), the zero value, until assigned.
				/// </summary>
				public DateTime accessTime = new DateTime();
			}

			public List<Data> iList = new List<Data>();
		}
	}
}
