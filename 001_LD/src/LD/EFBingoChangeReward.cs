/*
 * Req and Ack for changing the bingo rewards; the Ack returns the clear reward fields, the new
 * reward list and an Asset.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFBingoChangeReward
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public long clearReward;
			public int clearRewardType;
			public int clearRewardCount;
			public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
			public Asset asset = new Asset();
		}
	}
}
