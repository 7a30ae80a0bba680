/// <summary>
/// On Awake, registers itself as the current state and then shows the login panel.
/// </summary>
public class APP_STATE_LOGIN : StateBase
{
	public override void Awake()
	{
		base.Awake();
		
		Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.LOGIN_PANEL, null);
	}
}
