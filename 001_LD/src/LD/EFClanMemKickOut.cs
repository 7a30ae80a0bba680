/*
 * Req names a target; the Ack echoes that same target id back.
 */
namespace LD
{
	public class EFClanMemKickOut
	{
		public class Req: ReqClan
		{
			public long target;
		}

		public class Ack: AckBase
		{
			public long target;
		}
	}
}
