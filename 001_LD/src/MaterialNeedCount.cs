/// <summary>
/// One material and how many more of it are needed.
/// </summary>
public class MaterialNeedCount
{
	public long	materialItemID;
	public int	needCount;
}
