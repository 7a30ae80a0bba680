using System;

namespace LD
{
	// 업적 진행
	public class Achievement
	{
		public int idx;
		public int level;
		public long value;

		public Achievement()
		{
		}

		/// <summary>
		/// Columns: idx, level, value.
		/// </summary>
		public Achievement(string packet)
		{
			string[] col = packet.Split(',');
			idx		= Convert.ToInt32(col[0]);
			level	= Convert.ToInt32(col[1]);
			value	= Convert.ToInt64(col[2]);
		}
	}
}
