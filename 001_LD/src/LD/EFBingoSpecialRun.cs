/*
 * Req and Ack for a special bingo run; the Ack mirrors EFBingoRun.Ack but carries an Asset instead
 * of BingoEnergy.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFBingoSpecialRun
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public EFBingoRun.Pos board = new EFBingoRun.Pos();
			public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
			public List<int> bingoList = new List<int>();
			public GameReward rewards = new GameReward();
			public Asset asset = new Asset();
		}
	}
}
