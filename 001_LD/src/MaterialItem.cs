/// <summary>
/// A material counted while planning an upgrade: how many are used and how many must be made by
/// evolving lower materials.
/// </summary>
public class MaterialItem
{
	public long	materialItemID;
	public int	useCount;
	public int	needEvolCount;
}
