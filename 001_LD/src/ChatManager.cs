/*
 * Keeps the client's chat state: it joins a normal channel and, for a clan member, a guild
 * channel, sends typed text in chunks, and gathers incoming chat, join notices, heartbeat
 * broadcasts and clan history into four capped lists that the UI follows through named events. A
 * normal session starts at ConnectChannel, whose callback joins both channels. A guild join answer
 * leads to a clan message key request, and that answer leads to a clan message list request.
 * Received messages and locally built character or spirit notices all pass through SetMessageList,
 * which trims the lists, routes each item by its runtime type and fires "RecvMessage",
 * "UpdateNotice" and "UpdateChat". ChannelID, GuildChannelID and clanMsgId carry state between
 * these steps.
 */
using System;
using System.Collections.Generic;

using System.Text;


using UnityEngine;
using LD;
using RowDataContainer;

public class ChatManager
{

    /// <summary>
    /// Picks the branch used by the one-argument SendEFChannelMessage; only NORMAL and GUILD send
    /// anything, and any other value sends nothing.
    /// </summary>
    public int SendChatType = LD.EFChannelMessage.Req.CHANNELTYPE.NORMAL;

    /// <summary>
    /// Compared with EFChannelMsgRecv.iMsgType in SetMessageList: USER messages are routed by
    /// channel type, while ADD_MESSAGE ones go only into messageAllList.
    /// </summary>
    public struct MESSAGE_TYPE
    {
        public const int USER = 1;        // 유저가 보낸 메시지
        public const int ADD_MESSAGE = 2; // 서버 공지 메시지
    }

    public struct ItemBroadcastType
    {
        public const int GAIN      = 1;  // 뽑기 가챠
        public const int EVOLUTION = 2;  // 진화
        public const int SUMMON    = 3;  // 정령뽑기
    }

    public struct ItemBroadcastPlaceType
    {
        public const int NONE          = 0;
        public const int SHOP          = 1;// 상점
        public const int DUNGEON       = 2;// 던전
        public const int MAIL          = 3;// 메일
        public const int EVENT         = 4;// 이벤트
        public const int BINGO         = 5;// 빙고
        public const int DAILY         = 6;// 데일리
        public const int SALE_SHOP     = 7;// 스페셜 상점
        public const int WEEKLY_GACHA  = 8;// 주간 가차
        public const int ACHIEVEMENT   = 9;// 업적
    }

    /// <summary>
    /// GAIN (0) is cast to long and used as the placeValue of notices built by
    /// GainCharacterNotice(int, int).
    /// </summary>
    public enum ADD_MESSAGE_TYPE
    {
        GAIN,       // 획득
        EVOLUTION,  // 진화
    }

    /// <summary>
    /// Compared with the join answer's reason: OVER_CHANNEL_NUM makes EFChannelJoin restart the
    /// connect flow, and in SetMessageList any reason above NONE lets a join answer into the lists
    /// even without a "success" result.
    /// </summary>
    public enum JOIN_ERROR_REASON
    {
        NONE,               // 없음
        OVER_CHANNEL_NUM,   // 채널 최대 갯수 초과
        CHANNEL_EXCEEDED,   // 채널 참여 인원 최대 초과
    }

    /// <summary>
    /// The lists hold mixed types (EFChannelMsgRecv, EFChannelJoin.Ack, EFHeartBeat.Notify,
    /// EFClanMsgList.Ack.Msg, LD.Event.Item, AckBase.FNty), so readers must check each entry's
    /// type; every stored item also goes into messageAllList.
    /// </summary>
    public List<object> messageAllList = new List<object>();
    public List<object> messageNormalList = new List<object>();
    public List<object> messageClanList = new List<object>();
    public List<object> messageSystemList = new List<object>();

