/*
 * The request names one uid. The reply echoes that uid with a send date and a daily count.
 */
using System;

namespace LD
{
    public class EFFriendCPSend
    {
        #region Req
        public class Req : ReqBase
        {
			public long				uid;
		}
        #endregion

        #region Ack Send Complete
        public class Ack : AckBase
        {
			public long				uid;
			public DateTime 		sendDate;
			public int				cpDaySend;
		}
		#endregion
	}
}
