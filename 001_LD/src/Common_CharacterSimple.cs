/*
 * Fills one character card in three ways. SetData from a table row looks up the player's character
 * and shows either a dimmed not-owned state or the owned state with level, equipment and soul
 * stone progress. SetData from a server character always shows the owned state, without the soul
 * stone bar. SetRewardCharacter shows a preview at the start grade, with position and range rows
 * in place of equipment. Each entry point sets visibility, positions, colors and alphas itself, so
 * a reused card must be refilled through one of them. When nothing is owned, battle points are
 * computed for a new character at level 1 and advance 1.
 */
using System;
using UnityEngine;
using LD;
using RowDataContainer;

[Serializable]
public class Common_CharacterSimple : MonoBehaviour
{
    /// <summary>
    /// Passed with AdvanceEdge to Util.SetAdvanceSprite, which gets -1 for not-owned and reward
    /// cards and the advance step otherwise.
    /// </summary>
    public UISprite AdvanceSquare;
    public UISprite[] AdvanceEdge;
    public UISprite Frame;
    public UISprite CharacterImg;
    /// <summary>
    /// Tinted a fixed gray for not-owned characters and by attribute otherwise.
    /// </summary>
    public UISprite AttriduteBG;
    public UILabel Name;
    public LDGrade Grade;
    /// <summary>
    /// Each child must be named with its equipment slot number, because the name goes through
    /// int.Parse. Each child must also have children named Icon and PlusIcon.
    /// </summary>
    public UIGrid EquipmentGrid;
    public UILabel BattlePointLabel;
    public UISprite Attridute;
    public UILabel AttriduteValue;
    public UISprite Position;
    public UILabel PositionValue;
    public UISprite RangeType;
    public UILabel RangeTypeValue;
    /// <summary>
    /// The bar's parent object is the one shown, hidden and moved, not the bar itself.
    /// </summary>
    public UIProgressBar SoulStoneProgressBar;
    public UILabel SoulStoneValue;

    /// <summary>
    /// Its WingList sprites are recolored by hero type in every owned or reward fill. Its rebirth
    /// value is reset to 0 only for not-owned characters.
    /// </summary>
    public LDRebirth Rebirth;

    //synthesis
    public GameObject Focus;
    /// <summary>
    /// Holds localized text only on the not-owned path and is cleared on every other path.
    /// </summary>
    public UILabel NotHaveLabel;

    //Selected
    public UISprite SelectSprite;

    // TABLE DATA
    public LDCharacterProperty CharTableData;

    // 에코 구조체
    public LD.Character CharData;

    /// <summary>
    /// A null lookup result and grade 0 are both treated as not owned. The not-owned branch dims
    /// the card, hides equipment and battle point rows, and turns Focus on once the held soul
    /// stones reach the start grade's cost. The owned branch shows level, grade stars and slot
    /// icons. The new marker is removed first and added back only when a branch decides it applies.
    /// </summary>
    public void SetData(LDCharacterProperty tableData)
    {
        // Clears any new marker from an earlier fill, so a reused card keeps one only when the
        // branches below add it again.
        GameManager.instance.UIManager.RemoveNewObj(this.gameObject);

        this.CharTableData = tableData;
        
		// The result is treated as possibly null. Grade and soul stones fall back to 0 when it is.
		this.CharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tableData.Evolution_Group_Index);
        
        this.gameObject.name = tableData.Evolution_Group_Index.ToString();
        
        // From here on, grade 0 selects the not-owned path, whether CharData is null or reports
        // grade 0.
        int grade = (this.CharData == null) ? 0 : this.CharData.grade;

        int soulStone = (this.CharData == null) ? 0 : this.CharData.soulStone;

        // Visibility is reset on every fill because SetRewardCharacter shows Position and
        // RangeType and hides the grid on the same card.
        this.Position.gameObject.SetActive(false);
        this.RangeType.gameObject.SetActive(false);
        this.EquipmentGrid.gameObject.SetActive(true);
        this.BattlePointLabel.gameObject.SetActive(true);
        this.SoulStoneProgressBar.transform.parent.gameObject.SetActive(true);