    /// <summary>
    /// SetMessageList trims each list to MAX_MSG_COUNT - 1 before it adds anything, so one item
    /// keeps a list at 100 or fewer, while a heartbeat or clan list batch adds all its entries
    /// after a single trim.
    /// </summary>
    private int MAX_MSG_COUNT = 100;

    /// <summary>
    /// Set from the join answer's idx only when a normal-channel join succeeds; SendEFChangeChannel
    /// does not change it.
    /// </summary>
    public long ChannelID;
    /// <summary>
    /// This class only resets it to 0; SendGuildChannelJoin sends a guild join whenever the clan
    /// gid differs from it.
    /// </summary>
    public long GuildChannelID;
    /// <summary>
    /// Highest clan message id stored so far; clan list entries at or below it are skipped, and
    /// live guild messages raise it too.
    /// </summary>
    private long clanMsgId;
    /// <summary>
    /// Set when a guild message arrives while the chat panel is not open; this class never clears
    /// it.
    /// </summary>
    public bool newGuildChat = false;// 길드 채팅 미리 받을 수 있게

    public ChatManager()
    {}

    /// <summary>
    /// Join, clan key and clan list answers are sent through SendWeb without a callback, so they
    /// reach this class only through these registrations; Init therefore must run before
    /// ConnectChannel.
    /// </summary>
    public void Init()
    {
        EventListener.RegistEvent(EFChannelOutNotify);		// 채널원 나감
        EventListener.RegistEvent(EFChannelMsgRecv);		// 채팅 메시지 받기
        EventListener.RegistEvent(EFChannelJoin);			// 채널 조인
        EventListener.RegistEvent(EFClanMsgKey);
        EventListener.RegistEvent(EFClanMsgList);
    }

    public void SetSendChatType(int chatType)
    {
        SendChatType = chatType;
    }

