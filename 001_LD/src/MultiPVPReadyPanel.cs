/*
 * Shows the pre-battle screen against one chosen opponent, setting that opponent's defence team
 * beside the player's saved team with the same team number. The battle list comes from the static
 * MultiPVPBattleListPanel.MultiPVPData and the opponent from the static selectPVPMember, both of
 * which must be set before Init runs. TeamNo cycles through 1 to TeamCount and drives the opponent
 * group, the three team titles with their attribute labels, and the grid of the player's
 * characters; showing another opponent resets TeamNo to 1. Rank and rewards arrive through the
 * rank request sent from Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiPVPReadyPanel : BasePanel
{
	public UISprite MyAccountIcon;
	public UISprite MyAccountBack;
	public UILabel MyAccountNameLabel;
	public UILabel MyAccountLevelLabel;
	public UILabel MyPVPRankLabel;
	public UILabel MyPVPPointLabel;
	public CurrencyGroup RewardCurrencyGroup;

	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject commonCharacterPref;
	public UILabel MyAttackTeamBPLabel;

	public UILabel CurrentTeamTitleLabel;
	public UILabel LeftTeamTitleLabel;
	public UILabel RightTeamTitleLabel;

	public UILabel CurrentTeamAttributeLabel;
	public UILabel LeftTeamAttributeLabel;
	public UILabel RightTeamAttributeLabel;

	public PVPOtherGroup readyOtherGroup;
	public UILabel honorLabel;

	/// <summary>
	/// Position of the shown opponent among the battle list members; SelectLeft and SelectRight
	/// move it.
	/// </summary>
	private int listIndex = 0;
	private int TeamNo = 1;		// 1 ~ 3

	/// <summary>
	/// Shared across panels; MultiPVPPanel.Init clears it, and ShowPanel expects it to be one of
	/// the battle list members.
	/// </summary>
	public static LD.EFMultiPvPBattleList.Ack.Member selectPVPMember = null;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init (panel, data);

		// Selects the same multi-PvP dungeon and stage as the lobby; SetMyPVPTeam builds its save
		// key from that dungeon's ID.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID((long)GAME_MODE.MULTI_PVP));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(190101L));

		SetMyAccountInfo();
		UpdateMyPvpInfo();

		ShowPanel();
	}

	public void ShowPanel()
	{
		// 준비창 띄우기
		// 팀 회전 그룹
		for (int i = 0; i < MultiPVPBattleListPanel.MultiPVPData.members.Count; ++i)
		{
			// Matched by reference; if no member matches, listIndex keeps its previous value.
			if (MultiPVPBattleListPanel.MultiPVPData.members[i] == selectPVPMember)
			{
				listIndex = i;
				break;
			}
		}

		// 3팀을 돌려 보여준다.
		SetPVPMember(selectPVPMember);

		// 3팀 정보를 세팅한다.
		SetMyPVPTeam();
	}

	private void SetMyAccountInfo()
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(MyAccountIcon, MyAccountBack, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		MyAccountNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		MyAccountLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		MyPVPPointLabel.text = MultiPVPBattleListPanel.MultiPVPData.points.ToString();
	}

	private void SetMyPVPTeam()
	{
		// Rebuilds the player's grid for TeamNo: old children are removed and the team index
		// selected before the saved list for that team is read.
		Util.RemoveAllChild(grid.gameObject);

		// 팀 설정, 체크
		List<LD.Character> selectedCharList = new List<LD.Character>();
		Dictionary<int, List<long>> charActiveSkillDic = new Dictionary<int, List<long>>();

		Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(TeamNo);

		// Key is the dungeon ID text plus TeamNo, the same keys MultiPVPPanel checks and fills.
		string[] seletedcharIndices = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.MULTI_PVP).DungeonID.ToString() + TeamNo.ToString());
		foreach (string charIndex in seletedcharIndices)
		{
			// Saved entries are character group numbers as text; any not found in the account are
			// skipped and left out of the strength.
			LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(charIndex));

			// 캐릭터
			if (character != null)
			{
				selectedCharList.Add(character);
				charActiveSkillDic.Add(character.charGrp, new List<long>());

				// 스킬
				string[] skillIndices = Singleton<GameManager>.instance.GamedataManager.GetSaveSkillPlayerPrefData(character.charGrp);

				// Saved skill indices for each character feed the strength shown below.
				for (int i = 0; i < skillIndices.Length; ++i)
				{
					charActiveSkillDic[character.charGrp].Add(long.Parse(skillIndices[i]));
				}

				Common_Character charPartController = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
				charPartController.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);

				charPartController.SetAttribute_Grade_BotInfo(character);

				UIEventListener.Get(charPartController.gameObject).onPress = charPartController.CharInfoOnPress;
			}
		}

		MyAttackTeamBPLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), Util.GetTeamStrength(selectedCharList, charActiveSkillDic).ToString());
		// grid crop
		scrollView.ResetPosition();
		// The grid is laid out after the scroll view reset, then the view is dragged to its
		// horizontal middle.
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0f, false);
	}

	private void UpdateMyPvpInfo()
	{
		// PVP 명예의 전당
		LD.EFGameRankData.Req rankReq = new LD.EFGameRankData.Req();
		rankReq.rankType = 16;
		rankReq.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		rankReq.SetCallBack(SetMyPVPInfo);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, rankReq, false);
	}

	private void SetMyPVPInfo(string data)
	{
		// Same rank and reward display as on the lobby panel.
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

	private void SetPVPMember(LD.EFMultiPvPBattleList.Ack.Member selectPVPMember)
	{
		// A newly shown opponent always starts at team 1; the honor text then uses
		// Util.GetTeamPVPRatingPoint of the player's cached points and the opponent's points.
		TeamNo = 1;
		readyOtherGroup.Set(selectPVPMember, TeamNo);

		// 따로 보여줌
		honorLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_16", true), Util.GetTeamPVPRatingPoint(Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points, selectPVPMember.points).ToString());
		// 선택 팀
		UpdateTeamLabel();
	}

	public void SelectReady()
	{
		// The team set panel gets the team index SetMyPVPTeam last selected.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.MULTI_PVP);
	}

	public void SelectHelp()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(25, null);
	}

	public void SelectTeamLeft()
	{
		// Wraps from team 1 to TeamCount, so with three teams 1 goes to 3.
		TeamNo--;

		if (TeamNo < 1)
			TeamNo = (int)PVPCommon.Values.TeamCount;

		readyOtherGroup.Set(selectPVPMember, TeamNo);

		UpdateTeamLabel();
		SetMyPVPTeam();
	}

	public void SelectTeamRight()
	{
		// Wraps from TeamCount back to 1.
		TeamNo++;
		if (TeamNo > (int)PVPCommon.Values.TeamCount)
			TeamNo = 1;

		readyOtherGroup.Set(selectPVPMember, TeamNo);

		UpdateTeamLabel();
		SetMyPVPTeam();
	}

	/// <summary>
	/// Titles the current team and both neighbours; each attribute label joins the names from the
	/// team's mask with a slash, or shows a fixed text when the mask holds every attribute bit.
	/// </summary>
	private void UpdateTeamLabel()
	{
		// 선택 팀
		CurrentTeamTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), TeamNo.ToString());
		// 선택 팀 속성
		int teamAttribute = (int)(TableManager.GetFixCByParameter("TEAMPVP_TEAM" + TeamNo.ToString() + "_ATTRIBUTE").Value);
		// For names A, B and C the current team shows A/B/C.
		string attributeStr = string.Empty;
		string[] attributeStringList = Util.GetAttributeStrings(teamAttribute);
		for (int attributeIndex = 0; attributeIndex < attributeStringList.Length; ++attributeIndex)
		{
			if (attributeIndex == attributeStringList.Length - 1)
			{
				attributeStr += attributeStringList[attributeIndex];
			}
			else
			{
				attributeStr += attributeStringList[attributeIndex] + "/";
			}
		}
		CurrentTeamAttributeLabel.text = (teamAttribute == Util.GetAllAttributeBit()) ? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : attributeStr;

		// 왼쪽 팀
		int leftTeamIndex = TeamNo - 1;
		// The left neighbour of team 1 is TeamCount.
		if (leftTeamIndex < 1)
			leftTeamIndex = (int)PVPCommon.Values.TeamCount;

		LeftTeamTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), leftTeamIndex.ToString());
		// 왼쪽 팀 속성
		teamAttribute = (int)(TableManager.GetFixCByParameter("TEAMPVP_TEAM" + leftTeamIndex.ToString() + "_ATTRIBUTE").Value);
		attributeStr = string.Empty;
		attributeStringList = Util.GetAttributeStrings(teamAttribute);
		for (int attributeIndex = 0; attributeIndex < attributeStringList.Length; ++attributeIndex)
		{
			// Side labels break the line after the first name: A, B and C give A/, a line break,
			// then B/C.
			if (attributeIndex == 0)
			{
				attributeStr += attributeStringList[attributeIndex] + "/" + "\n";
			}
			else if (attributeIndex == attributeStringList.Length - 1)
			{
				attributeStr += attributeStringList[attributeIndex];
			}
			else
			{
				attributeStr += attributeStringList[attributeIndex] + "/";
			}
		}
		LeftTeamAttributeLabel.text = (teamAttribute == Util.GetAllAttributeBit()) ? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : attributeStr;

		// 오른쪽 팀
		int rightTeamIndex = TeamNo + 1;
		// The right neighbour of the last team is team 1.
		if (rightTeamIndex > (int)PVPCommon.Values.TeamCount)
			rightTeamIndex = 1;

		RightTeamTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), rightTeamIndex.ToString());
		// 오른쪽 팀 속성
		teamAttribute = (int)(TableManager.GetFixCByParameter("TEAMPVP_TEAM" + rightTeamIndex.ToString() + "_ATTRIBUTE").Value);
		attributeStr = string.Empty;
		attributeStringList = Util.GetAttributeStrings(teamAttribute);
		for (int attributeIndex = 0; attributeIndex < attributeStringList.Length; ++attributeIndex)
		{
			if (attributeIndex == 0)
			{
				attributeStr += attributeStringList[attributeIndex] + "/" + "\n";
			}
			else if (attributeIndex == attributeStringList.Length - 1)
			{
				attributeStr += attributeStringList[attributeIndex];
			}
			else
			{
				attributeStr += attributeStringList[attributeIndex] + "/";
			}
		}
		RightTeamAttributeLabel.text = (teamAttribute == Util.GetAllAttributeBit()) ? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : attributeStr;
	}

	// 좌측으로 LIST 이동
	public void SelectLeft()
	{
		// listIndex cycles between 0 and 3, so only the first four members are reached.
		if (listIndex == 0)
			listIndex = 3;
		else
			--listIndex;

		// Updates the shared selection, then redraws the opponent and the player's team, both at
		// team 1.
		selectPVPMember = MultiPVPBattleListPanel.MultiPVPData.members[listIndex];
		SetPVPMember(selectPVPMember);
		SetMyPVPTeam();
	}
	
	// 우측으로 LIST 이동
	public void SelectRight()
	{
		// Mirror of SelectLeft: index 3 wraps to 0.
		if (listIndex == 3)
			listIndex = 0;
		else
			++listIndex;

		selectPVPMember = MultiPVPBattleListPanel.MultiPVPData.members[listIndex];
		SetPVPMember(selectPVPMember);
		SetMyPVPTeam();
	}
}
