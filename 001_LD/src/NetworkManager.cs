using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

using LD;

/// <summary>
/// Turns requests into NetworkMessenger traffic. HTTP: the request goes as NJson text to
/// http://address:port/message name, and the reply text goes to the callback stored on the
/// request once its result is "success". WebSocket: packets {name, zip, json} both ways; a
/// received packet is handed to the EventListener handler registered under its name.
/// </summary>
public class NetworkManager
{
	public enum HTTPServerType
	{
		ServerType_Game,			// 게임 서버
		ServerType_GuestBook,		// 방명록 서버
	}

	public NetworkMessenger networkMessenger;

	private int iIndicatorCount = 0;						// 응답을 기다리는 인디케이터 수

	private bool bHeartBeat = false;						// HeartBeat 시작 여부
	private float fLastHeartBeatTime = 0f;
	public float HeartBeatInterval = 60.0f;					// HeartBeat 간격 (초)

	public void Init()
	{
		networkMessenger = new NetworkMessenger();
		networkMessenger.OnWebRecvData = OnWebRecvData;
		networkMessenger.GetWebLoginMessage = GetWebLoginMessage;
		networkMessenger.IsWebConnectRetry = IsWebConnectRetry;
		networkMessenger.OnWebClosed = OnWebClosed;
		networkMessenger.Init();
	}

	public void Update()
	{
		if (bHeartBeat && Time.realtimeSinceStartup - fLastHeartBeatTime > HeartBeatInterval)
		{
			SendHeartBeat();
		}
	}

	public void Clear()
	{
		bHeartBeat = false;
		iIndicatorCount = 0;

		if (networkMessenger != null)
		{
			networkMessenger.Clear();
			networkMessenger = null;
		}
	}

	#region HTTP
	/// <summary>
	/// bEncrypt sends the body AES-encrypted with the session key (mode=3). Returns false when
	/// there is no messenger to queue on (before Init or after Clear).
	/// </summary>
	public bool Send(HTTPServerType serverType, object reqObject, bool bEncrypt = false)
	{
		if (networkMessenger == null)
		{
			return false;
		}

		ReqBase req = (ReqBase)reqObject;

		string strURL;
		if (serverType == HTTPServerType.ServerType_GuestBook)
		{
			strURL = "http://" + NetworkMessenger.GuestBookAddress + ":" + NetworkMessenger.GuestBookPort + "/" + req.GetURL();
		}
		else
		{
			strURL = "http://" + NetworkMessenger.IPAddress + ":" + NetworkMessenger.Port + "/" + req.GetURL();
		}

		string strBody = NJson.Encode(req);
		if (bEncrypt)
		{
			strBody = EncryptAES(strBody, Singleton<GameManager>.instance.NetdataManager.GetNetData().SessionKey);
		}

		int iLoading = req.GetLoading();
		if (iLoading != INDICATOR_TYPE.NONE_INDICATOR)
		{
			AddIndicator(iLoading);
		}

		networkMessenger.Send(strURL, Encoding.UTF8.GetBytes(strBody), req.GetCallBack(),
			(responseHeaders, strText, callback) => OnReceive(strText, callback, iLoading != INDICATOR_TYPE.NONE_INDICATOR), bEncrypt);
		return true;
	}

	/// <summary>
	/// A reply whose result is not "success" is shown by its code and does not reach the
	/// callback.
	/// </summary>
	void OnReceive(string strText, Action<string> callback, bool bIndicator)
	{
		if (bIndicator)
		{
			RemoveIndicator();
		}

		AckBase ack = NJson.Decode<AckBase>(strText);
		if (ack == null || ack.result != "success")
		{
			string strCode = ack != null ? ack.result : strText;
			Debug.LogWarning("Server error : " + strCode);

			if (ack == null || !Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(strCode))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseServerError(strCode, "Error");
			}
			return;
		}

