using System;

/// <summary>
/// One queued confirmation for Util.ProcessLDMessageCheckData: a message (or a buy message with
/// its price), the action on OK, and whether OK ends the queue.
/// </summary>
public class LDMessageCheckData
{
	public string	MessageCode;
	public string	MessageBuyCode;
	public object[]	replaceDatas;
	public int		currencyType;
	public int		price;
	public Action	OkCallback;
	public bool		isOkClickCheckStop;
}
