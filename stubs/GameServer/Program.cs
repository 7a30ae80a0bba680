// Plain stand-in of the game server and CDN on 127.0.0.1. Filled by the server issue.
namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return 0;
		}
	}
}
