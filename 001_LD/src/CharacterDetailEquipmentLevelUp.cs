/*
 * Runs the level-up screen for one equipment part: a before/after stat comparison, a slider that
 * picks a target level between the current level and the character's level, a gold cost, and a
 * level-up for all parts at once. SetData caches grade, level and the base stat, then sets up the
 * slider. OnValueChange turns the slider position into a target through UpdateLevel, which
 * recomputes the stats and cost and binds the button to LevelUpClick. LevelUpClick and
 * AllLevelUpClick both send a Req whose callback, ItemLevelUp, applies the reply and refreshes the
 * panel. Every cost is a difference of cumulative Accum_GoldPrice values.
 */
using UnityEngine;
using LD;
using static LD.EFItemEnchant;

public class CharacterDetailEquipmentLevelUp : MonoBehaviour {

	public GameObject CloseButton;

	public UILabel BeforeLevel;
	public UILabel BeforeStat;

	public UILabel AfterLevel;
	public UILabel AfterStat;
	public UILabel AfterPlusStat;

	public UISlider LevelSlider;
	public UILabel MinValue;
	public UILabel CurrentValue;
	public UILabel MaxValue;

	public UIButton MaxButton;
	public UILabel MaxButtonValue;

	public UILabel CostValue;
	public UIButton LevelUpButton;

	public GameObject AllLevelUpButton;

	public UISprite AllLevelupCurrencyIconSprite;
	public UILabel AllLevelupPriceLabel;

	public LDCharacterProperty CharData;
	public RowDataContainer.Char_BasicParts.DataSegment PartsData;
	public LD.Character.Equip EquipInfo;
	
	/// <summary>
	/// The part row and base stat are cached by SetData, so UpdateLevel can recompute the
	/// after-stat on every slider move.
	/// </summary>
	RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData;
	int StatValue;
	
	/// <summary>
	/// Grade and Level are the equipment's values when SetData ran. BeforeStatValue is the stat at
	/// those values.
	/// </summary>
	int Grade;
	int Level;
	float BeforeStatValue;

	/// <summary>
	/// MinLevel and MaxLevel bound the slider, from the current level to the character's level.
	/// CurrentLevel is the target level chosen on the slider.
	/// </summary>
	int MinLevel;
	int MaxLevel;
	int CurrentLevel;


	public UILabel CommonEquipmentName;
	
