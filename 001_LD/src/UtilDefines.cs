/// <summary>
/// Shared constants; BOOL is the 0/1 the tables and server use for switches.
/// </summary>
public static class UtilDefines
{
	public enum BOOL
	{
		FALSE = 0,
		TRUE = 1,
	}
}
