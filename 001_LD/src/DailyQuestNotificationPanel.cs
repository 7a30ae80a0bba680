/*
 * Shows a stack of short progress or completion notices, keyed by their text. Each notice is a
 * child of RootGrid, built from one of two prefabs. The panel stays open while any notice is still
 * showing. Each notice calls ApearEnd when it finishes, and once NotiDic is empty the panel closes
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestNotificationPanel : BasePanel {

	public UIGrid RootGrid;
	public GameObject ProgressTextGroupObj;
	public GameObject CompleteTextGroupObj;
	/// <summary>
	/// Maps notice text to its live notice object. A repeated text reuses or replaces that one
	/// entry, so no text is shown twice.
	/// </summary>
	Dictionary<string,GameObject> NotiDic = new Dictionary<string, GameObject>();

	public float ApearTime = 2.0f;
	
	public override void Init (UI_PANEL panel, object data)
	{
		// base.Init runs only when no notice is active. A second call while notices are showing
		// just adds or refreshes a notice in the open panel.
		if(NotiDic.Count<=0)
		{
			base.Init (panel, data);
		}
		
		// Data must be an object array of notice text, current count and total count, in that
		// order.
		var obj = (object[])data;
		BeginDirection((string)obj[0],(int)obj[1],(int)obj[2]);
	}

	void BeginDirection(string NewText,int Count,int Total)
	{
		GameObject Obj = null;
		
		// The prefab depends on Count < Total: 3 of 5 gives a progress notice, and 5 of 5 gives a
		// completion notice.
		if(!NotiDic.ContainsKey(NewText))
		{
			// 카운트 있을 때
			if(Count < Total)
			{
				Obj = NGUITools.AddChild(RootGrid.gameObject,ProgressTextGroupObj);
			}
			else
			{
				Obj = NGUITools.AddChild(RootGrid.gameObject,CompleteTextGroupObj);
			}
			
			NotiDic.Add(NewText,Obj);
		}
		else
		{
			// 카운트 있을 때
			if(Count < Total)
			{	
				// 현재 버리는 중...
				if( NotiDic[NewText].GetComponent<DailyQuestNotificationTextGroup>().bComplete)
				{
					Destroy(NotiDic[NewText]);
					NotiDic.Remove(NewText);
					
					
					Obj = NGUITools.AddChild(RootGrid.gameObject,ProgressTextGroupObj);					
					NotiDic.Add(NewText,Obj);
				}
				else
				{
					Obj = NotiDic[NewText];
				
					// Same kind as before: the existing object is kept and all its tweens,
					// including inactive ones, restart from the beginning so the notice shows
					// again.
					UITweener[] TweenArray = Obj.GetComponentsInChildren<UITweener>(true);
					foreach(UITweener data in TweenArray)
					{
						data.enabled = true;
						data.ResetToBeginning();
					}		
				}
			}
			else
			{
				// A completion for a text still showing progress swaps the progress object for a
				// completion one.
				if( !NotiDic[NewText].GetComponent<DailyQuestNotificationTextGroup>().bComplete)
				{
					Destroy(NotiDic[NewText]);
					NotiDic.Remove(NewText);					
					
					Obj = NGUITools.AddChild(RootGrid.gameObject,CompleteTextGroupObj);					
					NotiDic.Add(NewText,Obj);					
					
					
				}
				else
				{	
					Obj = NotiDic[NewText];
					
				
					UITweener[] TweenArray = Obj.GetComponentsInChildren<UITweener>(true);
					foreach(UITweener data in TweenArray)
					{
						data.enabled = true;
						data.ResetToBeginning();
					}		
					
				}
			}
		}
		
		Obj.GetComponent<DailyQuestNotificationTextGroup>().SetTextGroup(NewText, Count, Total, ApearTime);
		// Every notice, new or reused, gets its text, counts, display time and end callback here.
		Obj.GetComponent<DailyQuestNotificationTextGroup>().EndDelegate = ApearEnd;
		
		RootGrid.repositionNow = true;		
	}

	/// <summary>
	/// strName is expected to be the notice's key text. The grid is re-laid out so the remaining
	/// notices close the gap.
	/// </summary>
	void ApearEnd(string strName)
	{
		if(NotiDic.ContainsKey(strName))
		{
			NotiDic.Remove(strName);
		}
		
		// 끝!
		if(NotiDic.Count<=0)
		{
			CloseClick();
		}
		else
		{
			// 정렬
			RootGrid.repositionNow = true;	
		}
	}
}
