/*
 * Req and Ack for a bingo run; the Ack gives a board position as Pos, reward and bingo lists, a
 * GameReward and energy. EFBingoSpecialRun reuses Pos.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFBingoRun
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public Pos board = new Pos();
			public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
			public List<int> bingoList = new List<int>();
			public GameReward rewards = new GameReward();
			public EFBingoInfo.BingoEnergy energy = new EFBingoInfo.BingoEnergy();
		}

		public class Pos
		{
			public int x;
			public int y;
		}
	}
}
