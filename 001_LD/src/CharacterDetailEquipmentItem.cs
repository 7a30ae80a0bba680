/*
 * Fills one row of the equipment list with the part icon, name, grade, level and small jewel icon,
 * then refreshes its badge and selection highlight. The isAbleAdvanceEquipmentOne flag decides
 * between the normal look and a darkened icon labelled with the next grade. UpdateNewLabel can
 * also be called on its own later; it reads only the fields cached by SetData. For low-level
 * accounts, it also records the first badge it creates in the static
 * CharacterDetailPanel.arlamNewObject.
 */
using UnityEngine;
using LD;

public class CharacterDetailEquipmentItem : MonoBehaviour {

	public UISprite EquipmentBG;
	public UISprite EquipmentIcon;
	public UILabel EquipmentName;
	public UILabel EquipmentGrade;
	public UILabel EquipmentLevel;

	public UISprite JewelIcon;
	public LDJewelPoints JewelGrade;
	public LDJewelPoints JewelLevel;

	public GameObject SelectObject;

	public LDCharacterProperty CharData;
	public RowDataContainer.Char_BasicParts.DataSegment PartsData;
	public LD.Character.Equip EquipInfo;

	public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, 
	                    LD.Character.Equip equipInfo, bool isAbleAdvanceEquipmentOne, bool IsSelectOn = false)
	{
		CharData = charData;
		PartsData = partsData;
		EquipInfo = equipInfo;

		int EquipGrade = (equipInfo == null ? 1 : equipInfo.grade);
		int EquipLevel = (equipInfo == null ? 1 : equipInfo.level);

		RowDataContainer.ItemList.DataSegment ItemListData = TableManager.GetItemListByItemID(partsData.PartsID);
		RowDataContainer.Equipment_Parts.DataSegment Equipment_PartsData = TableManager.GetEquipmentPartsByPartID(partsData.PartsCategory);
		RowDataContainer.Equipment_Grade.DataSegment Equipment_GradeData = TableManager.GetEquipmentGradeByGrade(EquipGrade);
		// This row is null when no higher grade exists. That case decides which of the branches
		// below runs.
		RowDataContainer.Equipment_Grade.DataSegment Equipment_GradeUpData = TableManager.GetEquipmentGradeByGrade(EquipGrade + 1);
		// The grade's BGColor colours both the background and, in the normal case, the name.
		RowDataContainer.ItemColor.DataSegment DataColorData = TableManager.GetItemColorByID(Equipment_GradeData.BGColor);

		Color NameColor = Util.GetItemColor(DataColorData);

		EquipmentBG.color = NameColor;
		Singleton<GameManager>.instance.UIManager.SetIcon(EquipmentIcon, ItemListData.Image);
		EquipmentName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), 
				Equipment_GradeData.GradeText, Equipment_PartsData.PartsText);
		// When the flag is false and a next grade exists, the icon turns black and the name shows
		// the next grade in grey 197. When no next grade exists, the name keeps the current-grade
		// text and this call leaves its colour unchanged.
		if(isAbleAdvanceEquipmentOne)
		{
			EquipmentIcon.color = Color.white;
			EquipmentName.color = NameColor;
		}
		else if(Equipment_GradeUpData != null)
		{
			EquipmentIcon.color = Color.black;
			EquipmentName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), 
				Equipment_GradeUpData.GradeText, Equipment_PartsData.PartsText);
			EquipmentName.color = Variable.GetColor(197, 197, 197);
		}
		EquipmentGrade.text = EquipGrade.ToString();
		EquipmentLevel.text = EquipLevel.ToString();

		if(equipInfo == null || equipInfo.jewel == null || EquipInfo.jewel.idx == 0)
		{
			// The empty-socket arguments match the ones used by the detail card, but this uses the
			// small icon, scaled with 0.529f.
			Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(JewelIcon, Util.GetJewelSmallIconName(-1, -1, 0), 0.529f);
			Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);
			JewelGrade.SetPoints(0, 0, 0, true);
			JewelLevel.SetPoints(0, 0, 0, false);
		}
		else
		{
			RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(equipInfo.jewel.idx);
			Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(JewelIcon, Util.GetJewelSmallIconName(EnchantData.JewelType, EnchantData.Shine, equipInfo.jewel.superGrade));
			Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);
			if(EnchantData.Shine == 1)
				Singleton<GameManager>.instance.UIManager.AddJewelEffect(JewelIcon, 0.3f);
			JewelGrade.SetPoints(equipInfo.jewel.grade, EnchantData.JewelType, EnchantData.Shine, true);
			JewelLevel.SetPoints(equipInfo.jewel.level, EnchantData.JewelType, EnchantData.Shine, false);
		}

		UpdateNewLabel();
		SelectObjectOnOff(IsSelectOn);
	}

	public void UpdateNewLabel()
	{
		int EquipGrade = (EquipInfo == null ? 1 : EquipInfo.grade);
		int EquipLevel = (EquipInfo == null ? 1 : EquipInfo.level);

		// Both badge kinds are removed first, so the result reflects only the current state.
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(gameObject);
		Singleton<GameManager>.instance.UIManager.RemovePointObj(gameObject);

		// Level-up takes priority: evolution is checked only when no level-up is possible, so a
		// row gets at most one badge.
		if(Util.EquipmentLevelUpAbleCheack(CharData.Evolution_Group_Index, PartsData.PartsCategory, EquipGrade, EquipLevel))
		{
			GameObject newObj = Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 0.8f, -130f, -11f);
			// For accounts below the ITEM_ALARM_FLICKERING_LEVEL value, the first badge created is
			// stored in a shared static field. Later rows leave it unchanged while it is non-null.
			if(CharacterDetailPanel.arlamNewObject == null
				&& Singleton<GameManager>.instance.NetdataManager.GetAccount().level < TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value)
				CharacterDetailPanel.arlamNewObject = newObj;
		}
		else if(!Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(CharData.Evolution_Group_Index, PartsData.PartsCategory)
			&& Util.EquipmentEvolutionAbleCheack(CharData.Evolution_Group_Index, PartsData.PartsCategory, EquipGrade, EquipLevel))
		{
			GameObject newObj = Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 0.8f, -130f, -11f);
			if(CharacterDetailPanel.arlamNewObject == null
				&& Singleton<GameManager>.instance.NetdataManager.GetAccount().level < TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value)
				CharacterDetailPanel.arlamNewObject = newObj;
		}
	}

	public void SelectObjectOnOff(bool IsOn)
	{
		SelectObject.SetActive(IsOn);
	}
}