    /// <summary>
    /// Asks the game server for a channel index, with GetChannel as callback; EFChannelJoin calls
    /// this again when a join fails with OVER_CHANNEL_NUM.
    /// </summary>
    public void ConnectChannel()
    {        
        EFGetChannelIdx.Req newReq = new EFGetChannelIdx.Req();
        newReq.SetCallBack(GetChannel);    
        
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newReq, false);
    }

    /// <summary>
    /// Joins the normal channel with the returned index, then tries the guild channel; each join
    /// answer arrives separately at EFChannelJoin.
    /// </summary>
    private void GetChannel(string data)
    {
        EFGetChannelIdx.Ack ack = NJson.Decode<EFGetChannelIdx.Ack>(data);
        
        SendEFChangeChannel(ack.idx);
        SendGuildChannelJoin();
    }

    /// <summary>
    /// The parameter hides the ChannelID field, which is only updated once the join answer arrives.
    /// </summary>
    public void SendEFChangeChannel(string ChannelID)
    {   
        LD.EFChannelJoin.Req req = new LD.EFChannelJoin.Req();
        req.channelType = LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL;
        req.idx = ChannelID;
        Singleton<GameManager>.instance.NetworkManager.SendWeb(req);        
    }

    public void SendGuildChannelJoin()
    {
        // Only a clan member whose grade is neither REQUEST nor NONE qualifies, and since gid is
        // nonzero the two branches together mean gid differs from GuildChannelID: e.g. gid 500
        // with GuildChannelID 0 sends a join, with 500 it sends nothing.
        if( 
        (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0
            && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)EFClanMemberListNew.Ack.Member.EN_CLAN_GRADE.REQUEST
            && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)EFClanMemberListNew.Ack.Member.EN_CLAN_GRADE.NONE // 0
            && GuildChannelID == 0 )
        ||(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0
            && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)EFClanMemberListNew.Ack.Member.EN_CLAN_GRADE.REQUEST
            && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)EFClanMemberListNew.Ack.Member.EN_CLAN_GRADE.NONE // 0
            && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != GuildChannelID ) )
        {
            // The guild channel is identified by the clan gid written as a string.
            LD.EFChannelJoin.Req req = new LD.EFChannelJoin.Req();
            req.channelType = LD.EFChannelJoin.Req.CHANNELTYPE.GUILD;
            req.idx = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid.ToString();
            Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
        }        
    }


    /// <summary>
    /// 메시지 받은 것 구분
    /// </summary>
    /// <param name="ack"></param>
    public void EFChannelJoin(object data)
    {		
        // An OVER_CHANNEL_NUM answer starts a fresh index request and is neither stored nor
        // broadcast.
        LD.EFChannelJoin.Ack ack = NJson.Decode<LD.EFChannelJoin.Ack>(data.ToString());           
        if (ack.reason == (int)JOIN_ERROR_REASON.OVER_CHANNEL_NUM)
        {
            ConnectChannel();
            return;
        }

        // The notice is stored before the ID update; SetMessageList keeps it only on "success" or
        // a reason above NONE, which here leaves CHANNEL_EXCEEDED and higher reasons.
        SetMessageList(ack);

        // 일반 채널의 경우는 아이디 갱신
        if (ack.idx != null && ack.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL && ack.reason == 0)
        {
            // long.Parse throws if idx is not a whole number in long range.
            ChannelID = long.Parse(ack.idx);
        }
        else if (ack.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.GUILD && ack.reason == 0)
        {
            // A successful guild join asks for the clan message key; EFClanMsgKey then requests
            // the history.
            LD.EFClanMsgKey.Req newReq = new LD.EFClanMsgKey.Req();
            newReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            Singleton<GameManager>.instance.NetworkManager.SendWeb(newReq);
        }

        // Fired after every join answer that gets this far, whatever its reason.
        EventListener.TriggerEvent("RecvMessage");
        EventListener.TriggerEvent("SetChannelID");
    }

    public void EFClanMsgKey(object data)
    {
        LD.EFClanMsgKey.Ack ack = NJson.Decode<LD.EFClanMsgKey.Ack>(data.ToString());

        // A msgId of 0 ends the chain, so no history is requested.
        if (ack.msgId != 0)
        {
            EFClanMsgList(ack.msgId);
        }
    }

    /// <summary>
    /// The answer to this request comes back through the object overload below, registered in Init.
    /// </summary>
    public void EFClanMsgList(long msgId)
    {
        LD.EFClanMsgList.Req req = new LD.EFClanMsgList.Req();
        req.msgId = msgId;
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        Singleton<GameManager>.instance.NetworkManager.SendWeb(req);		
    }

    public void EFClanMsgList(object data)
    {
        // SetMessageList drops entries whose msgId is not above clanMsgId, so a repeated list
        // answer does not duplicate messages.
        LD.EFClanMsgList.Ack ack = NJson.Decode<LD.EFClanMsgList.Ack>(data.ToString());
        SetMessageList(ack);
    }

    /// <summary>
    /// 메시지 보내기
    /// </summary>
    /// <param name="msg">메시지</param>
    /// <param name="type">채팅 타입</param>
    public void SendEFChannelMessage(string msg, int type)
    {
        // Unlike the one-argument overload, the text goes out as given, with no splitting or
        // Base64, and iMsgType 1 matches MESSAGE_TYPE.USER.
        EFChannelMessage.Req req = new EFChannelMessage.Req();
        req.channelType = type;
        req.msg = msg;
        req.iMsgType = 1;

        Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
    }

    public void SendEFChannelMessage(string msg)
    {        
        // With L as the CHAT_LENGTH value, a longer message sends its first L characters and
        // passes the rest to a recursive call: L = 50 and 120 characters go out as 50, 50 and 20.
        string newMessage = string.Empty;
        string retryMessage = string.Empty;

        switch (SendChatType)
        {
            case LD.EFChannelMessage.Req.CHANNELTYPE.NORMAL:
                // Length is counted in UTF-16 chars, not in the UTF-8 bytes that are later
                // encoded.
                if (msg.Length > (int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value)
                {
                    newMessage = msg.Substring(0, (int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value);
                    retryMessage = msg.Remove(0, (int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value);
                }
                else
                {
                    newMessage = msg;
                }
                EFChannelMessage.Req channelMsgReq = new EFChannelMessage.Req();
                channelMsgReq.channelType = LD.EFChannelMessage.Req.CHANNELTYPE.NORMAL;
                // The chunk is UTF-8 encoded and then Base64 encoded, so the sent string is longer
                // than the chunk.
                byte[] channelMsgBytes = System.Text.UTF8Encoding.UTF8.GetBytes(newMessage.ToCharArray());
                channelMsgReq.msg = System.Convert.ToBase64String(channelMsgBytes);                
                Singleton<GameManager>.instance.NetworkManager.SendWeb(channelMsgReq);                
                break;
            case LD.EFChannelMessage.Req.CHANNELTYPE.GUILD:
                // The appended "(HH:mm)" suffix is 7 characters, so with L = 50 a 43-character
                // chunk plus the time makes 50.
                if (msg.Length > (int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value - 7) // 서버 파서 버그로 인해 -7
                {
                    newMessage = msg.Substring(0, (int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value - 7);
                    retryMessage = msg.Remove(0, (int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value - 7);
                }
                else
                {
                    newMessage = msg;
                }

                // Hour and minute are zero-padded, e.g. 9:05 gives "(09:05)".
                DateTime now = Singleton<GameManager>.instance.NetdataManager.GetLocalTime();
                newMessage += String.Format("({0:00}:{1:00})", now.Hour, now.Minute);
                
                EFClanChannelMsg.Req clanMsgReq = new EFClanChannelMsg.Req();
                clanMsgReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                byte[] clanMsgBytes = System.Text.UTF8Encoding.UTF8.GetBytes(newMessage.ToCharArray());
                clanMsgReq.msg = System.Convert.ToBase64String(clanMsgBytes);
                Singleton<GameManager>.instance.NetworkManager.SendWeb(clanMsgReq);                
                break;
        }
        // Each pass shortens the remainder by L (or L - 7 for guild), so the recursion ends once
        // the remainder fits and retryMessage stays empty.
        if (String.IsNullOrEmpty(retryMessage) == false)
        {
            SendEFChannelMessage(retryMessage);
        }
    }

    /// <summary>
    /// 메시지 수신 처리
    /// </summary>
    /// <param name="ack"></param>
    public void EFChannelMsgRecv(object data)
    {
        // Decoded live chat goes straight to SetMessageList, which stores it by iMsgType and
        // channel type.
        LD.EFChannelMsgRecv ack = NJson.Decode<LD.EFChannelMsgRecv>(data.ToString());
        SetMessageList(ack);
    }

    /// <summary>
    /// 메시지 리스트 세팅
    /// </summary>
    /// <param name="ack"></param>
    public void SetMessageList(object ack)
    {
        // 리스트에 있는 정보가 max가 넘으면 이전 것을 삭제
        while (messageAllList.Count >= MAX_MSG_COUNT)
        {
            // Central store for every message source: all four lists drop their oldest entries
            // (index 0) first, so this runs even when the item is later not stored.
            messageAllList.Remove(messageAllList[0]);
        }

        while (messageNormalList.Count >= MAX_MSG_COUNT)
        {
            messageNormalList.Remove(messageNormalList[0]);
        }

        while (messageClanList.Count >= MAX_MSG_COUNT)
        {
            messageClanList.Remove(messageClanList[0]);
        }

        while (messageSystemList.Count >= MAX_MSG_COUNT)
        {
            messageSystemList.Remove(messageSystemList[0]);
        }

        //- 유저와 유저는 EFChannelMsgRecv
        //- 서버 -> 유저 EFChannelJoin.Ack, EFChannelLeave
        //- 서버 -> 유저 EFHeartBeat.Ack
        if (ack.GetType() == typeof(LD.EFChannelMsgRecv)) // 유저이며 인원 이동
        {
            // Routing compares exact runtime types, so a subclass of any listed type matches
            // nothing and is only trimmed for; an iMsgType other than USER or ADD_MESSAGE is
            // dropped.
            LD.EFChannelMsgRecv recvAck = (LD.EFChannelMsgRecv)ack;
            switch (recvAck.iMsgType)
            {
                case MESSAGE_TYPE.USER:
                    switch (recvAck.channelType)
                    {
                        case LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL:
                            messageAllList.Add(recvAck);
                            messageNormalList.Add(recvAck);
                            
                            EventListener.TriggerEvent("RecvMessage");
                            EventListener.TriggerEvent("UpdateNotice", recvAck);
                            EventListener.TriggerEvent("UpdateChat", recvAck);
                            break;
                        case LD.EFChannelJoin.Req.CHANNELTYPE.GUILD:
                            messageAllList.Add(recvAck);
                            messageClanList.Add(recvAck);
                            // Raising clanMsgId here makes a later clan list answer skip this
                            // message and any older one.
                            clanMsgId = recvAck.msgId;

                            EventListener.TriggerEvent("RecvMessage");
                            EventListener.TriggerEvent("UpdateNotice", recvAck);
                            EventListener.TriggerEvent("UpdateChat", recvAck);
                            // With no chat panel open, the guild message is flagged and
                            // "UpdateChatInfo" fires.
                            if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHAT_PANEL) == null)
                            {
                                newGuildChat = true;
                                EventListener.TriggerEvent("UpdateChatInfo");
                            }
                            break;
                    }
                    break;
                case MESSAGE_TYPE.ADD_MESSAGE: 
                    messageAllList.Add(recvAck);

                    EventListener.TriggerEvent("RecvMessage");
                    EventListener.TriggerEvent("UpdateNotice", recvAck);
                    EventListener.TriggerEvent("UpdateChat", recvAck);
                    break;
            }
        }
        else if (ack.GetType() == typeof(LD.EFChannelJoin.Ack)) // 인원 이동
        {
            LD.EFChannelJoin.Ack moveAck = (LD.EFChannelJoin.Ack)ack;
            // A join answer is shown when it succeeded or when it carries an error reason above
            // NONE.
            if (moveAck.result == "success" || (moveAck.reason > (int)JOIN_ERROR_REASON.NONE))
            {
                switch (moveAck.channelType)
                {
                    case LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL:
                        messageAllList.Add(moveAck);
                        messageNormalList.Add(moveAck);

                        EventListener.TriggerEvent("RecvMessage");
                        EventListener.TriggerEvent("UpdateNotice", moveAck);
                        EventListener.TriggerEvent("UpdateChat", moveAck);
                        break;
                    case LD.EFChannelJoin.Req.CHANNELTYPE.GUILD:
                        messageAllList.Add(moveAck);
                        messageClanList.Add(moveAck);

                        EventListener.TriggerEvent("RecvMessage");
                        EventListener.TriggerEvent("UpdateNotice", moveAck);
                        EventListener.TriggerEvent("UpdateChat", moveAck);
                        break;
                }
            }
        }
        else if (ack.GetType() == typeof(EFHeartBeat.Ack)) // 획득, 진화
        {
            EFHeartBeat.Ack systemAck = (EFHeartBeat.Ack)ack;            
            
            // A notice whose uid equals the account uid is skipped; the notices built by the Gain
            // methods below set uid to -1 instead.
            foreach (EFHeartBeat.Notify sys in systemAck.notifys)
            {
                // 내가 받은 메시지는 무시
                if (sys.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID())
                    continue;

                // For currency 21, PICKUP notices are kept only from SHOP, MAIL, EVENT or BINGO
                // (so DUNGEON is dropped), and EVOLUTION or SUMMON only with place NONE;
                // ACHIEVEMENT_REWARD_CLEAR is always kept, and any other currency is dropped.
                switch (sys.currency)
                {
                    case 21:
                        switch (sys.type)
                        {
                            case LD.EFHeartBeat.Notify.TYPE.PICKUP:                                
                                switch (sys.placeType)
                                {
                                    case LD.EFHeartBeat.Notify.PLACETYPE.SHOP:
                                    case LD.EFHeartBeat.Notify.PLACETYPE.MAIL:
                                    case LD.EFHeartBeat.Notify.PLACETYPE.EVENT:
                                    case LD.EFHeartBeat.Notify.PLACETYPE.BINGO:                                    
                                        messageAllList.Add(sys);
                                        messageSystemList.Add(sys);

                                        EventListener.TriggerEvent("RecvMessage");
                                        EventListener.TriggerEvent("UpdateNotice", sys);
                                        EventListener.TriggerEvent("UpdateChat", sys);
                                        break;
                                }
                                break;
                            case LD.EFHeartBeat.Notify.TYPE.EVOLUTION:                                
                                switch (sys.placeType)
                                {
                                    case LD.EFHeartBeat.Notify.PLACETYPE.NONE:
                                        messageAllList.Add(sys);
                                        messageSystemList.Add(sys);

                                        EventListener.TriggerEvent("RecvMessage");
                                        EventListener.TriggerEvent("UpdateNotice", sys);
                                        EventListener.TriggerEvent("UpdateChat", sys);
                                        break;
                                }                                
                                break;
                            case LD.EFHeartBeat.Notify.TYPE.SUMMON:
                                switch (sys.placeType)
                                {
                                    case LD.EFHeartBeat.Notify.PLACETYPE.NONE:
                                        messageAllList.Add(sys);
                                        messageSystemList.Add(sys);

                                        EventListener.TriggerEvent("RecvMessage");
                                        EventListener.TriggerEvent("UpdateNotice", sys);
                                        EventListener.TriggerEvent("UpdateChat", sys);
                                        break;
                                }
                                break;
                        }
                        break;
                    case LD.EFHeartBeat.Notify.CURRENCY.ACHIEVEMENT_REWARD_CLEAR:
                        messageAllList.Add(sys);
                        messageSystemList.Add(sys);

                        EventListener.TriggerEvent("RecvMessage");
                        EventListener.TriggerEvent("UpdateNotice", sys);
                        EventListener.TriggerEvent("UpdateChat", sys);
                        break;
                }
            }
        }
        else if (ack.GetType() == typeof(LD.EFClanMsgList.Ack)) // 메시지
        {
            LD.EFClanMsgList.Ack systemAck = (LD.EFClanMsgList.Ack)ack;
            // The list is reversed in place before filtering, and clanMsgId rises with each stored
            // entry, so later entries pass only if ids ascend: with clanMsgId 10, reversed ids 11,
            // 12, 13 are all stored, but 13, 12, 11 would store only 13.
            systemAck.messages.Reverse();

            foreach (LD.EFClanMsgList.Ack.Msg sys in systemAck.messages)
            {
                if (clanMsgId >= sys.msgId)
                    continue;

                messageAllList.Add(sys);
                messageClanList.Add(sys);
                clanMsgId = sys.msgId;

                EventListener.TriggerEvent("RecvMessage");
                // These events carry the whole list answer, not the single stored message, and
                // fire once per stored entry.
                EventListener.TriggerEvent("UpdateNotice", systemAck);
                EventListener.TriggerEvent("UpdateChat", systemAck);

            }
        }
        else if (ack.GetType() == typeof(LD.Event.Item))
        {
            // Items of this type go into all four lists, so they show on every chat tab.
            messageAllList.Add(ack);
            messageNormalList.Add(ack);
            messageClanList.Add(ack);
            messageSystemList.Add(ack);

            EventListener.TriggerEvent("RecvMessage");
            EventListener.TriggerEvent("UpdateNotice", ack);
            EventListener.TriggerEvent("UpdateChat", ack);
        }
        else if (ack.GetType() == typeof(AckBase.FNty))
        {
            messageAllList.Add(ack);
            messageNormalList.Add(ack);
            messageClanList.Add(ack);
            messageSystemList.Add(ack);

            EventListener.TriggerEvent("RecvMessage");
            EventListener.TriggerEvent("UpdateNotice", ack);
            EventListener.TriggerEvent("UpdateChat", ack);
        }
    }
    /// <summary>
    /// The decode runs as a coroutine on GameManager, so the reset happens in the callback;
    /// clearing GuildChannelID lets the next SendGuildChannelJoin rejoin.
    /// </summary>
    private void EFChannelOutNotify(object Parma)
    {
        Singleton<GameManager>.instance.StartCoroutine(NJson.LateDecode<LD.EFChannelOutNotify>(Parma.ToString(),
                                                                                            (ack) =>
                                                                                            {
                                                                                                if (ack.channelType == LD.EFChannelOutNotify.TYPE.GUILD)
                                                                                                {
                                                                                                    GuildChannelID = 0;
                                                                                                }
                                                                                            }));
    }

    /// <summary>
    /// Same reset as a guild out notice, done at once.
    /// </summary>
    public void GuildChannelOut()
    {
        GuildChannelID = 0;
    }
		
    /// <summary>
    /// Unregisters the channel out, message receive and join handlers.
    /// </summary>
    public void Clear()
    {
        EventListener.RemoveEvent(EFChannelOutNotify);    // 채널원 나감
        EventListener.RemoveEvent(EFChannelMsgRecv);      // 채팅 메시지 받기
        EventListener.RemoveEvent(EFChannelJoin);       // 채널 조인
    }

    /// <summary>
    /// 캐릭터 획득, 진화 알림
    /// </summary>
    /// <param name="charList"></param>
    /// <param name="placeType"></param>
    /// <param name="placeValue"></param>
    public void GainCharacterNotice(List<int> charList, int placeType, int placeValue)
    {
        // A null list returns; an empty list still calls SetMessageList with no notices, which
        // trims the lists.
        if (charList == null)
            return;

        EFHeartBeat.Ack newAck = new EFHeartBeat.Ack();

        foreach(int charGID in charList)
        {
            // A character is skipped if its Char_List row is missing, if the soul stone for its
            // evolution group at start grade is missing or has IsBroadCast 0, or if its evolution
            // row at start grade is missing.
            Char_List.DataSegment charListData = TableManager.GetChar_ListByCharGroupIndex(charGID);
            if (charListData == null)
                continue;

            SoulStone.DataSegment spriteStone = TableManager.GetSoulStoneByCharGrpNGrade(charListData.Evolution_Group_Index, charListData.Start_Grade);
            Char_Evol_List.DataSegment charData = TableManager.GetChar_Evol_ListByGroupIndex_Grade(charGID, charListData.Start_Grade);

            if (spriteStone == null || spriteStone.IsBroadCast == 0 || charData == null)
                continue;

            // Built as a heartbeat notice so SetMessageList's currency 21 PICKUP path handles it,
            // and it is kept only for the place types that path accepts.
            EFHeartBeat.Notify newNotify = new EFHeartBeat.Notify
            {
                currency = 21,
                type = LD.EFHeartBeat.Notify.TYPE.PICKUP,
                uid = -1L,
                nick = Singleton<GameManager>.instance.NetdataManager.GetNickName(),
                placeType = placeType,
                placeValue = placeValue,
                idx = charData.ClassID, // Index값이 아니라
            };

            newAck.notifys.Add(newNotify);
        }

        // All qualifying characters go through one SetMessageList call, so the lists are trimmed
        // once for the whole batch.
        SetMessageList(newAck);
    }

    /// <summary>
    /// 캐릭터 획득, 진화 알림
    /// </summary>
    /// <param name="charGID"></param>
    /// <param name="grade"></param>
    public void GainCharacterNotice(int charGID, int grade)
    {
        // The soul stone, evolution and character rows are all looked up by charGID, and the
        // notice is skipped if any is missing or IsBroadCast is 0.
        EFHeartBeat.Ack newAck = new EFHeartBeat.Ack();
        SoulStone.DataSegment spriteStone = TableManager.GetSoulStoneByCharGrpNGrade(charGID, grade);        
        Char_Evol_List.DataSegment charData = TableManager.GetChar_Evol_ListByGroupIndex_Grade(charGID, grade);
        Char_List.DataSegment charListData = TableManager.GetChar_ListByCharGroupIndex(charGID);

        if (spriteStone == null || spriteStone.IsBroadCast == 0 || charData == null || charListData == null)
            return;
        
        // The type is SUMMON when grade equals the start grade and EVOLUTION otherwise: with start
        // grade 3, grade 3 gives SUMMON and grade 4 gives EVOLUTION; place NONE is what
        // SetMessageList accepts for both.
        EFHeartBeat.Notify newNotify = new EFHeartBeat.Notify
        {
            currency = 21,
            type = (charListData.Start_Grade == grade ? LD.EFHeartBeat.Notify.TYPE.SUMMON : LD.EFHeartBeat.Notify.TYPE.EVOLUTION),
            uid = -1L,
            nick = Singleton<GameManager>.instance.NetdataManager.GetNickName(),
            placeType = LD.EFHeartBeat.Notify.PLACETYPE.NONE,
            placeValue = (long)ADD_MESSAGE_TYPE.GAIN,
            idx = charData.ClassID,
        };

        newAck.notifys.Add(newNotify);

        SetMessageList(newAck);
    }

    /// <summary>
    /// 정령 획득, 최초 발견, 진화 알림
    /// </summary>
    /// <param name="gid"></param>
    public void GainSpiritNotice(long gid, int placeType, int placeValue)
    {
        // Continues only for SHOP, DUNGEON or MAIL place types, or for placeValue 34 or 35;
        // anything else returns with no notice.
        if (placeType == LD.EFHeartBeat.Notify.PLACETYPE.SHOP ||
            placeType == LD.EFHeartBeat.Notify.PLACETYPE.DUNGEON ||
            placeType == LD.EFHeartBeat.Notify.PLACETYPE.MAIL ||
            placeValue == 34 ||
            placeValue == 35)
        {
            EFHeartBeat.Ack newAck = new EFHeartBeat.Ack();
            // Returns quietly if the account has no spirit with this gid or the spirit table has
            // no row for it.
            LD.Spirit spirit = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(gid);
            if (spirit == null)
                return;

            RowDataContainer.Spirit.DataSegment tableSpirit = TableManager.GetSpiritByIndex(spirit.idx);

            if (tableSpirit == null)
                return;
                

            // Only grades at or above SPIRIT_BROADCAST_GOOD_GRADE are announced: with a threshold
            // of 5, grade 4 returns and grade 5 goes on.
            if (tableSpirit.Grade < TableManager.GetFixCByParameter("SPIRIT_BROADCAST_GOOD_GRADE").Value)
                return;

            // The currency is 13, so SetMessageList stores this notice only if 13 matches one of
            // its currency cases.
            EFHeartBeat.Notify newNotify = new EFHeartBeat.Notify
            {
                currency = 13,
                type = LD.EFHeartBeat.Notify.TYPE.PICKUP,
                uid = -1L,
                nick = Singleton<GameManager>.instance.NetdataManager.GetNickName(),
                placeType = placeType,
                placeValue = placeValue,
                idx = tableSpirit.Spirit_ID,
            };

            newAck.notifys.Add(newNotify);

            SetMessageList(newAck);
        }        
    }
}
