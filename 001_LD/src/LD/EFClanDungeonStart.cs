/*
 * Start Req and Ack built on GameStart's; the Ack's Boss, marked new, hides any inherited Boss and
 * adds health.
 */
namespace LD
{
	public class EFClanDungeonStart
	{
		public class Req: GameStart.Req
		{
			public long clanGid;
		}


		public class Ack: GameStart.Ack
		{
			public new class Boss : GameStart.Ack.Monster
			{
				public long health;
			}

			public int joinNum;
			public Boss boss;
		}
	}
}
