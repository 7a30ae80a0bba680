/*
 * Req carries the uid to add; the Ack adds no fields to AckBase.
 */
namespace LD
{
	public class EFFriendAdd
	{
		// Packet Defines
		public class Req: ReqBase
		{
			public long uid;
		}

		public class Ack: AckBase
		{
		}
	}
}
