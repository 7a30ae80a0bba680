using UnityEngine;

public class MainCameraRenderTargetPanel : BasePanel 
{
	public UITexture texture;
	private RenderTexture renderTarget;

	public override void Init( UI_PANEL panel , object data )
	{	
		base.Init( panel , data);
		
		// Depth 0 places this panel at the bottom of the NGUI draw order.
		gameObject.GetComponent<UIPanel>().depth = 0;

		ReleaseRenderTarget();
		// Half the screen size in each axis, e.g. 1280x720 gives 640x360, with a 24-bit depth
		// buffer.
		RenderTexture t = new RenderTexture(Screen.width / 2, Screen.height / 2 ,24); //렌더 텍스쳐 생성
		renderTarget = t;
		Camera.main.targetTexture = t; //메인카메라 렌더 텍스쳐로 설정
		Camera.main.Render();
		texture.mainTexture = Camera.main.targetTexture; //UITexture에 메인 카메라의 렌더 텍스쳐 적용
	}

	public override void Hide()
	{
		base.Hide ();

		// Without this the main camera keeps drawing into the texture instead of the screen.
		Camera.main.targetTexture = null; //메인 카메라 리셋
	}

	public override void Destroy()
	{
		base.Destroy();

		ReleaseRenderTarget();
	}

	// The texture of the last Init goes when Init runs again or the panel goes.
	void ReleaseRenderTarget()
	{
		if (renderTarget != null)
		{
			if (Camera.main != null && Camera.main.targetTexture == renderTarget) Camera.main.targetTexture = null;
			renderTarget.Release();
			Destroy(renderTarget);
			renderTarget = null;
		}
	}
}
