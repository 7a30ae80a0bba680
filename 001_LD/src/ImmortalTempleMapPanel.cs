/*
 * Shows the immortal temple map: one tab per element, an enter button whose label and action
 * follow the selected element's state, the remaining entry count with its VIP bonus, and a
 * countdown to the next server reset. Init wires the buttons and tabs and selects the first
 * element the player may join, or none, in which case only the effect is tinted red.
 * SetImmortalTemple then refreshes the tabs, the counts and the enter button. curTab is the shared
 * state: every enter, retry and detail action maps it to a stage order through GetStageOrderByTAB.
 * Entering either asks the server for an in-progress run's detail and offers to continue it, or
 * stores dungeon 1101 and the chosen stage in the game data manager and opens team setup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary> 불멸의 영웅 묘비 지도 팝업 - 2014.07.15. </summary>
public class ImmortalTempleMapPanel : BasePanel {
	
	/// <summary>
	/// The order matches both the toggle indices and the numeric toggle names that
	/// SelectAttributeTab parses. It differs from the stage-order numbers sent to the server.
	/// </summary>
	public enum TAB{ ERATH=0, WARTER, FIRE, WIND, }
	private TAB curTab;
	
	public List<UIToggle>			tapGroupList = new List<UIToggle>();
	public GameObject rankButton;
	public GameObject enterButton;
	public UILabel enterCountLabel;
	public UISprite verticalEffSprite;
	public UILabel vipLabel;
	
	public UILabel resetTimeLabel;
	private float LastUpdateTime;
	
	void Update() {
		if(Time.time - LastUpdateTime > 1.0f) {
			LastUpdateTime = Time.time;
			if(null != Singleton<GameManager>.instance && null != Singleton<GameManager>.instance.NetworkManager && null != Singleton<GameManager>.instance.NetworkManager.networkMessenger) {
				// Runs the reset check before reading the reset date, so the countdown uses the
				// current date. The remaining time is the reset date plus one day minus the server
				// time.
				Singleton<GameManager>.instance.NetworkManager.CheckResetDate();
				TimeSpan ts = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
				resetTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_33", false), ts.Hours, ts.Minutes, ts.Seconds);
			}
		}
	}
	
	public override void Init(UI_PANEL panel, object data = null) {
		base.Init(panel, data);
		
		UIEventListener.Get(rankButton).onClick = RankButtonClick;
		UIEventListener.Get(enterButton).onClick = EnterButtonClick;
		
		// 탭 초기화.
		for(int i=0; i<tapGroupList.Count; i++) {
			UIEventListener.Get(tapGroupList[i].gameObject).onClick = SelectAttributeTab;
		}
		
		for(int i=0; i<tapGroupList.Count; i++) {
			// The first joinable element in list order is selected. If none is joinable, the last
			// pass calls SelectAttributeTab(null). With an empty list neither happens, and curTab
			// keeps its default, ERATH.
			if(Singleton<GameManager>.instance.NetdataManager.IsJoinAbleImmortal(GetStageOrderByTAB((TAB)i))) {
				SelectAttributeTab(tapGroupList[i].gameObject);
				break;
			}
			if(i==tapGroupList.Count-1) {
				SelectAttributeTab(null);
			}
		}
		
		SetImmortalTemple();
	}
	
	private void SelectAttributeTab(GameObject go) {
		
		for(int i=0; i<tapGroupList.Count; i++) {
			tapGroupList[i].transform.FindChild("OutLineGroup").gameObject.SetActive(false);
		}
		
		// With no selectable tab, the outlines are cleared and the effect turns red, but curTab
		// and the enter button are left as they are; SetImmortalTemple refreshes the button right
		// after Init.
		if(null == go) {
			verticalEffSprite.color = Variable.GetColor(255, 24, 0);
			return;
		}
		go.GetComponent<UIToggle>().Set(true);
		go.transform.FindChild("OutLineGroup").gameObject.SetActive(true);
		// SetTab must run before SetEnterButton, because the button state is read from curTab. The
		// name must parse as 0 to 3.
		SetTab(int.Parse(go.name));
		SetEnterButton();
	}
	
	private void SetTab(int tabNum) {
		curTab = (TAB)tabNum;
		switch(curTab) {
		case TAB.FIRE:
			verticalEffSprite.color = Variable.GetColor(255, 24, 0);
			break;
		case TAB.WIND:
			verticalEffSprite.color = Variable.GetColor(0, 255, 228);
			break;
		case TAB.ERATH:
			verticalEffSprite.color = Variable.GetColor(255, 142, 0);
			break;
		case TAB.WARTER:
			verticalEffSprite.color = Variable.GetColor(0, 153, 255);
			break;
		}
	}
	
	private void SetTabGroup() {
		// Colours are set by list index, so the list needs at least four toggles, ordered earth,
		// water, fire, wind as in TAB.
		tapGroupList[2].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 93, 61, 255);
		tapGroupList[3].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(56, 255, 234, 255);
		tapGroupList[0].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 153, 54, 255);
		tapGroupList[1].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(94, 155, 255, 255);
		
		for(int i=0; i<tapGroupList.Count; i++) {
			// The stage order doubles as the ATTRIBUTE value here; for example, WARTER gives 2 for
			// both.
			tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = Util.GetAttriduteString((ATTRIBUTE)GetStageOrderByAttribute((TAB)i))+TableManager.ParseUICode("Hero_UI_51");
			
			tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 1.0f;
			
			tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(true);
			tapGroupList[i].transform.FindChild("SelectLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Training_UI_6");
			tapGroupList[i].transform.FindChild("IngState").gameObject.SetActive(false);
			
			// States are checked in priority order: re-entry purchasable, re-entry allowed, not
			// joinable (click disabled and greyed out), then in progress. A joinable element that
			// is not in progress keeps the default select text set above.
			if(Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(GetStageOrderByTAB((TAB)i))) {
				tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.7f;
				tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 255, 255, 255);
				tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1")+" "+TableManager.ParseUICode("Immortal_UI_8");
				tapGroupList[i].transform.FindChild("SelectLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_29");
			} else if(Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(GetStageOrderByTAB((TAB)i))) {
				tapGroupList[i].transform.FindChild("SelectLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_28");
			} else if(!Singleton<GameManager>.instance.NetdataManager.IsJoinAbleImmortal(GetStageOrderByTAB((TAB)i))) {
				tapGroupList[i].collider.enabled = false;
				tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.7f;
				tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 255, 255, 255);
				tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1")+" "+TableManager.ParseUICode("Immortal_UI_8");
				tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(false);
			} else if(Singleton<GameManager>.instance.NetdataManager.IsImmortalStateING(GetStageOrderByTAB((TAB)i))) {
				tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(false);
				tapGroupList[i].transform.FindChild("IngState").gameObject.SetActive(true);
			}
			
		}
	}
	
	private void SetImmortalTemple() {
		
		SetTabGroup();
		
		RowDataContainer.VIP.DataSegment vipData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
		int enterAbleCount = Singleton<GameManager>.instance.NetdataManager.GetImmortalEnterAbleCount();
		// The VIP bonus is the VIP entry total minus the base count. For example, a VIP total of 5
		// with a base of 3 shows the remaining count followed by "(3+2)" in NGUI colour markup.
		// With no bonus, only the remaining count is shown.
		int vipEnterCount = vipData.Immortal_Count - Singleton<GameManager>.instance.NetdataManager.GetImmortalBaseEnterCount();
		
		if(vipEnterCount == 0) {
			enterCountLabel.text = TableManager.ParseUICode("Immortal_UI_2")+enterAbleCount;
		} else {
			enterCountLabel.text = TableManager.ParseUICode("Immortal_UI_2")+enterAbleCount+" /[D666FF]("+Singleton<GameManager>.instance.NetdataManager.GetImmortalBaseEnterCount()+"+"+vipEnterCount+")[-]";
		}
		
		vipLabel.text = Variable.GetString(new string[]{
			TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_3", false), vipData.VIP_Grade_Name, vipEnterCount.ToString()),
			"\n* ",
			TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_31", false), vipData.VIP_Grade_Name, vipData.Immortal_ReEnter.ToString())});
		
		SetEnterButton();
	}
	
	private void SetEnterButton() {
		int stageOrder = GetStageOrderByTAB(curTab);
		
		// The button is re-enabled first, so a disabled state left by the zero-entry branch does
		// not carry over when the player switches to another element.
		enterButton.collider.enabled = true;
		enterButton.GetComponent<UIButton>().EnableColor(true);
		// The branch order matches the tab labels. A purchasable retry routes the click to
		// RetryBuyClick, and the other enabled branches route it to EnterButtonClick. When no
		// entries remain, the button is disabled and its old handler is left in place.
		if(Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(stageOrder)) {
			enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_28");
			UIEventListener.Get(enterButton).onClick = RetryBuyClick;
		} else if(Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(stageOrder)) {
			enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_28");
			UIEventListener.Get(enterButton).onClick = EnterButtonClick;
		} else if(Singleton<GameManager>.instance.NetdataManager.IsImmortalStateING(stageOrder)) {
			enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1");
			UIEventListener.Get(enterButton).onClick = EnterButtonClick;
		} else if(Singleton<GameManager>.instance.NetdataManager.GetImmortalEnterAbleCount() == 0) {
			enterButton.collider.enabled = false;
			enterButton.GetComponent<UIButton>().EnableColor(false);
			enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Battle_UI_7");
		} else {
			enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1");
			UIEventListener.Get(enterButton).onClick = EnterButtonClick;
		}
	}
	
	private void RankButtonClick(GameObject go) {
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_RANK_PANEL, null);
	}
	public void RewardClick() {
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_REWARD_PANEL, null);
	}
	
	private void EnterButtonClick(GameObject go) {
		int stageOrder = GetStageOrderByTAB(curTab);
		
		// For a run in progress, asks the server for its detail and shows a continue prompt in
		// ImmortalDetailReceive instead of opening team setup.
		if(Singleton<GameManager>.instance.NetdataManager.IsImmortalStateING(stageOrder)) {
			LD.EFImmortalDetail.Req req = new LD.EFImmortalDetail.Req();
			req.attribute = stageOrder;
			req.SetCallBack(ImmortalDetailReceive);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req , true);
			
		} else {
			RowDataContainer.StageInfo.DataSegment data = TableManager.GetStageInfoByDungeonIDStageOrder(1101, stageOrder);
			
			// Resets the jump-step value before team setup for dungeon 1101, together with the
			// dungeon and stage selection that the next panel reads.
			EnterTeamPanel.changeImmortalJumpStep = -1;
			
			Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(data.DungeonID));
			Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(data);
			
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, 1101);
		}
	}
	private void RetryBuyClick(GameObject go) {
		int stageOrder = GetStageOrderByTAB(curTab);
		Singleton<GameManager>.instance.NetworkManager.ImmortalRetryBuy(stageOrder, RecieveRetryBuyEndCallback);
	}
	/// <summary>
	/// After the purchase, the whole panel is refreshed and entry continues as if the button had
	/// been clicked; EnterButtonClick does not read its argument, so null is accepted.
	/// </summary>
	private void RecieveRetryBuyEndCallback() {
		SetImmortalTemple();
		EnterButtonClick(null);
	}
	
	private void ImmortalDetailReceive(string data) {
		LD.EFImmortalDetail.Ack ack = NJson.Decode<LD.EFImmortalDetail.Ack>(data);
		
		int stageOrder = GetStageOrderByTAB(curTab);
		RowDataContainer.StageInfo.DataSegment stageData = TableManager.GetStageInfoByDungeonIDStageOrder(1101, stageOrder);
		
		// The grade is raised to at least 1 for display, so a reported 0 shows as 1.
		int grade = ack.grade<1?1:ack.grade;
		
		// On confirm, the selection is stored and the game is started directly at dungeon 1101
		// with this stage order, without opening the team panel.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Immortal_Continue_Play", new object[]{stageData.StageName, grade.ToString()},
			delegate () {
				EnterTeamPanel.changeImmortalJumpStep = -1;
				
				Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID));
				Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(stageData);
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(1101, null, null, null, null, stageOrder);
			}, null, true);
	}
	
	/// <summary>
	/// Maps a tab to the server's stage order: earth 1, water 2, fire 3, wind 4. For example,
	/// WARTER (1) becomes 2. Any value outside TAB gives 0.
	/// </summary>
	private int GetStageOrderByTAB(TAB tab) {
		int idx = 0;
		switch(tab) {
		case TAB.FIRE: idx = 3; break;
		case TAB.WIND: idx = 4; break;
		case TAB.ERATH: idx = 1; break;
		case TAB.WARTER: idx = 2; break;
		}
		return idx;
	}
	/// <summary>
	/// Gives the same mapping as GetStageOrderByTAB and is used where the number serves as an
	/// ATTRIBUTE for element names.
	/// </summary>
	private int GetStageOrderByAttribute(TAB tab) {
		int idx = 0;
		switch(tab) {
		case TAB.FIRE: idx = 3; break;
		case TAB.WIND: idx = 4; break;
		case TAB.ERATH: idx = 1; break;
		case TAB.WARTER: idx = 2; break;
		}
		return idx;
	}
	
	public void HelpClick() {
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(17, null);
	}
	
}
