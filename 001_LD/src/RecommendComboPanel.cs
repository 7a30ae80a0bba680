/*
 * Shows combo recommendations for one skill or aura of one character, in either a combo layout or
 * a starter layout chosen by the first entry of Init's data. Both layouts take the same path. They
 * store the skill type, ID and character, fill the header labels from the player's current level,
 * then look up the starter row for the skill and sort its combo groups into a recycled wrap list.
 * The sort reads the two recommendation lists, so those lists are filled first. SelectSoulStone
 * and CloseSoulStone swap between the recommendation view and a soul stone search view.
 */
using System;
using System.Collections.Generic;
using LD;
using UnityEngine;

public class RecommendComboPanel : BasePanel
{
    public UISprite SkillIcon;
    public UILabel  SkillLevelLabel;
    public UILabel  SkillNameLabel;
    public UILabel  SkillCoolTimeLabel;
    public UILabel  SkillMPLabel;
    public UILabel  SkillDescLabel;
    public UILabel  SkillComboDescLabel;
    public UILabel  RecommendListDescLabel;
    public UILabel  SkillAuraDescLabel;
    public UILabel  AuraComboSkillNameLabel;
    public UILabel  AuraComboCoolTimeLabel;
    public UILabel  AuraComboManaLabel;
    public UILabel  AuraComboLevelLabel;
    public UISprite AuraComboSkillIcon;
    public GameObject SkillDescGroup;
    public GameObject AuraDescGroup;
    public Transform  CharacterRoot;
    public GameObject CharacterItemObj;
    public UILabel    CharacterLabel;
    public EFUIWrapContent wrapContent;
    public GameObject RecommendObj;

    public UISprite StarterSkillIcon;
    public UILabel  StarterSkillLevelLabel;
    public UILabel  StarterSkillNameLabel;
    public UILabel  StarterSkillCoolTimeLabel;
    public UILabel  StarterSkillMPLabel;
    public UILabel  StarterSkillDescLabel;
    public UILabel  StarterRecommendListDescLabel;
    public UILabel  StarterSkillAuraDescLabel;
    public Transform  StarterCharacterRoot;
    public UILabel    StarterCharacterLabel;
    public EFUIWrapContent StarterwrapContent;
    public GameObject StarterRecommendObj;
    public GameObject NotSelectGroup;
    public GameObject FindGroup;
    public UILabel   SelectInfoDescLabel;
    public Transform SelectInfoArrowSpriteTrans;

    public GameObject ComboGroup;
    public GameObject StarterGroup;

    /// <summary>
    /// Throughout this class, skill type 1 means a regular skill and 2 an aura; any other value
    /// fills only the character header.
    /// </summary>
    int SkillType;
    long SkillID;
    LDCharacterProperty charData;
    LD.Character     charInfo;
    /// <summary>
    /// Combo groups shown in the wrap list; they are rebuilt only when a starter row is found.
    /// </summary>
    List<RowDataContainer.Skill_Combo_Group.DataSegment> ComboList = new List<RowDataContainer.Skill_Combo_Group.DataSegment>();
    RowDataContainer.Skill_Starter.DataSegment SkillStarterData;
    /// <summary>
    /// IDs from the starter row; the sort comparator uses them to put recommended combos first.
    /// </summary>
    List<long> RecommendSkillList = new List<long>();
    List<long> RecommendAuraList = new List<long>();
    public override void Init (UI_PANEL panel, object data = null)
    {
        base.Init (panel, data);
        ComboGroup.SetActive(false);
        StarterGroup.SetActive(false);
        // Data layout: [0] int layout selector (1 selects the combo layout, any other value the
        // starter layout), [1] int skill type, [2] long skill ID, [3] LDCharacterProperty, [4]
        // LD.Character; with null data both groups stay hidden.
        if (null != data)
        {
            object[] o = data as object[];
            if ((int)o[0] == 1)
            {
                ComboGroup.SetActive(true);
                SelectInfoDescLabel.text = TableManager.ParseUICode("Skill_Combo_List_06", true);
                SelectInfoArrowSpriteTrans.localScale = Vector3.one;
                SetSkillInfo((int)o[1],(long)o[2],(LDCharacterProperty)o[3],(LD.Character)o[4]);
            }
            else
            {
                StarterGroup.SetActive(true);
                SelectInfoDescLabel.text = TableManager.ParseUICode("Skill_Combo_List_13", true);
                // Flips the arrow vertically for the starter layout; the combo layout keeps normal
                // scale.
                SelectInfoArrowSpriteTrans.localScale = new Vector3(1,-1,1);
                SetStarterSkillInfo((int)o[1],(long)o[2],(LDCharacterProperty)o[3],(LD.Character)o[4]);
            }
        }
    }

