/*
 * The request holds a category and an ignores list that starts empty, not null. The reply is
 * empty.
 */
using System.Collections.Generic;

namespace LD
{
    public class EFPushRecvSet
    {
        #region Req
        public class Req : ReqBase
        {
			public int category;
			public List<int> ignores = new List<int>();
		}
        #endregion

        #region Ack
        public class Ack : AckBase
        {
		}
		#endregion
    }
}
