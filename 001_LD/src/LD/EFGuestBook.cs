using System.Collections.Generic;

namespace LD
{
	// 방명록 서버 (HTTPServerType.ServerType_GuestBook) 의 메시지. 캐릭터(charGrp)별 게시판.

	// 글쓰기: authKey 는 게임 서버의 EFGuestBookGetKey 로 받는다.
	public class EFGuestBookWrite
	{
		public class Req : ReqBase
		{
			public string authKey;
			public string nick;
			public int charGrp;
			public int level;
			public string context;
		}

		public class Ack : AckBase
		{
		}
	}

	// 최근 글: seqNo 0 은 첫 페이지, 그 외에는 seqNo 다음부터 count 개
	public class EFGuestBookList
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public long seqNo;
			public int count;
		}

		public class Ack : AckBase
		{
			public List<GuestBook> books = new List<GuestBook>();
		}
	}

	// 베스트 글
	public class EFGuestBookBestList
	{
		public class Req : ReqBase
		{
			public int charGrp;
		}

		public class Ack : AckBase
		{
			public List<GuestBook> best = new List<GuestBook>();
		}
	}

	public class EFGuestBookDel
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public long seqNo;
		}

		public class Ack : AckBase
		{
			public long seqNo;
		}
	}

	// 추천: 추천 뒤의 추천 수를 돌려준다.
	public class EFGuestBookRecommend
	{
		public class Req : ReqBase
		{
			public int charGrp;
			public long seqNo;
		}

		public class Ack : AckBase
		{
			public int recommend;
		}
	}
}
