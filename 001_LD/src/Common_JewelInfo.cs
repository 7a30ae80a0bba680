/*
 * Fills a jewel detail panel from an owned jewel's record and the enchant tables, and previews
 * what the selected material jewels would do to it. Awake first swaps label text for localized UI
 * strings. SetJewel or SetEmptyJewel then fill the name, icon, grade and level points and stat
 * lines, and SetJewel calls UpdateExp for the experience bar. SetLevelUpJewel fills the
 * before/after main-stat preview and the material warning, and UpdateUseJewelDataList shows how
 * many materials are picked. Each of these takes the same list of material GIDs, so the bar and
 * the preview only agree when callers pass the current selection to both.
 */
using UnityEngine;
using System.Collections.Generic;

public class Common_JewelInfo : MonoBehaviour
{
    public UILabel JewelryName;
    public UILabel ExpTitle;
    public UILabel Exp;
    public UILabel MaxExp;
    public UIProgressBar ExpProgressBar;

    public GameObject JewelIconGroup = null;
    public UISprite JewelIcon = null;
    public LDJewelPoints JewelGrade;
    public LDJewelPoints JewelLevel;

    public UILabel GradeLabel;
    public UILabel LevelLabel;
    public GameObject BasicDesc;
    public GameObject LevelUpDesc;

    public GameObject BasicDefault = null;
    public GameObject BasicEvolution = null;
    public UIPanel BasicJewelDescPanel = null;
    public UILabel BasicDescValue1 = null;
    public UILabel BasicDescValue2 = null;
    public UILabel BasicDefaultDescValue3 = null;
    public UILabel BasicEvolDescValue3 = null;

    public UILabel BasicEvolAfterValue2 = null;
    public UILabel BasicEvolDeltaValue2 = null;

    public UILabel LevelBeforeValue = null;
    public UILabel LevelAfterValue = null;
    public UILabel LevelDeltaValue = null;

    public UIGrid BasicDefaultStatIconGrid = null;
    public UIGrid BasicEvolStatIconGrid = null;

    public GameObject UseJewelyGroup = null;
    public UILabel UseJewelyTitleLabel = null;
    public UILabel UseJewelyCountLabel = null;
    public UILabel UseJewelyWarningLabel = null;

    public GameObject CarveButton = null;
    public GameObject AutoSelectButton = null;


    /// <summary>
    /// Every child label, inactive ones included, whose text isn't empty has that text treated as a
    /// UI code and replaced by its localized string, so labels in the prefab hold keys rather than
    /// final text. The carve caption is read from the button's child named "Label", and this step
    /// throws if that child is missing.
    /// </summary>
    void Awake()
    {
        UILabel[] labels = transform.GetComponentsInChildren<UILabel>(true);
        foreach (UILabel label in labels)
        {
            if (!string.IsNullOrEmpty(label.text))
                label.text = TableManager.ParseUICode(label.text, true);
        }

        CarveButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_04", true);

        UseJewelyTitleLabel.text = TableManager.ParseUICode("Jewel_Craft_12", true);
    }

    /// <summary>
    /// Hides every icon under both extra-stat grids and blanks both third description lines, so
    /// icons and text from a previously shown jewel don't linger when the panel is reused.
    /// </summary>
    public void InitCommonJewelInfo()
    {
        NGUITools.SetActiveChildren(BasicDefaultStatIconGrid.gameObject, false);
        NGUITools.SetActiveChildren(BasicEvolStatIconGrid.gameObject, false);

        BasicDefaultDescValue3.text = string.Empty;
        BasicEvolDescValue3.text = string.Empty;
    }

