using System;

namespace LD
{
	// 친구 요청, 받은 요청
	public class FriendBase
	{
		public long uid;
		public string nick;
		public int level;
		public ClanBase clan = new ClanBase();
		public Account.Delegatee delegatee = new Account.Delegatee();
		public DateTime accessTime;
	}

	// 친구: 하트(CP)를 보낸 날, 받은 날
	public class Friend : FriendBase
	{
		public DateTime sendDate;
		public DateTime recvDate;
		public int recvCnt;
	}
}
