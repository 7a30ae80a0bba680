/*
 * Req sends name, intro and joinType for a new clan; the Ack returns name, clanGid and remain.
 */
namespace LD
{
	public class EFClanOpen
	{
		public class Req: ReqBase
		{
			public string name;
			public string intro;
			public int joinType;
		}

		public class Ack: AckBase
		{
			public string name;
			public long clanGid;
			public int remain;
		}
	}
}
