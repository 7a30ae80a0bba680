/*
 * Req and Ack for the clan dungeon list; the Ack parses the comma-separated strings in _list into
 * Stage objects keyed by idx.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFClanDungeonList
	{
		// Ack.Stage.state
		public enum DUNGEON_STATE
		{
			eDS_Open = 1,
		}

		public class Req: ReqClan
		{
		}

		public class Ack: AckBase
		{
			public long clearIdx;
			public List<string> _list;
			public class Stage
			{
				public long idx;
				public int state;
				public long health;
				public int joinNum;

				public Stage()
				{
				}

				/// <summary>
				/// Needs at least four comma-separated fields in the order idx, state, health,
				/// joinNum; e.g. "7,1,500,3" gives idx 7, state 1, health 500, joinNum 3. With
				/// fewer fields the array index throws.
				/// </summary>
				public Stage(string packet)
				{
					string[] val = packet.Split(',');
					idx		= System.Convert.ToInt64(val[0]);
					state	= System.Convert.ToInt32(val[1]);
					health	= System.Convert.ToInt64(val[2]);
					joinNum	= System.Convert.ToInt32(val[3]);
				}
			}

			protected Dictionary<long, Stage> _stages = null;
			public Dictionary<long, Stage> stages
			{
				get
				{
					// Built once, on first read, so changes to _list after that are not seen;
					// _list must be set before this read.
					if (_stages == null)
					{
						_stages = new Dictionary<long, Stage>();
						foreach (string packet in _list)
						{
							Stage item = new Stage(packet);
							_stages[item.idx] = item;
						}
					}
					return _stages;
				}
			}
		}
	}
}
