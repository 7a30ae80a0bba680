using System;
using System.Collections.Generic;

namespace LD
{
	// 영웅의 탑: 던전별 클리어 정보, 스테이지별 별 수와 재도전 횟수
	public class Tower
	{
		public long dgIdx;
		public long clearIdx;
		public Dictionary<long, Stage> stages = new Dictionary<long, Stage>();

		public class Stage
		{
			public int stars;
			public int count;		// 오늘 입장 횟수
			public int charge;		// 재도전 구매 횟수
		}

		public Tower()
		{
		}

		/// <summary>
		/// Columns: dgIdx, clearIdx, then stageIdx, stars, count, charge for each stage.
		/// </summary>
		public Tower(string packet)
		{
			string[] col = packet.Split(',');
			dgIdx		= Convert.ToInt64(col[0]);
			clearIdx	= Convert.ToInt64(col[1]);
			for (int i = 2; i + 3 < col.Length; i += 4)
			{
				Stage stage = new Stage();
				stage.stars		= Convert.ToInt32(col[i + 1]);
				stage.count		= Convert.ToInt32(col[i + 2]);
				stage.charge	= Convert.ToInt32(col[i + 3]);
				stages[Convert.ToInt64(col[i])] = stage;
			}
		}
	}
}
