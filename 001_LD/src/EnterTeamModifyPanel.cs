/*
 * Shows a character's equipped active skills before team entry. It also decides whether the
 * skill-change button appears. Init must store the character before Set is called. Set draws skill
 * icons from the list kept for that character's group. The change button is shown only when
 * SkillCountCheck finds more than two selectable skills. The panel's other actions open the
 * skill-set panel or cancel the team selection in whichever team panel is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnterTeamModifyPanel : BasePanel 
{
	public GameObject skillRoot;
	public GameObject skillPref;
	
	public GameObject buttonRoot;
	public GameObject skillModifyButton;
	
	LD.Character characterData;
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		characterData = (LD.Character)data;
	}	
	
	/// <summary>
	/// The dictionary must hold the character's charGrp as a key, or the indexer throws. Skill id 0
	/// is skipped.
	/// </summary>
	public void Set(Dictionary<int,List<long>> SelectChatacterActiveSkillList)
	{
		//세팅
		foreach(var item in SelectChatacterActiveSkillList[characterData.charGrp])
		{
			if(item != 0)
			{
				// A stored skill level of 0 is shown as level 1.
				LDSkillProperty skillProperty
					= new LDSkillProperty(item,Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(characterData.charGrp,item)==0 ? 1 : Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(characterData.charGrp,item));
				
			
				if(skillProperty != null)
				{
					GameObject obj = NGUITools.AddChild(skillRoot, skillPref);		
					obj.transform.localScale = Vector3.one * 0.8f;
			    
					obj.GetComponent<ExtraObjectScript>().data = skillProperty;
					obj.GetComponent<Common_SkillUI>().SetSkill(skillProperty,skillProperty.Level);
					obj.GetComponent<Common_SkillUI>().RegistSkillToolTip(characterData);
				}				
			}
		}

		//스킬 버튼 활성화.
		if(SkillCountCheck(characterData) == false)
		{
			skillModifyButton.SetActive(false);
			// The button root is laid out again after the button's visibility changes, whichever
			// way it went.
			buttonRoot.GetComponent<DeployObject>().SetDeployObject();
		}
		else
		{
			skillModifyButton.SetActive(true);
			buttonRoot.GetComponent<DeployObject>().SetDeployObject();
		}
	}

	/// <summary>
	/// Counts the table skills of the character's group and grade whose type is Skill, leaving out
	/// normal-attack skills. Three or more such skills return true, and exactly two return false.
	/// </summary>
	public bool SkillCountCheck(LD.Character characterData)
	{
		RowDataContainer.Char_Skill.DataSegment[] ChangeCharSkillArr = TableManager.GetCharSkillsByBelowGrade(characterData.charGrp,characterData.grade);	
	
		List<long> EquipList = new List<long>();		
		
		//선택하지 못하는 스킬 제외
		foreach(RowDataContainer.Char_Skill.DataSegment skill in ChangeCharSkillArr)                         
		{
			if(skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)        
			{
				LDSkillProperty skillProperty
					= new LDSkillProperty(skill.skill_index,Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(characterData.charGrp,skill.skill_index)==0 ? 1 : Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(characterData.charGrp,skill.skill_index));
				
				//변신 및 히어로능력은 기본 공격으로 사용할수 없다.
				if(skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
				{
					continue;
				}
				
				EquipList.Add(skillProperty.SkillID);
			}
		}				                                        
		                                          
		if(EquipList.Count > 2)
		{
			return true;
		}
		
	
		return false;
	}


	public void SelectSkillModify()
	{
		// The character data is passed on so the skill-set panel opens for the same character.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENTER_TEAM_SKILL_SET_PANEL,characterData);
		
		CloseClick();
	}
	
	public void SelectTeamCancel()
	{
		// The team-select panel is checked first. The stage team-set panel is used only when it is
		// not open.
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL)!= null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>().TeamCancel(null);
		}
		else if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL)!=null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().TeamCancel();
		}
		
		CloseClick();
	}
}
