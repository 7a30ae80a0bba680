/*
 * Req sends a clan name; the Ack returns one ClanSummary.
 */
namespace LD
{
	public class EFClanFind
	{
		public class Req: ReqBase
		{
			public string name;
		}

		public class Ack: AckBase
		{
			public ClanSummary clan = new ClanSummary();
		}
	}
}
