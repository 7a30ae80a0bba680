/*
 * Req with no fields; the Ack returns a list of ClanSummary entries.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFRecommendClanGet
	{
		public class Req: ReqBase
		{
		}

		public class Ack: AckBase
		{
			public List<ClanSummary> clans = new List<ClanSummary>();
		}
	}
}