    /// <summary>
    /// Resets the panel to an empty slot: exp labels hidden, placeholder name and icon, zero
    /// points, bare grade and level captions, an empty bar and stat text, and no carve button.
    /// SetJewel turns MaxExp and ExpTitle back on but not Exp.
    /// </summary>
    public void SetEmptyJewel()
    {
        InitCommonJewelInfo();
        Exp.gameObject.SetActive(false);
        MaxExp.gameObject.SetActive(false);
        ExpTitle.gameObject.SetActive(false);

        JewelryName.text = TableManager.ParseUICode("Enchant_UI_11", true); //비어있습니다.
        // The icon name comes from Util.GetJewelIconName with -1 type and shine, and
        // RemoveJewelEffect clears any glow left from a shining jewel shown before.
        Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(-1, -1, 0));
        Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);

        JewelGrade.SetPoints(0, 0, 0, true);
        JewelLevel.SetPoints(0, 0, 0, false);

        GradeLabel.text = TableManager.ParseUICode("Hero_UI_7", true) /* 등급 */;
        LevelLabel.text = TableManager.ParseUICode("Hero_UI_13", true) /* 레벨 */;

        ExpProgressBar.value = 0;

        BasicDescValue1.text = string.Empty;
        BasicDescValue2.text = string.Empty;
        BasicDefaultDescValue3.text = string.Empty;

        CarveButton.SetActive(false);
    }

    /// <summary>
    /// Sets the NGUI draw depth of the description panel, so a caller can place it above or below
    /// sibling panels.
    /// </summary>
    public void SetDescPanelDepth(int depth)
    {
        BasicJewelDescPanel.depth = depth;
    }

    /// <summary>
    /// Shows an owned jewel: the status row is found by the jewel's idx, the name and icon include
    /// its super grade, and the main and sub stat lines come from grade, level and super grade
    /// together. Extra stats go into one of two layouts chosen from the jewel state.
    /// </summary>
    public void SetJewel(LD.Jewel jewelInfo, RowDataContainer.ItemList.DataSegment itemJewelData, List<long> UseJewelInfoGIDList)
    {
        MaxExp.gameObject.SetActive(true);
        ExpTitle.gameObject.SetActive(true);

        // Jewel StatusTable
        RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(jewelInfo.idx);
        // The carve button and the glow effect below both appear only when the status row's Shine
        // is 1.
        CarveButton.SetActive(enchatStatus.Shine == 1);

        // 보석 이름 - Name Multi Language 처리
        JewelryName.text = Util.GetJewelName(itemJewelData, jewelInfo.superGrade);

        Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(enchatStatus.JewelType, enchatStatus.Shine, jewelInfo.superGrade));
        // The effect is removed before it is conditionally added again, so a reused panel never
        // keeps the glow of a previous shining jewel.
        Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);

        if (enchatStatus.Shine == 1)
            Singleton<GameManager>.instance.UIManager.AddJewelEffect(JewelIcon, 1.0f);

        // 보석 포인트 표시. 표기 방법은 유니티 작업 참조
        JewelGrade.SetPoints(jewelInfo.grade, enchatStatus.JewelType, enchatStatus.Shine, true);
        JewelLevel.SetPoints(jewelInfo.level, enchatStatus.JewelType, enchatStatus.Shine, false);

        GradeLabel.text = TableManager.ParseUICode("Hero_UI_7", true) /* 등급 */ + " " + jewelInfo.grade;
        LevelLabel.text = TableManager.ParseUICode("Hero_UI_13", true) /* 레벨 */ + " " + jewelInfo.level;

        // UpdateExp runs after the level points and label are set above and may overwrite them
        // with the level reached once the selected materials are counted.
        UpdateExp(jewelInfo, itemJewelData, UseJewelInfoGIDList);

        BasicDescValue1.text = Util.GetStatValueString(enchatStatus.Ability_Status) + ": " +
            Util.GetJewelDataMainResultValue(enchatStatus, jewelInfo.grade, jewelInfo.level, jewelInfo.superGrade);
        BasicDescValue2.text = Util.GetStatValueString(enchatStatus.SubAbility_Status) + ": " +
            Util.GetJewelDataSubResultValue(enchatStatus, jewelInfo.grade, jewelInfo.level, jewelInfo.superGrade);

        NGUITools.SetActiveChildren(BasicDefaultStatIconGrid.gameObject, false);
        NGUITools.SetActiveChildren(BasicEvolStatIconGrid.gameObject, false);

        BasicDefaultDescValue3.text = string.Empty;
        BasicEvolDescValue3.text = string.Empty;

        // Builds one "stat: value" line per extra stat, each ending in a newline; an empty stats
        // list leaves the string empty and shows no icons.
        string str = string.Empty;
        for (int i = 0; i < jewelInfo.stats.Count; i++)
        {
            RowDataContainer.EnchantAbility.DataSegment enchatAbility = TableManager.GetEnchantAbilityByIndex(jewelInfo.stats[i]);
            str += Util.GetStatValueString(enchatAbility.Status) + ": " + TypeConverter.GetValToTypeString(enchatAbility.Status, Util.GetJewelDataAddStatResultValue(enchatAbility, jewelInfo.superGrade), false) + "\n";
        }

        int state = TableManager.GetJewelState(jewelInfo, UseJewelInfoGIDList);
        // The evolution layout is used when the jewel, counting the selected materials, is at max
        // level but not at max grade; it previews the sub stat at the next grade with level and
        // super grade unchanged. Any other state, max grade included, uses the default layout.
        if ((state & JEWEL_STATE.MAX_GRADE) == 0 && (state & JEWEL_STATE.MAX_LEVEL) == JEWEL_STATE.MAX_LEVEL)
        {
            float currentValue = Util.GetJewelDataSubResultValue(enchatStatus, jewelInfo.grade, jewelInfo.level, jewelInfo.superGrade);
            float nextValue = Util.GetJewelDataSubResultValue(enchatStatus, jewelInfo.grade + 1, jewelInfo.level, jewelInfo.superGrade);

            BasicEvolAfterValue2.text = Util.GetStatValueString(enchatStatus.SubAbility_Status) + ": " + nextValue;
            // The "+0" format rounds the difference to a whole number and prefixes a plus sign: a
            // sub stat going from 10 to 12.4 shows "+2".
            BasicEvolDeltaValue2.text = (nextValue - currentValue).ToString("+0");

            BasicEvolDescValue3.text = str;

            for (int i = 0; i < jewelInfo.stats.Count; i++)
            {
                // GetChild(i) assumes the grid has at least as many children as the jewel has
                // extra stats; the matching icons were hidden above and are set up again here.
                Util.SetEnchantAbilityIconSprite(jewelInfo.stats[i], BasicEvolStatIconGrid.GetChild(i).gameObject);
            }
        }
        else
        {
            BasicDefaultDescValue3.text = str;

            for (int i = 0; i < jewelInfo.stats.Count; i++)
            {
                Util.SetEnchantAbilityIconSprite(jewelInfo.stats[i], BasicDefaultStatIconGrid.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Fills the level-up preview: the main stat now, the main stat at the level the jewel would
    /// reach with the selected materials, their difference, and whether a warning replaces the
    /// material group. The status row comes from itemJewelData.ID here rather than from the jewel's
    /// idx.
    /// </summary>
    public void SetLevelUpJewel(RowDataContainer.ItemList.DataSegment itemJewelData, LD.Jewel jewelInfo, List<long> UseJewelInfoGIDList, UIEventListener.VoidDelegate selectAutoClick = null)
    {
        // AUTO 버튼 이벤트 추가
        UIEventListener.Get(AutoSelectButton).onClick = selectAutoClick;

        // Jewel StatusTable
        RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(itemJewelData.ID);

        // 현재
        float currentValue = Util.GetJewelDataMainResultValue(enchatStatus, jewelInfo.grade, jewelInfo.level, jewelInfo.superGrade);
        LevelBeforeValue.text = Util.GetStatValueString(enchatStatus.Ability_Status) + ": " + currentValue;

        // 레벨업했을 때
        bool maxGrade = false;
        int addLevel = 0;

        int state = TableManager.GetJewelState(jewelInfo, UseJewelInfoGIDList);
        if ((state & JEWEL_STATE.MAX_LEVEL) == 0)
        {
            // 세션에 담긴 재료보석 포인트
            int accumulatedPoint = 0;
            // Each material's point value comes from the EnchantExp row for that material's own
            // grade and level; an empty list adds nothing.
            foreach (long gid in UseJewelInfoGIDList)
            {
                LD.Jewel addJewel = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(gid);
                RowDataContainer.EnchantExp.DataSegment addEnchantExp = TableManager.GetEnchantExp(addJewel.grade, addJewel.level);
                accumulatedPoint += addEnchantExp.Point;
            }

            RowDataContainer.EnchantExp.DataSegment enchatExp = TableManager.GetEnchantExp(jewelInfo.grade, jewelInfo.level);
            int newGrade = jewelInfo.grade;
            int newLevel = jewelInfo.level + 1;
            // The code treats 5 as the top level of a grade, so the step after level 5 is level 0
            // of the next grade.
            if (newLevel > 5)
            {
                newLevel = 0;
                newGrade++;
            }
            RowDataContainer.EnchantExp.DataSegment enchatExpNew = TableManager.GetEnchantExp(newGrade, newLevel);

            // Subtracting the current row's Accum_Need_Exp leaves total as the experience gained
            // inside the current level, plus all material points.
            long total = jewelInfo.exp + accumulatedPoint - enchatExp.Accum_Need_Exp;
            int needExp = enchatExpNew.Need_Exp;

            // Example: at level 3 with total 50, if level 4 needs 40 and level 5 needs 60, the
            // first pass gives addLevel 1 and total 10; 10 is below 60, so the loop stops and the
            // preview shows level 4. Reaching level 5 ends the loop at once.
            while (total >= needExp)
            {
                addLevel++;

                if (jewelInfo.level + addLevel == 5)
                {
                    total = 0;
                    needExp = 0;
                    break;
                }

                total -= needExp;
                // Later thresholds are read from the same grade, one level above the level just
                // reached.
                needExp = TableManager.GetEnchantExp(jewelInfo.grade, jewelInfo.level + addLevel + 1).Need_Exp;
            }
        }
        else
        {
            // The preview jumps straight to level 5. This branch only runs with the MAX_LEVEL bit
            // set, so maxGrade becomes true here.
            addLevel = 5 - jewelInfo.level;
            if ((state & JEWEL_STATE.MAX_LEVEL) == JEWEL_STATE.MAX_LEVEL)
                maxGrade = true;
            else
                maxGrade = false;
        }

        // The after-value keeps the current grade and super grade and only adds the predicted
        // levels.
        float newValue = Util.GetJewelDataMainResultValue(enchatStatus, jewelInfo.grade, jewelInfo.level + addLevel, jewelInfo.superGrade);
        LevelAfterValue.text = Util.GetStatValueString(enchatStatus.Ability_Status) + ": " + newValue;

        LevelDeltaValue.text = (newValue - currentValue).ToString("+0");

        // The material group starts hidden and comes back only when no warning applies: reaching
        // level 5 at grade 5 shows one warning, reaching level 5 at a lower grade shows another,
        // and maxGrade or any lower preview level shows the group with no warning.
        UseJewelyGroup.SetActive(false);

        if (!maxGrade && jewelInfo.grade == 5 && jewelInfo.level + addLevel == 5)
        {
            UseJewelyWarningLabel.text = TableManager.ParseUICode("Jewel_Upgrade_Warning_02", true);
        }
        else if (!maxGrade && jewelInfo.level + addLevel == 5)
        {
            UseJewelyWarningLabel.text = TableManager.ParseUICode("Jewel_Upgrade_Warning_01", true);
        }
        else
        {
            UseJewelyGroup.SetActive(true);
            UseJewelyWarningLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows level and progress after the selected materials are counted. The SAME_CUREXP_MAXEXP
    /// state and the MAX_LEVEL state both show level 5 with a full bar and "100%"; otherwise the
    /// loop below walks through levels within the current grade.
    /// </summary>
    public void UpdateExp(LD.Jewel jewelInfo, RowDataContainer.ItemList.DataSegment itemJewelData, List<long> UseJewelInfoGIDList)
    {
        int state = TableManager.GetJewelState(jewelInfo, UseJewelInfoGIDList);

        if ((state & JEWEL_STATE.SAME_CUREXP_MAXEXP) == JEWEL_STATE.SAME_CUREXP_MAXEXP)
        {
            RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(itemJewelData.ID);

            JewelLevel.SetPoints(5, enchatStatus.JewelType, enchatStatus.Shine, false);
            LevelLabel.text = TableManager.ParseUICode("Hero_UI_13", true) /* 레벨 */ + " 5";

            ExpTitle.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_7", false), "5");
            MaxExp.text = "100%";
            ExpProgressBar.value = 1.0f;
        }
        else
        {
            if ((state & JEWEL_STATE.MAX_LEVEL) == JEWEL_STATE.MAX_LEVEL)
            {
                RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(itemJewelData.ID);

                JewelLevel.SetPoints(5, enchatStatus.JewelType, enchatStatus.Shine, false);
                LevelLabel.text = TableManager.ParseUICode("Hero_UI_13", true) /* 레벨 */ + " 5";

                ExpTitle.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_7", false), "5");
                MaxExp.text = "100%";
                ExpProgressBar.value = 1.0f;
            }
            else
            {
                int accumulatedPoint = 0;
                foreach (long gid in UseJewelInfoGIDList)
                {
                    LD.Jewel addJewel = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(gid);
                    RowDataContainer.EnchantExp.DataSegment addEnchantExp = TableManager.GetEnchantExp(addJewel.grade, addJewel.level);
                    accumulatedPoint += addEnchantExp.Point;
                }

                int addLevel = 0;
                int newLevel = jewelInfo.level + 1;
                //set now level status
                RowDataContainer.EnchantExp.DataSegment enchatExp = TableManager.GetEnchantExp(jewelInfo.grade, jewelInfo.level);
                RowDataContainer.EnchantExp.DataSegment enchatExpNew = TableManager.GetEnchantExp(jewelInfo.grade, newLevel);

                // As in SetLevelUpJewel, total starts as the experience inside the current level
                // plus material points, and needExp is what the next level needs. Example: level 2
                // with total 30 and a next level needing 40 leaves addLevel 0, so the label shows
                // level 2 and the bar 0.75, "75%".
                long total = jewelInfo.exp + accumulatedPoint - enchatExp.Accum_Need_Exp;
                int needExp = enchatExpNew.Need_Exp;

                while (total >= needExp)
                {
                    addLevel++;
                    total -= needExp;
                    int grade = jewelInfo.grade;
                    int level = jewelInfo.level + addLevel + 1;
                    // When no EnchantExp row exists for the next level, the loop stops with total
                    // equal to needExp, so the bar shows full at the last level reached.
                    if (TableManager.GetEnchantExp(grade, level) != null)
                    {
                        needExp = TableManager.GetEnchantExp(grade, level).Need_Exp;
                    }
                    else
                    {
                        total = needExp;
                        break;
                    }
                }

                RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(itemJewelData.ID);
                JewelLevel.SetPoints(jewelInfo.level + addLevel, enchatStatus.JewelType, enchatStatus.Shine, false);
                LevelLabel.text = TableManager.ParseUICode("Hero_UI_13", true) /* 레벨 */ + " " + (jewelInfo.level + addLevel);

                ExpTitle.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_7", false), (jewelInfo.level + addLevel).ToString());

                // The percentage isn't rounded, so a value such as 10 of 60 prints with a long
                // decimal part.
                MaxExp.text = (((float)total / (float)needExp) * 100).ToString() + "%";

                ExpProgressBar.value = (float)total / (float)needExp;
            }
        }
    }

    /// <summary>
    /// An empty selection shows "0"; otherwise the count gets a "+ " prefix, so three materials
    /// show "+ 3".
    /// </summary>
    public void UpdateUseJewelDataList(List<long> UseJewelInfoGIDList)
    {
        if (UseJewelInfoGIDList.Count == 0)
            UseJewelyCountLabel.text = "0";
        else
            UseJewelyCountLabel.text = "+ " + UseJewelInfoGIDList.Count;
    }
}
