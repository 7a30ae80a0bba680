public class APP_STATE_RESTART : StateBase
{	
	/// <summary>
	/// Full reset: cached table contents are dropped before the managers are destroyed and
	/// reinitialised, and the logo panel is shown again.
	/// </summary>
	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter(ReserveParameters);

		Singleton<GameManager>.instance.LDRepository.RemoveContentsFromCache();

		Singleton<GameManager>.instance.DestroyObjects();
		Singleton<GameManager>.instance.Initialize();
		// The new state manager holds this state, which the panels closed below notify as they go.
		Awake();

		Singleton<GameManager>.instance.UIManager.HideAllPanel(false);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LOGO_PANEL, null);
	}
}
