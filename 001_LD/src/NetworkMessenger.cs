/*
 * Holds the client's server endpoints and moves traffic over two channels, each drained by a
 * coroutine that Init starts on the game manager. HTTP requests queued by Send are posted one at a
 * time with up to three attempts, and each response goes to that message's callbacks. Text queued
 * by SendWeb goes over a WebSocket that is opened on demand, logs in once per socket and is
 * reopened after a close. Received socket text is queued under a lock and handed to OnWebRecvData
 * from the coroutine. Clear stops both coroutines, closes the socket and marks the messenger
 * destroyed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Security;

using System.Linq;

using WebSocket4Net;

using ProtoBuf;

using UnityEngine;
using Debug = UnityEngine.Debug;
using static RowDataContainer.TableData;

public class NetworkMessenger
{
	#region IP Address 정의
	public static int GameCode = 118;
	public static string IPAddress = "192.168.0.101";		// 게임 서버
	public static string Port = "4021";						// 게임 서버
	public static string WebsocketAddress = "192.168.0.101";	// Websocket 서버
	public static string WebsocketPort = "4021";				// Websocket 서버
	public static string CDNAddress = "192.168.0.101";		// CDN 서버
	public static string CDNPort = "4021";					// CDN 서버
	public static string CDNServType = "Dev";				// CDN 서버
	public static string CDNRoot = string.Empty;			// CDN 서버 Root
	public static string GuestBookAddress = string.Empty;	// 방명록 서버 주소
	public static string GuestBookPort = string.Empty;		// 방명록 서버 포트

	public static string WelmezaSys = string.Empty;			// Welmeza Sys 서버 주소
	public static string WelmezaBill = string.Empty;		// Welmeza Bill 서버 주소
	public static string WelmezaAccount = string.Empty;		// Welmeza Billing 서버 주소
	public static string WelmezaContent = string.Empty;		// Welmeza Content 서버 주소
	public static string WelmezaPush = string.Empty;		// Welmeza Push 서버 주소

	// 실행 설정(settings)이 정하는 서버 주소: 비어 있지 않으면 SetServerPath 가 게임, Websocket, CDN, 방명록 서버를 모두 이 주소로 둔다
	public static string LocalServerAddress = string.Empty;
	public static string LocalServerPort = string.Empty;
	#endregion



	// 즉각 보내기
	public Queue			queueMessages		= new Queue();				// 메시지 큐
	public Queue			webSendMessages		= new Queue();				// WebSocket 보내기 메시지 큐
	public Queue			webRecvMessages		= new Queue();				// WebSocket 메시지 큐
	private WebSocket		socket;											// Websocket
	private IPHostEntry		kLatestHost = null;								// Websocket에 마지막으로 사용한 Host Info. (최적화)
	
	private bool			bSendLogin = false;								// 로그인 패킷 보냈나 체크.
	private bool			bRequestedAccept = false;						// Websocket 패킷 요청 했나
	private bool			bRetryConnection = false;						// Websocket 재접속 시도가 필요한가? (생성

	// 기타 콜백
	public Action<string> OnWebRecvData;								// Websocket를 통해 전달 받은 바이트 스트림
	public Action OnWebClosed;											// Websocket 끊어졌을 때
	public _GetWebLoginMessage GetWebLoginMessage;						// 로그인 메시지 가져오기
	public _IsWebLogin IsWebLogin;										// 로비에서 로그인 메시지 보내지 않기.. 
	public _IsWebConnectRetry IsWebConnectRetry;						// 로비에서 Retry 연결 로직 끄기... 

	private bool			bDestroyed = false;								// 클라이언트 종료

	private IEnumerator		kGameServerRoutine = null;
	private IEnumerator		kWebSockServerRoutine = null;

	#region 패킷 보내기
	/// <summary>
	/// Only enqueues; the game-server coroutine posts it later. When EndFunc is given it receives
	/// headers, body and callback, and the callback is then not invoked directly.
	/// </summary>
	public void Send(string strURL, byte[] SendDatas, Action<string> callback, NetworkMessage.ReceiveDelegate EndFunc = null, bool bEncrypt = false)
	{
		queueMessages.Enqueue(new NetworkMessage(strURL, SendDatas, callback, EndFunc, bEncrypt));
	}
	#endregion

	#region WebSocket Send
	/// <summary>
	/// Only enqueues; a waiting message also makes the coroutine start a connection if no socket is
	/// open.
	/// </summary>
	public void SendWeb(string SendDatas)
	{
		webSendMessages.Enqueue(new NetworkWebSendMessage(SendDatas));
	}
	#endregion

	/// <summary>
	/// Rolling log of recent request times, trimmed to MaxNetworkSendLogsCount entries after every
	/// request.
	/// </summary>
	public List<string> NetworkSendLogs = new List<string>();
	public int MaxNetworkSendLogsCount = 15;

	/// <summary>
	/// The two headers differ only in the mode value; messages created with bEncrypt use the
	/// second.
	/// </summary>
	private Dictionary<string, string> WWWHeader = new Dictionary<string, string>()
	{
		{ "Content-Type", "mode=1;client=1;application/x-www-form-urlencoded;charset=utf8" }
	};

	private Dictionary<string, string> WWWEncryptHeader = new Dictionary<string, string>()
	{
		{ "Content-Type", "mode=3;client=1;application/x-www-form-urlencoded;charset=utf8" }
	};

	#region 패킷을 보내기 위해서 Queue를 서서히 trace
	/// <summary>
	/// Loops forever, polling about every 10 ms of real time and sending one message at a time, so
	/// successful callbacks run in enqueue order.
	/// </summary>
	IEnumerator TraceQueue_GameServer()
	{
		yield return new WaitForEndOfFrame();

		while (true)
		{
			if (queueMessages.Count > 0 && !bDestroyed)
			{
				NetworkMessage message = queueMessages.Dequeue() as NetworkMessage;

				if (message != null)
				{
					#region message 보내기...
					bool bDisconnectionErrors = false;
					// Three attempts in total, with a 2-second real-time wait after every failure
					// but the last. Example: fail, wait, fail, wait, fail, and then
					// bDisconnectionErrors becomes true.
					int iRetryConnectionCount = 3;

					while (iRetryConnectionCount > 0)
					{
						iRetryConnectionCount--;

						float fStartSendTime = Time.realtimeSinceStartup;

						WWW www = new WWW(message.strURL, message.SendDatas, message.bEncrypt ? WWWEncryptHeader : WWWHeader);

						while (!www.isDone)
						{
							yield return www;
						}

						if (www.error == null)
						{
							// Strips the game server prefix so the log keeps only the request path
							// and the elapsed seconds.
							NetworkSendLogs.Add(message.strURL.Replace("http://" + IPAddress + ":" + Port + "/", string.Empty) + " SendTime : " + (Time.realtimeSinceStartup - fStartSendTime));
							if (NetworkSendLogs.Count > MaxNetworkSendLogsCount)
							{
								// Example: with a limit of 15 and 16 entries, the oldest single
								// entry is removed.
								NetworkSendLogs.RemoveRange(0, NetworkSendLogs.Count - MaxNetworkSendLogsCount);
							}

							if (Debug.isDebugBuild)
							{
							foreach (string Key in www.responseHeaders.Keys)
							{
								Debug.Log(Key + " : " + www.responseHeaders[Key]);
							}

							}

							if (message.EndFunc != null)
							{
								message.EndFunc(www.responseHeaders, www.text, message.callback);
							}
							else if (message.callback != null)
							{
								message.callback(www.text);
							}
							break;
						}
						else
						{
							NetworkSendLogs.Add(message.strURL.Replace("http://" + IPAddress + ":" + Port + "/", string.Empty) + " SendTime : " + (Time.realtimeSinceStartup - fStartSendTime) + " error : " + www.error);
							if (NetworkSendLogs.Count > MaxNetworkSendLogsCount)
							{
								NetworkSendLogs.RemoveRange(0, NetworkSendLogs.Count - MaxNetworkSendLogsCount);
							}
							Debug.Log("error "+ www.error);

							// 접속에 문제가 있는 경우면..
							bDisconnectionErrors = iRetryConnectionCount <= 0;
							if (bDisconnectionErrors)
							{
								break;
							}

							float fStartTime = Time.realtimeSinceStartup;
							while ((Time.realtimeSinceStartup - fStartTime) < 2.0f)
							{
								yield return null;
							}
						}
					}

					// send 하다가 소켓이 끊어졌다?
					if (bDisconnectionErrors)
					{
						// The failed message is dropped. If ShowMessageByCode returns false, a
						// generic error is shown and Clear runs. In both cases the break leaves
						// the outer loop and ends this coroutine, so later messages wait until
						// Init starts a new one.
						Debug.LogWarning("Network Connection Failed..(Try 3th..)");

						Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDICATOR_PANEL);
						bool isCode = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null);
						if (!isCode)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError("Unable to connect to servers.\nPlease check your network status\nand try again.", "Connection failure", true);
							Clear();
						}

						break;
					}
					#endregion
				}
			}

			// Measured in real time, so time scale does not affect it; it always lasts at least
			// one frame.
			float fStartTime2 = Time.realtimeSinceStartup;

			while ((Time.realtimeSinceStartup - fStartTime2) < 0.01f)
			{
				yield return null;
			}
		}
	}
	#endregion

	#region WebSocket을 위해서 Queue를 서서히 trace
	/// <summary>
	/// Each pass either tries to connect or, with the socket open, sends at most one queued message
	/// and delivers at most one received message, then waits about 10 ms.
	/// </summary>
	IEnumerator TraceQueue_WebSockServer()
	{
		yield return new WaitForEndOfFrame();

		while (true)
		{
			if (!CheckConnectToWebSocket())
			{
				TryConnectToWebSocket();
			}
			else
			{
				if (webSendMessages.Count > 0)
				{
					NetworkWebSendMessage message = webSendMessages.Dequeue() as NetworkWebSendMessage;

					if (message != null)
					{
						socket.Send(message.SendDatas);
					}
				}

				if (webRecvMessages.Count > 0)
				{
					NetworkWebRecvMessage message;
					// The receive handler enqueues under the same lock, so this dequeue cannot
					// interleave with it.
					lock (webRecvMessages)
					{
						message = webRecvMessages.Dequeue() as NetworkWebRecvMessage;
					}

					if (message != null)
					{
						if (OnWebRecvData != null)
							OnWebRecvData(message.strData);
					}
				}
			}

			float fStartTime2 = Time.realtimeSinceStartup;

			while ((Time.realtimeSinceStartup - fStartTime2) < 0.01f)
			{
				yield return null;
			}
		}
	}
	#endregion

	/// <summary>
	/// Resolves the addresses for the current server type and starts both coroutines; stamping
	/// LastConnectTime makes the 5-second windows count from here.
	/// </summary>
	public void Init()
	{
		bDestroyed = false;
		
		LastConnectTime = DateTime.Now.Ticks;

		SetServerPath(Singleton<GameManager>.instance.CurServerType);

		kGameServerRoutine = TraceQueue_GameServer();
		kWebSockServerRoutine = TraceQueue_WebSockServer();

		Singleton<GameManager>.instance.StartCoroutine(kGameServerRoutine);
		Singleton<GameManager>.instance.StartCoroutine(kWebSockServerRoutine);
	}

	/// <summary>
	/// Both WELMEZA_LIVE_GLOBAL cases set nothing, so the previous addresses stay in use. No
	/// WELMEZA case sets CDNRoot, so it keeps whatever value it already had.
	/// </summary>
	public static void SetServerPath(SERVER_TYPE CurServer)
	{
		switch (CurServer)
		{
			case SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER:
				IPAddress = "203.0.113.10";
				Port = "8030";
				WebsocketAddress = "203.0.113.10";
				WebsocketPort = "8030";
				CDNAddress = "203.0.113.11";
				CDNPort = "8030";
				CDNRoot = "/cdn";
				CDNServType = "Dev/Korea";
				GuestBookAddress = "203.0.113.10";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.PRIVITIA_DEV_GLOBAL_SERVER:
				IPAddress = "203.0.113.11";
				Port = "8030";
				WebsocketAddress = "203.0.113.11";
				WebsocketPort = "8030";
				CDNAddress = "203.0.113.11";
				CDNPort = "8030";
				CDNRoot = "/cdn";
				CDNServType = "Dev/Global";
				GuestBookAddress = "203.0.113.11";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.PRIVITIA_QA_SERVER:
				IPAddress = "203.0.113.12";
				Port = "8030";
				WebsocketAddress = "203.0.113.12";
				WebsocketPort = "8030";
				CDNAddress = "203.0.113.11";
				CDNPort = "8030";
				CDNRoot = "/cdn";
				CDNServType = "QA";
				GuestBookAddress = "203.0.113.12";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.PRIVITIA_QA_SCRIPT_SERVER:
				IPAddress = "203.0.113.13";
				Port = "8030";
				WebsocketAddress = "203.0.113.13";
				WebsocketPort = "8030";
				CDNAddress = "203.0.113.11";
				CDNPort = "8030";
				CDNRoot = "/cdn";
				CDNServType = "QA_Script";
				GuestBookAddress = "203.0.113.13";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.WELMEZA_QA_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER:
				IPAddress = "203.0.113.14";
				Port = "8030";
				WebsocketAddress = "203.0.113.14";
				WebsocketPort = "8030";
				CDNAddress = "files.example";
				CDNPort = "80";
				CDNServType = "QA";
				GuestBookAddress = "203.0.113.14";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.WELMEZA_REV_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER:
				IPAddress = "203.0.113.15";
				Port = "8030";
				WebsocketAddress = "203.0.113.15";
				WebsocketPort = "8030";
				CDNAddress = "files.example";
				CDNPort = "80";
				CDNServType = "Review";
				GuestBookAddress = "203.0.113.15";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.WELMEZA_LIVE_KOREA_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_LIVE_KOREA_SERVER:
				IPAddress = "203.0.113.16";
				Port = "8030";
				WebsocketAddress = "203.0.113.16";
				WebsocketPort = "8030";
				CDNAddress = "files.example";
				CDNPort = "80";
				CDNServType = "Live/Korea";
				GuestBookAddress = "203.0.113.17";
				GuestBookPort = "8032";
				break;
			case SERVER_TYPE.WELMEZA_LIVE_GLOBAL_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_LIVE_GLOBAL_SERVER:
				break;
		}

		// All four ports take LocalServerPort even when it is empty, while CDNRoot and CDNServType
		// keep what the switch chose.
		if (!string.IsNullOrEmpty(LocalServerAddress))
		{
			IPAddress = WebsocketAddress = CDNAddress = GuestBookAddress = LocalServerAddress;
			Port = WebsocketPort = CDNPort = GuestBookPort = LocalServerPort;
		}
	}

	#region Websocket 연결 시도
	/// <summary>
	/// Ticks are 100 ns units, so a tick difference divided by 10000 is milliseconds and the 5000
	/// limits below mean five seconds.
	/// </summary>
	private long LastConnectTime;					// 마지막 Websocket 연결 시도 
	private string WebIPAdress = string.Empty;
	/// <summary>
	/// Returns true only when the socket is open and IsWebConnectRetry is set and returns true;
	/// otherwise the coroutine neither sends nor connects. On the first check after a socket opens
	/// it sends the login message, once per socket.
	/// </summary>
	private bool CheckConnectToWebSocket()
	{
		// 연결 전에 막는 로직 추가
		// - 연결을 하지 않아도 되는 곳으로 이동 완료시
		// - PVP 로딩중
		if (bDestroyed || IsWebConnectRetry == null || (IsWebConnectRetry != null && !IsWebConnectRetry()))
		{
			return false;
		}

		if (socket != null && socket.State == WebSocketState.Open && GetWebLoginMessage != null && !bSendLogin)
		{
			NetworkWebSendMessage sendMsg = GetWebLoginMessage() as NetworkWebSendMessage;
			// If GetWebLoginMessage returns anything but a send message, bSendLogin stays false
			// and it is asked again on the next pass.
			if (sendMsg != null)
			{
				socket.Send(sendMsg.SendDatas);
				bSendLogin = true;
			}
		}

		return (socket != null && socket.State == WebSocketState.Open);
	}

	/// <summary>
	/// Status color: red without a socket, green while connecting, yellow for None, cyan while
	/// closing, blue when closed, and a fixed fallback for any other state, including Open.
	/// </summary>
	public Color32 GetColorSocketState()
	{
		if (socket == null)
		{
			return Variable.GetColor(255, 0, 0);
		}
		else if (socket.State == WebSocketState.Connecting)
		{
			return Variable.GetColor(0, 255, 0);
		}
		else if (socket.State == WebSocketState.None)
		{
			return Variable.GetColor(255, 255, 0);
		}
		else if (socket.State == WebSocketState.Closing)
		{
			return Variable.GetColor(0, 255, 255);
		}
		else if (socket.State == WebSocketState.Closed)
		{
			return Variable.GetColor(0, 0, 255);
		}

		return Variable.GetColor(103, 89, 29);
	}

	/// <summary>
	/// Connects only while messages are waiting or a retry is armed. The host is resolved once and
	/// cached, a failed lookup clears the cache so the next attempt resolves again, and only the
	/// first address is used.
	/// </summary>
	private void TryConnectToWebSocket()
	{
		// 연결 전에 막는 로직 추가
		// - 연결을 하지 않아도 되는 곳으로 이동 완료시
		// - PVP 로딩중
		if (bDestroyed || IsWebConnectRetry == null || (IsWebConnectRetry != null && !IsWebConnectRetry()))
		{
			return;
		}

		long CurTime = DateTime.Now.Ticks;

		if (webSendMessages.Count > 0 || bRetryConnection)
		{
			// 연결된 상태가 아님. 연결 시도......
			if (!bRequestedAccept || socket == null)
			{
				// 5초 이내로는 시도하지 않는다.
				if (bRetryConnection && ((CurTime - LastConnectTime) / 10000) < 5000)
				{
					return;
				}

				// Stamped before DNS and socket creation, so a failed lookup or open still counts
				// toward the 5-second window of a later retry.
				LastConnectTime = CurTime;

				if(kLatestHost == null)
				{
					try
					{
						kLatestHost = Dns.GetHostEntry(WebsocketAddress);
					}
					catch (System.Exception)
					{
						kLatestHost = null;
					}
				}
				

				// Host PC IP address(Websocket Server address)
				if (kLatestHost == null || (kLatestHost != null && kLatestHost.AddressList.Length <= 0))
				{
					kLatestHost = null;
					Debug.LogWarning("Dns Find Failed : " + WebsocketAddress);
					return;
				}

				// Handlers are detached before closing so the old socket's Closed event cannot arm
				// a retry or null the replacement.
				if (socket != null)
				{
					socket.Opened -= new EventHandler(websocket_Opened);
					socket.MessageReceived -= new EventHandler<MessageReceivedEventArgs>(websocket_MessageReceived);
					socket.Error -= new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
					socket.Closed -= new EventHandler(websocket_Closed);
					SocketClear();
				}
				socket = null;
				bSendLogin = false;
				// bRequestedAccept marks an outstanding open so later passes do not start another,
				// and bSendLogin is reset so the new socket logs in again.
				bRequestedAccept = true;
				bRetryConnection = false;
				WebIPAdress = kLatestHost.AddressList[0].ToString();
				try
				{
					// Connects to the resolved address rather than the host name.
					socket = new WebSocket(string.Concat("ws://", WebIPAdress, ":", WebsocketPort, "/")
						,"user-event-socket"		// sub-proto-tocol, 서버에서 처리
						,null
						,null
						,string.Empty
						,"SyvoNo-DH"
						, WebSocketVersion.None);					// Version
					socket.Opened += new EventHandler(websocket_Opened);
					socket.MessageReceived += new EventHandler<MessageReceivedEventArgs>(websocket_MessageReceived);
					socket.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
					socket.Closed += new EventHandler(websocket_Closed);
					socket.EnableAutoSendPing = true;
					socket.AutoSendPingInterval = 0; // 0로 설정한 경우.. 무조건 보냄.
					socket.Open();
				}
				catch (System.Exception e)
				{
					Util.AddCrashLog("Websocket Open Failed - IP : " + WebIPAdress + " error : " + e.Message);
					WebIPAdress = string.Empty;
				}

				return;
			}
		}

		// Example: a socket is opened at t=0. The next pass finds it still connecting and arms a
		// retry. Passes before t=5 s return early, and if it has not opened by then, the next pass
		// closes it and opens a new one.
		if (socket != null && socket.State != WebSocketState.Open && ((CurTime - LastConnectTime) / 10000) < 5000)
		{
			bRequestedAccept = false;
			bRetryConnection = true;
		}
	}
	#endregion

	#region Websocket 관련 이벤트 정의
	protected void websocket_Opened(object sender, EventArgs e)
	{
		Debug.Log(" websocket_Opened ");
	}

	/// <summary>
	/// Only queues the text; OnWebRecvData runs later from the coroutine, one message per pass.
	/// </summary>
	protected void websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
	{
		lock (webRecvMessages)
		{
			webRecvMessages.Enqueue(new NetworkWebRecvMessage(e.Message));
		}
	}

	protected void websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
	{
		Debug.Log("websocket_Error : " + e.Exception.Message);

		for (int i = 0; i < e.Exception.Data.Count; i++)
		{
			Debug.Log("websocket_Error data : " + e.Exception.Data[i]);
		}
	}

	/// <summary>
	/// Unless the messenger is destroyed, a close calls OnWebClosed and arms a retry timed from
	/// now, so the next attempt waits five seconds.
	/// </summary>
	protected void websocket_Closed(object sender, EventArgs e)
	{
		Debug.Log("websocket_Closed " + e);

		if (!bDestroyed)
		{
			if (OnWebClosed != null)
			{
				OnWebClosed();
			}

			bRequestedAccept = false;
			bRetryConnection = true;
			LastConnectTime = DateTime.Now.Ticks;

			if (socket != null)
			{
				socket.Opened -= new EventHandler(websocket_Opened);
				socket.MessageReceived -= new EventHandler<MessageReceivedEventArgs>(websocket_MessageReceived);
				socket.Error -= new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
				socket.Closed -= new EventHandler(websocket_Closed);
				socket = null;
			}

			socket = null;
		}
	}
	#endregion

	/// <summary>
	/// Stops both coroutines and closes the socket, leaving queued HTTP and WebSocket messages in
	/// place; Init has to run again to resume.
	/// </summary>
	public void Clear()
	{
		if (kGameServerRoutine != null)
		{
			Singleton<GameManager>.instance.StopCoroutine(kGameServerRoutine);
			kGameServerRoutine = null;
		}

		if (kWebSockServerRoutine != null)
		{
			Singleton<GameManager>.instance.StopCoroutine(kWebSockServerRoutine);
			kWebSockServerRoutine = null;
		}

		SocketClear();	// 웹 소켓만 끊지 않는다..

		// Makes both connect checks return early and the Closed handler ignore later closes.
		bDestroyed = true;
	}

	#region Websocket Class 정의
	/// <summary>
	/// Closes only an open or connecting socket but always drops the reference; handlers stay
	/// attached, so a later Closed event still reaches websocket_Closed.
	/// </summary>
	public void SocketClear()
	{
		try
		{
			if (socket != null && (socket.State == WebSocketState.Open || socket.State == WebSocketState.Connecting))
			{
				socket.Close();
			}
		}
		catch (Exception)
		{
			Util.AddCrashLog("NetworkMessenger Clear  Exception :" + socket.State);
		}

		socket = null;
	}
	#endregion


	#region WebSocket 메시지 Delegate 정의
	/// <summary>
	/// GetWebLoginMessage must return a NetworkWebSendMessage for the login to go out, and
	/// IsWebConnectRetry gates every connect and send.
	/// </summary>
	public delegate object _GetWebLoginMessage();
	public delegate bool _IsWebConnectRetry();
	public delegate bool _IsWebLogin();
	#endregion
}
