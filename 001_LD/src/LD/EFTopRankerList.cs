/*
 * Req and Ack for top ranking lists. The Ack keeps rankType and raw comma-separated strings, and
 * its list property picks a row class by rankType: ImmortalRank, ClanExpRank or WeeklyRank. Each
 * class parses one string by field position in its constructor. The parsed list is built once and
 * cached, so rankType and _list must be set before the first read.
 */
using System.Collections.Generic;
namespace LD
{
	public class EFTopRankerList
	{
		/// <summary>
		/// Empty common base so one list can hold all three row kinds; readers cast each entry to
		/// the class that matches rankType.
		/// </summary>
		public class RankBase
		{
		}

		public class ImmortalRank : RankBase
		{
			public long uid;
			public long ranking;
			public string nick;
			public int level;
			public Account.Delegatee delegatee = new Account.Delegatee();
			public int maxLvl;
			public int lapTime;
			public ClanBase clan = new ClanBase();

			/// <summary>
			/// Needs eleven fields: uid, ranking, nick, level, delegatee idx and bg, maxLvl,
			/// lapTime, then clan name, gid and emblemIdx. Split has no escaping, so a comma inside
			/// nick shifts every later field.
			/// </summary>
			public ImmortalRank(string packet)
			{
				string[] val = packet.Split(',');
				uid			= System.Convert.ToInt64(val[0]);
				ranking		= System.Convert.ToInt64(val[1]);
				nick		= val[2];
				level		= System.Convert.ToInt32(val[3]);

				delegatee.idx = System.Convert.ToInt32(val[4]);
				delegatee.bg = System.Convert.ToInt32(val[5]);
				maxLvl		= System.Convert.ToInt32(val[6]);
				lapTime		= System.Convert.ToInt32(val[7]);
				clan.name	= System.Convert.ToString(val[8]);
				clan.gid	= System.Convert.ToInt64(val[9]);
				clan.emblemIdx = System.Convert.ToInt32(val[10]);
			}
		}

		public class WeeklyRank : RankBase
		{
			public long uid;
			public long ranking;
			public string nick;
			public int level;
			public Account.Delegatee delegatee = new Account.Delegatee();
			public long value;
			public ClanBase clan = new ClanBase();

			/// <summary>
			/// Needs ten fields, the first six as in ImmortalRank, then value, clan name, gid and
			/// emblemIdx; e.g. "5,1,Ann,30,2,0,900,Red,44,3" gives value 900, clan name Red and gid
			/// 44.
			/// </summary>
			public WeeklyRank(string packet)
			{
				string[] val = packet.Split(',');
				uid			= System.Convert.ToInt64(val[0]);
				ranking		= System.Convert.ToInt64(val[1]);
				nick		= val[2];
				level		= System.Convert.ToInt32(val[3]);

				delegatee.idx = System.Convert.ToInt32(val[4]);
				delegatee.bg = System.Convert.ToInt32(val[5]);

				value = System.Convert.ToInt64(val[6]);
				clan.name	= System.Convert.ToString(val[7]);
				clan.gid	= System.Convert.ToInt64(val[8]);
				clan.emblemIdx = System.Convert.ToInt32(val[9]);
			}
		}

		public class ClanExpRank : RankBase
		{
			public long ranking;
			public long gid;
			public string name;
			public int level;
			public long exp;
			public int members;

			/// <summary>
			/// Six fields, opening with ranking rather than an id: ranking, gid, name, level, exp,
			/// members; e.g. "2,88,Red,7,1500,20" gives gid 88 and exp 1500.
			/// </summary>
			public ClanExpRank(string packet)
			{
				string[] val = packet.Split(',');
				ranking	= System.Convert.ToInt64(val[0]);
				gid		= System.Convert.ToInt64(val[1]);
				name	= val[2];
				level	= System.Convert.ToInt32(val[3]);
				exp		= System.Convert.ToInt64(val[4]);
				members	= System.Convert.ToInt32(val[5]);
			}
		}

		// Packet Definees.
		public enum RankType:int
		{
			eIMMORTAL_ACCUM		= 1,
			eCLAN_EXP			= 3,
			ePVP_SINGLE_MODE	= 6, // Mode Single
			ePVP_MULTI_MODE		= 16, // Mode Multi
			eRANK_PVP_BP		= 11,
			eCHAR_EVOL			= 12,
			eGAIN_GOLD			= 13,
			eCLEAR_DUNGEON		= 14,
			eCLEAR_TOWER		= 15,
			eRANK_PVP_MULTI_BP	= 18,
			eRAID				= 4,
			eRAID_DEAL			= 5,
			eTOWER_TIME			= 7,
			eSOLO_RAID			= 8,
			eSOLO_RAID_TIME		= 9,
			eCLAN_DUNGEON_KILL	= 2,
		}

		// Packet Definees.
		public class Req: ReqBase
		{
			public int rankType;
			public int subKey;
		}

		public class Ack: AckBase
		{
			public int rankType;
			public int subKey;
			public System.DateTime ttl;
			public System.DateTime endDate;
			public List<string> _list;

			protected List<RankBase> _ranker = null;
			public List<RankBase> list
			{
				get
				{
					// Built only on first read; later changes to _list or rankType are not seen.
					if (_ranker == null)
					{
						_ranker = new List<RankBase>();
						foreach (string packet in _list)
						{
							RankBase item = null;
							// eRAID, eRAID_DEAL, eTOWER_TIME, eSOLO_RAID, eSOLO_RAID_TIME,
							// eCLAN_DUNGEON_KILL and unnamed values match no case, so item stays
							// null.
							switch ((RankType)rankType)
							{
							case RankType.eIMMORTAL_ACCUM:
								item = new ImmortalRank(packet);
								break;
							case RankType.eCLAN_EXP:
								item = new ClanExpRank(packet);
								break;
							case RankType.ePVP_SINGLE_MODE:
							case RankType.eRANK_PVP_BP:
							case RankType.eCHAR_EVOL:
							case RankType.eGAIN_GOLD:
							case RankType.eCLEAR_DUNGEON:
							case RankType.eCLEAR_TOWER:
							case RankType.ePVP_MULTI_MODE:
							case RankType.eRANK_PVP_MULTI_BP:
								item = new WeeklyRank(packet);
								break;
							}
							// Added even when null, so the list keeps one entry per string; e.g.
							// rankType 4 with three strings yields three nulls.
							_ranker.Add(item);
						}
					}
					return _ranker;
				}
			}
		}
	}
}
