/*
 * Plays the reveal for a character's evolution: the title shrinks from 1.8x to normal size over
 * one second, then the content group slides from x=218 to 0 over 1.4 seconds while the skill info
 * fades in. SetData starts it, and the scale tween's finish callback triggers the second stage, so
 * the skill list appears only after the title animation completes. The list shows the character's
 * skills tied to grade+1, active ones before auras, and the OK button hands the cached property
 * back to the detail panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetailEvolutionDirection : MonoBehaviour {

	public GameObject directionGroup;
	public GameObject titleGroup;

	public UILabel titleNameLabel;

	public GameObject charRoot;

	public GameObject common_3dCharObj;

	public GameObject skillInfoGroup;

	public UIScrollView skillIconScrollView;
	public UIGrid skillIconGrid;
	public GameObject common_SkillUIObj;

	public UISprite skillTitleBgSprite;

	public UILabel skillTitleNameLabel;
	public UILabel skillTypeLabel;
	public UILabel skillDescLabel;

	public GameObject okButton;

	LD.Character charInfo;
	LDCharacterProperty charData;

	List<Common_SkillUI> skillUIObjList = new List<Common_SkillUI>();

	void Init()
	{
		// Assigned rather than added, so repeated SetData calls still leave a single OK handler.
		UIEventListener.Get(okButton).onClick = OkClick;
	}

	public void SetData(LD.Character charInfo)
	{
		Init();
		this.charInfo = charInfo;
		charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);

		titleNameLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_35", false), charData.ClassName);

		DirectionStart1();
	}

	void DirectionStart1()
	{
		// Removing leftover tweens at once lets the Begin calls below create fresh ones, so a
		// replay starts from the beginning instead of carrying old callbacks.
		GameObject.DestroyImmediate(titleGroup.GetComponent<TweenScale>());
		GameObject.DestroyImmediate(directionGroup.GetComponent<TweenPosition>());

		// Resets the group to its start x of 218, keeping y and z, so the slide in DirectionStart2
		// begins from the same place each time.
		directionGroup.transform.localPosition = Variable.GetVector3(218f, directionGroup.transform.localPosition.y, directionGroup.transform.localPosition.z);

		TweenScale tween = TweenScale.Begin(titleGroup, 1f, Vector3.one);
		tween.from = Variable.GetVector3(1.8f, 1.8f, 1.8f);
		tween.to = Vector3.one;
		tween.onFinished.Clear();
		// Chains stage two to the end of the title tween; without this callback the skill info
		// would never appear.
		tween.onFinished.Add(new EventDelegate(()=>{
			DirectionStart2();
		}));

		Set3dCharacter();

		// Kept hidden until stage two so it can fade in after the title animation.
		skillInfoGroup.SetActive(false);
	}

	void DirectionStart2()
	{
		// The from and to values set below replace Begin's zero target, so only x moves from 218
		// to 0 while y and z stay as they are.
		TweenPosition tween = TweenPosition.Begin(directionGroup, 1.4f, Vector3.zero);
		tween.from = Variable.GetVector3(218f, directionGroup.transform.localPosition.y, directionGroup.transform.localPosition.z);
		tween.to = Variable.GetVector3(0f, directionGroup.transform.localPosition.y, directionGroup.transform.localPosition.z);
		// Clearing and adding an empty delegate leaves nothing chained after the slide.
		tween.onFinished.Clear();
		tween.onFinished.Add(new EventDelegate(()=>{
		}));

		skillInfoGroup.SetActive(true);
		SetSkillInfo();

		UIDirectionManager.SetAnimation(skillInfoGroup, UIDirectionManager.ANIMAIONTYPE.FADE_IN);
	}

	void Set3dCharacter()
	{
		Util.RemoveAllChild(charRoot);
		
		GameObject charObj = NGUITools.AddChild(charRoot, common_3dCharObj);
		Common_3dCharacter char3d = charObj.GetComponent<Common_3dCharacter>();
		
		char3d.Set3dCharacter(Common_3dCharacter.Type.TITLE_EVOLUTION_LEVEL, charInfo.charGrp, charInfo.grade, charInfo.level, charInfo.spirit, null);
	}

	void SetSkillInfo()
	{
		skillUIObjList.Clear();
		Util.RemoveAllChild(skillIconGrid.gameObject);

		// No skill type is passed here; rows are split below, and rows that are neither Skill nor
		// Aura are dropped.
		RowDataContainer.Char_Skill.DataSegment[] gradeUpSkill = TableManager.GetCharSkills(charInfo.charGrp, charInfo.grade + 1);

		List<LDSkillProperty> activeSkillInfoList = new List<LDSkillProperty>();
		List<LDAuraSkillProperty> passiveSkillInfoList = new List<LDAuraSkillProperty>();

		foreach(RowDataContainer.Char_Skill.DataSegment skill in gradeUpSkill)
		{
			if(skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
			{
				// Level comes from the owned map keyed by the ID string, defaulting to 1.
				LDSkillProperty gradeUpSkillData = new LDSkillProperty(skill.skill_index, charInfo.active.ContainsKey(skill.skill_index.ToString()) ? charInfo.active[skill.skill_index.ToString()].level : 1);
				activeSkillInfoList.Add(gradeUpSkillData);
			}
			else if(skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
			{
				LDAuraSkillProperty gradeUpSkillData = new LDAuraSkillProperty(skill.skill_index, charInfo.passive.ContainsKey(skill.skill_index.ToString()) ? charInfo.passive[skill.skill_index.ToString()].level : 1);
				passiveSkillInfoList.Add(gradeUpSkillData);
			}

		}

		foreach(var activeSkillInfo in activeSkillInfoList)
		{
			GameObject skillUIObj = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
			// Icons are enlarged to 1.4x on this screen.
			skillUIObj.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetSkill(activeSkillInfo, activeSkillInfo.Level);
			
			skillUIObjList.Add(commonSkillUI);
		}
		
		foreach(var passiveSkillInfo in passiveSkillInfoList)
		{
			GameObject skillUIObj = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
			skillUIObj.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
			Common_SkillUI commonSkillUI = skillUIObj.GetComponent<Common_SkillUI>();
			commonSkillUI.SetAura(passiveSkillInfo, passiveSkillInfo.Level);
			
			skillUIObjList.Add(commonSkillUI);
		}

		// Handlers are attached after both loops so active and aura icons share one click path.
		foreach(Common_SkillUI commonSkillUI in skillUIObjList)
		{
			UIEventListener.Get(commonSkillUI.gameObject).onClick = SkillUIObjClick;
		}
		
		skillIconScrollView.ResetPosition();
		skillIconGrid.Reposition();
		
		// The first icon, an active skill whenever one exists, is selected so the text is filled
		// on open.
		if( skillUIObjList.Count > 0 )
			SkillUIObjClick(skillUIObjList[0].gameObject);
	}

	void SkillUIObjClick(GameObject go)
	{
		long skillID = go.GetComponent<Common_SkillUI>().skillID;
		if(skillID == 0)
			return;
		
		foreach(Common_SkillUI commonSkillUI in skillUIObjList)
		{
			commonSkillUI.SetSelectSprite(false);
		}
		
		go.GetComponent<Common_SkillUI>().SetSelectSprite(true);
		
		SkillClick(skillID, go.GetComponent<Common_SkillUI>().charSkillType);
	}

	/// <summary>
	/// Colors the title background and labels by skill type, then builds an active or aura
	/// description with stats that include passive bonuses; any other type value only recolors.
	/// Levels here come from the player's stored data, not from the character maps used for the
	/// icons.
	/// </summary>
	void SkillClick(long skillID, int charSkillType)
	{
		skillTitleBgSprite.color = Util.GetBgColorSkillType(charSkillType);
		skillTitleNameLabel.color = Util.GetTextColorSkillType(charSkillType);
		skillTypeLabel.color = Util.GetTextColorSkillType(charSkillType);
		
		switch(charSkillType)
		{
			case 1:		// 액터브 스킬일때
				LDSkillProperty skillData = new LDSkillProperty(skillID, Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID));
				skillTitleNameLabel.text = skillData.SkillName;
				skillTypeLabel.text = TableManager.ParseUICode("Hero_UI_26", true);

				LDPawnStatInfo charPawnInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
				Util.AddStatInfoByPassive(charPawnInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, 1);

				skillDescLabel.text = LDStringWrapper.ParseSkillDescription(skillData, charPawnInfo);

				break;
			case 2:		// 패시브 스킬일때
				LDAuraSkillProperty auraSkillData = new LDAuraSkillProperty(skillID, Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID));
				skillTitleNameLabel.text = auraSkillData.Name;
				skillTypeLabel.text = TableManager.ParseUICode("Hero_UI_27", true);
				skillDescLabel.text = auraSkillData.Description;

				LDPawnStatInfo auraCharPawnInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
				Util.AddStatInfoByPassive(auraCharPawnInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, 1);

				skillDescLabel.text = LDStringWrapper.ParseAuraDescription(auraSkillData, Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID), auraCharPawnInfo);

				break;
		}
	}

	void OkClick(GameObject go)
	{
		// Passes the cached property, not the character, back to the detail panel.
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().SetData(charData);
	}
}
