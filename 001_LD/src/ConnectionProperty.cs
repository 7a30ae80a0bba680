/// <summary>
/// One row of the redirection sheet: the server a client version is sent to, and whether the
/// redirection holds on each platform.
/// </summary>
public class ConnectionProperty
{
	public string						strVersion;
	public ForwardContent.ValidateType	enServer;
	public bool							bForwardIOS;
	public bool							bForwardAOS;
}
