// Plain stand-in of the game server's chat socket (subprotocol user-event-socket): WebSocket text frames holding
// the game's WebSocketPacket {name, zip, json}. EFChannelJoin joins a channel, EFChannelMessage and EFClanChannelMsg
// are relayed as EFChannelMsgRecv to every member of the sender's channel. No history is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Chat
	{
		class Member
		{
			public Stream kStream;
			public Dictionary<int, string> dicChannels = new Dictionary<int, string>();		// channelType 별 채널
		}

		readonly List<Member> ltMembers = new List<Member>();
		readonly GameMessages kMessages;
		long lMsgId = 0;

		public Chat(GameMessages kMessages)
		{
			this.kMessages = kMessages;
		}

		// Reads frames until the client closes the socket.
		public void Run(Stream kStream)
		{
			Member kMember = new Member();
			kMember.kStream = kStream;
			lock (ltMembers)
				ltMembers.Add(kMember);

			try
			{
				List<byte> ltMessage = new List<byte>();
				while (true)
				{
					int b0 = kStream.ReadByte(), b1 = kStream.ReadByte();
					if (b0 < 0 || b1 < 0)
						break;

					long lLength = b1 & 0x7F;
					if (lLength >= 126)
					{
						byte[] aLength = ReadBytes(kStream, lLength == 126 ? 2 : 8);
						lLength = 0;
						foreach (byte b in aLength)
							lLength = (lLength << 8) | b;
					}
					byte[] aMask = (b1 & 0x80) != 0 ? ReadBytes(kStream, 4) : null;
					byte[] aPayload = ReadBytes(kStream, (int)lLength);
					for (int i = 0; aMask != null && i < aPayload.Length; ++i)
						aPayload[i] ^= aMask[i % 4];

					int iOpcode = b0 & 0x0F;
					if (iOpcode == 8)
					{
						Send(kMember, 8, aPayload);
						break;
					}
					if (iOpcode == 9)
					{
						Send(kMember, 10, aPayload);
						continue;
					}
					if (iOpcode != 0 && iOpcode != 1)
						continue;

					ltMessage.AddRange(aPayload);
					if ((b0 & 0x80) != 0)
					{
						OnText(kMember, Encoding.UTF8.GetString(ltMessage.ToArray()));
						ltMessage.Clear();
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Chat: socket dropped: " + e.Message);
			}
			finally
			{
				lock (ltMembers)
					ltMembers.Remove(kMember);
			}
		}

		void OnText(Member kMember, string strText)
		{
			LD.WebSocketPacket kPacket = NJson.Decode<LD.WebSocketPacket>(strText);
			if (kPacket == null)
			{
				Console.WriteLine("Chat: unknown data " + strText);
				return;
			}

			switch (kPacket.name)
			{
				case "EFUserSocketLogin":
					break;
				case "EFChannelJoin":
					{
						LD.EFChannelJoin.Req kReq = NJson.Decode<LD.EFChannelJoin.Req>(kPacket.json);
						lock (ltMembers)
							kMember.dicChannels[kReq.channelType] = kReq.idx;
						if (kReq.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL)
							kMessages.JoinChannel(kReq.idx);

						LD.EFChannelJoin.Ack kAck = new LD.EFChannelJoin.Ack();
						kAck.result = "success";
						kAck.channelType = kReq.channelType;
						kAck.idx = kReq.idx;
						Push(kMember, kPacket.name, kAck);
					}
					break;
				case "EFChannelMessage":
					{
						LD.EFChannelMessage.Req kReq = NJson.Decode<LD.EFChannelMessage.Req>(kPacket.json);
						// 0 or unset is a normal user message.
						Relay(kMember, kReq.channelType, kReq.msg, kReq.iMsgType == 0 ? ChatManager.MESSAGE_TYPE.USER : kReq.iMsgType);
					}
					break;
				case "EFClanChannelMsg":
					{
						LD.EFClanChannelMsg.Req kReq = NJson.Decode<LD.EFClanChannelMsg.Req>(kPacket.json);
						Relay(kMember, LD.EFChannelJoin.Req.CHANNELTYPE.GUILD, kReq.msg, ChatManager.MESSAGE_TYPE.USER);
					}
					break;
				case "EFClanMsgKey":
					{
						// msgId 0: there is no kept history to ask for.
						LD.EFClanMsgKey.Ack kAck = new LD.EFClanMsgKey.Ack();
						kAck.result = "success";
						Push(kMember, kPacket.name, kAck);
					}
					break;
				default:
					Console.WriteLine("Chat: not handled " + kPacket.name + " " + kPacket.json);
					break;
			}
		}

		void Relay(Member kSender, int iChannelType, string strMsg, int iMsgType)
		{
			string strChannel;
			List<Member> ltTargets = new List<Member>();
			lock (ltMembers)
			{
				if (!kSender.dicChannels.TryGetValue(iChannelType, out strChannel))
				{
					Console.WriteLine("Chat: message on channel type " + iChannelType + " before joining one");
					return;
				}
				foreach (Member kMember in ltMembers)
				{
					string strIdx;
					if (kMember.dicChannels.TryGetValue(iChannelType, out strIdx) && strIdx == strChannel)
						ltTargets.Add(kMember);
				}
			}

			LD.Account kAccount = kMessages.Account;
			LD.EFChannelMsgRecv kRecv = new LD.EFChannelMsgRecv();
			kRecv.result = "success";
			kRecv.channelType = iChannelType;
			kRecv.channelId = strChannel;
			kRecv.iMsgType = iMsgType;
			kRecv.msgId = Interlocked.Increment(ref lMsgId);
			kRecv.uid = kAccount.uid;
			kRecv.nick = kAccount.nick;
			kRecv.msg = strMsg;
			kRecv.delegatee = kAccount.delegatee;
			kRecv.sendTime = DateTime.Now;
			foreach (Member kMember in ltTargets)
				Push(kMember, "EFChannelMsgRecv", kRecv);
		}

		static void Push(Member kMember, string strName, object kMessage)
		{
			LD.WebSocketPacket kPacket = new LD.WebSocketPacket();
			kPacket.name = strName;
			kPacket.zip = 0;
			kPacket.json = NJson.Encode(kMessage);
			try { Send(kMember, 1, Encoding.UTF8.GetBytes(NJson.Encode(kPacket))); }
			catch (IOException) { }
		}

		// A server frame is never masked.
		static void Send(Member kMember, int iOpcode, byte[] aPayload)
		{
			MemoryStream kFrame = new MemoryStream();
			kFrame.WriteByte((byte)(0x80 | iOpcode));
			if (aPayload.Length < 126)
			{
				kFrame.WriteByte((byte)aPayload.Length);
			}
			else if (aPayload.Length <= 0xFFFF)
			{
				kFrame.WriteByte(126);
				kFrame.WriteByte((byte)(aPayload.Length >> 8));
				kFrame.WriteByte((byte)aPayload.Length);
			}
			else
			{
				kFrame.WriteByte(127);
				for (int i = 7; i >= 0; --i)
					kFrame.WriteByte((byte)((long)aPayload.Length >> (8 * i)));
			}
			kFrame.Write(aPayload, 0, aPayload.Length);

			lock (kMember)
			{
				kMember.kStream.Write(kFrame.ToArray(), 0, (int)kFrame.Length);
				kMember.kStream.Flush();
			}
		}

		static byte[] ReadBytes(Stream kStream, int iCount)
		{
			byte[] aData = new byte[iCount];
			for (int iRead = 0; iRead < iCount;)
			{
				int n = kStream.Read(aData, iRead, iCount - iRead);
				if (n <= 0)
					throw new IOException("closed");
				iRead += n;
			}
			return aData;
		}
	}
}
