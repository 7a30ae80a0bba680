/*
 * ReqClan-based Req with no fields of its own; the Ack returns a grade and ClanSummary.
 */
namespace LD
{
	public class EFClanSummaryGet
	{
		public class Req: ReqClan
		{
		}

		public class Ack: AckBase
		{
			public int grade;
			public ClanSummary clan = new ClanSummary();
		}
	}
}
