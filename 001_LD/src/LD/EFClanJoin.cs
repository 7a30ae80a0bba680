/*
 * ReqClan-based Req with no fields of its own; the Ack returns clanGid, name and grade.
 */
namespace LD
{
	public class EFClanJoin
	{
		public class Req: ReqClan
		{
		}

		public class Ack: AckBase
		{
			public long clanGid;
			public string name;
			public int grade;
		}
	}
}
