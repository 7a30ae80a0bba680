/*
 * Req names a quest idx; the Ack returns lastQuestIdx, a GameReward and an Account.Quest.
 */
namespace LD
{
	public class EFQuestReward
	{
		public class Req: ReqBase
		{
			public int idx;
		}

		public class Ack: AckBase
		{
			public int lastQuestIdx;
			public GameReward reward = new GameReward();
			public Account.Quest quest = new Account.Quest();
		}
	}
}
