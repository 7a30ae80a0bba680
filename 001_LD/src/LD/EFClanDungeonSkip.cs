/*
 * Skip Req and Ack built on EFGameSkip's, adding clanGid and the dungeon result fields.
 */
namespace LD
{
	public class EFClanDungeonSkip
	{
		public class Req: EFGameSkip.Req
		{
			public long clanGid;
		}

		public class Ack: EFGameSkip.Ack
		{
			public int health;
			public int last;
			public int best;
			public int ranking;
			public int joinNum;
		}
	}
}
