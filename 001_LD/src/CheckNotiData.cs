/// <summary>
/// A notice to show after a battle result: 1 hidden shop, 2 dark shop, 3 friend boss found.
/// </summary>
public class CheckNotiData
{
	public int CheckNotiType;
}
