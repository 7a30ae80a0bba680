/*
 * Req sends a uid; the Ack returns a UserSummary. The outer nick field belongs to neither.
 */
using UnityEngine;
namespace LD
{
	public class EFUserSummary
	{
		public string nick;
		public class Req: ReqBase
		{
			public long uid;
		}

		// 패킷 Ack 정의.
		public class Ack : AckBase
		{
            public UserSummary summary = new UserSummary();
		}
	}
}
