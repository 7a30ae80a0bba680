/*
 * Keeps the client's copy of the mail box and gift box, sending game-server requests and handling
 * their decoded JSON replies in the Receive methods. CheckMailInfo fetches summary counts first; a
 * changed total or unread count triggers a full list fetch for that box, otherwise the cached list
 * goes back to the caller. Each request kind stores its callback in one field that the reply
 * invokes and clears, so a second request before the reply replaces the first callback. Gift lists
 * also arm a "MailTimer" that rechecks at the earliest gift date, and changes are announced
 * through the "UpdateMailInfo" and "RefreshMailList" events.
 */
using UnityEngine;
using System;	
using System.Collections.Generic;
public class MailManager{
	/// <summary>
	/// Pending list callbacks, set by CheckMailInfo or the list requests and cleared once a reply
	/// has used them.
	/// </summary>
	Action<LD.EFMailBoxList.Ack.Inbox[]> MailEndAction;
	Action<LD.EFMailBoxList.Ack.Inbox[]> GiftEndAction;

	Action ReadCallBack;
	Action DeleteMailCallBack;
	Action RewardGiftCallBack;
	
	/// <summary>
	/// ReceiveMailList replaces MailList with the reply's list object, so references held elsewhere
	/// go stale.
	/// </summary>
	public List<LD.EFMailBoxList.Ack.Inbox> MailList = new List<LD.EFMailBoxList.Ack.Inbox>();
	public List<LD.EFMailBoxList.Ack.Inbox> GiftList = new List<LD.EFMailBoxList.Ack.Inbox>();
	
	/// <summary>
	/// Counts from the last info reply, compared with the next reply to decide whether a list must
	/// be refetched.
	/// </summary>
	public LD.EFMailBoxInfo.Ack.mail mailInfo = new LD.EFMailBoxInfo.Ack.mail();
	public LD.EFMailBoxInfo.Ack.mail giftInfo = new LD.EFMailBoxInfo.Ack.mail();
	
