/*
 * Four Req/Ack pairs for jewel trees: info, buy, harvest and fast harvest, where every Req except
 * info names a tree by idx. The info Ack turns raw strings into JewelTree objects keyed by idx.
 * The other Acks return one tree's idx, type, level, count and date, with an Asset, a GameReward
 * or both.
 */
using System.Collections.Generic;
using System;
namespace LD
{
	public class EFJewelTreeInfo
	{
		public class Req: ReqBase
		{
		}
		
		public class Ack : AckBase
		{
			public List<string> _list = new List<string>();

			/// <summary>
			/// Rebuilt on every read, one JewelTree per string; a repeated idx keeps the later
			/// string's JewelTree.
			/// </summary>
			public Dictionary<int, JewelTree> items
			{
				get
				{
					Dictionary<int, JewelTree> data = new Dictionary<int, JewelTree>();
					foreach (string packet in _list)
					{
						JewelTree jewelTree = new JewelTree(packet);
						data[jewelTree.idx] = jewelTree;
					}
					return data;
				}
			}
		}
	}

	public class EFJewelTreeBuy
	{
		public class Req: ReqBase
		{
			public int idx;
		}
		
		public class Ack: AckBase
		{
			public int idx;
			public int type;
			public int level;
			public int count;
			public int enable;
			/// <summary>
			/// Only the buy Ack carries enable among the tree fields.
			/// </summary>
			public DateTime date;
			public Asset asset = new Asset();
		}
	}

	public class EFJewelTreeHarvest
	{
		public class Req: ReqBase
		{
			public int idx;
		}
		
		public class Ack: AckBase
		{
			public int idx;
			public int type;
			public int level;
			public int count;
			public DateTime date;
			public GameReward rewards = new GameReward();
		}
	}

	public class EFJewelTreeHarvestFast
	{
		public class Req: ReqBase
		{
			public int idx;
		}
		
		/// <summary>
		/// Carries both Asset and GameReward, unlike the buy and plain harvest Acks.
		/// </summary>
		public class Ack: AckBase
		{
			public int idx;
			public int type;
			public int level;
			public int count;
			public DateTime date;
			public Asset asset = new Asset();
			public GameReward rewards = new GameReward();
		}
	}
}
