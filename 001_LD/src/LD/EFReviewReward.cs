/*
 * Empty request. The reply carries one GameReward, which is non-null by default.
 */
namespace LD
{
    public class EFReviewReward
    {
		#region Req
        public class Req : ReqBase {}
		#endregion

		#region Ack
		public class Ack : AckBase
        {
			public GameReward rewards = new GameReward();
		}
		#endregion
    }
}