	/// <summary>
	/// Rebuilds GiftList and re-arms "MailTimer" for the earliest gift date; gifts dated 2 hours
	/// and 30 minutes ahead give an 1800-second timer. The old timer is removed first, so an empty
	/// list leaves none running.
	/// </summary>
	void SetGiftList(LD.EFMailBoxList.Ack.Inbox[] giftArray)
	{
		GiftList.Clear ();
		GiftList.AddRange (giftArray);	
		
		GameManager.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "MailTimer");
		if (GiftList.Count > 0) {	//가장 작은 일수를 선택합니다.
			DateTime remainDate = GiftList[0].date;
			for(int i = 1; i < GiftList.Count; i++){
				if (GiftList[i].date < remainDate){					
					remainDate = GiftList[i].date;
				}
			}
			// The delay is earliest date minus server time, in seconds; when it fires,
			// CheckGiftList asks the server for fresh counts.
			GameManager.instance.timeModulator.CreateTimer((_param)=>{
				CheckGiftList();
			}, "MailTimer", (float)(remainDate - GameManager.instance.NetdataManager.GetServerTime()).TotalSeconds, false, false);
		}
	}

	void CheckGiftList()
	{
		// Passing nulls overwrites any list callbacks a caller is still waiting on.
		if (giftInfo != null) {
			CheckMailInfo(null, null);
		}
	}

	public void CheckMailInfo(Action<LD.EFMailBoxList.Ack.Inbox[]> NewMailEndAction = null, Action<LD.EFMailBoxList.Ack.Inbox[]> NewGiftEndAction = null)
    {
        LD.EFMailBoxInfo.Req req = new LD.EFMailBoxInfo.Req ();
		MailEndAction = NewMailEndAction;
		GiftEndAction = NewGiftEndAction;
        req.SetCallBack(ReceiveMailInfo);
		GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
    }

	void ReceiveMailInfo(string data)
	{
		LD.EFMailBoxInfo.Ack ack = NJson.Decode<LD.EFMailBoxInfo.Ack> (data);
		// A changed total or unread count hands the pending callback to GetMailList so it fires
		// with the new list; otherwise it gets the cached list at once. mailInfo is set first
		// because GetMailList reads its total.
		if(mailInfo.total != ack.msgBox.total || mailInfo.unReadCnt != ack.msgBox.unReadCnt) {
			mailInfo = ack.msgBox;
			GetMailList(MailEndAction);
			EventListener.TriggerEvent ("UpdateMailInfo");
		}else{
			mailInfo = ack.msgBox;
			if(MailEndAction != null){
				MailEndAction (MailList.ToArray());
			}
			MailEndAction = null;
		}
		
		// Same rule for the gift box, with giftInfo set before GetGiftList reads its total.
		if(giftInfo.total != ack.giftBox.total || giftInfo.unReadCnt != ack.giftBox.unReadCnt) {
			giftInfo = ack.giftBox;
			GetGiftList(GiftEndAction);
			EventListener.TriggerEvent ("UpdateMailInfo");
		}else{
			giftInfo = ack.giftBox;
			if(GiftEndAction != null){
				GiftEndAction (GiftList.ToArray());
			}
			GiftEndAction = null;
		}
	}
	
	/// <summary>
	/// Requests category 1 from index 1 with a count of mailInfo.total, so mailInfo must already be
	/// current.
	/// </summary>
	public void GetMailList(Action<LD.EFMailBoxList.Ack.Inbox[]> EndAction = null)
	{
		LD.EFMailBoxList.Req req = new LD.EFMailBoxList.Req ();
        req.category = 1;
		req.startIdx = 1;
		req.count = mailInfo.total;
		MailEndAction = EndAction;
        req.SetCallBack(ReceiveMailList);
		GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void ReceiveMailList(string data)
	{
		LD.EFMailBoxList.Ack ack = NJson.Decode<LD.EFMailBoxList.Ack> (data);
		MailList.Clear ();
		// Clear empties the old list object before the reference is replaced, so a holder of the
		// old list sees it empty.
		MailList = ack.items;
		if(MailEndAction != null){
			MailEndAction (MailList.ToArray());
		}
		MailEndAction = null;
	}

	public void GetGiftList(Action<LD.EFMailBoxList.Ack.Inbox[]> EndAction = null)
	{
		LD.EFMailBoxList.Req req = new LD.EFMailBoxList.Req ();
        req.category = 2;
		req.startIdx = 1;
		req.count = giftInfo.total;
		GiftEndAction = EndAction;
        req.SetCallBack(ReceiveGiftList);
		GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void ReceiveGiftList(string data)
	{
		LD.EFMailBoxList.Ack ack = NJson.Decode<LD.EFMailBoxList.Ack> (data);
		// Goes through SetGiftList so the gift timer is re-armed for the new list.
		SetGiftList (ack.items.ToArray());
		if(GiftEndAction != null){
			GiftEndAction (GiftList.ToArray());
		}
		GiftEndAction = null;
	}
	//	Category	1	Int	우편함 (Constent.ForMailBox.MAIL)
	//	Category	2	Int	선물함 (Constent.ForMailBox.GIFT)	
	//	Category	3	Int	주간보상(Constent.ForMailBox.WEEKLY)
	public LD.EFMailBoxList.Ack.Inbox GetMail(int Category, long MailIdx)
	{
		// Categories 1 and 3 both search MailList and 2 searches GiftList; any other category or
		// an unknown index returns null.
		switch(Category)
		{
			case 1:
			case 3:
			{
				for(int i = 0; i < MailList.Count; i++)
				{
					if(MailList[i].idx == MailIdx)
					{
						return MailList[i];
					}
				}
			}
			break;
			case 2:
			{
				for(int i = 0; i < GiftList.Count; i++)
				{
					if(GiftList[i].idx == MailIdx)
					{
						return GiftList[i];
					}
				}
			}
			break;
		}
		return null;
	}

	public void ReadMail(int Category, long MailIdx, Action NewReadCallBack = null)
	{
			LD.EFMailBoxRead.Req req = new LD.EFMailBoxRead.Req ();
			req.category = Category;
			req.idx = MailIdx;
			ReadCallBack = NewReadCallBack;
			req.SetCallBack (ReceiveReadMail);
			GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void ReceiveReadMail(string data)
	{
		LD.EFMailBoxRead.Ack ack = NJson.Decode<LD.EFMailBoxRead.Ack> (data);
		// Only category 1 updates local state, setting the mail's state to 2 and lowering the
		// unread count, floored at 0; other categories just run the callback and events.
		switch(ack.category)
		{
			case 1:
			{
				for(int i = 0; i < MailList.Count; i++)
				{
					if(MailList[i].idx == ack.idx)
					{
						MailList[i].state = 2;
						mailInfo.unReadCnt = Mathf.Max(0, mailInfo.unReadCnt - 1);
					}
				}
			}
			break;
		}
		if (ReadCallBack != null) {
			ReadCallBack ();
		}
		ReadCallBack = null;
		EventListener.TriggerEvent ("UpdateMailInfo");
		EventListener.TriggerEvent ("RefreshMailList", true);
	}

	/// <summary>
	/// Mail not in the local list gets its callback at once and no request is sent.
	/// </summary>
	public void DeleteMail(long MailIdx, Action NewDeleteMailCallBack = null)
	{
		DeleteMailCallBack = NewDeleteMailCallBack;
		bool bFind = false;
		for(int i = 0; i < MailList.Count; i++)
		{
			if(MailList[i].idx == MailIdx)
			{
				bFind = true;
				break;
			}
		}
		if(bFind == false)
		{
			if(DeleteMailCallBack != null)
			{
				DeleteMailCallBack();
			}
			DeleteMailCallBack = null;
			return;
		}
		LD.EFMsgBoxDel.Req req = new LD.EFMsgBoxDel.Req ();
		req.idx = MailIdx;
		req.SetCallBack (ReceiveDeleteMail);
		GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void ReceiveDeleteMail (string data)
	{
		LD.EFMsgBoxDel.Ack ack = NJson.Decode<LD.EFMsgBoxDel.Ack>(data);
		for(int i = 0; i < MailList.Count; i++)
		{
			if(MailList[i].idx == ack.idx)
			{
				MailList.RemoveAt(i);
				break;
			}
		}
		if (DeleteMailCallBack != null) {
			DeleteMailCallBack ();
		}
		DeleteMailCallBack = null;
		EventListener.TriggerEvent ("RefreshMailList", true);
	}

	/// <summary>
	/// A gift whose first item is a random select box is left out of accept-all; a gift with no
	/// items counts as eligible.
	/// </summary>
	bool IsUseAbleRewardAllGift(LD.EFMailBoxList.Ack.Inbox GiftInfo)
	{
		if (GiftInfo != null && GiftInfo.items != null && GiftInfo.items.Count > 0)
		{
			if(Util.IsRandomSelectBox(GiftInfo.items[0].type))
			{
				return false;
			}
		}
		return true;
	}
	
	public void RewardAllGift()
	{
		ReceiveAllRewardGift ();
    }

	/// <summary>
	/// Sends an accept for the first eligible gift only; its reply removes that gift and calls this
	/// again, chaining until none is left. Returns whether a request was sent.
	/// </summary>
	bool ReceiveAllRewardGift()
	{
		if (GiftList.Count > 0) {
			long findIdx = -1;
			for (int i = 0; i < GiftList.Count; i++)
			{
				if(IsUseAbleRewardAllGift(GiftList[i]))
				{
					findIdx = GiftList[i].idx; 
					break;
				}
			}
			if(findIdx == -1)
			{
				return false;
			}
			LD.EFGiftBoxAccept.Req req = new LD.EFGiftBoxAccept.Req ();
			req.idx = findIdx;
			req.SetCallBack (ReceiveAllRewardGiftCallback);
			GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
            return true;
		}
        return false;
    }
	void ReceiveAllRewardGiftCallback (string data)
	{
		LD.EFGiftBoxAccept.Ack ack = NJson.Decode<LD.EFGiftBoxAccept.Ack>(data);
		for(int i = 0; i < GiftList.Count; i++)
		{
			if(GiftList[i].idx == ack.idx)
			{
				GiftList.RemoveAt(i);
				break;
			}
		}
		GameManager.instance.NetdataManager.SetGameRewardInfo (ack.rewards, 3, 0, 0, 0);
		// RefreshMailList gets false while another accept is in flight and true after the last
		// one.
		if (ReceiveAllRewardGift ()) {			
			EventListener.TriggerEvent ("RefreshMailList", false);
		} else {
			EventListener.TriggerEvent ("RefreshMailList", true);
		}
	}
	/// <summary>
	/// A gift not in GiftList gets its callback at once and no request is sent.
	/// </summary>
	public void RewardGift(long MailIdx, int RewardIdx = 0, Action NewRewardGiftCallBack = null)
	{
		RewardGiftCallBack = NewRewardGiftCallBack;
		bool bFind = false;
		for(int i = 0; i < GiftList.Count; i++)
		{
			if(GiftList[i].idx == MailIdx)
			{
				bFind = true;
				break;
			}
		}
		if(bFind == false)
		{
			if(RewardGiftCallBack != null)
			{
				RewardGiftCallBack();
			}
			RewardGiftCallBack = null;
			return;
		}
		LD.EFGiftBoxAccept.Req req = new LD.EFGiftBoxAccept.Req ();
		req.idx = MailIdx;
		req.rewardIdx = RewardIdx;
		req.SetCallBack (ReceiveRewardGift);
		GameManager.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void ReceiveRewardGift (string data)
	{
		LD.EFGiftBoxAccept.Ack ack = NJson.Decode<LD.EFGiftBoxAccept.Ack>(data);
		// The callback runs before the gift is removed and before reward info is set.
		if (RewardGiftCallBack != null) {
			RewardGiftCallBack ();
		}
		RewardGiftCallBack = null;

		// The gift is looked up before it is removed from GiftList, because the reward info needs
		// its items.
		LD.EFMailBoxList.Ack.Inbox gift = GetMail(2, ack.idx);
		// A random select box gift passes 3 and its first item's type to SetGameRewardInfo instead
		// of the two zeros.
		if (gift != null && gift.items != null && gift.items.Count > 0 && Util.IsRandomSelectBox(gift.items[0].type))
		{
			GameManager.instance.NetdataManager.SetGameRewardInfo (ack.rewards, 3, 0, 3, gift.items[0].type);
		}
		else
		{
			GameManager.instance.NetdataManager.SetGameRewardInfo (ack.rewards, 3, 0, 0, 0);
		}
		if (gift != null) {
			GiftList.Remove (gift);
		}
		EventListener.TriggerEvent ("RefreshMailList", true);
	}

	//1 - 우편만 2 - 선물만
	public int NewMailCount(int mailType = 0)
	{
		// Mail counts only unread messages while gifts count every gift held; the default sums
		// both, so 2 unread mails and 3 gifts give 5.
		switch (mailType) {
		case 1:
			return mailInfo.unReadCnt;
		case 2:
			return giftInfo.total;
		default:
			return mailInfo.unReadCnt + giftInfo.total;
		}
	}
}
