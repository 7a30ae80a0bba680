/*
 * Shows one active skill or aura of a character, with its current level and description, and lets
 * the player raise it with gold, either one skill at a time through a slider or all owned skills
 * at once. SetData is the entry point: it stores the character, skill and selected list entry,
 * then hands off to UpdateSkillInfo or UpdateAuraInfo. Those methods choose between a notice panel
 * and the slider group. The slider group is built by SetReforgeGroup or SetReforgeAuraGroup, which
 * fill minReforgeValue and maxReforgeValue for the slider methods and the click handler. Level-up
 * requests go to the game server, and SkillReforgeCallback applies the reply, refreshes the skill
 * lists and redraws this view.
 */
using UnityEngine;
using LD;

public class CharacterDetailSkillInfo : MonoBehaviour {
	public UILabel skillNameLabel;
	public GameObject ComboGroup;
	public GameObject RecommendGroup;
	public UISprite nowSkillLevelBgSprite;
	public UILabel nowSkillLevelLabel;
	public UILabel nowSkillDescLabel;
	public UIScrollView nowSkillScrollView;
	
	public GameObject nextSkillGroup;
	public UISprite nextSkillLevelBgSprite;
	public UILabel nextSkillLevelLabel;
	public UILabel nextSKillDescLabel;
	
	public GameObject reforgeGroup;
	public UISlider reforgeSlider;
	public UILabel reforgeMinLabel;
	public UILabel reforgeCurLabel;
	public UILabel reforgeMaxLabel;
	public GameObject reforgeMaxButton;
	public UILabel reforgeMaxDownLabel;
	public GameObject skillReforgeButton;
	public UISprite currencyIconSprite;	
	public UILabel currencyCountLabel;
	public GameObject allSkillReforgeButton;
	public UISprite allSkillCurrencyIconSprite;
	public UILabel allSkillCurrencyCountLabel;
	
	[HideInInspector]
	public LDCharacterProperty charData;
	[HideInInspector]
	public Character charInfo;
	
	/// <summary>
	/// Index of the skill or aura shown; used for table lookups and for level requests.
	/// </summary>
	private long skillID;
	/// <summary>
	/// Selects between the Skill and Aura code paths; any other value leaves the level groups
	/// hidden and the labels unchanged.
	/// </summary>
	private int charSkillType;
	/// <summary>
	/// List entry that opened this view; it may be null, and the callback refreshes it after a
	/// level change.
	/// </summary>
	private Common_SkillUI selectCom;
	/// <summary>
	/// Lowest slider level, always the level the skill already has, so slider position 0 means no
	/// change.
	/// </summary>
	private int minReforgeValue;
	/// <summary>
	/// Highest slider level: the table maximum, lowered to the character level when that is
	/// smaller.
	/// </summary>
	private int maxReforgeValue;
	
	private Color NowActiveTitleBgColor = new Color( 58 / 255f,  77 / 255f,  89 / 255f); //성장 강화 대미지(액티브)
	private Color NowAuraTitleBgColor = new Color(88 / 255f, 80 / 255f, 57 / 255f); //성장 강화 대미지(패시브)
	private Color NextMaxLevelTileBgColor = new Color(74 / 255f, 74 / 255f, 74 / 255f); //최대 레벨 강화
	private Color NextMaxLevelTileTextColor = new Color(255 / 255f, 255 / 255f, 255 / 255f); //최대 레벨 강화
	private Color RequireTitleBgColor = new Color(72 / 255f, 113 / 255f, 11 / 255f); //요구 레벨 강화
	private Color RequireTitleTextBgColor = new Color(185 / 255f, 253 / 255f, 119 / 255f); //요구 레벨 강화
	
	/// <summary>
	/// Hides both optional groups so that each Update path only turns on the one it needs.
	/// </summary>
	void Init()
	{
		nextSkillGroup.SetActive (false);
		reforgeGroup.SetActive(false);
	}
	
	public void SetData(LDCharacterProperty tableData, Character data, long skillID, int charSkillType, Common_SkillUI selectCom)
	{
		// Init must run first, because the aura branches that show the notice group never hide the
		// slider group themselves.
		Init();
		charData = tableData;
		charInfo = data;
		this.skillID = skillID;
		this.charSkillType = charSkillType;
		this.selectCom = selectCom;
		if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
		{
			UpdateSkillInfo ();
		}
		else if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
		{
			UpdateAuraInfo ();
		}
	}
	
