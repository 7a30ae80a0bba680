using System;
using System.Collections.Generic;

/// <summary>
/// One HTTP request waiting in NetworkMessenger's queue.
/// </summary>
public class NetworkMessage
{
	// 응답 헤더, 응답 본문, 요청의 콜백
	public delegate void ReceiveDelegate(Dictionary<string, string> responseHeaders, string strText, Action<string> callback);

	public string			strURL;
	public byte[]			SendDatas;
	public Action<string>	callback;
	public ReceiveDelegate	EndFunc;
	public bool				bEncrypt;

	public NetworkMessage(string _strURL, byte[] _SendDatas, Action<string> _callback, ReceiveDelegate _EndFunc, bool _bEncrypt)
	{
		strURL = _strURL;
		SendDatas = _SendDatas;
		callback = _callback;
		EndFunc = _EndFunc;
		bEncrypt = _bEncrypt;
	}
}