    public void SetStarterSkillInfo(int iSkillType , long lSkillID , LDCharacterProperty _charData , LD.Character _charInfo)
    {
        SkillType = iSkillType;
        SkillID   = lSkillID;
        charData  = _charData;
        charInfo  = _charInfo;
        // Adds a new character icon under the root on every call; earlier icons are not removed
        // here.
        GameObject tmpChar = NGUITools.AddChild(StarterCharacterRoot.gameObject , CharacterItemObj);
        tmpChar.GetComponent<Common_Item>().SetCharIcon(charInfo.charGrp, false);
        // Grade 0 and nonzero grades use different UI text templates, both filled with the class
        // name.
        if (charInfo.grade == 0)
            StarterCharacterLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Skill_Combo_List_09", false), charData.ClassName);
        else
            StarterCharacterLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Skill_Combo_List_10", false), charData.ClassName);
        StarterRecommendListDescLabel.text = TableManager.ParseUICode("Skill_Combo_List_02", true);

        // Cleared first so that a skill type other than 1 or 2 leaves these fields blank.
        StarterSkillCoolTimeLabel.text = string.Empty;
        StarterSkillMPLabel.text = string.Empty;
        StarterSkillDescLabel.text = string.Empty;
        StarterSkillAuraDescLabel.text = string.Empty;
        if (iSkillType == 1)
        {
            RowDataContainer.Skills.DataSegment tmpSkill = TableManager.GetSkillBySkillID(SkillID);
            StarterSkillNameLabel.text = tmpSkill.Name;
            int curLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp , SkillID);
            // Level 0 shows no level text but is computed as level 1, so cooldown, mana and
            // description still get values.
            if (curLevel == 0)
            {
                curLevel = 1;
                StarterSkillLevelLabel.text = string.Empty;
            }
            else
                StarterSkillLevelLabel.text = "LV." + curLevel.ToString();

            LDSkillProperty skillProperty = new LDSkillProperty(tmpSkill,curLevel);

            Singleton<GameManager>.instance.UIManager.SetIcon(StarterSkillIcon, skillProperty.SkillIcon);
            StarterSkillCoolTimeLabel.text = "[A566FF]" + TableManager.ParseUICode("Skill_Description_Added_02", true) + ": [-]" + Mathf.RoundToInt(skillProperty.CoolTime) + TableManager.ParseUICode("VIP_UI_10", true);
            StarterSkillMPLabel.text = "[2478FF]" + TableManager.ParseUICode("Skill_Description_Added_03", true) + ": [-]" + Mathf.RoundToInt(skillProperty.ManaCost);
            LDPawnStatInfo statInfo = null;
            // For grade 0, a temporary Character at grade 1, level 1 and itemAdvance 1 stands in,
            // so stats are generated as for a first-grade character; passives are then applied at
            // that grade.
            if (charInfo.grade == 0)
            {
                Character tmpChartInfo = new Character();
                tmpChartInfo.charGrp = charInfo.charGrp;
                tmpChartInfo.grade = 1;
                tmpChartInfo.level = 1;
                tmpChartInfo.itemAdvance = 1;
                statInfo = CharacterGenerator.GenerateStatInfo(charData , tmpChartInfo);
                Util.AddStatInfoByPassive(statInfo , charInfo.passive , charData.Evolution_Group_Index , tmpChartInfo.grade , 1);
            }
            else
            {
                statInfo = CharacterGenerator.GenerateStatInfo(charData , charInfo);
                Util.AddStatInfoByPassive(statInfo , charInfo.passive , charData.Evolution_Group_Index , charInfo.grade , 1);
            }
            // The last argument picks the description variant: 0 here, while the combo layout uses
            // 1 for the skill text and 2 for the combo text.
            StarterSkillDescLabel.text = LDStringWrapper.ParseSkillSimpleDescription(null , skillProperty , statInfo , 0);
        }
        else if (iSkillType == 2)
        {

            int curLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp , SkillID);
            if (curLevel == 0)
            {
                curLevel = 1;
                StarterSkillLevelLabel.text = string.Empty;
            }
            else
                StarterSkillLevelLabel.text = "LV." + curLevel.ToString();
            
