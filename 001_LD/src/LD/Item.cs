using System;

namespace LD
{
	// 계정이 가진 아이템
	public class Item
	{
		public int idx;
		public int count;
		public DateTime date;
	}
}
