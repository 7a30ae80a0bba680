/*
 * Holds an event catalogue downloaded as JSON from the CDN and the player's per-event progress
 * from the game server, and answers the UI's questions about both. SetEventVersion starts a
 * download when the version changes; the result is filtered to the current server group and
 * announced as "GetEventList", while EventListReq fills eventList and announces
 * "CheckEventNewLabel". GetEventState combines catalogue dates and categories with the progress
 * entry to pick an EVENT_STATE, which drives display order, new labels and lookups. Popups and
 * new-event labels remember what was shown per account in PlayerPrefs, and UpdatePerSecond reposts
 * chat notices on their interval.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LD;
using Event = LD.Event;


public class EventManager
{
	/// <summary>
	/// Catalogue replaced as a whole by each successful download; its version field is written
	/// before the download so GetUrl can build the file name from it.
	/// </summary>
	public Event eventData = new Event();
    /// <summary>
    /// Server-side progress per event idx, assigned only in EventListAck, so GetEventState,
    /// GetEventInfo, SetEventInfo and GetEventValue need the list request to have been answered
    /// first.
    /// </summary>
    public List<LD.EFEventList.Item> eventList;
    /// <summary>
    /// Popups still eligible for display this session; built by SetShowEventPopupList and null
    /// until then, which is why its readers check for null.
    /// </summary>
    public List<LD.Event.PopUp> showEventPopupList;

	/// <summary>
	/// Time.time at which each chat notice was last posted, used by CheckChatNotice to space
	/// reposts.
	/// </summary>
	private Dictionary<LD.Event.Item, float> chatNotice = new Dictionary<LD.Event.Item, float>();
	/// <summary>
	/// Version held before the last change, put back when a download fails so the same version can
	/// be requested again.
	/// </summary>
	private long prevEventVersion;


	/// <summary>
	/// Does nothing when the version is unchanged; otherwise remembers the old version, stores the
	/// new one and runs the download as a coroutine on the GameManager instance, since this class
	/// has no StartCoroutine of its own.
	/// </summary>
	public void SetEventVersion(long eventVersion)
	{
		if(Singleton<GameManager>.instance.EventManager.eventData.version != eventVersion)
		{
			Singleton<GameManager>.instance.EventManager.prevEventVersion = Singleton<GameManager>.instance.EventManager.eventData.version;
			Singleton<GameManager>.instance.EventManager.eventData.version = eventVersion;
			Singleton<GameManager>.instance.StartCoroutine(GetEventCor());
		}
	}

	private string GetUrl()
	{
		// For a version of 12 the path ends in "/Event/event.12.json"; host, port, root and
		// service type come from NetworkMessenger.
		return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Event/event." + Singleton<GameManager>.instance.EventManager.eventData.version.ToString() + ".json";
	}

	private IEnumerator GetEventCor()
	{
		WWW www = new WWW(GetUrl());
		// Yielding the WWW waits for the download; a failed request keeps the current catalogue
		// and restores the previous version so the same version can be requested again.
		while(!www.isDone){yield return www;}

		// The body is decoded only when the request reports no error; a decode that yields no data
		// is treated like a failed request.
		Event decoded = string.IsNullOrEmpty(www.error) ? NJson.Decode<Event>(www.text) : null;
		if(decoded == null || decoded.data == null)
		{
			eventData.version = prevEventVersion;
			www.Dispose();
			yield break;
		}
		eventData = decoded;

		// Keeps an event when it has no domain, or when its domain matches the current server
		// group's domain and its serverGroup is 0 or equals the current group index; for example,
		// serverGroup 0 with a matching domain is kept for every group in that domain. Keys are
		// copied from the decoded dictionary, so Add cannot meet a duplicate.
		Dictionary<string, Event.Item> list = new Dictionary<string, Event.Item>();
		string domain = Singleton<GameManager>.instance.NetdataManager.GetServerGroupDomain(Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex());
		foreach(string key in eventData.data.Keys)
		{
			Event.Item eventItem = eventData.data[key];

			if(string.IsNullOrEmpty(eventItem.domain))
			{
				list.Add(key, eventItem);
			}
			else if(domain.Equals(eventItem.domain))
			{
				if(eventItem.serverGroup == 0 || eventItem.serverGroup == Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex())
				{
					list.Add(key, eventItem);
				}
			}
		}
		eventData.data = list;

		SetLocalPushHotTime();

		www.Dispose();
		// Listeners are told only after the filtered data is in place, so they never see the
		// unfiltered catalogue.
		EventListener.TriggerEvent("GetEventList");
	}

	public void EventListReq()
	{
		LD.EFEventList.Req req = new LD.EFEventList.Req();
		req.SetCallBack(EventListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}

    private void EventListAck(string data)
    {
        LD.EFEventList.Ack ack = NJson.Decode<LD.EFEventList.Ack>(data);
        // Replaces the whole progress list with the server's copy; entries added earlier through
        // SetEventInfo are dropped.
        Singleton<GameManager>.instance.EventManager.eventList = ack.iList;

        EventListener.TriggerEvent("CheckEventNewLabel");
    }

	public Event.Item GetEventItem(long index)
	{
		// Catalogue keys are the event idx written as a decimal string.
		if(eventData.data.ContainsKey(index.ToString()))
		{
			return eventData.data[index.ToString()];
		}
		return null;
	}

	// 0레벨 또는 1레벨 이벤트 보상
	public Event.Reward GetEventReward(Event.Item eventItem)
	{
		// Uses the first entry the rewards dictionary's enumerator yields and the first reward in
		// it; null when there are no entries or that entry's list is empty.
		if(eventItem.rewards.Count > 0)
		{
			Dictionary<string, Event.Ary>.Enumerator e = eventItem.rewards.GetEnumerator();
			e.MoveNext();
			if(e.Current.Value.iList.Count > 0)
			{
				return e.Current.Value.iList[0];
			}
		}
		return null;
	}

	// 이벤트 출력 순서 정렬
	public List<Event.Item> GetExposeEventList()
	{
		// Events are collected into five buckets and concatenated in a fixed order; within a
		// bucket the order is the catalogue dictionary's enumeration order.
		List<Event.Item> list = new List<Event.Item>();

		List<Event.Item> rewardList = new List<Event.Item>();
		List<Event.Item> attendanceList = new List<Event.Item>();
		List<Event.Item> joinList = new List<Event.Item>();
		List<Event.Item> accountList = new List<Event.Item>();
		List<Event.Item> normalList = new List<Event.Item>();

		foreach(Event.Item eventItem in eventData.data.Values)
		{
			// 1. 조건에 해당하는 이벤트
			if(eventItem.date.expose < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && eventItem.date.end > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
			{
				EVENT_STATE eventState = GetEventState(eventItem.idx);
				// 2. 보상 없는 출석 누적 보상이 아닌
				if(eventState == EVENT_STATE.REWARD || eventState == EVENT_STATE.END)
				{
					continue;
				}
				// 3. 보상수령 가능한 것
				if(eventItem.rewardType == 2 && eventState == EVENT_STATE.COMPLETE)
				{
					rewardList.Add(eventItem);
				}
				// 4. 출석
				else if(eventItem.category == 91)
				{
					attendanceList.Add(eventItem);
				}
				else
				{
					// 5. 진행중인 가입일 이벤트
					if(joinList.Count == 0 && eventItem.category == 6)
					{
						if(eventState == EVENT_STATE.ING || eventState == EVENT_STATE.COMPLETE)
						{
							joinList.Add(eventItem);
							continue;
						}
					}
					// 6. 가입일에 종속된 이벤트
					if(eventItem.category == 6)
					{
						accountList.Add(eventItem);
					}
					else
					{
						normalList.Add(eventItem);
					}
				}
			}
		}
		// 레벨출력 순서
		// 1. 보상수령 가능
		list.AddRange(rewardList);
		// 2. 출석
		list.AddRange(attendanceList);
		// 3. 가입일
		list.AddRange(joinList);
		// 4. 그외
		list.AddRange(normalList);
		// 5. 가입일 종속
		list.AddRange(accountList);

		return list;
	}

	// 현재 날짜의 이벤트
	public List<Event.Item> GetCurrentEventList()
	{
		// Strict window start < now < end, so an event whose start equals the server time is not
		// yet current.
		List<Event.Item> list = new List<Event.Item>();
		
		foreach(Event.Item item in eventData.data.Values)
		{
			if(item.date.start < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && item.date.end > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
			{
				list.Add(item);
			}
		}

		return list;
	}

	public void UpdatePerSecond()
	{
		// Expected to be called once per second; the repost interval in CheckChatNotice is
		// measured in seconds of Time.time.
		CheckChatNotice();
	}
	private void CheckChatNotice()
	{
		// Chat notices run only in the lobby or in a non-tutorial game.
		if(Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY
			|| (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME && Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() != GAME_MODE.TUTORIAL))
		{
			List<Event.Item> eventList = GetCurrentEventList();
			foreach(Event.Item item in eventList)
			{
				// Only category 7 events with type1 2 post to chat; type2 is the repost interval
				// in seconds. Example: type2 60, first posted at Time.time 10, reposted on the
				// first tick where Time.time passes 70.
				if(item.category == 7
				&& item.type1 == 2)
				{
					if(chatNotice.ContainsKey(item))
					{
						if(Time.time - chatNotice[item] > item.type2)
						{
							chatNotice[item] = Time.time;
							Singleton<GameManager>.instance.ChatManager.SetMessageList(item);
							// The chat list is always updated, but the notification itself is
							// skipped during the first second after a level load.
							if(Time.timeSinceLevelLoad > 1f) Util.ChatNotification(Util.GetEncodingChatMessage(item));
						}
					}
					else
					{
						// First sight of a notice posts it at once and starts its interval.
						chatNotice.Add(item, Time.time);
						Singleton<GameManager>.instance.ChatManager.SetMessageList(item);
						if(Time.timeSinceLevelLoad > 1f) Util.ChatNotification(Util.GetEncodingChatMessage(item));
					}
				}
			}
		}
	}

	// 이벤트 상태
	public EVENT_STATE GetEventState(long index)
	{
		// Checks run in a fixed order: missing item gives NONE, then READY when expose < now <
		// start, then the category rules for start < now < end, and otherwise ING without progress
		// or END with it; exact boundary times fall into that last branch.
		EVENT_STATE state = EVENT_STATE.NONE;

		Event.Item item = GetEventItem(index);
		LD.EFEventList.Item eventInfo = GetEventInfo(index);

		if(item == null)
		{
			state = EVENT_STATE.NONE;
		}
		else if(item.date.expose < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && item.date.start > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
		{
			state = EVENT_STATE.READY;
		}
		// 이벤트 기간 중일 경우
		else if(item.date.start < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && item.date.end > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
		{
			// 출석 이벤트
			if(item.category == 1)
			{
				// 출석, 누적
				if(item.rewardType == 2)
				{
					if(eventInfo == null)
					{
						state = EVENT_STATE.COMPLETE;
					}
					else if((Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - eventInfo.joinDate).Days >= 1)
					{
						state = EVENT_STATE.COMPLETE;
					}
					else
					{
						state = EVENT_STATE.REWARD;
					}
				}
				// 중복, 누적
				else if(item.type1 == 3)
				{
					// A progress value with no matching rewards key also counts as END, so the
					// rewards dictionary bounds how far this event runs.
					if(eventInfo == null || eventInfo.state == 2)
					{
						state = EVENT_STATE.END;
					}
					else if(item.rewards.ContainsKey(eventInfo.value.ToString()) == false)
					{
						state = EVENT_STATE.END;
					}
					else
					{
						state = EVENT_STATE.ING;
					}
				}
				else
				{
					state = EVENT_STATE.ING;
				}
			}

			else if( (item.category == 6) || ( item.category == 13))
			{
				// Reaching the type2 account level gives COMPLETE unless the progress state is 2,
				// which gives REWARD; below that level the result is ING.
				if(eventInfo != null && eventInfo.state != 2 && Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= item.type2)
				{
					state = EVENT_STATE.COMPLETE;
				}
				else if(eventInfo == null && Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= item.type2)
				{
					state = EVENT_STATE.COMPLETE;
				}
				else if(eventInfo == null)
				{
					state = EVENT_STATE.ING;
				}
				else if(eventInfo.state == 2)
				{
					state = EVENT_STATE.REWARD;
				}
				else
				{
					state = EVENT_STATE.ING;
				}
			}
			else if(item.category == 91)
			{
				// Progress states 1 and 4 map to ING, 2 to COMPLETE and 3 to END; any other state
				// leaves the result at NONE.
				if(eventInfo == null)
				{
					state = EVENT_STATE.ING;
				}
				else if(eventInfo.state == 1)
				{
					state = EVENT_STATE.ING;
				}
				else if(eventInfo.state == 2)
				{
					state = EVENT_STATE.COMPLETE;
				}
				else if(eventInfo.state == 3)
				{
					state = EVENT_STATE.END;
				}
				else if(eventInfo.state == 4)
				{
					state = EVENT_STATE.ING;
				}
			}
			else if(item.category == 5) // 보상
			{
				if(eventInfo == null)
				{
					state = EVENT_STATE.ING;
				}
				else if(eventInfo.state == 2)
				{
					state = EVENT_STATE.REWARD;
				}
				else if(eventInfo.value >= item.type2)
				{
					state = EVENT_STATE.COMPLETE;
				}
				else
				{
					state = EVENT_STATE.ING;
				}
			}
			else if(item.rewardType != 2)
			{
				state = EVENT_STATE.ING;
			}
			else if(eventInfo == null)
			{
				state = EVENT_STATE.ING;
			}
			else if(eventInfo.state == 2)
			{
				state = EVENT_STATE.REWARD;
			}
			else if(eventInfo.value >= GetEventReward(item).num)
			{
				state = EVENT_STATE.COMPLETE;
			}
			else
			{
				state = EVENT_STATE.ING;
			}
		}
		// 이벤트 기간 외 종료 보상을 받지 않은 경우
		else
		{
			if(eventInfo == null)
			{
				state = EVENT_STATE.ING;
			}
			else
			{
				state = EVENT_STATE.END;
			}
		}
		return state;
	}

	// 이벤트 기간여부
	public bool IsCurrentEvent(long index)
	{
		List<Event.Item> list = GetCurrentEventList();
		foreach(Event.Item item in list)
		{
			if(item.idx == index)
			{
				return true;
			}
		}
		return false;
	}

	// 팝업 이벤트 리스트
	public List<Event.PopUp> GetEventPopupList()
	{
		List<Event.PopUp> list = new List<Event.PopUp>();
		foreach(Event.PopUp popupItem in eventData.popUp.Values)
		{
			// Bit 1 of Available must be set; other bits are ignored here.
			if((popupItem.Available & 1) == 1)
			{
				list.Add(popupItem);
			}
		}
		return list;
	}

	// 다국어 string
	public string GetString(string code)
	{
		if(string.IsNullOrEmpty(code))
		{
			return string.Empty;
		}

		// Text comes from the table for the current language; a missing language or code yields an
		// empty string rather than the code.
		if(eventData.language.ContainsKey(Util.GetLanguageString()))
		{
			Dictionary<string, string> dic = eventData.language[Util.GetLanguageString()];
			if(dic.ContainsKey(code))
			{
				return dic[code];
			}
		}
		return string.Empty;
	}

	// 이벤트 또는 가방 추천 URL
	public string GetURL(string index)
	{
		if(string.IsNullOrEmpty(index))
		{
			return string.Empty;
		}

		if(eventData.urls.ContainsKey(index))
		{
			Dictionary<string, Dictionary<string, string>> dicLocation = eventData.urls[index];
			if(dicLocation.ContainsKey(Util.GetLanguageString()))
			{
				Dictionary<string, string> dicMarket = dicLocation[Util.GetLanguageString()];
				// A URL under market key "0" applies to every market and takes precedence over the
				// key for the current server market type.
				if(dicMarket.ContainsKey(0.ToString()))
				{
					return dicMarket[0.ToString()];
				}
				else if(dicMarket.ContainsKey(Util.GetServerMarketTpye().ToString()))
				{
					return dicMarket[Util.GetServerMarketTpye().ToString()];
				}
			}
		}
		return string.Empty;
	}

	// 현재 진행중인 출석 이벤트
	public Event.Item GetCurAttendanceEvent()
	{
		List<Event.Item> list = GetCurrentEventList();
		foreach(Event.Item eventItem in list)
		{
			// Returns the first current event with category 1 and type1 1, in catalogue
			// enumeration order.
			if( eventItem.category == 1
				&& eventItem.type1 == 1
				&& eventItem.date.start < Singleton<GameManager>.instance.NetdataManager.GetServerTime()
				&& eventItem.date.end > Singleton<GameManager>.instance.NetdataManager.GetServerTime()
			)
			{
				return eventItem;
			}
		}
		return null;
	}

	// 출석 보상
	public Event.Reward GetAttendanceReward(Event.Item eventItem, int day)
	{
		// Rewards are keyed by the day number as a string, and only the first reward for that day
		// is returned.
		if(eventItem.rewards.ContainsKey(day.ToString()) && eventItem.rewards[day.ToString()].iList.Count > 0)
		{
			return eventItem.rewards[day.ToString()].iList[0];
		}
		return null;
	}

	// 출석 보상 수령일
	public int GetAttendanceRewardDay(Event.Reward reward)
	{
		Event.Item eventItem = Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent();

		// Position is counted in the rewards dictionary's enumeration order, 1-based, rather than
		// read from the key; 0 means the reward was not found.
		Dictionary<string, Event.Ary>.Enumerator e = eventItem.rewards.GetEnumerator();

		for(int i=0; i<eventItem.rewards.Count; ++i)
		{
			e.MoveNext();

			KeyValuePair<string, Event.Ary> item = e.Current;
			foreach(Event.Reward itemReward in item.Value.iList)
			{
				// Casting both sides to object compares references, so only the very reward
				// instance held by the event matches, not an equal copy.
				if((object)itemReward == (object)reward)
				{
					return i + 1;
				}
			}
		}
		return 0;
	}

	// '가입일 이벤트' 정보
	public Event.Item GetAccountLevelEvent()
	{
		List<Event.Item> eventList = GetExposeEventList();
		// Sorting by idx makes the lowest-idx category 6 event in ING or COMPLETE state win, which
		// can differ from the join slot chosen in GetExposeEventList by enumeration order.
		eventList.Sort((Event.Item a, Event.Item b) => { return a.idx.CompareTo(b.idx); });
		foreach(Event.Item eventItem in eventList)
		{
			if(eventItem.category == 6)
			{
				EVENT_STATE state = GetEventState(eventItem.idx);
				if( (state == EVENT_STATE.ING) || (state == EVENT_STATE.COMPLETE) )
				{
					return eventItem;
				}
			}
		}
		return null;
	}

	// 신규 유저 이벤트 정보
	public Event.Item GetNewAccountEvent()
	{
		List<Event.Item> list = GetCurrentEventList();
		foreach(Event.Item eventItem in list)
		{
			if(eventItem.category == 1
				&& eventItem.type1 == 3)
			{
				return eventItem;
			}
		}
		return null;
	}

	// 진행중인 이벤트 정보
	public LD.EFEventList.Item GetEventInfo(long index)
	{
		foreach(LD.EFEventList.Item item in eventList)
		{
			if(item.idx == index)
			{
				return item;
			}
		}
		return null;
	}

	public void SetEventInfo(LD.EFEventList.Item info)
	{
		// Removes at most one entry with the same idx and then appends, so an update moves the
		// entry to the end; the break is needed because changing the list would invalidate the
		// foreach enumerator.
		foreach(LD.EFEventList.Item item in eventList)
		{
			if(item.idx == info.idx)
			{
				eventList.Remove(item);
				break;
			}
		}
		eventList.Add(info);
	}

	// 진행중인 이벤트 정보
	public int GetEventValue(long index)
	{
		foreach(LD.EFEventList.Item item in eventList)
		{
			if(item.idx == index)
			{
				return item.value;
			}
		}
		// Events without progress report 0.
		return 0;
	}

	// 출력할 팝업 이벤트 리스트
	public void SetShowEventPopupList()
	{
		// Once per local day the shown-popup record is cleared so popups can appear again.
		// PlayerPrefs.GetInt returns 0 for a missing key and DayOfYear runs from 1 to 366, so an
		// account's first call always resets; a stored 45 against today's 46 also resets.
		if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "EventPopupDayOfYear") != Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
		{
			PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "EventPopupDayOfYear", Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);
			Singleton<GameManager>.instance.EventManager.ClearShowEventPopupList();
		}
		showEventPopupList = GetShowEventPopupList();
	}

	public void RemoveEventPopup(int Index)
	{
		if(showEventPopupList != null)
		{
			for(int i=0; i<showEventPopupList.Count; ++i)
			{
				if(showEventPopupList[i].Index == Index)
				{
					showEventPopupList.RemoveAt(i);
					return;
				}
			}
		}
	}

	public List<Event.PopUp> GetEventPopupList(int ShowType)
	{
		List<Event.PopUp> list = new List<Event.PopUp>();
		if(showEventPopupList != null)
		{
			for(int i=0; i<showEventPopupList.Count; ++i)
			{
				// The mask test needs every bit of ShowType: Available 3 with ShowType 2 passes (3
				// & 2 = 2), Available 1 fails (1 & 2 = 0), and ShowType 0 always passes it.
				if((showEventPopupList[i].Available & ShowType) == ShowType && IsPopupCondition(showEventPopupList[i].Condition, showEventPopupList[i].ConditionValue) && showEventPopupList[i].BeginDate < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && showEventPopupList[i].EndDate > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
				{
					list.Add(showEventPopupList[i]);
				}
			}
		}
		return list;
	}

	// 로컬 출력할 수 있는 팝업 이벤트 리스트
	public List<Event.PopUp> GetShowEventPopupList()
	{
		List<Event.PopUp> list = new List<Event.PopUp>();

		// The per-account key holds a JSON list of popup indices already shown; when decoding
		// yields null an empty list is used, so nothing is treated as shown.
		InductionPaymentManager.IntList showEventList = NJson.Decode<InductionPaymentManager.IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList"));
		if(showEventList == null)
		{
			showEventList = new InductionPaymentManager.IntList();
		}

		string domain = Singleton<GameManager>.instance.NetdataManager.GetServerGroupDomain(Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex());

		foreach(Event.PopUp popupItem in eventData.popUp.Values)
		{
			// Popups need bit 1 or bit 2 of Available, must not have been shown, must be inside
			// their begin and end times, and pass the same domain and server group filter as
			// events.
			if((popupItem.Available & 1) == 1 || (popupItem.Available & 2) == 2)
			{
				if(showEventList.list.Contains(popupItem.Index) == false && popupItem.BeginDate < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && popupItem.EndDate > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
				{
					if(string.IsNullOrEmpty(popupItem.Domain))
					{
						list.Add(popupItem);
					}
					else if(domain.Equals(popupItem.Domain))
					{
						if(popupItem.ServerGroup == 0 || popupItem.ServerGroup == Singleton<GameManager>.instance.NetdataManager.GetServerGroupIndex())
						{
							list.Add(popupItem);
						}
					}
				}
			}
		}
		return list;
	}

	// 팝업 조건 체크
	private bool IsPopupCondition(int ConditionType, long ConditionValue)
	{
		// Returns false only for a STAGE_CLEAR condition whose stage has been cleared with at
		// least one star; an unknown stage, a dungeon without progress, too few recorded stages or
		// any other condition type leaves the popup eligible.
		switch(ConditionType)
		{
		case LD.Event.CATEGORY.STAGE_CLEAR:
			{
				RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(ConditionValue);
				if(stageInfo != null)
				{
					if(Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(stageInfo.DungeonID))
					{
						if(Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageInfo.DungeonID].stages.Count >= stageInfo.StageOrder)
						{
							// StageOrder is 1-based, so stage order 3 reads stages[2]; the count
							// check before it keeps that index in range.
							if(Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageInfo.DungeonID].stages[stageInfo.StageOrder - 1].stars > 0)
							{
								return false;
							}
						}
					}
					else
					{
						return true;
					}
				}
			}
			break;
		default:
			break;
		}
		return true;
	}

	// 팝업 이벤트 출력체크
	public void ShowEventPopupList(int index)
	{
		InductionPaymentManager.IntList showEventList = NJson.Decode<InductionPaymentManager.IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList"));
		if(showEventList == null)
		{
			showEventList = new InductionPaymentManager.IntList();
		}

		// Marks a popup as shown without duplicating its index, then writes the whole list back.
		if(showEventList.list.Contains(index) == false)
		{
			showEventList.list.Add(index);
		}
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList", NJson.Encode(showEventList));
	}
	public void ClearShowEventPopupList()
	{
		InductionPaymentManager.IntList showEventList = new InductionPaymentManager.IntList();
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventPopupList", NJson.Encode(showEventList));
	}

	// 새로운 이벤트
	public List<long> GetNewLabelEventList()
	{
		List<long> newList = new List<long>();

		// Same pattern with a second key, holding the idx of events the player has already seen.
		LongList showEventList = NJson.Decode<LongList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventList"));
		if(showEventList == null)
		{
			showEventList = new LongList();
		}

		List<Event.Item> list = GetExposeEventList();
		LongList tempList = new LongList();
		foreach(Event.Item eventItem in list)
		{
			if(showEventList.list.Contains(eventItem.idx))
			{
				tempList.list.Add(eventItem.idx);
			}
			else
			{
				newList.Add(eventItem.idx);
			}
		}

		// Writes back only the seen ids that are still exposed, so ids of events that left the
		// list are dropped; every call therefore rewrites PlayerPrefs.
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventList", NJson.Encode(tempList));
		return newList;
	}

	// 이벤트 체크
	public void SetShowEventList(long index)
	{
		LongList showEventList = NJson.Decode<LongList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventList"));
		if(showEventList == null)
		{
			showEventList = new LongList();
		}

		if(showEventList.list.Contains(index) == false)
		{
			showEventList.list.Add(index);
		}
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowEventList", NJson.Encode(showEventList));
	}

	// '새 이벤트' 보유 여부
	public bool CheckEventNewLabel(long index)
	{
		// Each check rebuilds the new-event list and rewrites the stored seen list.
		if(Singleton<GameManager>.instance.EventManager.GetNewLabelEventList().Contains(index))
		{
			return true;
		}
		// '완료' 일 경우
		if(Singleton<GameManager>.instance.EventManager.GetEventState(index) == EVENT_STATE.COMPLETE )
		{ 
			return true;
		}
		return false;
	}

	/**
	 * 진행하고 있는 상품 할인률 이벤트를 찾는다.
	 * @return		상품 할인률
	 */
	public float GetDiscountRate(RowDataContainer.Goods.DataSegment goods)
	{
		List<Event.Item> eventList = GetCurrentEventList();

		foreach(var item in eventList)
		{
			// First current event of category 16 and rewardType 11 whose type2 equals the goods
			// index sets the rate; the float divisor avoids integer division, so a value of 25
			// gives 0.25 rather than 0.
			if( (item.category == 16)
				&& (item.rewardType == 11)
				&& (item.type2 == goods.Index)
				&& (item.rewardValue > 0)
			)
			{
				return item.rewardValue / 100f;
			}
		}

		return 0.0f;
	}

	public int GetDiscountValue(RowDataContainer.Goods.DataSegment goods)
	{
		List<Event.Item> eventList = GetCurrentEventList();

		foreach(var item in eventList)
		{
			// Unlike GetDiscountRate there is no positive check, so the first matching event's raw
			// value is returned even when it is 0 or less.
			if( (item.category == 16)
				&& (item.rewardType == 11)
				&& (item.type2 == goods.Index)
				)
			{
				return item.rewardValue;
			}
		}

		return 0;
	}

	public Event.Item[] GetCurrentNoticePopupEvent()
	{
		List<Event.Item> eventList = GetCurrentEventList();

		List<Event.Item> list = new List<Event.Item>();
		foreach(var item in eventList)
		{
			if(item.category == 7)
			{
				// type1 3 appears both here and in the chat lists, so such an event is offered as
				// a popup and as a chat notice.
				if(item.type1 == 1 || item.type1 == 3)
				{
					list.Add(item);
				}
			}
		}

		return list.ToArray();
	}

	public Event.Item[] GetCurrentNoticeChatEvent()
	{
		List<Event.Item> eventList = GetCurrentEventList();

		List<Event.Item> list = new List<Event.Item>();
		foreach(var item in eventList)
		{
			if(item.category == 7)
			{
				if(item.type1 == 2 || item.type1 == 3)
				{
					list.Add(item);
				}
			}
		}

		return list.ToArray();
	}

	public Event.Item[] GetNoticeChatEvent()
	{
		List<Event.Item> list = new List<Event.Item>();
		// Uses the whole loaded catalogue with no date filter, unlike GetCurrentNoticeChatEvent.
		foreach(var item in eventData.data.Values) 
		{
			if(item.category == 7)
			{
				if(item.type1 == 2 || item.type1 == 3)
				{
					list.Add(item);
				}
			}
		}
		return list.ToArray();
	}


	/// <summary>
	/// Called after each successful catalogue load; the body does nothing.
	/// </summary>
	public void SetLocalPushHotTime()
	{
	}

}
