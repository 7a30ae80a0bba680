/*
 * Empty request whose URL ReqBase takes from the enclosing class name. The reply carries a list of
 * uids, a date, a daily count and an Asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LD
{
    public class EFFriendCPAllRecv
    {
		#region Req
		public class Req : ReqBase
        {
		}
        #endregion

        #region Ack
        public class Ack : AckBase 
		{
			public List<long>   success;
			public DateTime 	recvDate;
			public int			cpDayRecv;		// Daily received count
			public Asset		asset = new Asset();
		}
        #endregion
		
    }
}
