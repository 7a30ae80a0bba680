/// <summary>
/// One WebSocket text frame waiting to be sent.
/// </summary>
public class NetworkWebSendMessage
{
	public string SendDatas;

	public NetworkWebSendMessage(string _SendDatas)
	{
		SendDatas = _SendDatas;
	}
}
