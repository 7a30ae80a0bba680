/*
 * Pages through notices held by PluginManager by index, showing each notice's image downloaded
 * from its path. A notice whose stored day equals today's day of the year is skipped, and running
 * past the last notice hides the panel. The check toggle records the day choice for the current
 * notice, and the left button opens that notice's url.
 */
using UnityEngine;
using System;

public class NoticePopupPanel : BasePanel
{
	public GameObject UrlTexture;
	public GameObject CheckSprite;

	int currentIndex;

    public override void Init(UI_PANEL panel, object data)
    {
		base.Init(panel, data);
		Singleton<GameManager>.instance.PluginManager.IsShowNotice = false;

		currentIndex = 0;
		this.SetNotice();
    }

	void SetNotice()
	{
		WelmezaNoticeInfo noticeInfo = Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(this.currentIndex);
	    // Skipping goes through RightButtonClicked, which advances the index and calls SetNotice
	    // again, so several skipped notices in a row chain until one is shown or none remain.
	    if(noticeInfo != null && noticeInfo.day ==  DateTime.Now.DayOfYear)
		{	RightButtonClicked();
			return;
		}

		if(noticeInfo == null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.NOTICE_POPUP_PANEL);
			return;
		}

		this.CheckSprite.SetActive(false);

		// Texture
		UITexture tTexture = this.UrlTexture.GetComponent<UITexture>();
        // The old image is cleared so that the previous notice is not visible while the new one
        // downloads.
        if (null != tTexture)
        {
			tTexture.mainTexture = null;
		}

		// 기존 Component가 있을 경우 삭제
		DownloadTexture dTexture = this.UrlTexture.GetComponent<DownloadTexture>();
		if(null != dTexture) {
			GameObject.Destroy(dTexture);
		}

		// A fresh DownloadTexture is added for each notice after any existing one is destroyed,
		// with the new url set on it.
		dTexture = this.UrlTexture.AddComponent<DownloadTexture>();
		dTexture.pixelPerfect = false;
		dTexture.url = noticeInfo.imagePath;


    }

	public override void OnEscape()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.NOTICE_POPUP_PANEL);
	}

	public void CheckButtonClicked()
	{
		Debug.Log("CheckButtonClicked  : " + !(this.CheckSprite.activeSelf));
		this.CheckSprite.SetActive(!(this.CheckSprite.activeSelf));
		Singleton<GameManager>.instance.PluginManager.SetWelmezaNoticeInfoDay(this.currentIndex, this.CheckSprite.activeSelf);
		
	}

	public void LeftButtonClicked()
	{
		WelmezaNoticeInfo noticeInfo = Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(this.currentIndex);

		if (noticeInfo != null)
        {
			Application.OpenURL(Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(this.currentIndex).url);
        }
		
	}

	public void RightButtonClicked()
	{
		currentIndex++;

		WelmezaNoticeInfo noticeInfo = Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(this.currentIndex);
		if(noticeInfo != null)
		{
			this.SetNotice();
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.NOTICE_POPUP_PANEL);
		}
	}
}
