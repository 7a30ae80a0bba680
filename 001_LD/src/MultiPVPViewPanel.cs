/*
 * Compares the player's three PVP teams with a ranked opponent's teams. Init fills the player's
 * account labels, then sends two requests: the player's own rank data, and the opponent's summary
 * by uid. Each reply is handled in its own callback. When the summary arrives, team 1 is selected
 * and three refreshes run in a fixed order: the opponent group, the team title and attribute
 * labels, and the player's saved team. SelectTeamLeft and SelectTeamRight cycle SelectTeamNo
 * through 1 to 3 and repeat the same three refreshes using the stored targetInfo and ranking.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LD;
using TextInterpretor;

public class MultiPVPViewPanel : BasePanel 
{
    public UISprite	    MyAccountIcon;
	public UISprite 	MyAccountBack;
	public UILabel MyAccountNameLabel;
	public UILabel MyAccountLevelLabel;
	public UILabel MyPVPRankLabel;	
	public UILabel MyPVPPointLabel;
	public CurrencyGroup RewardCurrencyGroup;
	public UIScrollView scrollView;	
	public UIGrid grid;
	public GameObject commonCharacterPref;

	public UILabel MyAttackTeamBPLabel;    //팀 전투력

	public UILabel CurrentTeamTitleLabel;
	public UILabel LeftTeamTitleLabel;
	public UILabel RightTeamTitleLabel;
	public UILabel CurrentTeamAttributeLabel;
	public UILabel LeftTeamAttributeLabel;
	public UILabel RightTeamAttributeLabel;

	public PVPOtherGroup readyOtherGroup;

	UserSummary targetInfo;
	EFTopRankerList.WeeklyRank ranking;

    /// <summary>
    /// data is expected to be an EFTopRankerList.WeeklyRank, because the "as" cast yields null for
    /// any other type and ranking.uid is read right after.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

		SetMyAccountInfo();
		UpdateMyPvpInfo();
		ranking = data as EFTopRankerList.WeeklyRank;
		EFUserSummary.Req req = new EFUserSummary.Req();
		req.uid = ranking.uid;

		req.SetCallBack(UserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

	/// <summary>
	/// The summary is kept in targetInfo so that later team switches can reuse it without a new
	/// request.
	/// </summary>
	void UserSummaryAck(string data)
	{
		var result = NJson.Decode<EFUserSummary.Ack>(data);
		targetInfo = result.summary;
		
		SetPVPMember();
	}

	/// <summary>
	/// Holds the team number in the range 1 to 3, which is shared by the label, opponent and
	/// own-team refreshes.
	/// </summary>
	int SelectTeamNo = 1;
    void SetPVPMember()
	{
		SelectTeamNo = 1;

		readyOtherGroup.Set(targetInfo, ranking, SelectTeamNo);
		UpdateTeamLabel();
		SetMyPVPTeam();
	}
	/// <summary>
	/// Fills the centre label from the selected team and the side labels from its wrapped
	/// neighbours. Each team's attribute mask comes from the table parameter
	/// TEAMPVP_TEAM{n}_ATTRIBUTE. When that mask equals the all-attribute bits, one table text
	/// replaces the list of names.
	/// </summary>
	void UpdateTeamLabel()
	{
		CurrentTeamTitleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), SelectTeamNo.ToString());
		
		int attribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM"+SelectTeamNo.ToString()+"_ATTRIBUTE").Value;
		string AttributeText = string.Empty;
		string[] attributes = Util.GetAttributeStrings(attribute);
		// For the centre label the names are joined with "/", so ["A","B","C"] becomes "A/B/C".
		for (int i = 0; i<attributes.Length; i++)
		{
			if (i == attributes.Length-1)
				AttributeText += attributes[i];
			else
				AttributeText += attributes[i] + "/";
		}

		CurrentTeamAttributeLabel.text = attribute==Util.GetAllAttributeBit() ? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : AttributeText;

		// The left neighbour wraps downward, so team 1 shows team 3 on the left.
		int nextTeamNo = SelectTeamNo-1;
		if (nextTeamNo < 1)
			nextTeamNo = 3;
		LeftTeamTitleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), nextTeamNo.ToString());
		attribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM"+nextTeamNo.ToString()+"_ATTRIBUTE").Value;
		AttributeText = string.Empty;
		attributes = Util.GetAttributeStrings(attribute);
		// For the side labels a line break follows the first name, so ["A","B","C"] becomes
		// "A/\nB/C".
		for (int i = 0; i<attributes.Length; i++)
		{
			if (i == 0)
				AttributeText += attributes[i] + "/\n";
			else if (i == attributes.Length-1)
				AttributeText += attributes[i];
			else
				AttributeText += attributes[i] + "/";
		}
		LeftTeamAttributeLabel.text = attribute==Util.GetAllAttributeBit() ? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : AttributeText;

		// The right neighbour wraps upward, so team 3 shows team 1 on the right.
		nextTeamNo = SelectTeamNo+1;
		if (nextTeamNo > 3)
			nextTeamNo = 1;
		RightTeamTitleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), nextTeamNo.ToString());
		attribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM"+nextTeamNo.ToString()+"_ATTRIBUTE").Value;
		AttributeText = string.Empty;
		attributes = Util.GetAttributeStrings(attribute);
		for (int i = 0; i<attributes.Length; i++)
		{
			if (i == 0)
				AttributeText += attributes[i] + "/\n";
			else if (i == attributes.Length-1)
				AttributeText += attributes[i];
			else
				AttributeText += attributes[i] + "/";
		}
		RightTeamAttributeLabel.text = attribute==Util.GetAllAttributeBit() ? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : AttributeText;
	}

	/// <summary>
	/// Requests rank type 16 keyed by the player's own account UID; the reply is handled in
	/// SetMyPVPInfo.
	/// </summary>
	void UpdateMyPvpInfo()
	{
		EFGameRankData.Req req = new EFGameRankData.Req();
		req.rankType = 16;
		req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		req.SetCallBack(SetMyPVPInfo);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// A null decode leaves every label unchanged. A ranking of 0 is shown as "-" and hides the
	/// rewards. Any other ranking looks up the weekly reward rows of two reward classes for that
	/// rank and shows at most two currencies.
	/// </summary>
	void SetMyPVPInfo(string data)
	{
		EFGameRankData.Ack result = NJson.Decode<EFGameRankData.Ack>(data);

		if (result != null)
		{
			MyPVPRankLabel.text = result.ranking!=0 ? result.ranking.ToString() : "-";
			MyPVPPointLabel.text = result.value.ToString();
			// The ranking is stored for other code even when it is 0.
			Singleton<GameManager>.instance.NetdataManager.SetMyMultiPVPRanking(result.ranking);
			if (result.ranking == 0)
			{
				RewardCurrencyGroup.gameObject.SetActive(false);
			}
			else
			{
				RewardCurrencyGroup.gameObject.SetActive(true);
				List<CurrencyGroup.CurrencySet> currencyList = new List<CurrencyGroup.CurrencySet>();
				RowDataContainer.RankReward.DataSegment achievemenData =  TableManager.GetRankRewardByRankClassNTypeNMinMax(REWARD_CLASS.MULTI_PVP_WEEKLY, RANK_TYPE.PVP_RANK, result.ranking);
				if(achievemenData != null)
				{
					RowDataContainer.Reward.DataSegment[] rewards = TableManager.GetRewardByRewardIndex(achievemenData.RewardID);
					if(rewards != null && rewards.Length > 0)
					{
						// Only the first reward row of each rank entry is shown.
						currencyList.Add(new CurrencyGroup.CurrencySet(rewards[0].Type,(int)rewards[0].Count,(long)rewards[0].Value));
					}
				}
				RowDataContainer.RankReward.DataSegment dungeonData;
				dungeonData = TableManager.GetRankRewardByRankClassNTypeNMinMax(REWARD_CLASS.PVP_WEEKLY, RANK_TYPE.PVP_RANK, result.ranking);
				if(dungeonData != null)
				{
					RowDataContainer.Reward.DataSegment[] rewards = TableManager.GetRewardByRewardIndex(dungeonData.RewardID);
					if(rewards != null && rewards.Length > 0)
					{
						currencyList.Add(new CurrencyGroup.CurrencySet(rewards[0].Type,(int)rewards[0].Count,(long)rewards[0].Value));
					}
				}
				RewardCurrencyGroup.SetRewardCurrency(currencyList.ToArray());
			}
		}
	}

	void SetMyAccountInfo()
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(MyAccountIcon, MyAccountBack,Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		MyAccountNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		MyAccountLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
	}

	/// <summary>
	/// Rebuilds the grid from scratch. It first records the selected team index in GamedataManager,
	/// then loads that team's saved character IDs and each character's saved skills. It then adds
	/// one scaled card per character that is found and sets the team strength label.
	/// </summary>
	void SetMyPVPTeam()
	{
		NGUITools.RemoveAllChild(grid.gameObject);
		List<Character> team = new List<Character>();
		Dictionary<int, System.Collections.Generic.List<long>> skillDic = new Dictionary<int, System.Collections.Generic.List<long>>();
		
		//내 팀이 지금뭔지
		Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(SelectTeamNo);
		// Takes the first dungeon row of type 1901; its DungeonID joined with the team number
		// forms the save key, so DungeonID 5000 and team 2 give "50002".
		RowDataContainer.DungeonInfo.DataSegment adata = TableManager.GetDungeonInfoByType(1901)[0];
		string[] savedatas = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(adata.DungeonID + SelectTeamNo.ToString());
		
		foreach (string savedata in savedatas) 
		{
			// int.Parse throws on a non-numeric saved entry. A character that is not found is
			// still added to team as null but gets no skills and no card.
			Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter (int.Parse(savedata));
			team.Add (charInfo);
			if (charInfo != null) 
			{
				// Dictionary.Add throws if two saved characters share the same charGrp.
				skillDic.Add (charInfo.charGrp, new List<long> ());
				string[] skillPlayerPrefData = Singleton<GameManager>.instance.GamedataManager.GetSaveSkillPlayerPrefData(charInfo.charGrp, 1901, adata.DungeonID);
				for(int i = 0; i < skillPlayerPrefData.Length; i ++)
				{
					skillDic[charInfo.charGrp].Add(long.Parse(skillPlayerPrefData[i]));
				}

				GameObject aCharObject = NGUITools.AddChild(grid.gameObject, commonCharacterPref);
				Common_Character aChar = aCharObject.GetComponent<Common_Character>();
				aCharObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
				aChar.SetAttribute_Grade_BotInfo (charInfo);
				UIEventListener.Get(aCharObject).onPress = aChar.CharInfoOnPress;
			}
		}
		// The team strength is computed from the team list, including any null entries, and the
		// per-group skill lists.
		MyAttackTeamBPLabel.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1", false), Util.GetTeamStrength(team, skillDic).ToString());
		
		// The scroll view is reset after the children are replaced, and the drag amount of 0.5
		// puts the view at the horizontal middle.
		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0f, false);
	}

	public void SelectTeamLeft()
	{
		SelectTeamNo--;
		if (SelectTeamNo < 1)
			SelectTeamNo = 3;

		readyOtherGroup.Set(targetInfo, ranking, SelectTeamNo);
		UpdateTeamLabel();
		SetMyPVPTeam();
	}

	public void SelectTeamRight()
	{
		SelectTeamNo++;
		if (SelectTeamNo > 3)
			SelectTeamNo = 1;

		readyOtherGroup.Set(targetInfo, ranking, SelectTeamNo);
		UpdateTeamLabel();
		SetMyPVPTeam();
	}
}
