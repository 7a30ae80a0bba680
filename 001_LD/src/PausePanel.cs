using UnityEngine;

/// <summary>
/// In-battle pause. The opener stops time and passes the time scale to resume with, alone or as
/// { time scale, panel to tell on resume }; closing puts that scale back and calls the panel's
/// OnEscapeReturn.
/// </summary>
public class PausePanel : BasePanel
{
	private float		fResumeTimeScale	= 1.0f;
	private BasePanel	kReturnPanel		= null;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		kReturnPanel = null;
		if (data is float)
		{
			fResumeTimeScale = (float)data;
		}
		else if (data is object[])
		{
			object[] arrData = (object[])data;
			if (arrData.Length > 0 && arrData[0] is float)
				fResumeTimeScale = (float)arrData[0];
			if (arrData.Length > 1)
				kReturnPanel = arrData[1] as BasePanel;
		}
	}

	/// <summary>
	/// Resume (the back key and the resume button).
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape();

		Time.timeScale = fResumeTimeScale;
		CloseClick();

		if (kReturnPanel != null)
			kReturnPanel.OnEscapeReturn();
	}

	public void SelectResume()
	{
		OnEscape();
	}
}
