/*
 * The request and the reply each carry a single productId string and nothing else.
 */
namespace LD
{
	public class EFIAPCheckGoods
	{
		#region Req
		public class Req : ReqBase
		{
			public string productId;
		}
		#endregion
		#region Ack
		public class Ack : AckBase
		{
			public string productId;
		}
		#endregion
	}
}
