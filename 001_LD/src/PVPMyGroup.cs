/*
 * Shows the player's own PVP card: icon, level, nickname, PVP points, rank, two reward icons and a
 * scrollable row of team characters with team strength. Start draws it with rank "-" and reward 0,
 * then requests the player's single-PVP ranking. The reply fills in the rank and picks the rewards
 * for it. Set can be called again later, as PVPBattleListPanel does after the server stores a
 * defence team.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;
using TextInterpretor;

public class PVPMyGroup : MonoBehaviour {
	public UISprite			accountIocon;
	public UILabel			accountLevelLabel;
	public UILabel			nameLabel;
	public UILabel			pointLabel;
	public UILabel			rankLabel;

	public UISprite			rewardIcon0;
	public UILabel			rewardLabel0;
	
	public UISprite			rewardIcon1;
	public UILabel			rewardLabel1;

	public UILabel			teamStrength;

	public UIScrollView		scrollView;
	public UIGrid			grid;
	public GameObject		commonCharacterPref;

	void Start () {
		Set();
		UpdateRankData();
	}
	
	/// <summary>
	/// 내 정보 입력
	/// </summary>
	public void Set() {
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIocon, accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		accountLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		nameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		pointLabel.text = Singleton<GameManager>.instance.NetdataManager.GetPvP().points.ToString();
		// Placeholder until GameRankDataAck fills in the real ranking.
		rankLabel.text = "-";

		// Reward ID 0 is drawn until the rank is known.
		PVPRewardListItem.SetReward(0, rewardIcon0, rewardLabel0, rewardIcon1, rewardLabel1);

		// 팀 정보 
		int dungeonID = 1701;
		// Dungeon 4001 is used while the SPIRIT_SANCTUM_READY_PANEL is open, otherwise 1701; the
		// dungeon decides which selected team and skills are read.
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_SANCTUM_READY_PANEL) != null) {
			dungeonID = 4001;
		}
		List<LD.Character> characterList = Util.GetSelectCharaterTeam(TableManager.GetDungeonInfoByDungeonID(dungeonID));
		// Old character cells are removed first, so calling Set again does not stack duplicates.
		NGUITools.RemoveAllChild(grid.gameObject);
		for(int i = 0; i < characterList.Count; i++) {
			Common_Character com_Character = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			com_Character.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
			com_Character.SetAttribute_Grade_BotInfo(characterList[i]);
			UIEventListener.Get(com_Character.gameObject).onPress = com_Character.CharInfoOnPress;
		}

		// PVP 리스트 중 상대 팀 선택시 선택된 적 팀의 정보로 표시
		if(PVPReadyPanel.selectPVPMember == null) {
			teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_45"), Util.GetTeamStrength(characterList, Util.GetSelectSkillData(TableManager.GetDungeonInfoByDungeonID(dungeonID), characterList)).ToString());
		}
		else {
			teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), Util.GetTeamStrength(characterList, Util.GetSelectSkillData(TableManager.GetDungeonInfoByDungeonID(dungeonID), characterList)).ToString());
		}
		
		// After the cells are added, the scroll view and grid are reset and the drag is set to 0.5
		// horizontally.
		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0, false);
	}

	/// <summary>
	/// 내 랭킹 정보 요청
	/// </summary>
	public void UpdateRankData() {
		EFGameRankData.Req rankDataReq = new EFGameRankData.Req();
		// Asks for the single-PVP rank keyed by the player's account UID.
		rankDataReq.rankType = (byte)EFTopRankerList.RankType.ePVP_SINGLE_MODE;
		rankDataReq.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		rankDataReq.SetCallBack(GameRankDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, rankDataReq);
	}
	
	/// <summary>
	/// 내 랭킹 정보 답장
	/// </summary>
	/// <param name="data">Data.</param>
	private void GameRankDataAck(string data) {
		EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);
		// A ranking of 0 is shown as "-".
		if (ack.ranking == 0) {
			rankLabel.text = "-";
		}
		else {
			rankLabel.text = ack.ranking.ToString();
		}

		// Stored even when it is 0.
		Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(ack.ranking);

		// Rank rewards are drawn only when ranking is non-zero and both the SINGLE_PVP_WEEKLY and
		// PVP_WEEKLY tables have an entry covering it; otherwise reward 0 is drawn as in Set.
		if(ack.ranking == 0 || TableManager.GetRankRewardByRankClassNTypeNMinMax(REWARD_CLASS.SINGLE_PVP_WEEKLY, RANK_TYPE.PVP_RANK, ack.ranking) == null || TableManager.GetRankRewardByRankClassNTypeNMinMax(REWARD_CLASS.PVP_WEEKLY, RANK_TYPE.PVP_RANK, ack.ranking) == null) {
			PVPRewardListItem.SetReward(0, rewardIcon0, rewardLabel0, rewardIcon1, rewardLabel1);
		}
		else {
			// Both found RewardIDs are passed, each looked up again for this call.
			PVPRewardListItem.SetReward(TableManager.GetRankRewardByRankClassNTypeNMinMax(REWARD_CLASS.SINGLE_PVP_WEEKLY, RANK_TYPE.PVP_RANK, ack.ranking).RewardID, TableManager.GetRankRewardByRankClassNTypeNMinMax(REWARD_CLASS.PVP_WEEKLY, RANK_TYPE.PVP_RANK, ack.ranking).RewardID, rewardIcon0, rewardLabel0, rewardIcon1, rewardLabel1);
		}
	}
}
