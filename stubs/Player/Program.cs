// The start: stands in for the Unity player. Filled by the start issue.
namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return 0;
		}
	}
}
