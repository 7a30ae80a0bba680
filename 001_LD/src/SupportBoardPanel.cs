/*
 * Shows one character's profile (name with level, type, attribute, position, range type, battle
 * point and a 3D model) next to a guest book for that character, and lets the player post to it.
 * Init fills the profile from the table row passed as data and from the player's own copy in
 * NetdataManager, then opens the best tab. Each tab clears listRoot, sends a guest-book request
 * keyed by Evolution_Group_Index, and rebuilds the list in its callback through SetBookList.
 * Posting takes two round trips: a key request to the game server, then the write to the
 * guest-book server, after which the lately tab is reloaded. The callbacks share curState,
 * lastCheck and scollRepositionCheck to decide the scroll reset and the trailing list item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SupportBoardPanel : BasePanel
{
	public UILabel CharacterName;
	public UISprite Type;
	public UILabel TypeValue;
	public UISprite Attridute;
	public UILabel AttriduteValue;
	public UISprite Position;
	public UILabel PositionValue;
	public UISprite RangeType;
	public UILabel RangeTypeValue;

	public UILabel BattlePointLabel;

	public GameObject Character3DRoot;
	public GameObject Character3DPrefab;

	public GameObject bestButtonBackground;
	public GameObject latelyButtonBackground;

	public GameObject listRoot;
	public GameObject listItem;
	public UIPanel bg;
	public UIInput ChatInput;

	/// <summary>
	/// Table row taken from Init's data; its Evolution_Group_Index keys every guest-book request
	/// and the server character lookup.
	/// </summary>
	private LDCharacterProperty charData;

	/// <summary>
	/// Passed to the trailing item in SetBookList. The best callback sets it true, and so does a
	/// lately page shorter than BBS_NEW_VIEW; it is set false when the lately tab reopens from the
	/// start.
	/// </summary>
	private bool lastCheck = false;

	/// <summary>
	/// When true, SetBookList resets the scroll view. The callbacks set it true only when the shown
	/// tab changes, so paging within a tab keeps the scroll position.
	/// </summary>
	private bool scollRepositionCheck = false;

	public STATE curState = STATE.BEST;

	/// <summary>
	/// Accumulates lately pages across MoreBook calls; it is cleared only when SelectLatelyTap
	/// starts over with seqNo 0.
	/// </summary>
	private List<LD.GuestBook> latelyList = new List<LD.GuestBook>();
	
	public enum STATE
	{
		BEST,
		LATELY
	}
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		charData = (LDCharacterProperty) data;
		
		// Puts the backdrop one depth below the asset panel so that panel draws over it.
		bg.depth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - 1;
		
		// A null server character or a grade of 0 counts as not owned: the model, the name's level
		// and the battle point then fall back to Start_Grade and level 1.
		LD.Character netCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index);
		
		GameObject go = NGUITools.AddChild(Character3DRoot, Character3DPrefab);
		Common_3dCharacter chara = go.GetComponent<Common_3dCharacter>();
		chara.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, netCharData == null || netCharData.grade == 0 ? charData.Start_Grade : netCharData.grade,0,null, null);
		
		
		if (netCharData == null || netCharData.grade == 0)
		{
			CharacterName.text = Util.GetCharacterName(charData) + " " + TableManager.ParseUICode("Acc_Level_Up_3") + "1";
		}
		else
		{
			CharacterName.text = Util.GetCharacterName(charData) + " " + TableManager.ParseUICode("Acc_Level_Up_3") + netCharData.level;
		}
		
		Type.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE) charData.Hero);
		TypeValue.text = Util.GetCharacterTypeString((CHARACTER_TYPE) charData.Hero);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE) charData.Attribute));
		AttriduteValue.text = Util.GetAttriduteString((ATTRIBUTE) charData.Attribute);
		
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION) charData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION) charData.Position);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(RangeType, Util.GetCharacterRangeTypeSpriteName(charData.TypeID));
		RangeTypeValue.text = Util.GetCharacterRangeTypeString(charData.TypeID);
		
		if (netCharData == null || netCharData.grade == 0)
		{
			// Builds a level-1 character at Start_Grade with itemAdvance 1, so the battle point
			// shows the starting strength.
			LD.Character startCharacter = new LD.Character();
			startCharacter.charGrp = charData.Evolution_Group_Index;
			startCharacter.grade = charData.Start_Grade;
			startCharacter.level = 1;
			startCharacter.itemAdvance = 1;
			LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charData, startCharacter);
			BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(startCharacter, charData, statInfo, null).ToString();
		}
		else
		{
			LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charData, netCharData);
			BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(netCharData, charData, statInfo, null).ToString();
		}
		
		SelectBestTap();

	}

	void Update()
	{
		// Either Enter key posts the message through the same checks as MessageWrite.
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			MessageWrite();
		}
	}

	public void OnSubmit()
	{
		// Caps the input at 150 characters; for example, 160 typed characters keep only the first
		// 150.
		if(ChatInput.value.Length > 150)
		{
			ChatInput.value = ChatInput.value.Substring(0, 150);
		}
	}

	public void CheckInput()
	{

	}

	public void MessageWrite()
	{
		// Needs at least two characters. Empty or single-character input shows the Bbs_Text_Error
		// popup instead of sending.
		if (ChatInput.value != string.Empty && ChatInput.value.Length > 1)
		{
			GetKey();
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Bbs_Text_Error");
		}
	}

	#region 게시판 작성
	private void GetKey()
	{
		LD.EFGuestBookGetKey.Req gkReq = new LD.EFGuestBookGetKey.Req();
		gkReq.SetCallBack(GetKeyAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, gkReq);
	}

	private void GetKeyAck(string data)
	{
		LD.EFGuestBookGetKey.Ack gkAck = NJson.Decode<LD.EFGuestBookGetKey.Ack>(data);
		// The write can only go out once the key has arrived, so it is sent from this callback
		// with the returned authKey.
		SendGuestBookWrite(gkAck.authKey);
	}
	
	private void SendGuestBookWrite(string key)
	{
		LD.EFGuestBookWrite.Req gwReq = new LD.EFGuestBookWrite.Req();
		gwReq.authKey = key;
		gwReq.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		gwReq.charGrp = charData.Evolution_Group_Index;
		gwReq.level = Singleton<GameManager>.instance.NetdataManager.GetAccLevel();
		// The message text goes through ParseProhibitByApply before it is sent.
		gwReq.context = TableManager.ParseProhibitByApply(ChatInput.value, 4);
		gwReq.SetCallBack(SendGuestBookWriteAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, gwReq);
		// The input is cleared as soon as the request is sent, without waiting for the reply.
		ChatInput.value = string.Empty;
	}
	
	private void SendGuestBookWriteAck(string data)
	{
		// Setting BEST before loading the lately tab makes GuestBookListAck see a tab change, so
		// it resets the scroll position.
		curState = STATE.BEST;
		SelectLatelyTap();

	}
	#endregion
	
	#region 게시판 갱신
	private void SetBookList(List<LD.GuestBook> bookList)
	{
		// Runs one past the end: index bookList.Count adds a trailing item set through SetEmpty.
		// Three books build four items, and an empty list builds only the trailing one.
		for (int i = 0; i <= bookList.Count; i++)
		{

			GameObject go = NGUITools.AddChild(listRoot, listItem);
			
			
			if (i == bookList.Count)
			{
				go.GetComponent<SupportBoardListItem>().SetEmpty(lastCheck);
			}
			else
			{
				go.GetComponent<SupportBoardListItem>().Set(bookList[i], charData.Evolution_Group_Index);
			}
		}
		// Items are added here without clearing, so every caller removes listRoot's children
		// first.
		listRoot.GetComponent<UITable>().Reposition();

		if(scollRepositionCheck == true)
		{
			listRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	public void DelecteBook(long seqNo)
	{
		// In the best tab the list is reloaded from the server instead of being edited locally.
		if (curState == STATE.BEST)
		{
			SelectBestTap();
			return;
		}

		foreach(LD.GuestBook temp in latelyList)
		{
			if(temp.seqNo == seqNo)
			{
				// The return right after this removal stops the foreach from continuing over the
				// changed list.
				latelyList.Remove(temp);

				if (listRoot.transform.childCount > 0)
				{
					NGUITools.RemoveAllChild(listRoot);
				}

				SetBookList(latelyList);

				return;
			}
		}
	}
	#endregion

	public void MoreBook()
	{
		// Asks for the next lately page using the seqNo of the last loaded entry, so at least one
		// entry must already be loaded.
		SelectLatelyTap(latelyList[latelyList.Count - 1].seqNo);
	}

	#region 베스트 조회
	public void SelectBestTap()
	{
		if (listRoot.transform.childCount > 0)
		{
			NGUITools.RemoveAllChild(listRoot);
		}
		
		bestButtonBackground.SetActive(true);
		latelyButtonBackground.SetActive(false);
		
		LD.EFGuestBookBestList.Req bestReq = new LD.EFGuestBookBestList.Req();
		bestReq.charGrp = charData.Evolution_Group_Index;
		bestReq.SetCallBack(GuestBookBestListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, bestReq);
	}


	private void GuestBookBestListAck(string data)
	{
		LD.EFGuestBookBestList.Ack bestAck = NJson.Decode<LD.EFGuestBookBestList.Ack>(data);
		// scollRepositionCheck becomes true only when arriving from the lately tab.
		if (curState == STATE.BEST)
		{
			scollRepositionCheck = false;
		}
		
		if (curState != STATE.BEST)
		{
			scollRepositionCheck = true;
		}
		
		// The best list is never paged here, so the trailing item always receives lastCheck true.
		lastCheck = true;
		curState = STATE.BEST;
		
		SetBookList(bestAck.best);
	}
	#endregion
	
	#region 최근 조회
	public void SelectLatelyTap(long seqNo = 0)
	{
		if (listRoot.transform.childCount > 0)
		{
			NGUITools.RemoveAllChild(listRoot);
		}
		
		// seqNo 0 means the tab is opened fresh: earlier pages and lastCheck are reset and the tab
		// buttons switch. Any other value fetches a page that the callback appends.
		if (seqNo == 0)
		{
			latelyList.Clear();
			lastCheck = false;
			bestButtonBackground.SetActive(false);
			latelyButtonBackground.SetActive(true);
		}
		
		LD.EFGuestBookList.Req latelyReq = new LD.EFGuestBookList.Req();
		latelyReq.charGrp = charData.Evolution_Group_Index;
		latelyReq.seqNo = seqNo;
		// The page size comes from the BBS_NEW_VIEW fixed parameter, and GuestBookListAck compares
		// the reply against the same value.
		latelyReq.count = (int) TableManager.GetFixCByParameter("BBS_NEW_VIEW").Value;
		latelyReq.SetCallBack(GuestBookListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, latelyReq);
	}
	
	private void GuestBookListAck(string data)
	{
		LD.EFGuestBookList.Ack latelyAck = NJson.Decode<LD.EFGuestBookList.Ack>(data);

		// A short page marks the end. For example, 7 books when BBS_NEW_VIEW is 10 sets lastCheck;
		// a full page leaves lastCheck unchanged.
		if(latelyAck.books.Count == 0 || latelyAck.books.Count < (int) TableManager.GetFixCByParameter("BBS_NEW_VIEW").Value)
		{
			lastCheck = true;
		}

		if (curState == STATE.LATELY)
		{
			scollRepositionCheck = false;
		}
		
		if (curState != STATE.LATELY)
		{
			scollRepositionCheck = true;
		}

		curState = STATE.LATELY;
		// The new page is appended and the whole accumulated list is rebuilt, because
		// SelectLatelyTap cleared listRoot before sending the request.
		latelyList.AddRange(latelyAck.books.ToArray());
		SetBookList(latelyList);
	}
	#endregion


	public override void OnEscape()
	{
		// Escape closes the panel.
		CloseClick();
	}

}
