/*
 * A bundle of rewards from one grant: lists of currencies, items, jewels and spirits, plus energy
 * and sanctum ticket changes, each as gain and count.
 */
using System.Collections.Generic;

namespace LD
{
	// 보상 묶음
	public class GameReward
	{
		public List<Asset> assets = new List<Asset>();
		public List<CItem> items = new List<CItem>();
		public List<Jewel> jewels = new List<Jewel>();
		public List<Spirit> spirit = new List<Spirit>();
		public Energy energy = new Energy();
		public SanctumTicket sanctumTicket = new SanctumTicket();
		public List<int> periods = new List<int>();

		/// <summary>
		/// A slimmer item entry than LD.Item: index, gain and count, with no date.
		/// </summary>
		public class CItem
		{
			public int idx;
			public int gain;
			public int count;
		}

		public class Energy
		{
			public int gain;
			public int count;
		}

		public class SanctumTicket
		{
			public int gain;
			public int count;
		}
	}
}
