/*
 * Req names a target; the Ack returns that target and a before value.
 */
namespace LD
{
	public class EFClanMstEntrust
	{
		public class Req: ReqClan
		{
			public long target;
		}

		public class Ack: AckBase
		{
			public long target;
			public long before;
		}
	}
}
