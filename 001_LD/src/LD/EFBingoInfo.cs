/*
 * Req and Ack for the bingo state, plus the Item and BingoEnergy types that the other bingo Acks
 * reuse.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFBingoInfo
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public long clearReward;
			public int clearRewardType;
			public int clearRewardCount;
			/// <summary>
			/// A list of lists of Item; EFBingoReset.Ack returns the same shape.
			/// </summary>
			public List<List<Item>> boardList = new List<List<Item>>();
			public List<Item> rewardList = new List<Item>();
			public BingoEnergy energy = new BingoEnergy();
		}

		public class Item
		{
			public int type;
			public long value;
			public int count;
			public int enable;
		}

		public class BingoEnergy
		{
			public int energy;
			public int remain;
		}

	}
}
