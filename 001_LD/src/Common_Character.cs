/*
 * Drives one character slot in an NGUI interface. The layout setters (SetCharcterIcon,
 * SetAttributeType, the SetAttribute_* methods, SetAppearInfo, SetEmpty, SetTouchEmpty) call Init
 * to hide every optional group and reset the frame size, then turn on and fill only the groups
 * their layout needs. Their data comes from a server character, a table row, an opponent or team
 * entry, or a stage monster link. The fields characterInfo, characterData and linkData keep
 * whichever source was last applied, and the long-press handlers read them to choose which tooltip
 * to open. A press records a start time, Update polls and opens the tooltip after 0.6 seconds, and
 * release hides it; a registered event refreshes level and experience, and the soul stone and
 * spark helpers play tweens on top of a slot that is already configured.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using RowDataContainer;

/// <summary>
/// Awake, Init and the setters dereference the serialized references below without null checks, so
/// every one must be assigned on the prefab.
/// </summary>
public class Common_Character : MonoBehaviour {
	[HideInInspector]
	public LD.Character characterInfo;
	[HideInInspector]
	public LDCharacterProperty characterData;
	[HideInInspector]
	public RowDataContainer.LinkInfo.DataSegment linkData;
	/// <summary>
	/// Advance frame overlays, filled by Util.SetAdvanceSprite from itemAdvance. Init hides them,
	/// and the layouts built from owned, team or opponent characters show them again.
	/// </summary>
	public UISprite AdvanceSquare;
	public UISprite[] AdvanceEdge;
	public GameObject characterGroup;
	public UISprite characterBackgroundSprite;
	public UISprite characterIconSprite;
	public UISprite selectBackgroundSprite;
	public GameObject selectCheckGroup;
	public UILabel monsterLevelLabel;
	public GameObject characterNameGroup;
	public UILabel characterNameLabel;
	public GameObject attributeGroup;
	public UISprite attributeBackgroundSprite;
	public UISprite attributeIconSprite;
	public GameObject monsterGradeGroup;
	public UISprite monsterGradeIconSprite;
	public GameObject attributeArrowGroup;
	public UISprite attributeArrowSprite;

	public GameObject gradeGroup;

	public GameObject botInfoGroup;
	public UISprite botInfoBgSprite;
	public UILabel botInfoLevelLabel;
	public UISprite botInfoCharTypeSprite;
	public UISprite botInfoRangeTypeSprite;
	public UISprite botInfoPosTypeSprite;

	public GameObject expGroup;
	public UISlider expSlider;
	public UILabel expLabel;
	public GameObject expLevelUpObj;

	public GameObject skillGroup;
	public GameObject skillPref;

	public GameObject touchEmptyGroup;
	public GameObject emptyGroup;

	public GameObject SpwanGroup;
	public GameObject LabelGroup;
	public UILabel LabelGroupLabel;
	public GameObject ComingSoonGroup;
	public UILabel ComingSoonLabel;
	public GameObject FocusImage;
	public GameObject levelUpSprite;
	public GameObject maxLevelLabel;
	public GameObject OtherTeamGroup;
	public UILabel OtherTeamLabel;

	public GameObject SoulStoneGroup;
	public UIProgressBar SoulStoneSlider;
	public UILabel SoulStoneLabel;

	public GameObject AddSoulStoneDirGroup;
	public GameObject SparkGroup;

	public GameObject ShortageGroup;

	[HideInInspector]
	public int characterLevel = 1;

	/// <summary>
	/// Time of the last long-press poll; Update uses it to run the polls at most once every 0.1
	/// seconds.
	/// </summary>
	private float LastUpdateTime = 0f;
	/// <summary>
	/// Long-press state for the monster tooltip. The flag is raised on press and cleared on release
	/// or once the tooltip opens; the start time is compared against Time.time with a 0.6 second
	/// threshold.
	/// </summary>
	private bool LinkDataIsDelayPress;
	private float LinkDataPressStartTime;

	/// <summary>
	/// Cached in Awake and passed to the tooltip calls as the anchor; its localScale also scales
	/// the tooltip offset.
	/// </summary>
	private Transform CachedTrans;

	/// <summary>
	/// Same press state as the monster pair above, for the character info tooltip.
	/// </summary>
	private bool CharInfoIsDelayPress;
	private float CharInfoPressStartTime;

	public enum Type
	{
		Attribute,
		Attribute_Grade_BotInfo_Exp
	}

	/// <summary>
	/// Runs before Start, so CachedTrans is ready before any press can be polled. ShortageGroup is
	/// hidden here and not in Init, so after this only SetSoulStoneCount changes it.
	/// </summary>
	private void Awake()
	{
		CachedTrans = transform;

		ShortageGroup.SetActive(false);
	}

	/// <summary>
	/// Returns the slot to a bare frame. The background gets the monster frame sprite and a height
	/// of 134 at its current width. The selection backdrop is made 15 larger in each dimension, so
	/// 120x134 becomes 135x149. Every optional group and advance overlay is hidden. It does not
	/// clear characterInfo, characterData or linkData, and it does not touch levelUpSprite,
	/// maxLevelLabel, AddSoulStoneDirGroup, OtherTeamGroup or ShortageGroup.
	/// </summary>
	private void Init()
	{
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName(CHARACTER_TYPE.MONSTER));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		
		characterGroup.SetActive(true);
		monsterLevelLabel.gameObject.SetActive(false);
		characterNameGroup.SetActive(false);
		selectBackgroundSprite.gameObject.SetActive(false);
		attributeGroup.SetActive(false);
		monsterGradeGroup.SetActive(false);
		attributeArrowGroup.SetActive(false);
		gradeGroup.SetActive(false);
		botInfoGroup.SetActive(false);
		expGroup.SetActive(false);
		expLevelUpObj.SetActive(false);
		skillGroup.SetActive(false);
		touchEmptyGroup.SetActive(false);
		emptyGroup.SetActive(false);
		selectCheckGroup.SetActive(false);
		SpwanGroup.SetActive(false);
		LabelGroup.SetActive(false);
		FocusImage.SetActive(false);
		ComingSoonGroup.SetActive(false);
		SoulStoneGroup.SetActive(false);
		SparkGroup.SetActive(false);
		AdvanceSquare.gameObject.SetActive(false);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(false);
		}
		// Destroys skill icons added by an earlier skill layout, so calling a skill setter again
		// does not stack a second row.
		NGUITools.RemoveAllChild(skillGroup);

		// Passing true includes inactive labels, so labels inside the groups hidden above are also
		// converted from UI codes to display text. Empty labels are skipped.
		foreach (UILabel comp in transform.GetComponentsInChildren<UILabel>(true))
		{
			if (string.IsNullOrEmpty(comp.text) == false)
			{
				comp.text = TableManager.ParseUICode(comp.text);
			}
		}
	}

	/// <summary>
	/// Registers for the character-update event. OnDestroy removes the same delegate, so a
	/// destroyed slot stops receiving the callback.
	/// </summary>
	private void Start()
	{
		EventListener.RegistEvent(UpdateCharInfo);
	}

	private void OnDestroy()
	{
		EventListener.RemoveEvent(UpdateCharInfo);
	}

	/// <summary>
	/// Event handler. Param must be a boxed int character group; the unboxing cast fails for
	/// anything else. Only a slot showing that group reacts: it re-reads the character from
	/// NetdataManager and refreshes the experience bar and level label. The percent (0 to 100) is
	/// scaled to the slider's 0 to 1 range, so 37.5 becomes 0.375.
	/// </summary>
	private void UpdateCharInfo(object Param)
	{
		int characterGroup = (int)Param;

		// A slot without characterInfo (empty, table-only or monster slots) never reacts to the
		// event.
		if (characterInfo == null || characterGroup != characterInfo.charGrp)
			return;
		
		LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(characterGroup);
		
		float expPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(character, character.grade, (int)character.exp);

		// Update rewrites expLabel from the slider value every frame, so the slider value set on
		// the next line is what stays visible.
		expLabel.text = expPercent.ToString("N0") + "%";
		expSlider.value = expPercent / 100f;

		botInfoLevelLabel.text = character.level.ToString();
	}

	/// <summary>
	/// Shows a tappable empty slot. FocusImage is lit only when there are enough usable characters
	/// to fill this slot; for example, iSlot 2 needs a list of at least 3.
	/// </summary>
	public void SetTouchEmpty(int iSlot)
	{
		Init();
		characterGroup.SetActive(false);
		touchEmptyGroup.SetActive(true);
		FocusImage.SetActive(Singleton<GameManager>.instance.NetdataManager.GetUseAbleCharacterList().Count >= iSlot + 1);
	}

	/// <summary>
	/// Shows a plain empty slot; iSlot is not read.
	/// </summary>
	public void SetEmpty(int iSlot)
	{
		Init();
		characterGroup.SetActive(false);
		emptyGroup.SetActive(true);
	}

	/// <summary>
	/// Plain icon for an owned character with its advance overlays. Attribute, grade and info
	/// groups stay hidden, and the frame keeps the short 134 height.
	/// </summary>
	public void SetCharcterIcon(LD.Character characterInfo)
	{
		Init();
		this.characterInfo = characterInfo;
		characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
	}

	/// <summary>
	/// Icon for a character table row, built at the row's Start_Grade; characterInfo is not
	/// assigned here.
	/// </summary>
	public void SetCharcterIcon(RowDataContainer.Char_List.DataSegment charList)
	{
		Init();
		characterData = new LDCharacterProperty(charList.Evolution_Group_Index, charList.Start_Grade);

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
	}

	/// <summary>
	/// Draws the icon and frame straight from the row's own fields, and characterData is not
	/// rebuilt. A row whose Evolution_Group_Index is 0 also shows the coming-soon overlay with text
	/// from the Info_UI_8 code.
	/// </summary>
	public void SetCharcterIcon(RowDataContainer.Char_Enc_List.DataSegment charList)
	{
		Init();

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, charList.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)charList.Hero));
		ComingSoonGroup.SetActive(charList.Evolution_Group_Index == 0);
		ComingSoonLabel.text = TableManager.ParseUICode("Info_UI_8");

		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
	}

	/// <summary>
	/// Attribute layout from ready-made properties. The attribute circle background is chosen by
	/// frame type (Hero), not by attribute.
	/// </summary>
	public void SetAttributeType(LDCharacterProperty _characterData)
	{
		Init();
		characterData = _characterData;

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
	}

	/// <summary>
	/// Sets only the two icon sprites from raw sprite names. The frame keeps the monster frame that
	/// Init assigned, and characterData is not changed.
	/// </summary>
	public void SetAttributeType(string charSpriteName, string attributeSpriteName)
	{
		Init();

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, charSpriteName);
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, attributeSpriteName);

		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
	}

	/// <summary>
	/// Assigns the fields before Init. Init resets only visuals, so this order gives the same
	/// result as assigning them afterwards.
	/// </summary>
	public void SetAttributeType(LD.Character characterInfo)
	{
		this.characterInfo = characterInfo;
		characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);
		Init();

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 134);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
	}

	/// <summary>
	/// Full card with a taller frame of 170, plus grade, info row and experience bar. addLevel and
	/// addExp preview a gain: the level label shows level + addLevel, and the level-up marker
	/// appears only when addLevel &gt; 0. With addExp &gt; 0 the slider animates over 2 seconds
	/// from the current fraction toward an end value that can exceed 1. For example, addLevel 1
	/// with 40% at the new total ends at 1.4.
	/// </summary>
	public void SetAttribute_Grade_BotInfo_ExpType(LD.Character characterInfo, int addExp = 0, int addLevel = 0)
	{
		this.characterInfo = characterInfo;

		characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);

		Init();
		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);
		expGroup.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

		gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade, 0.6f, true);

		botInfoLevelLabel.text = (characterInfo.level + addLevel).ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));

		expLevelUpObj.SetActive(addLevel > 0);
		// Looks up the table row for the level after the displayed one. The first branch applies
		// only when that row exists, the displayed level is at or above the account level, and exp
		// + addExp equals that row's accumulated experience exactly.
		LDCharacterProperty charProperty = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);
		RowDataContainer.Char_EXP.DataSegment tableLevelData = TableManager.GetCharExpData(charProperty.EXPGroup, characterInfo.level + addLevel + 1);
		if (tableLevelData != null && characterInfo.level + addLevel >= Singleton<GameManager>.instance.NetdataManager.GetAccount().level
			&& tableLevelData.AccEXP == characterInfo.exp + addExp)
		{
			float expPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo, characterInfo.grade, (int)characterInfo.exp) / 100;
			if(addExp > 0)
			{
				// Adds one full bar (1f) on top of addLevel, so the end value is addLevel + 1 +
				// the fraction at the new total; addLevel 0 with 0% ends at 1.0.
				float nextLevelPercent = 1f + Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp + addExp) / 100;

				// Recomputed with the charGrp overload, so the start and end of the animation come
				// from the same lookup.
				expPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp) / 100;
				float endValue = (((float)addLevel) + nextLevelPercent);
				UIDirectionManager.StartSliderSmoothValue(expSlider, expPercent, endValue, 2f, true);
			}
			else
			{
				expSlider.value = expPercent;
			}
			expLabel.text = "100%";
		}
		else
		{
			float expPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo, characterInfo.grade, (int)characterInfo.exp) / 100;
			if(addExp > 0)
			{
				// No extra bar is added in this branch, so the end value is addLevel + fraction;
				// addLevel 2 with 25% ends at 2.25.
				float nextLevelPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp + addExp) / 100;

				expPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp) / 100;
				UIDirectionManager.StartSliderSmoothValue(expSlider, expPercent, (float)addLevel + nextLevelPercent, 2f, false);
			}
			else
			{
				expSlider.value = expPercent;
			}
			// Shows the truncated percent at exp + addExp (67.9 shows 67%) until Update replaces
			// it from the slider.
			expLabel.text = ((int)Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp + addExp)).ToString() + "%";
		}
	}

	/// <summary>
	/// Grade 0 is treated as not yet owned: the Char_List row's Start_Grade supplies the
	/// properties, and the level label is forced to 1 at the end. The ternary reads CharTableData
	/// only when grade is 0, so that is the only case that needs a table row for this group.
	/// </summary>
	public void SetAttribute_Grade_BotInfo(LD.Character characterInfo)
	{
		this.characterInfo = characterInfo;

		RowDataContainer.Char_List.DataSegment CharTableData = TableManager.GetChar_ListByCharGroupIndex(characterInfo.charGrp);
		int charGrade = (characterInfo.grade == 0) ? CharTableData.Start_Grade : characterInfo.grade;

		characterData = new LDCharacterProperty(characterInfo.charGrp, charGrade);

		Init();
		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

		gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade, 0.6f, true);

		botInfoLevelLabel.text = (characterInfo.level).ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));

		// Runs after the level label was set above and overrides it for the grade-0 case.
		if (characterInfo.grade == 0)
			botInfoLevelLabel.text = "1";
	}
	
	/// <summary>
	/// Opponent entry built from a single character index. Level 0 hides the character's identity:
	/// the face_Questionman_01 sprite is shown, grade 0 is drawn, the level label is empty and the
	/// range icon is hidden. An empty icon name also falls back to that sprite.
	/// </summary>
	public void SetAttribute_Grade_BotInfo(LD.Opponent.Character characterInfo)
	{
		characterData = new LDCharacterProperty(characterInfo.charIdx);
		// Kept for the character tooltip's last-resort path, which has no characterInfo to read a
		// level from.
		characterLevel = characterInfo.level;

		Init();

		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite,
			string.IsNullOrEmpty(characterData.CharacterIcon_Sq) || characterInfo.level == 0 ? "face_Questionman_01" : characterData.CharacterIcon_Sq);
			      
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);

		// Attribute 0 hides the attribute group and its icon, and the info row gets grey_label
		// instead of an attribute-colored background.
		if (characterData.Attribute == 0)
		{
			attributeGroup.SetActive(false);
			attributeIconSprite.gameObject.SetActive(false);
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, "grey_label");
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
				, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
			Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
				, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		}
		gradeGroup.GetComponent<LDGrade>().SetGrade(characterInfo.level == 0 ? 0 : characterData.Evolution_Grade, 0.6f, true);

		botInfoLevelLabel.text = characterInfo.level == 0 ? string.Empty : characterInfo.level.ToString();

		// Position 0 hides the position icon instead of looking up a sprite for it.
		if (characterData.Position == 0)
		{
			botInfoPosTypeSprite.gameObject.SetActive(false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		}

		// The range icon is hidden for a type of 0 and also for a hidden (level 0) entry.
		if (characterData.TypeID == 0 || characterInfo.level == 0)
		{
			botInfoRangeTypeSprite.gameObject.SetActive(false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));
		}
	}

	/// <summary>
	/// Applies the same level-0, attribute-0, position-0 and type-0 rules as the opponent overload,
	/// to a team entry.
	/// </summary>
	public void SetAttribute_Grade_BotInfo(LD.Account.Team.Character characterInfo)
	{
		characterData = new LDCharacterProperty(characterInfo.charIdx);
		characterLevel = characterInfo.level;
		Init();

		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite,
			string.IsNullOrEmpty(characterData.CharacterIcon_Sq) || characterInfo.level == 0 ? "face_Questionman_01" : characterData.CharacterIcon_Sq);
			      
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);

		if (characterData.Attribute == 0)
		{
			attributeGroup.SetActive(false);
			attributeIconSprite.gameObject.SetActive(false);
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, "grey_label");
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
				, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
			Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
				, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		}
		gradeGroup.GetComponent<LDGrade>().SetGrade(characterInfo.level == 0 ? 0 : characterData.Evolution_Grade, 0.6f, true);

		botInfoLevelLabel.text = characterInfo.level == 0 ? string.Empty : characterInfo.level.ToString();

		if (characterData.Position == 0)
		{
			botInfoPosTypeSprite.gameObject.SetActive(false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		}

		if (characterData.TypeID == 0 || characterInfo.level == 0)
		{
			botInfoRangeTypeSprite.gameObject.SetActive(false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));
		}
	}

	/// <summary>
	/// Card from table properties. With charInfo null, the grade comes from Start_Grade and the
	/// level label is empty; otherwise both grade and level come from charInfo. The advance
	/// overlays are shown, but SetAdvanceSprite is not called, so they keep whatever sprites they
	/// already hold.
	/// </summary>
	public void SetAttribute_Grade_BotInfo(LDCharacterProperty characterData, LD.Character charInfo = null)
	{
		this.characterData = characterData;
		Init();
		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

		if(charInfo == null)
		{
			gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Start_Grade, 0.6f, true);
		}
		else
		{
			gradeGroup.GetComponent<LDGrade>().SetGrade(charInfo.grade, 0.6f, true);
		}

		botInfoLevelLabel.text = charInfo == null ? string.Empty : charInfo.level.ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));
	}

	/// <summary>
	/// Adds a position name tag and a row of skill icons. Each nonzero id in activeSkillList
	/// becomes an icon scaled to 0.4. Its level comes from characterInfo.active, keyed by the id's
	/// string form, and defaults to 1 when the key is absent.
	/// </summary>
	public void SetAttribute_Name_Grade_BotInfo_Skill(LD.Character characterInfo, long[] activeSkillList)
	{
		this.characterInfo = characterInfo;
		characterData = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);

		Init();

		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite,
			characterData.CharacterIcon_Sq);
			      
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		characterNameGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);
		skillGroup.SetActive(true);

		characterNameLabel.text = TableManager.ParseUICode(Util.GetPositionLabelName((CHARACTER_POSITION)characterData.Position));
		// The tag background is found by the child name BackgroundSprite and tinted by position;
		// renaming that child breaks this lookup.
		characterNameGroup.transform.FindChild("BackgroundSprite").GetComponent<UISprite>().color = Util.GetPositionLabelColor((CHARACTER_POSITION)characterData.Position);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

		gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade, 0.6f, true);

		botInfoLevelLabel.text = characterInfo.level.ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));

		foreach (long skill in activeSkillList)
		{
			if (skill != 0)
			{
				LDSkillProperty sp = new LDSkillProperty(skill, characterInfo.active.ContainsKey(skill.ToString()) ? characterInfo.active[skill.ToString()].level : 1);

				if (sp != null)
				{
					GameObject skillObj = NGUITools.AddChild(skillGroup, skillPref);

					skillObj.GetComponent<Common_SkillUI>().SetSkill(sp);
					skillObj.transform.localScale = Vector3.one * 0.4f;
				}
			}
		}

		// Repositions once, after all icons are added, so the grid lays out the whole row
		// together.
		skillGroup.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Team overload: skill ids come from characterInfo.skills, every icon is built at level 1, and
	/// no name tag is shown.
	/// </summary>
	public void SetAttribute_Name_Grade_BotInfo_Skill(LD.Account.Team.Character characterInfo)
	{
		characterData = new LDCharacterProperty(characterInfo.charIdx);

		Init();
		AdvanceSquare.gameObject.SetActive(true);
		for (int i = 0; i < AdvanceEdge.Length; ++i)
		{
			AdvanceEdge[i].gameObject.SetActive(true);
		}
		Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, characterInfo.itemAdvance);
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite,
			characterData.CharacterIcon_Sq);

		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		gradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);
		skillGroup.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

		gradeGroup.GetComponent<LDGrade>().SetGrade(characterData.Evolution_Grade, 0.6f, true);

		botInfoLevelLabel.text = characterInfo.level.ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));
		
		foreach (long skill in characterInfo.skills)
		{
			if (skill != 0)
			{
				LDSkillProperty sp = new LDSkillProperty(skill, 1);

				if (sp != null)
				{
					GameObject skillObj = NGUITools.AddChild(skillGroup, skillPref);

					skillObj.GetComponent<Common_SkillUI>().SetSkill(sp);
					skillObj.transform.localScale = Vector3.one * 0.4f;
				}
			}
		}

		skillGroup.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Stage monster card from a link row, with properties from MonsterID and level from
	/// MonsterLevel. A Monster_Grade of 2 or lower hides the grade badge; higher values go through
	/// Util.GetMonsterType to pick a badge sprite.
	/// </summary>
	public void SetAppearInfo(RowDataContainer.LinkInfo.DataSegment _linkData)
	{
		Init();
		linkData = _linkData;
		characterData = new LDCharacterProperty(linkData.MonsterID);

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, characterData.CharacterIcon_Sq );
		Singleton<GameManager>.instance.UIManager.SetIcon(characterBackgroundSprite, Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterData.Hero));
		characterBackgroundSprite.SetDimensions((int)characterBackgroundSprite.localSize.x, 170);
		selectBackgroundSprite.SetDimensions(characterBackgroundSprite.width + 15, characterBackgroundSprite.height + 15);
		attributeGroup.SetActive(true);
		monsterGradeGroup.SetActive(true);
		botInfoGroup.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite
			, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(attributeBackgroundSprite
			, Util.GetAttriduteCircleBGSpriteName((CHARACTER_TYPE)characterData.Hero));

		if (linkData.Monster_Grade <= 2)
		{
			monsterGradeGroup.SetActive(false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(
				monsterGradeIconSprite, Util.GetMonsterGradeSpriteName(Util.GetMonsterType(linkData.Monster_Grade)));
		}
		

		botInfoLevelLabel.text = linkData.MonsterLevel.ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoBgSprite, GetBotBgSpriteName((ATTRIBUTE)characterData.Attribute));
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoPosTypeSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position));	
		Singleton<GameManager>.instance.UIManager.SetIcon(botInfoRangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));
	}

	/// <summary>
	/// Shows the up arrow if the character owns, at or below its grade, any skill the stage
	/// recommends. SkillType 1 is matched against active (Skill) indices and 2 against passive
	/// (Aura) ones, and the first match returns. It does not call Init or hide the arrow itself, so
	/// it relies on an earlier layout setter having hidden it. characterInfo must be set whenever
	/// the stage has recommendations.
	/// </summary>
	public void SetAttributeRelation(LastDungeonData dungeonData, StageAttributeInfo stageAttributeInfo)
	{
		RowDataContainer.RecoSkill.DataSegment[] recoSkillData = TableManager.GetRecoSkillByStage(dungeonData.StageData.RecommSkill);
		if (recoSkillData != null && recoSkillData.Length > 0)
		{
			RowDataContainer.Char_Skill.DataSegment[] charSkillData = TableManager.GetCharSkillsByBelowGrade(characterInfo.charGrp, characterInfo.grade);

			List<long> activeSkillIndexList = new List<long>();
			List<long> passiveSkillIndexList = new List<long>();
			foreach (Char_Skill.DataSegment skillData in charSkillData)
			{
				if (skillData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
					activeSkillIndexList.Add(skillData.skill_index);
				else if (skillData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
					passiveSkillIndexList.Add(skillData.skill_index);
			}

			for (int i = 0; i < recoSkillData.Length; ++i)
			{
				if ((recoSkillData[i].SkillType == 1 && activeSkillIndexList.Contains(recoSkillData[i].SkillId)) ||
					(recoSkillData[i].SkillType == 2 && passiveSkillIndexList.Contains(recoSkillData[i].SkillId)))
				{
					attributeArrowGroup.gameObject.SetActive(true);
					attributeArrowSprite.spriteName = "icon_attribute_up";
					return;
				}
			}
		}

		// Only these game modes get an arrow from the attribute relation; any other mode leaves
		// the arrow unchanged here.
		if (dungeonData.DungeonData.Type == GAME_MODE.NORMAL || dungeonData.DungeonData.Type == GAME_MODE.TOWER
			|| dungeonData.DungeonData.Type == GAME_MODE.IMMORTAL || dungeonData.DungeonData.Type == GAME_MODE.GUILD_DUNGEON
			|| dungeonData.DungeonData.Type == GAME_MODE.ST_DUNGEON || dungeonData.DungeonData.Type == GAME_MODE.FRIEND_BOSS)
		{

			// UP and DOWN set the arrow; any other relation shows no arrow.
			switch (Util.GetAttributeRelation(dungeonData, characterData, stageAttributeInfo))
			{
			case ATTRIBUTE_RELATION.UP:
				attributeArrowGroup.gameObject.SetActive(true);
				attributeArrowSprite.spriteName = "icon_attribute_up";
				break;
			case ATTRIBUTE_RELATION.DOWN:
				attributeArrowGroup.gameObject.SetActive(true);
				attributeArrowSprite.spriteName = "icon_attribute_down";
				break;
			}
		}
	}

	/// <summary>
	/// Converts the child Label's current text from a UI code in place; the lookup depends on the
	/// child being named Label.
	/// </summary>
	public void SetSpwanButton()
	{
		SpwanGroup.SetActive(true);
		SpwanGroup.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode(SpwanGroup.transform.FindChild("Label").GetComponent<UILabel>().text);
	}

	public void SelectItem(bool selectFrag)
	{
		selectCheckGroup.SetActive(selectFrag);
	}
	
	/// <summary>
	/// Fades only the icon, to 0.2 alpha; Init does not restore the alpha.
	/// </summary>
	public void SetDiedCharacter()
	{
		characterIconSprite.alpha = 0.2f;
	}

	/// <summary>
	/// Resets the position tween to its first frame before playing, so a repeated level-up replays
	/// the full motion.
	/// </summary>
	public void SetLevelUp()
	{
		levelUpSprite.SetActive(true);
		levelUpSprite.GetComponent<TweenPosition>().ResetToBeginning();
		levelUpSprite.GetComponent<TweenPosition>().PlayForward();
	}
	public void HideLevelUp()
	{
		levelUpSprite.SetActive(false);
	}

	public void SetMaxLevel(bool state)
	{
		maxLevelLabel.SetActive(state);
	}

	/// <summary>
	/// Polls both long-press checks at most once every 0.1 seconds, so a tooltip opens shortly
	/// after the 0.6 second hold. The experience label is rewritten from the slider every frame, so
	/// 0.456 shows 46%; this keeps the text in step with slider animations.
	/// </summary>
	void Update()
	{
		if (Time.time - LastUpdateTime > 0.1f)
		{
			LastUpdateTime = Time.time;
			LinkDataCheckDelayPress();
			CharInfoCheckDelayPress();
		}

		expLabel.text = Variable.GetString((expSlider.value * 100f).ToString("N0"), "%");
	}

	/// <summary>
	/// Opens the monster tooltip once the press has lasted more than 0.6 seconds. The tooltip size
	/// is the frame's local size times this transform's scale, plus a margin of 10; a width of 120
	/// at scale 0.5 gives 70. Clearing the flag makes the tooltip open only once per press.
	/// </summary>
	private void LinkDataCheckDelayPress() 
	{
		if( LinkDataIsDelayPress 
		   && LinkDataPressStartTime + 0.6f < Time.time 
		   && characterData != null)
		{
			float width = characterBackgroundSprite.localSize.x * CachedTrans.localScale.x + 10f;
			float height = characterBackgroundSprite.localSize.y * CachedTrans.localScale.y + 10f;
			Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.Monseter, CachedTrans, new Vector3(width, height, 1f), new object[]{ linkData });

			LinkDataIsDelayPress = false;
		}
	}

	/// <summary>
	/// A press starts timing only if no press is already pending. On release the tooltip is hidden,
	/// and if the hold exceeded 0.6 seconds the click notification is cancelled, so a long press
	/// does not also count as a tap.
	/// </summary>
	public void LinkDataOnPress(GameObject go, bool State) 
	{
		if( State == false )
		{
			Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);

			LinkDataIsDelayPress = false;	
			if( LinkDataPressStartTime + 0.6f < Time.time )
				UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		}
		else if( LinkDataIsDelayPress == false && State == true )
		{
			LinkDataPressStartTime = Time.time;
			LinkDataIsDelayPress = true;
		}
	}

	/// <summary>
	/// Picks the tooltip source in this order: the character tooltip panel while the stage clear
	/// team panel exists; otherwise characterInfo; then a linkData monster with a nonzero
	/// MonsterID; then characterData with characterLevel.
	/// </summary>
	private void CharInfoCheckDelayPress() 
	{
		if( CharInfoIsDelayPress 
		   && CharInfoPressStartTime + 0.6f < Time.time
		   && characterData != null)
		{
			float width = characterBackgroundSprite.localSize.x * CachedTrans.localScale.x + 10f;
			float height = characterBackgroundSprite.localSize.y * CachedTrans.localScale.y + 10f;
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_CLEAR_TEAM_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new object[] { characterData.Evolution_Group_Index, characterData.Evolution_Grade, 1 });
			}
			else
			{
				if (characterInfo != null)
					Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, new Vector3(width, height, 1f)
					    , new object[]{  false, false, characterInfo.charGrp, characterInfo.grade, characterInfo.level });
				else if (linkData != null && linkData.MonsterID != 0)
				{
					LDCharacterProperty linkData_CharacterData = new LDCharacterProperty(linkData.MonsterID);
					Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, new Vector3(width, height, 1f)
					    , new object[]{  false, true, linkData.MonsterID, linkData_CharacterData.Evolution_Grade, linkData.MonsterLevel });
				}
				else
					Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.CharInfo, CachedTrans, new Vector3(width, height, 1f)
					    , new object[]{  false, false, characterData.Evolution_Group_Index, characterData.Evolution_Grade, characterLevel });
			}
			
			CharInfoIsDelayPress = false;
		}
	}

	/// <summary>
	/// On release this also hides the character tooltip panel, which covers the panel path of
	/// CharInfoCheckDelayPress.
	/// </summary>
	public void CharInfoOnPress(GameObject go, bool State) 
	{
		if( State == false )
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL);
			Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
			CharInfoIsDelayPress = false;
			if( CharInfoPressStartTime + 0.6f < Time.time )
				UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		}
		else if( CharInfoIsDelayPress == false && State == true )
		{
			CharInfoPressStartTime = Time.time;
			CharInfoIsDelayPress = true;
		}
	}

	/// <summary>
	/// Any drag counts as a release, so scrolling cancels a pending or open tooltip.
	/// </summary>
	public void CharInfoOnDrag(GameObject go, Vector2 delta)
	{
		CharInfoOnPress(go, false);
	}

	#region UtilityFunction
	
	/// <summary>
	/// Refreshes level and experience from a newer snapshot of the character without calling Init,
	/// so the rest of the layout stays as it was.
	/// </summary>
	public void UpdateExpAndLevel(LD.Character characterInfo)
	{
		this.characterInfo = characterInfo;

		botInfoLevelLabel.text = characterInfo.level.ToString();
		
		float expPercent = Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo, characterInfo.grade, (int)characterInfo.exp) / 100;
		expSlider.value = expPercent;
		expLabel.text = ((int)Singleton<GameManager>.instance.NetdataManager.GetCharExpPercent(characterInfo.charGrp, characterInfo.grade, (int)characterInfo.exp)).ToString() + "%";
	}
		
	/// <summary>
	/// Maps an attribute to the sprite behind the info row; any value not listed gives an empty
	/// name.
	/// </summary>
	private string GetBotBgSpriteName(ATTRIBUTE Attribute)
	{
		switch (Attribute)
		{
		case ATTRIBUTE.FIRE: return "red_label";
		case ATTRIBUTE.EARTH: return "brown_label";
		case ATTRIBUTE.AQUA: return "blue_label";
		case ATTRIBUTE.LIGHT: return "yellow_label";
		case ATTRIBUTE.WIND: return "green_label";
		case ATTRIBUTE.DARK: return "dark_label";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Shows soul stones toward the next grade. With no characterInfo the current count is 0 and
	/// the target is Start_Grade. Otherwise the target is grade + 1, or Start_Grade when grade is
	/// 0. At the table's maximum grade the bar is full and only the count is shown. Otherwise 20
	/// owned plus 10 added toward a need of 50 gives a bar of 0.6 and the text 30/50.
	/// </summary>
	public void SetSoulStoneCount(int addedCount = 0, int selectCharNeedTransCount = 0)
	{
		SoulStoneGroup.SetActive(true);

		var charGradeIndex = characterInfo == null ? 0 : characterInfo.grade;

		var nextGrade = charGradeIndex == 0 ? characterData.Start_Grade : characterInfo.grade + 1;

		var nowCnt = (characterInfo == null) ? 0 : characterInfo.soulStone;

		if (TableManager.GetCharMaxGrade(characterData.Evolution_Group_Index) == charGradeIndex)
		{
			SoulStoneSlider.value = 1f;
			SoulStoneLabel.text = (nowCnt + addedCount).ToString();
		}
		else
		{
			var needCnt = TableManager.GetSoulStoneCount(characterData.Evolution_Group_Index, nextGrade);

			SoulStoneSlider.value = (float)(nowCnt + addedCount) / (float)needCnt;
			SoulStoneLabel.text = (nowCnt + addedCount).ToString() + "/" + needCnt.ToString();
		}

		// The shortage marker appears only when the total minus selectCharNeedTransCount is
		// negative, as with 30 - 40; equal amounts do not show it.
		if ((nowCnt + addedCount) - selectCharNeedTransCount < 0)
			ShortageGroup.SetActive(true);
		else
			ShortageGroup.SetActive(false);
	}

	/// <summary>
	/// Sets this panel's depth one above the panel of the grade scroll view, so the effect draws
	/// over the grade display. Alpha and position are reset to each tween's from value before
	/// replaying, so the first frame does not show the previous end state.
	/// </summary>
	public void ShowAddSoulStoneDir(int addCount = 0)
	{
		AddSoulStoneDirGroup.SetActive(true);

		AddSoulStoneDirGroup.GetComponent<UIPanel>().depth = this.gradeGroup.GetComponent<LDGrade>().scrollView.GetComponent<UIPanel>().depth + 1;

		var sprite = AddSoulStoneDirGroup.transform.FindChild("Sprite").GetComponent<UISprite>();
		var label = AddSoulStoneDirGroup.transform.FindChild("Label").GetComponent<UILabel>();

		sprite.alpha = sprite.GetComponent<TweenAlpha>().from;
		label.alpha = label.GetComponent<TweenAlpha>().from;
		label.transform.localPosition = label.GetComponent<TweenPosition>().from;

		foreach (var tweenTarget in AddSoulStoneDirGroup.GetComponentsInChildren<UITweener>())
		{
			tweenTarget.ResetToBeginning();
			tweenTarget.PlayForward();
		}

		// A positive count gets a plus sign (+5). A negative count keeps its own minus sign from
		// ToString (-3). Zero shows no text.
		if (addCount != 0)
		{
			label.text = addCount > 0 ? "+" : string.Empty;
			label.text += addCount.ToString();
		}
		else
			label.text = string.Empty;
	}

	
	/// <summary>
	/// Plays the spark after the given delay. A named timer fires after the spark's delay plus its
	/// duration; it then plays the upgrade effect, hides the spark and shows UpDirGroup with the
	/// signed count (+2, -1, or 0).
	/// </summary>
	public void ShowSparkEff(float delay, int addCount)
	{
		SparkGroup.SetActive(true);
		var sparkTa = SparkGroup.transform.FindChild("Sprite").GetComponent<TweenAlpha>();
		sparkTa.GetComponent<UISprite>().alpha = sparkTa.from;
		sparkTa.delay = delay;

		sparkTa.ResetToBeginning();
		sparkTa.PlayForward();

		SparkGroup.transform.FindChild("UpDirGroup").gameObject.SetActive(false);
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup( 
			(obj) => {
				// The slot may be destroyed before the timer fires. Unity's overloaded == reports
				// the destroyed SparkGroup as null, and the callback stops there.
				if (SparkGroup == null) return;

				UIDirectionManager.ShowGetUpgradeEff(gameObject, 0f, 0f, -500f, string.Empty, 0);
				sparkTa.gameObject.SetActive(false);

				var UpDir = SparkGroup.transform.FindChild("UpDirGroup").gameObject;
				UpDir.SetActive(true);
				if (addCount > 0)
					UpDir.transform.FindChild("Label").GetComponent<UILabel>().text = "+" + addCount.ToString();
				else
					UpDir.transform.FindChild("Label").GetComponent<UILabel>().text = addCount.ToString();
					

				foreach (var tweens in UpDir.GetComponents<UITweener>())
				{
					tweens.ResetToBeginning();
					tweens.PlayForward();
				}

			}, "CommonCharShowSparkEff", sparkTa.delay + sparkTa.duration);
	}

	/// <summary>
	/// When isSummon is false, this shows the label with text from the SoulStone_Absorb_08 code at
	/// y 18 and forces the level label to 1.
	/// </summary>
	public void ShowIsSummon(bool isSummon)
	{
		if (isSummon)
		{
			LabelGroup.SetActive(false);
		}
		else
		{
			LabelGroup.SetActive(true);
			LabelGroupLabel.text = TableManager.ParseUICode("SoulStone_Absorb_08");
			LabelGroupLabel.transform.localPosition = Variable.GetVector3(0, 18, 0);

			botInfoLevelLabel.text = "1";
		}
	}

	/// <summary>
	/// Removes the UIScrollView and UIPanel components from the grade scroll view object; Destroy
	/// takes effect at the end of the frame. ShowAddSoulStoneDir reads that panel's depth, so it
	/// must not run after this.
	/// </summary>
	public void DestoryGradeScrollView()
	{
		var scrollView = this.gradeGroup.GetComponent<LDGrade>().scrollView.gameObject;

		if (scrollView.GetComponent<UIScrollView>() != null)
		{
			GameObject.Destroy(scrollView.GetComponent<UIScrollView>());
		}

		if (scrollView.GetComponent<UIPanel>() != null)
		{
			GameObject.Destroy(scrollView.GetComponent<UIPanel>());
		}
	}
		
	#endregion // UtilityFunction
}
