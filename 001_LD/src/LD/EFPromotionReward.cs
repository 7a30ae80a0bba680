/*
 * Only an empty request is defined here, and ReqBase sends it under the URL EFPromotionReward.
 */
namespace LD
{
    public class EFPromotionReward
    {
		#region Req
        public class Req : ReqBase {}
		#endregion
    }
}
