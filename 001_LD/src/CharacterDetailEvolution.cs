/*
 * Shows a character's current and next-grade forms side by side, with battle points, skill icons
 * and an evolve button priced from the grade table. SetData must run first: it caches the
 * character and its current-grade property, then fills the 3D models, battle points and both skill
 * grids, and every click handler later reads those cached fields. Each skill grid lists owned
 * skills, then skills gained at the next grade, then skills locked until later grades, and selects
 * one icon so the description pane is filled on open. Pressing evolve sends a request whose reply
 * refreshes stored data and hands control back to the detail panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetailEvolution : MonoBehaviour {

	public UILabel charNameLabel;

	public GameObject nowCharRoot;
	public GameObject afterCharRoot;
	public GameObject common_3dCharObj;

	public UILabel nowBPLabel;
	public UILabel afterBPLabel;

	public UIGrid activeSkillIconGrid;
	public GameObject common_SkillUIObj;

	public UILabel activeSkillTilteLabel;
	public UIScrollView activeSkillDescScroll;
	public UILabel activeSkillDescLabel;

	public UIGrid passiveSkillIconGrid;

	public UILabel passiveSkillTitleLabel;
	public UIScrollView passiveSkillDescScroll;
	public UILabel passiveSkillDescLabel;

	public GameObject evolutionButton;
	public GameObject evolutionGroup;

	/// <summary>
	/// Set by SetData; every later method reads the character's group, grade, level and skill maps
	/// from here.
	/// </summary>
	LD.Character charInfo;
	/// <summary>
	/// Property row for the current grade; used for the name label, for stat generation in the
	/// description panes and for the evolution group lookups in EvolutionClick.
	/// </summary>
	LDCharacterProperty charData;

	/// <summary>
	/// Tracks the clickable icons of each grid so a click can clear every other icon's highlight;
	/// the empty padding slots are never added to these lists.
	/// </summary>
	List<Common_SkillUI> activeSkillUIObjList = new List<Common_SkillUI>();
	List<Common_SkillUI> passiveSkillUIObjList = new List<Common_SkillUI>();

	void Init()
	{
		evolutionGroup.SetActive(true);
	}

	public void SetData(LD.Character charInfo)
	{
		Init();
		this.charInfo = charInfo;
		charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);

		charNameLabel.text = charData.ClassName + " Lv." + charInfo.level;

		// The cost label is found by child name, so the button prefab must keep a child called
		// "CostLabel".
		UILabel evolutionCostLabel = evolutionButton.transform.FindChild("CostLabel").GetComponent<UILabel>();
		
		// The button is live only when the evolution table has a row for the next grade; when the
		// lookup returns null the button is disabled and the cost label is left untouched.
		if(TableManager.GetEvolution_GradeByGrade(charInfo.grade+1) != null)
		{
			evolutionButton.collider.enabled = true;
			evolutionButton.GetComponent<UIButton>().EnableColor(true);
			int costGold = TableManager.GetEvolution_GradeByGrade(charInfo.grade+1).NeedGold;
			// Registers EvolutionClick together with the gold cost, so the evolve handler is
			// reached through the currency button path rather than a direct listener.
			Util.RegistCurrencyButton(CURRENCY_TYPE.GOLD, costGold, 0, evolutionButton, EvolutionClick);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(evolutionCostLabel, CURRENCY_TYPE.GOLD, costGold, 0);
		}
		else
		{
			evolutionButton.collider.enabled = false;
			evolutionButton.GetComponent<UIButton>().EnableColor(false);
		}

		// These run after charInfo and charData are assigned, because all four fill steps read
		// them.
		Set3dCharacter();
		SetBattlePoint();
		SetActiveSkill();
		SetPassiveSkill();
	}

	/// <summary>
	/// Builds the current and next-grade battle point labels from the same character object by
	/// raising its grade, generating stats, and then restoring it.
	/// </summary>
	void SetBattlePoint()
	{
		int nowGrade = charInfo.grade;
		LDCharacterProperty nowCharData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);
		LDPawnStatInfo nowPawnStatInfo = CharacterGenerator.GenerateStatInfo(nowCharData, charInfo);

		nowBPLabel.text = TableManager.ParseUICode("Battle_Point_2", true) + ": " + Util.GetCharacterStatStrength(charInfo, nowCharData, nowPawnStatInfo, null);

		// Temporarily raising the grade lets stat generation and the strength calculation see the
		// next-grade character; for example grade 3 is read as 4 for the after label.
		charInfo.grade = charInfo.grade+1;

		LDCharacterProperty afterCharData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);
		LDPawnStatInfo afterPawnStatInfo = CharacterGenerator.GenerateStatInfo(afterCharData, charInfo);

		afterBPLabel.text = TableManager.ParseUICode("Battle_Point_2", true) + ": " + Util.GetCharacterStatStrength(charInfo, afterCharData, afterPawnStatInfo, null, charInfo.level);

		// Restores the real grade; charInfo is the shared character object, so leaving it raised
		// would make the skill grids and the evolve check read the wrong grade.
		charInfo.grade = nowGrade;
	}

	/// <summary>
	/// Rebuilds both model slots from scratch; the left slot uses the current grade and the right
	/// slot grade+1, both with the same spirit value.
	/// </summary>
	void Set3dCharacter()
	{
		Util.RemoveAllChild(nowCharRoot);
		Util.RemoveAllChild(afterCharRoot);

		GameObject nowCharObj = NGUITools.AddChild(nowCharRoot, common_3dCharObj);
		Common_3dCharacter nowChar3d = nowCharObj.GetComponent<Common_3dCharacter>();
		
		nowChar3d.Set3dCharacter(Common_3dCharacter.Type.TITLE_EVOLUTION, charInfo.charGrp, charInfo.grade, 0, charInfo.spirit, null);

		GameObject afterCharObj = NGUITools.AddChild(afterCharRoot, common_3dCharObj);
		Common_3dCharacter afterChar3d = afterCharObj.GetComponent<Common_3dCharacter>();
		
		afterChar3d.Set3dCharacter(Common_3dCharacter.Type.TITLE_EVOLUTION, charInfo.charGrp, charInfo.grade+1, 0, charInfo.spirit, null);
	}

	/// <summary>
	/// Builds the active skill grid in three tiers: skills unlocked at or below the current grade,
	/// skills gained at exactly grade+1, and the rest up to the character's max grade.
	/// </summary>
	void SetActiveSkill()
	{
		activeSkillUIObjList.Clear();
		Util.RemoveAllChild(activeSkillIconGrid.gameObject);

		List<long> haveSkillIDList = new List<long>();
		RowDataContainer.Char_Skill.DataSegment[] haveSkill = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade, LD.Protocol.Enum.CharSkillTypeInt.Skill);
		for(int i=0; i<haveSkill.Length; i++)
		{
			haveSkillIDList.Add(haveSkill[i].skill_index);
		}

		List<long> gradeUpSkillIDList = new List<long>();
		RowDataContainer.Char_Skill.DataSegment[] gradeUpSkill = TableManager.GetCharSkills(charInfo.charGrp, charInfo.grade+1, 1);
		for(int i=0; i<gradeUpSkill.Length; i++)
		{
			gradeUpSkillIDList.Add(gradeUpSkill[i].skill_index);
		}

		List<long> unUseSkillIDList = new List<long>();
		// The locked tier is every skill up to max grade minus the other two lists; for example
		// owned {A,B}, next grade {C} and all {A,B,C,D} leaves {D}.
		RowDataContainer.Char_Skill.DataSegment[] unUseSkill = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, TableManager.GetCharMaxGrade(charInfo.charGrp), LD.Protocol.Enum.CharSkillTypeInt.Skill);
		for(int i=0; i<unUseSkill.Length; i++)
		{
			if(!haveSkillIDList.Contains(unUseSkill[i].skill_index) 
				&& !gradeUpSkillIDList.Contains(unUseSkill[i].skill_index))
			{
				unUseSkillIDList.Add(unUseSkill[i].skill_index);
			}
		}

		for(int i=0; i<haveSkillIDList.Count; i++)
		{
			// Level comes from the character's owned-skill map keyed by the ID's string form; a
			// skill missing from the map shows at level 1.
			LDSkillProperty skillInfo = new LDSkillProperty(haveSkillIDList[i],
			                                                charInfo.active.ContainsKey(haveSkillIDList[i].ToString()) ? charInfo.active[haveSkillIDList[i].ToString()].level : 1);
			if(skillInfo.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)		// 스타트 스킬은 출력하지 않는다
				continue;
			GameObject skillUIObj = NGUITools.AddChild(activeSkillIconGrid.gameObject, common_SkillUIObj);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetSkill(skillInfo, skillInfo.Level);

			activeSkillUIObjList.Add(commonSkillUI);

			UIEventListener.Get(skillUIObj).onClick = ActiveSkillUIObjClick;
		}

		GameObject firstSkillObj = null;

		for(int i=0; i<gradeUpSkillIDList.Count; i++)
		{
			LDSkillProperty skillInfo = new LDSkillProperty(gradeUpSkillIDList[i],
			                                                charInfo.active.ContainsKey(gradeUpSkillIDList[i].ToString()) ? charInfo.active[gradeUpSkillIDList[i].ToString()].level : 1);
			if(skillInfo.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)		// 스타트 스킬은 출력하지 않는다
				continue;
			GameObject skillUIObj = NGUITools.AddChild(activeSkillIconGrid.gameObject, common_SkillUIObj);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetGradeUpSkill(skillInfo);

			activeSkillUIObjList.Add(commonSkillUI);

			UIEventListener.Get(skillUIObj).onClick = ActiveSkillUIObjClick;

			// Remembers the first next-grade icon so it, rather than an owned skill, is selected
			// when the grid opens.
			if(firstSkillObj == null)
			{
				firstSkillObj = skillUIObj;
			}
		}

		for(int i=0; i<unUseSkillIDList.Count; i++)
		{
			LDSkillProperty skillInfo = new LDSkillProperty(unUseSkillIDList[i],
			                                                charInfo.active.ContainsKey(unUseSkillIDList[i].ToString()) ? charInfo.active[unUseSkillIDList[i].ToString()].level : 1);
			if(skillInfo.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)		// 스타트 스킬은 출력하지 않는다
				continue;
			GameObject skillUIObj = NGUITools.AddChild(activeSkillIconGrid.gameObject, common_SkillUIObj);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetUnUseSkill(skillInfo, charInfo.charGrp);

			activeSkillUIObjList.Add(commonSkillUI);

			UIEventListener.Get(skillUIObj).onClick = ActiveSkillUIObjClick;
		}

		// Pads the grid to six cells; for example four real icons add two empty slots, while six
		// or more add none. Empty slots get no click handler and are not tracked.
		for(int i=activeSkillIconGrid.transform.childCount; i<6; i++)
		{
			GameObject emptySkillObj = NGUITools.AddChild(activeSkillIconGrid.gameObject, common_SkillUIObj);
			emptySkillObj.GetComponent<Common_SkillUI>().SetEmptySkill(2);
		}
		
		activeSkillIconGrid.Reposition();

		// Falls back to the first tracked icon when no next-grade skill exists; with no icons at
		// all the description pane keeps its previous text.
		if(firstSkillObj != null)
			ActiveSkillUIObjClick(firstSkillObj);
		else if( activeSkillUIObjList.Count > 0 )
			ActiveSkillUIObjClick(activeSkillUIObjList[0].gameObject);
	}

	/// <summary>
	/// Mirrors SetActiveSkill for aura skills, using the passive map and type 2 for next-grade
	/// rows; unlike the active grid, next-grade and locked auras are always built at level 1 and no
	/// entry is skipped by skill type.
	/// </summary>
	void SetPassiveSkill()
	{
		passiveSkillUIObjList.Clear();
		Util.RemoveAllChild(passiveSkillIconGrid.gameObject);

		List<long> haveSkillIDList = new List<long>();
		RowDataContainer.Char_Skill.DataSegment[] haveSkill = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade, LD.Protocol.Enum.CharSkillTypeInt.Aura);
		for(int i=0; i<haveSkill.Length; i++)
		{
			haveSkillIDList.Add(haveSkill[i].skill_index);
		}
		
		List<long> gradeUpSkillIDList = new List<long>();
		RowDataContainer.Char_Skill.DataSegment[] gradeUpSkill = TableManager.GetCharSkills(charInfo.charGrp, charInfo.grade+1, 2);
		for(int i=0; i<gradeUpSkill.Length; i++)
		{
			gradeUpSkillIDList.Add(gradeUpSkill[i].skill_index);
		}
		
		List<long> unUseSkillIDList = new List<long>();
		RowDataContainer.Char_Skill.DataSegment[] unUseSkill = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, TableManager.GetCharMaxGrade(charInfo.charGrp), LD.Protocol.Enum.CharSkillTypeInt.Aura);
		for(int i=0; i<unUseSkill.Length; i++)
		{
			if(!haveSkillIDList.Contains(unUseSkill[i].skill_index) 
			   && !gradeUpSkillIDList.Contains(unUseSkill[i].skill_index))
			{
				unUseSkillIDList.Add(unUseSkill[i].skill_index);
			}
		}
		
		for(int i=0; i<haveSkillIDList.Count; i++)
		{
			LDAuraSkillProperty skillInfo = new LDAuraSkillProperty(haveSkillIDList[i],
			                                                	charInfo.passive.ContainsKey(haveSkillIDList[i].ToString()) ? charInfo.passive[haveSkillIDList[i].ToString()].level : 1);
			GameObject skillUIObj = NGUITools.AddChild(passiveSkillIconGrid.gameObject, common_SkillUIObj);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetAura(skillInfo, skillInfo.Level);
			
			passiveSkillUIObjList.Add(commonSkillUI);
			
			UIEventListener.Get(skillUIObj).onClick = PassiveSkillUIObjClick;
		}
		
		GameObject firstSkillObj = null;
		
		for(int i=0; i<gradeUpSkillIDList.Count; i++)
		{
			LDAuraSkillProperty skillInfo = new LDAuraSkillProperty(gradeUpSkillIDList[i], 1);
			GameObject skillUIObj = NGUITools.AddChild(passiveSkillIconGrid.gameObject, common_SkillUIObj);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetGradeUpAura(skillInfo);
			
			passiveSkillUIObjList.Add(commonSkillUI);
			
			UIEventListener.Get(skillUIObj).onClick = PassiveSkillUIObjClick;
			
			if(firstSkillObj == null)
			{
				firstSkillObj = skillUIObj;
			}
		}
		
		for(int i=0; i<unUseSkillIDList.Count; i++)
		{
			LDAuraSkillProperty skillInfo = new LDAuraSkillProperty(unUseSkillIDList[i], 1);
			GameObject skillUIObj = NGUITools.AddChild(passiveSkillIconGrid.gameObject, common_SkillUIObj);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetUnUseAura(skillInfo, charInfo.charGrp);
			
			passiveSkillUIObjList.Add(commonSkillUI);
			
			UIEventListener.Get(skillUIObj).onClick = PassiveSkillUIObjClick;
		}
		
		for(int i=passiveSkillIconGrid.transform.childCount; i<6; i++)
		{
			GameObject emptySkillObj = NGUITools.AddChild(passiveSkillIconGrid.gameObject, common_SkillUIObj);
			emptySkillObj.GetComponent<Common_SkillUI>().SetEmptySkill(2);
		}
		
		passiveSkillIconGrid.Reposition();
		
		if(firstSkillObj != null)
			PassiveSkillUIObjClick(firstSkillObj);
		else if( passiveSkillUIObjList.Count > 0 )
			PassiveSkillUIObjClick(passiveSkillUIObjList[0].gameObject);
	}

	/// <summary>
	/// Icons reporting skill ID 0 are ignored, leaving the selection and description unchanged;
	/// otherwise exactly one icon in the list ends up highlighted.
	/// </summary>
	void ActiveSkillUIObjClick(GameObject go)
	{
		long skillID = go.GetComponent<Common_SkillUI>().skillID;
		if(skillID == 0)
			return;

		foreach(Common_SkillUI commonSkillUI in activeSkillUIObjList)
		{
			commonSkillUI.SetSelectSprite(false);
		}

		go.GetComponent<Common_SkillUI>().SetSelectSprite(true);

		AtiveSkillClick(skillID);
	}

	/// <summary>
	/// Fills the active description pane for the chosen skill at the level stored for this
	/// character group.
	/// </summary>
	void AtiveSkillClick(long skillID)
	{
		int nowLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID);
		RowDataContainer.Skills.DataSegment skillData = TableManager.GetSkillBySkillID(skillID);
		string description = string.Empty;

		// A stored level of 0 means the character does not have the skill yet: the pane gets a
		// first line, wrapped in NGUI color markup, naming the Evolution_Grade that unlocks it,
		// and level 1 is used so a description can still be built.
		if(nowLevel == 0)
		{
			int gradeUpCharGrade = TableManager.GetCharSkillByGroupID_SkillID(charInfo.charGrp, skillID, 1).Evolution_Grade;

			description += "[FAED7D]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_61", false), gradeUpCharGrade.ToString()) + "[-]" + "\n";
			nowLevel = 1;
		}

		activeSkillTilteLabel.text = skillData.Name + " Lv." + nowLevel;

		// Description numbers come from freshly generated stats plus passive bonuses, so the
		// values in the text follow the character's current grade.
		LDPawnStatInfo charPawnInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
		Util.AddStatInfoByPassive(charPawnInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, 1);

		description += LDStringWrapper.ParseSkillDescription(new LDSkillProperty(skillData, nowLevel), charPawnInfo);
		activeSkillDescLabel.text = description;

		activeSkillDescScroll.ResetPosition();
	}

	void PassiveSkillUIObjClick(GameObject go)
	{
		long skillID = go.GetComponent<Common_SkillUI>().skillID;
		if(skillID == 0)
			return;
		
		foreach(Common_SkillUI commonSkillUI in passiveSkillUIObjList)
		{
			commonSkillUI.SetSelectSprite(false);
		}
		
		go.GetComponent<Common_SkillUI>().SetSelectSprite(true);
		
		PassiveSkillClick(skillID);
	}

	/// <summary>
	/// Same flow as AtiveSkillClick for auras, except the title shows the aura name without a
	/// level.
	/// </summary>
	void PassiveSkillClick(long skillID)
	{
		int nowLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID);
		string description = string.Empty;

		if(nowLevel == 0)
		{
			int gradeUpCharGrade = TableManager.GetCharSkillByGroupID_SkillID(charInfo.charGrp, skillID, 2).Evolution_Grade;
			description += "[FAED7D]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_61", false), gradeUpCharGrade.ToString()) + "[-]" + "\n";
			nowLevel = 1;
		}

		LDAuraSkillProperty auraSkillData = new LDAuraSkillProperty(skillID, nowLevel);

		passiveSkillTitleLabel.text = auraSkillData.Name;

		LDPawnStatInfo charPawnInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
		Util.AddStatInfoByPassive(charPawnInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, 1);

		description += LDStringWrapper.ParseAuraDescription(auraSkillData, nowLevel, charPawnInfo, null);
		passiveSkillDescLabel.text = description;
		
		passiveSkillDescScroll.ResetPosition();
	}

	/// <summary>
	/// Stops at max grade or when the tutorial blocks the button. Below Start_Grade the request is
	/// sent without a soul stone check; otherwise the character needs at least the table count for
	/// grade+1, so needing 30 while holding 25 shows the shortage message and sends nothing.
	/// </summary>
	void EvolutionClick(GameObject go)
	{
		if(TableManager.GetCharMaxGrade(charData.Evolution_Group_Index) == charInfo.grade)
			return;

		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.CHARACTER_SPAWN_BUTTON))
			return;
		int reqSoulStoneCount = TableManager.GetSoulStoneCount(charData.Evolution_Group_Index, charInfo.grade+1);
		if(charData.Start_Grade > charInfo.grade)
		{
			LD.EFCharacterEvol.Req req = new LD.EFCharacterEvol.Req();
			req.charGrp = charInfo.charGrp;
			req.SetCallBack(EvolutionCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else if(charInfo.soulStone >= reqSoulStoneCount)
		{
			LD.EFCharacterEvol.Req req = new LD.EFCharacterEvol.Req();
			req.charGrp = charInfo.charGrp;
			req.SetCallBack(EvolutionCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__character_soul_stone_lack");
		}
	}

	/// <summary>
	/// Applies the server reply in order: stored assets and the character are replaced first so the
	/// panels opened next read updated data, then the new character is registered, the chat notice
	/// is raised, the direction panel is shown and the detail panel is reset from the reply.
	/// </summary>
	void EvolutionCallback(string data)
	{
		LD.EFCharacterEvol.Ack ack = NJson.Decode<LD.EFCharacterEvol.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		Singleton<GameManager>.instance.NetdataManager.SetCharacter(ack.character);
		Singleton<GameManager>.instance.UIManager.AddEvolutionCharacter(ack.character);
		Singleton<GameManager>.instance.ChatManager.GainCharacterNotice(ack.character.charGrp, ack.character.grade);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new object[]{ack.character.charGrp, 0, 3});
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().SetData(ack);
	}

	/// <summary>
	/// Switches the detail panel back to its level info view instead of closing anything.
	/// </summary>
	public void CancleClicked()
	{
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().ChangeType(CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
	}
}
