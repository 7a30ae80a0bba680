/*
 * Req carries the uid to accept; the Ack adds no fields to AckBase.
 */
namespace LD
{
	public class EFFriendAccept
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
