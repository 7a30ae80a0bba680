/*
 * Req carries a notice string; the Ack adds no fields to AckBase.
 */
namespace LD
{
	public class EFClanNoticeSet
	{
		public class Req: ReqClan
		{
			public string notice;
		}

		public class Ack: AckBase
		{
		}
	}
}
