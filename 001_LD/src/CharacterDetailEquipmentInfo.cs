/*
 * Shows the detail card for one equipment part of a character: its main stat, evolution and
 * level-up progress, the socketed jewel's stats, and the common name header. SetData caches the
 * character, part row and equip record, fills every label and icon from table rows and server
 * data, then calls SetCommon. A null equip record is shown as grade 1, level 1 here and in the
 * other methods. The three click handlers only forward a state change to ParentObject, so SetData
 * must run before any of them.
 */
using UnityEngine;
using LD;

public class CharacterDetailEquipmentInfo : MonoBehaviour {

	public UISprite EquipmentIcon;
	public UILabel EquipmentStat;

	public UILabel EvolutionTitle;
	public UILabel EvolutionDesc;
	public GameObject EvolutionHighlight;
    public GameObject EvolutionButton;

	public UILabel LevelUpTitle;
	public UILabel LevelUpDesc;
	public GameObject LevelUpHighlight;
	public GameObject LevelUpButton;

	public UISprite JewelIcon;
	public LDJewelPoints JewelGrade;
	public LDJewelPoints JewelLevel;

	public UILabel JewelryStat;
	public UILabel JewelryStat2;

	public UIGrid JewelStatIconGrid;

	public UILabel CommonEquipmentTitle;
	public UILabel CommonEquipmentName;

	public CharacterDetailEquipment ParentObject;
	
	public LDCharacterProperty CharData;
	public RowDataContainer.Char_BasicParts.DataSegment PartsData;
	public LD.Character.Equip EquipInfo;

