using System;

namespace LD
{
	// 일일 퀘스트 진행
	public class DailyQuest
	{
		public int idx;
		public int state;
		public long value;

		public DailyQuest()
		{
		}

		/// <summary>
		/// Columns: idx, state, value.
		/// </summary>
		public DailyQuest(string packet)
		{
			string[] col = packet.Split(',');
			idx		= Convert.ToInt32(col[0]);
			state	= Convert.ToInt32(col[1]);
			value	= Convert.ToInt64(col[2]);
		}
	}
}
