/*
 * Drives one skill or passive slot icon in NGUI. A family of setters each starts from the reset
 * state made by Init, records skillID and charSkillType, loads the icon, and turns on the
 * highlight or dimming for owned, grade-up, edge-selected, unowned or empty slots. A Regist method
 * then binds onPress to one of two long-press handlers. Update polls both press states every
 * frame, and once a press has lasted over 0.6 seconds it builds a title and description and shows
 * a tooltip beside the slot. The owned path reads levels and stats from charInfo and
 * NetdataManager; the unowned path uses values stored at registration. UpdateLevel and
 * UpdateNewLabel refresh the level label and the NEW marker without running a setter again.
 */
using UnityEngine;

public class Common_SkillUI : MonoBehaviour
{
    public UISprite skilIconSprite;
    public UILabel skillLevelLabel;
    public UISprite selectSprite;
    public UISprite selectPassiveSprite;
    public GameObject checkSprite;
    public GameObject checkPassiveSprite;
    public GameObject ComboLineImage;
    public GameObject lockGroup;
    public GameObject acquireGradeGroup;
    public UILabel acquireGradeLabel;
    public GameObject gradeEffGroup;
    public GameObject gradePassiveEffGroup;
    public GameObject focusEff;

    /// <summary>
    /// Table ID of the skill or aura shown. The tooltip handlers look it up again when a press
    /// completes, and Init sets it back to 0.
    /// </summary>
    [HideInInspector]
    public long skillID;
    [HideInInspector]
    public int charSkillType; // 1:일반스킬, 2:파시브

    /// <summary>
    /// Character group, grade, level and skill level stored by RegistUnUseSkillToolTip, so
    /// NoneCharInfoCheckDelayPress can build a tooltip without an LD.Character.
    /// </summary>
    [HideInInspector]
    int noneCharInfo_CharGroupIdx;
    [HideInInspector]
    int noneCharInfo_CharGrade;
    [HideInInspector]
    int noneCharInfo_CharLevel;
    [HideInInspector]
    int noneCharInfo_SkillLevel;

    /// <summary>
    /// Set by RegistSkillToolTip. CheckDelayPress dereferences it, so the owned-skill path needs
    /// that call before a press completes.
    /// </summary>
    [HideInInspector]
    public LD.Character charInfo;
    /// <summary>
    /// Press state for the owned-skill tooltip. The flag is raised on press-down, and Update
    /// compares pressStartTime with Time.time.
    /// </summary>
    bool isDelayPress = false;
    float pressStartTime = 0.0f;
    /// <summary>
    /// Cached in Awake. It is used as the tooltip anchor, and its local scale goes into the tooltip
    /// size.
    /// </summary>
    Transform CachedTrans;

    /// <summary>
    /// Separate press state for the unowned-skill path, so the two handlers never share timing.
    /// </summary>
    bool NoneCharInfoIsDelayPress = false;
    float NoneCharInfoPressStartTime = 0.0f;

    void Awake()
    {
        CachedTrans = transform;
    }

    /// <summary>
    /// Puts every per-slot indicator back to its hidden default so each setter starts from the same
    /// state. acquireGradeLabel is reloaded from the UI table on every call.
    /// </summary>
    void Init()
    {
        skillLevelLabel.text = string.Empty;
        skilIconSprite.alpha = 1.0f;
        ComboLineImage.SetActive(false);
        acquireGradeLabel.text = TableManager.ParseUICode("Hero_UI_64", true);
        selectSprite.gameObject.SetActive(false);
        selectPassiveSprite.gameObject.SetActive(false);
        lockGroup.SetActive(false);
        acquireGradeGroup.SetActive(false);
        gradeEffGroup.SetActive(false);
        gradePassiveEffGroup.SetActive(false);
        skillID = 0;
    }

    /// <summary>
    /// 보유 스킬
    /// </summary>
    public void SetSkill(LDSkillProperty skillData, int level = 0)
    {
        // Reset before filling, so indicators left from an earlier use of this slot do not remain.
        Init();
        skillID = skillData.SkillID;
        // Only this setter renames the GameObject to the skill ID.
        gameObject.name = skillID.ToString();
        charSkillType = 1;
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, skillData.SkillIcon);
        // The combo line appears only when Combo_Description is neither "-" nor empty.
        if(skillData.Combo_Description != "-" && skillData.Combo_Description != string.Empty)
        {
            ComboLineImage.SetActive(true);
        }
        // Example: max level 5 and level 3 gives "Lv.3". A skill whose max level is 1, or a level
        // of 0, leaves the label blank.
        if(TableManager.GetSkillMaxLevel(skillID) != 1 && level > 0)
        {
            skillLevelLabel.text = "Lv." + level.ToString();
        }
        else
        {
            skillLevelLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// 승수 가능 Focus
    /// </summary>
    public void SetGradeUpSkill(LDSkillProperty skillData)
    {
        Init();
        skillID = skillData.SkillID;
        charSkillType = 1;
        // gradeEffGroup marks a skill that can be upgraded. No level text is written here, so the
        // label stays empty from Init.
        gradeEffGroup.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, skillData.SkillIcon);
        if(skillData.Combo_Description != "-" && skillData.Combo_Description != string.Empty)
        {
            ComboLineImage.SetActive(true);
        }
    }

