/*
 * Req and Ack for resetting bingo; the Ack returns the clear reward fields, the board and the
 * reward list in the same shapes as EFBingoInfo.Ack, but no energy.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFBingoReset
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public long clearReward;
			public int clearRewardType;
			public int clearRewardCount;
			public List<List<EFBingoInfo.Item>> boardList = new List<List<EFBingoInfo.Item>>();
			public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
		}
	}
}
