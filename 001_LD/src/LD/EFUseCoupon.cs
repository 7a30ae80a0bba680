/*
 * The request sends a coupon code string. The reply returns an idx and a GameReward that starts
 * non-null.
 */
namespace LD
{
	public class EFUseCoupon
	{
		#region Req
        public class Req : ReqBase
		{
			public string code;
		}
		#endregion
		#region Ack
		public class Ack : AckBase
		{
			public int idx;
			public GameReward rewards = new GameReward();
		}
		#endregion
	}
}
