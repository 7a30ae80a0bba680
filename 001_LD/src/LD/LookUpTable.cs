using System.Collections.Generic;

namespace LD
{
	/// <summary>
	/// tables.&lt;version&gt;.json on the CDN: what each shop goods (keyed by goods index) can give.
	/// </summary>
	public class LookUpTable
	{
		public Dictionary<string, Goods> shops = new Dictionary<string, Goods>();
		public Dictionary<string, Drop> dropSoulStone = new Dictionary<string, Drop>();	// 캐릭터(charGrp)별 영혼석 획득처

		public class Goods
		{
			public List<long> basicGoods = new List<long>();
			public List<long> specialGoods = new List<long>();
			public List<long> items = new List<long>();
		}

		public class Drop
		{
			public List<Place> items = new List<Place>();

			// loc 1: 스테이지(idx = StageID), 2: 상품(idx = Goods index)
			public class Place
			{
				public int loc;
				public long idx;
			}
		}
	}
}