        // Fixed y values give the owned layout: battle point at 25, equipment at -21, soul stone
        // row at -70. SetRewardCharacter puts position, range and battle point at the same three
        // heights.
        Vector3 vectorBattlePoint = this.BattlePointLabel.transform.localPosition;     //120 30
        this.BattlePointLabel.transform.localPosition = Variable.GetVector3(vectorBattlePoint.x, 25, vectorBattlePoint.z);

        Vector3 vectorEquipmentGrid = this.EquipmentGrid.transform.localPosition;
        this.EquipmentGrid.transform.localPosition = Variable.GetVector3(vectorEquipmentGrid.x, -21, vectorEquipmentGrid.z);

        Vector3 vectorSoulStoneProgressBar = this.SoulStoneProgressBar.transform.parent.localPosition;
        this.SoulStoneProgressBar.transform.parent.localPosition = Variable.GetVector3(vectorSoulStoneProgressBar.x, -70, vectorSoulStoneProgressBar.z);

        string gradeLabel = string.Empty;

        // This Char_List row supplies Start_Grade, which sets the not-owned requirement and star
        // count.
        Char_List.DataSegment character = TableManager.GetChar_ListByCharGroupIndex(tableData.Evolution_Group_Index);

        int soulstoneCount = 0;

        int nextNeedSoulStoneCount = TableManager.GetSoulStoneCount(tableData.Evolution_Group_Index, grade + 1);
        if (grade == 0)
        {
            // Example: if the start grade costs 10 soul stones, holding 10 turns Focus on and
            // marks the card new, while holding 9 leaves it off.
            if (soulStone < TableManager.GetSoulStoneCount(tableData.Evolution_Group_Index, character.Start_Grade))
            {
                Focus.SetActive(false);
            }

            else
            {
                GameManager.instance.UIManager.AddNewObj(this.gameObject, 1f, 153f, 80f);

                Focus.SetActive(true);
            }


            this.EquipmentGrid.gameObject.SetActive(false);
            this.BattlePointLabel.gameObject.SetActive(false);

            // Not-owned cards use a fixed frame sprite and gray background instead of the
            // hero-type and attribute ones.
            this.Frame.spriteName = "none_square";
            this.AttriduteBG.color = Variable.GetColor(63, 63, 63);

            // Portrait and rows are dimmed, and the position and range value texts become fully
            // transparent.
            this.CharacterImg.color = Variable.GetColor(0.4f, 0.4f, 0.4f);
            this.BattlePointLabel.alpha = 0.4f;

            Position.alpha = 0.4f;
            RangeType.alpha = 0.4f;
            PositionValue.alpha = 0f;
            RangeTypeValue.alpha = 0f;
            this.NotHaveLabel.text = TableManager.ParseUICode("Spirit_UI_16");

            this.Grade.gameObject.SetActive(false);

            this.Name.alpha = 0.5f;

            gradeLabel = string.Empty;

            // Only this branch resets the rebirth value. The owned branch leaves it as set and
            // only recolors the wings.
            this.Rebirth.SetRebirth(0);

            // Stars are still laid out for the start grade while the Grade object is hidden.
            this.Grade.SetGradeAutoCellWidth(character.Start_Grade, 20, 33, 1f);

            // The bar targets the start grade's cost, so it shows progress toward obtaining the
            // character.
            soulstoneCount = TableManager.GetSoulStoneCount(tableData.Evolution_Group_Index, character.Start_Grade);
        }

