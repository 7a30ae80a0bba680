/*
 * Runs the chat window: four tabs (all, normal, clan, system) each show a copy of the matching
 * ChatManager list in a recycled wrap list with the newest message on top. An input line sends
 * text through ChatManager on the chosen channel type. RecvMessage is registered as an event in
 * Init and removed in Destroy, so new messages refresh the list while the panel is open.
 * bFocusLatest records whether the newest message is in view; if it is not, new messages show a
 * popup instead of moving the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChatPanel : BasePanel {
	enum TAB : int
	{
		ALL = 0,
		NORMAL,
		CLAN,
		SYSTEM,
		MAX
	}

    public GameObject[] tabButton = new GameObject[(int)TAB.MAX];
    public GameObject ChangeChannelGroup;

    public GameObject chatPref;
    public GameObject chatListRoot;
    EFUIWrapContent chatWrapContent;
    public UIScrollView chatScrollView;
    public GameObject chatTypeButton;
    public GameObject[] chatTypeGroup;

    public UILabel channelLabel;

    public GameObject inputGroup;
    public UIInput ChatInput;
    public UIInput ChannelIDInput;
    TAB curTab;

    /// <summary>
    /// The list scrolls only when it holds more than this many messages.
    /// </summary>
    int minViewChatListCount = 12;
    /// <summary>
    /// Number of pooled rows created for the chat list.
    /// </summary>
    int minChatListCount = 15;

	public List<object> messageList = new List<object>();

    /// <summary>
    /// True while the newest message is in view; new messages then reset the list to the top
    /// instead of showing the latest-message popup.
    /// </summary>
    bool bFocusLatest = true;
	public GameObject LatestMessageGroup;
	public GameObject LatestMeesageButton;
	public UILabel LatestNickLabel; 
	public UILabel LatestMessageLabel; 

    public override void Init(UI_PANEL panel, object data) {
        base.Init(panel, data);
		LatestMessageGroup.SetActive(false);

        chatWrapContent = chatListRoot.GetComponent<EFUIWrapContent>();

        // Each channel-type button gets, once, a disabled bounce tween from the type button's
        // height to its laid-out position, and a UIPlayTween on the type button toggles it, which
        // turns the group into a dropdown.
        for (int i = 0; i < chatTypeGroup.Length; i++) {
            if (chatTypeGroup[i].GetComponent<TweenPosition>() == null) {
            UIPlayTween optionUIPlayTween = chatTypeButton.AddComponent<UIPlayTween>();
            optionUIPlayTween.playDirection = AnimationOrTween.Direction.Toggle;
            optionUIPlayTween.tweenTarget = chatTypeGroup[i];

            TweenPosition optionTweenPosition = chatTypeGroup[i].AddComponent<TweenPosition>();
            optionTweenPosition.to = chatTypeGroup[i].transform.localPosition;
            optionTweenPosition.from = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x,
															chatTypeButton.transform.localPosition.y, chatTypeGroup[i].transform.localPosition.z);
            optionTweenPosition.method = UITweener.Method.BounceOut;
            optionTweenPosition.duration = 0.4f;
            optionTweenPosition.enabled = false;
            }

            // Starts every group collapsed at the type button's height, which is its parent's y
            // plus its own.
            chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x,
																		chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y,
																		chatTypeGroup[i].transform.localPosition.z);
        }

		// Rows and the item callback are set up only the first time, when the list root is still
		// empty.
		if (chatListRoot.transform.childCount == 0) {
            for (int i = 0; i < minChatListCount; i ++) {
                NGUITools.AddChild(chatListRoot, chatPref);
            }

            chatWrapContent.onInitializeItem = OnInitializeItem;
        }


		// The clan tab is clickable only for a clan member whose grade is not the waiting grade.
		if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0
			&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)LD.Clan.eMemGrade.eGRD_WAIT
			&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)LD.Clan.eMemGrade.eGRD_WAIT){
			tabButton[2].gameObject.collider.collider.enabled = true;
		}else{
			tabButton[2].gameObject.collider.collider.enabled = false;
		}

		SetCurTab(curTab);
		
        CheckGuildTabNewLabel();

        EventListener.RegistEvent(SetChannelID);
		EventListener.RegistEvent(RecvMessage);

        // Keeps the channel-change group drawn above the chat panel.
        ChangeChannelGroup.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 10;

        SetChannelID();

        chatScrollView.onDragStarted = DragStart;
        // DragStart and SpringEnd keep bFocusLatest in step with what the user is viewing.
        chatScrollView.onStoppedMoving = SpringEnd;		
	}

	public void LatestMessageEnd()
	{
		LatestMessageGroup.SetActive(false);
	}

	public void SelectLatestButton()
	{
		bFocusLatest = true;
		LatestMessageGroup.SetActive(false);
		// Resetting the clipping scrolls back to the newest message.
		chatWrapContent.ResetClipping();
	}

    void DragStart() {
        bFocusLatest = false;
    }

    void SpringEnd() {        
        // Waits until the scroll has fully stopped.
        if (chatScrollView.currentMomentum != Vector3.zero)
            return;

		bool haveTop = false;
		// The row with realIndex 0 holds the newest message, so focus counts as latest only when
		// that row is among the current rows.
		for(int i = 0; i < chatListRoot.transform.childCount; i++){
			if(chatWrapContent.GetRealindex(chatListRoot.transform.GetChild(i)) == 0){
				haveTop = true;
				break;
			}
		}
		bFocusLatest = haveTop;
    }

	void SetChannelID() {
        channelLabel.text = Singleton<GameManager>.instance.ChatManager.ChannelID.ToString();
		ChannelIDInput.value = Singleton<GameManager>.instance.ChatManager.ChannelID.ToString();
	}

	void SetCurTab(TAB tab)
	{
		curTab = tab;
        // Changing tab always jumps back to the newest message.
        bFocusLatest = true;
		LatestMessageGroup.SetActive(false);
		
		switch(curTab)
		{	
			// Only the all tab lets the player pick the channel type, and it restores the type
			// last set in ChatManager; every tab collapses the type dropdown.
			case TAB.ALL:
				inputGroup.gameObject.SetActive(true);
		        chatTypeButton.GetComponent<UIButton>().isEnabled = true;

		        for (int i = 0; i < chatTypeGroup.Length; i++) {
					chatTypeGroup[i].GetComponent<UIButton>().isEnabled = true;
		            chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x
																				,chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y
																				,chatTypeGroup[i].transform.localPosition.z);
		        }
				SetChannelType(Singleton<GameManager>.instance.ChatManager.SendChatType);				
				break;
			case TAB.NORMAL:
				inputGroup.gameObject.SetActive(true);
		        chatTypeButton.GetComponent<UIButton>().isEnabled = false;
				
				for (int i = 0; i < chatTypeGroup.Length; i++) {				
					chatTypeGroup[i].GetComponent<UIButton>().isEnabled = false;
					chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x
																				,chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y
																				,chatTypeGroup[i].transform.localPosition.z);
				}
				
				// The normal tab fixes the send type to 1 and the clan tab fixes it to 2, the same
				// type numbers that SelectChannelType accepts.
				SetChannelType(1);
		        break;
		    case TAB.CLAN:
				inputGroup.gameObject.SetActive(true);
		        chatTypeButton.GetComponent<UIButton>().isEnabled = false;
				
				for (int i = 0; i < chatTypeGroup.Length; i++) {
					chatTypeGroup[i].GetComponent<UIButton>().isEnabled = false;
					chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x
																				,chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y
																				,chatTypeGroup[i].transform.localPosition.z);
				}
				
				SetChannelType(2);
				// Opening the clan tab clears the unread flag, removes the tab badge and raises
				// UpdateChatInfo.
				Singleton<GameManager>.instance.ChatManager.newGuildChat = false;
				CheckGuildTabNewLabel();
				EventListener.TriggerEvent("UpdateChatInfo");

	            break;
			case TAB.SYSTEM:
				// The system tab is read-only, so its input is hidden.
				inputGroup.gameObject.SetActive(false);
				break;
		}
		
		RecvMessage();
	}

    void RecvMessage() {
		switch(curTab)
		{		
			case TAB.ALL:
				// Each case copies the manager's list, so this panel's list changes only on the
				// next RecvMessage.
				messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageAllList);
				break;
			case TAB.NORMAL:
				messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageNormalList);
				break;
		    case TAB.CLAN:
				messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageClanList);
	            break;
			case TAB.SYSTEM:
				messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageSystemList);
				break;
			default:
				messageList.Clear();
				break;
		}
		
		chatWrapContent.SetMinMaxIndex(messageList.Count);
        
        // When the user has scrolled away, the list keeps its position and the popup shows the
        // sender and text of the last message instead.
        if (bFocusLatest) {
            chatWrapContent.UpdateChildren();
            chatWrapContent.ResetClipping();
        }
        else
		{
			LatestMessageGroup.SetActive(true);
			LatestMeesageButton.GetComponent<TweenPosition>().ResetToBeginning();
			LatestMeesageButton.GetComponent<TweenPosition>().enabled = true;
			LatestNickLabel.text = Util.GetChatNickMessage(messageList[messageList.Count - 1]);
			LatestMessageLabel.text = Util.GetEncodingChatMessage(messageList[messageList.Count - 1]);
		}
		
        chatScrollView.enabled = messageList.Count > minViewChatListCount;
	}

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        realIndex = Mathf.Abs(realIndex);	// the vertical list counts its rows 0, -1, -2 … downwards
        if (realIndex < messageList.Count) {
            // The index counts back from the end, so realIndex 0 is the newest message; for
            // example, with 20 messages realIndex -2 shows messageList[17].
            go.GetComponent<Common_ChatLabel>().SetChat(messageList[messageList.Count - 1 - realIndex]);
			// The raw message is also kept on the row's ExtraObjectScript, and cleared for empty
			// rows.
			go.GetComponent<ExtraObjectScript>().data = messageList[messageList.Count - 1 - realIndex];
        }
        else {
            go.GetComponent<Common_ChatLabel>().SetEmtpy();
			go.GetComponent<ExtraObjectScript>().data = null;
        }

		// Deactivating and then reactivating the row makes its OnDisable and OnEnable handlers run
		// again with the new content.
		go.SetActive(false);
		go.SetActive(true);
    }

    void Update() {
        // Either Enter key sends the input while the panel is active.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
            SelectSend();
        }
    }

    public void SetChatType(int chatType) {
        SetChannelType(chatType);
		inputGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tab buttons must be named with their TAB number, 0 to 3.
    /// </summary>
    public void SelectTab(GameObject go) {
        SetCurTab((TAB)int.Parse(go.name));
    }

	public void SelectSend() {
		if (ChatInput.value != string.Empty) {
            // Text longer than CHAT_LENGTH_MAX is cut to that length (a limit of 100 keeps the
            // first 100 of 130 characters); prohibited words are then filtered before sending, and
            // the field is cleared.
            if (ChatInput.value.Length > TableManager.GetFixCByParameter("CHAT_LENGTH_MAX").Value)
            {
                ChatInput.value = ChatInput.value.Substring(0, (int)TableManager.GetFixCByParameter("CHAT_LENGTH_MAX").Value);
            }

            Singleton<GameManager>.instance.ChatManager.SendEFChannelMessage(TableManager.ParseProhibitByApply(ChatInput.value, PROHIBIT.PROHIBIT_CHAT));
            ChatInput.value = string.Empty;
		}
	}

    public void SelectChangeChannel() {
        // A request is sent only for a non-empty ID that differs from the current channel. An
        // empty field is refilled with the current channel, and an unchanged one does nothing.
        if (ChannelIDInput.value != string.Empty && ChannelIDInput.value != Singleton<GameManager>.instance.ChatManager.ChannelID.ToString()) {
            Singleton<GameManager>.instance.ChatManager.SendEFChangeChannel(ChannelIDInput.value);
        }
		else if(string.IsNullOrEmpty(ChannelIDInput.value)){
			ChannelIDInput.value = Singleton<GameManager>.instance.ChatManager.ChannelID.ToString();
		}
    }

    public void SelectChannelType(GameObject go) {
        // Simulates a click on the type button, which toggles the dropdown closed.
        chatTypeButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

        // The button name is its channel type. Type 1 is always accepted, and type 2 only for a
        // clan member not in the waiting grade; any other choice just closes the dropdown.
        if(int.Parse(go.name) == 1 
           || ((int.Parse(go.name) == 2)
				&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0
				&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)LD.Clan.eMemGrade.eGRD_WAIT
				&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != (int)LD.Clan.eMemGrade.eGRD_WAIT))
		{
			SetChannelType(int.Parse(go.name));
		}
    }

    public void SetChannelType(int type) {
        Singleton<GameManager>.instance.ChatManager.SetSendChatType(type);
        UpdateChannelTypeButton(type);
    }

    void UpdateChannelTypeButton(int type) {
        chatTypeButton.GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(type);
        chatTypeButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(type);
        // UI text keys are offset by 3 from the type, so type 1 reads Chatting_UI_4.
        chatTypeButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Chatting_UI_" + (type + 3).ToString());

        UpdateChannelTypeGroupButton(type);
    }

    void UpdateChannelTypeGroupButton(int currentType) {
        int tempType = 0;

        // Gives the dropdown buttons the types from 1 upward, skipping the current one. With
        // current type 2 and two buttons they get 1 and 3, and with current type 1 they get 2 and
        // 3. Each button's name is set to its type for SelectChannelType.
        for (int i = 0; i < chatTypeGroup.Length; i++) {            
            if (tempType + 1 == currentType) {
                tempType += 2;
            }
            else {
                tempType++;
            }

			chatTypeGroup[i].name = tempType.ToString();
            chatTypeGroup[i].GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(tempType);
            chatTypeGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(tempType);
            chatTypeGroup[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Chatting_UI_" + (tempType + 3).ToString());
        }
    }

	void CheckGuildTabNewLabel()
	{
       if(Singleton<GameManager>.instance.ChatManager.newGuildChat){
			// Shows the new-message badge on the clan tab while ChatManager reports unread clan
			// chat, and removes it otherwise.
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[2], 1f, -60, 20);	
		}else{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[2]);
		}
	}

	public override void Destroy ()
	{
		base.Destroy ();
		// Unregisters the handlers added in Init so they stop firing once the panel is gone.
		EventListener.RemoveEvent(SetChannelID);
		EventListener.RemoveEvent(RecvMessage);
	}

    public override void OnEscape() {
        CloseClick();
    }
}
