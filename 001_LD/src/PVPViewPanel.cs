/// <summary>
/// Shows another player's weekly ranking by casting the panel data to WeeklyRank and passing it to
/// viewOtherGroup.
/// </summary>
public class PVPViewPanel : BasePanel
{
	public PVPOtherGroup viewOtherGroup;

	private LD.EFTopRankerList.WeeklyRank ranking;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		this.ranking = (LD.EFTopRankerList.WeeklyRank)data;
		this.ShowPanel();
	}

	private void ShowPanel()
	{
		this.viewOtherGroup.Set(this.ranking);
	}

	public void SelectReadyClose()
	{
		base.BackClick();
	}
}
