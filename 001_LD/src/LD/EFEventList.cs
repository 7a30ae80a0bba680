using System;
using System.Collections.Generic;

namespace LD
{
	public class EFEventList
	{
		#region Req
        public class Req : ReqBase
        {
		}
		#endregion
		#region Ack
		public class Ack : AckBase
        {
			public List<Item> iList;
		}
		#endregion

		#region DataClass
		public class Item
		{
			public int idx;				// 이벤트 인덱스 : EventTable - index
			public DateTime joinDate;	// 이벤트 참가 날짜
			public int value;			// 이벤트 퀘스트 달성 회수
			/// <summary>
			/// state: 0 failed, 1 claimable, 2 claimed.
			/// </summary>
			public int state;			// 이벤트 퀘스트 달성 수령 타입	0:실패, 1:수령가능, 2:수령 완료
		}
		#endregion
	}
}
