using UnityEngine;

/// <summary>
/// The game's scene switcher; GameManager owns one. Callers reserve the next state's parameters
/// with AppStateManager.SetReserve first, then load the scene that holds that state.
/// </summary>
public class SceneManager
{
	public void LoadLevel(string strSceneName)
	{
		Application.LoadLevel(strSceneName);
	}
}
