namespace LD
{
	/// <summary>
	/// A currency change: count is the amount of this change, value the new total, remain what
	/// is left to gain.
	/// </summary>
	public class Asset
	{
		public int currency;
		public int count;
		public int value;
		public int remain;

		public enum CURRENCY
		{
			CHAR,
			COSTUME,
		}
	}
}
