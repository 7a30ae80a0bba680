/*
 * Req sets joinType; the Ack echoes the joinType value back to the caller.
 */
namespace LD
{
	public class EFClanSetJoinType
	{
		public class Req: ReqClan
		{
			public int joinType;
		}

		public class Ack: AckBase
		{
			public int joinType;
		}
	}
}
