/*
 * Development-only panel that starts a PvP battle against a player found by nickname. The popup
 * offers one type, PVP Single. SelectOK sends a friend-find request for the typed nick; its
 * callback stores the nick on PVPReadyPanel and asks the game server for a PvP test. That callback
 * sets up GamedataManager with a fixed dungeon and stage, the player's PvP team and its skills,
 * and the opponent, then loads the GameLoading scene. SetClientSaveSkillData clears and refills
 * the three skill maps at each start, and copies of them are handed on.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

using LD;
using RowDataContainer;


using LitJson;

/// <summary>
/// 개발전용 임시 UI 입니다.
/// 
/// </summary>
public class TestPanel : BasePanel
{
	#region Sturct
	struct TYPE
	{
		/// <summary>
		/// Popup item text; SelectOK matches currentType against this same constant, so the two
		/// must stay equal.
		/// </summary>
		public const string PVP_SINGLE = "PVP Single"; 
	}
	#endregion Struct
	
	private List<LD.Character> SelectCharacterDataList = new List<LD.Character>();
	/// <summary>
	/// Keyed by charGrp, filled once per team character and copied when the game starts.
	/// </summary>
	private Dictionary<int,List<long>> SelectChatacterActiveSkillList = new Dictionary<int, List<long>>();
	private Dictionary<int,List<long>> SelectChatacterPassiveSkillList = new Dictionary<int, List<long>>();
	private Dictionary<int,long> SelectChatacterNormalSkillList = new Dictionary<int, long>();
	
	public UIPopupList popupList;
	public UIInput input;
	
	public string currentType;
	
	#region instance
	static Dictionary<string,int> amt = null;
	#endregion instance

	#region Init
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		// The popup is rebuilt on each Init, so it holds exactly one entry.
		popupList.Clear();
		popupList.AddItem(TYPE.PVP_SINGLE);
	}
	
	
	#endregion Init

	
	#region ChangePopupList
	public void ChangePopupList(string select)
	{
		// Receives the popup's selected text; clearing the input gives each type an empty field.
		currentType = select;
		input.value = string.Empty;
	}
	#endregion ChangePopupList

	#region SelectOK
	public void SelectOK()
	{
		// Any type other than PVP Single sends nothing, but the input is still cleared below.
		switch(currentType)
		{
		case TYPE.PVP_SINGLE:
			LD.EFFriendFind.Req findReq = new LD.EFFriendFind.Req();
			findReq.nick = input.value;
			findReq.SetCallBack(FriendFindCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game,findReq);
			break;
		
		}
		input.value = string.Empty;
	}
	#endregion SelectOK

	#region FriendFind
	void FriendFindCallback(string data)
	{
		LD.EFFriendFind.Ack findAck = NJson.Decode<LD.EFFriendFind.Ack>(data);
		// Only a bFlag of 1 continues; any other value ends the flow without a message.
		if(findAck.bFlag == 1)
		{
			// The shared member is created only when absent, so an existing one keeps its other
			// fields and only gets the new nick.
			if(PVPReadyPanel.selectPVPMember == null)
				PVPReadyPanel.selectPVPMember = new LD.EFPvPBattleList.Member();
			PVPReadyPanel.selectPVPMember.nick = findAck.friend.nick;
			LD.EFPvPTest.Req testReq = new LD.EFPvPTest.Req();
			testReq.opUid = findAck.friend.uid;
			testReq.SetCallBack(PvPTestCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game,testReq);
		}
	
	}
	#endregion FriendFind

	#region PvPTest
	void PvPTestCallback(string data)
	{
		LD.EFPvPTest.Ack testAck = NJson.Decode<LD.EFPvPTest.Ack>(data);
		
		
		
		
		
		
		Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(GAME_MODE.PVP);
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101));
		
		
		
		
		// Stage_Resource and StageID used below come from this stage data.
		RowDataContainer.StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
		
		
		List<int> selectCharacterGroupIndexList = new List<int>();
		// Cleared at each start so skills from an earlier run do not carry over and the Add calls
		// in SetClientSaveSkillData meet no old keys.
		SelectChatacterActiveSkillList.Clear();
		SelectChatacterPassiveSkillList.Clear();
		SelectChatacterNormalSkillList.Clear();


		
		foreach (LD.Account.Team.Character item in Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots)
		{
			LD.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(item.charGrp);
			// Team slots whose charGrp has no character data are skipped, which leaves them out of
			// both the character list and the skill maps.
			if(charInfo != null)
			{
				selectCharacterGroupIndexList.Add(charInfo.charGrp);
				SetClientSaveSkillData(charInfo, item.skills);
			}
		}
		
		
		// New dictionaries with the same entries are passed on, so clearing these fields at a
		// later start does not empty the dictionaries GamedataManager was given.
		Dictionary<int,List<long>> charActiveSkillsList = new Dictionary<int, List<long>>(SelectChatacterActiveSkillList);
		Dictionary<int,List<long>> charPassiveSkillsList = new Dictionary<int, List<long>>(SelectChatacterPassiveSkillList);
		Dictionary<int,long> charNormalSkillsList = new Dictionary<int, long>(SelectChatacterNormalSkillList);
		
		Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(selectCharacterGroupIndexList.ToArray(), stageData.StageID.ToString());
		Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(selectCharacterGroupIndexList, charActiveSkillsList, charPassiveSkillsList, charNormalSkillsList);
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(-1);
		
		Singleton<GameManager>.instance.GamedataManager.GameReady();
		Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(testAck.opponent);
		
		// Reserves the loading state with the stage resource, target panel and load type before
		// the scene load that follows.
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
		                                                           new object[]{stageData.Stage_Resource,UI_PANEL.BASE_GAME_PANEL,GameLoadingPanel.LoadType.TYPE_GAME});
		
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}
	
	/// <summary>
	/// Fills the three per-character skill maps. Dictionary.Add throws if the same charGrp arrives
	/// twice within one start; the maps are cleared at each start.
	/// </summary>
	private void SetClientSaveSkillData(LD.Character characterInfo, List<long> skillDL)
	{
		// The active list held for this character is a copy of skillDL, so the skills added below
		// do not reach skillDL.
		SelectChatacterActiveSkillList.Add(characterInfo.charGrp, new List<long>(skillDL));
		
		List<long> activeSkills = new List<long>();
	
		Char_Skill.DataSegment[] skillList = TableManager.GetCharSkillsByBelowGrade(characterInfo.charGrp, characterInfo.grade);
		for (int i = 0; i < skillList.Length; i++)
		{
			if (skillList[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
			{
				// The skill level is the character's saved level for that skill, looked up by its
				// index as a string, or 1 when it is absent.
				LDSkillProperty skillProperty = new LDSkillProperty(skillList[i].skill_index, characterInfo.active.ContainsKey(skillList[i].skill_index.ToString()) ? characterInfo.active[skillList[i].skill_index.ToString()].level : 1);
				
				if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
				{
					// The first normal attack is stored; a later one replaces it only while the
					// stored ID is not 0.
					if (SelectChatacterNormalSkillList.ContainsKey(characterInfo.charGrp) == false)
					{
						SelectChatacterNormalSkillList.Add(characterInfo.charGrp, skillProperty.SkillID);
					}
					else if(SelectChatacterNormalSkillList.ContainsKey(characterInfo.charGrp) && (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK) && SelectChatacterNormalSkillList[characterInfo.charGrp] != 0)
					{
						SelectChatacterNormalSkillList[characterInfo.charGrp] = skillProperty.SkillID;
					}
				}
				
				// Table active skills top up the copied list to at most two distinct IDs. One
				// saved skill gets the first new table active added; two saved skills get none.
				if (skillProperty.SkillType == SKILL_TYPE.SKILL_ACTIVE && SelectChatacterActiveSkillList[characterInfo.charGrp].Count < 2 && SelectChatacterActiveSkillList[characterInfo.charGrp].Contains(skillProperty.SkillID) == false)
				{
					SelectChatacterActiveSkillList[characterInfo.charGrp].Add(skillProperty.SkillID);
				}
			}
			else if (skillList[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
			{
				// Aura entries are collected into the list that is stored as this character's
				// passive skills.
				activeSkills.Add(skillList[i].skill_index);
			}
		}
		
		SelectChatacterPassiveSkillList.Add(characterInfo.charGrp, activeSkills);
		
	}
	#endregion PvPTest

	#region SelectClose
	public void SelectClose()
	{
		// Closing only hides the panel; the skill maps keep their last contents until the next
		// start clears them.
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.TEST_PANEL);
	}
	#endregion SelectClose
}
