/*
 * Fills a skill tooltip from Params. Element 0 is a skill or aura property, element 1 the
 * character, and an optional element 2 the character level. Each branch builds the description at
 * level 1 and at the max level, adds the skill icon under skillRoot at 1.3 scale, and writes the
 * name and level labels. The two branches differ in how they compute the stats behind the
 * descriptions.
 */
using UnityEngine;


public class SkillTooltipPanel : LDBaseTooltip
{
    public GameObject skillRoot = null;
    public GameObject skillPref = null;
    public UILabel skillNameLabel = null;
    public UILabel minLevelLabel = null;
    public UILabel minLevelDescLabel = null;
    public UILabel maxLevelLabel = null;
    public UILabel maxLevelDescLabel = null;
    /// <summary>
    /// Kept between calls: when Params has fewer than three elements, the level from the previous
    /// SetData stays, starting at 1.
    /// </summary>
    private int charLevel = 1;

    public override void SetData(object[] Params)
    {
        base.SetData(Params);

        if (Params.Length >= 3)
            charLevel = (int)Params[2];

        // Exact type check; anything that is not exactly an LDSkillProperty is cast to
        // LDAuraSkillProperty.
        if (Params[0].GetType() == typeof(LDSkillProperty))
        {
            LDSkillProperty skill = (LDSkillProperty)Params[0];
            LDSkillProperty minSkill = new LDSkillProperty(skill.SkillID, 1);
            LDSkillProperty maxSkill = new LDSkillProperty(skill.SkillID, TableManager.GetSkillMaxLevel(skill.SkillID));

            LDCharacterProperty charData = (LDCharacterProperty)Params[1];

            minLevelDescLabel.text = GetSkillDescription(minSkill, charData, 1);
            // The max-level text uses charLevel, while the level-1 text uses character level 1.
            maxLevelDescLabel.text = GetSkillDescription(maxSkill, charData, charLevel);

            GameObject obj = NGUITools.AddChild(skillRoot, skillPref);
            Common_SkillUI commonUI = obj.GetComponent<Common_SkillUI>();
            commonUI.transform.localScale = Vector3.one * 1.3f;
            commonUI.SetSkill(skill);

            skillNameLabel.text = skill.SkillName;
            minLevelLabel.text = "1" + TableManager.ParseUICode("Info_UI_7");
            maxLevelLabel.text = TableManager.GetSkillMaxLevel(skill.SkillID).ToString() + TableManager.ParseUICode("Info_UI_7") + " " + TableManager.ParseUICode("Info_UI_4");
        }
        else
        {
            LDAuraSkillProperty skill = (LDAuraSkillProperty)Params[0];
            LDAuraSkillProperty minSkill = new LDAuraSkillProperty(skill.ID, 1);
            LDAuraSkillProperty maxSkill = new LDAuraSkillProperty(skill.ID, TableManager.GetAuraMaxLevel(skill.ID));

            LDCharacterProperty charData = (LDCharacterProperty)Params[1];



            // The aura branch builds one stat set at charLevel, with no equipment or passive
            // stats, and uses it for both the level-1 and max-level descriptions.
            LD.Character dummyCharData = new LD.Character();
            dummyCharData.charGrp = charData.Evolution_Group_Index;
            dummyCharData.grade = charData.Evolution_Grade;
            dummyCharData.level = charLevel;
            dummyCharData.itemAdvance = 1;

            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charData, dummyCharData);

            minLevelDescLabel.text = LDStringWrapper.ParseAuraSimpleDescription(null, minSkill, minSkill.Level, statInfo, null, null);
            maxLevelDescLabel.text = LDStringWrapper.ParseAuraSimpleDescription(null, maxSkill, maxSkill.Level, statInfo, null, null);

            GameObject obj = NGUITools.AddChild(skillRoot, skillPref);
            Common_SkillUI commonUI = obj.GetComponent<Common_SkillUI>();
            commonUI.transform.localScale = Vector3.one * 1.3f;
            commonUI.SetAura(skill);

            skillNameLabel.text = skill.Name;
            minLevelLabel.text = "1" + TableManager.ParseUICode("Info_UI_7");
            maxLevelLabel.text = TableManager.GetAuraMaxLevel(skill.ID).ToString() + TableManager.ParseUICode("Info_UI_7") + " " + TableManager.ParseUICode("Info_UI_4");
        }
    }

    /// <summary>
    /// Builds an LD.Character at the given level with six equipment entries keyed "1" to "6" and
    /// computes its stats. It then adds passive stats and formats the skill text from the result.
    /// </summary>
    private string GetSkillDescription(LDSkillProperty skill, LDCharacterProperty charData, int _charLevel)
    {
        LD.Character dummyCharData = new LD.Character();
        dummyCharData.charGrp = charData.Evolution_Group_Index;
        dummyCharData.grade = charData.Evolution_Grade;
        dummyCharData.level = _charLevel;
        dummyCharData.itemAdvance = 1;

        for (int i = 1; i <= 6; ++i)
        {
            LD.Character.Equip dummyEquipData = new LD.Character.Equip();
            // Equipment grade is 1 at character level 1; otherwise it equals the length of the
            // equipment grade array, e.g. grade 5 when the array has 5 entries.
            dummyEquipData.grade = (_charLevel == 1) ? 1 : TableManager.GetEquipmentGradeArray().Length;
            dummyEquipData.level = _charLevel;
            
            dummyCharData.items.Add(i.ToString(), dummyEquipData);
        }
        
        LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charData, dummyCharData);

        Util.AddStatInfoByPassive(statInfo, dummyCharData.passive, charData.Evolution_Group_Index, dummyCharData.grade, _charLevel);

        return LDStringWrapper.ParseSkillSimpleDescription(null, skill, statInfo, 0);
    }
}