        else
        {
            // On the owned path Focus is always off, and the new marker comes only from the two
            // label checks below.
            Focus.SetActive(false);

            this.Frame.spriteName = Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)tableData.Hero);

            foreach (UISprite wing in this.Rebirth.WingList)
            {
                wing.spriteName = Util.GetRebirthSpriteName((CHARACTER_TYPE)tableData.Hero);
            }

            this.CharacterImg.color = Color.white;
            this.BattlePointLabel.alpha = 1f;
            Attridute.alpha = 1f;
            Position.alpha = 1f;
            RangeType.alpha = 1f;
            PositionValue.alpha = 1f;
            RangeTypeValue.alpha = 1f;
            this.NotHaveLabel.text = string.Empty;

            this.Grade.gameObject.SetActive(true);
          
            this.AttriduteBG.color = Util.GetAttriduteBgColor((ATTRIBUTE)tableData.Attribute);
            this.Name.alpha = 1f;

            // CharData is non-null here because a null result gives grade 0. This produces a
            // prefix such as "Lv.12 ".
            gradeLabel = "Lv." + this.CharData.level + " ";

            // Either check marks the card new. The second runs only when the first is false, so
            // the marker is added at most once.
            bool isNewCharacter =  Util.CheckCharacterNewLabel(CharData);
            if (isNewCharacter)
            {
                GameManager.instance.UIManager.AddNewObj(this.gameObject, 1f, 153f, 80f);
            }
            else if (Util.CheckCharacterChangeNewLabel(CharData.charGrp))
            {
                GameManager.instance.UIManager.AddNewObj(this.gameObject, 1f, 153f, 80f);
            }

            this.Grade.SetGradeAutoCellWidth(grade, 20, 33, 1f);

            // Owned cards target the next grade's cost: at grade 3 the count for grade 4 is used.
            soulstoneCount = TableManager.GetSoulStoneCount(tableData.Evolution_Group_Index, grade + 1);
        }

        //진화단계
        int advance = 1;
        // A missing character or an advance of 1 or less is shown as advance 1.
        if (this.CharData != null && this.CharData.itemAdvance > 1)
        {
            advance = this.CharData.itemAdvance;
        }
        // Not-owned cards pass -1, the same value the reward preview uses.
        if (grade == 0)
        {
            Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, -1);
        }
        else
        {
            Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, advance);
        }

        GameManager.instance.UIManager.SetIcon(this.CharacterImg, tableData.CharacterIcon_Sq);
        // The name joins the level prefix (empty when not owned), class name and advance suffix.
        this.Name.text = gradeLabel + tableData.ClassName + Util.GetItemAdvanceString(advance);

        // A new LD.Character at the table's start grade, level 1 and advance 1 gives the battle
        // point of a freshly obtained character.
        if (this.CharData == null || this.CharData.grade == 0)
        {
            LD.Character fakeChar = new LD.Character();
            fakeChar.charGrp = tableData.Evolution_Group_Index;
            fakeChar.grade = tableData.Start_Grade;
            fakeChar.level = 1;
            fakeChar.itemAdvance = 1;
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(tableData, fakeChar);
            this.BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(fakeChar, tableData, statInfo).ToString();
        }

        else
        {
            // Property data is rebuilt for the owned grade so the stats follow it rather than
            // whichever grade tableData describes.
            LDCharacterProperty tempTable = new LDCharacterProperty(this.CharData.charGrp, this.CharData.grade);
            LDPawnStatInfo generateStat = CharacterGenerator.GenerateStatInfo(tempTable, this.CharData);
            this.BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(this.CharData, tempTable, generateStat).ToString();

            // Slots that IsAbleAdvanceEquipmentOne accepts show Icon tinted by the equipped
            // grade's color. The rest show a black Icon, or PlusIcon in its place when
            // IsOnEquipmentPlusIcon holds.
            for (int i = 0; i < this.EquipmentGrid.GetChildList().Count; i++)
            {
                int partsCatecory = int.Parse(this.EquipmentGrid.GetChild(i).name);

                UISprite Icon = this.EquipmentGrid.GetChild(i).FindChild("Icon").GetComponent<UISprite>();
                UISprite PlusIcon = this.EquipmentGrid.GetChild(i).FindChild("PlusIcon").GetComponent<UISprite>();

                Color bgColor = this.GetEquipColor(this.CharData, partsCatecory);

                if (GameManager.instance.NetdataManager.IsAbleAdvanceEquipmentOne(this.CharData, partsCatecory))
                {
                    Icon.color = bgColor;

                    Icon.gameObject.SetActive(true);
                    PlusIcon.gameObject.SetActive(false);
                }

                else
                {
                    Icon.color = Color.black;

                    // Icon and PlusIcon get opposite states from the same check, so exactly one is
                    // visible.
                    PlusIcon.gameObject.SetActive(this.IsOnEquipmentPlusIcon(this.CharData, partsCatecory));
                    Icon.gameObject.SetActive(!this.IsOnEquipmentPlusIcon(this.CharData, partsCatecory));
                }
            }
        }

        GameManager.instance.UIManager.SetIcon(this.Attridute, Util.GetAttributeIconName((ATTRIBUTE)tableData.Attribute));

        this.Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)tableData.Position);
        this.PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)tableData.Position);


        GameManager.instance.UIManager.SetIcon(this.RangeType, Util.GetCharacterRangeTypeSpriteName(tableData.TypeID));
        this.RangeTypeValue.text = Util.GetCharacterRangeTypeString(tableData.TypeID);

        // Example: 5 held and 20 needed gives 0.25. The value is set before the max-grade check,
        // so at max grade it still uses the next-grade count.
        this.SoulStoneProgressBar.value = (float)soulStone / (float)soulstoneCount;
        // At max grade the held count is followed by a localized label instead of a requirement.
        if (grade == TableManager.GetCharMaxGrade(this.CharTableData.Evolution_Group_Index))
        {
            this.SoulStoneValue.text = soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82");
        }

        else
        {
            // The custom format " / 0" keeps " / " as literal text, so 20 becomes " / 20" and the
            // label reads "5 / 20".
            this.SoulStoneValue.text = soulStone + soulstoneCount.ToString(" / 0");
        }
    }

    /// <summary>
    /// Always uses the owned style: no Focus, no soul stone row, no new-marker handling, and grade
    /// 0 gets no special case. The icon comes from the Char_Evol_List row for the character's
    /// current grade, so it matches that grade.
    /// </summary>
    public void SetData(LD.Character character)
    {
        this.CharData = character;

        Char_List.DataSegment characterHeroNTypeInfo = TableManager.GetChar_ListByCharGroupIndex(character.charGrp);
        Char_Evol_List.DataSegment characterEvolInfo = TableManager.GetChar_Evol_ListByGroupIndex_Grade(character.charGrp, character.grade);

        this.Focus.SetActive(false);
        this.Position.gameObject.SetActive(false);
        this.RangeType.gameObject.SetActive(false);
        this.EquipmentGrid.gameObject.SetActive(true);
        this.BattlePointLabel.gameObject.SetActive(true);
        // The soul stone row is hidden in this mode, so its position is left unchanged.
        this.SoulStoneProgressBar.transform.parent.gameObject.SetActive(false);

        Vector3 vectorBattlePoint = this.BattlePointLabel.transform.localPosition;     //120 30
        this.BattlePointLabel.transform.localPosition = Variable.GetVector3(vectorBattlePoint.x, 25, vectorBattlePoint.z);

        Vector3 vectorEquipmentGrid = this.EquipmentGrid.transform.localPosition;
        this.EquipmentGrid.transform.localPosition = Variable.GetVector3(vectorEquipmentGrid.x, -21, vectorEquipmentGrid.z);

        string gradeLabel = string.Empty;

        this.Frame.spriteName = Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterHeroNTypeInfo.Hero);

        foreach (UISprite wing in this.Rebirth.WingList)
        {
            wing.spriteName = Util.GetRebirthSpriteName((CHARACTER_TYPE)characterHeroNTypeInfo.Hero);
        }

        this.CharacterImg.color = Color.white;
        this.Attridute.alpha = 1f;
        this.Position.alpha = 1f;
        this.RangeType.alpha = 1f;
        this.PositionValue.alpha = 1f;
        this.RangeTypeValue.alpha = 1f;
        this.NotHaveLabel.text = string.Empty;

        this.Grade.gameObject.SetActive(true);

        this.AttriduteBG.color = Util.GetAttriduteBgColor((ATTRIBUTE)characterHeroNTypeInfo.Attribute);
        this.Name.alpha = 1f;

        gradeLabel = "Lv." + character.level + " ";

        this.Grade.SetGradeAutoCellWidth(character.grade, 20, 33, 1f);

        //진화단계
        int advance = 1;
        if (this.CharData != null && this.CharData.itemAdvance > 1)
        {
            advance = this.CharData.itemAdvance;
        }
        
        // There is no -1 case here, and the advance step is always shown.
        Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, advance);


        GameManager.instance.UIManager.SetIcon(this.CharacterImg, characterEvolInfo.CharacterIcon_Sq);
        this.Name.text = gradeLabel + characterHeroNTypeInfo.ClassName + Util.GetItemAdvanceString(advance);

        LDCharacterProperty tempTable = new LDCharacterProperty(character.charGrp, character.grade);
        LDPawnStatInfo generateStat = CharacterGenerator.GenerateStatInfo(tempTable, character);
        // Battle point comes from stats generated for the character's own grade, level and
        // advance.
        this.BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(character, tempTable, generateStat).ToString();

        GameManager.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)characterHeroNTypeInfo.Attribute));

        this.Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterHeroNTypeInfo.Position);
        this.PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)characterHeroNTypeInfo.Position);

        GameManager.instance.UIManager.SetIcon(this.RangeType, Util.GetCharacterRangeTypeSpriteName(characterHeroNTypeInfo.TypeID));
        this.RangeTypeValue.text = Util.GetCharacterRangeTypeString(characterHeroNTypeInfo.TypeID);

        // This follows the same slot loop as the table overload, except PlusIcon is always hidden
        // and Icon's active state is not touched. Icon keeps whatever state an earlier fill left.
        for (int i = 0; i < this.EquipmentGrid.GetChildList().Count; i++)
        {
            int partsCatecory = int.Parse(this.EquipmentGrid.GetChild(i).name);

            UISprite Icon = this.EquipmentGrid.GetChild(i).FindChild("Icon").GetComponent<UISprite>();
            UISprite PlusIcon = this.EquipmentGrid.GetChild(i).FindChild("PlusIcon").GetComponent<UISprite>();

            Color bgColor = this.GetEquipColor(this.CharData, partsCatecory);

            if (GameManager.instance.NetdataManager.IsAbleAdvanceEquipmentOne(this.CharData, partsCatecory))
            {
                Icon.color = bgColor;

                PlusIcon.gameObject.SetActive(false);
            }

            else
            {
                Icon.color = Color.black;
                PlusIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows a reward preview at the start grade, with position and range rows in place of the
    /// equipment grid. Battle point moves down to -70, and the advance sprite gets -1. When isHas
    /// is true, the class name gets a localized suffix in parentheses.
    /// </summary>
    public void SetRewardCharacter(Reward_Character.DataSegment rewardCharacterData, bool isHas = false)
    {
        Char_List.DataSegment characterHeroNTypeInfo = TableManager.GetChar_ListByCharGroupIndex((int)rewardCharacterData.Value);
        Char_Evol_List.DataSegment characterEvolInfo = TableManager.GetChar_Evol_ListByGroupIndex_Grade((int)rewardCharacterData.Value, characterHeroNTypeInfo.Start_Grade);

        this.Focus.SetActive(false);
        this.Position.gameObject.SetActive(true);
        this.RangeType.gameObject.SetActive(true);
        this.BattlePointLabel.gameObject.SetActive(true);
        this.EquipmentGrid.gameObject.SetActive(false);
        this.SoulStoneProgressBar.transform.parent.gameObject.SetActive(false);

        // These positions are not restored by SetData, which hides Position and RangeType instead.
        Vector3 vectorPosition = this.Position.transform.localPosition; //30 0
        this.Position.transform.localPosition = Variable.GetVector3(vectorPosition.x, 25, vectorPosition.z);

        Vector3 vectorRange = this.RangeType.transform.localPosition;
        this.RangeType.transform.localPosition = Variable.GetVector3(vectorRange.x, -21, vectorRange.z);;

        Vector3 vectorBattlePoint = this.BattlePointLabel.transform.localPosition;
        this.BattlePointLabel.transform.localPosition = Variable.GetVector3(vectorBattlePoint.x, -70, vectorBattlePoint.z);

        this.Frame.spriteName = Util.GetCharacterFrameSpriteName((CHARACTER_TYPE)characterHeroNTypeInfo.Hero);

        foreach (UISprite wing in this.Rebirth.WingList)
        {
            wing.spriteName = Util.GetRebirthSpriteName((CHARACTER_TYPE)characterHeroNTypeInfo.Hero); ;
        }

        this.CharacterImg.color = Color.white;
        this.Attridute.alpha = 1f;
        this.Position.alpha = 1f;
        this.RangeType.alpha = 1f;
        this.PositionValue.alpha = 1f;
        this.RangeTypeValue.alpha = 1f;
        this.NotHaveLabel.text = string.Empty;

        this.Grade.gameObject.SetActive(true);
        this.AttriduteBG.color = Util.GetAttriduteBgColor((ATTRIBUTE)characterHeroNTypeInfo.Attribute);
        this.Name.alpha = 1f;

        // Stars show the reward's start grade, not any grade the player may own.
        this.Grade.SetGradeAutoCellWidth(characterHeroNTypeInfo.Start_Grade, 20, 33, 1f, isShow: true);

        Util.SetAdvanceSprite(AdvanceSquare, AdvanceEdge, -1);

        GameManager.instance.UIManager.SetIcon(CharacterImg, characterEvolInfo.CharacterIcon_Sq);

        if (isHas)
        {
            this.Name.text = Variable.GetString(characterHeroNTypeInfo.ClassName, " (", TableManager.ParseUICode("Shop_UI_48"), ")");
        }

        else
        {
            this.Name.text = characterHeroNTypeInfo.ClassName;
        }

        GameManager.instance.UIManager.SetIcon(this.Attridute, Util.GetAttributeIconName((ATTRIBUTE)characterHeroNTypeInfo.Attribute));
        this.Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterHeroNTypeInfo.Position);
        this.PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)characterHeroNTypeInfo.Position);


        GameManager.instance.UIManager.SetIcon(this.RangeType, Util.GetCharacterRangeTypeSpriteName(characterHeroNTypeInfo.TypeID));
        this.RangeTypeValue.text = Util.GetCharacterRangeTypeString(characterHeroNTypeInfo.TypeID);

        // Battle point is computed as in the not-owned table branch: a new character at the start
        // grade, level 1 and advance 1.
        LDCharacterProperty tempTable = new LDCharacterProperty(characterHeroNTypeInfo.Evolution_Group_Index, characterHeroNTypeInfo.Start_Grade);
        LD.Character fakeChar = new LD.Character();
        fakeChar.charGrp = characterHeroNTypeInfo.Evolution_Group_Index;
        fakeChar.grade = characterHeroNTypeInfo.Start_Grade;
        fakeChar.level = 1;
        fakeChar.itemAdvance = 1;
        LDPawnStatInfo generateStat = CharacterGenerator.GenerateStatInfo(tempTable, fakeChar);

        this.BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetCharacterStatStrength(fakeChar, tempTable, generateStat).ToString();
    }

    /// <summary>
    /// Toggles the selection highlight, which no other method here changes.
    /// </summary>
    public void SetSelectSpriteActive(bool isActive)
    {
        this.SelectSprite.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Looks up the slot's item by the slot number as a string key. A missing character, item map
    /// or slot falls back to grade 1. The grade selects an Equipment_Grade row, whose BGColor id
    /// selects the ItemColor row that is converted to a Unity color.
    /// </summary>
    UnityEngine.Color GetEquipColor(LD.Character charInfo, int partsCategory)
    {
        int grade = 1;

        if (charInfo != null && charInfo.items != null && charInfo.items.ContainsKey(partsCategory.ToString()))
        {
            grade = charInfo.items[partsCategory.ToString()].grade;
        }

        Equipment_Grade.DataSegment gradeInfo = TableManager.GetEquipmentGradeByGrade(grade);
        ItemColor.DataSegment itemColor = TableManager.GetItemColorByID(gradeInfo.BGColor);
        UnityEngine.Color color = Util.GetItemColor(itemColor);

        return color;
    }

    /// <summary>
    /// Reads the slot item's grade and level, defaulting to 1 when the item is missing and raising
    /// zero or negative values to 1. Example: grade 0 and level 5 are checked as grade 1, level 5.
    /// charInfo must be non-null, because charGrp is read regardless.
    /// </summary>
    bool IsOnEquipmentPlusIcon(LD.Character charInfo, int partsCategory)
    {
        int grade = 1;
        int level = 1;

        if (charInfo != null && charInfo.items != null && charInfo.items.ContainsKey(partsCategory.ToString()))
        {
            grade = charInfo.items[partsCategory.ToString()].grade;
            level = charInfo.items[partsCategory.ToString()].level;

            if (grade <= 0)
            {
                grade = 1;
            }

            if (level <= 0)
            {
                level = 1;
            }
        }

        return Util.EquipmentEvolutionAbleCheack(charInfo.charGrp, partsCategory, grade, level, true);
    }
}
