/*
 * Req and Ack for clan approval; the Ack constructor creates member, so a new Ack starts with a
 * ClanMember.
 */
namespace LD
{
	public class EFClanApprove
	{
		public class Req: ReqClan
		{
			public long target;
			public int flag;
		}

		public class Ack: AckBase
		{
			public int flag;
			public ClanMember member;
			public Ack()
			{
				member = new ClanMember();
			}
		}
	}
}
