/// <summary>
/// On entry, runs the base entry step and then shows GOOGLE_LOGO_PANEL.
/// </summary>
public class APP_STATE_START : StateBase
{
	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter(ReserveParameters);
		
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GOOGLE_LOGO_PANEL, null);
	}   
}
