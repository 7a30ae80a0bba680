namespace UnityLogUtil
{
	/// <summary>
	/// Log switch of the game; GameManager sets IsPrintLog from its CONDITION_SHOW_LOG flag.
	/// </summary>
	public static class Debug
	{
		public static bool IsPrintLog = false;
	}
}
