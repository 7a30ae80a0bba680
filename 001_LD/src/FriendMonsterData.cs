using System.Collections.Generic;

/// <summary>
/// The friend boss being fought: which monster, its health left and its buffs by name.
/// </summary>
public class FriendMonsterData
{
	public long							monIdx;
	public long							monGid;
	public long							health;
	public Dictionary<string, double>	buffs = new Dictionary<string, double>();
}