            LDAuraSkillProperty tmpSkillProperty = new LDAuraSkillProperty(SkillID, curLevel );
            StarterSkillNameLabel.text = tmpSkillProperty.Name;
            Singleton<GameManager>.instance.UIManager.SetIcon(StarterSkillIcon, tmpSkillProperty.Icon);
            LDPawnStatInfo statInfo = null;
            if (charInfo.grade == 0)
            {
                Character tmpChartInfo = new Character();
                tmpChartInfo.charGrp = charInfo.charGrp;
                tmpChartInfo.grade = 1;
                tmpChartInfo.level = 1;
                tmpChartInfo.itemAdvance = 1;
                statInfo = CharacterGenerator.GenerateStatInfo(charData , tmpChartInfo);
                // Aura text is built from the generated stats without the passive bonuses the
                // skill branch adds.
                StarterSkillAuraDescLabel.text = LDStringWrapper.ParseAuraDescription(tmpSkillProperty, curLevel, statInfo);
            }
            else
            {
                statInfo = CharacterGenerator.GenerateStatInfo(charData , charInfo);
                StarterSkillAuraDescLabel.text = LDStringWrapper.ParseAuraDescription(tmpSkillProperty, curLevel, statInfo);
            }
        }
        // The list is filled after the header; the recommendation view starts visible and the soul
        // stone search view hidden.
        SetStarterRecommendList();
        NotSelectGroup.SetActive(true);
        FindGroup.SetActive(false);
    }

    void SetStarterRecommendList()
    {
        // A missing starter row leaves both recommendation lists empty and skips the list setup,
        // so ComboList and the wrap content keep what they held before.
        SkillStarterData = TableManager.GetSkillStarterBySkillID(SkillType , SkillID);
        RecommendSkillList.Clear();
        if (SkillStarterData != null)
            RecommendSkillList.AddRange(SkillStarterData.Recommend_SkillID);
        RecommendAuraList.Clear();
        if (SkillStarterData != null)
            RecommendAuraList.AddRange(SkillStarterData.Recommend_SkillAuraID);
        if (SkillStarterData != null)
        {
            ComboList.Clear();
            ComboList.AddRange(TableManager.GetSkillComboGroupBySkillID(SkillStarterData.StarterGroupIndex));
            // Sorting follows the filling of both recommendation lists because the comparator
            // reads them.
            ComboList.Sort(SortRecommendSkillList);

            // These five item objects form the pool that the wrap content recycles; each call adds
            // five more.
            for (int i = 0;i < 5;i++)
            {
                NGUITools.AddChild(StarterwrapContent.gameObject , StarterRecommendObj);
            }

            StarterwrapContent.SortBasedOnScrollMovement();
            StarterwrapContent.onInitializeItem = OnInitializeStarterRecommendItem;
            // Bounds scrolling to ComboList.Count entries.
            StarterwrapContent.SetMinMaxIndex(ComboList.Count);
            StarterwrapContent.ResetClipping();
        }
    }

    void OnInitializeStarterRecommendItem(GameObject go, int wrapIndex, int realIndex)
    {
        // The absolute value maps a negative realIndex onto the list; with 3 combos, realIndex -1
        // shows the second entry and -4 hides the item.
        if (ComboList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<RecommendComboItem>().SetData(ComboList[Mathf.Abs(realIndex)] , RecommendSkillList , RecommendAuraList);
        }
        else
            go.SetActive(false);
    }

    public void SetSkillInfo(int iSkillType , long lSkillID , LDCharacterProperty _charData , LD.Character _charInfo)
    {
        SkillType = iSkillType;
        SkillID   = lSkillID;
        charData  = _charData;
        charInfo  = _charInfo;
        GameObject tmpChar = NGUITools.AddChild(CharacterRoot.gameObject , CharacterItemObj);
        tmpChar.GetComponent<Common_Item>().SetCharIcon(charInfo.charGrp, false);
        if (charInfo.grade == 0)
            CharacterLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Skill_Combo_List_09", false), charData.ClassName);
        else
            CharacterLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Skill_Combo_List_10", false), charData.ClassName);
        RecommendListDescLabel.text = TableManager.ParseUICode("Skill_Combo_List_02", true);
        // Only the group matching the skill type is shown again below; a type other than 1 or 2
        // leaves both hidden.
        SkillDescGroup.SetActive(false);
        AuraDescGroup.SetActive(false);

        SkillCoolTimeLabel.text = string.Empty;
        SkillMPLabel.text = string.Empty;
        SkillDescLabel.text = string.Empty;
        SkillAuraDescLabel.text = string.Empty;
        if (iSkillType == 1)
        {
            SkillDescGroup.SetActive(true);
            RowDataContainer.Skills.DataSegment tmpSkill = TableManager.GetSkillBySkillID(SkillID);
            SkillNameLabel.text = tmpSkill.Name;
            int curLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp , SkillID);
            if (curLevel == 0)
            {
                curLevel = 1;
                SkillLevelLabel.text = string.Empty;
            }
            else
                SkillLevelLabel.text = "LV." + curLevel.ToString();

            LDSkillProperty skillProperty = new LDSkillProperty(tmpSkill,curLevel);

            Singleton<GameManager>.instance.UIManager.SetIcon(SkillIcon, skillProperty.SkillIcon);
            SkillCoolTimeLabel.text = "[A566FF]" + TableManager.ParseUICode("Skill_Description_Added_02", true) + ": [-]" + Mathf.RoundToInt(skillProperty.CoolTime) + TableManager.ParseUICode("VIP_UI_10", true);
            SkillMPLabel.text = "[2478FF]" + TableManager.ParseUICode("Skill_Description_Added_03", true) + ": [-]" + Mathf.RoundToInt(skillProperty.ManaCost);
            LDPawnStatInfo statInfo = null;
            if (charInfo.grade == 0)
            {
                Character tmpChartInfo = new Character();
                tmpChartInfo.charGrp = charInfo.charGrp;
                tmpChartInfo.grade = 1;
                tmpChartInfo.level = 1;
                tmpChartInfo.itemAdvance = 1;
                statInfo = CharacterGenerator.GenerateStatInfo(charData , tmpChartInfo);
                Util.AddStatInfoByPassive(statInfo , charInfo.passive , charData.Evolution_Group_Index , tmpChartInfo.grade , 1);
            }
            else
            {
                statInfo = CharacterGenerator.GenerateStatInfo(charData , charInfo);
                Util.AddStatInfoByPassive(statInfo , charInfo.passive , charData.Evolution_Group_Index , charInfo.grade , 1);
            }
            // Variant 1 fills the skill text and variant 2 the combo text, both from the same
            // property and stats.
            SkillDescLabel.text = LDStringWrapper.ParseSkillSimpleDescription(null , skillProperty , statInfo , 1);
            SkillComboDescLabel.text = LDStringWrapper.ParseSkillSimpleDescription(null , skillProperty , statInfo , 2);
        }
        else if (iSkillType == 2)
        {
            AuraDescGroup.SetActive(true);
            int curLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp , SkillID);
            if (curLevel == 0)
            {
                curLevel = 1;
                SkillLevelLabel.text = string.Empty;
            }
            else
                SkillLevelLabel.text = "LV." + curLevel.ToString();
            
            LDAuraSkillProperty tmpSkillProperty = new LDAuraSkillProperty(SkillID, curLevel );
            SkillNameLabel.text = tmpSkillProperty.Name;
            Singleton<GameManager>.instance.UIManager.SetIcon(SkillIcon, tmpSkillProperty.Icon);
            LDPawnStatInfo statInfo = null;
            if (charInfo.grade == 0)
            {
                Character tmpChartInfo = new Character();
                tmpChartInfo.charGrp = charInfo.charGrp;
                tmpChartInfo.grade = 1;
                tmpChartInfo.level = 1;
                tmpChartInfo.itemAdvance = 1;
                statInfo = CharacterGenerator.GenerateStatInfo(charData , tmpChartInfo);
                SkillAuraDescLabel.text = LDStringWrapper.ParseAuraDescription(tmpSkillProperty, curLevel, statInfo);
            }
            else
            {
                statInfo = CharacterGenerator.GenerateStatInfo(charData , charInfo);
                SkillAuraDescLabel.text = LDStringWrapper.ParseAuraDescription(tmpSkillProperty, curLevel, statInfo );
            }
            
            // The aura's first Value entry is parsed as the ID of the skill it pairs with; a
            // non-numeric entry makes long.Parse throw.
            RowDataContainer.Skills.DataSegment tmpSkill = TableManager.GetSkillBySkillID(long.Parse(tmpSkillProperty.Value[0]));
            AuraComboSkillNameLabel.text = tmpSkill.Name;
            int tmpSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp , long.Parse(tmpSkillProperty.Value[0]));
            // Same rule as above: an unlearned level 0 shows no level text but is computed at
            // level 1.
            if (tmpSkillLevel == 0)
            {
                tmpSkillLevel = 1;
                AuraComboLevelLabel.text = string.Empty;
            }
            else
                AuraComboLevelLabel.text = "LV." + tmpSkillLevel.ToString();

            LDSkillProperty tmpSkillInfo = new LDSkillProperty(tmpSkill,tmpSkillLevel);
            // A normal-attack partner shows only its name, with level, icon, cooldown and mana
            // cleared.
            if (tmpSkillInfo.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
            {
                AuraComboLevelLabel.text = string.Empty;
                AuraComboSkillIcon.gameObject.SetActive(false);
                AuraComboCoolTimeLabel.text = string.Empty;
                AuraComboManaLabel.text = string.Empty;
            }
            else
            {
                AuraComboSkillIcon.gameObject.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetIcon(AuraComboSkillIcon, tmpSkillInfo.SkillIcon);
                AuraComboCoolTimeLabel.text = "[A566FF]" + TableManager.ParseUICode("Skill_Description_Added_02", true) + ": [-]" + Mathf.RoundToInt(tmpSkillInfo.CoolTime) + TableManager.ParseUICode("VIP_UI_10", true);
                AuraComboManaLabel.text = "[2478FF]" + TableManager.ParseUICode("Skill_Description_Added_03", true) + ": [-]" + Mathf.RoundToInt(tmpSkillInfo.ManaCost);
            }
        }
        SetRecommendList();
        NotSelectGroup.SetActive(true);
        FindGroup.SetActive(false);
    }

    void SetRecommendList()
    {
        // Same steps as SetStarterRecommendList, applied to the combo layout's wrap content and
        // item prefab.
        SkillStarterData = TableManager.GetSkillStarterBySkillID(SkillType , SkillID);
        RecommendSkillList.Clear();
        if (SkillStarterData != null)
            RecommendSkillList.AddRange(SkillStarterData.Recommend_SkillID);
        RecommendAuraList.Clear();
        if (SkillStarterData != null)
            RecommendAuraList.AddRange(SkillStarterData.Recommend_SkillAuraID);
        if (SkillStarterData != null)
        {
            ComboList.Clear();
            ComboList.AddRange(TableManager.GetSkillComboGroupBySkillID(SkillStarterData.StarterGroupIndex));
            ComboList.Sort(SortRecommendSkillList);

            for (int i = 0;i < 5;i++)
            {
                NGUITools.AddChild(wrapContent.gameObject , RecommendObj);
            }

            wrapContent.SortBasedOnScrollMovement();
            wrapContent.onInitializeItem = OnInitializeRecommendItem;
            wrapContent.SetMinMaxIndex(ComboList.Count);
            wrapContent.ResetClipping();
        }
    }

    void OnInitializeRecommendItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Same index mapping as OnInitializeStarterRecommendItem.
        if (ComboList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<RecommendComboItem>().SetData(ComboList[Mathf.Abs(realIndex)] , RecommendSkillList , RecommendAuraList);
        }
        else
            go.SetActive(false);
    }

    /// <summary>
    /// Hides the recommendation view and hands the character to the search component, which
    /// FindGroup must carry.
    /// </summary>
    public void SelectSoulStone(LDCharacterProperty charData, LD.Character charInfo)
    {
        NotSelectGroup.SetActive(false);
        FindGroup.SetActive(true);
        FindGroup.GetComponent<RecommendComboSearchSoulStone>().SetData(charData , charInfo);
    }

    /// <summary>
    /// Restores the recommendation view that SelectSoulStone hid.
    /// </summary>
    public void CloseSoulStone()
    {
        NotSelectGroup.SetActive(true);
        FindGroup.SetActive(false);
    }

    bool IsRecommendSkill(int SkillType , long SkillID)
    {
        // Type 1 checks the skill list and type 2 the aura list; any other type counts as not
        // recommended.
        switch (SkillType)
        {
            case 1:
                return RecommendSkillList.Contains(SkillID);
            case 2:
                return RecommendAuraList.Contains(SkillID);
        }
        return false;
    }

    int GetCurrentMaxSkill(int SkillType , long SkillID , int CharGrpID)
    {
        // Returns the player's learned level for that skill or aura, or 0 for any other type.
        switch (SkillType)
        {
            case 1:
                return Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(CharGrpID , SkillID);
            case 2:
                return Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(CharGrpID , SkillID);
        }
        return 0;
    }

    /// <summary>
    /// Comparator for List.Sort. It orders recommended combos before others, then higher current
    /// level first, then combos whose character the player owns, then more soul stones when both
    /// are owned, and finally lower Index. Example: two unrecommended combos both at level 2 with
    /// owned characters holding 40 and 10 stones sort the 40 first.
    /// </summary>
    int SortRecommendSkillList(RowDataContainer.Skill_Combo_Group.DataSegment A , RowDataContainer.Skill_Combo_Group.DataSegment B)
    {
        if (IsRecommendSkill(A.StarterSkillType , A.StarterSkillID) && !IsRecommendSkill(B.StarterSkillType , B.StarterSkillID))
            return -1;
        if (!IsRecommendSkill(A.StarterSkillType , A.StarterSkillID) && IsRecommendSkill(B.StarterSkillType , B.StarterSkillID))
            return 1;
        // Evolution_Group_Index serves as the character group ID for this level lookup and for the
        // character lookups below.
        if (GetCurrentMaxSkill(A.StarterSkillType , A.StarterSkillID , A.Evolution_Group_Index) > GetCurrentMaxSkill(B.StarterSkillType , B.StarterSkillID , B.Evolution_Group_Index))
            return -1;
        if (GetCurrentMaxSkill(A.StarterSkillType , A.StarterSkillID , A.Evolution_Group_Index) < GetCurrentMaxSkill(B.StarterSkillType , B.StarterSkillID , B.Evolution_Group_Index))
            return 1;
        if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(A.Evolution_Group_Index) != null && Singleton<GameManager>.instance.NetdataManager.GetCharacter(B.Evolution_Group_Index) == null)
            return -1;
        if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(A.Evolution_Group_Index) == null && Singleton<GameManager>.instance.NetdataManager.GetCharacter(B.Evolution_Group_Index) != null)
            return 1;
        if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(A.Evolution_Group_Index) != null && Singleton<GameManager>.instance.NetdataManager.GetCharacter(B.Evolution_Group_Index) != null)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(A.Evolution_Group_Index).soulStone > Singleton<GameManager>.instance.NetdataManager.GetCharacter(B.Evolution_Group_Index).soulStone)
                return -1;
            if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(A.Evolution_Group_Index).soulStone < Singleton<GameManager>.instance.NetdataManager.GetCharacter(B.Evolution_Group_Index).soulStone)
                return 1;
        }
        // Index is the last tie-breaker, so 0 comes back only for equal indices.
        if (A.Index < B.Index)
            return -1;
        if (A.Index > B.Index)
            return 1;

        return 0;
    }
}
