/*
 * Req searches by nick; the Ack returns bFlag and one FriendBase entry.
 */
namespace LD
{
	public class EFFriendFind
	{
		public class Req: ReqBase
		{
			public string nick;
		}

		public class Ack: AckBase
		{
			public int bFlag;
			public FriendBase friend = new FriendBase();
		}
	}
}
