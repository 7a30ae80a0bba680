/*
 * Fills a panel with another player's PvP profile: account icon, level, nickname, points, rank,
 * guild name, team battle power and a scrollable grid of scaled character cards. Three Set
 * overloads build the card grid at once from the team held in the record they receive. The
 * WeeklyRank-only overload fills the profile fields, sends a user-summary request and leaves team
 * strength and cards to UserSummaryAck. That callback stores the summary in userSummary, which
 * GetCharacter searches, so GetCharacter works only after a reply has arrived. Every grid rebuild
 * clears the grid, adds cards, then resets the scroll view, repositions the grid and sets the drag
 * amount.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class PVPOtherGroup : MonoBehaviour
{

    public UISprite accountIocon;
    public UILabel accountLevelLabel;
    public UILabel nameLabel;
    public UILabel pointLabel;
    public UILabel rankLabel;
    public UISprite guildIcon;
    public UILabel guildNameLabel;
    public UILabel teamStrength;

    public UIScrollView scrollView;
    public UIGrid grid;

    public GameObject commonCharacterPref;

    /// <summary>
    /// Set only by UserSummaryAck and read by GetCharacter; it stays null until the first summary
    /// reply is decoded.
    /// </summary>
    private UserSummary userSummary;

    /// <summary>
    /// SlotIndex becomes a string key into multiPvPTeam, so slot 2 reads the entry keyed "2".
    /// Before each card is drawn, the slot's character object is updated in place from the member's
    /// full character list.
    /// </summary>
    public void Set(UserSummary member, EFTopRankerList.WeeklyRank ranking, int SlotIndex)
    {

        // The background sprite is found as a child named "Background" of the icon's parent, so
        // the prefab must keep that child and name.
        GameManager.instance.UIManager.SetAccountIcon(accountIocon, accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
        accountLevelLabel.text = member.level.ToString();
        nameLabel.text = member.nick;
        pointLabel.text = ranking.value.ToString();
        // A ranking of 0 shows "-" instead of the number.
        if (ranking.ranking == 0)
        {
            rankLabel.text = "-";
        }
        else
        {
            rankLabel.text = ranking.ranking.ToString();
        }

        guildNameLabel.text = member.clan.name;
        teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), member.multiPvPTeam[SlotIndex.ToString()].teamBP.ToString());

        // Clearing first stops cards from an earlier Set piling up when the same group is reused.
        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (var character in member.multiPvPTeam[SlotIndex.ToString()].slots)
        {
            var comm = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            comm.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
            // Linear search by charGrp, stopping at the first match. A match copies itemAdvance
            // and, if the slot character has any skills, also level. With an empty skills list
            // itemAdvance is reset to 0 and the slot keeps its own level.
            for (int j = 0; j < member.characters.Count; j++)
            {
                if (member.characters[j].charGrp == character.charGrp)
                {
                    character.itemAdvance = member.characters[j].itemAdvance;
                    if (character.skills.Count > 0)
                    {
                        character.level = member.characters[j].level;
                    }
                    else
                    {
                        character.itemAdvance = 0;
                    }
                    break;
                }
            }
            
            comm.SetAttribute_Grade_BotInfo(character);
            // Only cards with a non-zero level get a press handler, so level-0 slots are shown but
            // open no character info.
            if (character.level != 0)
            {
                UIEventListener.Get(comm.gameObject).onPress = comm.CharInfoOnPress;
            }
        }

        scrollView.ResetPosition();
        grid.Reposition();
        // After the scroll view is reset and the grid repositioned, the drag amount is set to 0.5
        // horizontally and 0 vertically.
        scrollView.SetDragAmount(0.5f, 0, false);
        
    }

    /// <summary>
    /// Multi-PvP list member: same flow as the first overload, teams keyed by the slot index as a
    /// string, but slot characters are drawn as received with no merge from a character list.
    /// </summary>
    public void Set(LD.EFMultiPvPBattleList.Ack.Member member, int SlotIndex)
    {


        GameManager.instance.UIManager.SetAccountIcon(accountIocon, accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
        accountLevelLabel.text = member.level.ToString();
        nameLabel.text = member.nick;
        pointLabel.text = member.points.ToString();
        if (member.ranking == 0)
        {
            rankLabel.text = "-";
        }
        else
        {
            rankLabel.text = member.ranking.ToString();
        }

        guildNameLabel.text = member.clan.name;
        teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), member.teams[SlotIndex.ToString()].teamBP.ToString());

        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (var character in member.teams[SlotIndex.ToString()].slots)
        {
            var comm = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            comm.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
            comm.SetAttribute_Grade_BotInfo(character);
            if (character.level != 0)
            {
                UIEventListener.Get(comm.gameObject).onPress = comm.CharInfoOnPress;
            }
        }

        scrollView.ResetPosition();
        grid.Reposition();
        scrollView.SetDragAmount(0.5f, 0, false);

    }

    /// <summary>
    /// Single-PvP list member: one team in member.teams, with battle power read from the member
    /// itself, so no slot index is needed.
    /// </summary>
    public void Set(LD.EFPvPBattleList.Member member)
    {
        

        GameManager.instance.UIManager.SetAccountIcon(accountIocon, accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
        accountLevelLabel.text = member.level.ToString();
        nameLabel.text = member.nick;
        pointLabel.text = member.points.ToString();
        if (member.ranking == 0)
        {
            rankLabel.text = "-";
        }
        else
        {
            rankLabel.text = member.ranking.ToString();
        }

        guildNameLabel.text = member.clan.name;
        teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), member.teamBP.ToString());

        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (var character in member.teams.slots)
        {
            var comm = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            comm.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
            comm.SetAttribute_Grade_BotInfo(character);
            if (character.level != 0)
            {
                UIEventListener.Get(comm.gameObject).onPress = comm.CharInfoOnPress;
            }
        }

        scrollView.ResetPosition();
        grid.Reposition();
        scrollView.SetDragAmount(0.5f, 0, false);
    }

    /// <summary>
    /// Only profile fields come from the ranking. Team strength is blanked and the grid is left as
    /// it was until UserSummaryAck rebuilds it.
    /// </summary>
    public void Set(LD.EFTopRankerList.WeeklyRank ranking)
    {
        GameManager.instance.UIManager.SetAccountIcon(accountIocon, accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), ranking.delegatee);
        accountLevelLabel.text = ranking.level.ToString();
        nameLabel.text = ranking.nick;
        pointLabel.text = ranking.value.ToString();
        if (ranking.ranking == 0)
        {
            rankLabel.text = "-";
        }
        else
        {
            rankLabel.text = ranking.ranking.ToString();
        }

        guildNameLabel.text = ranking.clan.name;
        teamStrength.text = string.Empty;

        EFUserSummary.Req req = new EFUserSummary.Req();
        req.uid = ranking.uid;
        req.SetCallBack(UserSummaryAck);
        GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);

    }

    /// <summary>
    /// Only the team keyed "2" is shown. If it is absent, the method returns after storing the
    /// summary, leaving team strength blank and the grid untouched. Each slot is replaced by the
    /// matching full Character from the summary. Slots with no match are skipped, so the grid can
    /// hold fewer cards than there are slots. Every added card gets the press handler, with no
    /// level check.
    /// </summary>
    private void UserSummaryAck(string data)
    {
        EFUserSummary.Ack ack = NJson.Decode<EFUserSummary.Ack>(data);

        userSummary = ack.summary;

        if (!ack.summary.team.ContainsKey("2"))
        {
            return;
        }

        teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), ack.summary.team["2"].teamBP.ToString());

        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (var character in ack.summary.team["2"].slots)
        {
            Character ch = GetCharacter(character.charGrp);

            if (ch == null)
                continue;

            var comm = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            comm.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);

            comm.SetAttribute_Grade_BotInfo(ch);
            UIEventListener.Get(comm.gameObject).onPress = comm.CharInfoOnPress;
        }

        scrollView.ResetPosition();
        grid.Reposition();
        scrollView.SetDragAmount(0.5f, 0, false);
    }

    /// <summary>
    /// Returns the first character in userSummary.characters with the given charGrp, or null if
    /// none matches.
    /// </summary>
    private Character GetCharacter(int charGrp)
    {
        foreach (var character in userSummary.characters)
        {
            if (character.charGrp == charGrp)
            {
                return character;
            }
        }

        return null;
    }
}