		if (callback != null)
		{
			callback(strText);
		}
	}
	#endregion

	#region WebSocket
	public void SendWeb(ReqBase req)
	{
		networkMessenger.SendWeb(MakeWebPacket(req));
	}

	string MakeWebPacket(ReqBase req)
	{
		WebSocketPacket packet = new WebSocketPacket();
		packet.name = req.GetURL();
		packet.zip = 0;
		packet.json = NJson.Encode(req);
		return NJson.Encode(packet);
	}

	/// <summary>
	/// A zipped json is Base64 of GZip of UTF-8 text.
	/// </summary>
	void OnWebRecvData(string strData)
	{
		WebSocketPacket packet = NJson.Decode<WebSocketPacket>(strData);
		if (packet == null || string.IsNullOrEmpty(packet.name))
		{
			Debug.LogWarning("Unknown websocket data : " + strData);
			return;
		}

		string json = packet.json;
		if (packet.zip != 0)
		{
			using (GZipInputStream zip = new GZipInputStream(new MemoryStream(Convert.FromBase64String(json))))
			using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
			{
				json = reader.ReadToEnd();
			}
		}

		EventListener.TriggerEvent(packet.name, json);
	}

	object GetWebLoginMessage()
	{
		EFUserSocketLogin.Req req = new EFUserSocketLogin.Req();
		req.deviceId = SystemInfo.deviceUniqueIdentifier;
		return new NetworkWebSendMessage(MakeWebPacket(req));
	}

	// 로그인(세션 키를 받은) 뒤에만 연결한다.
	bool IsWebConnectRetry()
	{
		return Singleton<GameManager>.instance.NetdataManager != null && !string.IsNullOrEmpty(Singleton<GameManager>.instance.NetdataManager.GetNetData().SessionKey);
	}

	// 끊어지면 채널에서 나간 것으로 보고 다시 참여할 수 있게 한다.
	void OnWebClosed()
	{
		if (Singleton<GameManager>.instance.ChatManager != null)
		{
			Singleton<GameManager>.instance.ChatManager.ChannelID = 0;
			Singleton<GameManager>.instance.ChatManager.GuildChannelOut();
		}
	}
	#endregion

	#region HeartBeat
	public void HeartBeat()
	{
		bHeartBeat = true;
		SendHeartBeat();
	}

	void SendHeartBeat()
	{
		fLastHeartBeatTime = Time.realtimeSinceStartup;

		EFHeartBeat.Req req = new EFHeartBeat.Req();
		req.SetLoading(INDICATOR_TYPE.NONE_INDICATOR);
		req.SetCallBack(HeartBeatAck);
		Send(HTTPServerType.ServerType_Game, req);
	}

	void HeartBeatAck(string data)
	{
		EFHeartBeat.Ack ack = NJson.Decode<EFHeartBeat.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetServerTime(ack.serverTime);
		Singleton<GameManager>.instance.ChatManager.SetMessageList(ack);
	}
	#endregion

	#region Indicator
	public void AddIndicator(int iIndicatorType = (int)NETWORK_COMM_TYPE.OTHER)
	{
		iIndicatorCount++;
		IndicatorPanel.ShowIndicator(iIndicatorType);
	}

	/// <summary>
	/// The indicator closes when the last one added is removed.
	/// </summary>
	public void RemoveIndicator()
	{
		iIndicatorCount = Math.Max(0, iIndicatorCount - 1);
		if (iIndicatorCount > 0)
		{
			return;
		}

		GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INDICATOR_PANEL);
		if (panel != null)
		{
			panel.GetComponent<IndicatorPanel>().bEnd = true;
		}
	}
	#endregion

	#region AES
	/// <summary>
	/// AES-128-CBC, PKCS7; the key and the IV are the first 16 bytes of the UTF-8 key (zero
	/// padded). The text is Base64 of the cipher bytes.
	/// </summary>
	public string DecryptAES(string strText, string strKey)
	{
		using (RijndaelManaged aes = CreateAES(strKey))
		using (ICryptoTransform decryptor = aes.CreateDecryptor())
		{
			byte[] cipher = Convert.FromBase64String(strText);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}

	string EncryptAES(string strText, string strKey)
	{
		using (RijndaelManaged aes = CreateAES(strKey))
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			byte[] plain = Encoding.UTF8.GetBytes(strText);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	RijndaelManaged CreateAES(string strKey)
	{
		byte[] keyBytes = new byte[16];
		byte[] srcBytes = Encoding.UTF8.GetBytes(strKey ?? string.Empty);
		Array.Copy(srcBytes, keyBytes, Math.Min(srcBytes.Length, keyBytes.Length));

		RijndaelManaged aes = new RijndaelManaged();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.KeySize = 128;
		aes.BlockSize = 128;
		aes.Key = keyBytes;
		aes.IV = keyBytes;
		return aes;
	}
	#endregion
}
