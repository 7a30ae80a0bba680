/*
 * The request names one uid. The reply echoes it with a receive date, a daily count and an Asset.
 */
using System;

namespace LD
{
    public class EFFriendCPRecv
    {
        #region Req
        public class Req : ReqBase
        {
			public long				uid;
        }
        #endregion

        #region Ack
        public class Ack : AckBase
        {
			public long				uid;
			public DateTime 		recvDate;
			public int				cpDayRecv;
			public Asset			asset = new Asset();
        }
        #endregion
    }
}
