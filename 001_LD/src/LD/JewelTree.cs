using System;

namespace LD
{
	// 보석 나무 (보석 숲)
	public class JewelTree
	{
		public int idx;
		public int type;
		public int level;
		public int count;
		public int enable;
		public DateTime date;

		public JewelTree()
		{
		}

		/// <summary>
		/// Columns: idx, type, level, count, enable, date (Unix seconds).
		/// </summary>
		public JewelTree(string packet)
		{
			string[] col = packet.Split(',');
			idx		= Convert.ToInt32(col[0]);
			type	= Convert.ToInt32(col[1]);
			level	= Convert.ToInt32(col[2]);
			count	= Convert.ToInt32(col[3]);
			enable	= Convert.ToInt32(col[4]);
			date	= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)Convert.ToInt64(col[5]));
		}
	}
}
