/*
 * Loading state that hides all panels, clears pools and cached resources, unloads unused assets
 * and shows the loading panel with its parameters, restoring the fixed framerate on exit.
 */
using UnityEngine;

public class APP_STATE_GAMELOADING : StateBase
{
	public APP_STATE_GAMELOADING()
	{
		
	}
	
	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter (ReserveParameters);

		GameManager.SetRenderFramerate(-1);

		Singleton<GameManager>.instance.UIManager.HideAllPanel(true);
		
		Singleton<GameManager>.instance.LDPoolManager.ClearPool();
		
		LDResourceManager.Clear();
		Resources.UnloadUnusedAssets();

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GAME_LOADING_PANEL, ReserveParameters);
	}	

	public override void OnExit ()
	{
		base.OnExit ();
		// Skips restoring the framerate when the GameManager singleton has no references.
		if(Singleton<GameManager>.HasReferences()) 
		{
			GameManager.SetRenderFramerate(Singleton<GameManager>.instance.iFixedFrameRate);
		}
	}
}
