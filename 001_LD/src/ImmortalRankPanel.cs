/*
 * Shows the immortal-hero ranking popup, with one tab per element plus a total tab. Init wires the
 * tab clicks and builds a pool of eight recycled rows in the wrap content, plus one row for the
 * player's own entry, then selects the first tab. Selecting a tab highlights it, turns it into a
 * server sub-key and sends two requests: one for the player's own rank and one for the top-ranker
 * list. The top-ranker reply refills rankList, which the wrap content reads by index as rows
 * scroll into view.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 불멸의 영웅 묘비 랭크 표시 팝업. </summary>
public class ImmortalRankPanel : BasePanel {
	
	public List<UIToggle>			tapGroupList = new List<UIToggle>();
	
	public GameObject 				rankGroup;
	public UIScrollView 			rankScrollView;
	public EFUIWrapContent 			rankWrapContent;
	public GameObject 				UserListItemPrefab;
	public GameObject 				myRankRoot;
	
	private List<LD.EFTopRankerList.RankBase> 				rankList = new List<LD.EFTopRankerList.RankBase>();
	
	/// <summary>
	/// The values match the numeric GameObject names of the tab toggles, because SelectTab parses
	/// the clicked object's name into this enum.
	/// </summary>
	private enum Tab : int{ TOTAL=0, FIRE=1, AQUA=2, EARTH=3, WIND=4, }
	
	public override void Init(UI_PANEL panel, object data = null) {
		base.Init(panel, data);
		
		// 탭 초기화.
		for(int i=0; i<tapGroupList.Count; i++) {
			UIEventListener.Get(tapGroupList[i].gameObject).onClick = SelectTab;
		}
		
		
		// 랭커 목록 초기화.
		Util.RemoveAllChild(this.rankWrapContent.gameObject, false);
		// The pool is recycled while scrolling; the number of rankers shown comes from
		// SetMinMaxIndex, not from the pool size.
		for(int i=0; i!=8; ++i) {
			NGUITools.AddChild(this.rankWrapContent.gameObject, UserListItemPrefab);
		}
		Util.RemoveAllChild(this.myRankRoot, false);
		NGUITools.AddChild(this.myRankRoot, UserListItemPrefab);
		rankWrapContent.SortBasedOnScrollMovement();
		rankWrapContent.onInitializeItem = OnInitializeItem;
		// The list stays hidden until TopRankerListAck turns it back on.
		rankWrapContent.gameObject.SetActive(false);
		
		// 초기 탭.
		SelectTab(tapGroupList[0].gameObject);
	}
	
	private void ShowRankList(Tab tab) {
		// Hides both displays and empties rankList before the new requests go out, so the previous
		// tab's data is not shown while the replies are pending.
		myRankRoot.transform.GetChild(0).gameObject.SetActive(false);
		rankWrapContent.gameObject.SetActive(false);
		rankList.Clear();
		
		UpdateUserRankData(GetStageOrderByTab(tab));
		UpdateTopRankData(GetStageOrderByTab(tab));
	}
	
	private Tab curTab;
	public void SelectTab(GameObject go) {
		
		for(int i=0; i<tapGroupList.Count; i++) {
			tapGroupList[i].transform.FindChild("OutLineGroup").gameObject.SetActive(false);
			tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.5f;
			tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().alpha = 0.5f;
		}
		
		go.GetComponent<UIToggle>().Set(true);
		go.transform.FindChild("OutLineGroup").gameObject.SetActive(true);
		go.transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 1.0f;
		go.transform.FindChild("AttributeLabel").GetComponent<UILabel>().alpha = 1.0f;
		
		// The name must parse as an integer from 0 to 4; for example, a toggle named "3" selects
		// EARTH, and a non-numeric name makes int.Parse throw.
		curTab = (Tab)int.Parse(go.name);
		ShowRankList(curTab);
	}
	
	/// <summary>
	/// Reorders tabs into the server's sub-key order noted at req.subKey. For example, FIRE (1)
	/// becomes 3 and EARTH (3) becomes 1.
	/// </summary>
	private int GetStageOrderByTab(Tab tab) {
		int idx = 0;
		switch(tab) {
		case Tab.TOTAL: idx = 0; break;
		case Tab.FIRE: idx = 3; break;
		case Tab.WIND: idx = 4; break;
		case Tab.EARTH: idx = 1; break;
		case Tab.AQUA: idx = 2; break;
		}
		return idx;
	}
	
	// WPC 초기화 함수.
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		// The absolute value is used, so a negative realIndex such as -2 reads entry 2. Rows past
		// the end of the list are hidden.
		if(rankList.Count > Mathf.Abs(realIndex)) {
			go.SetActive(true);
			PVPUserListItem pui = go.GetComponent<PVPUserListItem>();
			if(null != pui) {
				// The as-cast yields null when the entry is not an ImmortalRank, and that null is
				// still passed to Set.
				pui.Set(rankList[Mathf.Abs(realIndex)] as LD.EFTopRankerList.ImmortalRank);
			}
		} else {
			go.SetActive(false);
		}
	}
	// 내 랭킹 정보 요청
	private void UpdateUserRankData(int stageOrder) {
		LD.EFGameRankData.Req req = new LD.EFGameRankData.Req();
		
		req.rankType = 1; // 1 == 불멸의 영웅
		req.subKey	= stageOrder; // 0=종합 1=흙 2=물 3=불 4=바람
		req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		req.SetCallBack(GameRankDataAck);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	// 내 랭킹 정보 요청 응답.
	void GameRankDataAck(string data) {
		LD.EFGameRankData.Ack ack = NJson.Decode<LD.EFGameRankData.Ack>(data);
		
		// Re-shows the own-rank row that ShowRankList hid and fills it from the reply.
		myRankRoot.transform.GetChild(0).gameObject.SetActive(true);
		myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetImmortalGameRankData(ack, null);
	}
	
	private int topRankReqSeq;
	// 랭커 목록 요청
	private void UpdateTopRankData(int stageOrder) {
		LD.EFTopRankerList.Req req = new LD.EFTopRankerList.Req();
		
		req.rankType = 1; // 1 == 불멸의 영웅
		req.subKey	= stageOrder; // 0=종합 1=흙 2=물 3=불 4=바람
		// Each request takes a new number, and its callback forwards the reply only if no newer
		// request has been sent since. For example, a tab sends seq 1, another tab sends seq 2,
		// and the late reply to 1 is dropped.
		int seq = ++topRankReqSeq;
		req.SetCallBack(delegate(string data) { if(seq == topRankReqSeq) { TopRankerListAck(data); } });
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	// 랭커 목록 응답.
	void TopRankerListAck(string data) {
		LD.EFTopRankerList.Ack ack = NJson.Decode<LD.EFTopRankerList.Ack>(data);
		
		if(null == rankList || null == rankWrapContent) { return; }
		
		// Appends to the list; it relies on ShowRankList having cleared it. Only the latest
		// request's reply reaches here.
		rankList.AddRange(ack.list.ToArray());
		
		rankWrapContent.gameObject.SetActive(true);
		
		// The range is sized to the list count; ResetClipping then lays the rows out again from
		// the start.
		rankWrapContent.SetMinMaxIndex(rankList.Count);
		rankWrapContent.ResetClipping();
	}
	
	/// <summary> 닫기버튼 클릭. </summary>
	public override void OnEscape() { this.CloseClick(); }
}
