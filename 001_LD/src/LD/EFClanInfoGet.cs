/*
 * ReqClan-based Req with no fields of its own; the Ack returns a full Clan.
 */
namespace LD
{
	public class EFClanInfoGet
	{
		public class Req: ReqClan
		{
		}

		public class Ack: AckBase
		{
			public Clan clan = new Clan();
		}
	}
}
