namespace LD
{
	/// <summary>
	/// Base of every server reply. result is "success" when the request was handled; otherwise it
	/// holds the message code that NetworkManager shows instead of calling the request's callback.
	/// </summary>
	public class AckBase
	{
		public string result;

		// VIP 등급과 포인트
		public class VIP
		{
			public int grade;
			public int points;
			public System.Collections.Generic.Dictionary<string, Item> items = new System.Collections.Generic.Dictionary<string, Item>();	// Item.idx 별

			// VIP 혜택 사용 정보 (goods 별 사용 횟수와 시간)
			public class Item
			{
				public int idx;
				public int count;
				public int remain;
				public System.DateTime date;
			}
		}

		// 친구 던전 알림
		public class FNty
		{
			public long idx;		// 스테이지 ID
			public string nick;
		}
	}
}
