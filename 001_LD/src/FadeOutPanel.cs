/*
 * Fades BackImg's alpha from 0 to 1 over FadeOutTime seconds after Init, then loads the level
 * named in Init's data.
 */
using UnityEngine;

public class FadeOutPanel : BasePanel
{
	private float StartTime;

	public UISprite BackImg = null;
	public float FadeOutTime = 0.5f;
	private string strLoadLevel = string.Empty;
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		StartTime = Time.time;

		if( data != null )
		{
			strLoadLevel = (string)data;
		}
	}

	void Update()
	{
		if( Time.time - StartTime <= FadeOutTime )
		{
			// For example, 0.25 seconds into a 0.5-second fade gives an alpha of 0.5.
			BackImg.alpha = (Time.time - StartTime)/FadeOutTime;
		}
		else
		{
			Application.LoadLevel(strLoadLevel);
		}
		
	}
}
