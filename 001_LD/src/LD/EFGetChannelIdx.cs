/*
 * Req with no fields; the Ack returns idx as a string, not a number.
 */
namespace LD
{
	public class EFGetChannelIdx
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public string idx;
		}
	}
}
