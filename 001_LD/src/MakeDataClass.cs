/// <summary>
/// An item to be made and how many of it, kept while the player goes to gather materials.
/// </summary>
public class MakeDataClass
{
	public RowDataContainer.ItemList.DataSegment	itemListData;
	public int										needCount;
}
