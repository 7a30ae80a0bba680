/*
 * Req with no fields, and an Ack with a version, daily counters and three string-keyed maps:
 * friends, request and receive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LD
{
	public class EFFriendsList
	{
		public class Req : ReqBase
		{
		}

		// 패킷 Ack 정의.
		public class Ack : AckBase
		{
			public int version;
			public int cpDayRecv;
			public int cpDaySend;
			public int dayDelNum;
			/// <summary>
			/// All three maps start empty rather than null; only friends holds Friend values.
			/// </summary>
			public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
			public Dictionary<string, FriendBase> request = new Dictionary<string, FriendBase>();
			public Dictionary<string, FriendBase> receive = new Dictionary<string, FriendBase>();
		}
	}
}
