/// <summary>
/// One received WebSocket text frame waiting to be handed to OnWebRecvData.
/// </summary>
public class NetworkWebRecvMessage
{
	public string strData;

	public NetworkWebRecvMessage(string _strData)
	{
		strData = _strData;
	}
}
