/*
 * Shows the single-player PVP lobby: the player's own team group, up to four opponent slots, a
 * season countdown and a countdown until the opponent list can be refreshed for free. Init first
 * makes sure a defence team exists on the server. It then fills the opponent slots either from the
 * static pvpBattleList cached on an earlier visit or by requesting a new list, whose reply handler
 * fills the slots and stores points and assets. A coroutine reruns UpdatePVPTime once a second.
 * Refresh is free once the list's next time has passed and otherwise costs DIA; both paths resend
 * the list request with a different type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LD;
using TextInterpretor;
using System;

public class PVPBattleListPanel : BasePanel {
	/// <summary>
	/// Number of opponent slots; otherTeam needs this many assigned groups, because UpdateOtherTeam
	/// touches every index below it.
	/// </summary>
	public const int 		OTHER_TEAM_COUNT = 4;

	public PVPMyGroup		myTeam;
	public PVPListGroup[]	otherTeam = new PVPListGroup[OTHER_TEAM_COUNT];
	
	public GameObject		recordButton;
	
	public UILabel			timeLabel;
	public UILabel			refreshLabel;
	
	/// <summary>
	/// Static, so the last server list outlives this panel; while it is non-null a NORMAL request
	/// reuses it with no network call, and UpdatePVPTime and SelectRefresh read its next time.
	/// </summary>
	public static EFPvPBattleList.Ack pvpBattleList;
	/// <summary>
	/// Counts consecutive replies with flag 1; reset to 0 on success or after giving up.
	/// </summary>
	int battleListRetryCount = 0;

	public override void Init(UI_PANEL panel, object data) {
		base.Init(panel, data);
		
		SetDefaultPVPTeam(); // 마이 팀이 초기화가 안되있을 경우 초기시즌 팀으로 임의 세팅
		ShowPanel();

		UpdatePVPTime();
		// Started by name so the coroutine can restart itself by name each tick.
		StartCoroutine("UpdatePerSecond");
	}
	
	/// <summary>
	/// 패널 보여줌
	/// </summary>
	private void ShowPanel() {
		// 던전 정보 임의 설정
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701));
		// 적 팀 정보 초기화
		
		PVPReadyPanel.selectPVPMember = null;
		UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.NORMAL);
	}

	/// <summary>
	/// 적 정보 업데이트
	/// </summary>
	void UpdateOtherTeam(int type) {
		// Every slot is hidden first, so a shorter list leaves the rest hidden; when a request is
		// sent, the slots stay hidden until EFPvPBattleListAck turns on the filled ones.
		for(int i = 0; i < OTHER_TEAM_COUNT; i++) {
			otherTeam[i].gameObject.SetActive(false);
		}

		// With no cached list a request is sent whatever type was asked; a cached list is reused
		// only for types other than REFRESH and DIA.
		if(pvpBattleList == null) {
			EFPvPBattleList.Req req = new EFPvPBattleList.Req();
			req.type = type;
			req.SetCallBack(EFPvPBattleListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else if(type == PVP_BATTLE_LIST_TYPE.REFRESH || type == PVP_BATTLE_LIST_TYPE.DIA) {
			EFPvPBattleList.Req req = new EFPvPBattleList.Req();
			req.type = type;
			req.SetCallBack(EFPvPBattleListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else {
			// Members past OTHER_TEAM_COUNT are ignored, e.g. six members fill slots 0 to 3 only.
			for(int i = 0; i < pvpBattleList.members.Count; i++) {
				if(i >= OTHER_TEAM_COUNT) {
					break;
				}

				otherTeam[i].gameObject.SetActive(true);
				otherTeam[i].Set(pvpBattleList.members[i]);
			}
		}

		// Runs right after a request is sent, without waiting for its reply.
		CheckPVPNewLable();
	}
	
	private void EFPvPBattleListAck(string data) {
		// The decoded reply replaces the static cache even when flag is 1.
		pvpBattleList = NJson.Decode<EFPvPBattleList.Ack>(data);
		// Flag 1 resends with the type the reply carries. Trace: first flag-1 reply sets count 1
		// and resends, the second sets 2 and resends, and the third resets to 0 and shows the
		// empty-list message.
		if(pvpBattleList.flag == 1) {
			if(battleListRetryCount == 2) {
				battleListRetryCount =0;
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__pvp_empty");
			}
			else {
				battleListRetryCount ++;
				EFPvPBattleList.Req req = new EFPvPBattleList.Req();
				req.type = pvpBattleList.type;
				req.SetCallBack(EFPvPBattleListAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
		else {
			battleListRetryCount =0;
			// On success the stored PVP points are overwritten with the reply's points before the
			// slots are filled, and the reply's asset info is applied last.
			Singleton<GameManager>.instance.NetdataManager.GetPvP().points = pvpBattleList.points;
			for(int i = 0; i < pvpBattleList.members.Count; i++) {
				if(i >= OTHER_TEAM_COUNT) {
					break;
				}

				otherTeam[i].gameObject.SetActive(true);
				otherTeam[i].Set(pvpBattleList.members[i]);
			}
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(pvpBattleList.asset, true);
		}
	}

	/// <summary>
	/// 업데이트 퍼 세컨드
	/// </summary>
	/// <returns>The per second.</returns>
	IEnumerator UpdatePerSecond() {
		// Each run waits one second, updates, then starts a fresh copy of itself by name, so the
		// labels keep ticking while the component runs coroutines.
		yield return new WaitForSeconds(1);
		
		UpdatePVPTime();

		StartCoroutine("UpdatePerSecond");
	}

	/// <summary>
	/// PVP 타임 업데이트
	/// </summary>
	private void UpdatePVPTime() {
		// 시즌 체크
		TimeSpan ts = Singleton<GameManager>.instance.NetdataManager.GetPvP().endDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		// A day or more left uses the PVP_UI_4 format with days, hours and minutes. Otherwise
		// PVP_UI_5 gets hours, minutes and seconds, and whole days are not passed in.
		if(ts.Days > 0) {
			timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_4"), ts.Days.ToString(), ts.Hours.ToString(), ts.Minutes.ToString());
		}
		else {
			timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_5"), ts.Hours.ToString(), ts.Minutes.ToString(), ts.Seconds.ToString());
		}

		// 멀티 PVP 안내 문구
		if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON, false)) {
			timeLabel.text += LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
		}

		// 상대 리스트 갱신 타임 아웃 체크
		if(pvpBattleList != null) {
			// ts is reused for the time left until a free refresh of the opponent list.
			ts = pvpBattleList.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
			// A negative span means the free refresh is open; SelectRefresh tests it the same way.
			if(ts.TotalSeconds < 0) {
				refreshLabel.text = TableManager.ParseUICode("PVP_UI_41", true);
			}
			else {
				// Only the span's minutes and seconds fields are passed in; a 4m 9s wait gives 4
				// and 9.
				refreshLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_42"), ts.Minutes.ToString(), ts.Seconds.ToString());
			}
		}
		else {
			// Before any list has arrived the refresh label stays blank.
			refreshLabel.text = string.Empty;
		}
	}

	public void CheckPVPNewLable()  {
		// The record button gets the new marker only when the PVP rewards count is above zero;
		// SelectRecord removes it.
		if(Singleton<GameManager>.instance.NetdataManager.GetPvP().rewards > 0) {
			Singleton<GameManager>.instance.UIManager.AddNewObj(recordButton, 0.8f, -30f, 30f);
		}
	}

	/// <summary>
	/// 기본 PVP 팀 설정
	/// </summary>
	private void SetDefaultPVPTeam() {
		// PVP 팀 기본 셋팅
		if(Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots.Count == 0) {
			// Runs only when the stored PVP team has no slots; it builds a defence team from the
			// account's last team for the first stage of dungeon 1701.
			EFPvPDefendTeamSet.Req req = new EFPvPDefendTeamSet.Req();
			req.SetCallBack(PvPDefendTeamSetAck);
			req.stageIdx = TableManager.GetStageInfoByDungeonID(1701)[0].StageID;
			Account.Team lastTeam = Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo();
			foreach(Account.Team.Character slot in lastTeam.slots) {
				// Each slot becomes a start-request character: class ID from the character's group
				// and grade, the slot's skills, and verify stats made from generated stat info.
				GameStart.Req.Team.Character teamCharacter = new GameStart.Req.Team.Character();
				LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp);
				LDCharacterProperty property = new LDCharacterProperty(character.charGrp, character.grade);
				teamCharacter.charIdx = property.ClassID;
				teamCharacter.skills = slot.skills;
				LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(property, character);
				teamCharacter.stats.AddRange(Util.GetCharacterVerifyStat(character, property, statInfo));
				req.team.slots.Add(teamCharacter);
			}
			// One request for the whole team; PvPDefendTeamSetAck handles the reply.
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// PVP 팀 정보 입력 시 받는 응답
	/// </summary>
	/// <param name="data">Data.</param>
	private void PvPDefendTeamSetAck(string data) {
		EFPvPDefendTeamSet.Ack ack = NJson.Decode<EFPvPDefendTeamSet.Ack>(data);

		// Stores the team the server returned, then redraws the own-team group so it shows that
		// team.
		Singleton<GameManager>.instance.NetdataManager.SetPVPTeamInfo(ack.team);
		
		myTeam.Set();
	}

	/// <summary>
	/// 도움말.
	/// </summary>
	public void SelectHelp() {
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(14, null);
	}

	/// <summary>
	/// 팀정보.
	/// </summary>
	public void SelectTeam() {		
		// Selects dungeon 1701 and stage 170101 before opening the team-set panel, which is passed
		// 1701 as its data.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101));
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, 1701);
	}

	/// <summary>
	/// 전적기록
	/// </summary>
	public void SelectRecord() {
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_RECORD_PANEL, EFTopRankerList.RankType.ePVP_SINGLE_MODE);
		// Opening the record panel clears the new marker added by CheckPVPNewLable.
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(recordButton);
	}

	/// <summary>
	/// 재화 상점
	/// </summary>
	public void SelectShop() {
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, 9);
	}

	/// <summary>
	/// 랭킹 보상
	/// </summary>
	public void SelectRankReward() {
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_RANK_REWARD_PANEL, EFTopRankerList.RankType.ePVP_SINGLE_MODE);
	}

	/// <summary>
	/// PVP 리스트 선택
	/// </summary>
	/// <param name="go">Go.</param>
	public void SelectPVPList(GameObject go) {
		// The slot object's name must be its index, parsed into pvpBattleList.members; the chosen
		// member reaches the ready panel through PVPReadyPanel's static field.
		PVPReadyPanel.selectPVPMember = pvpBattleList.members[int.Parse(go.name)];
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_READY_PANEL);
	}

	public void SelectRefresh() {
		// Nothing happens until a list has been received.
		if(pvpBattleList == null) {
			return;
		}
		
		TimeSpan ts = pvpBattleList.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		// Once the next time has passed, the refresh is free and sends a REFRESH request.
		if(ts.TotalSeconds < 0) {
			UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.REFRESH);
		}
		else {
			// Otherwise a buy popup shows the remaining minutes and seconds and the Price_Max of
			// the first goods entry in category 30, in that entry's currency.
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("PVP_List_Refresh_Cash", 
			                                                                  TableManager.GetGoodsByCategory(30)[0].Currency,
			                                                                  TableManager.GetGoodsByCategory(30)[0].Price_Max,
			                                                                  new object[]{ts.Minutes, ts.Seconds, TableManager.GetGoodsByCategory(30)[0].Price_Max},
			                                                                  () => {
				// On confirm, the DIA balance is checked against that price; if short, a popup
				// offers the DIA shop, otherwise a DIA-type list request is sent.
				if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.DIA, TableManager.GetGoodsByCategory(30)[0].Price_Max)) {
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{Util.GetCurrencyName(CURRENCY_TYPE.DIA), Util.GetCurrencyName(CURRENCY_TYPE.DIA)},
					() => {
						Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
					}, null,true);
				} else {
					UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.DIA);
				}
			});
		}
	}
}
