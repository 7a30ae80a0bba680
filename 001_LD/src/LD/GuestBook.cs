/*
 * One guest book post; its seqNo names it in later requests.
 */
using System;

namespace LD
{
	// 방명록 글
	public class GuestBook
	{
		public long seqNo;
		public long uid;
		public string nick;
		public int level;
		public string context;
		public int recommend;
		public DateTime date;
	}
}
