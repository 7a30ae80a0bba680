/*
 * Shows a queue of event popups one at a time, taken from EventManager for the type passed as Init
 * data. Each popup is drawn as an image or as text, and its detail button either quick-moves or
 * opens a link, depending on URL_IDX. Closing removes the head entry from both EventManager and
 * the local list and shows the next one, hiding the panel when none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPopupPanel : BasePanel {

	public UILabel titleLabel;
	public UIToggle checkButton;

	public GameObject imageGroup;
	public GameObject urlTexture;

	public GameObject textGroup;
	public UILabel textLabel;
	
	public UILabel detailLabel;

	/// <summary>
	/// The head entry, index 0, is the popup on screen; SelectClose removes it and moves on.
	/// </summary>
	private List<LD.Event.PopUp> ShowPopupList;
	private int ShowType = 1;

	// Use this for initialization
	public override void Init (UI_PANEL panel, object data) {
		base.Init (panel, data);

		// Data must be a boxed int: null throws NullReferenceException and any other type throws
		// InvalidCastException.
		ShowType = (int)data;
		ShowPopupList = Singleton<GameManager>.instance.EventManager.GetEventPopupList(ShowType);
		// A null or empty list hides the panel at once.
		if(ShowPopupList == null || ShowPopupList.Count <= 0) {
			EventPopupHide();
		}
		else {
			ShowEventPopup(ShowPopupList[0]);
		}
	}

	/// <summary>
	/// Escape counts as closing, so the check box still applies.
	/// </summary>
	public override void OnEscape () {
		SelectClose();
	}

	private void ShowEventPopup (LD.Event.PopUp popup) {

		// Type 0 draws an image and type 1 text; other types leave both groups as they were but
		// still set the detail label. The check box is reset for each new popup.
		if(popup.Type == 0) {	//이미지 타입
			titleLabel.text = TableManager.ParseUICode("Event_UI_01", true);
			imageGroup.gameObject.SetActive(true);
			textGroup.gameObject.SetActive(false);

			urlTexture.GetComponent<UITexture>().mainTexture = null;
			DownloadTexture downloadTexture = urlTexture.GetComponent<DownloadTexture> ();
			if(null != downloadTexture) {
				ResourceManager.Destroy(downloadTexture, 0);
			}
			downloadTexture = urlTexture.AddComponent<DownloadTexture> ();
			downloadTexture.pixelPerfect = false;
			downloadTexture.url = GetUrl() + Singleton<GameManager>.instance.EventManager.GetURL(popup.ImageIdx);

			checkButton.value = false;
		}
		else if (popup.Type == 1) {	//텍스트 타입
			titleLabel.text = TableManager.ParseUICode("Notice_UI_1", true);
			imageGroup.gameObject.SetActive(false);
			textGroup.gameObject.SetActive(true);

			textLabel.text = Singleton<GameManager>.instance.EventManager.GetString(popup.PopupMessage);
		
			checkButton.value = false;
		}

		//버튼 컨트롤


		if(string.IsNullOrEmpty(ShowPopupList[0].URL_IDX)) {	//외부 URL이 없으면 빠른이동으로
			// The label follows the head popup's URL_IDX, matching the branch SelectDetail will
			// take.
			detailLabel.text = TableManager.ParseUICode("Event_UI_11", true);
		}
		else {	//있으면 자세히보기로
			detailLabel.text = TableManager.ParseUICode("Event_UI_12", true);
		}
	}

	//url
	private string GetUrl () {
		return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Event/EventPopupImage/";
	}

	public void SelectDetail () {
		if(string.IsNullOrEmpty(ShowPopupList[0].URL_IDX)) {	//빠른 이동이 있을경우
			// Quick move clears reserved popups, drops this popup from EventManager and hides the
			// panel, so the rest of the queue is not shown; a link leaves the popup open.
			Singleton<GameManager>.instance.UIManager.ClearReserverdPopup();
			Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)ShowPopupList[0].DirectionType, ShowPopupList[0].DirectionValue, ShowPopupList[0].DirectionValue2);
			
			Singleton<GameManager>.instance.EventManager.RemoveEventPopup(ShowPopupList[0].Index);
			
			EventPopupHide();
		}
		else {
			//자세히 보기
			Application.OpenURL(Singleton<GameManager>.instance.EventManager.GetURL(ShowPopupList[0].URL_IDX));
		}
	}
	
	//토글 버튼 상태에 따라 팝업 안띄우기
	public void SelectCheckButton () {
		// Clicking the toggle closes the popup through SelectClose, which reads checkButton.value.
		SelectClose();
	}
	
	public void SelectClose () {
		// Only a checked box calls ShowEventPopupList for this index; the popup is removed from
		// EventManager either way.
		if(checkButton.value == true) {
			Singleton<GameManager>.instance.EventManager.ShowEventPopupList(ShowPopupList[0].Index);
		}

		Singleton<GameManager>.instance.EventManager.RemoveEventPopup(ShowPopupList[0].Index);

		// With one entry left it is removed and the panel hides; otherwise the next entry becomes
		// index 0 and is shown.
		if(ShowPopupList.Count <= 1) {
			ShowPopupList.RemoveAt(0);
			EventPopupHide();
		}
		else {
			ShowPopupList.RemoveAt(0);
			ShowEventPopup(ShowPopupList[0]);
		}
	}
	
	private void EventPopupHide () {
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.EVENT_POPUP_PANEL);
	}
}
