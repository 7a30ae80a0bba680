/*
 * Fills a help popup with a title and a scrollable description for one game feature at a time.
 * After Init hides the team image group, a caller invokes one Set method. That method reads
 * localized strings through TableManager.ParseUICode, or takes them from row data passed in, joins
 * them, writes the title label and hands the text to SetDescLabel. SetDescLabel is the single
 * place the description is written and scrolled back to the top. Escape closes the popup through
 * CloseClick.
 */
using UnityEngine;
using TextInterpretor;

public class UIHelpPopupPanel : BasePanel
{
    public UILabel titleLabel;

    /// <summary>
    /// Scroll view that holds descLabel; SetDescLabel repositions it after each text change.
    /// </summary>
    public UIScrollView descScrollView;
    public float scrollHeigh = 0.0f;
    public UILabel descLabel;
    public UISprite TitleIcon;

    /// <summary>
    /// Init hides this group and only SetTeamSettingHelp shows it, so it appears solely for the
    /// team-setting help.
    /// </summary>
    public GameObject ImgTeamSetGroup;//用于显示整个主角队伍图像ImgTeamSetGroup

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        // Runs after base.Init so each use of the panel starts with the group hidden, whatever an
        // earlier Set call left visible.
        ImgTeamSetGroup.SetActive(false);
    }

    public void SetTrainingHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Training_Help_UI_1", true);
        string text = string.Empty;

        // Each key but the last gets a trailing newline, so four keys give four lines with no
        // blank line at the end.
        text += TableManager.ParseUICode("Training_Help_UI_2", true) + "\n";
        text += TableManager.ParseUICode("Training_Help_UI_3", true) + "\n";
        text += TableManager.ParseUICode("Training_Help_UI_4", true) + "\n";
        text += TableManager.ParseUICode("Training_Help_UI_5", true);

        SetDescLabel(text);
    }

    public void SetTeamSettingHelp()//队伍设置信息显示
    {
        titleLabel.text = TableManager.ParseUICode("Team_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Team_Help_UI_2", true);

        SetDescLabel(text);
        // Enabled after the description is set; the other setters leave it as Init left it,
        // hidden.
        ImgTeamSetGroup.SetActive(true);
    }

    public void SetGoldLuckyBoxHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Lucky_Info_Gold_Title", true);

        // Unlike the plain help texts, the lucky-box descriptions call ParseUICode with false and
        // then pass the result through LDStringParser.Format before display.
        string text = LDStringParser.Format(TableManager.ParseUICode("Lucky_Info_Gold_Desc", false));

        SetDescLabel(text);
    }

    public void SetAttributeLuckyBoxHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Lucky_Info_Att_Title", true);

        string text = LDStringParser.Format(TableManager.ParseUICode("Lucky_Info_Att_Desc", false));

        SetDescLabel(text);
    }

    public void SetDiaLuckyBoxHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Lucky_Info_Dia_Title", true);

        titleLabel.gradientTop = Color.white;
        // The same RGB (0.24, 0.99, 0.92) is used for the title's lower gradient and for the icon
        // tint, with white at the top of the gradient.
        titleLabel.gradientBottom = Variable.GetColor(0.24f, 0.99f, 0.92f);
        TitleIcon.color = Variable.GetColor(0.24f, 0.99f, 0.92f);

        string text = LDStringParser.Format(TableManager.ParseUICode("Lucky_Info_Dia_Desc", false));

        SetDescLabel(text);
    }

    public void SetCharacterEvolutionHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Evolution_Help_UI_1", true);
        string text = string.Empty;

        // Two keys joined by one newline give two lines of text.
        text += TableManager.ParseUICode("Evolution_Help_UI_2", true) + "\n";
        text += TableManager.ParseUICode("Evolution_Help_UI_3", true);

        SetDescLabel(text);
    }

    public void SetItemUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Upgrade_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Upgrade_Help_UI_2", true) + "\n";
        text += TableManager.ParseUICode("Upgrade_Help_UI_3", true) + "\n";
        text += TableManager.ParseUICode("Upgrade_Help_UI_4", true);

        SetDescLabel(text);
    }

    public void SetSkillUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Skill_Upgrade_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Skill_Upgrade_Help_UI_2", true) + "\n";
        text += TableManager.ParseUICode("Skill_Upgrade_Help_UI_3", true);

        SetDescLabel(text);
    }

    public void SetItemProductionHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Production_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Production_Help_UI_2", true) + "\n";
        text += TableManager.ParseUICode("Production_Help_UI_3", true) + "\n";
        text += TableManager.ParseUICode("Production_Help_UI_4", true);

        SetDescLabel(text);
    }

    public void SetFailSpiritUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Spirit_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Spirit_Help_UI_2", true) + "\n";
        text += TableManager.ParseUICode("Spirit_Help_UI_3", true);

        SetDescLabel(text);
    }

    public void SetSpiritUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Spirit_Help_01", true);
        string text = string.Empty;

        // Unlike SetFailSpiritUpgradeHelp, this uses the Spirit_Help_0x keys and a single
        // description string.
        text += TableManager.ParseUICode("Spirit_Help_02", true);
        
        SetDescLabel(text);
    }

    public void SetStateInfoHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Stat_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Stat_Help_UI_2", true);

        SetDescLabel(text);
    }

    public void SetPVPHelp()
    {
        titleLabel.text = TableManager.ParseUICode("PVP_Help_UI_1", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("PVP_Help_UI_2", true);

        SetDescLabel(text);
    }    
    
    public void SetMultiPVPHelp()
    {
        // The multi-PVP help reads the Hall_of_Victory keys for both title and description.
        titleLabel.text = TableManager.ParseUICode("Hall_of_Victory_Help_Title", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Hall_of_Victory_Help_Desc", true);

        SetDescLabel(text);
    }

    public void SetSpiritHelp(RowDataContainer.Spirit.DataSegment spiritData)
    {
        // Title and text come straight from the spirit row, not from UI code keys.
        titleLabel.text = spiritData.Name;
        string text = string.Empty;

        text += spiritData.Description;

        SetDescLabel(text);
    }

    public void SetCharInfoHelp(LDCharacterProperty charData)
    {
        // ClassName becomes the title, and Type_Explain is the first part of the description.
        titleLabel.text = charData.ClassName;
        string text = string.Empty;

        text += charData.Type_Explain;
        // Two newlines leave a blank line between the type text and the story; [FF0000] ... [-] is
        // NGUI color markup that shows the story in red and then restores the previous color.
        text += "\n\n[FF0000]" + charData.Character_Story + "[-]";

        SetDescLabel(text);
    }

    public void SetWeeklyGachaHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Weekly_Soulbox_UI_9", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Weekly_Soulbox_UI_10", true);

        SetDescLabel(text);
    }

    public void SetWeeklyDungeonHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_5", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Ancient_Dungeon_UI_6", true);

        SetDescLabel(text);
    }

    public void SetImmortalDungeonHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Immortal_Help_Title", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Immortal_Help_UI_01", true);

        SetDescLabel(text);
    }

    public void SetFriendDungeonHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Friend_Help_Title", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Friend_Help_UI_01", true);

        SetDescLabel(text);
    }

    public void SetGuildHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Guild_Help_Title", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Guild_Help_Description", true);

        SetDescLabel(text);
    }

    public void SetBingoHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Bingo_Event_UI_13", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Bingo_Event_UI_14", true);

        SetDescLabel(text);
    }

    public void SetJewelHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Jewel_Help_UI_01", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Jewel_Help_UI_02", true);

        SetDescLabel(text);
    }

    public void SetJewelRecommendHelp(int charGrp)
    {
        titleLabel.text = TableManager.ParseUICode("Rcm_Jewel_Title_01", true);
        RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(charGrp);

        string text = string.Empty;
        // A group index with no matching row leaves the text empty, so the popup still opens with
        // its title and a blank description.
        if (charList != null)
        {
            text += LDStringParser.Format(charList.Rcm_Jewel_Text);
        }

        SetDescLabel(text);
    }

    public void SetSpiritSanctum()
    {
        titleLabel.text = TableManager.ParseUICode("Sanctum_Help_Title_01", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("Sanctum_Help_Description_01", true);

        SetDescLabel(text);
    }

    public void SetSoulStoneSuctionPanel()
    {
        titleLabel.text = TableManager.ParseUICode("SoulStone_Absorb_07", true);
        string text = string.Empty;

        text += TableManager.ParseUICode("SoulStone_Absorb_06", true);

        SetDescLabel(text);
    }

    void SetDescLabel(string text)
    {
        // Every setter ends here. Setting the pivot to Top before ResetPosition makes the scroll
        // view show the first line of the new text instead of keeping the scroll offset from a
        // previous text.
        descLabel.text = text;

        descScrollView.contentPivot = UIWidget.Pivot.Top;
        descScrollView.ResetPosition();
    }

    public override void OnEscape()
    {
        // Handles escape by calling CloseClick, so escape and that call share one closing path.
        CloseClick();
    }
}