	public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo)
	{
		// ParentObject is looked up again on each SetData, and the click handlers below depend on
		// it being set.
		ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().Equipment;
		CharData = charData;
		PartsData = partsData;
		EquipInfo = equipInfo;

		// A null equip record means the part has no server entry yet, so it is treated as grade 1,
		// level 1. SetCommon and EvolutionClicked use the same defaults.
		int EquipGrade = (EquipInfo == null ? 1 : EquipInfo.grade);
		int EquipLevel = (EquipInfo == null ? 1 : EquipInfo.level);
		
		#region 장비 Info
		
		RowDataContainer.ItemList.DataSegment ItemListData = TableManager.GetItemListByItemID(PartsData.PartsID);
		RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(PartsData.PartsCategory);
		// The character's own value for the part's StatC is combined with the part's UpgradeIndex,
		// grade and level, so the shown stat depends on both the character and the equipment.
		int StatValue = Util.GetEquipPartDataStatValue(CharData, EquipmentPartsData.StatC);
		EquipmentStat.text = Util.GetStatValueString(EquipmentPartsData.StatC) + ": " +
			Util.GetEquipPartDataResultValue(EquipmentPartsData.Parts, StatValue, EquipmentPartsData.UpgradeIndex, EquipGrade, EquipLevel);

		Singleton<GameManager>.instance.UIManager.SetIcon(EquipmentIcon, ItemListData.Image);

		#endregion

		#region 진화 Info
		
		EvolutionTitle.text = (TableManager.ParseUICode("Hero_UI_9", true) + ": " + EquipGrade);
		// The denominator is the length of the grade table, which is the number of grades that
		// exist.
		EvolutionDesc.text = "( " + EquipGrade + " / " + TableManager.GetEquipmentGradeArray().Length + " )";
		EvolutionHighlight.SetActive(false);
		
		#endregion

		#region 강화 Info
		LevelUpTitle.text = (TableManager.ParseUICode("Hero_UI_10", true) + ": " + EquipLevel);
		// The level cap shown is the owning character's current level from server data. The
		// level-up screen uses the same cap.
		LevelUpDesc.text = "( " + EquipLevel + " / " + Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index).level + " )";
		LevelUpHighlight.SetActive(false);

		#endregion

		#region 보석

		// The extra-stat label and every stat icon are hidden first, so a view reused for a part
		// with fewer stats, or an empty socket, keeps none of the earlier values.
		JewelryStat2.gameObject.SetActive(false);
		NGUITools.SetActiveChildren(JewelStatIconGrid.gameObject, false);

		// A jewel idx of 0 counts as an empty socket, the same as a missing jewel object.
		if(EquipInfo == null || EquipInfo.jewel == null || EquipInfo.jewel.idx == 0)
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(-1, -1, 0));
			// The glow is always removed before it may be added again, so reusing the view never
			// stacks effects.
			Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);
			JewelGrade.SetPoints(0, 0, 0, true);
			JewelLevel.SetPoints(0, 0, 0, false);
			JewelryStat.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_UI_03", false),
				EquipmentPartsData.PartsText, EquipmentPartsData.JewelTypeText);
		}
		else
		{
			RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(EquipInfo.jewel.idx);
			Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(EnchantData.JewelType, EnchantData.Shine, EquipInfo.jewel.superGrade));
			Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);
			// Only jewels with Shine equal to 1 get the glow. The list row passes 0.3f instead of
			// 0.7f.
			if(EnchantData.Shine == 1)
				Singleton<GameManager>.instance.UIManager.AddJewelEffect(JewelIcon, 0.7f);
			JewelGrade.SetPoints(EquipInfo.jewel.grade, EnchantData.JewelType, EnchantData.Shine, true);
			JewelLevel.SetPoints(EquipInfo.jewel.level, EnchantData.JewelType, EnchantData.Shine, false);

			// The text is rebuilt from empty each time. The bracketed hex values are NGUI colour
			// tags that switch colour between headings and values.
			JewelryStat.text = string.Empty;
			JewelryStat.text += "[CEC46A]" + TableManager.ParseUICode("Enchant_UI_19", true);
		   	JewelryStat.text += "[FFFFFF]" + Util.GetStatValueString(EnchantData.Ability_Status) + ": " +
				Util.GetJewelDataMainResultValue(EnchantData, EquipInfo.jewel.grade, EquipInfo.jewel.level, EquipInfo.jewel.superGrade);
			JewelryStat.text += "\n";

			JewelryStat.text += "[CEC46A]" + TableManager.ParseUICode("Enchant_UI_20", true);
			JewelryStat.text += "[FFFFFF]" + Util.GetStatValueString(EnchantData.SubAbility_Status) + ": " +
				Util.GetJewelDataSubResultValue(EnchantData, EquipInfo.jewel.grade, EquipInfo.jewel.level, EquipInfo.jewel.superGrade);
			JewelryStat.text += "\n";

			string str = string.Empty;
			// Each entry in jewel.stats is an EnchantAbility index and produces one line. Its
			// value is computed with the jewel's superGrade.
			foreach(int statIndex in EquipInfo.jewel.stats)
			{
				RowDataContainer.EnchantAbility.DataSegment EnchantAbilityData = TableManager.GetEnchantAbilityByIndex(statIndex);
				str += Util.GetStatValueString(EnchantAbilityData.Status) + ": " + TypeConverter.GetValToTypeString(EnchantAbilityData.Status, 
					Util.GetJewelDataAddStatResultValue(EnchantAbilityData, EquipInfo.jewel.superGrade)) + "\n";
			}
			
			JewelryStat2.text = string.Empty;
			// The extra-stats heading and the second label appear only when at least one extra
			// stat line was built.
			if(string.Empty != str)
			{
				JewelryStat2.gameObject.SetActive(true);
				JewelryStat.text += "[B78E58]" + TableManager.ParseUICode("Enchant_UI_21", true);
				JewelryStat2.text = "[B78E58]" + str;
			}

			// Icons are matched by position: stat a uses grid child a. The grid therefore needs at
			// least as many children as the jewel has stats.
			for(int a = 0; a < EquipInfo.jewel.stats.Count; ++a)
			{
				Util.SetEnchantAbilityIconSprite(EquipInfo.jewel.stats[a], JewelStatIconGrid.GetChild(a).gameObject);
			}
		}
		#endregion

		#region new 라벨 및 점표시
		// The evolution badge appears only when IsAbleAdvanceEquipmentOne is false and
		// EquipmentEvolutionAbleCheack is true. In every other case it is removed, so calling
		// SetData again refreshes it correctly.
		if(!Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(CharData.Evolution_Group_Index, PartsData.PartsCategory)
			&& Util.EquipmentEvolutionAbleCheack(CharData.Evolution_Group_Index, partsData.PartsCategory, EquipGrade, EquipLevel))
			Singleton<GameManager>.instance.UIManager.AddNewObj(EvolutionButton, 0.8f, -55f, 15f);	
		else
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(EvolutionButton);

		if(Util.EquipmentLevelUpAbleCheack(CharData.Evolution_Group_Index, partsData.PartsCategory, EquipGrade, EquipLevel))
			Singleton<GameManager>.instance.UIManager.AddNewObj(LevelUpButton, 0.8f, -55f, 15f);	
		else
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(LevelUpButton);
		#endregion

		SetCommon();
	}

	/// <summary>
	/// Rebuilds the header from the cached PartsData and EquipInfo. The name combines the grade
	/// text with the part text and is coloured by the grade row's BGColor.
	/// </summary>
	public void SetCommon()
	{
		int EquipGrade = (EquipInfo == null ? 1 : EquipInfo.grade);

		RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(PartsData.PartsCategory);
		RowDataContainer.Equipment_Grade.DataSegment Equipment_GradeData = TableManager.GetEquipmentGradeByGrade(EquipGrade);
		SetCommon(TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), 
			Equipment_GradeData.GradeText, EquipmentPartsData.PartsText), 
			Util.GetItemColor(TableManager.GetItemColorByID(Equipment_GradeData.BGColor)), TableManager.ParseUICode("Hero_UI_84", true));
	}

	public void SetCommon(string name, Color nameColor, string title)
	{
		CommonEquipmentTitle.text = title;
		
		CommonEquipmentName.text = name;
		CommonEquipmentName.color = nameColor;
	}

	public void EvolutionClicked()
	{
		// A tutorial gate comes first. If the tutorial blocks this button, the click does nothing.
		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON, true)) return;

		int EquipGrade = (EquipInfo == null ? 1 : EquipInfo.grade);
		// A missing row for grade + 1 means the part is at its top grade. For example, grade 5
		// with no row for 6 leaves the state unchanged.
		RowDataContainer.Equipment_Grade.DataSegment Equipment_GradeData = TableManager.GetEquipmentGradeByGrade(EquipGrade + 1);
		if(Equipment_GradeData == null) return;
		ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Evolution);
	}

	public void LevelUpClicked()
	{
		ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.LevelUp);
	}

	public void SettingJewelryClicked()
	{
		ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.SettingJewelry);
	}
}
