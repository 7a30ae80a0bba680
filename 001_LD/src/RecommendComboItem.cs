/*
 * Shows one entry of a skill combo list: the character icon and either a passive skill or an aura,
 * chosen by StarterSkillType. Start fills the fixed captions, and SetData fills everything else.
 * Characters, skills and auras the player doesn't have are shown at level 1 with a lock overlay
 * and half alpha. SetData stores the combo row that SelectFindSoulStone later reads, so SetData
 * must run first. Optional groups and labels are null-checked, so prefabs without them still work.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecommendComboItem : MonoBehaviour 
{
	public GameObject RecommendGroup;

	public UISprite SkillIcon;
	public GameObject UnlockSkillObject;
	public UILabel SkillLevelLabel;
	public UILabel SkillNameLabel;
	public UILabel SkillCoolTimeLabel;
	public UILabel SkillManaLabel;
	public UILabel SkillDescLabel;
	public UILabel AuraDescLabel;

	public UILabel RecommendLabel;
	public UILabel SkillUnLockLabel;
	public UILabel CharUnLockLabel;

	public GameObject CharRoot;
	public GameObject CharItemObj;
	public GameObject UnlockCharObject;
	public UISprite CharBack;

	/// <summary>
	/// Set by SetData and read by SelectFindSoulStone.
	/// </summary>
	RowDataContainer.Skill_Combo_Group.DataSegment ComboGroupData;

	public GameObject SkillDescGroup;
	public GameObject AuraDescGroup;

	public UILabel SkillComboTitleLabel;
	public UILabel SkillComboDescLabel;

	public UILabel AuraTitleLabel;
	public UILabel AuraComboSkillNameLabel;
	public UILabel AuraComboCoolTimeLabel;
	public UILabel AuraComboManaLabel;
	public UILabel AuraComboLevelLabel;
	public UISprite AuraComboSkillIcon;

	/// <summary>
	/// The combo title and aura title labels are optional and are filled only when they are
	/// assigned.
	/// </summary>
	void Start()
	{
		RecommendLabel.text = TableManager.ParseUICode("Skill_Combo_List_04", true);
		SkillUnLockLabel.text = TableManager.ParseUICode("Skill_Combo_List_07", true);
		CharUnLockLabel.text = TableManager.ParseUICode("Skill_Combo_List_08", true);

		if(SkillComboTitleLabel != null)
		{
			SkillComboTitleLabel.text = TableManager.ParseUICode("Skill_Combo_List_03", true);
		}
		if(AuraTitleLabel != null)
		{
			AuraTitleLabel.text = TableManager.ParseUICode("Skill_Combo_List_12", true);
		}
	}


	/// <summary>
	/// The recommend lists only decide whether RecommendGroup is visible, depending on whether the
	/// starter skill ID appears in the list matching the skill type.
	/// </summary>
	public void SetData(RowDataContainer.Skill_Combo_Group.DataSegment _ComboGroupData, List<long> RecommendSkillList, List<long> RecommendAuraList)
	{
		ComboGroupData = _ComboGroupData;

		LDCharacterProperty pawnproperty = new LDCharacterProperty(ComboGroupData.Evolution_Group_Index, ComboGroupData.Gain_Grade);

		LD.Character myCharacter = GameManager.instance.NetdataManager.GetCharacter(ComboGroupData.Evolution_Group_Index);

		// With no owned character, or one at grade 0, a placeholder at start grade, level 1 and
		// item advance 1 is built so that stat generation still has input. CharRoot is then faded
		// to 0.5, and a UIWidget is added first if there is none.
		if(myCharacter == null || myCharacter.grade == 0)
		{
			myCharacter = new LD.Character();
			myCharacter.charGrp = pawnproperty.Evolution_Group_Index;
			myCharacter.grade = pawnproperty.Start_Grade;
			myCharacter.level = 1;
			myCharacter.itemAdvance = 1;

			if(CharRoot.GetComponent<UIWidget>() == null)
			{
				CharRoot.AddComponent<UIWidget>().alpha = 0.5f;
			}
			else
			{
				CharRoot.GetComponent<UIWidget>().alpha = 0.5f;
			}
			UnlockCharObject.SetActive(true);
		}
		else
		{
			// For an owned character the alpha is restored only if a widget exists, since none is
			// added on this path.
			if(CharRoot.GetComponent<UIWidget>() != null)
			{
				CharRoot.GetComponent<UIWidget>().alpha = 1.0f;
			}
			UnlockCharObject.SetActive(false);
		}

		LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(pawnproperty, myCharacter);
		Util.AddStatInfoByPassive(statInfo, myCharacter.passive, pawnproperty.Evolution_Group_Index, myCharacter.grade, 1);

		// Old children are cleared so a reused item doesn't stack icons. The icon's collider is
		// disabled, so it takes no input.
		NGUITools.RemoveAllChild(CharRoot);
		GameObject charItem = NGUITools.AddChild(CharRoot, CharItemObj);
		charItem.GetComponent<Common_Item>().SetCharIcon(myCharacter.charGrp, false);
		charItem.collider.enabled = false;

		// All texts are cleared first, so labels the chosen branch doesn't fill keep no values
		// from an earlier call.
		SkillCoolTimeLabel.text = string.Empty;
		SkillManaLabel.text = string.Empty;
		SkillDescLabel.text = string.Empty;
		AuraDescLabel.text = string.Empty;

		if(SkillDescGroup != null)
		{
			SkillDescGroup.SetActive(false);
		}
		if(AuraDescGroup != null)
		{
			AuraDescGroup.SetActive(false);
		}

		//패시브일 경우
		if(ComboGroupData.StarterSkillType == 1)
		{
			if(SkillDescGroup != null)
			{
				SkillDescGroup.SetActive(true);
			}

			RecommendGroup.SetActive(RecommendSkillList.Contains(ComboGroupData.StarterSkillID));

			RowDataContainer.Skills.DataSegment starterInfo = TableManager.GetSkillBySkillID(ComboGroupData.StarterSkillID);

			SkillNameLabel.text = starterInfo.Name;

			int myskillLevel = GameManager.instance.NetdataManager.GetMyCharacterSkillLevel(ComboGroupData.Evolution_Group_Index, ComboGroupData.StarterSkillID);
			bool unlockSkill = false;
			// A level of 0 means the skill isn't learned. It is then evaluated at level 1 for the
			// numbers, shows no level text and is drawn locked.
			if(myskillLevel == 0)
			{
				unlockSkill = false;
				myskillLevel = 1;

				SkillLevelLabel.text = string.Empty;
			}
			else
			{
				unlockSkill = true;
				SkillLevelLabel.text = "LV." + myskillLevel;
			}

			LDSkillProperty SkillInfo = new LDSkillProperty(starterInfo, myskillLevel);
			GameManager.instance.UIManager.SetIcon(SkillIcon, SkillInfo.SkillIcon);

			if(unlockSkill == true)
			{
				UnlockSkillObject.SetActive(false);
				SkillIcon.alpha = 1.0f;
			}
			else
			{
				UnlockSkillObject.SetActive(true);
				SkillIcon.alpha = 0.5f;
			}


			// Cooldown and mana are rounded to the nearest integer. The captions are wrapped in
			// NGUI colour tags that [-] closes.
			SkillCoolTimeLabel.text = "[A566FF]" + TableManager.ParseUICode("Skill_Description_Added_02", true) + ": [-]" + Mathf.RoundToInt(SkillInfo.CoolTime) + TableManager.ParseUICode("VIP_UI_10", true);
			SkillManaLabel.text = "[2478FF]" + TableManager.ParseUICode("Skill_Description_Added_03", true) + ": [-]" + Mathf.RoundToInt(SkillInfo.ManaCost);
			SkillDescLabel.text = LDStringWrapper.ParseSkillSimpleDescription(null, SkillInfo, statInfo, 1);

			if(SkillComboDescLabel != null)
			{
				SkillComboDescLabel.text = LDStringWrapper.ParseSkillSimpleDescription(null, SkillInfo, statInfo, 2);
			}
		}
		else //오라일 경우
		{
			if(AuraDescGroup != null)
			{
				AuraDescGroup.SetActive(true);
			}

			RecommendGroup.SetActive(RecommendAuraList.Contains(ComboGroupData.StarterSkillID));

			// myCharacter.charGrp equals Evolution_Group_Index on both paths above, so this lookup
			// matches the one used for the passive skill.
			int myauraLevel = GameManager.instance.NetdataManager.GetMyCharacterAuraLevel(myCharacter.charGrp, ComboGroupData.StarterSkillID);
			bool unlockAura = false;
			if(myauraLevel == 0)
			{
				unlockAura = false;
				myauraLevel = 1;

				SkillLevelLabel.text = string.Empty;
			}
			else
			{
				unlockAura = true;
				SkillLevelLabel.text = "LV." + myauraLevel;
			}

			LDAuraSkillProperty AuraInfo = new LDAuraSkillProperty(ComboGroupData.StarterSkillID, myauraLevel);
			SkillNameLabel.text = AuraInfo.Name;
			GameManager.instance.UIManager.SetIcon(SkillIcon, AuraInfo.Icon);

			if(unlockAura == true)
			{
				UnlockSkillObject.SetActive(false);
				SkillIcon.alpha = 1.0f;
			}
			else
			{
				UnlockSkillObject.SetActive(true);
				SkillIcon.alpha = 0.5f;
			}

			AuraDescLabel.text = LDStringWrapper.ParseAuraDescription(AuraInfo, myauraLevel, statInfo, null, null);

			if(AuraDescGroup != null)
			{
				// The aura's first Value entry is parsed as a skill ID, and long.Parse throws if
				// that entry is not numeric.
				RowDataContainer.Skills.DataSegment ComboSkillInfo = TableManager.GetSkillBySkillID(long.Parse(AuraInfo.Value[0]));
				AuraComboSkillNameLabel.text = ComboSkillInfo.Name;

				int myskillLevel = GameManager.instance.NetdataManager.GetMyCharacterSkillLevel(myCharacter.charGrp, long.Parse(AuraInfo.Value[0]));
				
				if(myskillLevel == 0)
				{
					myskillLevel = 1;
					
					AuraComboLevelLabel.text = string.Empty;
				}
				else
				{
					AuraComboLevelLabel.text = "LV." + myskillLevel;
				}

				LDSkillProperty SkillInfo = new LDSkillProperty(ComboSkillInfo, myskillLevel);

				// A combo skill of the normal attack type shows only its name: the icon, level,
				// cooldown and mana are hidden or blanked.
				if(SkillInfo.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
				{
					AuraComboLevelLabel.text = string.Empty;
					AuraComboSkillIcon.gameObject.SetActive(false);
					AuraComboCoolTimeLabel.text = string.Empty;
					AuraComboManaLabel.text = string.Empty;	
				}
				else
				{
					AuraComboSkillIcon.gameObject.SetActive(true);
					GameManager.instance.UIManager.SetIcon(AuraComboSkillIcon, SkillInfo.SkillIcon);
					AuraComboCoolTimeLabel.text = "[A566FF]" + TableManager.ParseUICode("Skill_Description_Added_02", true) + ": [-]" + Mathf.RoundToInt(SkillInfo.CoolTime) + TableManager.ParseUICode("VIP_UI_10", true);
					AuraComboManaLabel.text = "[2478FF]" + TableManager.ParseUICode("Skill_Description_Added_03", true) + ": [-]" + Mathf.RoundToInt(SkillInfo.ManaCost);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the same property and character that SetData used and hands both to the recommend
	/// combo panel. Here only a missing character triggers the placeholder, so an owned character
	/// at grade 0 is passed as it is.
	/// </summary>
	public void SelectFindSoulStone()
	{
		LDCharacterProperty pawnproperty = new LDCharacterProperty(ComboGroupData.Evolution_Group_Index, ComboGroupData.Gain_Grade);
		
		LD.Character myCharacter = GameManager.instance.NetdataManager.GetCharacter(ComboGroupData.Evolution_Group_Index);
		
		if(myCharacter == null)
		{
			myCharacter = new LD.Character();
			myCharacter.charGrp = pawnproperty.Evolution_Group_Index;
			myCharacter.grade = pawnproperty.Start_Grade;
			myCharacter.level = 1;
			myCharacter.itemAdvance = 1;
		}

		GameManager.instance.UIManager.GetPanel(UI_PANEL.RECOMMEND_SKILL_COMBO_PANEL).GetComponent<RecommendComboPanel>().SelectSoulStone(pawnproperty, myCharacter);
	}
}
