/*
 * A dungeon's progress: its clear index and star counts per stage.
 */
using System.Collections.Generic;

namespace LD
{
	public class Dungeon
	{
		public long dgIdx;
		public long clearIdx;
		public List<Stage> stages = new List<Stage>();		// StageOrder 순

		public class Stage
		{
			public int stars;
		}
	}
}
