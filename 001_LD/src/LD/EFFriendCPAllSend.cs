/*
 * Empty request. The reply returns a list of uids, a send date and a daily count, with no Asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LD
{
	public class EFFriendCPAllSend
	{
		#region Req
		public class Req : ReqBase
		{
		}
		#endregion

		#region Ack Send Complete
		public class Ack : AckBase 
		{
			public List<long>   success;
			public DateTime 	sendDate;
			public int			cpDaySend;		// Daily sent count
		}
		#endregion

	}
		
}
