/*
 * Empty request sent under the URL EFGuestBookGetKey. The reply carries one authKey string.
 */
namespace LD
{
	public class EFGuestBookGetKey
	{
		#region Req
        public class Req : ReqBase {}
		#endregion
		#region Ack
		public class Ack : AckBase
		{
			public string authKey;
		}
		#endregion
	}
}
