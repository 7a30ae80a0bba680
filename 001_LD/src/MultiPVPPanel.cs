/*
 * Shows the player's multi-PvP lobby: account details, the defence teams and their combined
 * strength, weekly rank and its rewards, battle list points, and a countdown to the multi-PvP end
 * date. Init empties the team widgets and fills them from the team info held by NetdataManager. It
 * then builds default defence teams when the server holds fewer than the required teams or a saved
 * character list is empty, and requests the battle list and the rank. Replies arrive through
 * callbacks that update the labels and the stored MultiPVPData, which SelectBattleButton later
 * hands to the battle list panel; the event registered in Init is removed in Hide.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiPVPPanel : BasePanel
{
	public UISprite MyAccountIcon;
	public UISprite MyAccountBack;
	public UILabel MyAccountNameLabel;
	public UILabel MyAccountLevelLabel;
	public UILabel MyPVPRankLabel;
	public UILabel MyPVPPointLabel;
	public UILabel DescLabel;
	public CurrencyGroup RewardCurrencyGroup;
	public GameObject HistoryButton;
	/// <summary>
	/// One widget per defence team, indexed by team number minus one; MultiPVPTeamSet and
	/// SetMyAccountInfo both index it that way.
	/// </summary>
	public MultiPVPDefTeam[] DeffenceTeamList;
	public UILabel[] DeffenceTeamTitleLabelList;
	public UILabel TeamStrengthLabel;

	/// <summary>
	/// Latest battle list reply, replaced by RefreshDataAck; SelectBattleButton opens the list
	/// panel with it only when it has more than MultiPVPMinListCount members.
	/// </summary>
	public LD.EFMultiPvPBattleList.Ack MultiPVPData;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init (panel, data);

		const string TEXT = "Hall_of_Victory_UI_19"; // %d0 팀

		// Clears the opponent chosen on the ready panel, a static field shared across panels.
		MultiPVPReadyPanel.selectPVPMember = null;

		for (int i=0; i<DeffenceTeamTitleLabelList.Length; ++i)
		{
			// Titles use one UI text filled with the 1-based team number, so label 0 shows team 1.
			DeffenceTeamTitleLabelList[i].text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(TEXT), (i+1).ToString());
		}

		for (int i=0; i<DeffenceTeamList.Length; ++i)
		{
			// Widgets are emptied first so a team missing from the stored team info stays blank
			// after SetMyAccountInfo fills the others.
			DeffenceTeamList[i].SetEmpty();
		}

		// The multi-PvP dungeon and stage are selected before the team steps, which build their
		// save keys from that dungeon's ID.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID((long)GAME_MODE.MULTI_PVP));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(190101L));

		SetMyAccountInfo();
		SetDefaultTeam();
		// Uses the same list type 1 that SelectBattleButton requests.
		RefreshData(1);

		// Lets other code push a fresh battle list reply into UpdateMultiPVPData; Hide removes
		// this listener.
		EventListener.RegistEvent(UpdateMultiPVPData);
	}

	/// <summary>
	/// Creates default defence teams. Each team takes characters in the order set by
	/// Util.SortCharBattlePoints, keeping those whose attribute fits the team's mask, skipping
	/// anyone placed in an earlier team and allowing at most three per position, up to SlotCount. A
	/// team is sent to the server only when isSetTeam holds and saved as the local selection only
	/// when isSetSelectTeamData holds; when neither holds, nothing is built.
	/// </summary>
	private void SetDefaultTeam()
	{
		bool isSetTeam = false; // 서버 response로 설정 유무
		bool isSetSelectTeamData = false; // 방어 팀 선택 데이터 유무

		// A null team map or fewer than TeamCount stored teams means the server side must be
		// filled.
		if ((Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo() == null) || 
			(Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo().Count < (int)PVPCommon.Values.TeamCount))
		{
			isSetTeam = true;
		}

		// Saved lists are keyed by the dungeon ID text followed by the team number with no
		// separator; teams 1, 2 and 3 are checked in turn and the first missing one ends the
		// checks.
		string[] charIndices = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.MULTI_PVP).DungeonID.ToString()+"1");
		if(charIndices == null || charIndices.Length<=0)
		{
			isSetSelectTeamData = true;
		}
		else
		{
			charIndices = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.MULTI_PVP).DungeonID.ToString()+"2");
			if(charIndices == null || charIndices.Length<=0)
			{
				isSetSelectTeamData = true;
			}
			else
			{
				charIndices = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.MULTI_PVP).DungeonID.ToString()+"3");
				if(charIndices == null || charIndices.Length<=0)
				{
					isSetSelectTeamData = true;
				}
			}
		}

		if (isSetTeam || isSetSelectTeamData)
		{
			// 0. 요청할 PvP 데이터 셋
			List<long> charIndexList = new List<long>();

			// charIndexList is declared outside the team loop, so a character used in team 1
			// cannot be chosen for team 2 or 3.
			for (int teamIndex = 0; teamIndex < (int)PVPCommon.Values.TeamCount; ++teamIndex)
			{
				LD.EFMultiPvPDefendTeamSet.Req req = new LD.EFMultiPvPDefendTeamSet.Req();

				// turn is the 1-based team number; the reply's turn picks which widget and stored
				// team MultiPVPTeamSet updates.
				req.turn = teamIndex + 1;

				// 방어 팀 PVP 속성
				const string TEAM = "TEAMPVP_TEAM";
				// Each team's allowed attributes come from a table parameter such as
				// TEAMPVP_TEAM2_ATTRIBUTE, read as a bit mask.
				int teamAttribute = (int)(TableManager.GetFixCByParameter(TEAM + (teamIndex + 1).ToString() + "_ATTRIBUTE").Value);

				List<LDCharacterProperty> charPropertyList = new List<LDCharacterProperty>();

				foreach (LD.Character character in Singleton<GameManager>.instance.NetdataManager.GetCharacterList())
				{
					// 개화 체크
					if (character.grade <= 0)
						continue;

					LDCharacterProperty charProperty = new LDCharacterProperty(character.charGrp, character.grade);

					int charAttributeBit = Util.ToAttributeBit((ATTRIBUTE)charProperty.Attribute);
					// A character is kept only if all bits of its attribute are in the team mask,
					// so a mask holding every attribute bit admits everyone.
					if ((teamAttribute & charAttributeBit) == charAttributeBit)
					{
						charPropertyList.Add(charProperty);
					}
				}

				// The picks below walk the list in this sorted order, so earlier entries win the
				// limited slots.
				Util.SortCharBattlePoints(charPropertyList, true);

				Dictionary<int, int> charSlotPostionDic = new Dictionary<int, int>();
				List<LD.Character> selectedCharList = new List<LD.Character>();
				Dictionary<int, List<long>> charActiveSkillDic = new Dictionary<int, List<long>>();
				Dictionary<int, List<long>> charPassiveSkillDic = new Dictionary<int, List<long>>();
				Dictionary<int, long> ultimateSkillIndexDic = new Dictionary<int, long>();

				// 슬롯 차지 케릭터 찾아서
				// 차례대로 5명 팀 들기
				for (int charIndex = 0; charIndex < charPropertyList.Count && req.team.slots.Count < (int)PVPCommon.Values.SlotCount; ++charIndex)
				{
					// 중복 확인은 해서 넣지 않음
					if (charIndexList.Contains(charPropertyList[charIndex].ClassID))
						continue;

					// 팀 저장을 위한 포지션 정리
					if (charSlotPostionDic.ContainsKey(charPropertyList[charIndex].Position))
					{
						// 이미 3명 이상이면 넣지 않음
						if (charSlotPostionDic[charPropertyList[charIndex].Position] >= 3)
							continue;

						// A position already holding three characters makes the candidate be
						// skipped and the next one tried.
						charSlotPostionDic[charPropertyList[charIndex].Position]++;
					}
					else
					{
						charSlotPostionDic.Add(charPropertyList[charIndex].Position, 1);
					}

					LD.GameStart.Req.Team.Character reqCharData = new LD.GameStart.Req.Team.Character();

					// Recorded before the skill work so later teams skip this character.
					charIndexList.Add(charPropertyList[charIndex].ClassID);
					reqCharData.charIdx = charPropertyList[charIndex].ClassID;

					// 스킬
					RowDataContainer.Char_Skill.DataSegment[] charSkillRows = TableManager.GetCharSkillsByBelowGrade(charPropertyList[charIndex].Evolution_Group_Index, charPropertyList[charIndex].Evolution_Grade);

					// The account's own character supplies skill levels and stats; its charGrp
					// keys all the skill dictionaries below.
					LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charPropertyList[charIndex].Evolution_Group_Index);
					selectedCharList.Add(character);

					charActiveSkillDic.Add(character.charGrp, new List<long>());
					charPassiveSkillDic.Add(character.charGrp, new List<long>());

					for (int skillIndex = 0; skillIndex < charSkillRows.Length; ++skillIndex)
					{
						if (charSkillRows[skillIndex].SkillType == (long)LD.Protocol.Enum.CharSkillTypeInt.Skill)
						{
							// 내 계정에서 케릭터 얻어옴
							LDSkillProperty skillPropertyAct = new LDSkillProperty(charSkillRows[skillIndex].skill_index,
								character.active.ContainsKey(charSkillRows[skillIndex].skill_index.ToString()) ? character.active[charSkillRows[skillIndex].skill_index.ToString()].level : 1);

							// Active skills go to the local selection, capped at ActiveSkillCount
							// and without repeats; a skill's level falls back to 1 when the
							// character has no active entry for it.
							if (skillPropertyAct.SkillType == SKILL_TYPE.SKILL_ACTIVE && charActiveSkillDic[character.charGrp].Count < (int)PVPCommon.Values.ActiveSkillCount && 
								!charActiveSkillDic[character.charGrp].Contains(charSkillRows[skillIndex].skill_index))
							{
								charActiveSkillDic[character.charGrp].Add(charSkillRows[skillIndex].skill_index);
							}

							// A normal-attack skill is kept per character in ultimateSkillIndexDic
							// and left out of the request; any other Skill row fills the request's
							// skills up to ActiveSkillCount.
							if (skillPropertyAct.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
							{
								ultimateSkillIndexDic.Add(character.charGrp, charSkillRows[skillIndex].skill_index);
							}
							else
							{
								if(reqCharData.skills.Count < (int)PVPCommon.Values.ActiveSkillCount)
								{
									reqCharData.skills.Add(charSkillRows[skillIndex].skill_index);
								}
							}
						}
						else if (charSkillRows[skillIndex].SkillType == (long)LD.Protocol.Enum.CharSkillTypeInt.Aura)
						{
							// Aura rows count as passive skills and are stored locally only, with
							// no cap.
							charPassiveSkillDic[character.charGrp].Add(charSkillRows[skillIndex].skill_index);
						}
					}

					// Stat Info
					LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charPropertyList[charIndex], character);

					// Stats sent with the team come from Util.GetCharacterVerifyStat over the
					// generated stat info.
					reqCharData.stats.AddRange(Util.GetCharacterVerifyStat(character, charPropertyList[charIndex], statInfo));

					// 팀 저장
					bool isAdd = false;
					// Slots stay in descending Position: the new entry goes before the first slot
					// with a smaller Position, else at the end. With slots at positions 3,2,2 a
					// position-3 character lands at index 1, giving 3,3,2,2; a position-2 one is
					// appended.
					for (int teamSlotIndex = 0; teamSlotIndex < req.team.slots.Count; teamSlotIndex++)
					{
						LDCharacterProperty teamCharProperty = new LDCharacterProperty(req.team.slots[teamSlotIndex].charIdx);
						if (teamCharProperty.Position < charPropertyList[charIndex].Position)
						{
							isAdd = true;
							req.team.slots.Insert(teamSlotIndex, reqCharData);
							break;
						}
					}

					if (!isAdd)
					{
						req.team.slots.Add(reqCharData);
					}
				}

				// Each team's reply comes back through MultiPVPTeamSet.
				req.SetCallBack(MultiPVPTeamSet);

				List<int> selectCharacterIndices = new List<int>();

				foreach (LD.Character selectChar in selectedCharList)
				{
					selectCharacterIndices.Add(selectChar.charGrp);
				}

				// Selects this team, then saves its character groups under the same
				// dungeon-plus-team key checked above, along with their active, passive and
				// normal-attack skills.
				if(isSetSelectTeamData)
				{
					Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(teamIndex+1);
					Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(selectCharacterIndices.ToArray(),Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.MULTI_PVP).DungeonID.ToString()+(teamIndex+1));
					Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(selectCharacterIndices, charActiveSkillDic, charPassiveSkillDic, ultimateSkillIndexDic);
				}

				if(isSetTeam)
				{
					// Sent once per team, so up to TeamCount replies return to MultiPVPTeamSet.
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
				}
			}

			// Leaves team 1 selected after the loop moved the index through every team.
			Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);
		}
	}

	/// <summary>
	/// Handles one team-set reply: stores the team, fills the widget at turn minus one, then sets
	/// the strength label to the sum of Util.GetTeamStrength over every stored team, so the total
	/// grows as each reply lands.
	/// </summary>
	private void MultiPVPTeamSet(string data)
	{
		LD.EFMultiPvPDefendTeamSet.Ack ack = NJson.Decode<LD.EFMultiPvPDefendTeamSet.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetMultiPVPTeamInfo(ack.turn, ack.team, ack.teamBP);

		DeffenceTeamList[ack.turn-1].Set(ack.team, ack.teamBP);

		int curStrength = 0;
		foreach (string teamIdxString in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo().Keys)
		{
			List<LD.Character> selectedCharList = new List<LD.Character>();
			Dictionary<int, List<long>> charActiveSkillDic = new Dictionary<int, List<long>>();

			// 팀 데이터
			foreach (LD.Account.Team.Character teamCharacter in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[teamIdxString].slots)
			{
				LD.Character teamChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(teamCharacter.charGrp);
				selectedCharList.Add(teamChar);

				// Each slot's skills from the stored team feed the strength calculation.
				charActiveSkillDic.Add(teamChar.charGrp, teamCharacter.skills);
			}

			curStrength += Util.GetTeamStrength(selectedCharList, charActiveSkillDic);
		}

		TeamStrengthLabel.text = curStrength.ToString();
	}

	/// <summary>
	/// Fills the account header and each stored defence team's widget from NetdataManager. Team
	/// keys are numeric strings, so key 2 fills DeffenceTeamList[1]; the strength label is the sum
	/// over all stored teams, the same total MultiPVPTeamSet computes.
	/// </summary>
	private void SetMyAccountInfo()
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(MyAccountIcon, MyAccountBack, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		MyAccountNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		MyAccountLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();

		int curStrength = 0;
		foreach (string teamIdxString in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo().Keys)
		{
			List<LD.Character> selectedCharList = new List<LD.Character>();
			Dictionary<int, List<long>> charActiveSkillDic = new Dictionary<int, List<long>>();

			// 팀 데이터
			foreach (LD.Account.Team.Character teamCharacter in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[teamIdxString].slots)
			{
				LD.Character teamChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(teamCharacter.charGrp);
				selectedCharList.Add(teamChar);

				charActiveSkillDic.Add(teamChar.charGrp, teamCharacter.skills);
			}

			DeffenceTeamList[int.Parse(teamIdxString)-1].Set(Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[teamIdxString]);
			
			curStrength += Util.GetTeamStrength(selectedCharList, charActiveSkillDic);
		}

		TeamStrengthLabel.text = curStrength.ToString();
	}

	/// <summary>
	/// Requests the battle list of the given type and the player's rank; battle list replies go to
	/// RefreshDataAck and rank replies to SetMyPVPInfo.
	/// </summary>
	private void RefreshData(int refreshType)
	{
		// PVP 히스토리
		LD.EFMultiPvPBattleList.Req pvpReq = new LD.EFMultiPvPBattleList.Req();
		pvpReq.type = refreshType;
		pvpReq.SetCallBack(RefreshDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, pvpReq, true);

		// PVP 명예의 전당
		LD.EFGameRankData.Req rankReq = new LD.EFGameRankData.Req();
		rankReq.rankType = 16;
		rankReq.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		rankReq.SetCallBack(SetMyPVPInfo);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, rankReq, false);

		// 갱신 후 new 아이콘체크
		CheckPVPNewLabel();
	}

	// 데이터 갱신
	private void UpdateMultiPVPData(object data)
	{
		// The event data is cast to a string and decoded like a battle list reply.
		RefreshDataAck((string)data);
	}

	private void RefreshDataAck(string data)
	{
		// Replaces MultiPVPData, which SelectBattleButton and BattleRefreshDataAck both read.
		MultiPVPData = NJson.Decode<LD.EFMultiPvPBattleList.Ack>(data);
		SetData();
	}

	/// <summary>
	/// Marks the history button as new when the cached multi-PvP rewards count is above zero;
	/// SelectHistoryButton removes the mark.
	/// </summary>
	public void CheckPVPNewLabel()
	{
		// 랭킹 보상 신청.
		if (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().rewards > 0)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(HistoryButton, 0.8f, -30f, 30f, 0, false);
		}
	}

	void Update()
	{
		// Runs every frame, so the countdown text is rebuilt each frame.
		UpdatePVPTime();
	}

	private void UpdatePVPTime()
	{
		// PVP 종료까지 남은 시간
		const string FORMAT_DAY_HOUR_MINUTE = "PVP_UI_4";
		const string FORMAT_HOUR_MINUTE_SCEOND = "PVP_UI_5";

		// Remaining time is the cached end date minus the server time.
		System.TimeSpan TimeToPVPEnd = Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().endDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

		// With a day or more left, the day/hour/minute format is used; otherwise the
		// hour/minute/second one.
		if (TimeToPVPEnd.Days > 0)
		{
			DescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(FORMAT_DAY_HOUR_MINUTE),
				TimeToPVPEnd.Days.ToString(), TimeToPVPEnd.Hours.ToString(), TimeToPVPEnd.Minutes.ToString());
		}
		else
		{
			// For 1 day 2 h 5 min left, the first format gets 1, 2 and 5; for 3 h 4 min 5 s this
			// format gets 3, 4 and 5.
			DescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(FORMAT_HOUR_MINUTE_SCEOND),
				TimeToPVPEnd.Hours.ToString(), TimeToPVPEnd.Minutes.ToString(), TimeToPVPEnd.Seconds.ToString());
		}

		// A notice text is appended after either countdown format.
		DescLabel.text += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
	}

	private void SetData()
	{
		// Only the points are shown from the battle list reply.
		MyPVPPointLabel.text = MultiPVPData.points.ToString();
	}

	/// <summary>
	/// Shows the rank, with a dash for rank 0, and stores it in NetdataManager. For a nonzero rank
	/// the first reward row of the multi-PvP weekly entry and of the PvP weekly entry for that rank
	/// are each added when found, so the group shows zero to two currencies; rank 0 hides the
	/// group.
	/// </summary>
	private void SetMyPVPInfo(string data)
	{
		LD.EFGameRankData.Ack ack = NJson.Decode<LD.EFGameRankData.Ack>(data);
		if (ack != null)
		{
			MyPVPRankLabel.text = (ack.ranking != 0) ? ack.ranking.ToString() : "-";
			Singleton<GameManager>.instance.NetdataManager.SetMyMultiPVPRanking(ack.ranking);

			if (ack.ranking == 0)
				RewardCurrencyGroup.gameObject.SetActive(false);
			else
			{
				RewardCurrencyGroup.gameObject.SetActive(true);

				List<CurrencyGroup.CurrencySet> currencyList = new List<CurrencyGroup.CurrencySet>();
				RowDataContainer.RankReward.DataSegment rewardSegment = TableManager.GetRankRewardByRankClassNTypeNMinMax(
					REWARD_CLASS.MULTI_PVP_WEEKLY, RANK_TYPE.PVP_RANK, ack.ranking);
				if (rewardSegment != null)
				{
					RowDataContainer.Reward.DataSegment[] rows = TableManager.GetRewardByRewardIndex(rewardSegment.RewardID);

					if(rows != null && rows.Length > 0)
					{
						currencyList.Add(new CurrencyGroup.CurrencySet(rows[0].Type, (int)rows[0].Count, (long)rows[0].Value));
					}
				}

				RowDataContainer.RankReward.DataSegment medalRewardSegment = TableManager.GetRankRewardByRankClassNTypeNMinMax(
					REWARD_CLASS.PVP_WEEKLY, RANK_TYPE.PVP_RANK, ack.ranking);
				if (medalRewardSegment != null)
				{
					RowDataContainer.Reward.DataSegment[] rows = TableManager.GetRewardByRewardIndex(medalRewardSegment.RewardID);

					if (rows != null && rows.Length > 0)
					{
						currencyList.Add(new CurrencyGroup.CurrencySet(rows[0].Type, (int)rows[0].Count, (long)rows[0].Value));
					}
				}

				RewardCurrencyGroup.SetRewardCurrency(currencyList.ToArray());
			}
		}
	}

	public void SelectHelpButton()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(25, null);
	}

	// 베틀 히스토리
	public void SelectHistoryButton()
	{
		// Opening the history also clears the new mark added by CheckPVPNewLabel.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_RECORD_PANEL, LD.EFTopRankerList.RankType.ePVP_MULTI_MODE);
		// new 레이블 삭제
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(HistoryButton);
	}

	// 랭킹 보상 버튼
	public void SelectRankReward()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_RANK_REWARD_PANEL, LD.EFTopRankerList.RankType.ePVP_MULTI_MODE);
	}

	public void SelectShop()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, SHOP_CATEGORY_GROUP.MULTI_PVP);
	}

	// 적을 선택해서 게임시작 하기
	public void SelectBattleButton()
	{
		// The list panel opens only with more than MultiPVPMinListCount members; otherwise a fresh
		// type 1 list is requested and checked again in BattleRefreshDataAck.
		if ((MultiPVPData != null) && 
			(MultiPVPData.members != null) && 
			(MultiPVPData.members.Count > (int)PVPCommon.Values.MultiPVPMinListCount))
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, MultiPVPData);
		}
		else
		{			
			LD.EFMultiPvPBattleList.Req req = new LD.EFMultiPvPBattleList.Req();
			req.type = 1;
			req.SetCallBack(BattleRefreshDataAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, true);
		}
	}

	// 데이터 갱신 후 다시 한변 체크해서 패널 연다
	private void BattleRefreshDataAck(string data)
	{
		// Stores the reply and updates points before the same member-count check; if it still
		// fails, an empty-list message is shown and no further request is sent.
		RefreshDataAck(data);

		if ((MultiPVPData != null) && 
			(MultiPVPData.members != null) && 
			(MultiPVPData.members.Count > (int)PVPCommon.Values.MultiPVPMinListCount))
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, MultiPVPData);
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__pvp_empty");
		}
	}

	// 게인 시작전 PVP 방어팀 설정
	public void SelectTeam(GameObject go)
	{
		// Button object names must parse as 0-based integers; name 0 selects team 1.
		Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(int.Parse(go.name)+1);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.MULTI_PVP);
	}

	public override void Hide()
	{
		base.Hide ();

		// Pairs with the RegistEvent call in Init so a hidden panel stops receiving battle list
		// updates.
		EventListener.RemoveEvent(UpdateMultiPVPData);
	}
}
