/*
 * Asks the player whether to quit the game. The game is paused while the popup is open. Hide
 * restores the previous time scale and gives control back to the panel passed in as data, through
 * OnEscapeReturn. The buttons quit the application, open an external page or close the popup.
 */
using UnityEngine;

public class EndingPopupPanel : BasePanel
{
	public GameObject UrlTexture;
	
	public string url;
	
	private BasePanel returnpanel;
	
	float SavedScale = 0.0f;
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		// The previous scale is saved so Hide can restore it instead of forcing 1.
		SavedScale = Time.timeScale;
		Time.timeScale = 0.0f;
		
		if(data != null)
		{
			if(data is BasePanel)
			{
				returnpanel = data as BasePanel;
			}
		}
	}
	
	public override void Hide()
	{
		base.Hide ();
		
		Time.timeScale = SavedScale;
		
		// Only set when Init got a BasePanel as data. Any other data leaves no panel to return to.
		if(returnpanel!=null)
		{
			returnpanel.OnEscapeReturn();
		}
	}
	
	void SetUrlTexutre()
	{
		// An existing DownloadTexture is removed before a new one is added, so each call loads
		// from the current url.
		DownloadTexture texture = UrlTexture.GetComponent<DownloadTexture>();
		if(null != texture)
		{
			Destroy(texture);
		}
		
		texture = UrlTexture.AddComponent<DownloadTexture>();
		texture.pixelPerfect = false;
		texture.url = url;		
	}
	
	public override void OnEscape()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ENDING_POPUP_PANEL);
	}
	

	
	public void CloseButtonClicked()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ENDING_POPUP_PANEL);
	}
	
	public void LeftButtonClicked()
	{
		Debug.Log("LeftButtonClicked!!");
		
		Application.Quit();
	}
	
	public void RightButtonClicked()
	{
		Debug.Log("RightButtonClicked");
		Application.OpenURL("http://community.example/official");
	}
	
	public override void InitParseText ()
	{
		// Before table data has loaded, the labels get fixed Korean text instead of parsed UI
		// codes.
		if(Singleton<GameManager>.instance.LDRepository.isLoadDone == true)
		{	
			base.InitParseText ();		
		}			
		else
		{
			SetLabelText("Title Label","게임 종료");
			SetLabelText("Desc Label","정말로 게임을 종료하시겠습니까?");
			SetLabelText("Left_Label","종료");
			SetLabelText("Right_Label","공식카페");
		}		
	}	
	
	public void SetLabelText(string strLabelName,string strLabelText)
	{
		// Searches inactive labels too and sets only the first label with a matching name.
		UILabel[] gameObjList = transform.GetComponentsInChildren<UILabel>(true);
		foreach (UILabel obj in gameObjList)
		{
			if(obj.name == strLabelName)
			{
				obj.text = strLabelText;
				break;
			}
		}
	}
}