	public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo)
	{
		CharData = charData;
		PartsData = partsData;
		EquipInfo = equipInfo;
		
		Grade = (EquipInfo == null ? 1 : EquipInfo.grade);
		Level = (EquipInfo == null ? 1 : EquipInfo.level);
			
		// This starts one level above the current one, clamped to the cap. OnValueChange at the
		// end overwrites it.
		CurrentLevel = Level + 1;
		MinLevel = Level;
		MaxLevel = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index).level;
		if(MaxLevel < CurrentLevel) CurrentLevel = MaxLevel;
		
		EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(PartsData.PartsCategory);
		StatValue = Util.GetEquipPartDataStatValue(CharData, EquipmentPartsData.StatC);
		
		BeforeStatValue = Util.GetEquipPartDataResultValue(EquipmentPartsData.Parts, StatValue, EquipmentPartsData.UpgradeIndex, Grade, Level);
		
		BeforeLevel.text = Level.ToString();
		BeforeStat.text = Util.GetStatValueString(EquipmentPartsData.StatC) + ": " + BeforeStatValue;

		RowDataContainer.Equipment_Grade.DataSegment Equipment_GradeData = TableManager.GetEquipmentGradeByGrade(Grade);
		Color NameColor = Util.GetItemColor(TableManager.GetItemColorByID(Equipment_GradeData.BGColor));
		SetCommon(TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), 
				Equipment_GradeData.GradeText, EquipmentPartsData.PartsText) + " " + TableManager.ParseUICode("Hero_UI_13", true),
		          NameColor, TableManager.ParseUICode("Hero_UI_13", true));

		// For accounts below the threshold, the close-button pointer and the panel's level alarm
		// are reset. The pointer is added back below only when the part is already at the cap.
		if(Singleton<GameManager>.instance.NetdataManager.GetAccount().level < TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value)
		{
			Singleton<GameManager>.instance.UIManager.RemovePointObj(CloseButton);
			GameObject panelObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL);
			if(panelObject != null)
				panelObject.GetComponent<CharacterDetailPanel>().InitLevelInfoArlam();
		}

		// There is one step per reachable level, the current one included. For example, level 3
		// with cap 7 gives 5 steps for targets 3 to 7.
		LevelSlider.numberOfSteps = MaxLevel - Level + 1;
		// At the cap, the slider and both buttons are disabled and the slider rests at 0.
		if(Level == MaxLevel)
		{
			MaxButton.collider.enabled = false;
			MaxButton.EnableColor(false);
			LevelUpButton.collider.enabled = false;
			LevelUpButton.EnableColor(false);

			LevelSlider.collider.enabled = false;
			LevelSlider.thumb.collider.enabled = false;
			LevelSlider.value = 0;
			
			if(Singleton<GameManager>.instance.NetdataManager.GetAccount().level < TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value)
				Singleton<GameManager>.instance.UIManager.AddPointObj(CloseButton, 1, 0, 0);
		}
		else
		{
			MaxButton.collider.enabled = true;
			MaxButton.EnableColor(true);
			LevelUpButton.collider.enabled = true;
			LevelUpButton.EnableColor(true);

			LevelSlider.collider.enabled = true;
			LevelSlider.thumb.collider.enabled = true;
			// This selects the first step above the current level. For 3 to 7, the value is 0.25,
			// and RoundToInt(0.25 × 4) = 1, giving target 4.
			LevelSlider.value = 1f / (MaxLevel - Level);
		}

		MinValue.text = MinLevel.ToString();
		CurrentValue.text = CurrentLevel.ToString();
		MaxValue.text = MaxLevel.ToString();

		MaxButtonValue.text = MaxLevel.ToString();
		
		// The labels and cost are filled immediately from the slider position just set.
		OnValueChange();
		SetAllLevelupButton();
	}

	public void SetCommon(string name, Color nameColor, string title)
	{
		CommonEquipmentName.text = name;
		
		CommonEquipmentName.color = nameColor;
	}

	/// <summary>
	/// The parameter is an offset added to Level, not an absolute level.
	/// </summary>
	public void UpdateLevel(int currentLevel)
	{
		CurrentLevel = Level + currentLevel;
		
		float AfterStatValue = Util.GetEquipPartDataResultValue(EquipmentPartsData.Parts, StatValue, EquipmentPartsData.UpgradeIndex, Grade, CurrentLevel);
		
		AfterLevel.text = CurrentLevel.ToString();
		AfterStat.text = Util.GetStatValueString(EquipmentPartsData.StatC) + ": " + AfterStatValue;
		AfterPlusStat.text = "+" + (AfterStatValue - BeforeStatValue);

		CurrentValue.text = CurrentLevel.ToString();

		// The cost is the cumulative gold at the target minus the cumulative gold at the current
		// level; level 0 counts as 0. For example, Accum values of 100 at level 3 and 250 at level
		// 5 make the step from 3 to 5 cost 150.
		int LastGold = (Level == 0 ? 0 : TableManager.GetUpgradeByUpgradeStep(Level).Accum_GoldPrice);
		int AfterGold = (CurrentLevel == 0 ? 0 : TableManager.GetUpgradeByUpgradeStep(CurrentLevel).Accum_GoldPrice);

		// Choosing the current level itself (offset 0) disables the level-up button.
		if(Level == CurrentLevel)
		{
			LevelUpButton.collider.enabled = false;
			LevelUpButton.EnableColor(false);
		}
		else
		{
			LevelUpButton.collider.enabled = true;
			LevelUpButton.EnableColor(true);
		}

		// The button is bound again with the new cost on every slider change, so LevelUpClick
		// always goes with the amount shown.
		Util.RegistCurrencyButton(CURRENCY_TYPE.GOLD, AfterGold - LastGold, 0, LevelUpButton.gameObject, LevelUpClick);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(CostValue, CURRENCY_TYPE.GOLD, AfterGold - LastGold, 0);
	}

	public void MaxLevelClicked()
	{
		// This starts at one step, so at least one level stays selected even if none is
		// affordable.
		int MaxLevelIndex = 1;
		
		int LastGold = (Level == 0 ? 0 : TableManager.GetUpgradeByUpgradeStep(Level).Accum_GoldPrice);
		
		// Levels are walked upward while CheckCurrency accepts the cumulative cost, stopping at
		// the first level that fails. For example, at level 3 with cap 7 and gold enough up to
		// level 5, the index is 2 and the slider is set to 2 / 4 = 0.5.
		for(int a = Level + 1; a <= MaxLevel; ++a)
		{
			int AfterGold = TableManager.GetUpgradeByUpgradeStep(a).Accum_GoldPrice;
			
			if(Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.GOLD, AfterGold - LastGold))
				MaxLevelIndex = a - Level;
			else
				break;
		}
		
		LevelSlider.value = MaxLevelIndex / ((float)MaxLevel - (float)Level);
	}

	public void OnValueChange()
	{
		// The slider value is scaled to the level range and rounded to the nearest whole step.
		UpdateLevel(Mathf.RoundToInt(LevelSlider.value * (MaxLevel - Level)));
	}

	public void LevelUpClicked()
	{
	}
	
	void LevelUpClick(GameObject go)
	{
		// The request holds only this part, targeting CurrentLevel. The reply is handled by
		// ItemLevelUp.
		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_UPGRADE_BUTTON, true)) return;

		Req req = new Req();
		req.charGrp = CharData.Evolution_Group_Index;
		
		item itm = new item();
		itm.parts = PartsData.PartsCategory;
		itm.level = CurrentLevel;
		
		req.items.Add(itm);
		
		req.SetCallBack(ItemLevelUp);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ItemLevelUp(string data)
	{
		LD.EFItemEnchant.Ack ack = NJson.Decode<LD.EFItemEnchant.Ack>(data);
		
		// Power is measured before SetItemLevel applies the reply and measured again afterwards.
		// The difference is what BattlePointUp shows. This local CharData hides the field of the
		// same name.
		LD.Character characterInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.charGrp);
		LDCharacterProperty CharData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);
		LDPawnStatInfo StatInfo = CharacterGenerator.GenerateStatInfo(CharData, characterInfo);
		int currentPower = Util.GetCharacterStatStrength(characterInfo, CharData, StatInfo);
		
		Singleton<GameManager>.instance.NetdataManager.SetItemLevel(ack);
		if(ack.items != null)
		{
			CharacterDetailPanel Panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
			foreach(item itm in ack.items)
			{
				// Every returned part that the character owns is refreshed in the equipment list.
				if(characterInfo.items.ContainsKey(itm.parts.ToString()))
				{
					LD.Character.Equip equipInfo = characterInfo.items[itm.parts.ToString()];
					Panel.EquipmentList.ReforgeUpdate(itm.parts, equipInfo);
				}
				
				// Only the part shown on this screen is reselected, restarts the LevelUp state,
				// and plays the upgrade effect.
				if(PartsData.PartsCategory == itm.parts)
				{
					LD.Character.Equip equipInfo = null;
					characterInfo.items.TryGetValue(itm.parts.ToString(), out equipInfo);
					
					Panel.EquipmentList.UpdateSelectObject(PartsData, equipInfo);
					Panel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.LevelUp);
					UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, 400, 100, transform.localPosition.z - 200, TableManager.ParseUICode("Hero_UI_62", true), 1500);
				}
			}
			
			LDPawnStatInfo ChangeStatInfo = CharacterGenerator.GenerateStatInfo(CharData, characterInfo);
			int ChangePower = Util.GetCharacterStatStrength(characterInfo, CharData, ChangeStatInfo) - currentPower;
			Panel.BattlePointUp(currentPower, ChangePower);
		}
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[7]);
		
		SetAllLevelupButton();
	}

	/// <summary>
	/// Totals the gold needed to raise parts 1 to 6 to the character's level. A part with no record
	/// counts as level 1, and a part already at or above the cap is skipped. For example, at
	/// character level 10, parts at levels 10 and 8 add only the cost from 8 to 10.
	/// </summary>
	void SetAllLevelupButton()
	{
		LD.Character characterInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharData.Evolution_Group_Index);

		int LastGold = 0;
		
		for(int a = 1; a <= 6; ++a)
		{
			int level = (characterInfo.items.ContainsKey(a.ToString()) ? characterInfo.items[a.ToString()].level : 1);
			if(characterInfo.level <= level) continue;
			
			if(level == 0) level = 1;
			int BeforeGold = TableManager.GetUpgradeByUpgradeStep(level).Accum_GoldPrice;
			int AfterGold = TableManager.GetUpgradeByUpgradeStep(characterInfo.level).Accum_GoldPrice;
			LastGold += (AfterGold - BeforeGold);
		}
		// When nothing needs gold, the button is disabled and its price label shows 0.
		if(LastGold > 0) 
		{
			AllLevelUpButton.collider.enabled = true;
			AllLevelUpButton.GetComponent<UIButton>().EnableColor(true);
			Util.RegistCurrencyButton(CURRENCY_TYPE.GOLD, LastGold, 0, AllLevelUpButton, AllLevelUpClick);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(AllLevelupPriceLabel, CURRENCY_TYPE.GOLD, LastGold, 0);
		}
		else
		{
			AllLevelupPriceLabel.text = "0";
			AllLevelUpButton.collider.enabled = false;
			AllLevelUpButton.GetComponent<UIButton>().EnableColor(false);
		}
	}

	void AllLevelUpClick(GameObject go)
	{
		if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_UPGRADE_BUTTON, true))
		{
			Req req = new Req();
			req.charGrp = CharData.Evolution_Group_Index;

			LD.Character characterInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharData.Evolution_Group_Index);
			// Uses the same selection as SetAllLevelupButton: every part below the character's
			// level is requested at exactly that level.
			for(int a = 1; a <= 6; ++a)
			{
				int level = (characterInfo.items.ContainsKey(a.ToString()) ? characterInfo.items[a.ToString()].level : 1);
				if(characterInfo.level <= level) continue;
				
				item itm = new item();
				itm.parts = a;
				itm.level = characterInfo.level;
				
				req.items.Add(itm);
			}

			req.SetCallBack(ItemLevelUp);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		// This refresh runs even when the tutorial blocks the click. After a server reply,
		// ItemLevelUp refreshes the button again.
		SetAllLevelupButton();
	}
}
