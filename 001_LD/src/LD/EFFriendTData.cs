/*
 * The reply holds raw comma-separated lines in _packet, and dataList turns them into typed
 * records. It reads the first column of each line as an action code and picks a FriendTData
 * subclass to match. That subclass's constructor splits the line again and reads its fields from
 * fixed column positions. The parsed list is cached, so each reply is parsed once. A separate
 * top-level FriendTData, declared after this class, shares the name but is a different type.
 */
using System;
using System.Collections.Generic;

namespace LD
{
    public class EFFriendTData
    {
        #region Req
        public class Req : ReqBase
        {
            public int version;
        }
        #endregion

        #region Ack
        public class Ack : AckBase
        {
			public int request;
			public int version;
			public List<string> _packet;
			protected List<FriendTData> _dataList;
            /// <summary>
            /// Built on first get and cached in _dataList, so later changes to _packet are not
            /// reflected. Convert.ToInt32 throws FormatException if the first column is not a
            /// number.
            /// </summary>
            public List<FriendTData> dataList {
                get {
                    if(_dataList == null) {
						_dataList = new List<FriendTData>();
						foreach (string d in _packet) {
							FriendTData packet = null;
							// Only col[0] is used here, to choose the type. The chosen constructor
							// re-splits the whole line itself.
							string[] col = d.Split(',');
							string action = col[0];
							switch (Convert.ToInt32(action)) {
								case (int)Friend_Transfer_Type.ADD : {
									packet	= new FriendTAdd(d);
								} break;
								case (int)Friend_Transfer_Type.UPT : {
									packet	= new FriendTUpt(d);
								} break;
								case (int)Friend_Transfer_Type.BASE : {
									packet	= new FriendTBase(d);
								} break;
								case (int)Friend_Transfer_Type.RECV_CP : {
									packet	= new FriendTRecvCP(d);
								} break;
								case (int)Friend_Transfer_Type.DEL : {
									packet	= new FriendTDel(d);
								} break;
							}
							_dataList.Add(packet);
						}
					}
					return _dataList;
				}
			}
		}
		#endregion
		
