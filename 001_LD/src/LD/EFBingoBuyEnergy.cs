/*
 * Req and Ack for buying bingo energy; the Ack returns the new BingoEnergy and an Asset.
 */
namespace LD
{
	public class EFBingoBuyEnergy
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public EFBingoInfo.BingoEnergy energy = new EFBingoInfo.BingoEnergy();
			public Asset asset = new Asset();
		}
	}
}
