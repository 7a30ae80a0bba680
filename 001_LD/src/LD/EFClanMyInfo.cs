/*
 * ReqClan-based Req with no fields of its own; the Ack returns an Account.JoinClan.
 */
namespace LD
{
	public class EFClanMyInfo
	{
		public class Req: ReqClan
		{
		}

		public class Ack: AckBase
		{
			public Account.JoinClan joinClan = new Account.JoinClan();
		}
	}
}
