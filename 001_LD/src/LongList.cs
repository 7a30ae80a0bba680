using System.Collections.Generic;

/// <summary>
/// A list of ids kept as JSON in PlayerPrefs (beside InductionPaymentManager.IntList).
/// </summary>
public class LongList
{
	public List<long> list = new List<long>();
}
