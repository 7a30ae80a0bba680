/*
 * Captures one frame of the UI camera into a half-size render texture on Init and shows it on a
 * texture widget; Hide clears the camera target and frees that texture.
 */
using UnityEngine;

public class BlurPanel : BasePanel
{
	public UITexture texture;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// Integer halving, so a 1920x1080 screen gives a 960x540 target with a 24-bit depth
		// buffer.
		RenderTexture targetTexture = new RenderTexture(Screen.width / 2, Screen.height / 2, 24);
		Singleton<GameManager>.instance.UIManager.uiCamera.camera.targetTexture = targetTexture;
		Singleton<GameManager>.instance.UIManager.uiCamera.camera.Render();
		texture.mainTexture = Singleton<GameManager>.instance.UIManager.uiCamera.camera.targetTexture;
	}

	public override void Hide()
	{
		base.Hide();
		RenderTexture capturedTexture = texture.mainTexture as RenderTexture;
		// The camera target is cleared before the capture is released and destroyed.
		Singleton<GameManager>.instance.UIManager.uiCamera.camera.targetTexture = null;
		if (capturedTexture != null)
		{
			texture.mainTexture = null;
			capturedTexture.Release();
			Destroy(capturedTexture);
		}
	}
}
