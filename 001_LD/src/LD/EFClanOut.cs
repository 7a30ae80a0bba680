/*
 * Req carries entrustUid and grade; the Ack adds no fields to AckBase.
 */
namespace LD
{
	public class EFClanOut
	{
		public class Req: ReqClan
		{
			public long entrustUid;
			public int grade;
		}

		public class Ack: AckBase
		{
		}
	}
}
