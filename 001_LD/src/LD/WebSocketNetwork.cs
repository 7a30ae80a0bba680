using System;
using System.Collections.Generic;

namespace LD
{
	// Socket login
    public class EFUserSocketLogin
    {
        #region Req
        public class Req : ReqBase
        {
			public string   deviceId;
		}
        #endregion

        #region Ack
        public class Ack : AckBase
        {
		}
		#endregion
	}
	
	
	// Push notification when user logged out.
    public class EFUserLogoutNotify : AckBase
    {
		#region Ack
		/// <summary>
		/// reason "2" means the same account logged in elsewhere.
		/// </summary>
		public string	reason;
		//reason	- 2	Overlap login
		#endregion
    }
	
	
	// Heartbeat
	public class EFHeartBeat
	{
		#region Req
        public class Req : ReqBase
        {
			/// <summary>
			/// The client's current item version, so the Ack can say if itemVersion changed.
			/// </summary>
			public long itemVersion;
		}
		#endregion
		#region Ack
		public class Ack : AckBase
		{
			/// <summary>
			/// The version fields let the client tell when master, event or item data must be
			/// reloaded.
			/// </summary>
			public DateTime serverTime;	// Server time
			public int dataVersion;		// MasterData version
			public long eventVersion;	// EventData version
			public long itemVersion;	// ItemData version
			public List<Notify> notifys = new List<Notify>();
		}
        #endregion

		// Notification.
		public class Notify
		{
			// type: 획득 방식 (ChatManager.ItemBroadcastType)
			public struct TYPE
			{
				public const int PICKUP = 1;		// 뽑기 가챠
				public const int EVOLUTION = 2;		// 진화
				public const int SUMMON = 3;		// 정령뽑기
			}

			// placeType: 획득 장소 (ChatManager.ItemBroadcastPlaceType)
			public struct PLACETYPE
			{
				public const int NONE = 0;
				public const int SHOP = 1;
				public const int DUNGEON = 2;
				public const int MAIL = 3;
				public const int EVENT = 4;
				public const int BINGO = 5;
			}

			// currency: 알림 대상 (21 캐릭터, 13 정령)
			public struct CURRENCY
			{
				public const int ACHIEVEMENT_REWARD_CLEAR = 40;	// 업적 보상 완료
			}

			public int			currency;

			/// <summary>
			/// type picks which of the following fields matter; the comments marked 0 apply to
			/// quest notifications.
			/// </summary>
			public int			type;		//	0	Quest notification
											//	1	Reveice the friend CP
											//	2	Friend request notification
											//	3	Friend accept notification
											//	4	checkMailbox
											//	5	Heart receiving
											//	6	Send heart notification
											//	7	Clan request notification 
			public long			uid;		//	0	로그인 ID
			public string		nick;		//	0	닉네임
			public int			placeType;	//	0	위치타입
			public long 		placeValue;	//	0	위치값
			public long			idx;		//	0	고유ID
			public Account.Delegatee delegatee = new Account.Delegatee();
		}
	}
	
	
	// Channel Join
    public class EFChannelJoin
    {
        #region Req
        public class Req : ReqBase
        {
			public struct CHANNELTYPE
			{
				public const int NORMAL = 1;	// 일반
				public const int GUILD = 2;		// 길드
			}

			public int channelType;
			public string idx;
        }
        #endregion

        #region Ack
        public class Ack : AckBase
        {
			// reason (ChatManager.JOIN_ERROR_REASON)
			public enum eReason
			{
				REASON_MAX_CNT = 2,				// 채널 참여 인원 최대 초과
				REASON_CLAN_MIN_GRADE = 3,		// 길드 채널 참여 등급 부족
			}

			public int channelType;
			public string idx;
			/// <summary>
			/// reason tells the outcome of the join.
			/// </summary>
			public int reason;
        }
        #endregion
    }
	
	
	// Leave Channel
	public class EFChannelOutNotify
	{
		public struct TYPE
		{
			public const int GUILD = EFChannelJoin.Req.CHANNELTYPE.GUILD;
		}

		#region Ack
		public int channelType;
		public string idx;
		#endregion
	}
	
	
	// Notice
	public class EFSystemNotify
	{
		#region Ack
		public int		iMsgType;
		public string	content;
		/// <summary>
		/// shutDownTime goes with notices about a server shutdown.
		/// </summary>
		public DateTime shutDownTime;
		#endregion
	}
	
	
	// Common Channel
	public class EFChannelMessage
	{
		#region Req
        public class Req : ReqBase
        {
			public struct CHANNELTYPE
			{
				public const int NORMAL = EFChannelJoin.Req.CHANNELTYPE.NORMAL;
				public const int GUILD = EFChannelJoin.Req.CHANNELTYPE.GUILD;
			}

			public int		channelType; // WORLD CLAN GUILD GROUP WHISPER
			public string	msg;
			/// <summary>
			/// 0 or unset is a normal message, 21 a boss alarm, 22 a clan boss alarm.
			/// </summary>
			public int		iMsgType;	//null : msg 일반, 21 : Boss Alarm, 22 : Clan Boss Alarm
        }
		#endregion
	}
	public class EFChannelMsgRecv
      : AckBase
	{
		public int		channelType;
		public string	channelId;
		public int		iMsgType;
		public long		msgId;
		public long		uid;
		public string	nick;
		public string	msg;
		public Account.Delegatee delegatee = new Account.Delegatee();
		public DateTime sendTime = new DateTime();
	}


	// Comman Clan
	public class EFClanMsgKey
	{
		public class Req : ReqClan
        {
		}
		public class Ack : AckBase
		{
			public long msgId;
		}
	}
	public class EFClanMsgList
	{
		public class Req : ReqClan
        {
			/// <summary>
			/// msgId is the paging point: messages are fetched relative to it.
			/// </summary>
			public long msgId;
		}
		public class Ack : AckBase
		{
			/// <summary>
			/// bLast is nonzero when no more messages are left to fetch.
			/// </summary>
			public int bLast;
			public List<Msg> messages;
			public class Msg
			{
				public long msgId;
				public long uid;
				public string nick;
				public string msg;
				public Account.Delegatee delegatee = new Account.Delegatee();
				public DateTime sendTime = new DateTime();
			}
		}
	}
	public class EFClanChannelMsg
	{
		public class Req : ReqClan
        {
			public string msg;
		}
		public class Ack : AckBase
		{
			public string msg;
			public long msgId;
			public DateTime sendTime = new DateTime();
		}
	}

	
	// Clan join approval notification
	public class EFClanApproveNotify
		: AckBase
	{
		public long		gid; // 가입신청 길드 아이디
		public string	name;// 가입신청 길드
		/// <summary>
		/// flag: 0 accepted, -1 withdrawn, -2 rejected, -3 expelled.
		/// </summary>
		public int		flag;// 가입신청 플래그. 0:허용, -1:신청철회, -2:가입거부, -3:강제탈퇴
	}
}