	void UpdateSkillInfo()
	{
		// Refreshes the all-skills button on every redraw, since its cost depends on every owned
		// skill and not only on this one.
		UpgradeAllReforgeButton();
		
		int curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID);
		nowSkillLevelBgSprite.color = NowActiveTitleBgColor;

		// A stored level of 0 is shown as level 1 so the description has a valid level to
		// describe; the raw value is read again below to detect that case.
		if (curSkillLevel == 0)
		{
			curSkillLevel = 1;
		}
		
		UpdateCurSkillGroup(curSkillLevel);
		
		int nextSkillLevel = curSkillLevel + 1;
		
		int maxSkillLevel = TableManager.GetSkillMaxLevel( skillID );
		// Checks the raw stored level and not curSkillLevel, which was raised to 1 above; a raw 0
		// shows the requirement notice with the evolution grade from the character skill table.
		if (Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID) == 0)
		{
			reforgeGroup.SetActive (false);
			nextSkillGroup.SetActive (true);
			nextSkillLevelBgSprite.color = RequireTitleBgColor;
			nextSkillLevelLabel.color = RequireTitleTextBgColor;
			nextSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_66");
			int evolutionCount = TableManager.GetCharSkillByGroupID_SkillID(charInfo.charGrp, skillID, LD.Protocol.Enum.CharSkillTypeInt.Skill).Evolution_Grade;
			nextSKillDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode ("Hero_UI_65", false), new object[] {evolutionCount.ToString ()});
		}
		else if (nextSkillLevel > maxSkillLevel)
		{
			reforgeGroup.SetActive (false);
			nextSkillGroup.SetActive (true);
			nextSkillLevelBgSprite.color = NextMaxLevelTileBgColor;
			nextSkillLevelLabel.color = NextMaxLevelTileTextColor;
			nextSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_45") + " " + TableManager.ParseUICode ("Hero_UI_31");
			nextSKillDescLabel.text = TableManager.ParseUICode ("Hero_UI_46");
		}
		else if (charInfo.level < nextSkillLevel)
		{
			reforgeGroup.SetActive (false);
			nextSkillGroup.SetActive (true);
			nextSkillLevelBgSprite.color = RequireTitleBgColor;
			nextSkillLevelLabel.color = RequireTitleTextBgColor;
			nextSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_66");
			nextSKillDescLabel.text = TableManager.ParseUICode ("Hero_UI_68");
		}
		else
		{
			reforgeGroup.SetActive (true);
			nextSkillGroup.SetActive (false);
			SetReforgeGroup();
			return;
		}
		
		// Passing -1 always disables the single-skill button and hides its cost, because none of
		// the notice states allows a level-up.
		UpgradeReforgeButton(-1);
	}
	
	/// <summary>
	/// Draws the current-level panel for an active skill at the given level. The slider also calls
	/// it to preview a target level, so the level passed in need not be the stored one.
	/// </summary>
	private void UpdateCurSkillGroup(int _curSkillLevel)
	{
		RowDataContainer.Skills.DataSegment skillData = TableManager.GetSkillBySkillID (skillID);
	
		skillNameLabel.text = skillData.Name;
	
		ComboGroup.SetActive(false);
		RecommendGroup.SetActive(false);
		LDSkillProperty skillProp = new LDSkillProperty(skillData, _curSkillLevel);
		// The combo group is shown only when the combo description is neither "-" nor empty.
		if (skillProp.Combo_Description != "-" && skillProp.Combo_Description != string.Empty)
		{
			ComboGroup.SetActive (true);
		}
		// The recommend group is shown whenever a starter row exists for this active skill.
		RowDataContainer.Skill_Starter.DataSegment skillStarter = TableManager.GetSkillStarterBySkillID(LD.Protocol.Enum.CharSkillTypeInt.Skill, skillProp.SkillID);
		if(skillStarter != null)
		{
			RecommendGroup.SetActive(true);
		}	
	
		nowSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_29") + " " + _curSkillLevel.ToString ();
		
		// With grade 0 the description is computed from a temporary character at the table's start
		// grade and level 1, and not from charInfo.
		if (charInfo.grade == 0)
		{
			Character dummychar = new Character();
			dummychar.charGrp = charData.Evolution_Group_Index;
			dummychar.grade = charData.Start_Grade;
			dummychar.level = 1;
			dummychar.itemAdvance = 1;
			LDPawnStatInfo charStatInfo = CharacterGenerator.GenerateStatInfo(charData, dummychar);
			Util.AddStatInfoByPassive(charStatInfo, dummychar.passive, charData.Evolution_Group_Index, dummychar.grade, 1);
			// The final true argument is passed to the description parser along with the stat info
			// built just above.
			nowSkillDescLabel.text = LDStringWrapper.ParseSkillDescription(new LDSkillProperty(skillData, _curSkillLevel), charStatInfo, true);
		}
		else
		{
			LDPawnStatInfo charStatInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
			Util.AddStatInfoByPassive(charStatInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, 1);
			nowSkillDescLabel.text = LDStringWrapper.ParseSkillDescription(new LDSkillProperty(skillData, _curSkillLevel), charStatInfo, true);
		}
		
		// Scrolls the description back to the top, because its length changes with the level.
		nowSkillScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Aura version of UpdateCurSkillGroup. It has no combo group, and the passive stats are always
	/// added from charInfo, even when the base stats come from the temporary grade-0 character.
	/// </summary>
	private void UpdateCurAuraSkillGroup(int _curSkillLevel)
	{
		LDAuraSkillProperty auraSkillProp = new LDAuraSkillProperty(skillID, _curSkillLevel);
		
		ComboGroup.SetActive(false);
		RecommendGroup.SetActive(false);
		
		RowDataContainer.Skill_Starter.DataSegment skillStarter = TableManager.GetSkillStarterBySkillID(LD.Protocol.Enum.CharSkillTypeInt.Aura, skillID);
		if(skillStarter != null)
		{			
			RecommendGroup.SetActive(true);					
		}
		skillNameLabel.text = auraSkillProp.Name;
		nowSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_29") + " " + _curSkillLevel.ToString ();		
		LDPawnStatInfo charStatInfo = null;
		if (charInfo.grade == 0)
		{
			Character dummychar = new Character();
			dummychar.charGrp = charData.Evolution_Group_Index;
			dummychar.grade = charData.Start_Grade;
			dummychar.level = 1;
			dummychar.itemAdvance = 1;
			charStatInfo = CharacterGenerator.GenerateStatInfo(charData, dummychar);
		}
		else
		{
			charStatInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
		}
		// Uses charInfo's passive and grade in both branches, so with grade 0 the passive step
		// receives grade 0.
		Util.AddStatInfoByPassive(charStatInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.grade, 1);
		nowSkillDescLabel.text = LDStringWrapper.ParseAuraDescription(auraSkillProp, _curSkillLevel, charStatInfo, null, null);
		
		nowSkillScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Follows the same decision order as UpdateSkillInfo, but with aura levels and aura maximums;
	/// the unlearned and max-level branches leave the slider group as Init set it.
	/// </summary>
	void UpdateAuraInfo()
	{
		UpgradeAllReforgeButton();
		
		int curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID);
		nowSkillLevelBgSprite.color = NowAuraTitleBgColor;
		
		if(curSkillLevel == 0)
		{
			curSkillLevel = 1;
		}
		
		UpdateCurAuraSkillGroup(curSkillLevel);
		
		int nextSkillLevel = curSkillLevel + 1;
		
		int maxSkillLevel = TableManager.GetAuraMaxLevel( skillID );
		if (Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID) == 0)
		{
			nextSkillGroup.SetActive (true);
			nextSkillLevelBgSprite.color = RequireTitleBgColor;
			nextSkillLevelLabel.color = RequireTitleTextBgColor;
			nextSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_66");
			int evolutionCount = TableManager.GetCharSkillByGroupID_SkillID(charInfo.charGrp, skillID, LD.Protocol.Enum.CharSkillTypeInt.Aura).Evolution_Grade;
			nextSKillDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode ("Hero_UI_65", false), new object[] {evolutionCount.ToString ()});
		}
		else if (nextSkillLevel > maxSkillLevel)
		{
			nextSkillGroup.SetActive (true);
			nextSkillLevelBgSprite.color = NextMaxLevelTileBgColor;
			nextSkillLevelLabel.color = NextMaxLevelTileTextColor;
			nextSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_45") + " " + TableManager.ParseUICode ("Hero_UI_31");
			nextSKillDescLabel.text = TableManager.ParseUICode ("Hero_UI_46");
		}
		else if (charInfo.level < nextSkillLevel)
		{
			reforgeGroup.SetActive (false);
			nextSkillGroup.SetActive (true);
			nextSkillLevelBgSprite.color = RequireTitleBgColor;
			nextSkillLevelLabel.color = RequireTitleTextBgColor;
			nextSkillLevelLabel.text = TableManager.ParseUICode ("Hero_UI_66");
			nextSKillDescLabel.text = TableManager.ParseUICode ("Hero_UI_68");
		}
		else
		{
			reforgeGroup.SetActive (true);
			nextSkillGroup.SetActive (false);
			SetReforgeAuraGroup (); 
			return;
		}
		
		UpgradeReforgeButton(-1);
	}
	
	/// <summary>
	/// Enables the single-skill button and prices it for a move from the stored level to
	/// NextSkillLevel. A value of -1, or a value equal to the stored level, disables the button and
	/// hides its cost.
	/// </summary>
	void UpgradeReforgeButton(int NextSkillLevel)
	{
		int curSkillLevel = 0;
		if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
		{
			curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID);
		}
		else if(charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
		{
			curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID);
		}
		
		if (NextSkillLevel == curSkillLevel || NextSkillLevel == -1)
		{	
			skillReforgeButton.collider.enabled = false;	
			skillReforgeButton.GetComponent<UIButton>().EnableColor(false);
			
			currencyIconSprite.gameObject.SetActive(false);
			currencyCountLabel.gameObject.SetActive(false);
			
			skillReforgeButton.transform.FindChild ("BGSprite").GetComponent<UILabel> ().alpha = 0.7f;
			return;
		}
		
		// The target level may not be above the character level.
		bool enable = charInfo.level >= NextSkillLevel;
		
		//레벨업을 할꺼면 올려줄 레벨이 현재 캐릭터 레벨보다 낮아야함
		//작다면 또 그스킬이 유저 보유 캐릭터 성급보다 작다면
		if (enable)
		{
			// The button also requires the skill to appear in the character skill rows returned
			// for the character's group and grade. Without a match, enable is reset to false.
			RowDataContainer.Char_Skill.DataSegment[] charSkillRow = null;
			if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
			{
				charSkillRow = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade, LD.Protocol.Enum.CharSkillTypeInt.Skill);
			}
			else if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
			{
				charSkillRow = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade, LD.Protocol.Enum.CharSkillTypeInt.Aura);
			}
			
			enable = false;
			if (charSkillRow != null)
			{
				foreach (RowDataContainer.Char_Skill.DataSegment data in charSkillRow)
				{
					if (data.skill_index == skillID)
					{
						enable = true;
					}
				}
			}
		}
		
		skillReforgeButton.collider.enabled = enable;	
		skillReforgeButton.GetComponent<UIButton > ().EnableColor(enable);
		
		if (enable)
		{
			currencyIconSprite.gameObject.SetActive(true);
			currencyCountLabel.gameObject.SetActive(true);
			
			skillReforgeButton.transform.FindChild ("BGSprite").GetComponent<UILabel> ().alpha = 1f;
			
		}
		else
		{
			currencyIconSprite.gameObject.SetActive(false);
			currencyCountLabel.gameObject.SetActive(false);
			skillReforgeButton.transform.FindChild ("BGSprite").GetComponent<UILabel> ().alpha = 0.7f;
		}
		
		// The cost covers every level from one above the stored level up to the target. Example:
		// stored level 3 and target 6 gives levels 4 to 6. The cost is registered even when the
		// button was disabled above.
		int statUpgradeValueSum = TableManager.GetSkillsTotalUpgradePointBySkills(curSkillLevel + 1, NextSkillLevel);
		
		// Registers SkillReforgeClick as the button's handler, behind the gold cost just computed.
		Util.RegistCurrencyButton(CURRENCY_TYPE.GOLD, statUpgradeValueSum, 0, skillReforgeButton, SkillReforgeClick);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, CURRENCY_TYPE.GOLD, statUpgradeValueSum, 0);
	}
	
	private void SkillReforgeClick(GameObject go)
	{
		// The tutorial check can block the request, and then nothing is sent.
		if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.SKILL_UPGRADE_BUTTON, true))
		{
			// Turns the slider position back into a level. Example: min 3, max 7 and value 0.5
			// give CeilToInt(0.5 × 4) + 3 = 5.
			int newSkillLevel = Mathf.CeilToInt(reforgeSlider.value * (maxReforgeValue - minReforgeValue)) + minReforgeValue;
			
			EFCharacterSkillUp.Req req = new EFCharacterSkillUp.Req();
			req.charGrp = charInfo.charGrp;
			EFCharacterSkillUp.skill newSkillData = new EFCharacterSkillUp.skill();
			newSkillData.type = charSkillType;
			newSkillData.idx = skillID;
			newSkillData.level = newSkillLevel;
			req.skills.Add(newSkillData);
			
			// The single-skill and all-skills requests share this callback.
			req.SetCallBack(SkillReforgeCallback);
			
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		}
	}
	
	/// <summary>
	/// Handles the level-up reply. It measures the character's power before applying the reply,
	/// writes the new assets and levels, redraws the affected views, then measures again so the
	/// power gain can be animated.
	/// </summary>
	void SkillReforgeCallback(string data)
	{
		EFCharacterSkillUp.Ack itemToCharAck = NJson.Decode<EFCharacterSkillUp.Ack> (data);
		
		LDCharacterProperty newChar = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);
		LDPawnStatInfo necharStatInfo = CharacterGenerator.GenerateStatInfo (newChar, charInfo);
		// Must be computed before SetAssetInfo and SetSkillsLevel below, or the gain would come
		// out as zero.
		int beforePower = Util.GetCharacterStatStrength(charInfo, newChar, necharStatInfo);

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo (itemToCharAck.assets, true);
		
		foreach (EFCharacterSkillUp.skill d in itemToCharAck.skills)
		{
			Singleton<GameManager>.instance.NetdataManager.SetSkillsLevel (charInfo.charGrp, d.idx, d.type, d.level);
			// 스킬 상세 보여주는 곳이 selectskill
			if (d.type == charSkillType && selectCom != null && d.idx == selectCom.skillID)
			{
				if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
				{
					selectCom.SetSkill(new LDSkillProperty(d.idx, d.level), d.level);
					selectCom.UpdateNewLabel (d.type, d.idx, d.level, charInfo);
					UpdateSkillInfo ();
				}
				else if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
				{
					selectCom.SetAura(new LDAuraSkillProperty(d.idx, d.level), d.level);
					selectCom.UpdateNewLabel (d.type, d.idx, d.level, charInfo);
					UpdateAuraInfo ();
				}

				selectCom.SetSelectSprite (true);
				continue;
			}
			
			//패널들이 다 열려있을수도 있기때문에 스킬 리스트는 항상 넣어줌
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL) == null)
			{
				continue;
			}
			
			CharacterDetailPanel charDetailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
			
			if(charDetailPanel.SkillList.skillUIObjList == null)
			{
				continue;
			}
			
			foreach(Common_SkillUI skillUI in charDetailPanel.SkillList.skillUIObjList.Values)
			{
				// Only entries whose type and index both match the reply are updated, because an
				// active skill and an aura can share an index.
				if(skillUI.charSkillType != d.type)
				{
					continue;
				}
				
				if(skillUI.skillID != d.idx)
				{
					continue;
				}
				
				skillUI.UpdateLevel(d.type, d.idx, d.level);
				skillUI.UpdateNewLabel (d.type, d.idx, d.level, charInfo);
			}
		}
		
		LDPawnStatInfo newcharStatInfo = CharacterGenerator.GenerateStatInfo (newChar, charInfo);
		int addpoint = Util.GetCharacterStatStrength(charInfo, newChar, newcharStatInfo) - beforePower;

		// Unlike the loop above, this line assumes the detail panel is open.
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().BattlePointUp(beforePower, addpoint);

		NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList [UISound.Skill_Upgrade]);
		UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, 400, 100, transform.localPosition.z-200, TableManager.ParseUICode ("Hero_UI_62"), 1500);
		// Re-prices the all-skills button from the new levels.
		UpgradeAllReforgeButton();
	}
	
	/// <summary>
	/// Called on a slider change and by the group setup. It previews the description at the chosen
	/// level, shows the number, and re-prices the single-skill button. Choosing the stored level
	/// disables the button.
	/// </summary>
	public void ReforgeSliderValueChange()
	{
		int newSkillLevel = Mathf.CeilToInt(reforgeSlider.value * (maxReforgeValue - minReforgeValue)) + minReforgeValue;
		
		if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
		{
			UpdateCurSkillGroup(newSkillLevel);
		}
		else if (charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
		{
			UpdateCurAuraSkillGroup(newSkillLevel);
		}
		
		reforgeCurLabel.text = newSkillLevel.ToString();
		
		UpgradeReforgeButton(newSkillLevel);
	}
	
	/// <summary>
	/// Sets up the slider for an active skill. It is only reached when the stored level is at least
	/// one below both the table maximum and the character level, so maxReforgeValue is always at
	/// least minReforgeValue + 1.
	/// </summary>
	void SetReforgeGroup()
	{
		int minSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID);
		int maxSkillLevel = TableManager.GetSkillMaxLevel(skillID);
		
		//넥스트만 present한테 맞추니 캐릭터레벨값으로 계산해야함
		if (maxSkillLevel > charInfo.level)
		{
			maxSkillLevel = charInfo.level;
		}
		
		minReforgeValue = minSkillLevel;
		maxReforgeValue = maxSkillLevel;
		
		// One step per level, both ends included. Example: min 3 and max 7 give 5 steps.
		reforgeSlider.numberOfSteps = maxReforgeValue - minReforgeValue + 1;
		
		// With two steps, the only level-up available is max, so the slider starts at the end.
		if (reforgeSlider.numberOfSteps == 2)
		{
			reforgeSlider.value = 1;
		}
		else
		{
			// With more than two steps, this start value lands one level above the stored level.
			// Example: with 5 steps the value is 0.2, and CeilToInt(0.2 × 4) + 3 = 4.
			reforgeSlider.value = 1.0f / (float)reforgeSlider.numberOfSteps;
		}
		
		// Called directly so that the preview, labels and button match the starting position.
		ReforgeSliderValueChange();
		
		reforgeMinLabel.text = minReforgeValue.ToString();
		reforgeMaxLabel.text = maxReforgeValue.ToString();
		reforgeMaxDownLabel.text = maxReforgeValue.ToString();

		// The max button moves the slider to the highest level the player can afford. It adds
		// levels one at a time from min + 1 and stops at the first total that CheckCurrency
		// rejects.
		UIEventListener.Get(reforgeMaxButton).onClick = delegate (GameObject go) {
			// Starts at 1, so when even one level is unaffordable the slider still moves to one
			// level above the current one.
			int autoSlideValue = 1;
			for (int beforeMaxValue = minReforgeValue + 1; beforeMaxValue <= maxReforgeValue; beforeMaxValue++)
			{
				int targetUpgradePoint = TableManager.GetSkillsTotalUpgradePointBySkills(minReforgeValue + 1, beforeMaxValue);
				if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, targetUpgradePoint, 0))
				{
					autoSlideValue = beforeMaxValue - minReforgeValue;
				}
				else
				{
					break;
				}
			}
			
			// Example: min 3, max 7, and funds that cover levels 4 and 5 only. Then autoSlideValue
			// is 2, the value is 2 / 4 = 0.5, and the slider reads level 5.
			reforgeSlider.value = (autoSlideValue) / ((float)maxReforgeValue - (float)minReforgeValue);
		};
	}
	
	/// <summary>
	/// Aura copy of SetReforgeGroup; only the level and maximum lookups differ, and the cost is
	/// computed with the same total-point lookup.
	/// </summary>
	void SetReforgeAuraGroup()
	{
		int minSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID);
		int maxSkillLevel = TableManager.GetAuraMaxLevel(skillID);
		
		if (maxSkillLevel > charInfo.level)
		{
			maxSkillLevel = charInfo.level;
		}
		
		minReforgeValue = minSkillLevel;
		maxReforgeValue = maxSkillLevel;
		
		reforgeSlider.numberOfSteps = maxReforgeValue - minReforgeValue + 1;
		
		if (reforgeSlider.numberOfSteps == 2)
		{
			reforgeSlider.value = 1;
		}
		else
		{
			reforgeSlider.value = 1.0f / (float)reforgeSlider.numberOfSteps;
		}
		
		ReforgeSliderValueChange();
		
		reforgeMinLabel.text = minReforgeValue.ToString();
		reforgeMaxLabel.text = maxReforgeValue.ToString();
		reforgeMaxDownLabel.text = maxReforgeValue.ToString();

		UIEventListener.Get (reforgeMaxButton).onClick = delegate (GameObject go) {
			int autoSlideValue = 1;
			for (int beforeMaxValue = minReforgeValue + 1; beforeMaxValue <= maxReforgeValue; beforeMaxValue++)
			{
				int targetUpgradePoint = TableManager.GetSkillsTotalUpgradePointBySkills(minReforgeValue + 1, beforeMaxValue);
				if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, targetUpgradePoint, 0))
				{
					autoSlideValue = beforeMaxValue - minReforgeValue;
				}
				else
				{
					break;
				}
			}
			
			reforgeSlider.value = (autoSlideValue) / ((float)maxReforgeValue - (float)minReforgeValue);
		};
	}
	
	/// <summary>
	/// Totals the cost of raising every owned active and passive skill to the character level,
	/// capped at its table maximum; the button is disabled when nothing can be raised.
	/// </summary>
	private void UpgradeAllReforgeButton()
	{
		//패시브, 액티브 사기 강화
		//내 보유 스킬중 캐릭터 성급 스킬 티어보다 낮은거있는지 보고 계산해서 넘겨줬을 때
		//서버에서 필요한 사기 계산해준다
		int maxSkillLevelSum = 0;
		CharacterDetailPanel charDetailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		foreach (LDSkillProperty skillProp in charDetailPanel.SkillList.hasActiveSkillList.Values)
		{
			int curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillProp.SkillID);
			
			// Skips skills whose level already reaches the character level; nothing can be bought
			// for them.
			if (charInfo.level <= curSkillLevel)
			{
				continue;
			}
			// Entries of Aura type in the active list are left out here; the aura loop below
			// covers the passive list.
			if (skillProp.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
			{
				continue;
			}
			
			int maxSkillLevel = TableManager.GetSkillMaxLevel(skillProp.SkillID);
			
			if (curSkillLevel >= maxSkillLevel)
			{
				continue;
			}
			
			// Each skill is costed up to the character level capped at its table maximum, matching
			// the level AllSkillReforgeClick requests.
			int statUpgradeValueSum = TableManager.GetSkillsTotalUpgradePointBySkills(curSkillLevel + 1, Mathf.Min(charInfo.level, maxSkillLevel));
			
			maxSkillLevelSum += statUpgradeValueSum;
		}
		
		// The passive list is summed the same way, except the aura level and aura maximum lookups
		// are used.
		foreach (LDAuraSkillProperty auraSkillProp in charDetailPanel.SkillList.hasPassiveSkillList.Values)
		{
			int curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, auraSkillProp.ID);
			if (charInfo.level <= curSkillLevel)
			{
				continue;
			}
			
			int maxSkillLevel = TableManager.GetAuraMaxLevel(auraSkillProp.ID);
			
			if (curSkillLevel >= maxSkillLevel)
			{
				continue;
			}
			
			int statUpgradeValueSum = TableManager.GetSkillsTotalUpgradePointBySkills(curSkillLevel + 1, Mathf.Min(charInfo.level, maxSkillLevel));
			
			maxSkillLevelSum += statUpgradeValueSum;
		}
		
		// A total of zero means no owned skill can rise, so the button is disabled and its cost
		// label is cleared.
		if (maxSkillLevelSum > 0)
		{
			allSkillReforgeButton.collider.enabled = true;
			allSkillReforgeButton.GetComponent<UIButton > ().EnableColor(true);
			
			// Registers AllSkillReforgeClick behind the summed gold cost.
			Util.RegistCurrencyButton(CURRENCY_TYPE.GOLD, maxSkillLevelSum, 0, allSkillReforgeButton, AllSkillReforgeClick);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(allSkillCurrencyCountLabel, CURRENCY_TYPE.GOLD, maxSkillLevelSum, 0);
			
			allSkillCurrencyIconSprite.gameObject.SetActive(true);
			allSkillReforgeButton.transform.FindChild ("BGSprite").GetComponent<UILabel> ().alpha = 1f;
		}
		else
		{
			allSkillReforgeButton.collider.enabled = false;
			allSkillReforgeButton.GetComponent<UIButton > ().EnableColor(false);
			
			allSkillCurrencyCountLabel.text = string.Empty;
			
			allSkillCurrencyIconSprite.gameObject.SetActive(false);
			
			allSkillReforgeButton.transform.FindChild ("BGSprite").GetComponent<UILabel> ().alpha = 0.7f;
		}
	}
	
	/// <summary>
	/// Builds one request covering all the skills counted in UpgradeAllReforgeButton, each targeting
	/// the character level capped at its table maximum; the filters must stay the same as there so the request
	/// matches the cost shown.
	/// </summary>
	private void AllSkillReforgeClick(GameObject go)
	{
		// Gated by the same tutorial check as the single-skill button.
		if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.SKILL_UPGRADE_BUTTON, true))
		{
			EFCharacterSkillUp.Req req = new EFCharacterSkillUp.Req();
			req.charGrp = charInfo.charGrp;
			
			CharacterDetailPanel charDetailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		
			// Active skills use the same skip rules as UpgradeAllReforgeButton, so the request
			// covers the same skills that were priced.
			foreach(LDSkillProperty skillProp in charDetailPanel.SkillList.hasActiveSkillList.Values)
			{
				int curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillProp.SkillID);
					
				if(charInfo.level <= curSkillLevel)
				{
					continue;
				}
				if(skillProp.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
				{
					continue;
				}
				
				int maxSkillLevel = TableManager.GetSkillMaxLevel(skillProp.SkillID);
				
				if(curSkillLevel >= maxSkillLevel)
				{
					continue;
				}
				
				EFCharacterSkillUp.skill newSkillData = new EFCharacterSkillUp.skill();
				// The type is set from the loop and not from the entry, which is fine because
				// entries of Aura type were skipped just above.
				newSkillData.type = LD.Protocol.Enum.CharSkillTypeInt.Skill;
				newSkillData.idx = skillProp.SkillID;
				// Targets the character level, capped at the table max; the filter above
				// only drops skills already at max.
				newSkillData.level = Mathf.Min(charInfo.level, maxSkillLevel);
				req.skills.Add(newSkillData);
			}
			
			foreach(LDAuraSkillProperty auraSkillProp in charDetailPanel.SkillList.hasPassiveSkillList.Values)
			{
				int curSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, auraSkillProp.ID);
				if(charInfo.level <= curSkillLevel)
				{
					continue;
				}
				
				int maxSkillLevel = TableManager.GetAuraMaxLevel(auraSkillProp.ID);
				
				if(curSkillLevel >= maxSkillLevel)
				{
					continue;
				}
				
				EFCharacterSkillUp.skill newSkillData = new EFCharacterSkillUp.skill();
				newSkillData.type = LD.Protocol.Enum.CharSkillTypeInt.Aura;
				newSkillData.idx = auraSkillProp.ID;
				newSkillData.level = Mathf.Min(charInfo.level, maxSkillLevel);
				req.skills.Add(newSkillData);
			}
			
			// One request can carry many skills, and SkillReforgeCallback walks every skill in the
			// reply.
			req.SetCallBack(SkillReforgeCallback);
			
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		}
	}
	
	/// <summary>
	/// Opens the recommended combo panel for this skill. Before that, it rewrites the stored data
	/// of the detail panel in the page stack, so going back reopens the skill-info tab on this same
	/// skill.
	/// </summary>
	public void SelectRecommend()
	{
		// Iterates over a copy of the stack and edits only the first detail panel entry found.
		foreach (PANEL_INFO pageData in Singleton<GameManager>.instance.UIManager.pagePanelStack.ToArray())
		{
			if (pageData.panel == UI_PANEL.CHARACTER_DETAIL_PANEL)
			{
				// The tab is chosen from charSkillType: Skill gives the active tab, and any other
				// value gives the passive tab.
				pageData.data = new object[] { charData, CharacterDetailPanel.CharacterDetailPanelType.SkillInfo, charSkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill ? CharacterDetailSkillList.TabType.TYPE_ACTIVE : CharacterDetailSkillList.TabType.TYPE_PASSIVE, skillID};
				break;
			}
		}
		
		//바로 추천 팝업 이동
		RowDataContainer.Skill_Starter.DataSegment[] skillStarterData = TableManager.GetSkillStarterBySkillID(skillID);
		// Nothing opens when the skill has no starter rows; otherwise only the first row's starter
		// type is passed on.
		if(skillStarterData != null && skillStarterData.Length > 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RECOMMEND_SKILL_COMBO_PANEL, new object[] { skillStarterData[0].StarterType, charSkillType, skillID, charData, charInfo});
		}			
	}
}