    /// <summary>
    /// 승수 가능 Edge
    /// </summary>
    public void SetGradeUpSkillEdge(LDSkillProperty skillData)
    {
        Init();
        skillID = skillData.SkillID;
        charSkillType = 1;
        // The edge variant shows focusEff and the square selection frame instead of the grade
        // effect.
        focusEff.SetActive(true);
        selectSprite.gameObject.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, skillData.SkillIcon);
        if(skillData.Combo_Description != "-" && skillData.Combo_Description != string.Empty)
        {
            ComboLineImage.SetActive(true);
        }
    }

    /// <summary>
    ///  미보유스킬
    /// </summary>
    public void SetUnUseSkill(LDSkillProperty skillData, long charGroupIdx)
    {
        Init();
        skillID = skillData.SkillID;
        charSkillType = 1;
        // Half alpha dims the icon to mark an unowned skill. acquireGradeGroup then shows the
        // label text loaded in Init.
        skilIconSprite.alpha = 0.5f;
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, skillData.SkillIcon);
        if (skillData.Combo_Description != "-" && skillData.Combo_Description != string.Empty)
        {
            ComboLineImage.SetActive(true);
        }
        acquireGradeGroup.SetActive(true);
    }

    /// <summary>
    /// 보유 파시브
    /// </summary>
    public void SetAura(LDAuraSkillProperty auraData, int level = 0)
    {
        Init();
        skillID = auraData.ID;
        // Aura setters use type 2 and take the max level from the aura table. Unlike the skill
        // setters, they never show the combo line.
        charSkillType = 2;
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);
        if (TableManager.GetAuraMaxLevel(skillID) != 1 && level > 0)
        {
            skillLevelLabel.text = "Lv." + level.ToString();
        }
        else
        {
            skillLevelLabel.text = string.Empty;
        }
    }

    /// <summary>
    ///  승수 가능 Focus
    /// </summary>
    public void SetGradeUpAura(LDAuraSkillProperty auraData)
    {
        Init();
        skillID = auraData.ID;
        charSkillType = 2;
        // Passive counterpart of gradeEffGroup.
        gradePassiveEffGroup.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);
    }
    /// <summary>
    /// 승수 가능 Edge
    /// </summary>
    public void SetGradeUpAuraEdge(LDAuraSkillProperty auraData)
    {
        Init();
        skillID = auraData.ID;
        charSkillType = 2;
        focusEff.SetActive(true);
        // The passive selection frame is used here instead of selectSprite.
        selectPassiveSprite.gameObject.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);
    }

    /// <summary>
    /// 미보유 파시브
    /// </summary>
    public void SetUnUseAura(LDAuraSkillProperty auraData, int charGroupIdx)
    {
        Init();
        skillID = auraData.ID;
        charSkillType = 2;
        skilIconSprite.alpha = 0.5f;
        Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, auraData.Icon);
        acquireGradeGroup.SetActive(true);
    }

    /// <summary>
    /// 보유량에 대한 스킬 툴팁바인딩
    /// </summary>
    public void RegistSkillToolTip(LD.Character charInfo)
    {
        this.charInfo = charInfo;
        // Assigning onPress replaces any handler set earlier, including the one from
        // RegistUnUseSkillToolTip, so the last Regist call decides which tooltip path runs.
        UIEventListener.Get(gameObject).onPress = this.SkillOnPress;
    }

    /// <summary>
    /// 미보유 스킬 툴팁 바인딩
    /// </summary>
    public void RegistUnUseSkillToolTip(int charGroupIdx, int charGrade, int charLevel, int skillLevel = 1)
    {
        // skillLevel defaults to 1 and becomes the level shown in the tooltip title and used in
        // its description.
        this.noneCharInfo_CharGroupIdx = charGroupIdx;
        this.noneCharInfo_CharGrade = charGrade;
        this.noneCharInfo_CharLevel = charLevel;
        this.noneCharInfo_SkillLevel = skillLevel;
        UIEventListener.Get(gameObject).onPress = this.NoneCharInfoSkillOnPress;
    }

    /// <summary>
    /// 빈 스킬 슬롯
    /// </summary>
    /// <param name="charSkillType">1:일반스킬, 2:파시브</param>
    public void SetEmptySkill(int charSkillType)
    {
        Init();
        // The parameter shadows the charSkillType field, so the field keeps the value left by the
        // previous setter. A value other than 1 or 2 sets no icon.
        switch (charSkillType)
        {
            case 1:
                Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, "button_no_skill_square_box");
                break;
            case 2:
                Singleton<GameManager>.instance.UIManager.SetIcon(skilIconSprite, "button_no_skill_circle_box");
                break;
        }
    }

    public void SetSelectSprite(bool isOn)
    {
        // Both frames are hidden first so that only the one matching charSkillType can show. With
        // any other type, both stay hidden.
        selectSprite.gameObject.SetActive(false);
        selectPassiveSprite.gameObject.SetActive(false);
        if (charSkillType == 1)
        {
            selectSprite.gameObject.SetActive(isOn);
        }
        if (charSkillType == 2)
        {
            selectPassiveSprite.gameObject.SetActive(isOn);
        }
    }

    public void SetCheckSprite(bool isOn)
    {
        // Same rule as SetSelectSprite, applied to the check marks.
        checkSprite.gameObject.SetActive(false);
        checkPassiveSprite.gameObject.SetActive(false);
        if (charSkillType == 1)
        {
            checkSprite.gameObject.SetActive(isOn);
        }
        if (charSkillType == 2)
        {
            checkPassiveSprite.gameObject.SetActive(isOn);
        }
    }

    /// <summary>
    /// Both pollers run every frame, and each does nothing unless its own press flag is set.
    /// </summary>
    void Update()
    {
        CheckDelayPress();
        NoneCharInfoCheckDelayPress();
    }

    void CheckDelayPress()
    {
        // Fires once per press because the flag is cleared here, so a long hold shows the tooltip
        // a single time. Example: a press at 2.0 s shows it on the first frame after 2.6 s.
        if (isDelayPress && pressStartTime + 0.6f < Time.time)
        {
            isDelayPress = false;
            // Tooltip size is the icon size times this slot's local scale plus a 10-unit margin.
            // For example, an 80x80 icon at scale 0.5 gives 50x50.
            float W = (float)(skilIconSprite.localSize.x * CachedTrans.localScale.x) + 10.0f;
            float H = (float)(skilIconSprite.localSize.y * CachedTrans.localScale.y) + 10.0f;
            if (charSkillType == 1)
            {
                var skillData = TableManager.GetSkillBySkillID(this.skillID);
                // The level comes from the player's network data for this character group, not
                // from the level passed to SetSkill.
                int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillID);
                var info = new LDSkillProperty(skillData, skillLevel);
                var charPropInfo = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);
                var titleStr = Variable.GetString("[623F23]", skillData.Name, " Lv.", skillLevel.ToString(), "[-]");
                // Stats are generated for the character at its grade, passives are added on top,
                // and the description is parsed against the result.
                var statInfo = CharacterGenerator.GenerateStatInfo(charPropInfo, charInfo);
                Util.AddStatInfoByPassive(statInfo, charInfo.passive, charPropInfo.Evolution_Group_Index, charInfo.grade, 1);
                var descStr = LDStringWrapper.ParseSkillDescription(info, statInfo, true);
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(W, H, 1.0f), titleStr, descStr);
            }
            else if (charSkillType == 2)
            {
                // Mirrors the skill branch, but uses the aura level and ParseAuraDescription.
                int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillID);
                var info = new LDAuraSkillProperty(skillID, level);
                var titleStr = Variable.GetString("[623F23]", info.Name, " Lv.", level.ToString(), "[-]");
                var charPropInfo = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);
                var statInfo = CharacterGenerator.GenerateStatInfo(charPropInfo, charInfo);
                Util.AddStatInfoByPassive(statInfo, charInfo.passive, charPropInfo.Evolution_Group_Index, charInfo.grade, 1);
                var descStr = LDStringWrapper.ParseAuraDescription(info, level, statInfo);
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(W, H, 1.0f), titleStr, descStr);
            }
        }
    }

    /// <summary>
    /// NGUI press callback: State is true on press-down and false on release.
    /// </summary>
    public void SkillOnPress(GameObject go, bool State)
    {
        if (!State)
        {
            // A release always hides the tooltip and cancels a pending one.
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            isDelayPress = false;
            // A press held over 0.6 seconds counted as a long press, so the click notification is
            // cleared and the release is not also treated as a click.
            if (pressStartTime + 0.6f < Time.time)
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        }
        else if (!isDelayPress && State)
        {
            pressStartTime = Time.time;
            isDelayPress = true;
        }
    }


    /// <summary>
    /// Uses the same timing as CheckDelayPress, but takes the level and stats from the values
    /// stored by RegistUnUseSkillToolTip. Stats are generated from group, grade and level, with no
    /// passive bonus added.
    /// </summary>
    void NoneCharInfoCheckDelayPress()
    {
        if (NoneCharInfoIsDelayPress && NoneCharInfoPressStartTime + 0.6f < Time.time)
        {
            NoneCharInfoIsDelayPress = false;
            float W = (float)(skilIconSprite.localSize.x * CachedTrans.localScale.x) + 10.0f;
            float H = (float)(skilIconSprite.localSize.y * CachedTrans.localScale.y) + 10.0f;
            if (charSkillType == 1)
            {
                var skillData = TableManager.GetSkillBySkillID(this.skillID);
                int skillLevel = noneCharInfo_SkillLevel;
                var info = new LDSkillProperty(skillData, skillLevel);
                var charPropInfo = new LDCharacterProperty(noneCharInfo_CharGroupIdx, noneCharInfo_CharGrade);
                var titleStr = Variable.GetString("[623F23]", skillData.Name, " Lv.", skillLevel.ToString(), "[-]");
                var descStr = LDStringWrapper.ParseSkillDescription(info, CharacterGenerator.GenerateStatInfo(charPropInfo, noneCharInfo_CharGrade, noneCharInfo_CharLevel), true);
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(W, H, 1.0f), titleStr, descStr);
            }
            else if (charSkillType == 2)
            {
                int level = noneCharInfo_SkillLevel;
                var info = new LDAuraSkillProperty(skillID, level);
                var titleStr = Variable.GetString("[623F23]", info.Name, " Lv.", level.ToString(), "[-]");
                var charPropInfo = new LDCharacterProperty(noneCharInfo_CharGroupIdx, noneCharInfo_CharGrade);
                var descStr = LDStringWrapper.ParseAuraDescription(info, level, CharacterGenerator.GenerateStatInfo(charPropInfo, noneCharInfo_CharGrade, noneCharInfo_CharLevel));
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, CachedTrans, Variable.GetVector3(W, H, 1.0f), titleStr, descStr);
            }
        }
    }

    /// <summary>
    /// Counterpart of SkillOnPress for the unowned path, with its own flag and start time.
    /// </summary>
    public void NoneCharInfoSkillOnPress(GameObject go, bool State)
    {
        if (!State)
        {
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            NoneCharInfoIsDelayPress = false;
            if (NoneCharInfoPressStartTime + 0.6f < Time.time)
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        }
        else if (!NoneCharInfoIsDelayPress && State)
        {
            NoneCharInfoPressStartTime = Time.time;
            NoneCharInfoIsDelayPress = true;
        }
    }


    /// <summary>
    /// Refreshes only the level label, using the same rule as the setters. It works from the given
    /// type and ID rather than the stored fields, and any type other than 1 or 2 changes nothing.
    /// </summary>
    public void UpdateLevel(int _skillType, long _skillID, int _level)
    {
        if (_skillType == 1)
        {
            if(TableManager.GetSkillMaxLevel(_skillID) != 1 && _level > 0)
            {
                skillLevelLabel.text = "Lv." + _level.ToString();
            }
            else
            {
                skillLevelLabel.text = string.Empty;
            }
        }
        else if (_skillType == 2)
        {
            if (TableManager.GetAuraMaxLevel(_skillID) != 1 && _level > 0)
            {
                skillLevelLabel.text = "Lv." + _level.ToString();
            }
            else
            {
                skillLevelLabel.text = string.Empty;
            }
        }
    }
    
    /// <summary>
    /// Shows the NEW marker when the skill can still be raised: level below the table maximum and
    /// below the character's level. Example: level 3, max 5 and character level 4 adds the marker;
    /// level 4 with character level 4 removes it.
    /// </summary>
    public void UpdateNewLabel(int _skillType, long _skillID, int _level, LD.Character charInfo)
    {
        if (_skillType == 1)
        {
            if (_level < TableManager.GetSkillMaxLevel((_skillID)) && _level < charInfo.level)
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 0.6f, -30.0f, 30.0f, 0, false);  //NEW 라벨추가
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(gameObject);   //NEW 라벨제거
            }
        }
        else if (_skillType == 2)
        {
            if (_level < TableManager.GetAuraMaxLevel(_skillID) && _level < charInfo.level)
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 0.6f, -30.0f, 30.0f, 0, false);  //NEW 라벨추가
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(gameObject);   //NEW 라벨제거
            }
        }
    }
}
