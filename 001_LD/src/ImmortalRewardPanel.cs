/*
 * Shows the immortal-hero reward tiers in two scrolling lists, one keyed by percentile and one by
 * absolute rank, both loaded from the reward table in Init. Init also computes the next daily
 * reward time in local time, and Update counts down to it about once per second. A server request
 * returns the player's rate and rank. The reply finds the tier each one falls in, fills the row
 * pools, and pins a tooltip describing the player's standing to that tier's row. The reply reads
 * both tier lists, so Init loads them before sending the request.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 불멸의 영웅 묘비 랭크 보상 팝업. </summary>
public class ImmortalRewardPanel : BasePanel {
	
	public GameObject rateRewardRoot;
	public GameObject rankRewardRoot;
	public GameObject rewardPref;
	
	private List<RowDataContainer.RankReward.DataSegment> rateRewardList = new List<RowDataContainer.RankReward.DataSegment>();
	private List<RowDataContainer.RankReward.DataSegment> rankRewardList = new List<RowDataContainer.RankReward.DataSegment>();
	
	public UILabel rewardLeftTimeLabel;
	private float LastUpdateTime;
	private System.DateTime localResetTime = new System.DateTime();
	
	void Update() {
		// Throttles the label refresh to roughly once per second of game time.
		if(Time.time - LastUpdateTime > 1.0f) {
			LastUpdateTime = Time.time;
			if(null != Singleton<GameManager>.instance && null != Singleton<GameManager>.instance.NetworkManager && null != Singleton<GameManager>.instance.NetworkManager.networkMessenger) {
				System.TimeSpan ts = localResetTime - Singleton<GameManager>.instance.NetdataManager.GetLocalTime();
				// Only hours, minutes and seconds are formatted. At Init the target is set at most
				// one day ahead, so the days part starts at zero.
				rewardLeftTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_36", false), ts.Hours, ts.Minutes, ts.Seconds);
			}
		}
	}
	
	public override void Init(UI_PANEL panel, object data = null) {
		base.Init(panel, data);
		
		rateRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.IMMORTAL, RANK_TYPE.PVP_RATE);
		rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(REWARD_CLASS.IMMORTAL, RANK_TYPE.PVP_RANK);
		
		RankDataReq();
		
		
		// The hour of day at which rewards are given, read from a table parameter.
		int rewardHour = (int)TableManager.GetFixCByParameter("RANKING_TIME_IMMORTAL_TEMPLE").Value;
		
		System.DateTime localTime = Singleton<GameManager>.instance.NetdataManager.GetLocalTime();
		// If the reward hour has already come today, the target moves to tomorrow. For example,
		// with a reward hour of 5, 15:30 gives tomorrow 05:00 and 03:10 gives today 05:00.
		int dayOffset = localTime.Hour >= rewardHour ? 1 : 0;
		
		localResetTime = new System.DateTime(localTime.Year, localTime.Month, localTime.Day, rewardHour, 0, 0).AddDays(dayOffset);
		
	}
	
	public void RankDataReq() {
		LD.EFImmortalRank.Req req = new LD.EFImmortalRank.Req();
		req.SetCallBack(RankDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	private void RankDataAck(string data) {
		LD.EFImmortalRank.Ack ack = NJson.Decode<LD.EFImmortalRank.Ack>(data);
		
		// The player's percentile, computed as ranking divided by total times 100. For example,
		// rank 37 of 500 gives 7.4, which is floored to 7 for tier matching.
		float targetRate = ((float)ack.rate.ranking / (float)ack.rate.total) * 100.0f;
		
		int rateRewardPos = -1;
		// Takes the first tier whose inclusive Min..Max holds the floored percentage, so 7 matches
		// a 6–10 tier. It stays -1 when no tier matches.
		for(int i=0; i<rateRewardList.Count; i++) {
			if(rateRewardList[i].Min <= Mathf.FloorToInt(targetRate) && Mathf.FloorToInt(targetRate) <= rateRewardList[i].Max) {
				rateRewardPos = i;
				break;
			}
		}
		
		int rankRewardPos = -1;
		// Uses the same first-match rule as above, applied to the absolute rank.
		for(int i=0; i<rankRewardList.Count; i++) {
			if(rankRewardList[i].Min <= ack.count.ranking && ack.count.ranking <= rankRewardList[i].Max) {
				rankRewardPos = i;
				break;
			}
		}
		
		// The tooltip height is 155 for an element record with four text lines and 95 for the
		// two-line total record (idx 0). An idx of -1 leaves the text empty and the tooltip unset
		// further down.
		int rateHeight = 155;
		string rateHeadLine = string.Empty;
		string rateText = string.Empty;
		if (ack.rate.idx == 0) {
			rateHeadLine = TableManager.ParseUICode("Common_UI_9");
			rateText = Mathf.Floor(targetRate).ToString() + "%" + "\n" + GetAttributeString(ack.rate.idx);
			
			rateHeight = 95;
		} else if(ack.rate.idx > 0) {
			LD.Account.Immortal immortalInfo = Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ack.rate.idx);
			
			// lapTime is read as seconds, and hours are folded into minutes. For example, 3725 s
			// shows as 62 minutes and 5 seconds.
			System.TimeSpan timeData = new System.TimeSpan(0, 0, immortalInfo.lapTime);
			string timeStr = ( (timeData.Hours*60) + timeData.Minutes).ToString()+TableManager.ParseUICode("VIP_UI_9")+timeData.Seconds.ToString()+TableManager.ParseUICode("VIP_UI_10");
			
			rateHeadLine = TableManager.ParseUICode("Common_UI_9");
			rateText = Mathf.Floor(targetRate).ToString() + "%" + "\n" + GetAttributeString(ack.rate.idx) + "\n" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), immortalInfo.maxLvl.ToString()) + "\n" + timeStr;
		}
		
		int countHeight = 155;
		string countHeadLine = string.Empty;
		string countText = string.Empty;
		if (ack.count.idx == 0) {
			countHeadLine = TableManager.ParseUICode("Common_UI_9");
			countText = ack.count.ranking.ToString() + Util.GetOrdinal(ack.count.ranking) + "\n" + GetAttributeString(ack.count.idx);
			countHeight = 95;
		} else if(ack.count.idx > 0) {
			LD.Account.Immortal immortalInfo = Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ack.count.idx);
			
			System.TimeSpan timeData = new System.TimeSpan(0, 0, immortalInfo.lapTime);
			string timeStr = ( (timeData.Hours*60) + timeData.Minutes).ToString()+TableManager.ParseUICode("VIP_UI_9")+timeData.Seconds.ToString()+TableManager.ParseUICode("VIP_UI_10");
			
			countHeadLine = TableManager.ParseUICode("Common_UI_9");
			countText = ack.count.ranking.ToString() + Util.GetOrdinal(ack.count.ranking) + "\n" + GetAttributeString(ack.count.idx) + "\n" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), immortalInfo.maxLvl.ToString()) + "\n" + timeStr;
		}
		
		
		// Adds five more rows to each pool on every reply; the wrap contents recycle them for as
		// many tiers as SetMinMaxIndex allows.
		for(int i=0; i<5; i++) {
			NGUITools.AddChild(rateRewardRoot, rewardPref);
			NGUITools.AddChild(rankRewardRoot, rewardPref);
		}
		
		rateRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItemRate;
		rateRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(rateRewardList.Count);
		rateRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
		rateRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
		rateRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
		// The tooltip is attached only when the reply has a record and a tier matched. It sits 320
		// units to the left of the rate list, and the rank list's tooltip sits 320 units to the
		// right.
		if(ack.rate.idx != -1 && rateRewardPos != -1) {
			rateRewardRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.LEFT, rateRewardPos, rateHeadLine, rateText, -320, 0, rateHeight);
			rateRewardRoot.GetComponent<EFUIWrapContent>().InitToolTip();
		}
		
		rankRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItemRank;
		rankRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(rankRewardList.Count);
		rankRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
		rankRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
		rankRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
		if(ack.count.idx != -1 && rankRewardPos != -1) {
			rankRewardRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.RIGHT, rankRewardPos, countHeadLine, countText, 320, 0, countHeight);
			rankRewardRoot.GetComponent<EFUIWrapContent>().InitToolTip();
		}
	}
	
	public void UpdateTargetRate(Vector3 position) {
		
		// Only computes a position relative to the rate list's parent and logs it; no panel state
		// changes.
		Vector3 targetPosition = rateRewardRoot.transform.localPosition - position;
		targetPosition = rateRewardRoot.transform.parent.localPosition - targetPosition;
		
		Debug.Log(targetPosition);
	}
	// WPC 초기화 함수.
	public void OnInitializeItemRate(GameObject go, int wrapIndex, int realIndex) {
		// Rows past the end of the tier list are hidden. Each visible row gets a one-element array
		// holding its tier.
		if(realIndex < rateRewardList.Count) {
			go.SetActive(true);
			go.GetComponent<PVPRewardListItem>().Set(new RowDataContainer.RankReward.DataSegment[]{rateRewardList[realIndex]});
		} else {
			go.SetActive(false);
		}
	}
	// WPC 초기화 함수.
	public void OnInitializeItemRank(GameObject go, int wrapIndex, int realIndex) {
		if(realIndex < rankRewardList.Count) {
			go.SetActive(true);
			go.GetComponent<PVPRewardListItem>().Set(new RowDataContainer.RankReward.DataSegment[]{rankRewardList[realIndex]});
		} else {
			go.SetActive(false);
		}
	}
	
	/// <summary>
	/// Attribute 0 means the total ranking and uses its own UI text; any other value is cast to
	/// ATTRIBUTE for its element name.
	/// </summary>
	private string GetAttributeString(int attribute) {
		string returnString = "NONE";
		if (attribute == 0) {
			returnString = TableManager.ParseUICode("Immortal_UI_6");
		} else {
			returnString = Util.GetAttriduteString((ATTRIBUTE)attribute);
		}
		return returnString;
	}
	
	/// <summary> 닫기버튼 클릭. </summary>
	public override void OnEscape() { this.CloseClick(); }
}
