/*
 * The request carries a uid and a relation value. The reply returns only dayDelNum, an int count.
 */
namespace LD
{
    public class EFFriendDel
    {
        #region Req
        public class Req : ReqBase
        {
			public long				uid;
			public int				relation;   // Friend_Relation
		}
        #endregion

        #region Ack
        public class Ack : AckBase
        {
			public int				dayDelNum;
		}
		#endregion
    }
}
