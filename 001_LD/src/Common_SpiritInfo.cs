/*
 * Info panel for one spirit showing name, level, experience bar and skill text. A basic view shows
 * the current state, and a level view previews the result of feeding other spirits into it. The
 * experience ratio is the progress into the current level divided by the experience needed for the
 * next, shown as a whole percent. The preview sums Give_Exp of the consumed spirits, finds the
 * resulting level in the experience table, and shows skill text before and after. Subclasses add a
 * card prefab under CommonSmallRoot and override Init and SetData.
 */
using System.Collections.Generic;
using UnityEngine;

public class Common_SpiritInfo : BaseUIObject
{
    public GameObject CommonSmallRoot;
    public GameObject CommonSpiritPrefab;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel ExpLabel;
    public UIProgressBar ExpProgressBar;

    public GameObject BasicGroup;
    public UILabel BasicSkillTitleLabel;
    public UILabel BasicSkillDescLabel;

    public GameObject LevelGroup;
    public UILabel UseSpiritCountLable;
    public UILabel LevelBeforeDesc;
    public UILabel LevelAfterDesc;

    [HideInInspector]
    public LD.Spirit spiritInfo;
    [HideInInspector]
    public RowDataContainer.Spirit.DataSegment spiritData;

    public virtual void Init()
    {
        BasicGroup.SetActive(false);
        LevelGroup.SetActive(false);
    }

    public virtual void SetEmptySpirit()
    {
        BasicGroup.SetActive(false);
        LevelGroup.SetActive(false);
        NameLabel.text = TableManager.ParseUICode("Enchant_UI_11", true);
        LevelLabel.text = "Lv.0";
        ExpProgressBar.value = 0.0f;
        ExpLabel.text = "0%";
        BasicSkillTitleLabel.text = string.Empty;
        BasicSkillDescLabel.text = string.Empty;
    }

    public virtual void SetData(LD.Spirit spiritInfo)
    {
        BasicGroup.SetActive(true);
        LevelGroup.SetActive(false);
        this.spiritInfo = spiritInfo;
        spiritData = TableManager.GetSpiritByIndex(spiritInfo.idx);
        if (spiritData != null)
        {
            LevelLabel.text = "Lv." + spiritInfo.level.ToString();
            NameLabel.text = spiritData.Name;
            NameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);
            var levelData = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup, spiritInfo.level);
            var nextLevelData = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup, spiritInfo.level + 1);
            float ratio = 0.0f;
            // No next-level row means the spirit is at max level, so the bar is full. Example: exp
            // 150, level start 100 and next need 150 give 50/150, shown as "33%".
            if (nextLevelData == null) ratio = 1.0f;
            else ratio = (float)(spiritInfo.exp - levelData.Accum_Need_Exp) / (float)nextLevelData.Need_Exp;
            ExpProgressBar.value = ratio;
            ExpLabel.text = ratio.ToString("0%");
            BasicSkillTitleLabel.text = Util.GetSpiritSkillTilte(spiritData);
            BasicSkillDescLabel.text = Util.GetSpiritSkillDesc(spiritInfo);
        }
    }

    /// <summary>
    /// Uses spiritData from the last SetData, so SetData must run for the same spirit first.
    /// </summary>
    public void SetLevelUpSpirit(LD.Spirit spiritInfo, List<long> UseSpiritInfoGIDList)
    {
        BasicGroup.SetActive(false);
        LevelGroup.SetActive(true);
        int afterLevel = GetSpiritLevel(spiritInfo, UseSpiritInfoGIDList);
        LevelLabel.text = "Lv." + afterLevel.ToString();
        var levelData = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup, afterLevel);
        var nextLevelData = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup, afterLevel + 1);
        float ratio = 0.0f;
        // At max level, a UI text in parentheses follows the consumed count.
        if (nextLevelData == null)
        {
            ratio = 1.0f;
            UseSpiritCountLable.text = "+" + UseSpiritInfoGIDList.Count.ToString() + "(" + TableManager.ParseUICode("Hero_UI_56", true) + ")";
        }
        else
        {
            // The added experience counts toward the ratio, but the bar is measured from the start
            // of the predicted level.
            ratio = (float)(spiritInfo.exp + GetSpiritGiveExp(spiritInfo, UseSpiritInfoGIDList) - levelData.Accum_Need_Exp) / (float)(nextLevelData.Need_Exp);
            UseSpiritCountLable.text = "+" + UseSpiritInfoGIDList.Count.ToString();
        }
        ExpProgressBar.value = ratio;
        ExpLabel.text = ratio.ToString("0%");
        LevelBeforeDesc.text = Util.GetSpiritSkillDesc(spiritData, spiritInfo.level);
        LevelAfterDesc.text = Util.GetSpiritSkillDesc(spiritData, afterLevel);
    }

    /// <summary>
    /// Each GID is resolved to the player's spirit, which contributes the Give_Exp of its own level
    /// row. An empty list gives 0.
    /// </summary>
    public int GetSpiritGiveExp(LD.Spirit spiritInfo, List<long> UseSpiritInfoGIDList)
    {
        int result = 0;
        foreach (long g in UseSpiritInfoGIDList)
        {
            LD.Spirit info = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(g);
            var data = TableManager.GetSpiritByIndex(info.idx);
            var levelData = TableManager.GetSpiritLevelByExpGroup(data.ExpGroup, info.level);
            result += levelData.Give_Exp;
        }
        return result;
    }

    /// <summary>
    /// Walks consecutive rows of the experience table and returns the row whose range, from its
    /// Accum_Need_Exp up to the next row's, holds the new total. Example: with accumulations 0, 100
    /// and 250, a total of 120 stops at the second row. If no range matches before the last row,
    /// the last row's level is returned.
    /// </summary>
    public int GetSpiritLevel(LD.Spirit spiritInfo, List<long> UseSpiritInfoGIDList)
    {
        int level = spiritInfo.level;
        int newExp = spiritInfo.exp + GetSpiritGiveExp(spiritInfo, UseSpiritInfoGIDList);
        var data = TableManager.GetSpiritLevelByExpGroup(spiritData.ExpGroup);
        for (int i = 0; i < data.Length; i++)
        {
            if (i + 1 > data.Length - 1)
            {
                var prevData = data[i];
                level = prevData.Spirit_level;
                break;
            }
            var currentData = data[i];
            var nextData = data[i + 1];
            if (currentData.Accum_Need_Exp <= newExp && nextData.Accum_Need_Exp > newExp) 
            {
                level = currentData.Spirit_level;
                break;
            }
        }
        return level;
    }
}
