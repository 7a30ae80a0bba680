/*
 * Req/Ack pairs for listing achievements and claiming an achievement reward. The reward Ack
 * inherits the raw string list and its items view, and adds a GameReward.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFAchieveList
	{
		public class Req: ReqBase
		{
			public int bEntire;
		}

		public class Ack: AckBase
		{
			public List<string> _list = new List<string>();

			/// <summary>
			/// Rebuilt on every read, one Achievement per string in _list. A repeated idx keeps the
			/// later string's Achievement.
			/// </summary>
			public Dictionary<int, Achievement> items
			{
				get
				{
					Dictionary<int, Achievement> data = new Dictionary<int, Achievement>();
					foreach (string packet in _list)
					{
						Achievement achieve = new Achievement(packet);
						data[achieve.idx] = achieve;
					}
					return data;
				}
			}
		}
	}

	public class EFAchieveReward
	{
		public class Req: ReqBase
		{
			public int idx;
		}

		public class Ack: EFAchieveList.Ack
		{
			public GameReward rewards = new GameReward();
		}
	}
}
