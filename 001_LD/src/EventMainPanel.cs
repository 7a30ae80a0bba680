/*
 * Shows the event screen: a scrollable list of events fetched from the game server, and a detail
 * area that switches among three layouts for the selected event. Init hides the coupon group and
 * keeps the passed event as the one to preselect. It then registers GetEventList with
 * EventListener, builds the attendance slots and sends the list request. EventListAck stores the
 * reply in EventManager, and ShowPanel rebuilds the rows and picks one. Choosing a row goes
 * through SelectListItem to SetEventInfo, which sets selectEventItem, the field every button
 * handler reads; the reward and survey buttons send reward requests whose replies update
 * EventManager or open a link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static LD.Event;

public class EventMainPanel : BasePanel {

	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject listItemPref;

	public GameObject couponGroup;

	public GameObject eventInfoGroup;
	public UILabel eventIngTimeLabel;
	
	public GameObject normalInfoGroup;
	public GameObject urlTexture;
	public UILabel eventTitleLabel;
	public UIScrollView eventDescScrollView;
	public UIGrid eventDescGrid;
	public UILabel eventDescLabel;
	public EventRewardGroup eventRewardGroup;
	public UIButton quickMoveButton;
	public UIButton detailButton;

	public GameObject attendanceInfoGroup;
	public UIScrollView attScrollView;
	public UIGrid attGrid;
	public GameObject attListItemPref;
	public UILabel attDescLabel;

	public GameObject funInfoGroup;
	public GameObject funUrlTexture;
	public UILabel timeLabel;
	public UIButton funRewardButton;
	public GameObject funRewardEff;
	public UIButton funExitButton;

	/// <summary>
	/// Event passed in as Init data; after each list load ShowPanel selects the row with the same
	/// idx, or the first row if none matches. Stays null when Init gets null.
	/// </summary>
	private LD.Event.Item startSelectEventItem;
	/// <summary>
	/// Set only by SetEventInfo for a non-null item and never cleared, so it keeps the last shown
	/// event even after the info area is hidden.
	/// </summary>
	public LD.Event.Item selectEventItem;

	// Use this for initialization
	public override void Init (UI_PANEL panel, object data) {

		base.Init (panel, data);

		couponGroup.SetActive(false);
		// Null data yields null here; any other object that is not an Item makes the cast throw
		// InvalidCastException.
		startSelectEventItem = (LD.Event.Item)data;

		// Paired with RemoveEvent in OnDestroy, so the registration lasts only as long as the
		// panel.
		EventListener.RegistEvent(GetEventList);

		// The attendance slots are built once here; later selections only refill them through
		// SetAttendceList.
		InitAttendceList();

		GetEventList();

		// Fills the label at once; the coroutine then refreshes it every second.
		UpdateTime();
		StartCoroutine("UpdatePerSecond");
	}
	

	public override void OnDestroy() {
		base.OnDestroy();

		EventListener.RemoveEvent(GetEventList);
	}

	private void GetEventList () {

		// Clears the row marks and hides the info area while the request is in flight, so details
		// of the old list are not left on screen.
		SelectListItem(null);

		LD.EFEventList.Req req = new LD.EFEventList.Req();
		req.SetCallBack(EventListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void EventListAck (string data) {
		
		LD.EFEventList.Ack ack = NJson.Decode<LD.EFEventList.Ack>(data);
		// Replaces EventManager's whole list; ShowPanel then asks EventManager for the list to
		// display.
		Singleton<GameManager>.instance.EventManager.eventList = ack.iList;
		
		ShowPanel();
	}

	private void ShowPanel () {
		List<LD.Event.Item> exposeEventList = Singleton<GameManager>.instance.EventManager.GetExposeEventList();

		// Rows are destroyed and recreated on every load, so the marks and new badges come only
		// from the calls below.
		NGUITools.RemoveAllChild(grid.gameObject);
		for(int i = 0;i < exposeEventList.Count;i++) {
			GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
			go.GetComponent<EventMainListItem>().Set(exposeEventList[i]);
			UIEventListener.Get(go.gameObject).onClick = SelectListItem;

			if(Singleton<GameManager>.instance.EventManager.CheckEventNewLabel(exposeEventList[i].idx)) {
				// Adds the new badge when EventManager reports it for this idx; SelectListItem
				// removes it again when the row is chosen.
				Singleton<GameManager>.instance.UIManager.AddNewObj(go, 0.8f, 150, 40, 0, false);
			}
		}
		scrollView.ResetPosition();
		grid.Reposition();

		// Three cases: with no preselected event the first row is picked, a preselected one is
		// searched for by idx with the first row as fallback, and an empty list hides the details.
		if(startSelectEventItem == null && grid.transform.childCount > 0) {	//최초 이벤트 추가일때
			SelectListItem(grid.transform.GetChild(0).gameObject);
		}
		else if(startSelectEventItem != null && grid.transform.childCount > 0) {	//최초 이벤트일때
			bool isSelect = false;
			for(int i = 0;i < grid.transform.childCount; i++) {
				// Matches by idx, so the same event from the new list counts as a match.
				if(grid.GetChild(i).GetComponent<EventMainListItem>().eventItem.idx == startSelectEventItem.idx) {
					SelectListItem(grid.transform.GetChild(i).gameObject);
					isSelect = true;

					// Layout is reset before the scroll bar is moved to the matched row.
					scrollView.ResetPosition();
					grid.Reposition();

					if(grid.transform.childCount == 1) {
						// With one row the divisor below would be zero, and 0 / 0f is NaN, so the
						// value is set directly.
						scrollView.verticalScrollBar.value = 0;	
					}
					else {
						// Maps row index to scroll bar position: with 5 rows and a match at index
						// 2, 2 / 4f gives 0.5, the middle of the list.
						scrollView.verticalScrollBar.value = i / (grid.transform.childCount - 1f);
					}
					break;
				}
			}

			if(!isSelect) {
				SelectListItem(grid.transform.GetChild(0).gameObject);
			}
		}
		else {	//이벤트 리스트 없음
			SelectListItem(null);
		}

		// The coupon group, hidden in Init, appears only after the list loads and only when
		// GetService() is not 2.
		if(Singleton<GameManager>.instance.NetdataManager.GetService()== 2) {
			couponGroup.SetActive(false);
		}
		else {
			couponGroup.SetActive(true);
		}
	}

	private IEnumerator UpdatePerSecond() {
		// Each run waits one second, updates, then starts a new copy of itself by name, so the
		// loop runs for as long as coroutines run on this object.
		yield return new WaitForSeconds(1);
		
		UpdateTime();
		StartCoroutine("UpdatePerSecond");
	}

	private void UpdateTime() {
		// Time left until seven days after account creation, by server time: an account created 2
		// days 3 hours 10 minutes ago leaves 4 days 20 hours 50 minutes, passed on as days, hours
		// and minutes.
		System.TimeSpan timeSpan = Singleton<GameManager>.instance.NetdataManager.GetAccount().createDate.AddDays(7) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		// At zero or less, the fixed FunEvent_UI_04 text replaces the countdown.
		if(timeSpan.TotalSeconds > 0) {
			timeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("FunEvent_UI_03", true), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
		}
		else {
			timeLabel.text = TableManager.ParseUICode("FunEvent_UI_04", true);
		}
	}

	//수령기록-----------------------------------------------------------------------------------------------------------------
	private void InitAttendceList () {
		NGUITools.RemoveAllChild(attGrid.gameObject);
		// Always 28 slots, whatever the event; a click on any slot opens that slot's reward popup.
		for(int i = 0;i < 28;i++) {
			GameObject go = NGUITools.AddChild(attGrid.gameObject, attListItemPref);
			UIEventListener.Get(go.gameObject).onClick = SelectAttendanceListItem;
		}
		attScrollView.ResetPosition();
		attGrid.Reposition();
	}

	private void SetAttendceList(LD.Event.Item eventItem) {
		for(int i = 0;i < attGrid.transform.childCount;i++) {
			// Each slot gets the event and its 1-based position, 1 to 28.
			attGrid.GetChild(i).GetComponent<AttendanceListItem>().Set(eventItem, i + 1);
		}

		attScrollView.ResetPosition();
		attGrid.Reposition();
	}

	private void SelectAttendanceListItem(GameObject go) {
		// Reads the reward from the clicked slot's AttendanceListItem, which SetAttendceList
		// filled.
		Singleton<GameManager>.instance.UIManager.ShowRewardPopup(go.transform.GetComponent<AttendanceListItem>().reward);
	}

	//이벤트리스트 --------------------------------------------------------------------------------------------------------------
	private void SelectListItem(GameObject go) {

		// Rows are marked by toggling their child named Select; null clears every mark and hides
		// the details, otherwise only the clicked row is marked.
		if(go == null) {
			//첫 이벤트일때
			for(int i = 0;i < grid.transform.childCount;i++) {
				grid.transform.GetChild(i).transform.FindChild("Select").gameObject.SetActive(false);
			}
			SetEventInfo(null);
		}
		else {
			for(int i = 0;i < grid.transform.childCount;i++) {
				if(go == grid.transform.GetChild(i).gameObject) {
					grid.transform.GetChild(i).transform.FindChild("Select").gameObject.SetActive(true);
				}
				else {
					grid.transform.GetChild(i).transform.FindChild("Select").gameObject.SetActive(false);
				}
			}

			SetEventInfo(go.GetComponent<EventMainListItem>().eventItem);
			// Choosing a row clears any new badge ShowPanel put on it.
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(go);
		}
	}

	
	//이벤트 출석체크 ---------------------------------------------------------------------------------------------------------
	private void SetEventInfo (Item eventItem) {

		// Null hides the whole info group but leaves selectEventItem at its previous value.
		if(eventItem == null) {
			eventInfoGroup.gameObject.SetActive(false);
			return;
		}

		selectEventItem = eventItem;
		Singleton<GameManager>.instance.EventManager.SetShowEventList(selectEventItem.idx);

		// In the period text below, start and end are shifted by GetTimeOffset() hours, and hours
		// and minutes are zero-padded, so 9:05 shows as 09:05.
		eventInfoGroup.gameObject.SetActive(true);
		
		//기간
		eventIngTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_24", false),
		                                                               eventItem.date.start.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Year, 
		                                                               eventItem.date.start.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Month,
		                                                               eventItem.date.start.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Day,
		                                                               string.Format("{0:00}", eventItem.date.start.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Hour),
		                                                               string.Format("{0:00}", eventItem.date.start.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Minute),
		                                                               eventItem.date.end.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Year, 
		                                                               eventItem.date.end.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Month,
		                                                               eventItem.date.end.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Day,
		                                                               string.Format("{0:00}", eventItem.date.end.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Hour),
		                                                               string.Format("{0:00}", eventItem.date.end.AddHours(Singleton<GameManager>.instance.NetdataManager.GetTimeOffset()).Minute));

		// Exactly one of the three layouts is shown: category 1 with type1 1 gives attendance,
		// category 91 the fun layout, anything else the normal one.
		if(eventItem.category == 1 && eventItem.type1 == 1) {	//출석체크
			normalInfoGroup.gameObject.SetActive(false);
			attendanceInfoGroup.gameObject.SetActive(true);
			funInfoGroup.gameObject.SetActive(false);

			SetAttendceList(eventItem);

			// Without stored info for this idx the description label is hidden; otherwise it shows
			// the info's value.
			if(Singleton<GameManager>.instance.EventManager.GetEventInfo(eventItem.idx) == null) {
				attDescLabel.gameObject.SetActive(false);
			}
			else {
				attDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_04", false), Singleton<GameManager>.instance.EventManager.GetEventInfo(eventItem.idx).value.ToString());
			}
			
			attScrollView.ResetPosition();
			attGrid.Reposition();
		}
		else if(eventItem.category == 91) {	//펀이벤트
			normalInfoGroup.gameObject.SetActive(false);
			attendanceInfoGroup.gameObject.SetActive(false);
			funInfoGroup.gameObject.SetActive(true);

			// Clearing the texture keeps the previous event's image off screen; the old
			// DownloadTexture goes to ResourceManager.Destroy and a fresh one is added with the
			// new url.
			funUrlTexture.GetComponent<UITexture>().mainTexture = null;
			DownloadTexture downloadTexture = funUrlTexture.GetComponent<DownloadTexture> ();
			if(null != downloadTexture) {
				ResourceManager.Destroy(downloadTexture, 0);
			}
			downloadTexture = funUrlTexture.AddComponent<DownloadTexture> ();
			downloadTexture.pixelPerfect = false;
			// Full address is the CDN base from GetUrl plus the name EventManager returns for the
			// image index.
			downloadTexture.url = GetUrl() + Singleton<GameManager>.instance.EventManager.GetURL(eventItem.desc.ImageIdx);

			LD.EFEventList.Item eventInfo = Singleton<GameManager>.instance.EventManager.GetEventInfo(eventItem.idx);
			// Without stored info both buttons are disabled.
			if(eventInfo == null) {
				funRewardButton.isEnabled = false;
				funExitButton.isEnabled = false;
			}
			else {
				// The reward button and its effect are on only in states 2 and 4.
				funRewardButton.isEnabled = eventInfo.state == 2 || eventInfo.state == 4;
				funRewardEff.SetActive(eventInfo.state == 2 || eventInfo.state == 4);

				// States 1, 3 and 4 disable exit and state 2 applies the age and level checks
				// below; any other state leaves the button as the previous selection set it.
				if(eventInfo.state == 1 || eventInfo.state == 3 || eventInfo.state == 4) {
					funExitButton.isEnabled = false;
				}
				else if(eventInfo.state == 2) {
					// Counts from eight days after creation: more than 168 hours left means the
					// account is under a day old, so the exit stays disabled.
					if((Singleton<GameManager>.instance.NetdataManager.GetAccount().createDate.AddDays(8) - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalHours > 168) {
						funExitButton.isEnabled = false;
					}
					else if(Singleton<GameManager>.instance.NetdataManager.GetAccount().level > 40) {
						funExitButton.isEnabled = false;
					}
					else {
						funExitButton.isEnabled = true;
					}
				}
			}
		}
		else {	//일반
			normalInfoGroup.gameObject.SetActive(true);
			attendanceInfoGroup.gameObject.SetActive(false);
			funInfoGroup.gameObject.SetActive(false);

			// Same texture reset as in the fun layout, here on urlTexture.
			urlTexture.GetComponent<UITexture>().mainTexture = null;
			DownloadTexture downloadTexture = urlTexture.GetComponent<DownloadTexture> ();
			if(null != downloadTexture) {
				ResourceManager.Destroy(downloadTexture, 0);
			}
			downloadTexture = urlTexture.AddComponent<DownloadTexture> ();
			downloadTexture.pixelPerfect = false;
			downloadTexture.url = GetUrl() + Singleton<GameManager>.instance.EventManager.GetURL(eventItem.desc.ImageIdx);

			eventTitleLabel.text = Singleton<GameManager>.instance.EventManager.GetString(eventItem.title);
			eventDescLabel.text = Singleton<GameManager>.instance.EventManager.GetString(eventItem.desc.EventDesc);
			eventDescScrollView.ResetPosition();
			eventDescGrid.Reposition();

			eventRewardGroup.Set(eventItem);

			// Quick move needs a nonzero DirectionType and detail needs a non-empty URL_IDX, the
			// values SelectQuickMove and SelectDetail use.
			quickMoveButton.isEnabled = eventItem.desc.DirectionType == 0 ? false : true;
			detailButton.isEnabled = string.IsNullOrEmpty(eventItem.desc.URL_IDX) ? false : true;
		}
	}

	//url
	private string GetUrl () {
		// Base folder for event images, built from NetworkMessenger's CDN address, port, root and
		// service type; callers append the image name.
		return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Event/EventImage/";
	}

	public void SelectCoupon () {
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COUPON_PANEL, null);
	}

	//빠른 이동
	public void SelectQuickMove () {
		// Each handler below returns early until some event has been shown.
		if(selectEventItem == null) {
			return;
		}

		// Casts the stored int DirectionType to QUICK_DIRECTION_TYPE; the button is disabled when
		// it is 0.
		Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)selectEventItem.desc.DirectionType, selectEventItem.desc.DirectionValue, selectEventItem.desc.DirectionValue2);
	}

	//자세히 보기
	public void SelectDetail () {
		if(selectEventItem == null) {
			return;
		}

		// Unlike the images, this link comes from GetURL alone, without the CDN base.
		Application.OpenURL(Singleton<GameManager>.instance.EventManager.GetURL(selectEventItem.desc.URL_IDX));
	}

	//펀이벤트 보상 받기
	public void SelectFunReward () {
		if(selectEventItem == null) {
			return;
		}

		// The request goes out only if the confirmation callback runs; tags is 1 here, and 2 in
		// SelectFunExit.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("FunEvent_Yes_Message", delegate() {
			LD.EFEventReward.Req req = new LD.EFEventReward.Req();
			req.idx = (int)selectEventItem.idx;
			req.tags = 1;
			req.SetCallBack(EventRewardAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		});
	}

	//설문 조사 하러가기
	public void SelectFunExit () {
		if(selectEventItem == null) {
			return;
		}

		//1
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("FunEvent_No_Message_01", delegate() {
			//2
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("FunEvent_No_Message_02", delegate() {
				//3
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("FunEvent_No_Message_03", delegate() {
					//4
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("FunEvent_No_Message_04", delegate() {
						// Reached only after all four confirmations; the same request type as
						// SelectFunReward, but with tags 2 and EventFunRewardAck as callback.
						LD.EFEventReward.Req req = new LD.EFEventReward.Req();
						req.idx = (int)selectEventItem.idx;
						req.tags = 2;
						req.SetCallBack(EventFunRewardAck);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
					});
				});
			});
		});
	}

	private void EventFunRewardAck (string data) {
		// The reply body is not read; the exit button is disabled and the address stored under
		// FunEvent_UI_05 is opened.
		funExitButton.isEnabled = false;
		Application.OpenURL(TableManager.ParseUICode("FunEvent_UI_05", true));
	}

	private void EventRewardAck (string data) {
		LD.EFEventReward.Ack ack = NJson.Decode<LD.EFEventReward.Ack>(data);
		//보상 팝업 세팅
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 4, ack.item.idx);
		
		// EventManager's entry is updated before "GetEventList" is triggered, so any refresh reads
		// the new state.
		Singleton<GameManager>.instance.EventManager.SetEventInfo(ack.item);
		EventListener.TriggerEvent("GetEventList");
	}
}