		#region Packet Data Class
		/// <summary>
		/// Base for the parsed records, holding the columns every layout shares: action at index 0,
		/// uid at 1, relation at 2.
		/// </summary>
		public class FriendTData
		{
			public int action;
			public long uid;
			public int relation;
		}
		public class FriendTRecvCP : FriendTData
		{
			public int cpoint;
			/// <summary>
			/// Layout with four columns, where cpoint is at index 3. A line with fewer columns
			/// throws IndexOutOfRangeException.
			/// </summary>
			public FriendTRecvCP(string packet) {
				string[] col = packet.Split(',');
				action	= Convert.ToInt32(col[0]);
				uid		= Convert.ToInt64(col[1]);
				relation= Convert.ToInt32(col[2]);
				cpoint	= Convert.ToInt32(col[3]);
			}
		}
		public class FriendTBase : FriendTData
		{
			public string	nick;
			public DateTime	accessTime;
			public int		level;
			public Account.Delegatee delegatee = new Account.Delegatee();
			public ClanBase clan = new ClanBase();
			/// <summary>
			/// Layout with eleven columns: nick at 3, level at 4, access seconds at 5, delegatee
			/// idx and bg at 6 and 7, clan name, gid and emblemIdx at 8 to 10. Fields must not
			/// contain commas, because Split does no quoting.
			/// </summary>
			public FriendTBase(string packet) {
				string[] col = packet.Split(',');
				action				= Convert.ToInt32(col[0]);
				uid					= Convert.ToInt64(col[1]);
				relation			= Convert.ToInt32(col[2]);
				nick				= Convert.ToString(col[3]);
				level				= Convert.ToInt32(col[4]);				
				accessTime			= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				// Column 5 holds seconds since the Unix epoch, so a value of 86400 gives midnight
				// UTC one day after the epoch. ToUniversalTime leaves an already-UTC value
				// unchanged.
				accessTime			= accessTime.AddSeconds((double)Convert.ToInt64(col[5])).ToUniversalTime();
				delegatee.idx		= Convert.ToInt64(col[6]);
				delegatee.bg		= Convert.ToInt32(col[7]);
				// An empty clan-name column becomes null rather than an empty string.
				clan.name			= col[8].Length > 0 ? Convert.ToString(col[8]) : null;
				clan.gid			= Convert.ToInt64(col[9]);
				clan.emblemIdx		= Convert.ToInt32(col[10]);
			}
		}
		public class FriendTAdd : FriendTData
		{
			public FriendBase friend = new FriendBase();
			/// <summary>
			/// Uses the same eleven-column layout as FriendTBase but fills a FriendBase. Column 1
			/// is copied into both the inherited uid and friend.uid.
			/// </summary>
			public FriendTAdd(string packet) {
				string[] col = packet.Split(',');
				action								= Convert.ToInt32(col[0]);
				uid									= Convert.ToInt64(col[1]);
				relation							= Convert.ToInt32(col[2]);
				friend.uid							= Convert.ToInt64(col[1]);
				friend.nick							= Convert.ToString(col[3]);
				friend.level						= Convert.ToInt32(col[4]);
				friend.accessTime					= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				friend.accessTime					= friend.accessTime.AddSeconds((double)Convert.ToInt64(col[5])).ToUniversalTime();
				friend.delegatee.idx				= Convert.ToInt64(col[6]);
				friend.delegatee.bg					= Convert.ToInt32(col[7]);
				friend.clan.name					= col[8].Length > 0 ? Convert.ToString(col[8]) : null;
				friend.clan.gid						= Convert.ToInt64(col[9]);
				friend.clan.emblemIdx				= Convert.ToInt32(col[10]);
			}
		}
		public class FriendTDel	: FriendTData
		{
			public FriendTDel(string packet) {
				string[] col = packet.Split(',');
				action					= Convert.ToInt32(col[0]);
				uid						= Convert.ToInt64(col[1]);
				relation				= Convert.ToInt32(col[2]);
			}
		}
		public class FriendTUpt	: FriendTData
		{
			public Friend friend = new Friend();
			/// <summary>
			/// Twelve-column layout: a recvDate in epoch seconds sits at index 3. This moves nick
			/// to 4 and every later field one place right compared with FriendTBase.
			/// </summary>
			public FriendTUpt(string packet) {
				string[] col = packet.Split(',');
				action					= Convert.ToInt32(col[0]);
				uid						= Convert.ToInt64(col[1]);
				relation				= Convert.ToInt32(col[2]);
				friend.uid				= Convert.ToInt64(col[1]);
				friend.recvDate			= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				friend.recvDate			= friend.recvDate.AddSeconds((double)Convert.ToInt64(col[3])).ToUniversalTime();
				friend.nick				= Convert.ToString(col[4]);
				friend.level			= Convert.ToInt32(col[5]);
				friend.accessTime		= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				friend.accessTime		= friend.accessTime.AddSeconds((double)Convert.ToInt64(col[6])).ToUniversalTime();
				friend.delegatee.idx	= Convert.ToInt64(col[7]);
				friend.delegatee.bg		= Convert.ToInt32(col[8]);
				friend.clan.name		= col[9].Length > 0 ? Convert.ToString(col[9]) : null;
				friend.clan.gid			= Convert.ToInt64(col[10]);
				friend.clan.emblemIdx	= Convert.ToInt32(col[11]);
			}
		}
		#endregion
	}
	
	/// <summary>
	/// A type distinct from EFFriendTData.FriendTData. Here action is a string rather than an int,
	/// and the dataList parser never creates it.
	/// </summary>
	public class FriendTData
	{
		public int		    version;
		public int		    dirtyFlag = 0;	// 0 : No refresh, 1 : refresh
		public int		    relation;		// Friend_Relation
		public string	    action;
		public long		    uid;
		public long		    value;
		public Friend	    data = new Friend();
		public Account.Delegatee delegatee = new Account.Delegatee();
	}
}
