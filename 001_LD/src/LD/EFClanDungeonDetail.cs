/*
 * Req and Ack for one clan dungeon stage; the Ack echoes stageIdx and adds state, health, open
 * date, last, join count and string-keyed scores.
 */
using System;
using System.Collections.Generic;
namespace LD
{
	public class EFClanDungeonDetail
	{
		public class Req: ReqClan
		{
			public long stageIdx;
		}

		public class Ack: AckBase
		{
			public long stageIdx;
			public int state;
			public long health;
			public DateTime openDate;
			public long last;
			public int joinNum;
			public Dictionary<string, long> scores = new Dictionary<string, long>();
		}
	}
}
