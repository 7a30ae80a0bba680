namespace LD
{
	/// <summary>
	/// Base of the clan requests: each one names the clan it acts on.
	/// </summary>
	public class ReqClan : ReqBase
	{
		public long clanGid;
	}
}
