/*
 * Req names a guide; the Ack echoes the guide and returns a GameReward and a string-keyed map of
 * Account.Limit.Count.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFGuideFullSkip
	{
		public class Req: ReqBase
		{
			public int guide;
		}

		public class Ack: AckBase
		{
			public int guide;
			public GameReward rewards = new GameReward();
			public Dictionary<string, Account.Limit.Count> limits = new Dictionary<string, Account.Limit.Count>();
		}
	}
}
