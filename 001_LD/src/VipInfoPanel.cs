/// <summary>
/// Popup with the benefits of a VIP grade.
/// </summary>
public class VipInfoPanel : BasePanel
{
	public VipItem VipInfo;

	public void Set(int iVipGrade)
	{
		if (VipInfo != null)
			VipInfo.Set(iVipGrade);
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}
}
