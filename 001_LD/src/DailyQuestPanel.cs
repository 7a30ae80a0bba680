/*
 * Lists the daily quests, the completed-quest rewards and a countdown to the next daily reset.
 * Init builds the rows and registers RefreshDailyQuestList to rebuild them when quest data
 * changes; Hide unregisters it. New quests are animated in one at a time by the chain NewQuestAdd,
 * then the tween end, then AddDriectionEnd, which works through a shared list from its end. Row
 * names are formatted so that a name order puts new rows first, then achieved, in progress and
 * claimed rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyQuestPanel : BasePanel 
{
	
	public UIScrollView		dailyQuestScrollView;
	public UIGrid			dailyQuestGrid;
	public GameObject		dailyQuestItemPref;
	
	public UIGrid			completeGrid;
	public GameObject		completeItemPref;
	
	public UILabel			RemainTimeLabel;
	
	public GameObject		AllReceiveButton;
	
	/// <summary>
	/// Quest index maps to its row. The all-receive check and the batch claim go only through these
	/// rows.
	/// </summary>
	Dictionary<int,DailyQuestItem>	DailyObjDic 	= new Dictionary<int,DailyQuestItem>();
	
	List<DailyCompleteItem>			DailyCompleteList 	= new List<DailyCompleteItem>();
	
	/// <summary>
	/// Rows made by NewQuestAdd whose StartDirection waits until the whole insertion chain ends.
	/// </summary>
	List<DailyQuestItem>			NewQuestItemList	= new List<DailyQuestItem>();
	
	TimeSpan 						RemainTime;
	
	/// <summary>
	/// Lets Update run the countdown only after a list has been built. Update clears it at zero so
	/// the reset check is requested only once.
	/// </summary>
	bool							bReceiveData;
	/// <summary>
	/// The same list object DailyQuestNewPanel passes in. Its entries are skipped by
	/// RefreshDailyQuestList until their animation removes them.
	/// </summary>
	List<RowDataContainer.DailyQuest.DataSegment> NewQuestList;
	int								AddCount;
	float							LastUpdateTime;
	
	public float 					EachAddDirectionTime = 0.3f;
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		// 데이터 뿌릴 때만 뿌린다.
		bReceiveData = false;
		
		
		// 데이터 갱신됐을 때 갱신이벤트
		EventListener.RegistEvent(RefreshDailyQuestList);
		
		// 리스트 세팅		
		SetDailyQuestList();
		
		// Asks the quest manager to check the daily quests. When it reports back,
		// RefreshDailyQuestList updates these rows.
		Singleton<GameManager>.instance.QuestManager.CheckDailyQuest(null);
		
		
		RemainTimeLabel.text = TableManager.ParseUICode("Daily_Quest_UI_4", true)+"\n";
	}
	
	/// <summary>
	/// Rebuilds both grids from scratch. RefreshDailyQuestList updates rows in place instead.
	/// </summary>
	void SetDailyQuestList()
	{
		NGUITools.RemoveAllChild(dailyQuestGrid.gameObject);
		NGUITools.RemoveAllChild(completeGrid.gameObject);
		
		DailyObjDic.Clear();
		DailyCompleteList.Clear();
		
		bReceiveData = true;
		
		// 다음 초기화 타임
		RemainTime = Singleton<GameManager>.instance.QuestManager.GetDailyQuestResetTime().AddDays(1)  - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		
		int iSortCount = 0;
		foreach(RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyQuestList(false))
		{	
			iSortCount++;
			GameObject obj = NGUITools.AddChild(dailyQuestGrid.gameObject,dailyQuestItemPref);
			
			// Custom numeric format with a literal leading digit: iSortCount 3 gives "2003" (in
			// progress). Achieved gives "1003" and claimed gives "9003".
			obj.name = string.Format("{0:2000}", iSortCount);
			
			DailyQuestItem item = obj.GetComponent<DailyQuestItem>();
			
			item.SetDailyQuest(data);	
			
			LD.DailyQuest networkData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(data.Index);
			
			if(null != networkData)
			{
				switch(networkData.state)
				{
				case 1: 						// 달성
					obj.name = string.Format("{0:1000}", iSortCount);						
					break;
				case 2 : 						// 수령 완료
					obj.name = string.Format("{0:9000}", iSortCount);						
					break;				
				}				
			}
			
			// A duplicate quest index keeps only the last row in the map. The earlier row object
			// stays in the grid.
			if(!DailyObjDic.ContainsKey(data.Index))
			{
				DailyObjDic.Add(data.Index,item);
			}
			else
			{
				DailyObjDic[data.Index] = item;
			}
		}
		
		
		CheckAllRecieveButton();
		
		dailyQuestScrollView.ResetPosition();
		dailyQuestGrid.Reposition();
		
		foreach(RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyCompleteQuestList())
		{
			GameObject obj = NGUITools.AddChild(completeGrid.gameObject,completeItemPref);
			UIManager.SetPanelDepth(obj, GetComponent<UIPanel>().depth);
			DailyCompleteItem item = obj.GetComponent<DailyCompleteItem>();
			
			item.SetDailyCompleteQuest(data);
			
			DailyCompleteList.Add(item);
			
			
		}
		
		completeGrid.Reposition();
	}
	
	/// <summary>
	/// Updates rows in place, in the same order as SetDailyQuestList. Quests pending in
	/// NewQuestList are skipped, existing rows are reused, and rows whose index is no longer listed
	/// are destroyed.
	/// </summary>
	void RefreshDailyQuestList()
	{
		bReceiveData = true;

		
		// 다음 초기화 타임
		RemainTime = Singleton<GameManager>.instance.QuestManager.GetDailyQuestResetTime().AddDays(1)  - Singleton<GameManager>.instance.NetdataManager.GetServerTime();		
		
		int iSortCount = 0;
		HashSet<int> listedIndex = new HashSet<int>();
		foreach(RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyQuestList(false))
		{
			listedIndex.Add(data.Index);
			// A quest still waiting for its insertion animation is left alone. It also does not
			// advance iSortCount, so the other rows number consecutively.
			if(NewQuestList != null && NewQuestList.Count>0)
			{
				bool bCheck = false;
				for(int i=0; i<NewQuestList.Count; i++)
				{
					if(NewQuestList[i].Index == data.Index)
					{
						bCheck = true;
						break;
					}
				}
				
				if(bCheck)
				{
					continue;
				}
			}
			
			iSortCount++;
			
			DailyQuestItem item = null;
			if(DailyObjDic.ContainsKey(data.Index))
			{
				item = DailyObjDic[data.Index];
			}
			else
			{
				GameObject obj = NGUITools.AddChild(dailyQuestGrid.gameObject,dailyQuestItemPref);
				item = obj.GetComponent<DailyQuestItem>();
				DailyObjDic.Add(data.Index,item);
			}
			
			item.gameObject.name = string.Format("{0:2000}", iSortCount);
			item.SetDailyQuest(data);	
			
			LD.DailyQuest networkData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(data.Index);
			
			if(null != networkData)
			{
				switch(networkData.state)
				{
				case 1: 						// 달성
					item.gameObject.name = string.Format("{0:1000}", iSortCount);						
					break;
				case 2 : 						// 수령 완료
					item.gameObject.name = string.Format("{0:9000}", iSortCount);						
					break;				
				}				
			}
			
			
			if(Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount(0)>0)
			{
				AllReceiveButton.collider.enabled = true;
				AllReceiveButton.GetComponent<UIButton>().EnableColor(true);
			}
			else
			{
				AllReceiveButton.collider.enabled = false;
				AllReceiveButton.GetComponent<UIButton>().EnableColor(false);
			}
		}
		
		dailyQuestGrid.Reposition();
		
		// Indexes are gathered first because DailyObjDic cannot be changed while it is being
		// enumerated.
		List<int> removeIndex = new List<int>();
		foreach(KeyValuePair<int,DailyQuestItem> pair in DailyObjDic)
		{
			if(!listedIndex.Contains(pair.Key))
			{
				removeIndex.Add(pair.Key);
			}
		}
		foreach(int index in removeIndex)
		{
			// Also dropped from NewQuestItemList, so StartDirection is not later called on a
			// destroyed row.
			NewQuestItemList.Remove(DailyObjDic[index]);
			NGUITools.Destroy(DailyObjDic[index].gameObject);
			DailyObjDic.Remove(index);
		}
		dailyQuestGrid.Reposition();
		
		iSortCount = 0;
		foreach(RowDataContainer.DailyQuest.DataSegment data in Singleton<GameManager>.instance.QuestManager.GetDailyCompleteQuestList())
		{
			iSortCount++;
			
			DailyCompleteItem item = null;
			
			// Completed rows are matched by position. Row n is reused if it exists, otherwise one
			// is appended, and surplus old rows are kept.
			if(DailyCompleteList.Count>=iSortCount)
			{
				item = DailyCompleteList[iSortCount-1];
				
			}
			else
			{
				GameObject obj = NGUITools.AddChild(completeGrid.gameObject,completeItemPref);
				item = obj.GetComponent<DailyCompleteItem>();
				DailyCompleteList.Add(item);
			}
			
			UIManager.SetPanelDepth(item.gameObject, GetComponent<UIPanel>().depth);
			
			item.gameObject.name = string.Format("{0:1000}", iSortCount);
			item.SetDailyCompleteQuest(data);
		}
		
		completeGrid.Reposition();		
		
		
		CheckAllRecieveButton();
	}

	/// <summary>
	/// Animates one new quest, the last entry of lNewQuestList, into the top of the grid. An empty
	/// list does nothing. AddDriectionEnd removes that entry and calls back here until the list is
	/// empty.
	/// </summary>
	public void NewQuestAdd(List<RowDataContainer.DailyQuest.DataSegment> lNewQuestList, int iAddCount=0)
	{
		NewQuestList = lNewQuestList;
		AddCount = iAddCount;
		
		if(lNewQuestList.Count>0)
		{
			//밀기
			for(int i=0; i<dailyQuestGrid.transform.childCount; i++)
			{
				Vector3 AddVector = dailyQuestGrid.transform.GetChild(i).localPosition;
				AddVector.y-=dailyQuestGrid.cellHeight;
				
				TweenPosition pos = TweenPosition.Begin(dailyQuestGrid.transform.GetChild(i).gameObject,EachAddDirectionTime,AddVector);
				pos.method = UITweener.Method.Linear;
				pos.delay = 0.0f;
			}
			
			DailyQuestItem item = null;
			GameObject obj = NGUITools.AddChild(dailyQuestGrid.gameObject,dailyQuestItemPref);
			item = obj.GetComponent<DailyQuestItem>();
			
			// The format "0100" keeps a literal 1 in the second digit: AddCount 2 gives "0102".
			// Achieved becomes "0002" and claimed "0902", so new rows sort ahead of "1000"-series
			// rows.
			item.gameObject.name = string.Format("{0:0100}",(this.AddCount));
			item.SetDailyQuest(lNewQuestList[lNewQuestList.Count-1]);						

			// Stores a per-account, per-quest player preference key set to 1 for the quest being
			// added.
			PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()+"DailyQuest"+lNewQuestList[lNewQuestList.Count-1].Index.ToString(), 1);			
			
			LD.DailyQuest networkData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(lNewQuestList[lNewQuestList.Count-1].Index);
			
			if(null != networkData)
			{
				switch(networkData.state)
				{
				case 1: 						// 달성
					item.gameObject.name = string.Format("{0:0000}", AddCount);						
					break;
				case 2 : 						// 수령 완료
					item.gameObject.name = string.Format("{0:0900}", AddCount);						
					break;				
				}				
			}
			
			

			
			if(this.AddCount == 1)
			{
				// The new row starts one collider width to the right. It slides to the grid origin
				// after a delay equal to the push-down time.
				obj.transform.localPosition = Variable.GetVector3(((BoxCollider)obj.collider).size.x,0.0f,0.0f);
			}
			else
			{
				
				obj.transform.localPosition = Variable.GetVector3(((BoxCollider)obj.collider).size.x,0.0f,0.0f);
			}

			TweenPosition Newpos = TweenPosition.Begin(obj,EachAddDirectionTime,Vector3.zero);
			Newpos.delay = EachAddDirectionTime;
			
			Newpos.eventReceiver = gameObject;
			// AddDriectionEnd is called by name when the slide finishes. This drives the next step
			// of the chain.
			Newpos.callWhenFinished = "AddDriectionEnd";
			
			NewQuestItemList.Add(item);
			
			// Registered in DailyObjDic right away, so the all-receive check and the batch claim
			// include the new row.
			if(!DailyObjDic.ContainsKey(lNewQuestList[lNewQuestList.Count-1].Index))
			{
				DailyObjDic.Add(lNewQuestList[lNewQuestList.Count-1].Index,item);
			}
			else
			{
				DailyObjDic[lNewQuestList[lNewQuestList.Count-1].Index] = item;
			}			
		}
	}
	
	/// <summary>
	/// Removes the entry just animated and moves on to the next one from the end. For a list of 3
	/// starting at AddCount 2, the rows are named with 2, 1 and 0, and the last one added lands on
	/// top.
	/// </summary>
	void AddDriectionEnd()
	{
		if(NewQuestList.Count>0)
		{
			NewQuestList.RemoveAt(NewQuestList.Count-1);			
			AddCount--;
		}
		
		
		
		if(NewQuestList.Count > 0)
		{
			NewQuestAdd(NewQuestList, AddCount);
		}
		else
		{
			// After the last insertion, each new row starts its own effect, and the input block
			// opened by DailyQuestNewPanel is removed.
			for(int i=0; i < NewQuestItemList.Count; i++)
			{
				NewQuestItemList[i].StartDirection();
			}
			NewQuestItemList.Clear();
			
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL)!=null)
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
				CheckAllRecieveButton();
			}
		}		
	}
	
	/// <summary>
	/// Counts down by one second whenever at least a second of Time.time has passed since the last
	/// step. Time.time is scaled time, so the countdown does not advance while timeScale is 0.
	/// </summary>
	void Update()
	{
		if(bReceiveData)
		{
			if(RemainTime.TotalSeconds >0.0f)
			{
				if(Time.time - LastUpdateTime > 1.0f)
				{
					RemainTime = RemainTime.Add(TimeSpan.FromSeconds(-1));
					LastUpdateTime = Time.time;
					
					// TimeSpan.Hours leaves out whole days. A span of 25 hours would show as
					// 01:00:00.
					RemainTimeLabel.text = TableManager.ParseUICode("Daily_Quest_UI_4", true)+"\n" + string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]",RemainTime.Hours,RemainTime.Minutes,RemainTime.Seconds);
				}
			}
			else
			{
				bReceiveData = false;
				
				// At zero the reset check is requested again. That can raise the refresh event,
				// which sets bReceiveData back on.
				Singleton<GameManager>.instance.QuestManager.CheckDailyQuest(null);
			}
		}
	}
	
	/// <summary>
	/// Turns the button off first, then on if any listed quest is achieved but unclaimed (state 1).
	/// </summary>
	void CheckAllRecieveButton()
	{
		AllReceiveButton.collider.enabled = false;
		AllReceiveButton.GetComponent<UIButton>().EnableColor(false);
		foreach(DailyQuestItem item in DailyObjDic.Values)
		{
			LD.DailyQuest networkData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(item.dailyQuestItem.Index);
			if(null != networkData)
			{
				switch(networkData.state)
				{
				case 1: 						// 달성
					AllReceiveButton.collider.enabled = true;
					AllReceiveButton.GetComponent<UIButton>().EnableColor(true);
					break;				
				case 0:							// 진행중
				case 2 : 						// 수령 완료
					break;				
				}
			}
		}		
	}

	/// <summary>
	/// Collects every achieved quest and claims them all in one request. Each reward is first
	/// checked against the currency cap.
	/// </summary>
	public void SelectAllRecieveButton()
	{
		List<int> questIDList = new List<int>();
		
		foreach(var item in DailyObjDic.Values)
		{
			LD.DailyQuest networkData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest(item.dailyQuestItem.Index);
			if(null != networkData)
			{
				switch(networkData.state)
				{
				case 1: 						// 달성
				{
					RowDataContainer.DailyQuestReward.DataSegment questReward = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward(item.dailyQuestItem.DailyReward);
					var rewardCheckList = TableManager.GetRewardByRewardIndex(questReward.RewardID);
					foreach(var rewardItem in rewardCheckList)
					{
						// If any reward check returns false, the method returns before the batch
						// request, so nothing gathered so far is claimed together. The delegate
						// given to the check requests only this one quest's reward.
						if(Singleton<GameManager>.instance.NetdataManager.CheckMaxCurrencyPopup(rewardItem.Type,rewardItem.Count,delegate()
						{
				        	// 보드로 보상을 수령합니다.
							Singleton<GameManager>.instance.QuestManager.DailyQuestReward(item.dailyQuestItem.Index);
				            // 성공하던 실패하던..
						}) == false)
						{
							// 하나라도 팝업 띄워서 실패하면 무시.
							return;
						}
					}
					
		        	
			        questIDList.Add (item.dailyQuestItem.Index);
		    		break;
				}
				case 0:							// 진행중
				case 2 : 						// 수령 완료
					break;				
				}
			}
		}
		
		// An empty array is still sent when no row is in state 1.
		Singleton<GameManager>.instance.QuestManager.DailyQuestReward(questIDList.ToArray());
	}
	
	public override void Hide ()
	{
		base.Hide ();
		EventListener.RemoveEvent(RefreshDailyQuestList);
	}
}
