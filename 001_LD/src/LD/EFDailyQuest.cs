/*
 * Req/Ack pairs for listing daily quests and claiming their rewards. The list Ack keeps raw
 * strings and turns them into DailyQuest objects when read; the reward Ack returns the claimed
 * indexes, a GameReward and VIP points and grade.
 */
using System.Collections.Generic;
using System;
namespace LD
{
	public class EFDailyQuestList
	{
		public class Req: ReqBase
		{
			public int bEntire;
		}

		public class Ack: AckBase
		{
			public DateTime resetDate;
			public int maxCount;
			public List<string> _dailyQuests = new List<string>();

			/// <summary>
			/// Builds a new list on each read, one DailyQuest per string in order, so edits to the
			/// result leave _dailyQuests unchanged.
			/// </summary>
			public List<DailyQuest> dailyQuests
			{
				get
				{
					List<DailyQuest> items = new List<DailyQuest>();
					foreach (string data in _dailyQuests)
					{
						items.Add(new DailyQuest(data));
					}
					return items;
				}
			}
		}
	}

	public class EFDailyQuestReward
	{
		public class Req: ReqBase
		{
			public List<int> idxList = new List<int>();
		}

		public class Ack: AckBase
		{
			public List<int> idxList = new List<int>();
			public GameReward reward = new GameReward();
			public VIP vip = new VIP();

			public class VIP
			{
				public int points;
				public int grade;
			}
		}
	}
}
