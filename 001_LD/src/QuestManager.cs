/*
 * Tracks main quest progress and daily quests for the player. Quest text rows are loaded lazily
 * into a Pack → Step → rows dictionary. CheckMainQuest and CheckQuest walk forward from the
 * server's quest position, skipping steps marked FullSkip once guide progress has reached a fixed
 * threshold, and open the quest panel when the step's direction matches. EndStep sends either a
 * step update or a reward request, and the two response handlers update NetdataManager and call
 * the callback that the most recent CheckQuest call stored. Daily quest rows are split into two
 * lists, filtered by unlock rules, and kept in line with the server's list of rewardable indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager
{
    public enum QuestCheckType
    {
        CHECK_MAIN,
        CHECK_STAGE,
    }

    /// <summary>
    /// The arguments are whether the quest changed by more than one step or was rewarded, the quest
    /// index, and the step.
    /// </summary>
    public delegate void OnQuestEndNotify(bool b, int i1, int i2);
    /// <summary>
    /// Replaced on every CheckQuest call, even with null, and invoked by both main-quest response
    /// handlers, so EndStep results go to whichever callback was registered last.
    /// </summary>
    QuestManager.OnQuestEndNotify OnEndQuest;

    /// <summary>
    /// Quest text rows grouped by Pack and then by Step; a step can have several rows, and the
    /// checks only read the first one.
    /// </summary>
    Dictionary<int, Dictionary<int, List<RowDataContainer.Questtex.DataSegment>>> QuestTexDic = new Dictionary<int, Dictionary<int, List<RowDataContainer.Questtex.DataSegment>>>();
	List<RowDataContainer.DailyQuest.DataSegment> DailyQuestList = new List<RowDataContainer.DailyQuest.DataSegment>();

	/// <summary>
	/// Holds daily quest rows whose Type is 9999; all other rows go to DailyQuestList.
	/// </summary>
	List<RowDataContainer.DailyQuest.DataSegment> DailyCompleteQuestList = new List<RowDataContainer.DailyQuest.DataSegment>();

	/// <summary>
	/// Indices of daily quests that the server reported with state 1 and that have not yet been
	/// rewarded.
	/// </summary>
	List<int> RewardDailyQuestIndexList = new List<int>();

	System.DateTime DailyQuestResetTime;

	/// <summary>
	/// Set from the server's daily quest response.
	/// </summary>
	public int DailyQuestMaxCount;

	/// <summary>
	/// True until the first daily quest request is sent, and set back to true once the reset time
	/// has passed, so that the next request asks for the entire list.
	/// </summary>
	bool bFirstReq = true;

    System.Action DailyCheckEndAction = null;

	void LoadQuestTexData()
	{
        // Appends each row to its Pack and Step bucket, creating the buckets on first use; calling
        // this twice would add duplicate rows.
        var array = TableManager.GetQuesttexArray();
		foreach(var cur in array)
        {
            if(!QuestTexDic.ContainsKey(cur.Pack))
            {
                QuestTexDic.Add(cur.Pack, new Dictionary<int, List<RowDataContainer.Questtex.DataSegment>>());
            }

            if (!QuestTexDic[cur.Pack].ContainsKey(cur.Step))
            {
                QuestTexDic[cur.Pack].Add(cur.Step, new List<RowDataContainer.Questtex.DataSegment>());
            }

            QuestTexDic[cur.Pack][cur.Step].Add(cur);
        }
	}

    public bool CheckMainQuest()
	{
		// The text table is loaded on first use, when the dictionary is still empty.
		if (QuestTexDic.Count <= 0)
		{
			LoadQuestTexData();
		}

		int curQuestIndex = Singleton<GameManager>.instance.NetdataManager.GetQuest().idx;
		int curStep = Singleton<GameManager>.instance.NetdataManager.GetQuest().value1;

        bool bSkipCheck = true;

        // Step 0 is checked using step 1's first row. A skippable step moves on to the next step
        // and loops again. A missing step moves to the next quest index and ends the loop, because
        // bSkipCheck stays false. A missing quest index returns false.
        while (bSkipCheck == true)
        {
            bSkipCheck = false;

            if (QuestTexDic.ContainsKey(curQuestIndex) == true)
            {
				// For example, with guide progress at or above GUIDE_FULLSKIP_STEP, start step 2
				// and step 2 marked FullSkip, the walk moves to step 3; if step 3 does not exist,
				// it moves to the next quest with step 3.
				if (curStep == 0 || QuestTexDic[curQuestIndex].ContainsKey(curStep) == true)
				{
					if (curStep == 0)
					{
						if (QuestTexDic[curQuestIndex][1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide() >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
						{
							curStep = curStep + 1;
							bSkipCheck = true;
						}
					}
					else
					{
						if (QuestTexDic[curQuestIndex][curStep][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide() >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
						{
							curStep = curStep + 1;
							bSkipCheck = true;
						}
					}
				}
				else
				{
					curQuestIndex = curQuestIndex + 1;
				}
			}
			else
			{
				return false;
			}
		}

		if (QuestTexDic.ContainsKey(curQuestIndex) == true)
		{
			if (curStep == 0 || QuestTexDic[curQuestIndex].ContainsKey(curStep) == true)
			{
				if (curStep == 0)
				{
					// True means the current step has no direction stage, so it applies outside a
					// stage.
					if (QuestTexDic[curQuestIndex][1][0].DirectionStage == 0)
					{
						return true;
					}
				}
				else
				{
					if (QuestTexDic[curQuestIndex][curStep][0].DirectionStage == 0)
					{
						return true;
					}
				}
			}
		}

        return false;
    }

	/// <summary>
	/// Uses the same skip walk as CheckMainQuest, but stops without returning when the quest index
	/// is missing, so the callback below still runs.
	/// </summary>
	public void CheckQuest(QuestManager.QuestCheckType CurrentCheckType, QuestManager.OnQuestEndNotify OnNewEndQuest = null, long StageID = 0, int LinkID = 0, int LinkEvent = 0)
	{
        // Stored before anything else so that the response handlers can use it later.
        OnEndQuest = OnNewEndQuest;

		if (QuestTexDic.Count <= 0)
		{
			LoadQuestTexData();
		}

		int curQuestIndex = Singleton<GameManager>.instance.NetdataManager.GetQuest().idx;
		int curStep = Singleton<GameManager>.instance.NetdataManager.GetQuest().value1;

		bool bSkipCheck = true;

		while(bSkipCheck == true)
		{
			bSkipCheck = false;

            if(QuestTexDic.ContainsKey(curQuestIndex) == true)
            {
				if (curStep == 0 || QuestTexDic[curQuestIndex].ContainsKey(curStep) == true)
				{
					if (curStep == 0)
					{
						if (QuestTexDic[curQuestIndex][1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide() >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
						{
							curStep = curStep + 1;
							bSkipCheck = true;
						}
					}
					else
					{
						if (QuestTexDic[curQuestIndex][curStep][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide() >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
						{
							curStep = curStep + 1;
							bSkipCheck = true;
						}
					}
				}
				else
				{
					curQuestIndex = curQuestIndex + 1;
				}
			}
			else
			{
				break;
			}
		}

		switch (CurrentCheckType)
		{
			// CHECK_MAIN opens the quest panel for steps with no direction stage; any open pause
			// panel is closed through OnEscape first.
			case QuestCheckType.CHECK_MAIN:
				if(QuestTexDic.ContainsKey(curQuestIndex) == true)
				{
					if (curStep == 0 || QuestTexDic[curQuestIndex].ContainsKey(curStep) == true)
					{
						if(curStep == 0)
						{
							if (QuestTexDic[curQuestIndex][1][0].DirectionStage == 0)
							{
								//튜토리얼
								if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
								{
									Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
								}

								Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] { curQuestIndex, curStep });
								return;
							}
						}
						else
						{
							if (QuestTexDic[curQuestIndex][curStep][0].DirectionStage == 0)
							{
								//튜토리얼
								if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
								{
									Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
								}

								Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] { curQuestIndex, curStep });
								return;
							}
						}
					}
				}	
			break;
			// CHECK_STAGE needs both the stage ID and the link to match, where the link is
			// "LinkID-LinkEvent"; for example, LinkID 12 and LinkEvent 3 give "12-3".
			case QuestCheckType.CHECK_STAGE:
				if (QuestTexDic.ContainsKey(curQuestIndex) == true)
				{
					if (curStep == 0 || QuestTexDic[curQuestIndex].ContainsKey(curStep) == true)
					{
						if (curStep == 0)
						{
							if (QuestTexDic[curQuestIndex][1][0].DirectionStage == StageID && QuestTexDic[curQuestIndex][1][0].DirectionLink == (LinkID.ToString() + "-" + LinkEvent.ToString()))
							{
								//튜토리얼
								if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
								{
									Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
								}

								Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] { curQuestIndex, curStep });
								return;
							}
						}
						else
						{
							if (QuestTexDic[curQuestIndex][curStep][0].DirectionStage == StageID && QuestTexDic[curQuestIndex][curStep][0].DirectionLink == (LinkID.ToString() + "-" + LinkEvent.ToString()))
							{
								//튜토리얼
								if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
								{
									Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
								}

								Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.QUEST_PANEL, new object[] { curQuestIndex, curStep });
								return;
							}
						}
					}
				}
			break;
		}

		// Reached only when no quest panel was opened; the panel path returns early and does not
		// call the callback here.
		if(OnEndQuest != null)
			OnEndQuest(false, -1, 0);
	}
    
    /// <summary>
    /// Starts at the step after Step and skips forward over FullSkip steps. If the resulting step
    /// exists, it sends an update with that step; otherwise the quest is finished and a reward
    /// request is sent. For example, if Step is 2, step 3 is skippable and step 4 exists, it sends
    /// 4 and returns 4. It expects QuestIndex to be present in the loaded table.
    /// </summary>
    public int EndStep(int QuestIndex, int Step)
    {
        int curStep = Step + 1;
		bool bSkipCheck = true;

		// The loop ends at the first step that is missing or not skippable; a missing step is not
		// incremented.
		while (bSkipCheck == true)
		{
			bSkipCheck = false;

			if (QuestTexDic.ContainsKey(QuestIndex) == true)
			{
				if (curStep == 0 || QuestTexDic[QuestIndex].ContainsKey(curStep) == true)
				{
					if (curStep == 0)
					{
						if (QuestTexDic[QuestIndex][1][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide() >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
						{
							curStep = curStep + 1;
							bSkipCheck = true;
						}
					}
					else
					{
						if (QuestTexDic[QuestIndex][curStep][0].FullSkip != 0 && Singleton<GameManager>.instance.NetdataManager.GetGuide() >= TableManager.GetFixCByParameter("GUIDE_FULLSKIP_STEP").Value)
						{
							curStep = curStep + 1;
							bSkipCheck = true;
						}
					}
				}
			}
		}

        if(QuestTexDic[QuestIndex].ContainsKey(curStep) == true)
        {
			LD.EFQuestUpdate.Req Req = new LD.EFQuestUpdate.Req();
			Req.idx = QuestIndex;
            Req.value = curStep;
			Req.SetCallBack(ReceiveQuestUpdate);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
        }
        else
        {
			LD.EFQuestReward.Req Req = new LD.EFQuestReward.Req();
			Req.idx = QuestIndex;
			Req.SetCallBack(ReceiveQuestReward);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
        }

		return curStep;
    }

	public void ReceiveQuestUpdate(string data)
	{
		LD.EFQuestUpdate.Ack Ack = NJson.Decode<LD.EFQuestUpdate.Ack>(data);
        
        bool bChangeQuest = false;
        // The quest counts as changed when the server's step is not exactly one past the stored
        // one; for example, a stored 2 and a returned 4 (a skip) gives true.
        if(Singleton<GameManager>.instance.NetdataManager.GetQuest().value1 + 1 != Ack.value)
        {
            bChangeQuest = true;
        }

        // The value is stored before the callback so that the callback reads the new step from
        // NetdataManager.
        Singleton<GameManager>.instance.NetdataManager.SetQuestValue1(Ack.value);

        if (OnEndQuest != null)
            OnEndQuest(bChangeQuest, Singleton<GameManager>.instance.NetdataManager.GetQuest().idx, Singleton<GameManager>.instance.NetdataManager.GetQuest().value1);
    }

	public void ReceiveQuestReward(string data)
	{
		LD.EFQuestReward.Ack Ack = NJson.Decode<LD.EFQuestReward.Ack>(data);

		// Reward info is stored before the quest is replaced; the callback always reports true for
		// a completed quest.
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(Ack.reward, 2, 0, 0, 0);

		Singleton<GameManager>.instance.NetdataManager.SetQuest(Ack.quest);
		Singleton<GameManager>.instance.NetdataManager.SetLastQuestIndex(Ack.lastQuestIdx);

		if (OnEndQuest != null)
			OnEndQuest(true, Singleton<GameManager>.instance.NetdataManager.GetQuest().idx, Singleton<GameManager>.instance.NetdataManager.GetQuest().value1);
	}

	/// <summary>
	/// Returns a new array of the rows for that quest step, or null if either key is missing or the
	/// table has been cleared.
	/// </summary>
	public RowDataContainer.Questtex.DataSegment[] GetQuestTextData(int QuestId, int Step)
    {
        if (QuestTexDic != null && QuestTexDic.ContainsKey(QuestId) == true)
        {
            if (QuestTexDic[QuestId].ContainsKey(Step) == true)
            {
                return QuestTexDic[QuestId][Step].ToArray();
            }
        }

        return null;
    }

	void LoadDailyQuestList()
	{
		DailyQuestList.Clear();
		
		DailyCompleteQuestList.Clear();

		RowDataContainer.DailyQuest.DataSegment[] DailyQuests = TableManager.GetDailyQuesttexArray();

		foreach (RowDataContainer.DailyQuest.DataSegment Data in DailyQuests)
		{
			// Rows with Type 9999 are kept apart in DailyCompleteQuestList; both lists are cleared
			// and rebuilt together.
			if (Data.Type != 9999)
			{
				DailyQuestList.Add(Data);
			}
            else
            {
                DailyCompleteQuestList.Add(Data);
            }
		}
    }

    //현재 타입의 Dailyquest 를 리턴하나, 
	public RowDataContainer.DailyQuest.DataSegment GetDailyQuestData(int Index, bool bTotal = false)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetQuest() != null && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx <= (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)
            {
                return null;
            }
        }
        else if(Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() <= (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)
        {
            return null;
        }

		if (DailyQuestList.Count <= 0)
		{
			LoadDailyQuestList();
		}

		for (int i = 0; i < DailyQuestList.Count; i++)
		{
			if (DailyQuestList[i].Index == Index)
			{
				if (bTotal == true)
				{
					return DailyQuestList[i];
				}
				else
				{
					// Without bTotal, OpenType 0 always shows; 1 needs account level at or above
					// OpenSubType; 2 needs guide progress strictly above OpenSubType, so
					// OpenSubType 5 with guide 5 stays hidden. Other OpenType values give null.
					if (DailyQuestList[i].OpenType == 0)
					{
						return DailyQuestList[i];
					}
					else if (DailyQuestList[i].OpenType == 1)
					{
						if (DailyQuestList[i].OpenSubType <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
							return DailyQuestList[i];
					}
					else if (DailyQuestList[i].OpenType == 2)
					{
						if (DailyQuestList[i].OpenSubType < Singleton<GameManager>.instance.NetdataManager.GetGuide())
							return DailyQuestList[i];
					}
				}
			}
		}

		return null;
	}

	public RowDataContainer.DailyQuest.DataSegment[] GetDailyQuestList(bool bTotal = false)
	{
        if (DailyQuestList.Count <= 0)
		{
			LoadDailyQuestList();
		}

        // bTotal returns every non-9999 row, with no unlock filtering.
        if(bTotal == true)
        {
            return DailyQuestList.ToArray();
        }

		// Works on a copy so that removals leave DailyQuestList intact.
		List<RowDataContainer.DailyQuest.DataSegment> TempList = new List<RowDataContainer.DailyQuest.DataSegment>(DailyQuestList);
		List<RowDataContainer.DailyQuest.DataSegment> NewList = new List<RowDataContainer.DailyQuest.DataSegment>();

		for (int index = 0; index < TempList.Count; index++)
		{
			if (TempList[index].OpenType == 0)
			{
				continue;
			}
			else if (TempList[index].OpenType == 1)
			{
				if (TempList[index].OpenSubType > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
				{
					// After each RemoveAt, the index steps back so the next element, which has
					// shifted into this slot, is not skipped.
					TempList.RemoveAt(index);
					index = index - 1;
				}
				else
				{
					// A row is new when the per-account PlayerPrefs key (account UID +
					// "DailyQuest" + Index) is not 1. New rows are moved into NewList and left out
					// of the returned array.
					if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "DailyQuest" + TempList[index].Index.ToString(), 0) != 1)
					{
						NewList.Add(TempList[index]);
						TempList.RemoveAt(index);
						index = index - 1;
					}
					else
					{
						continue;
					}
				}
			}
			else if (TempList[index].OpenType == 2)
			{
				if (TempList[index].OpenSubType >= Singleton<GameManager>.instance.NetdataManager.GetGuide())
				{
					TempList.RemoveAt(index);
					index = index - 1;
				}
				else
				{
					if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "DailyQuest" + TempList[index].Index.ToString(), 0) != 1)
					{
						NewList.Add(TempList[index]);
						TempList.RemoveAt(index);
						index = index - 1;
					}
					else
					{
						continue;
					}
				}
			}
		}

        // The new-quest panel is shown only if it isn't already open, and it receives the new
        // rows.
        if(NewList.Count > 0)
        {
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_NEW_PANEL) == null)
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_NEW_PANEL, NewList);
		}

		// Returns OpenType 0 rows, rows that are unlocked and already seen, and rows with any
		// other OpenType.
		return TempList.ToArray();
	}

	public RowDataContainer.DailyQuest.DataSegment[] GetDailyCompleteQuestList()
	{
		// This reload also runs whenever the table has no Type 9999 rows, because the list stays
		// empty.
		if (DailyCompleteQuestList.Count <= 0)
		{
			LoadDailyQuestList();
		}

		return DailyCompleteQuestList.ToArray();
	}

	public RowDataContainer.DailyQuestReward.DataSegment GetDailyQuestReward(int DailyQuestRewardID)
	{
		RowDataContainer.DailyQuestReward.DataSegment[] Data = TableManager.GetDailyQuestRewardByDailyRewardID(DailyQuestRewardID);

		if (Data != null)
		{
			// A single row is returned as it is. With several rows, the first one that matches the
			// player's state wins, and null is returned if none match.
			if (Data.Length == 1)
			{
				return Data[0];
			}
			else
			{
				for (int i = 0; i < Data.Length; i++)
				{
					if (Data[i].Type == 1) //길드
					{
						// Members of a clan with grade 3 or lower and level above 0 get the row
						// for their clan level; everyone else gets the row whose Value is 1.
						if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan() != null && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level > 0)
						{
							if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level == Data[i].Value)
							{
								return Data[i];
							}
						}
						else
						{
							if (Data[i].Value == 1)
							{
								return Data[i];
							}
						}
					}
					else if (Data[i].Type == 2) //일반 VIP
					{
						// Types 2 and 3 both match on the player's VIP grade.
						if (Singleton<GameManager>.instance.NetdataManager.GetVIP().grade == Data[i].Value)
						{
							return Data[i];
						}
					}
					else if (Data[i].Type == 3) //프리미엄 VIP
					{
						if (Singleton<GameManager>.instance.NetdataManager.GetVIP().grade == Data[i].Value)
						{
							return Data[i];
						}
					}
				}
			}
		}

		return null;
	}

	public void CheckDailyQuest(System.Action EndAction = null)
	{
        LD.EFDailyQuestList.Req req = new LD.EFDailyQuestList.Req();
        
		if(bFirstReq == false)
		{
            // Once the server time is more than a day past the stored reset time, the entire list
            // is requested again. For example, a reset time of 00:00 on one day and a server time
            // of 00:01 the next day gives a negative difference.
            if((DailyQuestResetTime.AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds < 0.0f)
            {
                //초기화 시간이 되었다 갱신하고
                bFirstReq = true;
            }
        }

        // Only one end action is held; a second call before the response arrives replaces the
        // first.
        DailyCheckEndAction = EndAction;

        // The first request and the one after a reset ask for the entire list (1); the others send
        // 0.
        req.bEntire = (bFirstReq == true) ? 1 : 0;
		bFirstReq = false;
		
		req.SetCallBack(ReceiveDailyQuest);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

	private void ReceiveDailyQuest(string data)
	{
		LD.EFDailyQuestList.Ack Ack = NJson.Decode<LD.EFDailyQuestList.Ack>(data);
		DailyQuestResetTime = Ack.resetDate;

		Singleton<GameManager>.instance.NetdataManager.SetDailyQuestList(Ack.dailyQuests.ToArray());

		DailyQuestMaxCount = Ack.maxCount;

		// Keeps RewardDailyQuestIndexList in line with the response: state 1 adds the index
		// without duplicates, and any other state removes it. Quests missing from the response
		// keep their entries.
		for (int i = 0; i < Ack.dailyQuests.Count; i++ )
		{
            //리워드가 가능하다면 체크
			int idx = RewardDailyQuestIndexList.IndexOf(Ack.dailyQuests[i].idx);

			if (Ack.dailyQuests[i].state == 1)
			{
				if(idx == -1)
					RewardDailyQuestIndexList.Add(Ack.dailyQuests[i].idx);
			}
			else
			{
				if(idx > -1) RewardDailyQuestIndexList.Remove(Ack.dailyQuests[i].idx);
			}
		}

        // The end action runs once and is cleared before the refresh event is raised.
        if(DailyCheckEndAction != null)
        {
            DailyCheckEndAction();
        }

        DailyCheckEndAction = null;

        EventListener.TriggerEvent("RefreshDailyQuestList");
    }

	public void DailyQuestReward(int QuestIndex)
	{
		LD.EFDailyQuestReward.Req Req = new LD.EFDailyQuestReward.Req();
		Req.idxList.Add(QuestIndex);
		Req.SetCallBack(ReceiveDailyQuestReward);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
	}

	public void DailyQuestReward(int[] QuestIndexArray)
	{
		LD.EFDailyQuestReward.Req Req = new LD.EFDailyQuestReward.Req();
		Req.idxList.AddRange(QuestIndexArray);
		Req.SetCallBack(ReceiveDailyQuestReward);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
	}

	private void ReceiveDailyQuestReward(string data)
	{
		LD.EFDailyQuestReward.Ack Ack = NJson.Decode<LD.EFDailyQuestReward.Ack>(data);

		// A reward for several quests and one for a single quest are stored with different
		// arguments.
		if (Ack.idxList.Count > 1)
		{
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(Ack.reward, 3, 0, 0, 0);
        }
		else
		{
            // 일일 임무
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(Ack.reward, 3, 0, 6, 0);
        }

		// Compared before SetVIP, because the stored grade is the old one only at this point.
		if (Singleton<GameManager>.instance.NetdataManager.GetVIP().grade < Ack.vip.grade)
        {
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_LEVELUP_PANEL, Ack.vip.grade);
        }

		Singleton<GameManager>.instance.NetdataManager.SetVIP(Ack.vip.grade, Ack.vip.points);

		// Each rewarded index is removed from the pending list and marked as rewarded in
		// NetdataManager.
		for (int i = 0; i < Ack.idxList.Count; i++)
		{
            //리워드 가능하다면 체크
			int idx = RewardDailyQuestIndexList.IndexOf(Ack.idxList[i]);

			if (idx > -1)
			{
				RewardDailyQuestIndexList.Remove(Ack.idxList[i]);
			}

			Singleton<GameManager>.instance.NetdataManager.SetRewardedDailyQuest(Ack.idxList[i]);
		}

		EventListener.TriggerEvent("RefreshDailyQuestList");
	}

	public System.DateTime GetDailyQuestResetTime()
	{
		return DailyQuestResetTime;
	}

	/// <summary>
	/// Returns false while the index is still waiting to be rewarded, and true otherwise, including
	/// for indices that were never reported.
	/// </summary>
	public bool IsRewardDailyQuest(int DailyQuestIndex)
    {
		int idx = RewardDailyQuestIndexList.IndexOf(DailyQuestIndex);

        if(idx != -1) return false;
        
		return true;
	}

	/// <summary>
	/// bTotal returns the raw pending count. Otherwise only pending quests that pass the unlock
	/// rules are counted; the regular list is searched first, then the Type 9999 list, and indices
	/// found in neither are not counted.
	/// </summary>
	public int RewardDailyQuestCount(bool bTotal = false)
	{
        if(bTotal == true)
        {
            return RewardDailyQuestIndexList.Count;
        }

		if (DailyQuestList.Count <= 0)
		{
			LoadDailyQuestList();
		}

		int RewardCount = 0;

        for (int j = 0; j < RewardDailyQuestIndexList.Count; j++)
        {
            bool bFind = false;
            for (int i = 0; i < DailyQuestList.Count; i++)
            {
                if (RewardDailyQuestIndexList[j] == DailyQuestList[i].Index)
                {
                    if (DailyQuestList[i].OpenType == 0)
                    {
                        RewardCount++;
                    }
                    else if (DailyQuestList[i].OpenType == 1)
                    {
                        if (DailyQuestList[i].OpenSubType <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
                        {
                            RewardCount++;
                        }
                    }
                    else if (DailyQuestList[i].OpenType == 2)
                    {
                        if (DailyQuestList[i].OpenSubType < Singleton<GameManager>.instance.NetdataManager.GetGuide())
                        {
                            RewardCount++;
                        }
                    }
                    bFind = true;
                    break;
                }
            }
          
            if (!bFind)
            {
                for (int i = 0; i < DailyCompleteQuestList.Count; i++)
                {
                    if (RewardDailyQuestIndexList[j] == DailyCompleteQuestList[i].Index)
                    {
                        if (DailyCompleteQuestList[i].OpenType == 0)
                        {
                            RewardCount++;
                        }
                        else if (DailyCompleteQuestList[i].OpenType == 1)
                        {
                            if (DailyCompleteQuestList[i].OpenSubType <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
                            {
                                RewardCount++;
                            }
                        }
                        else if (DailyCompleteQuestList[i].OpenType == 2)
                        {
                            if (DailyCompleteQuestList[i].OpenSubType < Singleton<GameManager>.instance.NetdataManager.GetGuide())
                            {
                                RewardCount++;
                            }
                        }
                        break;
                    }
                }
            }
        }

        return RewardCount;
    }

    /// <summary>
    /// Counts OpenType 1 and 2 rows that are unlocked but have no seen flag, using the same rules
    /// as GetDailyQuestList but with no panel. It does not load the table, so it returns 0 until
    /// the daily list has been loaded.
    /// </summary>
    public int NewQuestCount()
    {
        List<RowDataContainer.DailyQuest.DataSegment> TempList = new List<RowDataContainer.DailyQuest.DataSegment>(DailyQuestList);
        
        int newCount = 0;

        for (int index = 0; index < TempList.Count; index++)
        {
            if (TempList[index].OpenType == 0)
            {
                continue;
            }
            else if (TempList[index].OpenType == 1)
            {
                if (TempList[index].OpenSubType > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
                {
                    TempList.RemoveAt(index);
                    index = index - 1;
                }
                else
                {
                    if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "DailyQuest" + TempList[index].Index.ToString(), 0) != 1)
                    {
                        newCount++;
                    }
                }
            }
            else if (TempList[index].OpenType == 2)
            {
                if (TempList[index].OpenSubType >= Singleton<GameManager>.instance.NetdataManager.GetGuide())
                {
                    TempList.RemoveAt(index);
                    index = index - 1;
                }
                else
                {
                    if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "DailyQuest" + TempList[index].Index.ToString(), 0) != 1)
                    {
                        newCount++;
                    }
                }
            }
        }

        return newCount;
    }

    /// <summary>
    /// Leaves the collections null rather than empty; of the readers here, only GetQuestTextData
    /// checks for null.
    /// </summary>
    public void Clear()
    {
        DailyQuestList.Clear();
        DailyQuestList = null;

        DailyCompleteQuestList.Clear();
        DailyCompleteQuestList = null;

        QuestTexDic.Clear();
        QuestTexDic = null;
    }
}
